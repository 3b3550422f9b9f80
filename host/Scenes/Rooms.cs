using UnityEngine;

public static partial class Scenes
{
    // The rooms of src/RC2, joined at run time by the Syncer.
    static void Rooms()
    {
    }
}
