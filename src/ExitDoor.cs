/*
 * Keeps a level exit closed if a boss-tagged or key-tagged object exists at setup, and opens it
 * once the boss has died and no keys remain. When the player touches the open trigger, it shows
 * the open sprite, plays a sound and raises the next-level event. Setup runs one second after
 * Start, and a ND_HALF_REPLAYING state closes the door again.
 */
using UnityEngine;

public class ExitDoor : MonoBehaviour {
    bool _hasBoss;
    bool _hasKey;
    public Sprite closeSprite;
    public Sprite openSprite;
    Collider2D _collider2d;
    SpriteRenderer _spriteRenderer;

    void Start () {
        // The tag lookups run one second later, so they see objects that exist by then.
        Invoke ("InvokeStart", 1f);
    }

    void InvokeStart () {
        _collider2d = GetComponent<Collider2D> ();
        _spriteRenderer = GetComponent<SpriteRenderer> ();
        _collider2d.enabled = false;
        _spriteRenderer.sprite = closeSprite;

        _hasBoss = GameObject.FindGameObjectWithTag (Tag.BOSS) != null;
        _hasKey = GameObject.FindGameObjectWithTag (Tag.KEY) != null;

        if (_hasKey) {
            EVENT.OnKeyNumberChanged += EVENT_OnKeyNumberChanged;
        }

        if (_hasBoss) {
            EVENT.OnBossDied += EVENT_OnBossDied;
        }

        // With neither a boss nor a key in the scene, the door opens at once.
        if (!_hasBoss && !_hasKey) {
            _collider2d.enabled = true;
            _spriteRenderer.sprite = openSprite;
        }

        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
    }

    void OnDestroy() {
        // Removing a handler that was never added to a C# event does nothing, so this holds even
        // when a subscription was skipped.
        EVENT.OnKeyNumberChanged -= EVENT_OnKeyNumberChanged;
        EVENT.OnBossDied -= EVENT_OnBossDied;
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.CompareTag (Tag.PLAYER)) {
            _spriteRenderer.sprite = openSprite;
            _collider2d.enabled = false;
            NB_Singleton<SFXManager>.Instance.PlayOpenDoorSFX ();
            EVENT.EventEnteredNextLevelDoor ();
        }
    }

    void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e) {
        if (e.levelState == LevelState.ND_HALF_REPLAYING) {
            _spriteRenderer.sprite = closeSprite;
            _collider2d.enabled = false;
        }
    }
    void EVENT_OnKeyNumberChanged(object sender, KeyNumberChangedEventArgs e) {
        if (e.remainNumber == 0) {
            _hasKey = false;
            if (!_hasBoss) {
                _collider2d.enabled = true;
            }
        } else {
            _spriteRenderer.sprite = closeSprite;
            _collider2d.enabled = false;
        }
    }

    void EVENT_OnBossDied () {
        _hasBoss = false;
        // The door opens here only if no key is still required.
        if (!_hasKey) {
            _spriteRenderer.sprite = openSprite;
            _collider2d.enabled = true;
        }
    }
}
