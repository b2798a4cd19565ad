/*
 * Runs the in-game heads-up display: the player's name and avatar, cash and coin counters that
 * follow Global each frame, the current bet, and a 15-second turn timer. ShowTimer starts the
 * countdown, and Update ticks it and calls GameController.TimeOut when it runs out. The timer
 * counts as running only while its parent object is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudUI : MonoBehaviour
{
    public Text betAmountText;
    public Text timerText;
    private float endTime;
    private int timer;

    public CountAnimation cashText;
    public CountAnimation coinsText;

    private int cash;
    private int coins;

    public Text playerName;
    public Image playerAvatar;

    public static HudUI Instance { get; private set; }
    

    private void Awake()
    {
        // Set on wake, so ShowUI returns a HUD already in the scene instead of creating a new
        // prefab copy.
        Instance = this;

    }

    private void Start()
    {
        playerName.text = PlayerPrefs.GetString("Name","You");
        // The saved avatar index, which defaults to 0, must lie within ServerHandler's avatars
        // array.
        playerAvatar.sprite = ServerHandler.Instance.avatars[PlayerPrefs.GetInt("Avatar", 0)];

        cash = Global.Cash;
        cashText.SetNumberFormatter(StringFormatMethods.CommaFormatted);
        cashText.SetStart(cash, "$", string.Empty);

        coins = Global.Coins;
        coinsText.SetNumberFormatter(StringFormatMethods.CommaFormatted);
        coinsText.SetStart(coins, string.Empty, string.Empty);

    }

    public static HudUI ShowUI()
    {
        if (Instance == null)
        {
            GameObject go = Instantiate(Resources.Load("UI/Hud") as GameObject);
            GameObject target = GameObject.Find("CanvasUIRoot");
            go.transform.SetParent(target.transform, false);
            Instance = go.GetComponent<HudUI>();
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

            case "Pause":
                AnalyticsController.LogEvent("PauseButton");
                PauseUI.ShowUI();
                break;

        }
    }

    private void Update()
    {
        // Polls Global every frame and calls SetFinal only when a value changes, so each new total
        // is passed once.
        if (coins != Global.Coins)
        {
            coins = Global.Coins;
            coinsText.SetFinal(coins);
        }

        if (cash != Global.Cash)
        {
            cash = Global.Cash;
            cashText.SetFinal(cash);
        }

        if (IsTimerActive())
        {
            // Whole seconds left, rounded up: 4.2 s shows 5, and 3.9 s shows 4 and turns the label
            // red.
            int newTimer = Mathf.CeilToInt(endTime - Time.time);
            if (timer != newTimer)
            {
                timer = newTimer;
                timerText.text = "" + timer;
                if (timer < 5)
                {
                    timerText.color = Color.red;
                }
            }

            if (endTime <= Time.time)
            {
                // Hiding first makes IsTimerActive false, so TimeOut is called once per countdown.
                HideTimer();
                GameController.Instance.TimeOut();
            }
        }
    }

    public void SetBetAmount(int amount)
    {
        if (amount == 0)
        {
            betAmountText.text = "OFF";
        }
        else
        {
            betAmountText.text = "$" + StringFormatMethods.CommaFormatted(amount);
        }

        // The HorizontalLayoutGroup on the label's parent is enabled a tenth of a second after the
        // text changes.
        Invoke("EnableLayout", 0.1f);
    }

    private void EnableLayout()
    {
        betAmountText.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
    }

    public void ShowTimer()
    {
        timerText.text = "15";
        timerText.color = Color.green;
        timerText.transform.parent.gameObject.SetActive(true);

        endTime = Time.time + 15f;
        timer = 15;
    }

    public void HideTimer()
    {
        timerText.transform.parent.gameObject.SetActive(false);
    }

    public bool IsTimerActive()
    {
        return timerText.transform.parent.gameObject.activeInHierarchy;
    }
}
