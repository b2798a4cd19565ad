/*
 * Displays the credits panel under CanvasUIRoot, loaded from the UI/Credits resource. ShowUI
 * reuses the live instance, and the Close button destroys it; Unity's null check then treats
 * Instance as null, so ShowUI builds a new one.
 */
using UnityEngine;

public class CreditsUI : MonoBehaviour
{
    public static CreditsUI Instance { get; private set; }


    private void Awake()
    {

    }

    private void Start()
    {

    }

    public static CreditsUI ShowUI()
    {
        if (Instance == null)
        {
            GameObject go = Instantiate(Resources.Load("UI/Credits") as GameObject);
            GameObject target = GameObject.Find("CanvasUIRoot");
            go.transform.SetParent(target.transform, false);
            Instance = go.GetComponent<CreditsUI>();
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
