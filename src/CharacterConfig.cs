/// <summary>
/// Seconds. Respawn takes 2 × EFFECT_TIME, and a hit blocks damage for 0.4 + 0.8 = 1.2 s.
/// </summary>
public class CharacterConfig
{
    public const float EFFECT_TIME = 1f; //same to FX time
    public const float CAMERE_RESPAWN_TIME = 0.35f; // camera z move time
    public const float HIT_COLOR_TIME = 0.4f;
    public const float INVICIBLE_TIME = 0.8f;
}
