/*
 * Counts a number on the object's Text from its shown value to a target. SetStart shows a value at
 * once with a prefix and suffix. SetFinal starts a one-second linear count from whatever is shown,
 * and Update moves it each frame until it lands on the target. Every display goes through the
 * formatter, so SetNumberFormatter must run before SetStart or any counting.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a number on the Text of the same object, counting from the shown value to a new one.
/// </summary>
public class CountAnimation : MonoBehaviour
{
    private Text text;
    private System.Func<long, string> formatter;
    private string prefix = string.Empty;
    private string suffix = string.Empty;

    private long shown;
    private long from;
    private long target;
    private float startTime;
    private bool isCounting;
    private float duration = 1f;

    void Awake()
    {
        // The Text must already be on the object when this component is added.
        text = GetComponent<Text>();
    }

    public void SetNumberFormatter(System.Func<long, string> formatter)
    {
        this.formatter = formatter;
    }

    public void SetStart(long value, string prefix, string suffix)
    {
        this.prefix = prefix;
        this.suffix = suffix;
        shown = target = value;
        isCounting = false;
        Show();
    }

    public void SetFinal(long value)
    {
        // Counting starts from what is shown now, even partway through a count.
        from = shown;
        target = value;
        startTime = Time.time;
        isCounting = true;
    }

    void Update()
    {
        if (!isCounting)
        {
            return;
        }

        float t = (Time.time - startTime) / duration;
        // Once a full duration has passed, the target is shown exactly and counting stops.
        if (t >= 1f)
        {
            shown = target;
            isCounting = false;
        }
        else
        {
            // A linear step with the fraction cut toward zero: counting from 100 to 300 at t =
            // 0.25 shows 150.
            shown = from + (long)((target - from) * t);
        }

        Show();
    }

    private void Show()
    {
        text.text = prefix + formatter(shown) + suffix;
    }
}
