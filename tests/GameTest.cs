using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets the game as the program joins it: the example's scenes, the server stand-in on
/// a free port of this machine, and its own PlayerPrefs file.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefsFile = Path.GetTempFileName();

    protected GameTest()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Server.Start(port);
        ApiList.BaseUrl = "http://localhost:" + port + "/";
        File.WriteAllText(prefsFile, "{}");
        PlayerPrefs.FilePath = prefsFile;
        SystemInfo.deviceUniqueIdentifier = "test-device";
        GoogleMobileAdsDemoScript.Instance.isVideoReady = true;
        GoogleMobileAdsDemoScript.Instance.isVideoWatched = true;
        MineTo.Purchaser.instance.answersPaid = false;
        PseudoRandom.Seed = 1234;
        UnityEngine.Random.InitState(1234);
        typeof(BidUI).GetField("lastBet", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
        typeof(GameController).GetField("dealerIndex2", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Engine.Reset();
        Scenes.Register();
    }

    public void Dispose()
    {
        Engine.Reset();
        Server.Stop();
        File.Delete(prefsFile);
    }

    /// <summary>Loads a scene and lets its managers talk to the server.</summary>
    protected void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step(0.5f);
    }

    /// <summary>Runs frames until the condition holds, for at most the given game seconds.</summary>
    protected void StepUntil(Func<bool> condition, float seconds = 30)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f)
        {
            Engine.Step(0.1f);
        }
        Assert.True(condition(), "condition not reached in " + seconds + " s");
    }

    protected void Click(string name)
    {
        Assert.True(Engine.Click(name), "no button " + name);
        Engine.Step(0);
    }

    /// <summary>The text of the newest active object of that name.</summary>
    protected static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static void SignUp(string name, string email, string device)
    {
        var form = new WWWForm();
        form.AddField("Name", name);
        form.AddField("DeviceId", device);
        form.AddField("Email", email);
        form.AddField("Location", "Austin, TX");
        form.AddField("DeviceType", "Android");
        Assert.True(string.IsNullOrEmpty(new WWW(ApiList.CustomSignUpUrl, form).error));
    }

    protected static void Post(string path, params string[] fields)
    {
        var form = new WWWForm();
        for (int i = 0; i < fields.Length; i += 2)
        {
            form.AddField(fields[i], fields[i + 1]);
        }
        Assert.True(string.IsNullOrEmpty(new WWW(ApiList.BaseUrl + path, form).error));
    }

    protected static GameController Game
    {
        get { return GameController.Instance; }
    }

    protected static bool LocalTurn()
    {
        return Game.playerIndex == 0 && Game.pull.GetComponent<Button>().interactable;
    }

    /// <summary>
    /// Gives a seat the named cards as a saved hand is restored (taking them, and the seat's own
    /// cards, back from wherever they are first) and puts the top card on top of the deck.
    /// </summary>
    protected static void Give(int seat, string top, params string[] names)
    {
        var wanted = names.Concat(new[] { top }).ToList();
        var counts = Game.players.Select(p => p.hand.TotalCardsCount()).ToList();
        foreach (var slot in Game.players.SelectMany(p => p.hand.hand).Concat(new[] { Game.live, Game.waste }))
        {
            if (slot.GetCard() != null && (wanted.Contains(slot.GetCard().name) || Game.players[seat].hand.hand.Contains(slot)))
            {
                CardDeck.Instance.InsertCard(0, slot.GetCard());
                slot.Reset();
            }
        }
        for (int i = 0; i < counts.Count; i++)
        {
            while (i != seat && Game.players[i].hand.TotalCardsCount() < counts[i])
            {
                Game.players[i].AddCard(CardDeck.Instance.GetCard(CardDeck.Instance.GetDeck().First(c => !wanted.Contains(c.name)).name));
            }
        }
        Game.players[seat].hand.SetCardsFromJsonList(names.ToList<object>());
        Card card = CardDeck.Instance.GetCard(top);
        CardDeck.Instance.InsertCard(CardDeck.Instance.GetDeck().Count, card);
    }

    /// <summary>Places the default bet in a two seat round and plays until the local seat's turn.</summary>
    protected void StartRound(string scene = "game2")
    {
        Load(scene);
        StepUntil(() => BidUI.Instance != null);
        Engine.Step(0.1f);
        Click("Confirm");
        StepUntil(LocalTurn);
    }

    /// <summary>The local seat pulls, then discards the named card with two taps.</summary>
    protected void PullAndDiscard(string name)
    {
        Click("pull");
        StepUntil(() => Game.play.activeSelf);
        var slot = Game.players[0].hand.GetCardObjectFromName(name);
        slot.GetComponent<Button>().onClick.Invoke();
        slot.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>Wins the round with pairs on the local seat's pull.</summary>
    protected void WinRound(string top = "9D", params string[] names)
    {
        Give(0, top, names.Length > 0 ? names : new[] { "3H", "3D", "5S", "5C", "9H" });
        Click("pull");
        StepUntil(() => GameSummaryUI.Instance != null);
        Engine.Step(1.5f);
    }
}
