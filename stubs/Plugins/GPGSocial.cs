// Stand-in for the Google Play Games plug-in (sign-in and leaderboards): the local player is
// signed in, and the best score reported to each board is kept in memory and printed on request.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GPGSocial : ISocialPlatform
{
    internal static readonly SortedDictionary<string, long> boards = new SortedDictionary<string, long>();

    public ILocalUser localUser { get { return new LocalPlayer(); } }

    public void ReportScore(long score, string board, Action<bool> callback)
    {
        long best;
        boards[board] = boards.TryGetValue(board, out best) ? Math.Max(best, score) : score;
        callback(true);
    }

    class LocalPlayer : ILocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("GPGSocial: local player signed in");
            callback(true);
        }
    }
}

public class NerdGPG
{
    static readonly NerdGPG instance = new NerdGPG();

    public static NerdGPG Instance() { return instance; }

    /// <summary>The leaderboards screen: one line a board on standard output.</summary>
    public void showAllLeaderBoards()
    {
        foreach (KeyValuePair<string, long> board in GPGSocial.boards)
            Console.Out.WriteLine("leaderboard " + board.Key + ": " + board.Value);
    }
}
