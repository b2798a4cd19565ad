/*
 * Rules panel: ShowUI loads the UI/Rules prefab once, parents it under CanvasUIRoot and caches it,
 * and the Close button destroys it.
 */
using UnityEngine;

public class RulesUI : MonoBehaviour
{
    #region Singleton
    public static RulesUI Instance { get; private set; }

    void Awake()
    {
    }

    void Start()
    {

    }

    #endregion

    #region Methods

    public static RulesUI ShowUI()
    {
        // A destroyed panel compares equal to null in Unity, so the next call after Close builds a
        // fresh one.
        if (Instance == null)
        {
            string path = "UI/Rules";
            GameObject prefab = Resources.Load(path) as GameObject;
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            GameObject panel = GameObject.Find("CanvasUIRoot");
            go.transform.SetParent(panel.transform, false);
            Instance = go.GetComponent<RulesUI>();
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
                Destroy(gameObject);
                break;
        }
    }

    #endregion
}
