using UnityEngine;

// One builder per scene name the game loads; each scene's objects are made in its own file under Scenes/.
public static partial class Scenes
{
    public static void RegisterAll()
    {
        Engine.RegisterScene(SceneName.INTRO, Intro);
    }
}
