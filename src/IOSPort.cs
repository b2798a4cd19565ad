/*
 * Holds an inspector sprite; its empty Start and Update also run in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class IOSPort : MonoBehaviour
{
    public Sprite image;

    private void Start()
    {
    }


    private void Update()
    {
    }
}
