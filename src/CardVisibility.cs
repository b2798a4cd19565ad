/*
 * Drives one card slot on screen: it holds a Card, shows its face or the shared back sprite from
 * CardDeck.Instance, and uses the Button's enabled flag as its interactable state. Highlighting
 * raises the slot and keeps its resting position for undoing, a press followed by an upward drag
 * fires the callback set with SetAction, and MoveCard animates the slot in from a given point.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CardVisibility : MonoBehaviour
{
    public int upDirection = 1;

    private Card card;
    private Vector3 position;
    private bool isHighlighted = false;

    private Vector3 touchPosition;
    private Action<CardVisibility> OnSwipe;
    private bool isSwiping;

    public GameObject effect;

    private bool showEffect;
    public bool ShowEffect
    {
        get
        {
            return showEffect;
        }
    }

    private bool isForceShow;
    public bool IsForceShow
    {
        get
        {
            return isForceShow;
        }
        set
        {
            isForceShow = value;
        }
    }

    public void Reset()
    {
        card = null;
        GetComponent<Image>().sprite = CardDeck.Instance.cardBackFace;
        gameObject.SetActive(false);
        // A raised card is put back at its stored position before the flag clears, so the slot
        // reuses the right spot next time.
        if (isHighlighted)
        {
            transform.localPosition = position;
            isHighlighted = false;
        }
        if (effect != null)
        {
            effect.SetActive(false);
        }
        showEffect = false;
        isForceShow = false;
    }

    public void ShowCard()
    {
        GetComponent<Image>().sprite = card.image;
        gameObject.SetActive(true);
        if (showEffect && effect != null)
        {
            effect.SetActive(true);
        }
    }

    public void HideCard()
    {
        // Force-shown cards stay face up even when asked to hide.
        if (isForceShow)
        {
            ShowCard();
            return;
        }

        GetComponent<Image>().sprite = CardDeck.Instance.cardBackFace;
        // Hiding also turns the Button off, so the slot stays non-interactable until
        // SetInteractable is called again.
        GetComponent<Button>().enabled = false;
        gameObject.SetActive(true);
    }

    public void SetCard(Card card, bool showEffect = false)
    {
        this.card = card;
        // HideCard runs before the new effect flag is stored, so a force-shown slot shown from
        // here uses the previous flag.
        HideCard();
        this.showEffect = showEffect;
    }

    public void SetInteractable(bool interactable)
    {
        GetComponent<Button>().enabled = interactable;
    }

    public bool IsInteractable()
    {
        return GetComponent<Button>().enabled;
    }

    public Card GetCard()
    {
        return card;
    }

    public void Highlight(bool isHighlight)
    {
        if (isHighlight == isHighlighted)
        {
            return;
        }

        if (isHighlight)
        {
            position = transform.localPosition;
            // Offset is 50 units along local up, scaled by upDirection; e.g. -1 moves the card
            // down instead.
            transform.localPosition += Vector3.up * 50 * upDirection;
        }
        else
        {
            transform.localPosition -= Vector3.up * 50 * upDirection;
        }

        isHighlighted = isHighlight;
    }

    public void OnMouseDown()
    {
        if (!IsInteractable())
        {
            return;
        }

        touchPosition = Input.mousePosition;
        isSwiping = true;
    }

    public void OnMouseUp()
    {
        isSwiping = false;
    }

    public void SetAction(Action<CardVisibility> OnSwipe = null)
    {
        this.OnSwipe = OnSwipe;
    }

    private void Update()
    {
        if (isSwiping)
        {
            // Fires when the pointer rises more than 50 screen pixels above where it went down;
            // isSwiping is cleared first so one press fires once.
            if (Input.mousePosition.y - touchPosition.y > 50)
            {
                isSwiping = false;
                if (OnSwipe != null)
                {
                    OnSwipe(this);
                }
            }
        }
    }

    public IEnumerator MoveCard(Vector3 start)
    {
        var finalPos = transform.position;
        Vector3 finalLocal = transform.GetComponent<RectTransform>().anchoredPosition3D;

        var startTime = Time.time;
        bool _running = true;
        var duration = 0.2f;
        while (_running)
        {
            // Lerp clamps its factor to 1, so the last frames rest at the final position.
            transform.position = Vector3.Lerp(start, finalPos, (Time.time - startTime) / duration);
            yield return 0;

            if ((Time.time >= startTime + duration))
            {
                _running = false;
            }
        }

        // Restores the exact layout position so no animation drift remains.
        transform.GetComponent<RectTransform>().anchoredPosition3D = finalLocal;
    }
}
