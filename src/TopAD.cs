using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TopAD : MonoBehaviour
{
    public Image adimage;
    public Transform adPos;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(SetAd());
    }

    IEnumerator SetAd()
    {
        //wait for ads to download
        while (XmlHandler.Instance.directAd == null)
            yield return 0;

        // Reached only once the ad sprite has downloaded; until then the image keeps its prefab
        // sprite.
        adimage.sprite = XmlHandler.Instance.directAd;
    }


    public void OnClick()
    {
        AnalyticsController.LogEvent("DirectBannerAd");

        Application.OpenURL(XmlHandler.Instance.directAdUrl);
    }

    // Update is called once per frame
    void Update()
    {
        // Moved to the end of its siblings every frame so it draws above screens added later under
        // the same parent.
        transform.SetAsLastSibling();
    }
}
