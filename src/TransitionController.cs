/*
 * Singleton for world-space transitions run with LeanTween: a black dot growing from zero to scale
 * 20 at a given point, a colour fade on a solid sprite, and a tween of a camera's orthographic
 * size. Awake hides both sprites.
 */
using UnityEngine;

public class TransitionController : NB_Singleton<TransitionController> {


    public GameObject solidColorSprite;
    public GameObject blackDotSprite;
    protected override void Awake () {
        base.Awake ();
        solidColorSprite.SetActive (false);
        blackDotSprite.SetActive (false);
    }

    public void DotTransition(float time, Vector3 position, System.Action onFinish, bool hold = true) {
        blackDotSprite.SetActive (true);
        blackDotSprite.transform.position   = position;
        blackDotSprite.transform.localScale = Vector2.zero;
        LeanTween.scale (blackDotSprite, new Vector2 (20, 20), time).setOnComplete (() => {
            // onFinish runs before hold decides whether the sprite stays active, so with hold true
            // it remains shown after the callback.
            onFinish.Invoke ();
            blackDotSprite.SetActive (hold);
        });
    }

    public void FadeTransition (Color from, Color to, float time, Vector3 position, System.Action onFinish, bool hold = true) {
        solidColorSprite.transform.position  = position;
        solidColorSprite.SetActive (true);
        solidColorSprite.GetComponent<SpriteRenderer> ().color = from;
        LeanTween.color (solidColorSprite, to, time).setOnComplete (() => {
            onFinish.Invoke ();
            solidColorSprite.SetActive (hold);
        });
    }

    public void ScaleCamera (Camera cam, float from, float to, float time, System.Action onFinish) {
        LeanTween.value (gameObject, from, to, time).setOnUpdate ((float val) => {
            cam.orthographicSize = val;
        }).setOnComplete (() => {
            onFinish.Invoke ();
        });
    }
}
