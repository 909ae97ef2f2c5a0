// Drives the game as a player does: the server stand-in on loopback, the host started with a fresh save
// folder, commands in, the printed log, screen and saves back.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;

public sealed class Server : IDisposable
{
    readonly Process process;
    public readonly int Port;

    public Server() : this("2026-12-13") { }

    internal Server(string date)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        process = Start(Path.Combine(AppContext.BaseDirectory, "Server.dll"), "--port " + Port + " --date " + date, null);
        if (!process.StandardOutput.ReadLine().Contains("listening")) throw new Exception("server did not start");
        process.StandardOutput.ReadToEndAsync();
    }

    public string Url { get { return "http://127.0.0.1:" + Port; } }

    public void SetDate(string date)
    {
        using (HttpClient client = new HttpClient()) client.GetStringAsync(Url + "/setdate?date=" + date).Wait();
    }

    internal static Process Start(string dll, string args, Dictionary<string, string> env)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args)
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
            StandardOutputEncoding = System.Text.Encoding.UTF8,
        };
        if (env != null) foreach (KeyValuePair<string, string> kv in env) info.Environment[kv.Key] = kv.Value;
        return Process.Start(info);
    }

    public void Dispose()
    {
        process.Kill();
        process.Dispose();
    }
}

/// <summary>One phone: its saves survive between runs of the host, as across restarts.</summary>
public sealed class Player : IDisposable
{
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    readonly string server;
    /// <summary>The game data folder the host reads (GAME_RESOURCES), where a test gives its own.</summary>
    public string Data;

    public Player(Server server) : this(server.Url) { }

    /// <summary>A player whose servers are at that address (a closed port stands for the server being down).</summary>
    public Player(string serverUrl)
    {
        server = serverUrl;
        Directory.CreateDirectory(SaveDir);
    }

    /// <summary>Boots the host, types the commands and returns everything it printed.</summary>
    public string Run(params string[] commands) { return RunScene(null, commands); }

    public string RunScene(string scene, params string[] commands)
    {
        string file = Path.Combine(SaveDir, "commands.txt");
        File.WriteAllLines(file, commands.Concat(new[] { "quit" }));
        Dictionary<string, string> env = new Dictionary<string, string> { ["GAME_SAVE_DIR"] = SaveDir, ["GAME_SERVER"] = server };
        if (Data != null) env["GAME_RESOURCES"] = Data;
        using (Process p = Server.Start(Path.Combine(AppContext.BaseDirectory, "Host.dll"), (scene ?? "") + " \"" + file + "\"", env))
        {
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }

    /// <summary>Writes saves before a run, for progress a test does not play through: "key" (true),
    /// "key=number" or "key=text", stored as the game stores them.</summary>
    public void Seed(params string[] saves)
    {
        File.AppendAllLines(Path.Combine(SaveDir, "prefs.txt"), saves.Select(kv => kv.Contains('=') ? kv : kv + "=1").Select(kv =>
        {
            string[] p = kv.Split(new[] { '=' }, 2);
            int number;
            return p[0] + (int.TryParse(p[1], out number) ? "\tI\t" : "\tS\t") + p[1];
        }));
    }

    /// <summary>The screens that the tree commands printed, split off the output (index 0: before the first).</summary>
    public static string[] Screens(string output) { return output.Split("> tree"); }

    public static int Count(string text, string part) { return System.Text.RegularExpressions.Regex.Matches(text, System.Text.RegularExpressions.Regex.Escape(part)).Count; }

    /// <summary>The saves as the game left them.</summary>
    public Dictionary<string, string> Prefs()
    {
        string file = Path.Combine(SaveDir, "prefs.txt");
        if (!File.Exists(file)) return new Dictionary<string, string>();
        return File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[2]);
    }

    public string Pref(string key)
    {
        string value;
        return Prefs().TryGetValue(key, out value) ? value : null;
    }

    public void Dispose()
    {
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
