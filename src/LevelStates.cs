/// <summary>
/// Keeps the current level state in a static field and raises EVENT.EventLevelStateChanged with a
/// null sender only when a different value is assigned; Cheater holds a static god-mode flag.
/// </summary>
public struct LevelStates
{
    static LevelState _state;
    public static LevelState State
    {
        get => _state;
        set
        {
            if (_state != value)
            {
                _state = value;
                LevelStateChangedEventArgs args = new LevelStateChangedEventArgs
                {
                    levelState = value,
                };
                EVENT.EventLevelStateChanged(null, args);
            }
        }
    }
}

public struct Cheater
{
    public static bool godMode = false;
}
