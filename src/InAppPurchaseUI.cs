/*
 * Shows the in-app purchase store. Start copies price strings onto the labels, and OnIAP passes
 * the chosen product index to MineTo.Purchaser. Close destroys the panel and then runs the
 * optional close callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppPurchaseUI : MonoBehaviour
{
    public static InAppPurchaseUI Instance { get; private set; }
    public Text[] pricesText;
    private System.Action onCloseCallBack;

    private void Start()
    {
        // Labels map to kPrices by position, so pricesText must not be longer than kPrices.
        for (int i = 0; i < pricesText.Length; i++)
        {
            pricesText[i].text = MineTo.Purchaser.kPrices[i];
        }
    }

    public static InAppPurchaseUI ShowUI()
    {
        if (Instance == null)
        {
            GameObject go = Instantiate(Resources.Load("UI/InAppPurchase") as GameObject);
            GameObject target = GameObject.Find("CanvasUIRoot");
            go.transform.SetParent(target.transform, false);
            Instance = go.GetComponent<InAppPurchaseUI>();
        }

        return (Instance);
    }

    public void OnButtonDown()
    {
        SoundController.ButtonClick();
    }

    public void OnIAP(int index)
    {
        MineTo.Purchaser.BuyProduct(index);
    }

    public void OnButtonPressed(GameObject sender)
    {
        switch (sender.name)
        {
            case "Close":

                Destroy(gameObject);
                if (onCloseCallBack != null)
                    onCloseCallBack();
                break;
        }
    }

    /// <summary>
    /// Returns this so a caller can chain it onto ShowUI(); a later call replaces the earlier
    /// callback.
    /// </summary>
    public InAppPurchaseUI SetCloseCallback(System.Action closeCallback)
    {
        onCloseCallBack = closeCallback;
        return this;
    }
}
