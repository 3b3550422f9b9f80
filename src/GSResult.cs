/// <summary>
/// Outcome of a GameSparks request: a success flag, plus a message that GameSparksService reports
/// as its status.
/// </summary>
public class GSResult
{
    public bool isSucessed;
    public string message;
}
