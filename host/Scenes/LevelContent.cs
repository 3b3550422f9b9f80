using UnityEngine;

public static partial class Scenes
{
    // An enemy of each kind, placed in a level.
    static void Enemies(Transform level)
    {
    }

    // The traps and platforms of a level.
    static void Traps(Transform level)
    {
    }
}
