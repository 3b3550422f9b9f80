/*
 * Pools coin and heal pickups and spawns them at a requested position over time in response to the
 * spawning event. Each request starts a coroutine that releases items spaced time/quantity seconds
 * apart. It reuses an inactive pooled object when one exists and instantiates a new one otherwise.
 * A ND_HALF_REPLAYING state stops the coroutines and deactivates every pooled item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemGenerator : MonoBehaviour {
    public GameObject coinItem;
    public GameObject[] healItems;
    List<GameObject> _listCoins = new List<GameObject>();
    List<GameObject> _listHearths = new List<GameObject>();
    Coroutine _spawnCoroutine;

    void Start () {
        EVENT.OnSpawingItem += EVENT_OnSpawingItem;
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
    }

    void OnDestroy () {
        EVENT.OnSpawingItem -= EVENT_OnSpawingItem;
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
    }

    void EVENT_OnSpawingItem (Vector3 position, int quantity, bool onlyHeal, float time) {
        // The total time is split evenly; for example, 10 items over 2 seconds gives gaps of 0.2
        // seconds.
        _spawnCoroutine = StartCoroutine (SpawnItems (position, quantity, onlyHeal, time / quantity));
    }

    /// <summary>
    /// Returns the first inactive object in the list, or null when every pooled item is active.
    /// </summary>
    GameObject GetAvailableItem (List<GameObject> listItem) {
        for (int i = 0; i < listItem.Count; i++)
        {
            if (listItem[i].activeSelf == false) {
                return listItem[i];
            }
        }
        return null;
    }

    IEnumerator SpawnItems (Vector3 position, int quantity, bool onlyHeal, float spawnTime) {
        WaitForSeconds delay = null;
        // A zero or negative interval leaves delay null, and yielding null waits one frame per
        // item.
        if (spawnTime > 0) {
            delay = new WaitForSeconds (spawnTime);
        }
        if (!onlyHeal) {
            int i = 0;
            while (i < quantity) {
                GameObject item = null;
                // The integer Range excludes 11, so a roll of 8, 9 or 10 (3 of 11 values) chooses
                // a heart.
                var random = UnityEngine.Random.Range(0, 11);
                if (random >= 8) {
                    item = GetAvailableItem (_listHearths);
                } else {
                    item = GetAvailableItem (_listCoins);
                }

                if (item != null) {
                    item.transform.position = position;
                    item.SetActive (true);

                } else if(random >= 8) {
                    // The first entry of healItems after the Shuffle call is instantiated and
                    // added to the heart pool.
                    new System.Random().Shuffle(healItems);
                    item = Instantiate (healItems[0], position, Quaternion.identity);
                    _listHearths.Add (item);
                } else {
                    item = Instantiate (coinItem, position, Quaternion.identity);
                    _listCoins.Add (item);
                }
                yield return delay;
                i++;
            }
        } else {
			// A quantity of zero is raised to one so at least one roll happens. Only a roll of 8
			// or more spawns anything, so this may still spawn nothing.
			if (quantity == 0) {
				quantity = 1;
			}
            int i = 0;
            while (i < quantity) {
                var random = UnityEngine.Random.Range(0, 11);
                if (random >= 8) {
                    GameObject item = GetAvailableItem (_listHearths);
                    if (item != null) {
                        item.transform.position = position;
                        item.SetActive (true);
                    } else {
                        new System.Random().Shuffle(healItems);
                        item = Instantiate (healItems[0], position, Quaternion.identity);
                        _listHearths.Add (item);
                    }
                }
                yield return delay;
                i++;
            }
        }
    }

    void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e) {
        if (e.levelState == LevelState.ND_HALF_REPLAYING) {
            if (_spawnCoroutine != null) {
                // StopAllCoroutines stops every spawn coroutine on this component, not just the
                // one stored last.
                StopAllCoroutines ();
            }
            for (int i = 0; i < _listCoins.Count; i++)
            {
                _listCoins [i].SetActive (false);
            }
            for (int i = 0; i < _listHearths.Count; i++)
            {
                _listHearths [i].SetActive (false);
            }
        }
    }
}
