/*
 * Keeps the player's server session: on start it reads the device identifier, checks whether the
 * device is signed in, loads the profile and the leaderboard, and, when no location is stored,
 * reads a GPS fix and turns it into city, state and country. The coroutines share state through
 * fields. CheckSignIn or a sign-up sets userID and isLoggedIn, which the update coroutines need
 * before they post anything. FetchLeaderboard fills leaderboard, may set profile, and sets
 * lastweekwinner, which CheckForLastWeekWinner polls for. Sign-up coroutines report success
 * through a callback and send the looked-up location only if a country has already been resolved.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ServerHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recent instance, so other scripts reach the handler without holding
    /// a reference.
    /// </summary>
    public static ServerHandler Instance;
    /// <summary>
    /// Becomes true only when the server returns a user id, from the sign-in check or a sign-up;
    /// the update coroutines do nothing while it is false.
    /// </summary>
    public bool isLoggedIn;

    public string deviceID = string.Empty;
    public string userID = string.Empty;

    /// <summary>
    /// Coordinates from the location service; they stay 0 until GetLocationCoord gets a fix, and
    /// sign-up sends them as "lat,lng".
    /// </summary>
    private float lat;
    private float lng;

    /// <summary>
    /// Filled by GetLocationAddress from the first geocoding result; an empty country means sign-up
    /// sends no location at all.
    /// </summary>
    public string city;
    public string state;
    public string country;

    /// <summary>
    /// Set by FetchProfile, by a sign-up, or by FetchLeaderboard when this device is listed; in
    /// each case its id is the device identifier, which is what CheckForLastWeekWinner compares
    /// against.
    /// </summary>
    public ProfileInfo profile;
    public Sprite[] avatars;
    public List<ProfileInfo> leaderboard;

    /// <summary>
    /// The winner, the two collected flags and the week number all come from the LastWeekWin block
    /// of the leaderboard reply.
    /// </summary>
    public ProfileInfo lastweekwinner;
    public bool bonusCollected;
    public bool coinsCollected;
    public int lastweek;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The server keys sign-in checks and leaderboard lookups on this identifier, so it must be
        // set before the coroutines below start.
        deviceID = SystemInfo.deviceUniqueIdentifier;
        // The GPS lookup is skipped when a location string is already stored under this key.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("Location", string.Empty)))
        {
            StartCoroutine(GetLocationCoord());
        }

        // The sign-in check and the leaderboard fetch run at the same time; both can end up
        // setting profile, and whichever finishes last leaves its value.
        StartCoroutine(CheckSignIn());
        StartCoroutine(FetchLeaderboard());
    }

    /// <summary>
    /// Re-invokes itself every 5 seconds until the user is signed in and both the profile and last
    /// week's winner are loaded. Only then does it check whether this device is the winner with
    /// coins not yet collected.
    /// </summary>
    public void CheckForLastWeekWinner()
    {
        if (!isLoggedIn || lastweekwinner == null || profile == null)
        {
            Invoke("CheckForLastWeekWinner", 5f);
            return;
        }
        Debug.Log("CheckForLastWinner: " + lastweekwinner.id + ", " + profile.id);
        if (!coinsCollected && profile.id.Equals(lastweekwinner.id))
        {
            // The prize is the winner's weekly win count times the configured multiplier, so 7
            // wins at a multiplier of 50 gives 350 coins.
            int coins = (lastweekwinner.wins * XmlHandler.Instance.prizeMultiplier);
            PopupUI.ShowUI(PopupType.PopupError)
                   .SetData(string.Empty, "You've topped the weekly leaderboard. Here is your <COIN> coin win bonus.".Replace("<COIN>", string.Empty + coins), null, null)
                   .SetOnDestroyAction(() =>
                                       {
                                           // Runs when the popup is destroyed after 3 seconds. The
                                           // coins are added and saved locally first; then the
                                           // server gets the collected flag and the new cash and
                                           // coin totals.
                                           Global.Coins += coins;
                                           Global.SavePrefs();
                                           StartCoroutine(UpdateBonusStatus(userID, "CoinsCollected", 1));
                                           StartCoroutine(UpdateProfile(new Dictionary<string, string>() { { "points", string.Empty + Global.Cash }, { "coins", string.Empty + Global.Coins } }));
                                       })
                   .DestroyAfter(3f);
            SoundController.PlaySound("Cheers");
        }
    }

    /// <summary>
    /// Posts the device id. On a network error or an empty reply it waits 5 seconds and starts a
    /// new copy of itself, so it keeps retrying until the server answers.
    /// </summary>
    IEnumerator CheckSignIn()
    {
        WWWForm form = new WWWForm();
        form.AddField("DeviceId", deviceID);
        WWW www = new WWW(ApiList.IsLoggedInUrl, form);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            Debug.Log(www.text);
            Dictionary<string, object> dict = MiniJsonExtensions.DictionaryFromJson(www.text);
            // Error is cast directly to bool, so the reply must carry a boolean Error field.
            if (!(bool)dict["Error"])
            {
                userID = dict["user_id"].ToString();
                // An empty user id means the device is not registered. The location lookup then
                // starts even when a location is stored, so city and country can be ready for a
                // later sign-up.
                if (!string.IsNullOrEmpty(userID))
                {
                    isLoggedIn = true;
                    StartCoroutine(FetchProfile());
                }
                else { StartCoroutine(GetLocationCoord()); }
            }
        }
        else
        {
            yield return new WaitForSeconds(5f);
            StartCoroutine(CheckSignIn());
        }
    }

    IEnumerator FetchProfile()
    {
        // The profile is requested by userID, so this needs userID to be set first.
        WWW www = new WWW(ApiList.GetProfileDataUrl + "?UserId=" + userID);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // Parsing starts at the first brace, which skips any text the server prints before the
            // JSON.
            string json = www.text.Substring(www.text.IndexOf("{"));
            Debug.Log("ProfileData: " + json);
            Dictionary<string, object> dict = MiniJsonExtensions.DictionaryFromJson(json);
            if (!(bool)dict["Error"])
            {
                profile = new ProfileInfo();
                Dictionary<string, object> info = (Dictionary<string, object>)dict["UserData"];
                profile.name = info["name"].ToString();
                // Numeric fields arrive as strings, and an empty one counts as 0; win_count may
                // also be null, which likewise gives 0.
                profile.avatar = (string.IsNullOrEmpty(info["avatar"].ToString()) ? 0 : int.Parse(info["avatar"].ToString()));
                profile.wins = (info["win_count"] == null || string.IsNullOrEmpty(info["win_count"].ToString()) ? 0 : int.Parse(info["win_count"].ToString()));
                profile.device = (info.ContainsKey("device_type") ? info["device_type"].ToString() : "Android");
                profile.rank = ((info.ContainsKey("rank") && !string.IsNullOrEmpty(info["rank"].ToString())) ? int.Parse(info["rank"].ToString()) : 0);
                profile.location = (info.ContainsKey("location") ? info["location"].ToString() : string.Empty);
                profile.email = (info.ContainsKey("email") ? info["email"].ToString() : string.Empty);
                profile.score = ((info.ContainsKey("score") && !string.IsNullOrEmpty(info["score"].ToString())) ? int.Parse(info["score"].ToString()) : 0);
                // The id is the device id, not the user id, to match how leaderboard entries are
                // identified.
                profile.id = deviceID;
                int tempcoin = (string.IsNullOrEmpty(info["coins"].ToString()) ? 0 : int.Parse(info["coins"].ToString()));
                int temppoints = (string.IsNullOrEmpty(info["points"].ToString()) ? 0 : int.Parse(info["points"].ToString()));
                // Server and local balances are merged by keeping the larger one: local 500 and
                // server 300 stays 500, local 200 and server 300 becomes 300.
                if (Global.Coins < tempcoin)
                {
                    Global.Coins = tempcoin;
                }
                if (Global.Cash < temppoints)
                {
                    Global.Cash = temppoints;
                }
                Global.SavePrefs();
            }
        }
    }

    /// <summary>
    /// Rebuilds the leaderboard from the reply, takes this device's entry as the profile when it is
    /// listed, and reads last week's winner with its bonus flags.
    /// </summary>
    public IEnumerator FetchLeaderboard()
    {
        WWW www = new WWW(ApiList.FetchLeaderboardUrl + "?DeviceId=" + deviceID);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            Debug.Log("LeaderboardData:" + www.text);
            Dictionary<string, object> dict = MiniJsonExtensions.DictionaryFromJson(www.text);
            if (!(bool)dict["Error"])
            {
                List<object> lb = (List<object>)dict["LeaderBoard"];
                // The list is replaced rather than appended to, so each fetch gives a fresh board.
                leaderboard = new List<ProfileInfo>();
                bool isFound = false;
                for (int i = 0; i < lb.Count; i++)
                {
					Dictionary<string, object> info = (Dictionary<string, object>)lb[i];
					// A missing or empty rank falls back to the entry's position, so a third entry
					// without a rank gets rank 3; other missing fields default as in FetchProfile.
					ProfileInfo tempinfo = new ProfileInfo()
					{
						name = info["name"].ToString(),
						avatar = (string.IsNullOrEmpty(info["avatar"].ToString()) ? 0 : int.Parse(info["avatar"].ToString())),
						wins = (info["win_count"] == null || string.IsNullOrEmpty(info["win_count"].ToString()) ? 0 : int.Parse(info["win_count"].ToString())),
						device = (info.ContainsKey("device_type") ? info["device_type"].ToString() : "Android"),
						rank = ((info.ContainsKey("rank") && !string.IsNullOrEmpty(info["rank"].ToString())) ? int.Parse(info["rank"].ToString()) : (i + 1)),
                        location = (info.ContainsKey("location") ? info["location"].ToString() : string.Empty),
						score = ((info.ContainsKey("score") && !string.IsNullOrEmpty(info["score"].ToString())) ? int.Parse(info["score"].ToString()) : 0),
						id = info["active_device_id"].ToString()
					};
					leaderboard.Add(tempinfo);
					// Only the first entry carrying this device's id becomes the profile.
					if (!isFound && deviceID == tempinfo.id)
					{
						profile = tempinfo;
						isFound = true;
					}
                }
                // When the device is not on the board, its full profile is requested separately.
                if (!isFound)
                {
                    StartCoroutine(FetchProfile());
                }
                if (dict.ContainsKey("LastWeekWin"))
                {
                    Dictionary<string, object> info = (Dictionary<string, object>)dict["LastWeekWin"];
                    // A flag counts as collected only when its value is exactly "1"; an empty or
                    // any other value means not collected.
                    coinsCollected = (!string.IsNullOrEmpty(info["coins_collected"].ToString()) && info["coins_collected"].ToString() == "1");
                    bonusCollected = (!string.IsNullOrEmpty(info["bonus_collected"].ToString()) && info["bonus_collected"].ToString() == "1");
                    lastweekwinner = new ProfileInfo()
                    {
                        name = info["name"].ToString(),
                        avatar = (string.IsNullOrEmpty(info["avatar"].ToString()) ? 0 : int.Parse(info["avatar"].ToString())),
                        wins = (info["win_count"] == null || string.IsNullOrEmpty(info["win_count"].ToString()) ? 0 : int.Parse(info["win_count"].ToString())),
                        device = (info.ContainsKey("device_type") ? info["device_type"].ToString() : "Android"),
                        rank = ((info.ContainsKey("rank") && !string.IsNullOrEmpty(info["rank"].ToString())) ? int.Parse(info["rank"].ToString()) : 0),
                        location = (info.ContainsKey("location") ? info["location"].ToString() : string.Empty),
                        score = ((info.ContainsKey("score") && !string.IsNullOrEmpty(info["score"].ToString())) ? int.Parse(info["score"].ToString()) : 0),
                        id = info["active_device_id"].ToString()
                    };
                    // The week is parsed with no fallback, unlike the other numeric fields, so it
                    // must be an integer string.
                    lastweek = int.Parse(info["week"].ToString());
                }
            }
        }
    }

    /// <summary>
    /// Reads one GPS fix. It returns at once if the user has location turned off, and otherwise
    /// waits up to twenty one-second steps while the service initializes. Every exit after the
    /// service starts also stops it.
    /// </summary>
    IEnumerator GetLocationCoord()
    {
        if (!Input.location.isEnabledByUser)
        {
            print("Location Not Enabled");
            yield break;
        }
        yield return 0;
        Input.location.Start();

        int maxWait = 20;

        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        // maxWait reaches 0 only after all twenty waits, and that counts as a timeout even if the
        // service finished during the last one.
        if (maxWait < 1)
        {
            print("Timed out");
            Input.location.Stop();
            yield break;
        }

        if (Input.location.status == LocationServiceStatus.Failed)
        {
            print("Unable to determine device location");
            Input.location.Stop();
            yield break;
        }
        else
        {
            print("Location: " + Input.location.lastData.latitude + " " + Input.location.lastData.longitude + " " + Input.location.lastData.altitude + " " + Input.location.lastData.horizontalAccuracy + " " + Input.location.lastData.timestamp);
            lat = Input.location.lastData.latitude;
            lng = Input.location.lastData.longitude;
            // The coordinates are already copied into lat and lng, so stopping the service below
            // does not affect the address lookup.
            StartCoroutine(GetLocationAddress());
        }
        Input.location.Stop();
    }

    IEnumerator GetLocationAddress()
    {
        // The invariant culture keeps the decimal separator a dot whatever the device locale, so
        // 12,5 is never sent for 12.5.
        WWW www = new WWW("http://maps.googleapis.com/maps/api/geocode/json?latlng=" + lat.ToString(CultureInfo.InvariantCulture) + "," + lng.ToString(CultureInfo.InvariantCulture) + "&sensor=true");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Dictionary<string, object> dict = MiniJsonExtensions.DictionaryFromJson(www.text);
            // Only the first result is read. Each component is classified by its first type only:
            // locality gives the city's long name, the first administrative level gives the
            // state's short name, and country gives the country's long name.
            if (dict.ContainsKey("results"))
            {
                List<object> results = (List<object>)dict["results"];
                if (results.Count > 0)
                {
                    Dictionary<string, object> formatted = (Dictionary<string, object>)results[0];
                    List<object> address = (List<object>)formatted["address_components"];
                    for (int i = 0; i < address.Count; i++)
                    {
                        Dictionary<string, object> current = (Dictionary<string, object>)address[i];
                        List<object> types = (List<object>)current["types"];
                        if (types[0].ToString().Equals("locality"))
                        {
                            city = current["long_name"].ToString();
                        }
                        else if (types[0].ToString().Equals("administrative_area_level_1"))
                        {
                            state = current["short_name"].ToString();
                        }
                        else if (types[0].ToString().Equals("country"))
                        {
                            country = current["long_name"].ToString();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Registers this device with name, email and location. On success it sets userID, isLoggedIn
    /// and a fresh local profile with zero wins and score, then reports true. A network error, an
    /// empty reply or a server Error reports false; callback may be null.
    /// </summary>
    public IEnumerator CustomSignIn(string name, string email, string location, System.Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("Name", name);
        form.AddField("DeviceId", deviceID);
        form.AddField("Email", email);
        form.AddField("Location", location);
        form.AddField("DeviceType", "Android");
        WWW www = new WWW(ApiList.CustomSignUpUrl, form);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            Debug.Log("CustomSignUp: " + www.text);
            Dictionary<string, object> dict = MiniJsonExtensions.DictionaryFromJson(www.text);
            if (!(bool)dict["Error"])
            {
                userID = dict["user_id"].ToString();
                isLoggedIn = true;
                profile = new ProfileInfo();
                profile.name = name;
                profile.avatar = 0;
                profile.location = location;
                profile.wins = 0;
                profile.score = 0;
                profile.email = email;
                profile.device = "Android";
                profile.id = deviceID;
                // Location goes to the server only if the address lookup has already produced a
                // country; otherwise no location is sent.
                if (!string.IsNullOrEmpty(country))
                {
                    StartCoroutine(UpdateProfile(new Dictionary<string, string>() { { "country", country }, { "city", city }, { "loc", lat.ToString(CultureInfo.InvariantCulture) + "," + lng.ToString(CultureInfo.InvariantCulture) } }));
                }
                if (callback != null)
                {
                    callback(true);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        }
        else
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }

    /// <summary>
    /// Follows the same flow and success handling as CustomSignIn, but also sends FbId and posts to
    /// the FbSignUpUrl address.
    /// </summary>
    public IEnumerator FbSignIn(string name, string email, string location, string fbid, System.Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("Name", name);
        form.AddField("DeviceId", deviceID);
        form.AddField("Email", email);
        form.AddField("Location", location);
        form.AddField("FbId", fbid);
        form.AddField("DeviceType", "Android");
        WWW www = new WWW(ApiList.FbSignUpUrl, form);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            Debug.Log("FBSignUp: " + www.text);
            Dictionary<string, object> dict = MiniJsonExtensions.DictionaryFromJson(www.text);
            if (!(bool)dict["Error"])
            {
                userID = dict["user_id"].ToString();
                isLoggedIn = true;
                profile = new ProfileInfo();
                profile.name = name;
                profile.avatar = 0;
                profile.location = location;
                profile.wins = 0;
                profile.score = 0;
                profile.email = email;
                profile.device = "Android";
                profile.id = deviceID;
                if (!string.IsNullOrEmpty(country))
                {
                    StartCoroutine(UpdateProfile(new Dictionary<string, string>() { { "country", country }, { "city", city }, { "loc", lat.ToString(CultureInfo.InvariantCulture) + "," + lng.ToString(CultureInfo.InvariantCulture) } }));
                }
                if (callback != null)
                {
                    callback(true);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        }
        else
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }

    /// <summary>
    /// Posts the given key/value pairs together with UserId. It does nothing until signed in, and
    /// the reply is only logged, never checked.
    /// </summary>
    public IEnumerator UpdateProfile(Dictionary<string, string> items)
    {
        if (!isLoggedIn)
        {
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("UserId", userID);
        foreach (KeyValuePair<string, string> item in items)
        {
            form.AddField(item.Key, item.Value);
        }
        WWW www = new WWW(ApiList.UpdateUserProfile, form);
        yield return www;
        Debug.Log("ProfileUpdate: " + www.text);
    }

    /// <summary>
    /// Sets one bonus field to value for the passed user id, not the userID field, and adds the
    /// configured bonus title; it is skipped when not signed in.
    /// </summary>
    public IEnumerator UpdateBonusStatus(string userid, string key, int value)
    {
        if (!isLoggedIn)
        {
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("UserId", userid);
        form.AddField(key, string.Empty + value);
        form.AddField("Title", XmlHandler.Instance.bonusTitle);
        WWW www = new WWW(ApiList.UpdateBonusCollectStatus, form);
        yield return www;
        Debug.Log("BonusStatus: " + www.text);
    }

    /// <summary>
    /// Sends a WinCount of 1 for the signed-in user on each call; it does nothing when not signed
    /// in.
    /// </summary>
    public IEnumerator IncreaseWinCount()
    {
        if (!isLoggedIn)
        {
            yield break;
        }

        WWWForm form = new WWWForm();
        form.AddField("UserId", userID);
        form.AddField("WinCount", string.Empty + 1);
        WWW www = new WWW(ApiList.SaveUserWinsUrl, form);
        yield return www;
        Debug.Log("SaveWins: " + www.text);
    }
}
