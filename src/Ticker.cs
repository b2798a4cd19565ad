/*
 * Scrolling ticker: waits until XmlHandler has downloaded ticker messages, then moves each one
 * leftward from the right edge of the root canvas. Once a message has left the screen, the next
 * one is loaded in turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Ticker : MonoBehaviour
{
    public List<string> messages;
    public Text text;

    private int counter;
    private bool isTicker;
    private float width;
    private float rootWidth;

    // Use this for initialization
    void Start()
    {
        rootWidth = transform.root.GetComponent<RectTransform>().sizeDelta.x;
        StartCoroutine(GetMessages());
    }

    IEnumerator GetMessages()
    {
        //wait for messages to download
        while (XmlHandler.Instance.tickerMessages.Count == 0)
          yield return 0;

        messages = XmlHandler.Instance.tickerMessages;
        isTicker = true;
        SetMessage();
    }

    void SetMessage()
    {
        text.text = messages[counter++];
        // Wraps the index, so with three messages the order is 0, 1, 2, 0.
        counter %= messages.Count;
        width = text.preferredWidth;
        text.transform.localPosition = new Vector3(rootWidth / 2, text.transform.localPosition.y, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (isTicker)
        {
            // Speed scales with the root width: 100 units per second on a 1280-wide root, 50 on a
            // 640-wide one.
            text.transform.localPosition -= Vector3.right * Time.deltaTime * rootWidth * 100f/1280f;

            //off screen?
            if (text.transform.localPosition.x < -rootWidth / 2 - width)
            {
                SetMessage();
            }
        }
    }
}
