/// <summary>
/// Holds two static, reassignable strings, one for each screen's music credit.
/// </summary>
public class Credits
{
    public static string START_SCREEN_MUSIC = "https://www.youtube.com/watch?v=D77_c94R9Go";

    public static string GAME_SCREEN_MUSIC = "https://www.youtube.com/watch?v=2epGum_laSc&index=27&list=PLnKoH0VZrkgggRZ9pjsUv8WN0MYQq18uT";

}
