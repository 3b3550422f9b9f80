/*
 * Places keys, doors, treasures and coins on the tagged spawn points of a newly built map, and
 * moves them again when the level is replayed. When the tile maps are initialized, it collects the
 * tagged positions, spawns objects from copies of those lists passed through Shuffle, and tallies
 * coin totals. On ND_HALF_REPLAYING the existing keys and treasures are moved to new positions
 * instead of being spawned again. Each change to the key set is broadcast through
 * EVENT.EventKeyNumberChanged with the count of active keys.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ObjectGenerator : NB_Singleton<ObjectGenerator>
{

	[SerializeField]
	GameObject _key, _exitDoor, _enterDoor;

	[SerializeField]
	int _numberOfKeys;

	[SerializeField]
	TreasureRate[] treasures;

	[SerializeField]
	int numberOfTreasure;

	[SerializeField]
	GameObject coin;

	/// <summary>
	/// EVENT_OnCreatedMap fills these, and the generate and regenerate methods read them, so those
	/// methods must run after that handler.
	/// </summary>
	GameObject[] _keysPostions, _exitDoorPostions, _enterDoorPositions, _treasurePositions;

	/// <summary>
	/// CaculateItems sets these coin totals: _dropable sums enemy drop quantities, and _pure counts
	/// pure coin items plus treasure coin estimates.
	/// </summary>
	int _dropable, _pure;

	List<Key> _keysList = new List<Key>();
	List<GameObject> _treasureList = new List<GameObject>();

	void Start()
	{
		EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
		EVENT.OnDroppedKeys += EVENT_OnDroppedKeys;
		EVENT.OnInitializedTileMaps += EVENT_OnCreatedMap;

	}

	private void OnDestroy()
	{
		EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
		EVENT.OnDroppedKeys -= EVENT_OnDroppedKeys;
		EVENT.OnInitializedTileMaps -= EVENT_OnCreatedMap;

	}

	void GenerateKeys()
	{
		// _numberOfKeys must not exceed the number of key positions, because each key takes its
		// own entry from the list.
		List<GameObject> pickedPositions = new List<GameObject>(_keysPostions);
		System.Random r = new System.Random();
		r.Shuffle(pickedPositions);

		// Tiến hành đặt
		for (int i = 0; i < _numberOfKeys; i++)
		{
			GameObject key = Instantiate(_key, pickedPositions[i].transform.position, Quaternion.identity);
			_keysList.Add(key.GetComponent<Key>());
		}

		// Thông báo đã generate các key
		KeyNumberChangedEventArgs args = new KeyNumberChangedEventArgs();
		args.remainNumber = GetRemainKeysNumber();
		args.keyList = _keysList;
		EVENT.EventKeyNumberChanged(this, args);
	}

	void RegenerateKeys()
	{
		List<GameObject> pickedPositions = new List<GameObject>(_keysPostions);
		System.Random r = new System.Random();
		r.Shuffle(pickedPositions);

		// Existing keys are reused: each has its velocity zeroed, is placed at the i-th position,
		// and is reset to non-free and active.
		for (int i = 0; i < _keysList.Count; i++)
		{
			_keysList[i].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			_keysList[i].transform.position = pickedPositions[i].transform.position;
			_keysList[i].freeKey = false;
			_keysList[i].gameObject.SetActive(true);
		}
		KeyNumberChangedEventArgs args = new KeyNumberChangedEventArgs();
		args.remainNumber = GetRemainKeysNumber();
		args.keyList = _keysList;
		EVENT.EventKeyNumberChanged(this, args);
	}

	int GetRemainKeysNumber()
	{
		int count = 0;
		for (int i = 0; i < _keysList.Count; i++)
		{
			if (_keysList[i].gameObject.activeSelf)
			{
				count++;
			}
		}
		return count;
	}

	void GenerateDoors()
	{
		// Ngẫu nhiên
		List<GameObject> pickedPositions = new List<GameObject>(_exitDoorPostions);
		// The doors are moved, not instantiated; each takes the first entry of its own shuffled
		// list.
		System.Random r = new System.Random();
		r.Shuffle(pickedPositions);

		// Tiến hành đặt
		_exitDoor.transform.position = pickedPositions[0].transform.position;


		// Ngẫu nhiên
		pickedPositions = new List<GameObject>(_enterDoorPositions);
		r = new System.Random();
		r.Shuffle(pickedPositions);

		// Tiến hành đặt
		_enterDoor.transform.position = pickedPositions[0].transform.position;

	}

	void GenerateTreasures()
	{
		// Ngẫu nhiên
		List<GameObject> pickedPositions = new List<GameObject>(_treasurePositions);
		System.Random r = new System.Random();
		r.Shuffle(pickedPositions);

		for (int i = 0; i < pickedPositions.Count; i++)
		{
			// Each position gets one roll. Only the first numberOfTreasure positions can hold a
			// treasure, and the rest get a coin.
			float random = UnityEngine.Random.Range(0f, 1f);

			if (i < numberOfTreasure)
			{
				// Rates are checked from the last entry down, and the first with random < rate
				// wins. For example, with rates {1.0, 0.3} a roll of 0.2 picks entry 1 and a roll
				// of 0.5 picks entry 0; if no rate exceeds the roll, the position stays empty.
				for (int j = treasures.Length - 1; j >= 0; j--)
				{
					if (random < treasures[j].rate)
					{
						GameObject treasure = Instantiate(treasures[j].treasure, pickedPositions[i].transform.position, Quaternion.identity);
						_treasureList.Add(treasure);
						break;
					}
				}
			}
			else
			{
				GameObject coinObject = Instantiate(coin, pickedPositions[i].transform.position, Quaternion.identity);
				_treasureList.Add(coinObject);
			}
		}
	}

	void RegenerateTreasures()
	{ // Ngẫu nhiên
		List<GameObject> pickedPositions = new List<GameObject>(_treasurePositions);
		System.Random r = new System.Random();
		r.Shuffle(pickedPositions);

		// Tiến hành đặt
		for (int i = 0; i < _treasureList.Count; i++)
		{
			// Each object takes the i-th position; GenerateTreasures created at most one object
			// per position, so the list does not outnumber the positions.
			_treasureList[i].transform.position = pickedPositions[i].transform.position;
		}
	}

	void CaculateItems()
	{
		_dropable = 0; _pure = 0;
		EnemyDropItem[] allDropItems = (EnemyDropItem[])FindObjectsOfType(typeof(EnemyDropItem));

		foreach (var item in allDropItems)
		{
			_dropable += item.quantity;
		}

		PureCoinItem[] allPureCoinItems = (PureCoinItem[])FindObjectsOfType(typeof(PureCoinItem));
		// For example, 3 PureCoinItem objects plus treasures estimating 10 and 20 give _pure = 33.
		_pure = allPureCoinItems.Length;

		Treasure[] allTreasure = (Treasure[])FindObjectsOfType(typeof(Treasure));
		foreach (var item in allTreasure)
		{
			_pure += item.coinEstimate;
		}
	}

	void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
	{
		if (e.levelState == LevelState.ND_HALF_REPLAYING)
		{
			RegenerateKeys();
			GenerateDoors();
			RegenerateTreasures();
		}
	}

	void EVENT_OnDroppedKeys()
	{
		for (int i = 0; i < _keysList.Count; i++)
		{
			// Every inactive key reappears at the character and is made free, then the new count
			// is broadcast.
			if (!_keysList[i].gameObject.activeSelf)
			{
				_keysList[i].transform.position = CharacterManager.Instance.transform.position;
				_keysList[i].gameObject.SetActive(true);
				_keysList[i].FreeKey();
			}
		}

		KeyNumberChangedEventArgs args = new KeyNumberChangedEventArgs();
		args.remainNumber = GetRemainKeysNumber();
		args.keyList = _keysList;
		EVENT.EventKeyNumberChanged(this, args);
	}

	private void EVENT_OnCreatedMap()
	{
		// The positions are re-read on each map initialization. Keys, doors and treasures are then
		// placed, and the coin totals are computed from what is in the scene.
		_keysPostions = GameObject.FindGameObjectsWithTag(Tag.KEY_POSITION);
		_exitDoorPostions = GameObject.FindGameObjectsWithTag(Tag.EXIT_DOOR_POSITION);
		_enterDoorPositions = GameObject.FindGameObjectsWithTag(Tag.ENTER_DOOR_POSITION);
		_treasurePositions = GameObject.FindGameObjectsWithTag(Tag.TREASURE_POSITION);

		GenerateKeys();
		GenerateDoors();
		GenerateTreasures();

		CaculateItems();
	}

	internal void DisableKey(GameObject key)
	{
		key.SetActive(false);
		KeyNumberChangedEventArgs args = new KeyNumberChangedEventArgs();
		args.remainNumber = GetRemainKeysNumber();
		args.keyList = _keysList;
		EVENT.EventKeyNumberChanged(this, args);
	}

	internal int GetPureCoinNumber()
	{
		return _pure;
	}

	internal int GetDropAbleCoinNumber()
	{
		return _dropable;
	}

	internal int GetNumberOfFreeKey()
	{
		// Only keys that are both active and free are counted.
		int count = 0;
		for (int i = 0; i < _keysList.Count; i++)
		{
			if (_keysList[i].gameObject.activeSelf)
			{
				if (_keysList[i].freeKey)
				{
					count++;
				}
			}
		}
		return count;
	}

	internal Key GetRandomFarestKey()
	{
		float longest = 0;
		int index = -1;
		for (int i = 0; i < _keysList.Count; i++)
		{
			if (_keysList[i].gameObject.activeSelf)
			{
				if (_keysList[i].freeKey)
				{
					float distance = Vector2.Distance(_keysList[i].transform.position, CharacterManager.Instance.transform.position);
					// The test is strictly greater than a running maximum that starts at 0, so the
					// farthest active free key is returned. The result is null when no key
					// qualifies or every free key sits exactly at the character.
					if (distance > longest)
					{
						longest = distance;
						index = i;
					}

				}
			}
		}

		if (index == -1) return null;
		return _keysList[index];
	}
}
