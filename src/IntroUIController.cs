/*
 * Runs the intro screen: it fades in from black, plays the title tween, then reveals tap-to-start.
 * A tap fades to white and loads the home scene if the tutorial flag is set, otherwise the
 * tutorial scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroUIController : MonoBehaviour
{
#pragma warning disable 0649
    [SerializeField]
    GameObject tapToStartButton;
    [SerializeField]
    GameObject tapToStartLabel;
    [SerializeField]
    GameObject gameName;

    bool _isStarted;
    AsyncOperation asyncScene = new AsyncOperation();

    void Awake()
    {
        tapToStartButton.SetActive(false);
        tapToStartLabel.SetActive(false);
        gameName.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        NB_Singleton<UITransitionController>.Instance.FadeTransition(Color.black, Color.clear, 3, delegate
        {
            gameName.SetActive(true);

            // Uses the title's TweenPosition duration before showing the tap-to-start controls.
            gameName.GetComponent<UITweenController>().PlayForwardManually(delegate
            {
                tapToStartButton.SetActive(true);
                tapToStartLabel.SetActive(true);

            }, gameName.GetComponent<TweenPosition>().duration, true);
        });
    }

    public void TapToStart_Pressed()
    {
        // Stops repeat taps from starting a second fade and scene load.
        if (_isStarted)
        {
            return;
        }
        _isStarted = true;
        NB_Singleton<UITransitionController>.Instance.FadeTransition(Color.clear, Color.white, 1, delegate
        {
            if(SavedData.tutorial)
            {
                asyncScene = SceneManager.LoadSceneAsync(SceneName.HOME);
            }
            else
            {
                asyncScene = SceneManager.LoadSceneAsync(SceneName.TUTORIAL);
            }
            // The loaded scene activates as soon as loading completes.
            asyncScene.allowSceneActivation = true;
            });
    }
}
