/*
 * Shows the saved match settings as read-only labels under CanvasUIRoot, and the Close button
 * destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsUI : MonoBehaviour
{
    public Text players;
    public Text wild;
    public Text bettings;
    public Text timer;
    public Text skipTurn;

    public static GameSettingsUI Instance { get; private set; }


    private void Awake()
    {

    }

    private void Start()
    {
        // Defaults apply when a key was never saved: 3 players and every switch ON. Only a stored
        // 1 reads ON, so 0 or any other number shows OFF.
        players.text = PlayerPrefs.GetInt("MaxPlayers", 3).ToString();
        wild.text = PlayerPrefs.GetInt("IsWild", 1) == 1 ? "ON" : "OFF";
        bettings.text = PlayerPrefs.GetInt("IsBetting", 1) == 1 ? "ON" : "OFF";
        timer.text = PlayerPrefs.GetInt("IsTimer", 1) == 1 ? "ON" : "OFF";
        skipTurn.text = PlayerPrefs.GetInt("IsSkipTurn", 1) == 1 ? "ON" : "OFF";
    }

    /// <summary>
    /// Returns the live panel if one exists, otherwise instantiates the UI/GameSettings prefab;
    /// Start then runs on the new copy to fill the labels.
    /// </summary>
    public static GameSettingsUI ShowUI()
    {
        if (Instance == null)
        {
            GameObject go = Instantiate(Resources.Load("UI/GameSettings") as GameObject);
            GameObject target = GameObject.Find("CanvasUIRoot");
            go.transform.SetParent(target.transform, false);
            Instance = go.GetComponent<GameSettingsUI>();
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
        }
    }
}
