using UnityEngine;

// The game's layers, as its project settings name them; the scenes set inspector masks from these.
public static class Layers
{
    public const int Ground = 8;
    public const int Player = 9;
    public const int Enemy = 10;
    public const int Trap = 11;
    public const int OneWay = 12;
    public const int Item = 13;
    public const int Projectile = 14;
    public const int MovingPlatform = 15;
    public const int EnemyProjectile = 16;
    public const int Final = 17;

    public static void Name()
    {
        LayerMask.names[Ground] = "Ground";
        LayerMask.names[Player] = "Player";
        LayerMask.names[Enemy] = "Enemy";
        LayerMask.names[Trap] = "Trap";
        LayerMask.names[OneWay] = "OneWay";
        LayerMask.names[Item] = "Item";
        LayerMask.names[Projectile] = "Projectile";
    }

    public static LayerMask Mask(params int[] layers)
    {
        int mask = 0;
        foreach (int layer in layers)
        {
            mask |= 1 << layer;
        }
        return mask;
    }
}
