/*
 * On Start, marks the level initializing, waits for area generation, initializes camera and
 * spawner, waits a frame, raises the maps-initialized event, then sets playing.
 */
using System.Collections;

namespace RC2
{
    public class Syncer : NB_Singleton<Syncer>
    {
        void Start()
        {
            StartCoroutine(Sync());
        }

        private IEnumerator Sync()
        {
            LevelStates.State = LevelState.INITIALIZATION;
            yield return StartCoroutine(AreaGenerator.Instance.GenerateAreas());
            AreasCameraManager.Instance.Initialize();
            CharacterSpawner.Instance.Initialize();
            yield return null;
            EVENT.EventInitializedMaps();
            LevelStates.State = LevelState.PLAYING;
        }
    }
}
