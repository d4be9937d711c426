using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Joins the game as the Player does: the server stand-in (started once, in this process, on a free
/// loopback port), a fresh data folder, the Player's scene tables, frames and typed commands.
/// </summary>
public sealed class GameHost : IDisposable
{
    static string s_Server, s_SignIn;
    public static string Repo = FindRepo();
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>A new player: content downloaded, registered under a_nickname, on the main menu.</summary>
    public GameHost(string a_nickname) : this() { Register(a_nickname); }

    /// <summary>The login stage only, nobody signed in.</summary>
    public GameHost()
    {
        StartServer();
        // Each host signs in as a new platform user, unless the test named one.
        if (FenvaVel.ObraRo.SignInName == "player" || FenvaVel.ObraRo.SignInName == s_SignIn)
            FenvaVel.ObraRo.SignInName = s_SignIn = "player-" + Guid.NewGuid().ToString("N");
        Restart();
    }

    /// <summary>The game's next start on this device: the same data folder and platform user.</summary>
    public void Restart()
    {
        EngineLoop.Reset();
        ResetStatics();
        Player.Scene.Setup(s_Server, Data, Path.Combine(Repo, "001_DataSocketServer", "Resources"));
        Player.Scene.Load("Login");
        Frames(0.2);
    }

    static List<(FieldInfo f, object v)> s_Statics;

    /// <summary>
    /// A new start of the game in this process: the game's static fields go back to the values they
    /// had before the first start (lists and tables to copies of their first contents).
    /// </summary>
    static void ResetStatics()
    {
        if (s_Statics == null)
        {
            s_Statics = new List<(FieldInfo, object)>();
            foreach (var t in typeof(DataManager).Assembly.GetTypes())
            {
                if (t.IsGenericTypeDefinition || t.IsEnum || t.IsInterface) continue;
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral) s_Statics.Add((f, Copy(f.GetValue(null))));
            }
            return;
        }
        foreach (var (f, v) in s_Statics)
        {
            if (!f.IsInitOnly) f.SetValue(null, Copy(v));
            else if (f.GetValue(null) is System.Collections.IList l && v is System.Collections.IList first && !l.IsFixedSize) { l.Clear(); foreach (var x in first) l.Add(x); }
            else if (f.GetValue(null) is System.Collections.IDictionary d && v is System.Collections.IDictionary firstD) { d.Clear(); foreach (System.Collections.DictionaryEntry e in firstD) d.Add(e.Key, e.Value); }
        }
    }

    static object Copy(object v)
    {
        if (v is System.Collections.IList l && !l.IsFixedSize || v is System.Collections.IDictionary)
        {
            var c = Activator.CreateInstance(v.GetType());
            if (v is System.Collections.IDictionary d) foreach (System.Collections.DictionaryEntry e in d) ((System.Collections.IDictionary)c).Add(e.Key, e.Value);
            else foreach (var x in (System.Collections.IList)v) ((System.Collections.IList)c).Add(x);
            return c;
        }
        return v;
    }

    public static string Server { get { StartServer(); return s_Server; } }

    static void StartServer()
    {
        if (s_Server != null) return;
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        var main = Assembly.Load("GameServer").EntryPoint;
        new Thread(() => main.Invoke(null, new object[] { new[] { "--port", port.ToString(), "--data", Path.Combine(Repo, "001_DataSocketServer", "Resources") } })) { IsBackground = true }.Start();
        s_Server = "http://127.0.0.1:" + port + "/";
        using var http = new HttpClient();
        for (int i = 0; i < 200; ++i)
        {
            try { http.GetAsync(s_Server + "ping").Wait(); return; } catch { Thread.Sleep(50); }
        }
    }

    static string FindRepo()
    {
        for (var d = AppContext.BaseDirectory; d != null; d = Path.GetDirectoryName(d))
            if (Directory.Exists(Path.Combine(d, "001_DataSocketServer"))) return d;
        throw new DirectoryNotFoundException("repository root");
    }

    /// <summary>Runs typed commands, one a line, as the Player reads them.</summary>
    public void Run(string a_lines)
    {
        foreach (var line in a_lines.Split('\n')) Player.Commands.Run(line.Trim());
    }

    /// <summary>Lets frames run for that many seconds.</summary>
    public void Frames(double a_seconds) { Player.Commands.Wait(a_seconds); }

    /// <summary>Runs frames until a_done holds (true) or a_seconds pass (false).</summary>
    public bool WaitFor(Func<bool> a_done, double a_seconds = 20)
    {
        var until = DateTime.UtcNow.AddSeconds(a_seconds);
        while (!a_done())
        {
            if (DateTime.UtcNow > until) return false;
            Player.Commands.Wait(0.05);
        }
        return true;
    }

    public static T Find<T>() where T : Component { return (T)Player.Scene.Find(typeof(T).Name); }

    /// <summary>A test's own call to the server stand-in (e.g. test/give, test/markpaid).</summary>
    public static string Post(string a_path, Dictionary<string, string> a_form)
    {
        using var http = new HttpClient();
        return http.PostAsync(Server + a_path, new FormUrlEncodedContent(a_form)).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>Download, sign in, new-player check, nickname, register and log in, until the main menu is up.</summary>
    public void Register(string a_nickname)
    {
        Run("call LoginUITrigger DoDownload");
        Assert.True(WaitFor(() => DataManager.instance.GetDonePrc() >= 1f, 60), "content download");
        Run("call LoginUITrigger JudgeRegister");
        Assert.True(WaitFor(() => Find<LoginUITrigger>().m_anim.GetInteger("UIPage") == (int)LoginUITrigger.UIPage.NOTREGISTER), "new-player check");
        Run("type LoginUITrigger.m_inputNim " + a_nickname + "\ncall LoginUITrigger JudgeNickname \"" + a_nickname + "\"\ncall LoginUITrigger Checkfin");
        Assert.True(WaitFor(() => Find<MainUIManager>() != null, 60), "main menu");
        Frames(0.5);
    }

    public void Dispose()
    {
        FenvaVel.ObraRo.SignInName = "player";
        EngineLoop.Reset();
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
