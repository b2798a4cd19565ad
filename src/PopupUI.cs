/*
 * Builds popups from the "UI/" plus type prefab and lets callers chain SetData, DestroyAfter and
 * SetOnDestroyAction on the returned instance. A Yes press runs onYes; No or Close runs onNo; each
 * then destroys the popup. OnDestroy runs the destroy action whichever way the popup goes,
 * including a timed DestroyAfter.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup of one PopupType. Every ShowUI builds a new one, so a popup can open while another one
/// closes. The destroy action runs however the popup goes away.
/// </summary>
public class PopupUI : MonoBehaviour
{
    public Text header;
    public Text message;

    private System.Action onYes;
    private System.Action onNo;
    private System.Action onDestroyAction;

    public static PopupUI ShowUI(PopupType type)
    {
        GameObject go = Instantiate(Resources.Load("UI/" + type) as GameObject);
        GameObject target = GameObject.Find("CanvasUIRoot");
        go.transform.SetParent(target.transform, false);
        // Each call makes a new instance, and nothing tracks which popups are open.
        return go.GetComponent<PopupUI>();
    }

    public PopupUI SetData(string header, string message, System.Action onYes = null, System.Action onNo = null)
    {
        this.header.text = header;
        this.message.text = message;
        // Either callback may be null, in which case the press only closes the popup.
        this.onYes = onYes;
        this.onNo = onNo;
        return this;
    }

    public PopupUI DestroyAfter(float seconds)
    {
        // The object is destroyed after the delay unless a button destroys it first.
        Destroy(gameObject, seconds);
        return this;
    }

    public PopupUI SetOnDestroyAction(System.Action action)
    {
        onDestroyAction = action;
        return this;
    }

    private void OnDestroy()
    {
        if (onDestroyAction != null)
        {
            onDestroyAction();
        }
    }

    public void OnButtonDown()
    {
        SoundController.ButtonClick();
    }

    public void OnButtonPressed(GameObject sender)
    {
        switch (sender.name)
        {
            case "Yes":
                // The callback runs before destruction, so the destroy action always comes after
                // it.
                if (onYes != null) onYes();
                Destroy(gameObject);
                break;

            case "No":
            case "Close":
                if (onNo != null) onNo();
                Destroy(gameObject);
                break;
        }
    }
}
