/*
 * Holds one entry for another game, with its texts and store links, and a logo that FetchLogo
 * downloads from logoUrl and turns into a centre-pivot sprite when the download succeeds.
 */
using System.Collections;
using UnityEngine;

public class MoreGameUnit
{
    public string name;
    public string slogan;
    public Sprite logo;
    public string logoUrl;
    public string description;
    public string linkAndroid;
    public string linkIOS;

    public IEnumerator FetchLogo()
    {
        WWW www = new WWW(logoUrl);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            logo = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one / 2f);
        }
        www.Dispose();
    }
}
