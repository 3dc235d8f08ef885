using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine is one global state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started afresh in the console player, as a user has it: the player's screen, the
/// debug log, a PlayerPrefs file of its own, and a network that is off (the proxy setting points at
/// a closed port on this machine) or on (a server on this machine answers 200 to every request).
/// </summary>
sealed class Session : IDisposable
{
    public readonly StringWriter Screen = new StringWriter(), Log = new StringWriter();
    public readonly string Prefs = Path.GetTempFileName();
    public Player Player;
    readonly TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);

    public Session(bool online, params string[] prefs)
    {
        File.WriteAllLines(Prefs, prefs);
        proxy.Start();
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
        if (online) new Thread(Answer) { IsBackground = true }.Start();
        else proxy.Stop();
        Console.SetError(Log);
        Player = new Player(Prefs, Screen);
    }

    public Session(params string[] prefs) : this(false, prefs) { }

    void Answer()
    {
        try
        {
            while (true)
                using (TcpClient client = proxy.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    stream.ReadExactly(new byte[16]);
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                }
        }
        catch (Exception) { }
    }

    /// <summary>Types the commands; gives what the player printed meanwhile.</summary>
    public string Do(params string[] commands)
    {
        int from = Screen.ToString().Length;
        foreach (string command in commands) Player.Do(command);
        return Screen.ToString().Substring(from);
    }

    public string Show() { return Do("show"); }

    /// <summary>Quits and starts the player again on the same PlayerPrefs file.</summary>
    public void Restart()
    {
        Player.Do("quit");
        Player = new Player(Prefs, Screen);
    }

    public void Dispose()
    {
        proxy.Stop();
        File.Delete(Prefs);
        Assert.DoesNotContain("Exception:", Log.ToString());
    }

    public static string Int(string key, int value) { return key + "\ti:" + value; }
    public static string Str(string key, string value) { return key + "\ts:" + value; }

    /// <summary>A saved game of a mode in English, as Board.SaveBoardState writes it, with intros off.</summary>
    public static string[] Saved(int mode, string board, string words = "")
    {
        return new[] { Int("gameLanguage", 1), Int("introsEnabled", 0), Str("savedBoard" + mode + "1", board), Str("savedBoardWordsUsed" + mode + "1", words) };
    }

    /// <summary>A saved board, a string of letters a column, from the bottom up, then the counts.</summary>
    public static string Board(string counts, params string[] columns)
    {
        StringBuilder board = new StringBuilder();
        for (int x = 0; x < columns.Length; x++)
            for (int y = 0; y < columns[x].Length; y++) board.Append(columns[x][y] + "," + x + "," + y + ";");
        return board + counts;
    }

    /// <summary>Resumes a saved game of that mode from the main menu and lets its tiles land; other prefs may be given.</summary>
    public static Session Play(int mode, string board, string words = "", params string[] prefs)
    {
        Session session = new Session(Saved(mode, board, words).Concat(prefs).ToArray());
        session.Do("click btn_newGame", "click " + new[] { "btn_simple", "btn_puzzle", "btn_survival" }[mode], "wait 3");
        return session;
    }

    public static Tile Tile(int x, int y) { return GameObject.Find("tile_" + x + "_" + y).GetComponent<Tile>(); }

    public static GameObject Find(string name) { return GameObject.Find(name); }
}
