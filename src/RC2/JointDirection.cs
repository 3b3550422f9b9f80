namespace RC2
{
    // Direction in which two pieces of a level are joined
    public enum JointDirection
    {
        LEFT = 0,
        RIGHT = 1,
        UP = 2,
        DOWN = 3,
    }
}
