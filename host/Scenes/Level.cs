using UnityEngine;

public static partial class Scenes
{
    // The one generic layout that every level id of LevelData.WORLDS loads.
    static void Level(string levelID)
    {
    }
}
