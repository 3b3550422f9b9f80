/*
 * UI fade singleton: copies from, to and time into the TweenColor on solidColorSprite, activates
 * it and calls onFinish after time seconds through its UITweenController.
 */
using UnityEngine;

public class UITransitionController : NB_Singleton<UITransitionController> {


    public GameObject solidColorSprite;

    public void FadeTransition (Color from, Color to, float time,System.Action onFinish) {
        solidColorSprite.GetComponent<TweenColor> ().from = from;
        solidColorSprite.GetComponent<TweenColor> ().to   = to;
        solidColorSprite.GetComponent<TweenColor> ().duration   = time;

        solidColorSprite.SetActive (true);
        solidColorSprite.GetComponent<UITweenController> ().PlayForwardManually (() => {
            onFinish.Invoke ();
        }, time, true);
    }
}
