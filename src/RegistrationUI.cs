/*
 * Registration panel offering two ways to sign up: a custom form of name, email and location, or a
 * Facebook login that supplies the name and id. Each path checks its fields with the email regex
 * and the bad-word filter and marks failures in red. While a ServerHandler sign-in coroutine runs,
 * the loader is shown, and on success the panel replaces itself with the leaderboard. Start
 * prefills both location fields and the top leaderboard entry from ServerHandler, and ShowUI
 * creates the panel from a prefab once. The fbname and fbid fields carry the Facebook identity
 * from the login callbacks into FbRegister.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Facebook.Unity;
using Crosstales.BWF;

public class RegistrationUI : MonoBehaviour
{
    #region Singleton
    public static RegistrationUI Instance;

    public Text leaderName;
    public Text leaderLocation;
    public Text leaderDevice;
    public Image leaderAvatar;
    public Text leaderWins;

    public InputField nameCustom;
    public InputField emailCustom;
    public InputField locationCustom;

    public InputField emailFB;
    public InputField locationFB;

    public GameObject loader;

    /// <summary>
    /// Filled by the Facebook profile fetch; an empty fbid means the player has not logged in
    /// through this panel yet.
    /// </summary>
    string fbname = string.Empty;
    string fbid = string.Empty;

    void Start()
    {
        // Both location fields get the same "City, State" text, e.g. city "Austin" and state "TX"
        // give "Austin, TX"; with no city they keep their prefab text.
        if (!string.IsNullOrEmpty(ServerHandler.Instance.city))
        {
            var loc = ServerHandler.Instance.city + ", " + ServerHandler.Instance.state;
            locationCustom.text = loc;
            locationFB.text = loc;
        }

        //leaderboard
        if (ServerHandler.Instance.leaderboard.Count > 0)
        {
            // Only the first leaderboard entry is shown; its avatar value is used as an index into
            // ServerHandler's avatar list.
            var profile = ServerHandler.Instance.leaderboard[0];

            leaderName.text = profile.name;
            leaderLocation.text = profile.location;
            leaderDevice.text = profile.device;
            leaderWins.text = "" + profile.score;
            leaderAvatar.sprite = ServerHandler.Instance.avatars[profile.avatar];
        }
    }

    #endregion

    #region Methods

    public static RegistrationUI ShowUI()
    {
        // A destroyed panel compares equal to null in Unity, so after Close a later call loads a
        // fresh copy from Resources and parents it under CanvasUIRoot without keeping world
        // position.
        if (Instance == null)
        {
            string path = "UI/Registration";
            GameObject prefab = Resources.Load(path) as GameObject;
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            GameObject panel = GameObject.Find("CanvasUIRoot");
            go.transform.SetParent(panel.transform, false);
            Instance = go.GetComponent<RegistrationUI>();
        }
        return Instance;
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
                AnalyticsController.LogEvent("RegistrationClose");

                Destroy(gameObject);
                break;

            case "link":
                AnalyticsController.LogEvent("WebLinkClickedFromRegistrationScreen");

                Application.OpenURL("http://www.promo-site.example");
                break;

            case "Register":
                AnalyticsController.LogEvent("CustomRegisterClickedFromRegistrationScreen");

                //check
                bool isok = true;
                // All three checks run instead of stopping at the first failure, so every bad
                // field is marked at once; the name is checked against the All mask, while the
                // location is checked only for bad words.
                if (string.IsNullOrEmpty(nameCustom.text) || BWFManager.Contains(nameCustom.text, Crosstales.BWF.Model.ManagerMask.All))
                {
                    isok = false;
                    nameCustom.placeholder.color = Color.red;
                }
                if (string.IsNullOrEmpty(emailCustom.text) || !IsValidEmail(emailCustom.text))
                {
                    isok = false;
                    emailCustom.placeholder.color = Color.red;
                }
                if (string.IsNullOrEmpty(locationCustom.text) || BWFManager.Contains(locationCustom.text, Crosstales.BWF.Model.ManagerMask.BadWord))
                {
                    isok = false;
                    locationCustom.placeholder.color = Color.red;
                }
                if (isok)
                {
                    // The loader stays up until the sign-in callback reports; on failure it is
                    // hidden so the player can correct the form and press again.
                    loader.SetActive(true);
                    StartCoroutine(ServerHandler.Instance.CustomSignIn(nameCustom.text, emailCustom.text, locationCustom.text,
                        (result) =>
                        {
                            if (result)
                            {
                                Destroy(gameObject);

                                LeaderboardUI.ShowUI();
                            }
                            else
                            {
                                loader.SetActive(false);
                            }
                        }));
                }

                break;

            case "Fb":
                AnalyticsController.LogEvent("RegisterWithFacebookClickedFromRegistrationScreen");

                loader.SetActive(true);
                // The first press logs in and fetches the profile; once fbid is set, later presses
                // go straight to FbRegister, for example after the player fixes an email that
                // failed the check.
                if (string.IsNullOrEmpty(fbid))
                {
                    var perms = new List<string>(){"public_profile", "email", "user_friends"};
                    FB.LogInWithReadPermissions(perms, (result) =>
                    {
                        // An error, a cancel or an empty response hides the loader and leaves fbid
                        // empty, so the next press starts the login again.
                        if (result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled && !string.IsNullOrEmpty(result.RawResult))
                        {
                            Debug.Log("Result: " + result.RawResult);
                            FB.API("/me?fields=id,first_name,email", HttpMethod.GET,
                            (result2) =>
                            {
                                if (result2 != null && string.IsNullOrEmpty(result2.Error) && !result2.Cancelled && !string.IsNullOrEmpty(result2.RawResult))
                                {
                                    Debug.Log("ResultFetch: " + result2.RawResult);
                                    fbname = result2.ResultDictionary["first_name"].ToString();
                                    fbid = result2.ResultDictionary["id"].ToString();
                                    // Email may be absent from the profile response; in that case
                                    // emailFB keeps what the player typed, and FbRegister checks
                                    // it.
                                    if (result2.ResultDictionary.ContainsKey("email"))
                                    {
                                        emailFB.text = result2.ResultDictionary["email"].ToString();
                                    }
                                    FbRegister();
                                }
                                else
                                {
                                    loader.SetActive(false);
                                }
                            });
                        }
                        else
                        {
                            loader.SetActive(false);
                        }
                    });
                }
                else
                {
                    FbRegister();
                }

                break;
        }
    }

    /// <summary>
    /// Checks only email and location, since the name and id come from Facebook, then runs the
    /// Facebook sign-in; the caller has already shown the loader, so each failing branch hides it.
    /// </summary>
    private void FbRegister()
    {
        //check
        bool isok = true;

        if (string.IsNullOrEmpty(emailFB.text) || !IsValidEmail(emailFB.text))
        {
            isok = false;
            emailFB.placeholder.color = Color.red;
        }
        if (string.IsNullOrEmpty(locationFB.text) || BWFManager.Contains(locationFB.text, Crosstales.BWF.Model.ManagerMask.BadWord))
        {
            isok = false;
            locationFB.placeholder.color = Color.red;
        }

        if (isok)
        {
            StartCoroutine(ServerHandler.Instance.FbSignIn(fbname, emailFB.text, locationFB.text, fbid, 
                (result) =>
                {
                    if (result)
                    {
                        Destroy(gameObject);
                        LeaderboardUI.ShowUI();
                    }
                    else
                    {
                        loader.SetActive(false);
                    }
                }));
        }
        else
        {
            loader.SetActive(false);
        }
    }

    public bool IsValidEmail(string text)
    {
        return Regex.IsMatch(text, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Resets the text to white while typing so a red mark from an earlier check does not linger.
    /// </summary>
    public void EmailEditing(InputField input)
    {
        input.textComponent.color = Color.white;
    }
    public void EmailCheck(InputField input)
    {
        // Empty text fails the regex, so an empty field turns red here.
        if (IsValidEmail(input.text))
        {
            input.textComponent.color = Color.white;
        }
        else
        {
            input.textComponent.color = Color.red;
        }
    }
    public void NameCheck(InputField input)
    {
        // Uses the same masks as submission: All for names here, and only BadWord for locations
        // below.
        if (!BWFManager.Contains(input.text, Crosstales.BWF.Model.ManagerMask.All))
        {
            input.textComponent.color = Color.white;
        }
        else
        {
            input.textComponent.color = Color.red;
        }
    }
    public void LocationCheck(InputField input)
    {
        if (!BWFManager.Contains(input.text, Crosstales.BWF.Model.ManagerMask.BadWord))
        {
            input.textComponent.color = Color.white;
        }
        else
        {
            input.textComponent.color = Color.red;
        }
    }

    #endregion
}
