// Stand-in for Game Center: the members the game names; nothing in the game signs in, so no player is set.
using System;

public class GK_Player
{
    public readonly string DisplayName;

    internal GK_Player(string displayName)
    {
        DisplayName = displayName;
    }
}

public class GK_AchievementProgressResult : ISN_Result
{
    internal GK_AchievementProgressResult(bool succeeded) : base(succeeded)
    {
    }
}

public static class GameCenterManager
{
    public static GK_Player Player { get; private set; }

    public static event Action<ISN_Result> OnAuthFinished;
}
