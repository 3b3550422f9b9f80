/*
 * Breaks a wall apart when the main boss dies and rebuilds it on a replay. Start gives each child
 * of every contains transform a kinematic Rigidbody2D and records where it starts. It then
 * shuffles the list so the pieces fall in random order. On the boss-death event a coroutine frees
 * one piece per frame and moves the explosion to that piece's start position. On
 * ND_HALF_REPLAYING, if the wall is broken, it stops the coroutine and restores each piece's
 * position, rotation, velocity and kinematic state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FinalWall : MonoBehaviour
{
	public Transform[] contains;
	public GameObject explosion;

	/// <summary>
	/// Key is the piece's start position and Value its body, which is the data needed to restore
	/// it.
	/// </summary>
	List<KeyValuePair<Vector2,Rigidbody2D>> _listWalls = new List<KeyValuePair<Vector2, Rigidbody2D>>();
	public bool breaked = false;

	void Start ()
	{
		explosion.SetActive(false);

		for ( int k = 0; k < contains.Length; k++)
		{
			foreach ( Transform t in contains[k])
			{
				var rg2d = t.gameObject.AddComponent<Rigidbody2D>();
				rg2d.isKinematic = true;
				_listWalls.Add( new KeyValuePair<Vector2, Rigidbody2D>( t.transform.position, rg2d));
			}
		}

		RandomExtension.Shuffle(new System.Random(), _listWalls);

		EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;

		PortraitMainBoss.OnMainBossDied += OnMainBossDied;

		System.GC.Collect();
	}

	void OnDestroy ()
	{
		// The events are static and keep the handlers, so unsubscribing here stops calls from
		// reaching a destroyed object.
		PortraitMainBoss.OnMainBossDied -= OnMainBossDied;

		EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
	}

	void OnMainBossDied (Transform obj)
	{
		StartCoroutine ( IEBreakFinalWall());
	}

	IEnumerator IEBreakFinalWall ()
	{
		breaked = true;

		explosion.SetActive(true);

		for ( int i = 0; i < _listWalls.Count; i++)
		{
			explosion.transform.position = _listWalls[i].Key;

			// Clearing kinematic hands the piece to physics, so gravity and collisions move it
			// from now on.
			_listWalls[i].Value.isKinematic = false;

			yield return new WaitForEndOfFrame();
		}

		explosion.SetActive(false);
	}

	void EVENT_OnLevelStateChanged (object sender, LevelStateChangedEventArgs e)
	{
		switch (e.levelState)
		{
		case LevelState.ND_HALF_REPLAYING:
			if (breaked)
			{
				breaked = false;
				// Stopping the coroutine first keeps it from freeing more pieces after they are
				// put back.
				StopAllCoroutines();

				for (int i = 0; i < _listWalls.Count; i++)
				{
					_listWalls[i].Value.transform.position = _listWalls[i].Key;
					_listWalls[i].Value.transform.rotation = Quaternion.identity;
					_listWalls[i].Value.isKinematic = true;
					_listWalls[i].Value.velocity = Vector2.zero;
				}

				explosion.SetActive(false);
			}
			break;
		}
	}
}
