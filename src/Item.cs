/*
 * The base for level objects that listen to level-state changes from Awake until destruction and
 * reactivate themselves on ND_HALF_REPLAYING. Subclasses may override the handler.
 */
using UnityEngine;

public class Item : MonoBehaviour {
    
    #region constructor

    /// <summary>
    /// Awake
    /// </summary>
    protected virtual void Awake() {
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
    }

    /// <summary>
    /// On Destroy
    /// </summary>
    protected virtual void OnDestroy() {
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
    }

    #endregion

    #region events

    protected virtual void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e) {
        if (e.levelState == LevelState.ND_HALF_REPLAYING) {
            gameObject.SetActive(true);
        }
    }

    #endregion
}
