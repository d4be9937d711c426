// Stand-in for the game server, the content server and the platform's sign-in and billing
// service: one HTTP listener on 127.0.0.1 (see NOTES.md).
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

static class Program
{
    static string paidId; // set only by a test's own POST to /test/markpaid

    static void Main(string[] args)
    {
        int port = 5080;
        string data = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--minver") Game.MinVer = int.Parse(args[i + 1]);
        }
        data ??= FindData(Directory.GetCurrentDirectory()) ?? FindData(AppContext.BaseDirectory);
        Content.Build(data);
        Game.LoadConfig(data);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/ data " + data);
        while (true)
        {
            var c = listener.GetContext();
            try { Serve(c); }
            catch (Exception e) { Console.WriteLine(e); try { Send(c, 500, e.Message); } catch { } }
        }
    }

    static string FindData(string dir)
    {
        for (; dir != null; dir = Path.GetDirectoryName(dir))
            if (Directory.Exists(Path.Combine(dir, "001_DataSocketServer")))
                return Path.Combine(dir, "001_DataSocketServer", "Resources");
        return null;
    }

    static void Serve(HttpListenerContext c)
    {
        var q = c.Request;
        string path = q.Url.AbsolutePath;
        var form = Form(new StreamReader(q.InputStream, Encoding.UTF8).ReadToEnd());
        foreach (string k in q.QueryString.AllKeys) if (k != null) form.TryAdd(k, q.QueryString[k]);
        Console.WriteLine(q.HttpMethod + " " + path + (form.TryGetValue("protocol", out var pn) ? " " + pn : ""));

        if (q.HttpMethod == "GET" && Content.Get(path) is byte[] file) { Send(c, 200, file); return; }
        if (path.StartsWith("/obraro/")) { Send(c, 200, Platform(path.Substring(8), form)); return; }
        if (path == "/test/markpaid") { paidId = form.GetValueOrDefault("id", "paid"); Send(c, 200, paidId); return; }
        if (path == "/test/give") { Send(c, 200, Game.Give(form)); return; }
        if (form.TryGetValue("protocol", out string protocol))
        {
            string sid = form.GetValueOrDefault("sessionID") ?? Cookie(q.Headers["Cookie"]);
            var r = Game.Handle(protocol, form.GetValueOrDefault("json", "{}"), sid, out string newSid);
            c.Response.AddHeader("PROTOCOL", r.Protocol);
            if (newSid != null) c.Response.AddHeader("Set-Cookie", "SID=" + newSid + "; Path=/");
            Send(c, 200, r.Json);
            return;
        }
        if (form.TryGetValue("commandLine", out string line))
        {
            // NetworkCore's blocking call: one JSON text naming its "protocol"; the answer names its own.
            var j = JsonNode.Parse(line);
            var r = Game.Handle((string)j["protocol"], line, (string)j["sessionID"] ?? Cookie(q.Headers["Cookie"]), out _);
            var body = JsonNode.Parse(r.Json);
            body["protocol"] = r.Protocol;
            Send(c, 200, body.ToJsonString());
            return;
        }
        Send(c, 404, "not found: " + path);
    }

    // The platform's pages: LOGIN signs any name in (p or name); BILLING and PURCHASE_* answer
    // unpaid (CANCEL) unless /test/markpaid gave a purchase id.
    static string Platform(string page, Dictionary<string, string> form)
    {
        string result = "SUCCESS", value = "", message = "";
        if (page == "login" || page == "fblogin")
        {
            value = form.GetValueOrDefault("name") ?? form.GetValueOrDefault("p", "");
            message = Guid.NewGuid().ToString("N");
        }
        else if (page.StartsWith("billing") || page.StartsWith("purchase"))
        {
            if (paidId == null) result = "CANCEL";
            else { message = paidId; if (page != "purchase_1") paidId = null; }
        }
        return new JsonObject { ["result"] = result, ["value"] = value, ["message"] = message }.ToJsonString();
    }

    static string Cookie(string header)
    {
        foreach (string part in (header ?? "").Split(';'))
            if (part.Trim().StartsWith("SID=")) return part.Trim().Substring(4);
        return null;
    }

    static Dictionary<string, string> Form(string body)
    {
        var d = new Dictionary<string, string>();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int i = pair.IndexOf('=');
            string k = i < 0 ? pair : pair.Substring(0, i), v = i < 0 ? "" : pair.Substring(i + 1);
            d[Unescape(k)] = Unescape(v);
        }
        return d;
    }

    static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

    static void Send(HttpListenerContext c, int status, string text)
    {
        c.Response.ContentType = "application/json; charset=utf-8";
        Send(c, status, Encoding.UTF8.GetBytes(text));
    }

    static void Send(HttpListenerContext c, int status, byte[] body)
    {
        c.Response.StatusCode = status;
        c.Response.ContentLength64 = body.Length;
        c.Response.OutputStream.Write(body);
        c.Response.Close();
    }
}
