using UnityEngine;

// One builder per scene name the game loads; each scene's objects are made in its own file under Scenes/.
public static partial class Scenes
{
    public const string BOSS_LEVEL = "Level2_08_boss_build";
    public const string ROOMS = "RC2";

    public static void RegisterAll()
    {
        Layers.Name();
        Engine.RegisterScene(SceneName.INTRO, Intro);
        Engine.RegisterScene(SceneName.HOME, StartScreen);
        Engine.RegisterScene(SceneName.TUTORIAL, Tutorial);
        foreach (WorldEntity world in LevelData.WORLDS)
        {
            foreach (LevelEntity level in world.levels)
            {
                string id = level.levelID;
                if (id != SceneName.TUTORIAL && id != BOSS_LEVEL)
                {
                    Engine.RegisterScene(id, () => Level(id));
                }
            }
        }
        Engine.RegisterScene(BOSS_LEVEL, BossLevel);
        Engine.RegisterScene(ROOMS, Rooms);
    }
}
