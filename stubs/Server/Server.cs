// Stands in for the game's server, which can't be had: a plain in-memory HTTP server
// answering the same endpoints the client calls (sign-up, profile, leaderboard, weekly
// winner, config.xml and placeholder images). Usage: Server [port]   (default 8080)

using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

public static class Server
{
    private class Player
    {
        public int Id;
        public string Name = "";
        public string DeviceId = "";
        public string FbId = "";
        public string Location = "";
        public string DeviceType = "";
        public int Avatar;
        public int WinCount;
        public int Score;
        public int Coins;
        public int Points;
    }

    private static readonly object Sync = new object();
    private static HttpListener listener;
    private static Thread loop;
    private static List<Player> players = new List<Player>();
    private static int week = 1;
    private static int lastWinnerId;
    private static Dictionary<string, object> lastWeekWin;

    public static void Main(string[] args)
    {
        int port = 8080;
        if (args.Length > 0 && !int.TryParse(args[0], out port))
        {
            Console.WriteLine("Usage: Server [port]");
            return;
        }
        Start(port);
        Console.WriteLine("Server listening on http://localhost:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static void Start(int port)
    {
        listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        HttpListener own = listener;
        loop = new Thread(() => Listen(own));
        loop.IsBackground = true;
        loop.Start();
    }

    public static void Stop()
    {
        if (listener != null)
        {
            listener.Close();
            listener = null;
        }
        if (loop != null)
        {
            loop.Join(2000);
            loop = null;
        }
        lock (Sync)
        {
            players = new List<Player>();
            week = 1;
            lastWinnerId = 0;
            lastWeekWin = null;
        }
    }

    private static void Listen(HttpListener own)
    {
        while (own.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = own.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    private static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath.TrimStart('/');
        Console.WriteLine(request.HttpMethod + " " + path);
        try
        {
            NameValueCollection args = new NameValueCollection(request.QueryString);
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    args.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                }
            }
            if (path == "config.xml")
            {
                string file = Path.Combine(AppContext.BaseDirectory, "config.xml");
                if (File.Exists(file))
                {
                    Send(context, 200, "text/xml; charset=utf-8", File.ReadAllBytes(file));
                }
                else
                {
                    SendJson(context, 404, Fail("config.xml not found"));
                }
                return;
            }
            if (path == "gift.png" || path == "ad.png")
            {
                byte[] png = path == "gift.png" ? BlankPng(256, 128) : BlankPng(728, 90);
                Send(context, 200, "image/png", png);
                return;
            }
            Dictionary<string, object> answer;
            string json;
            lock (Sync)
            {
                answer = Answer(path, args);
                json = JsonConvert.SerializeObject(answer ?? Fail("Unknown"));
            }
            Send(context, answer == null ? 404 : 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
        }
        catch (Exception e)
        {
            Console.WriteLine("Error: " + e.Message);
            try
            {
                SendJson(context, 500, Fail(e.Message));
            }
            catch (Exception)
            {
            }
        }
    }

    private static Dictionary<string, object> Answer(string path, NameValueCollection args)
    {
        switch (path)
        {
            case "IsLoggedIn":
                Player byDevice = players.FirstOrDefault(p => p.DeviceId == (args["DeviceId"] ?? ""));
                return Ok("user_id", byDevice == null ? "" : byDevice.Id.ToString());
            case "GetProfileData":
                Player who = Find(args["UserId"]);
                if (who == null)
                {
                    return Fail("Unknown user");
                }
                Dictionary<string, object> data = Entry(who, Ranked().IndexOf(who) + 1);
                data["coins"] = who.Coins;
                data["points"] = who.Points;
                return Ok("UserData", data);
            case "FetchLeaderboard":
                Dictionary<string, object> board = Ok("LeaderBoard", Ranked().Select((p, i) => Entry(p, i + 1)).ToList());
                if (lastWeekWin != null)
                {
                    board["LastWeekWin"] = lastWeekWin;
                }
                return board;
            case "CustomSignUp":
            case "FbSignUp":
                return SignUp(args, path == "FbSignUp");
            case "UpdateUserProfile":
                return UpdateProfile(args);
            case "UpdateBonusCollectStatus":
                Player claimer = Find(args["UserId"]);
                if (claimer == null)
                {
                    return Fail("Unknown user");
                }
                if (lastWeekWin != null && claimer.Id == lastWinnerId)
                {
                    if (args["CoinsCollected"] == "1")
                    {
                        lastWeekWin["coins_collected"] = "1";
                    }
                    if (args["BonusCollected"] == "1")
                    {
                        lastWeekWin["bonus_collected"] = "1";
                    }
                }
                return Ok();
            case "SaveUserWins":
                Player winner = Find(args["UserId"]);
                int wins;
                if (winner == null || !int.TryParse(args["WinCount"], out wins))
                {
                    return Fail(winner == null ? "Unknown user" : "Bad WinCount");
                }
                winner.WinCount += wins;
                winner.Score += wins;
                return Ok();
            case "EndWeek":
                Player best = Ranked().FirstOrDefault();
                if (best != null && best.Score > 0)
                {
                    lastWinnerId = best.Id;
                    lastWeekWin = Entry(best, 1);
                    lastWeekWin["week"] = week;
                    lastWeekWin["coins_collected"] = "0";
                    lastWeekWin["bonus_collected"] = "0";
                }
                foreach (Player p in players)
                {
                    p.Score = 0;
                }
                week++;
                return Ok();
            default:
                return null;
        }
    }

    private static Dictionary<string, object> SignUp(NameValueCollection args, bool facebook)
    {
        string name = args["Name"];
        string device = args["DeviceId"];
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(device))
        {
            return Fail("Name and DeviceId are required");
        }
        string fbId = args["FbId"] ?? "";
        Player player = players.FirstOrDefault(p => p.DeviceId == device);
        if (player == null && facebook && fbId != "")
        {
            player = players.FirstOrDefault(p => p.FbId == fbId);
        }
        if (player == null)
        {
            player = new Player { Id = players.Count + 1 };
            players.Add(player);
        }
        player.Name = name;
        player.DeviceId = device;
        player.Location = args["Location"] ?? player.Location;
        player.DeviceType = args["DeviceType"] ?? player.DeviceType;
        if (facebook && fbId != "")
        {
            player.FbId = fbId;
        }
        return Ok("user_id", player.Id.ToString());
    }

    private static Dictionary<string, object> UpdateProfile(NameValueCollection args)
    {
        Player player = Find(args["UserId"]);
        if (player == null)
        {
            return Fail("Unknown user");
        }
        foreach (string key in args.AllKeys.Where(k => k != null && k != "UserId"))
        {
            string value = args[key];
            int number;
            bool isNumber = int.TryParse(value, out number);
            if (key == "avatar")
            {
                player.Avatar = isNumber ? number : player.Avatar;
            }
            else if (key == "coins")
            {
                player.Coins = isNumber ? number : player.Coins;
            }
            else if (key == "points")
            {
                player.Points = isNumber ? number : player.Points;
            }
        }
        return Ok();
    }

    private static Player Find(string userId)
    {
        return players.FirstOrDefault(p => p.Id.ToString() == userId);
    }

    private static List<Player> Ranked()
    {
        return players.OrderByDescending(p => p.Score).ThenBy(p => p.Id).ToList();
    }

    private static Dictionary<string, object> Entry(Player p, int rank)
    {
        return new Dictionary<string, object>
        {
            { "name", p.Name }, { "avatar", p.Avatar }, { "win_count", p.WinCount },
            { "device_type", p.DeviceType }, { "rank", rank },
            { "location", p.Location }, { "score", p.Score }, { "active_device_id", p.DeviceId }
        };
    }

    private static Dictionary<string, object> Ok(string key = null, object value = null)
    {
        Dictionary<string, object> answer = new Dictionary<string, object> { { "Error", false } };
        if (key != null)
        {
            answer[key] = value;
        }
        return answer;
    }

    private static Dictionary<string, object> Fail(string message)
    {
        return new Dictionary<string, object> { { "Error", true }, { "Message", message } };
    }

    private static void SendJson(HttpListenerContext context, int status, Dictionary<string, object> answer)
    {
        byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
        Send(context, status, "application/json; charset=utf-8", body);
    }

    private static void Send(HttpListenerContext context, int status, string type, byte[] body)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = type;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    // A fully transparent RGBA PNG of the given size: signature, IHDR, IDAT, IEND.
    private static byte[] BlankPng(int width, int height)
    {
        byte[] header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(0), width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8;
        header[9] = 6;
        MemoryStream pixels = new MemoryStream();
        using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
        {
            byte[] row = new byte[1 + width * 4];
            for (int y = 0; y < height; y++)
            {
                zlib.Write(row, 0, row.Length);
            }
        }
        MemoryStream png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", pixels.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    private static void Chunk(MemoryStream png, string type, byte[] data)
    {
        byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        byte[] number = new byte[4];
        BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
        png.Write(number);
        png.Write(typed);
        BinaryPrimitives.WriteUInt32BigEndian(number, Crc32(typed));
        png.Write(number);
    }

    private static uint Crc32(byte[] bytes)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in bytes)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
            {
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
        }
        return crc ^ 0xFFFFFFFF;
    }
}
