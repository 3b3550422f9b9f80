/*
 * Launches a dropped pickup upward with a random sideways speed each time it is enabled, and hides
 * it when the level enters ND_HALF_REPLAYING.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class DropingItem : MonoBehaviour {
    public CircleCollider2D colliderTrigger;

    void Start() {
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
    }

    void OnDestroy() {
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
    }

    void OnEnable () {
        // The trigger stays off for 0.2 seconds so the item cannot be collected as it spawns;
        // EnableTaking turns it back on.
        colliderTrigger.enabled = false;
        var forceX = Random.Range(-1.5f, 1.5f);

        GetComponent<Rigidbody2D> ().velocity = new Vector2 (forceX, 4f);
        Invoke ("EnableTaking", 0.2f);
    }

    void EnableTaking () {
        colliderTrigger.enabled = true;
    }

    void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e) {
        if (e.levelState == LevelState.ND_HALF_REPLAYING) {
            gameObject.SetActive (false);
        }
    }

    void OnDisable () {
        // A reused instance starts from rest before OnEnable gives it a new velocity.
        GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
    }
}
