// Stand-in for the Android native plug-in's Google Play sign-in and leaderboards: signing in always succeeds;
// the board list comes back a moment after it is asked for, and a board is found only once it has come.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    static GooglePlayConnection()
    {
        EngineLoop.Restarting += () =>
        {
            State = GPConnectionState.STATE_DISCONNECTED;
            ActionPlayerConnected = null;
            ActionPlayerDisconnected = null;
            ActionConnectionResultReceived = null;
        };
    }

    public static GPConnectionState State { get; private set; }

    public static event Action ActionPlayerConnected;
    public static event Action ActionPlayerDisconnected;
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public void Connect()
    {
        // Sign-in succeeds at once and both events fire before Connect returns, where the plug-in
        // asks the device and answers later.
        State = GPConnectionState.STATE_CONNECTED;
        Debug.Log("[GooglePlay] player signed in");
        ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true });
        ActionPlayerConnected?.Invoke();
    }
}

public class GooglePlayConnectionResult
{
    public bool IsSuccess;
}

public class GooglePlayResult
{
    public bool IsSucceeded;
    public string Message;
}

public class GP_LeaderboardResult : GooglePlayResult
{
}

public class GPLeaderBoard
{
    public string Id;

    /// <summary>Best score submitted to this board.</summary>
    public long BestScore;
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    private static readonly Dictionary<string, GPLeaderBoard> _boards = new Dictionary<string, GPLeaderBoard>();
    private static bool _loaded;

    static GooglePlayManager()
    {
        EngineLoop.Restarting += () =>
        {
            _boards.Clear();
            _loaded = false;
            ActionLeaderboardsLoaded = null;
            ActionScoreSubmited = null;
        };
    }

    public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;
    public static event Action<GP_LeaderboardResult> ActionScoreSubmited;

    public void LoadLeaderBoards()
    {
        // The list arrives after a fixed 0.1 s of game time instead of after a request to Google
        // Play.
        Invoke("LeaderBoardsLoaded", 0.1f);
    }

    private void LeaderBoardsLoaded()
    {
        _loaded = true;
        ActionLeaderboardsLoaded?.Invoke(new GooglePlayResult { IsSucceeded = true, Message = "Leaderboards loaded" });
    }

    public GPLeaderBoard GetLeaderBoard(string id)
    {
        return _loaded ? Board(id) : null;
    }

    private static GPLeaderBoard Board(string id)
    {
        if (!_boards.TryGetValue(id, out GPLeaderBoard board))
        {
            board = new GPLeaderBoard { Id = id };
            _boards.Add(id, board);
        }
        return board;
    }

    public void SubmitScoreById(string id, long score, string tag)
    {
        GPLeaderBoard board = Board(id);
        board.BestScore = Math.Max(board.BestScore, score);
        Debug.Log("[GooglePlay] score " + score + " submitted to '" + id + "'");
        ActionScoreSubmited?.Invoke(new GP_LeaderboardResult { IsSucceeded = true, Message = "Score submitted" });
    }

    public void ShowLeaderBoardsUI()
    {
        // Logs the boards and best scores where the plug-in opens the Google Play leaderboards
        // screen.
        Debug.Log("[GooglePlay] leaderboards:");
        foreach (GPLeaderBoard board in _boards.Values)
        {
            Debug.Log("  " + board.Id + ": " + board.BestScore);
        }
    }
}
