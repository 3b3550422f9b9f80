// Stand-in for Google Play Games: signs in a frame after Connect, records unlocked achievements.
using System;
using System.Collections.Generic;
using UnityEngine;

// The plugin's connection state; compares with GPConnectionState, which is declared in the game's code.
public struct GPConnectionStateValue
{
    // GPConnectionState values: 0 unconfigured, 1 disconnected, 2 connecting, 3 connected.
    internal readonly int value;

    internal GPConnectionStateValue(int value)
    {
        this.value = value;
    }

    public static bool operator ==(GPConnectionStateValue a, Enum b) { return a.value == Convert.ToInt32(b); }
    public static bool operator !=(GPConnectionStateValue a, Enum b) { return a.value != Convert.ToInt32(b); }
    public override bool Equals(object o) { return o is Enum e && this == e; }
    public override int GetHashCode() { return value; }
}

public class GooglePlayerTemplate
{
    public readonly string name;

    internal GooglePlayerTemplate(string name)
    {
        this.name = name;
    }
}

public class GP_AchievementResult
{
    public readonly string achievementId;
    public readonly bool IsSucceeded;
    public readonly string Message;

    internal GP_AchievementResult(string achievementId, bool succeeded)
    {
        this.achievementId = achievementId;
        IsSucceeded = succeeded;
        Message = succeeded ? "STATUS_OK" : "STATUS_CLIENT_RECONNECT_REQUIRED";
    }
}

public class GooglePlayConnection
{
    static GooglePlayConnection instance;
    static int state = 1;

    public static GooglePlayConnection Instance
    {
        get { return instance ?? (instance = new GooglePlayConnection()); }
    }

    public static GPConnectionStateValue State { get { return new GPConnectionStateValue(state); } }

    internal static bool IsConnected { get { return state == 3; } }

    public static event Action ActionPlayerConnected;
    /// <summary>
    /// This stub never raises it, because nothing here signs the player out.
    /// </summary>
    public static event Action ActionPlayerDisconnected;

    internal static void Restart()
    {
        state = 1;
        ActionPlayerConnected = ActionPlayerDisconnected = null;
        GooglePlayManager.Restart();
    }

    // Signs in the machine's user.
    public void Connect()
    {
        if (state >= 2)
        {
            return;
        }
        state = 2;
        ServiceQueue.Later(() =>
        {
            state = 3;
            GooglePlayManager.Instance.player = new GooglePlayerTemplate(Environment.UserName);
            Debug.Log("[play games] signed in as " + Environment.UserName);
            ActionPlayerConnected?.Invoke();
        });
    }
}

public class GooglePlayManager
{
    static GooglePlayManager instance;

    internal readonly HashSet<string> unlocked = new HashSet<string>();

    public GooglePlayerTemplate player;

    public static GooglePlayManager Instance
    {
        get { return instance ?? (instance = new GooglePlayManager()); }
    }

    public static event Action<GP_AchievementResult> ActionAchievementUpdated;

    internal static void Restart()
    {
        instance = null;
        ActionAchievementUpdated = null;
    }

    public void UnlockAchievementById(string achievementId)
    {
        // Unlocks live only in this object and are lost on Restart, whereas Play Games keeps them
        // on the server for the player's account.
        bool ok = GooglePlayConnection.IsConnected;
        if (ok && unlocked.Add(achievementId))
        {
            Debug.Log("[achievements] unlocked " + achievementId);
        }
        ServiceQueue.Later(() => ActionAchievementUpdated?.Invoke(new GP_AchievementResult(achievementId, ok)));
    }

    public void ShowAchievementsUI()
    {
        // This prints the unlocked ids instead of opening the Play Games achievements screen.
        Debug.Log("[achievements] shown, unlocked: " + string.Join(", ", unlocked));
    }
}
