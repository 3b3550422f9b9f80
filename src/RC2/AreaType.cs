namespace RC2
{
    // Kind of area within a level
    public enum AreaType
    {
        NONE = 0,
        NORMAL_AREA = 1,
        START_AREA = 2,
        END_AREA = 3,
        CHECKPOINT_AREA = 4,
        SECRET_AREA = 5,
        QUEST_AREA = 6,
    }
}
