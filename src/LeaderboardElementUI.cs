/*
 * Fills one leaderboard row from a ProfileInfo, drawing last week's winner in green with the
 * Gradient on its rank turned off.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardElementUI : MonoBehaviour {

    public Text rank;
    public Text name;
    public Text wins;

    public void Set(ProfileInfo profile)
    {
        bool isWeekly = false;
        // The null check lets rows render when there is no previous winner. profile.id must be
        // non-null for Equals.
        if (ServerHandler.Instance.lastweekwinner != null &&
            profile.id.Equals(ServerHandler.Instance.lastweekwinner.id))
        {
            isWeekly = true;
        }
        if (isWeekly)
        {
            rank.GetComponent<Gradient>().enabled = false;
            rank.text = "<color=#00FF00FF>"+ profile.rank +".</color>";
            // Rich text shows the device after the name in a smaller size.
            name.text = "<color=#00FF00FF>" + profile.name + "</color><size=20>   " + profile.device + "</size>";
        }
        else
        {
            rank.text = "" + profile.rank + ".";
            name.text = "<color=#E2CF71FF>" + profile.name + "</color><size=20>   " + profile.device + "</size>";
        }
        wins.text = "" + profile.score;
    }
}
