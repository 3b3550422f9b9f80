/*
 * Fires a pooled projectile horizontally: on the first Start, and on each later re-enable, it
 * plays the start sound and pushes left, or right when the hero is further right. No rotation is
 * applied.
 */
using UnityEngine;

public class StraightHit : EnemyProjecttile
{
	 bool _isNew = true;

	void Start() {
		Fire ();
		_isNew = false;
	}

	protected override void OnEnable() {
		if (_isNew) {
			return;
		}

		// The base OnEnable restores physics, which was made kinematic on impact, before the new
		// push.
		base.OnEnable ();
		Fire ();
	}

	protected override void Fire() {
		base.Fire ();

		var heroPosition = CharacterManager.Instance.transform.position;
		Vector2 shootingDirection = Vector2.left;
		if(heroPosition.x > transform.position.x)
			shootingDirection = Vector2.right;	
		 
		rigidBody2d.AddForce(shootingDirection * speed);
	}
}
