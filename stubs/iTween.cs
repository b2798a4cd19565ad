// Stand-in for the iTween tween library, which can't be had here: only MoveTo, the one call the
// scripts make. It really moves the object, over game time, with an ease-out, and ends exactly on
// the target position.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 from;
    private Vector3 to;
    private float startTime;
    private float duration;
    private bool running;

    /// <summary>
    /// Moves target's position to args["position"] over args["time"] seconds after args["delay"]
    /// seconds. A newer MoveTo on the same object replaces the running one.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.GetComponent<iTween>();
        if (tween == null)
        {
            tween = target.AddComponent<iTween>();
        }
        tween.from = target.transform.position;
        tween.to = (Vector3)args["position"];
        tween.duration = ReadFloat(args, "time", 1f);
        tween.startTime = Time.time + ReadFloat(args, "delay", 0f);
        tween.running = true;
    }

    private static float ReadFloat(Hashtable args, string key, float fallback)
    {
        if (args.ContainsKey(key) && args[key] != null)
        {
            return Convert.ToSingle(args[key]);
        }
        return fallback;
    }

    private void Update()
    {
        if (!running || Time.time < startTime)
        {
            return;
        }
        float progress = duration > 0f ? (Time.time - startTime) / duration : 1f;
        if (progress >= 1f)
        {
            transform.position = to;
            running = false;
            return;
        }
        // Ease-out: fast at first, slowing down near the target.
        float eased = 1f - (1f - progress) * (1f - progress);
        transform.position = Vector3.Lerp(from, to, eased);
    }
}
