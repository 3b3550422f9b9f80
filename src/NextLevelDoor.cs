/*
 * An animated exit door that polls every 0.15 seconds once it is available. It opens while the
 * player is within distanceToOpen and any tracked boss is inactive, and closes otherwise. While it
 * is open, it box-casts over its sprite and raises the next-level event the first time a character
 * is found. Doors without needKey poll from Start; the others start when the key count reaches
 * zero. A ND_HALF_REPLAYING state stops polling, closes the door and allows entry again.
 */
using System.Collections;
using UnityEngine;

public class NextLevelDoor : MonoBehaviour {
    [SerializeField]
    bool hasBoss;
    [SerializeField]
    bool needKey = true;
    DoorState _currentState;
    GameObject _boss;
    Animator _animator;
    SpriteRenderer _sprite;
    public LayerMask characterLayer;
    bool _enteredDoor;
    public float distanceToOpen = 7f;
    WaitForSeconds DELAY = new WaitForSeconds (0.15f);
    DoorState _state {
        get { return _currentState; }
        // The animator parameter is written only when the state actually changes.
        set {
            if (_currentState != value) {
                _currentState = value;
                _animator.SetInteger ("DoorState", (int) _state);
            }
        }
    }

    // Use this for initialization
    void Start () {
        _animator = GetComponent<Animator> ();
        _sprite = GetComponent<SpriteRenderer> ();
        _state = DoorState.Close;
        // The parameter is then set to -1 directly, regardless of the state just assigned.
        _animator.SetInteger ("DoorState", -1);

        if (hasBoss) {
            _boss = GameObject.FindGameObjectWithTag (Tag.BOSS);
        }

        if (!needKey) {
            StartCoroutine (CheckDoorIsAvailable ());
        }

        EVENT.OnKeyNumberChanged += EVENT_OnKeyNumberChanged;
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
    }

    void OnDrawGizmos () {
        Gizmos.color = Color.red;
        if (_sprite != null) {
            Gizmos.DrawWireCube (_sprite.bounds.center, _sprite.bounds.extents);
        }
    }

    void OnDestroy () {
        EVENT.OnKeyNumberChanged -= EVENT_OnKeyNumberChanged;
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
    }

    IEnumerator CheckDoorIsAvailable () {
        while (true) {
            // While the game is paused, the checks are skipped.
            if (Time.timeScale != 0) {
                var distance = Vector3.Distance (CharacterManager.Instance.transform.position, transform.position);
                if (distance < distanceToOpen) {
                    if (hasBoss && _boss.activeSelf) {
                        _state = DoorState.Close;
                    } else {
                        _state = DoorState.Open;
                        CastThings ();
                    }
                } else {
                    _state = DoorState.Close;
                }
            }
            yield return DELAY;
        }
    }

    void CastThings () {
        if (_enteredDoor) {
            return;
        }
        // The box size is the sprite's extents, that is, half its width and height, centered on
        // the sprite. With zero distance it acts as an overlap test.
        var hit = Physics2D.BoxCast (_sprite.bounds.center, _sprite.bounds.extents, 0f, Vector2.zero, 0f, characterLayer);
        if (hit.collider != null) {
            // The flag ensures the event is raised once until a replay resets it.
            _enteredDoor = true;
            EVENT.EventEnteredNextLevelDoor ();
        }
    }

    void EVENT_OnKeyNumberChanged (object sender, KeyNumberChangedEventArgs e) {
        if (e.remainNumber == 0) {
            // Starting the coroutine by name pairs it with the name-based StopCoroutine in the
            // replay handler.
            StartCoroutine ("CheckDoorIsAvailable");
        }
    }

    void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e) {
        if (e.levelState == LevelState.ND_HALF_REPLAYING) {
            StopCoroutine ("CheckDoorIsAvailable");
            _state = DoorState.Close;
            // Clearing _enteredDoor lets the door raise the event again during the replay.
            _enteredDoor = false;
        }
    }
}
