/*
 * A final exit becomes touchable only after the main boss dies, and it shows a prompt while the
 * player stands in its trigger. Entering the trigger sets _canPassed. A click or tap that hits an
 * object of the same name then raises both the next-level and final-door events and clears the
 * flag. A ST_HALF_REPLAYING state hides the prompt and disables the collider again.
 */
using UnityEngine;

public class FinalDoor : MonoBehaviour {
    public GameObject text;
    Collider2D _collider;
    void Start () {
        text.SetActive(false);
        _collider = GetComponent<Collider2D> ();
        _collider.enabled = false;
        // isTrigger is forced on so that player contact reaches OnTriggerEnter2D.
        _collider.isTrigger = true;
        PortraitMainBoss.OnMainBossDied += OnMainBossDied;
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
    }

    void EVENT_OnLevelStateChanged (object sender, LevelStateChangedEventArgs e) {
        if (e.levelState == LevelState.ST_HALF_REPLAYING) {
            text.SetActive(false);
            _collider = GetComponent<Collider2D> ();
            _collider.enabled = false;
            _collider.isTrigger = true;
        }
    }

    void OnDestroy () {
        PortraitMainBoss.OnMainBossDied -= OnMainBossDied;
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
    }

    bool _canPassed;

    /// <summary>
    /// OnMouseDown is a second route to the same two events, guarded by the same flag.
    /// </summary>
    public void OnMouseDown () {
        if (!_canPassed) {
            return;
        }
        EVENT.EventEnteredNextLevelDoor ();
        EVENT.EventExitTheFinalDoor ();
        _canPassed = false;
    }

    void Update () {
        if (_canPassed) {
            if (Input.GetMouseButtonDown (0)) {
                Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
                // The mask limits the cast to this object's own layer.
                int mask = 1 << gameObject.layer;
                // A cast of zero distance with radius 1 finds a collider within one unit of the
                // ray origin.
                RaycastHit2D hit = Physics2D.CircleCast (ray.origin, 1f, Vector3.up, 0f, mask);

                // A hit is accepted when its object's name equals this object's name, not by
                // reference.
                if (hit.collider != null && gameObject.name == hit.collider.gameObject.name) {
                    EVENT.EventEnteredNextLevelDoor ();
                    EVENT.EventExitTheFinalDoor ();
                    _canPassed = false;
                }
            }

            // Touches that begin this frame are tested the same way as the mouse click.
            for (int i = 0; i < Input.touchCount; i++) {
                Touch oneTouch = Input.GetTouch (i);
                if (oneTouch.phase == TouchPhase.Began) {
                    Ray ray = Camera.main.ScreenPointToRay (new Vector3 (oneTouch.position.x, oneTouch.position.y, 0f));
                    int mask = 1 << gameObject.layer;
                    RaycastHit2D hit = Physics2D.CircleCast (ray.origin, 1f, Vector3.up, 0f, mask);

                    if (hit.collider != null && gameObject.name == hit.collider.gameObject.name) {
                        EVENT.EventEnteredNextLevelDoor ();
                        EVENT.EventExitTheFinalDoor ();
                        _canPassed = false;
                    }
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag(Tag.PLAYER)) {
            _canPassed = true;
            text.SetActive(true);
        }
    }

    public void OnTriggerExit2D (Collider2D other) {
        if (other.CompareTag(Tag.PLAYER)) {
            _canPassed = false;
            text.SetActive(false);
        }
    }

    void OnMainBossDied (Transform obj) {
        // Only the collider is enabled; the prompt appears when the player then enters.
        _collider.enabled = true;
    }
}
