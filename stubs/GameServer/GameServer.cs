// Stand-in of the game's web server (the real one can't be had), for local runs and tests.
// It serves the static files under the root folder (www/: currentVersion.txt, whatsnew.txt,
// Ads/adsFreq.txt, Chat/moderList.txt, Backgrounds/*.png) and answers, from state kept in memory,
// the promo code check (PromoCodes/checkPromo.php, codes read from PromoCodes/codes.txt, which is
// not served) and the chat (Chat/*.php, Chat/adminMessage.txt, Chat/onlineList.txt, Chat/banList.txt).
// It listens on 127.0.0.1 only and reads nothing from outside this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class GameServer
{
    const int MaxMessages = 50;
    const string UserColor = "#333333FF";
    const string AdminColor = "#B20000FF";
    const string SupportColor = "#0067DFFF";

    readonly HttpListener listener = new HttpListener();
    readonly string root;
    readonly object stateLock = new object();

    // Promo codes: code -> nicks that have used it.
    readonly Dictionary<string, HashSet<string>> promoUsers = new Dictionary<string, HashSet<string>>();

    // Chat.
    readonly List<string> messages = new List<string>();
    readonly List<string> online = new List<string>();
    readonly List<string> banned = new List<string>();
    string adminMessage = string.Empty;
    string disableMessage = string.Empty;

    public GameServer(int port, string root)
    {
        this.root = Path.GetFullPath(root);
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(AcceptLoop);
    }

    public void Stop()
    {
        try
        {
            listener.Stop();
            listener.Close();
        }
        catch (ObjectDisposedException)
        {
        }
    }

    public static int FreePort()
    {
        TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        return port;
    }

    async Task AcceptLoop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(() => Handle(context));
        }
    }

    void Handle(HttpListenerContext context)
    {
        try
        {
            string rawUrl = context.Request.RawUrl ?? "/";
            int question = rawUrl.IndexOf('?');
            string path = Uri.UnescapeDataString(question < 0 ? rawUrl : rawUrl.Substring(0, question)).TrimStart('/');
            Dictionary<string, string> query = ParseQuery(question < 0 ? string.Empty : rawUrl.Substring(question + 1));

            string text = Answer(path, query);
            if (text != null)
            {
                Send(context.Response, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
                return;
            }

            string file = FindFile(path);
            if (file == null)
            {
                Send(context.Response, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("Not found"));
                return;
            }

            string type = file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? "image/png" : "text/plain; charset=utf-8";
            Send(context.Response, 200, type, File.ReadAllBytes(file));
        }
        catch (Exception)
        {
            try
            {
                context.Response.Abort();
            }
            catch (Exception)
            {
            }
        }
    }

    static void Send(HttpListenerResponse response, int status, string type, byte[] body)
    {
        response.StatusCode = status;
        response.ContentType = type;
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
        response.Close();
    }

    // The answer of a dynamic address, or null when the path is not one.
    string Answer(string path, Dictionary<string, string> query)
    {
        string Arg(string name) => query.TryGetValue(name, out string value) ? value : string.Empty;

        lock (stateLock)
        {
            switch (path.ToLowerInvariant())
            {
                case "promocodes/checkpromo.php":
                    return CheckPromo(Arg("promoCode"), Arg("nickName"));
                case "chat/getchat.php":
                    return GetChat(Arg("nickName"), Arg("platform"));
                case "chat/send.php":
                    return SendMessage(Arg("nickName"), Arg("message"), Arg("rank"), Arg("color"));
                case "chat/banuser.php":
                    return BanUser(Arg("nickName"));
                case "chat/clear.php":
                    messages.Clear();
                    return "ok";
                case "chat/clearonline.php":
                    online.Clear();
                    return "ok";
                case "chat/setadminmessage.php":
                    adminMessage = Arg("message");
                    return "ok";
                case "chat/setdisable.php":
                    disableMessage = Arg("message");
                    return "ok";
                case "chat/adminmessage.txt":
                    return adminMessage;
                case "chat/onlinelist.txt":
                    return string.Concat(online.ConvertAll(entry => entry + "|"));
                case "chat/banlist.txt":
                    return string.Concat(banned.ConvertAll(nick => nick + "\n"));
                default:
                    return null;
            }
        }
    }

    string CheckPromo(string code, string nick)
    {
        code = code.Trim().ToLowerInvariant();
        string codesFile = Path.Combine(root, "PromoCodes", "codes.txt");
        if (code.Length == 0 || !File.Exists(codesFile))
        {
            return "notFound";
        }

        foreach (string rawLine in File.ReadAllLines(codesFile, Encoding.UTF8))
        {
            string line = rawLine.Trim();
            int first = line.IndexOf(';');
            int last = line.LastIndexOf(';');
            if (line.StartsWith("#") || first < 0 || last == first || line.Substring(0, first).ToLowerInvariant() != code)
            {
                continue;
            }

            string reward = line.Substring(first + 1, last - first - 1);
            int.TryParse(line.Substring(last + 1).Trim(), out int uses);
            if (!promoUsers.TryGetValue(code, out HashSet<string> users))
            {
                users = new HashSet<string>();
                promoUsers[code] = users;
            }

            if (users.Contains(nick) || (uses > 0 && users.Count >= uses))
            {
                return "used";
            }

            if (nick.Length > 0 && nick != "anonimus")
            {
                users.Add(nick);
            }
            return "get" + reward;
        }
        return "notFound";
    }

    string GetChat(string nick, string platform)
    {
        nick = Clean(nick).Replace("|", string.Empty);
        if (nick.Length > 0)
        {
            string entry = Clean(platform).Replace("|", string.Empty) + "_" + nick;
            if (!online.Contains(entry))
            {
                online.Add(entry);
            }
        }

        if (disableMessage.Length > 0)
        {
            return "DISABLED" + disableMessage;
        }
        return string.Join("\n", messages);
    }

    string SendMessage(string nick, string text, string rank, string color)
    {
        nick = Clean(nick);
        text = Clean(text);
        if (banned.Contains(nick))
        {
            return "banned";
        }

        color = Clean(color);
        switch (rank)
        {
            case "admin":
                color = color.Length > 0 ? color : AdminColor;
                break;
            case "support":
                nick = "support";
                color = SupportColor;
                break;
            default:
                color = UserColor;
                break;
        }

        messages.Add(nick + ":" + text + ":" + color);
        if (messages.Count > MaxMessages)
        {
            messages.RemoveRange(0, messages.Count - MaxMessages);
        }
        return "ok";
    }

    string BanUser(string nick)
    {
        nick = Clean(nick);
        if (banned.Remove(nick))
        {
            return "unbanned";
        }
        banned.Add(nick);
        return "banned";
    }

    // The file under the root for a path, or null (missing, or the promo code data).
    string FindFile(string path)
    {
        string file = Path.Combine(root, path);
        return File.Exists(file) && !path.Equals("PromoCodes/codes.txt", StringComparison.OrdinalIgnoreCase) ? file : null;
    }

    static string Clean(string value)
    {
        return value.Replace(":", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty).Trim();
    }

    static string Decode(string value)
    {
        return Uri.UnescapeDataString(value.Replace('+', ' '));
    }

    static Dictionary<string, string> ParseQuery(string queryString)
    {
        Dictionary<string, string> query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (string pair in queryString.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int equals = pair.IndexOf('=');
            string name = Decode(equals < 0 ? pair : pair.Substring(0, equals));
            query[name] = equals < 0 ? string.Empty : Decode(pair.Substring(equals + 1));
        }
        return query;
    }
}
