/*
 * Builds the leaderboard panel from ServerHandler's cached leaderboard and profile. The first
 * entry fills the leader card, every later entry becomes a cloned row, and the player's own rank
 * and score go in the footer. The Next button opens WeeklyBonusUI and closes this panel.
 * XmlHandler.Instance.isPrize decides which prize button shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardUI : MonoBehaviour
{
    /// <summary>
    /// A plain public field, assigned only by ShowUI.
    /// </summary>
    public static LeaderboardUI Instance;

    public Text leaderName;
    public Text leaderLocation;
    public Text leaderDevice;
    public Image leaderAvatar;
    public Text leaderWins;
    public GameObject refElement;

    public Text myRank;
    public Text myWins;

    public GameObject buttonEnabled;
    public GameObject buttonDisabled;

    private void Start()
    {
        // An empty leaderboard leaves the leader card as laid out in the prefab, and the loop
        // below then adds no rows.
        if (ServerHandler.Instance.leaderboard.Count > 0)
        {
            var leader = ServerHandler.Instance.leaderboard[0];
            leaderName.text = leader.name;
            leaderLocation.text = leader.location;
            leaderDevice.text = leader.device;
            leaderWins .text = "" + leader.score;
            leaderAvatar.sprite = ServerHandler.Instance.avatars[leader.avatar];
        }

        // Starts at 1 because entry 0 is already the leader card. Each clone copies refElement's
        // active state, so it is activated explicitly and parented beside the template.
        for (int i = 1; i < ServerHandler.Instance.leaderboard.Count; i++)
        {
            var element = Instantiate(refElement);
            element.transform.SetParent(refElement.transform.parent, false);
            element.transform.localScale = Vector3.one;
            element.SetActive(true);
            element.GetComponent<LeaderboardElementUI>().Set(ServerHandler.Instance.leaderboard[i]);
        }

        // A rank of 0 or less means unranked and shows N.A.
        myRank.text = "Current Rank: " + (ServerHandler.Instance.profile.rank > 0
                          ? ServerHandler.Instance.profile.rank.ToString()
                          : "N.A");
        myWins.text = "Score: " + ServerHandler.Instance.profile.score.ToString();

        buttonEnabled.SetActive(XmlHandler.Instance.isPrize);
        buttonDisabled.SetActive(!XmlHandler.Instance.isPrize);
    }

    public static LeaderboardUI ShowUI()
    {
        if (Instance == null)
        {
            GameObject go = Instantiate(Resources.Load("UI/Leaderboard") as GameObject);
            GameObject target = GameObject.Find("CanvasUIRoot");
            go.transform.SetParent(target.transform, false);
            Instance = go.GetComponent<LeaderboardUI>();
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
                AnalyticsController.LogEvent("LeaderboardClose");
                Destroy(gameObject);
                break;
            case "Next":
                AnalyticsController.LogEvent("WeeklyBonusButtonPressedFromLeaderboard");
                WeeklyBonusUI.ShowUI();
                Destroy(gameObject);
                break;
        }
    }
}
