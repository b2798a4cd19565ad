/*
 * Downloads the XML config at ApiList.ConfigUrl, retrying every five seconds on error, copies its
 * values into the public fields, then fetches the gift and ad images one after the other through
 * MoreGameUnit. Awake publishes the instance and Start launches the coroutine. GetPhrase later
 * draws from the phrase lists that the coroutine fills, and gives an empty string while they are
 * still empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Loads the game's remote config from the server, then the gift and ad images that it names.
/// Readers wait on tickerMessages.Count, giftImage and directAd until they arrive.
/// </summary>
public class XmlHandler : MonoBehaviour
{
    public static XmlHandler Instance { get; private set; }

    public int prizeMultiplier;
    public string bonusTitle = string.Empty;
    public string weekDuration = string.Empty;
    public string prizeInfo = string.Empty;
    public string prizeReq = string.Empty;
    public int prizeWeek;
    public int prizeCost;
    public bool isPrize;
    public List<string> tickerMessages = new List<string>();
    public string directAdUrl = string.Empty;

    public Sprite giftImage;
    public Sprite directAd;

    private List<string> winPhrases = new List<string>();
    private List<string> losePhrases = new List<string>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        StartCoroutine(LoadConfig());
    }

    IEnumerator LoadConfig()
    {
        WWW www = new WWW(ApiList.ConfigUrl);
        yield return www;
        // A failed request starts a fresh LoadConfig after the delay and ends this run, so retries
        // go on until one request succeeds.
        if (!string.IsNullOrEmpty(www.error))
        {
            yield return new WaitForSeconds(5f);
            StartCoroutine(LoadConfig());
            yield break;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(www.text);
        XmlElement root = doc.DocumentElement;
        // A missing element, or a value that int.Parse rejects, throws here and stops the
        // coroutine, leaving the fields below at their defaults.
        prizeMultiplier = int.Parse(root["prizeMultiplier"].InnerText);
        bonusTitle = root["bonusTitle"].InnerText;
        weekDuration = root["weekDuration"].InnerText;
        prizeInfo = root["prizeInfo"].InnerText;
        prizeReq = root["prizeReq"].InnerText;
        prizeWeek = int.Parse(root["prizeWeek"].InnerText);
        prizeCost = int.Parse(root["prizeCost"].InnerText);
        // Only the exact text "1" counts as true.
        isPrize = root["isPrize"].InnerText == "1";
        directAdUrl = root["directAdUrl"].InnerText;
        winPhrases = ReadList(root["winPhrases"]);
        losePhrases = ReadList(root["losePhrases"]);
        // AddRange appends rather than replaces, so anything already in tickerMessages stays ahead
        // of the config's entries.
        tickerMessages.AddRange(ReadList(root["ticker"]));

        MoreGameUnit gift = new MoreGameUnit { logoUrl = ApiList.BaseUrl + root["giftImage"].InnerText };
        // Waiting here means the ad image is requested only after giftImage has been assigned.
        yield return StartCoroutine(gift.FetchLogo());
        giftImage = gift.logo;

        MoreGameUnit ad = new MoreGameUnit { logoUrl = ApiList.BaseUrl + root["directAd"].InnerText };
        yield return StartCoroutine(ad.FetchLogo());
        directAd = ad.logo;
    }

    private List<string> ReadList(XmlElement element)
    {
        List<string> list = new List<string>();
        // Only element children are kept, so text, comment and other nodes between them are
        // skipped.
        foreach (XmlNode node in element.ChildNodes)
        {
            if (node is XmlElement)
            {
                list.Add(node.InnerText);
            }
        }

        return list;
    }

    /// <summary>
    /// One of the config's win or lose phrases at random, with {AMOUNT} replaced by the comma
    /// formatted amount.
    /// </summary>
    public string GetPhrase(bool isWin, int betAmount)
    {
        List<string> phrases = isWin ? winPhrases : losePhrases;
        if (phrases.Count == 0)
        {
            return string.Empty;
        }

        // The int overload of Random.Range excludes its upper bound, so with three phrases the
        // index is 0, 1 or 2. Every {AMOUNT} in the chosen phrase is replaced.
        return phrases[Random.Range(0, phrases.Count)].Replace("{AMOUNT}", betAmount.CommaFormatted());
    }
}
