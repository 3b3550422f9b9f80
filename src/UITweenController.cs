/*
 * Drives every UITweener on its GameObject as one group: each enable restarts them, and the manual
 * methods play them forward or in reverse and call back after a wait. Init fetches the tweener
 * array lazily, because the manual methods can run before Start. A duration of 0 is replaced by
 * the first tweener's duration, so at least one UITweener must be attached.
 */
using UnityEngine;
using System.Collections;

public class UITweenController : MonoBehaviour {

    private bool _isInitialized;
    private UITweener[] _tweeners;

    void Start () {
        if (!_isInitialized) {
            Init ();
        }
    }

    void Init (){
        _tweeners = GetComponents<UITweener> ();
        _isInitialized = true;
    }

	// Peform when enable
	void OnEnable () {
        if (!_isInitialized) {
            Init ();
        }
        for (int i=0; i<_tweeners.Length; i++) {
            _tweeners [i].ResetToBeginning ();
            _tweeners [i].PlayForward ();
        }
	}

    /// <summary>
    /// Returns early when already active, in which case neither onStart nor onFinish is called.
    /// </summary>
    internal void EnableManually (System.Action onStart, System.Action onFinish, float duration = 0) {
        if (gameObject.activeSelf) return;

        gameObject.SetActive (true);
        if (!_isInitialized) {
            Init ();
        }

        for (int i=0; i<_tweeners.Length; i++) {
            _tweeners [i].ResetToBeginning ();
            _tweeners [i].PlayForward ();
        }

        if (duration == 0) {
            duration = _tweeners [0].duration;
        }
        onStart.Invoke ();
        StartCoroutine (IEWaitUtilTweenEnd (duration, onFinish));
    }

    /// <summary>
    /// Plays the tweeners in reverse but does not deactivate the object; it returns early, without
    /// callbacks, when the object is already inactive.
    /// </summary>
    internal void DisableManually (System.Action onStart, System.Action onFinish, float duration = 0) {
        if (!gameObject.activeSelf) return;

        if (!_isInitialized) {
            Init ();
        }

        for (int i=0; i<_tweeners.Length; i++) {
            _tweeners [i].PlayReverse ();
        }

        if (duration == 0) {
            duration = _tweeners [0].duration;
        }
        onStart.Invoke ();
        StartCoroutine (IEWaitUtilTweenEnd (duration, onFinish));
    }

    internal void PlayForwardManually (System.Action onFinish, float duration =0, bool useCoroutine = true) {
        gameObject.SetActive (true);
        if (!_isInitialized) {
            Init ();
        }

        for (int i=0; i<_tweeners.Length; i++) {
            _tweeners [i].ResetToBeginning ();
            _tweeners [i].PlayForward ();
        }
        if (duration == 0) {
            duration = _tweeners [0].duration;
        }
        // The coroutine waits duration seconds of scaled time; otherwise onFinish is hooked to the
        // first tweener's finish.
        if (useCoroutine) {
            StartCoroutine (IEWaitUtilTweenEnd (duration, onFinish));
        } else {
            _tweeners [0].SetOnFinished (() => {
                onFinish.Invoke ();
            });
        }
    }

    IEnumerator IEWaitUtilTweenEnd (float time, System.Action onFinish) {
        yield return new WaitForSeconds (time);
        onFinish.Invoke (); 
    }
}
