/*
 * Shows a bet picker whose slider moves in steps of a multiplier picked from the player's cash,
 * and hands the chosen amount to a callback the caller supplies. ShowUI creates or returns the
 * single panel, and SetConfirmCallBack must be set before Confirm is pressed. Start sizes the
 * slider from Global.Cash, and OnBidding refreshes the label as the slider moves. Confirm stores
 * the bet in a static field so the next panel reopens at it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BidUI : MonoBehaviour
{
     public Slider slider;
    public Text totalBet;
    public Text bet;
    public Text  minBet;
    

    /// <summary>
    /// Called with the final bet on Confirm only; Close destroys the panel without calling it.
    /// </summary>
    private System.Action<int> confirmCallback;

    /// <summary>
    /// Static so it outlives each destroyed panel; -1 means no bet yet, which fails the lastBet
    /// &gt; 0 test in Start.
    /// </summary>
    private static int lastBet = -1;
    private int multiplier = 1;

    public static BidUI Instance { get; private set; }


    private void Awake()
    {
       

    }

    private void Start()
    {
        // Example: cash of 25,050 gives multiplier 100, a slider from 1 to 250 (integer division),
        // a minimum label of $100 and a default position of 100, shown as $10,000.
        if (Global.Cash >= 1000000)
            multiplier = 1000;
        else if (Global.Cash >= 100000)
            multiplier = 500;
        else if (Global.Cash >= 10000)
            multiplier = 100;
        else if (Global.Cash >= 1000)
            multiplier = 25;
        else if (Global.Cash >= 100)
            multiplier = 5;

        if (multiplier == 1)
        {
            slider.minValue = 5;
            
        }
        else
        {
            slider.minValue = 1;
           
        }
        slider.maxValue = Global.Cash / multiplier;
        minBet.text = "$" + (int)slider.minValue * multiplier;
        if (lastBet > 0 && lastBet <= Global.Cash)
            slider.value = lastBet / multiplier;
        else
            slider.value = (slider.maxValue * 40) / 100;

        // The top step pays all the cash rather than maxValue times multiplier, so with cash of
        // 25,050 the last step shows $25,050 rather than $25,000.
        if (slider.value >= slider.maxValue - Mathf.Epsilon)
        {
            bet.text = "$" + StringFormatMethods.CommaFormatted(Global.Cash);
        }
        else
        {
            bet.text = "$" + StringFormatMethods.CommaFormatted((long)slider.value * multiplier);
        }

        totalBet.text = "$" + StringFormatMethods.CommaFormatted(Global.Cash);
        

    }

    public static BidUI ShowUI()
    {
        if (Instance == null)
        {
            GameObject go = Instantiate(Resources.Load("UI/Bid") as GameObject);
            GameObject target = GameObject.Find("CanvasUIRoot");
            go.transform.SetParent(target.transform, false);
            Instance = go.GetComponent<BidUI>();
        }

        return (Instance);
    }
    public void OnButtonDown()
    {
        SoundController.ButtonClick();
    }
    public void OnButtonPressed(GameObject sender)
    {
        switch (sender.name)
        {
            case "Close":

                Destroy(gameObject);
                break;
            case "Confirm":
                if (slider.value >= slider.maxValue - Mathf.Epsilon)
                {
                    lastBet = Global.Cash;
                }
                else
                {
                    lastBet = (int)slider.value*multiplier;
                }
                if (confirmCallback != null) confirmCallback.Invoke(lastBet);
                Destroy(gameObject);
                break;
        }
    }

    public void OnBidding()
    {
        var previous = bet.text;
        if (slider.value >= slider.maxValue - Mathf.Epsilon)
        {
            bet.text = "$" + StringFormatMethods.CommaFormatted(Global.Cash);
        }
        else
        {
            bet.text = "$" + StringFormatMethods.CommaFormatted((long)slider.value * multiplier);
        }
        if (!previous.Equals(bet.text))
            SoundController.ButtonClick();

    }

    public void SetConfirmCallBack(System.Action<int> confirmCallback)
    {
        this.confirmCallback = confirmCallback;
    }
}
