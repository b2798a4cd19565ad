/*
 * Shows and changes the round options stored in PlayerPrefs. Start asks the server handler about
 * last week's winner, starts the music and draws the option labels. Every button goes through
 * OnButtonDown for the click sound and then OnButtonPressed. That method either loads the game
 * scene for the chosen seat count, steps or flips a stored option, toggles sound, or opens another
 * screen. The labels are redrawn after every press. Keys that were never set read as 3 seats, and
 * as ON for each switch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The menu scene: the round's options, kept in PlayerPrefs for GameController and GameSettingsUI,
/// and the way to every other screen.
/// </summary>
public class MenuUI : MonoBehaviour
{
    public Text players;
    public Text wild;
    public Text betting;
    public Text timer;
    public Text skipTurn;
    public Text sound;

    void Start()
    {
        ServerHandler.Instance.CheckForLastWeekWinner();
        SoundController.PlayGameMusic();
        ShowOptions();
    }

    private void ShowOptions()
    {
        players.text = PlayerPrefs.GetInt("MaxPlayers", 3).ToString();
        wild.text = PlayerPrefs.GetInt("IsWild", 1) == 1 ? "ON" : "OFF";
        betting.text = PlayerPrefs.GetInt("IsBetting", 1) == 1 ? "ON" : "OFF";
        timer.text = PlayerPrefs.GetInt("IsTimer", 1) == 1 ? "ON" : "OFF";
        skipTurn.text = PlayerPrefs.GetInt("IsSkipTurn", 1) == 1 ? "ON" : "OFF";
        sound.text = SoundController.IsVolume ? "ON" : "OFF";
    }

    private void Flip(string key)
    {
        // A key that was never set reads as 1, so its first flip stores 0, which shows as OFF.
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 1) == 1 ? 0 : 1);
    }

    public void OnButtonDown()
    {
        SoundController.ButtonClick();
    }

    public void OnButtonPressed(GameObject sender)
    {
        switch (sender.name)
        {
            case "Play":
                // Loads game2, game3 or game4, the scene names Scenes registers.
                SceneManager.LoadScene("game" + PlayerPrefs.GetInt("MaxPlayers", 3));
                break;

            case "Players":
                // Steps through 2, 3 and 4 seats.
                PlayerPrefs.SetInt("MaxPlayers", (PlayerPrefs.GetInt("MaxPlayers", 3) - 1) % 3 + 2);
                break;

            case "Wild":
                Flip("IsWild");
                break;

            case "Betting":
                Flip("IsBetting");
                break;

            case "Timer":
                Flip("IsTimer");
                break;

            case "SkipTurn":
                Flip("IsSkipTurn");
                break;

            case "Settings":
                GameSettingsUI.ShowUI();
                break;

            case "Rules":
                RulesUI.ShowUI();
                break;

            case "Stats":
                StatsUI.ShowUI();
                break;

            case "Credits":
                CreditsUI.ShowUI();
                break;

            case "Shop":
                InAppPurchaseUI.ShowUI();
                break;

            case "Leaderboard":
                // Players who are not logged in get the registration screen instead of the
                // leaderboard.
                if (ServerHandler.Instance.isLoggedIn)
                {
                    LeaderboardUI.ShowUI();
                }
                else
                {
                    RegistrationUI.ShowUI();
                }
                break;

            case "Sound":
                SoundController.IsVolume = !SoundController.IsVolume;
                break;
        }

        // Runs after every press, so the labels follow the new values, even for presses that open
        // another screen.
        ShowOptions();
    }
}
