using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game started as its user starts it, in this process: a new data folder, the game server stand-in
/// on a free loopback port (a copy of its files, which a test may change), and the start's actions. What the game
/// prints (sounds, opened addresses, the screen) is kept in Output.</summary>
public sealed class Session : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public readonly string Www;
    public GameServer Server;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    Commands commands;

    public Session(bool server = true, bool start = true)
    {
        Www = Path.Combine(Data, "www");
        CopyFolder(Path.Combine(AppContext.BaseDirectory, "www"), Www);
        Port = GameServer.FreePort();
        if (server) Server = new GameServer(Port, Www);
        Console.SetOut(output);
        if (start) Start();
    }

    public int Port { get; }

    /// <summary>Starts (or starts again, as the next launch on the same device) the game.</summary>
    public void Start()
    {
        commands = Game.Start(Data, "http://127.0.0.1:" + Port + "/", "Тестер", 7, output);
    }

    public string Output => output.ToString();

    /// <summary>Runs the actions and returns what they printed.</summary>
    public string Do(params string[] actions)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string action in actions) commands.Run(action);
        return output.ToString().Substring(from);
    }

    public string Screen() => Do("screen");

    public T Get<T>() where T : UnityEngine.Object => Windows.GetWindow<T>();

    /// <summary>The open dialog's text; empty when it is closed.</summary>
    public string Dialog => Get<WindowDialog>().gameObject.activeSelf ? Get<WindowDialog>().dialogText.text : "";

    public static void CopyFolder(string from, string to)
    {
        foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories)) Directory.CreateDirectory(dir.Replace(from, to));
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) File.Copy(file, file.Replace(from, to), true);
    }

    public void Dispose()
    {
        Assert.Empty(EngineHost.Exceptions);
        Server?.Stop();
        Console.SetOut(console);
        EngineHost.Reset();
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
