// Stand-in for the UI gradient effect component, which can't be had here: the stand-in engine
// draws nothing, so the scripts only switch it on and off through enabled.
using UnityEngine;

public class Gradient : MonoBehaviour
{
}
