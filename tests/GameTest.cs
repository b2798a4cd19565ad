using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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
    /// Gives a seat two pairs and a single from the game deck, as a saved hand is restored, and puts
    /// the single's match on top of the deck; returns that card's name.
    /// </summary>
    protected static string DealPairs(int seat)
    {
        var faces = CardDeck.Instance.GetDeck().Where(c => c.face != 2).GroupBy(c => c.face)
            .Where(g => g.Count() >= 2).Take(3).Select(g => g.ToArray()).ToArray();
        Game.players[seat].hand.SetCardsFromJsonList(new System.Collections.Generic.List<object>
        {
            faces[0][0].name, faces[0][1].name, faces[1][0].name, faces[1][1].name, faces[2][0].name
        });
        Card top = CardDeck.Instance.GetCard(faces[2][1].name);
        CardDeck.Instance.InsertCard(CardDeck.Instance.GetDeck().Count, top);
        return faces[2][1].name;
    }
}
