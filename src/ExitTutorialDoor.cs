/*
 * A tutorial exit stays shut until the key count reaches zero. Then the player can trigger it,
 * which shows the open sprite and sets the level state to COMPLETED.
 */
using UnityEngine;

public class ExitTutorialDoor : MonoBehaviour {
    public Sprite closeSprite;
    public Sprite openSprite;
    Collider2D _collider2d;
    SpriteRenderer _spriteRenderer;

    // Use this for initialization
    void Start () {
        _collider2d = GetComponent<Collider2D> ();
        _spriteRenderer = GetComponent<SpriteRenderer> ();
        _collider2d.enabled = false;
        _spriteRenderer.sprite = closeSprite;
        EVENT.OnKeyNumberChanged += EVENT_OnKeyNumberChanged;
    }

    void OnDestroy () {
        EVENT.OnKeyNumberChanged -= EVENT_OnKeyNumberChanged;
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.CompareTag (Tag.PLAYER)) {
            // Disabling the collider first stops further trigger contacts from setting the state
            // again.
            _collider2d.enabled = false;
            _spriteRenderer.sprite = openSprite;
            LevelStates.State = LevelState.COMPLETED;
        }
    }

    void EVENT_OnKeyNumberChanged (object sender, KeyNumberChangedEventArgs e) {
        if (e.remainNumber == 0) {
            _collider2d.enabled = true;
        } else {
            _spriteRenderer.sprite = closeSprite;
            _collider2d.enabled = false;
        }
    }
}
