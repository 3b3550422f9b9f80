using UnityEngine;

public static partial class Scenes
{
    // The hero with his scripts, and the level's HUD and managers that every level scene holds.
    static GameObject Hero(Transform parent, float x, float y)
    {
        return null;
    }
}
