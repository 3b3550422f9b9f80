/*
 * A singleton that survives scene loads and starts the background clip in Awake, muted when
 * SavedData.muteMusic is set.
 */
using UnityEngine;

public class BackgroundMusic : NB_Singleton<BackgroundMusic>
{
    public AudioSource bgMusicSource;
    public AudioClip bgMusicClip;

    int _index;

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);

        bgMusicSource.mute = SavedData.muteMusic;
        bgMusicSource.clip = bgMusicClip;
        bgMusicSource.Play();
    }
}
