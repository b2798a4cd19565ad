/*
 * Two components copy a public alpha or colour onto the Text and/or Image found on the same
 * GameObject every frame, so an animation only has to change that one field. A static helper
 * provides the exponential ease-out curve that GameController uses to slide the deck.
 */
using UnityEngine;

public class AnimatedAlpha : MonoBehaviour
{
    private UnityEngine.UI.Text text;
    private UnityEngine.UI.Image image;

    public float alpha = 1f;

    void Awake()
    {
        text = GetComponent<UnityEngine.UI.Text>();
        image = GetComponent<UnityEngine.UI.Image>();

        // Running Update once here applies the starting alpha before the first frame is drawn, not
        // one frame later.
        Update();
    }

    void Update()
    {
        if (text != null)
        {
            Color c = text.color;
            c.a = alpha;
            text.color = c;
        }

        if (image != null)
        {
            Color c = image.color;
            c.a = alpha;
            image.color = c;
        }
    }
}

public class AnimatedColor : MonoBehaviour
{
    private UnityEngine.UI.Text text;
    private UnityEngine.UI.Image image;

    public Color color = Color.white;

    void Awake()
    {
        text = GetComponent<UnityEngine.UI.Text>();
        image = GetComponent<UnityEngine.UI.Image>();
        Update();
    }

    void Update()
    {
        if (text != null)
        {
            text.color = color;
        }

        if (image != null)
        {
            image.color = color;
        }
    }
}

public static class Easing
{
    public static class Exponential
    {
        /// <summary>
        /// Exponential ease-out: fast at first, reaching 1 at k = 1 and staying there.
        /// </summary>
        public static float easeOut(float k)
        {
            // For example, k = 0.1 gives 1 − 2^−1 = 0.5 and k = 0.5 gives about 0.969. The k >= 1
            // guard snaps the result to exactly 1, because the formula alone would stop about
            // 0.001 short.
            return k >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * k);
        }
    }
}
