/// <summary>
/// Holds string constants naming four scenes, for loading them by name.
/// </summary>
public class SceneName
{
    public const string HOME = "StartScreen";
    public const string INTRO = "Intro";
    public const string TUTORIAL = "Tutorial_01_build";
    public const string ENDING = "Ending";
}
