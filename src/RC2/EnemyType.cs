namespace RC2
{
    // Type of enemy
    public enum EnemyType
    {
        AIR = 0,
        GROUND = 1,
    }
}
