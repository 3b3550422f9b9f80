/*
 * Lets the player pass through a gate by clicking or tapping it while standing in its trigger.
 * Trigger enter and exit show or hide the hint object and set or clear _canPassed. While that flag
 * is set, Update tests each press against the gate and asks FinalLevelManager to move the player
 * to throughtGate. FinalLevelManager also calls OpenGate and CloseGate to switch the collider on
 * and off.
 */
using UnityEngine;

public class FinalLevelGate : MonoBehaviour
{
    public GameObject text;
    public GameObject throughtGate;
    public bool cannotGoBack;

    private bool _canPassed = false;
    private BoxCollider2D _collider;

    /// <summary>
    /// Copy of the inspector value taken in Start; replay restores cannotGoBack from it after
    /// FinalLevelManager clears the field when the main boss dies.
    /// </summary>
    private bool _cannotGoBack = false;

    void Start()
    {
        text.SetActive(false);
        _collider = GetComponent<BoxCollider2D>();

        _cannotGoBack = cannotGoBack;

        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
    }

    private void OnDestroy()
    {
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
    }

    private void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        // Both replay states restore the original setting, so a gate unlocked by the main boss's
        // death locks again on a new attempt.
        if (e.levelState == LevelState.ST_HALF_REPLAYING || e.levelState == LevelState.ND_HALF_REPLAYING)
        {
            cannotGoBack = _cannotGoBack;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(Tag.PLAYER))
        {
            text.SetActive(true);
            _canPassed = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag(Tag.PLAYER))
        {
            text.SetActive(false);
            _canPassed = false;
        }
    }

    private void Update()
    {
        if(_canPassed)
        {
            // Check input mouse
            if (Input.GetMouseButtonDown(0))
            {
                // Create a ray from the Mouse click position
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // Find 2D collisions only on this gate's layer
                int layerMask = 1 << gameObject.layer;
                // Shot raycast
                RaycastHit2D hit = Physics2D.CircleCast(ray.origin, 1f, Vector3.up, 0f, layerMask);
                // If a fixture was hit...
                if (hit.collider != null)
                {
                    // The cast filters only by layer, so comparing names ties the hit to this
                    // gate; gates sharing a layer therefore need distinct names.
                    if (name == hit.collider.gameObject.name)
                    {
                        FinalLevelManager.Instance.ThroughGate(gameObject, throughtGate, cannotGoBack);
                        // Clearing the flag makes a press count once; the player must leave and
                        // re-enter the trigger before another press is accepted.
                        _canPassed = false;
                    }
                }
            }
            // Check input touches
            int i = 0;
            // Each touch in its Began phase goes through the same test as a mouse click, using a
            // zero-distance circle cast of radius 1 at the touch point.
            while (i < Input.touchCount)
            {
                Touch t = Input.GetTouch(i);
                if (t.phase == TouchPhase.Began)
                {
                    // Create a ray from the touch position
                    Ray ray = Camera.main.ScreenPointToRay(new Vector3(t.position.x, t.position.y, 0));
                    // Find 2D collisions only on this gate's layer
                    int layerMask = 1 << gameObject.layer;
                    // Shot raycast
                    RaycastHit2D hit = Physics2D.CircleCast(ray.origin, 1f, Vector3.up, 0f, layerMask);
                    // If a fixture was hit...
                    if (hit.collider != null)
                    {
                        if (name == hit.collider.gameObject.name)
                        {
                            FinalLevelManager.Instance.ThroughGate(gameObject, throughtGate, cannotGoBack);
                            _canPassed = false;
                        }
                    }
                }
                ++i;
            }
        }
    }

    internal void CloseGate()
    {
        _canPassed = false;
        text.SetActive(false);
        // With the collider off, the gate gets no trigger callbacks and the press cast cannot hit
        // it until OpenGate turns the collider back on.
        _collider.enabled = false;
    }

    internal void OpenGate()
    {
        _collider.enabled = true;
    }

}
