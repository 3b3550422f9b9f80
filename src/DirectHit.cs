/*
 * Fires a pooled projectile straight at the hero. On the first Start, and on each later re-enable,
 * it plays the start sound, turns to face the hero and pushes its rigidbody toward him.
 */
using UnityEngine;

public class DirectHit : EnemyProjecttile
{
	bool _isNew = true;

	void Start() {
		Fire ();
		_isNew = false;
	}

	/// <summary>
	/// Start fires a new projectile, so the first enable is skipped here. Later enables come from
	/// pool reuse and refire.
	/// </summary>
	protected override void OnEnable() {
		base.OnEnable ();
		if (_isNew) {
			return;
		}

		Fire ();
	}

	protected override void Fire() {
		base.Fire ();

        Vector3 dir = (CharacterManager.Instance.transform.position - this.transform.position);
        dir = dir.normalized;

		var diff = CharacterManager.Instance.transform.position - this.transform.position;
		diff.Normalize ();

		// Example: with the hero directly above, diff is (0,1) and rot_z is 90.
		float rot_z = Mathf.Atan2 (diff.y, diff.x) * Mathf.Rad2Deg;
		this.transform.rotation = Quaternion.Euler (0f, 0f, rot_z);

        rigidBody2d.AddForce (dir * speed);
	}
}
