using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// While the pause screen is open the round stands still; closing it, however that happens,
/// lets the round go on.
/// </summary>
public class PauseUI : MonoBehaviour
{
    public static PauseUI Instance { get; private set; }

    private void Awake()
    {
        Time.timeScale = 0;
    }

    private void OnDestroy()
    {
        Time.timeScale = 1;
    }

    public static PauseUI ShowUI()
    {
        if (Instance == null)
        {
            GameObject go = Instantiate(Resources.Load("UI/Pause") as GameObject);
            GameObject target = GameObject.Find("CanvasUIRoot");
            go.transform.SetParent(target.transform, false);
            Instance = go.GetComponent<PauseUI>();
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

            case "Menu":
                SceneManager.LoadScene("menu");
                break;
        }
    }
}
