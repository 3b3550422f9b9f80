using UnityEngine;

public static partial class Scenes
{
    // The shop panel and its items, under the start screen's UI.
    static void Shop(Transform ui)
    {
    }
}
