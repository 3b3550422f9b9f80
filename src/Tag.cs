/// <summary>
/// Holds tag string constants. Each must exactly match a tag defined in the project, including case
/// and spaces, for lookups such as FindGameObjectWithTag to succeed.
/// </summary>
public class Tag
{
    public const string PLAYER = "Player";
    public const string ENEMY = "Enemy";
    public const string TRAP = "Trap";
    public const string BOSS = "Boss";
    public const string PLAYER_PROJECTILE = "Player Projectile";
    public const string EXIT_DOOR_POSITION = "Exit Door Position";
    public const string EXIT_DOOR = "Exit Door";
    public const string ENTER_DOOR_POSITION = "Enter Door Position";
    public const string ENTER_DOOR = "Enter Door";
    public const string KEY = "Key";
    public const string KEY_POSITION = "Key Position";
    public const string TREASURE_POSITION = "Treasure Position";
    public const string AREA_BOUNDAY = "Area Boundary";
}
