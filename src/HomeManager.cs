/*
 * Starts the home scene: it restores normal time scale, fades in and zooms the main camera in,
 * then shows the start screen and side menu and starts the music. The fade colour depends on
 * fromIntro and is white on the first entry, matching the intro's fade to white.
 */
using UnityEngine;

public class HomeManager : NB_Singleton<HomeManager>
{

    public Camera nguiCam;
    public Camera unityCam;

    public AudioClip musicClip;
    AudioSource _audioSource;

    /// <summary>
    /// Static, so it survives scene loads. It starts true and Start clears it, so later home visits
    /// fade in from black.
    /// </summary>
    public static bool fromIntro = true;
    // Use this for initialization
    void Start()
    {
        Time.timeScale = 1;
        nguiCam.gameObject.SetActive(false);
        unityCam.gameObject.SetActive(false);
        unityCam.gameObject.SetActive(true);
        nguiCam.gameObject.SetActive(true);
        _audioSource = GetComponent<AudioSource>();
        if(fromIntro)
        {
            NB_Singleton<UITransitionController>.Instance.FadeTransition(Color.white, Color.clear, 1, delegate
            {
            });
        }
        else
        {
            NB_Singleton<UITransitionController>.Instance.FadeTransition(Color.black, Color.clear, 1, delegate
            {
            });
        }
        fromIntro = false;

        // The orthographic size goes from 5.2 to 4.6 over 1.5 seconds, and the menus and music
        // wait for the tween to finish.
        LeanTween.value(gameObject, 5.2f, 4.6f, 1.5f).setOnUpdate(delegate(float val)
        {
            unityCam.orthographicSize = val;
        }).setOnComplete(delegate
        {
            NB_Singleton<GUIStartScreen>.Instance.root.SetActive(true);
            NB_Singleton<SideMenuManager>.Instance.root.SetActive(true);
            _audioSource.volume = 1;
            _audioSource.clip = musicClip;
            _audioSource.Play();
            _audioSource.mute = SavedData.muteMusic;
        });
    }

    internal void ConfigAudio()
    {
        GetComponent<AudioSource>().mute = SavedData.muteMusic;
    }

    internal void SetVolumeMusic(float val)
    {
        // While the music is muted the volume is left unchanged.
        if (!_audioSource.mute)
        {
            _audioSource.volume = val;
        }
    }
}
