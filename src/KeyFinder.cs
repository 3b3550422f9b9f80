/*
 * Shows a direction arrow above the character that points to the nearest active key, or to the
 * exit door once no keys remain. The key-count event switches between the two targets and supplies
 * the key list, and Update does nothing until that event first arrives. The arrow is hidden
 * whenever the target is farther than the visible range, which grows with the saved key finder
 * level. Level and character state events keep the object active only while the level is playing
 * and the character is alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyFinder : MonoBehaviour {

    /// <summary>
    /// Added to SavedData.keyFinderLevel in Start: level 3 gives a range of 19.
    /// </summary>
    private const int DEFAULT_VISIBLE_RANGE = 16;

    public SpriteRenderer   directionRenderer;
    public Sprite           keyDirectionSprite;
    public Sprite           doorDirectionSprite;

    List<Key> _keyList = new List<Key> ();
    Key _currentKey;

    GameObject _exitDoor;

    /// <summary>
    /// True once the remaining key count reaches zero, when the arrow targets the exit door instead
    /// of a key.
    /// </summary>
    bool _noKey;
    int _visibleRange;
    /// <summary>
    /// Stays false until the first key-count event, so Update skips all work before then.
    /// </summary>
    bool _enabled;
	
    void Start () {
        EVENT.OnKeyNumberChanged        += EVENT_OnKeyNumberChanged;
        EVENT.OnLevelStateChanged       += EVENT_OnLevelStateChanged;
        EVENT.OnCharacterStateChanged   += EVENT_OnCharacterStateChanged;
        _visibleRange = DEFAULT_VISIBLE_RANGE + SavedData.keyFinderLevel;
    }

    void OnDestroy () {
        EVENT.OnKeyNumberChanged        -= EVENT_OnKeyNumberChanged;
        EVENT.OnLevelStateChanged       -= EVENT_OnLevelStateChanged;
        EVENT.OnCharacterStateChanged   -= EVENT_OnCharacterStateChanged;
    }

    void Update () {
        if (!_enabled) return;

        if (!_noKey) {
            // Besides returning the distance, this sets _currentKey to the nearest active key.
            float distance = GetNearestKey ();

            if (distance < _visibleRange) {
                directionRenderer.enabled = true;
                Vector2 newPos = CharacterManager.Instance.transform.position;
                // The arrow is placed one unit above the character.
                newPos.y += 1;

                transform.position = newPos;

                // The key is checked again because GetNearestKey leaves the previous _currentKey
                // in place when no key is active.
                if (!ReferenceEquals (_currentKey, null) && _currentKey.gameObject.activeSelf) {
                    Vector3 direction = CharacterManager.Instance.transform.position - _currentKey.transform.position;
                    direction.Normalize ();

                    // direction runs from the target to the character, so subtracting 180 degrees
                    // turns it toward the target: a key straight to the right gives direction
                    // (-1,0), atan2 of 180 and a rotation of 0.
                    float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg;
                    transform.rotation = Quaternion.Euler (0, 0, angle - 180);
                }

            } else {
                directionRenderer.enabled = false;
            }
        } else {
            float distance = Vector2.Distance (CharacterManager.Instance.transform.position, _exitDoor.transform.position);

            if (distance < _visibleRange) {
                directionRenderer.enabled = true;
                Vector2 newPos = CharacterManager.Instance.transform.position;
                newPos.y += 1;

                transform.position = newPos;

                if (!ReferenceEquals (_exitDoor, null) && _exitDoor.activeSelf) {
                    Vector3 direction = CharacterManager.Instance.transform.position - _exitDoor.transform.position;
                    direction.Normalize ();

                    float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg;
                    transform.rotation = Quaternion.Euler (0, 0, angle - 180);
                }
            } else {
                directionRenderer.enabled = false;
            }
        }
    }

    private float GetNearestKey () {
        if (_keyList != null) {
            // The start value exceeds the range, so with no active key 10000 is returned and
            // Update hides the arrow.
            float distance = 10000f;
            for (int i=0; i<_keyList.Count; i++) {
                if (_keyList [i].gameObject.activeSelf) {
                    float newDistance = Vector2.Distance (CharacterManager.Instance.transform.position, _keyList [i].transform.position);

                    if (distance > newDistance) {
                        distance = newDistance;
                        _currentKey = _keyList [i];
                    }
                }
            }

            return distance;
        }

        return _visibleRange + 1;
    }

    private void EVENT_OnKeyNumberChanged (object sender, KeyNumberChangedEventArgs e) {
        if (e.remainNumber == 0) {
            // The door is looked up by tag only once and then cached.
            if (_exitDoor == null) {
                _exitDoor = GameObject.FindGameObjectWithTag (Tag.EXIT_DOOR);
            }

            _noKey = true;
            _enabled = true;
            directionRenderer.sprite = doorDirectionSprite;
        } else {
            _noKey = false;
            _enabled = true;
            directionRenderer.sprite = keyDirectionSprite;
            // The event's list is copied so removals leave it untouched; walking backwards keeps
            // RemoveAt from skipping the item after each removed one.
            _keyList = new List<Key> (e.keyList);
            for (int i=_keyList.Count - 1; i>=0; i--) {
                if (!_keyList [i].gameObject.activeSelf) {
                    _keyList.RemoveAt (i);
                }
            }
        }
    }

    private void EVENT_OnLevelStateChanged (object sender, LevelStateChangedEventArgs e) {
        // The object is active only in the PLAYING state and hidden in every other state.
        if (e.levelState == LevelState.PLAYING) {
            gameObject.SetActive (true);
        } else {
            gameObject.SetActive (false);
        }

        // Replaying the second half switches back to key mode and the key sprite, still using the
        // key list from the last key-count event.
        if (e.levelState == LevelState.ND_HALF_REPLAYING) {
            _noKey = false;
            directionRenderer.sprite = keyDirectionSprite;
        } 
    }

    private void EVENT_OnCharacterStateChanged (object sender, CharacterStateChangedEventArgs e) {
        if (e.characterState == CharacterState.ALIVE) {
            gameObject.SetActive (true);
        } else {
            gameObject.SetActive (false);
        }
    }
}
