/*
 * A projectile that bursts into fragments. On the first Start, and on each later re-enable, it
 * plays the start sound, faces the hero and is pushed toward him. On any trigger contact it
 * reports a player hit, stops, and hides its render object and collider. It then launches up to
 * numberOfPieces pooled fragments from its position, one per frame, and finally deactivates itself
 * and re-shows the render object. Unlike the base class it plays no end sound or explosion.
 */
using UnityEngine;
using System.Collections;

public class SpreadHit : EnemyProjecttile
{
	public string subProjectileId;
	public float speedOfPieces;
	public int numberOfPieces;
	public Transform aimPoint;
	public Transform aimRoot;

	CircleCollider2D _cicleCollider;

	bool _isNew = true;

	void Start() {
		// Start runs before any OnEnable that gets past the _isNew guard, so the collider is
		// cached before it is used there.
		_cicleCollider = this.GetComponent<CircleCollider2D> ();
		Fire ();
		_isNew = false;
	}

	protected override void OnEnable() {
		if (_isNew) {
			return;
		}

		base.OnEnable ();
		// Turns back on the collider that was disabled at impact.
		_cicleCollider.enabled = true;
		Fire ();
	}

	protected override void Fire() {
		base.Fire ();

		Vector3 dir = (CharacterManager.Instance.transform.position - this.transform.position);
		dir = dir.normalized;

		var diff = CharacterManager.Instance.transform.position - this.transform.position;
		diff.Normalize ();

		float rot_z = Mathf.Atan2 (diff.y, diff.x) * Mathf.Rad2Deg;
		this.transform.rotation = Quaternion.Euler (0f, 0f, rot_z);

		rigidBody2d.AddForce (dir * speed);

	}

	protected override void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag (Tag.PLAYER)) {

			CharacterIsHitEventArgs args = new CharacterIsHitEventArgs {
				obj = this.gameObject,
				force = rigidBody2d.velocity
			};
			EVENT.EventCharacterIsHit (this, args);
		}

		if(trailEffect != null) trailEffect.time = 0f;


		rigidBody2d.isKinematic = true;
		rigidBody2d.velocity = Vector2.zero;
		this.renderObject.SetActive (false);
		// Prevents further trigger contacts while the fragments spawn.
		_cicleCollider.enabled = false;

		StartCoroutine (SpreadFire ());

	}

	IEnumerator SpreadFire() {

		// Angles start at 0 in world space, not at the hero's direction. Three fragments get
		// rotations 0, 25 and 50 degrees, each pushed from aimRoot toward aimPoint after the turn.
		float angle = 0f;

		aimPoint.position = CharacterManager.Instance.transform.position;
		var dir = (aimPoint.position - this.transform.position);
		dir = dir.normalized;

		for (int i = 0; i < numberOfPieces; i++) {
			var piece = NB_Singleton<EnemyProjectileManager>.Instance.GetAvailableEP (subProjectileId);

			// When the pool is empty no yield happens, so a skipped fragment costs no frame.
			if (piece != null) {
				aimRoot.rotation = Quaternion.Euler (0f, 0f, angle);
				dir = aimPoint.TransformPoint (Vector3.zero) - aimRoot.TransformPoint (Vector3.zero);
				dir = dir.normalized;
				piece.dataObj.projectile.transform.rotation = aimRoot.rotation;
				piece.dataObj.projectile.transform.position = this.transform.position;
				piece.dataObj.projectile.SetActive (true);
				piece.isUsing = true;
				angle += 25f;
				piece.dataObj.projectile.GetComponent<Rigidbody2D> ().AddForce (dir * speedOfPieces);
				yield return null;
			} 

		}

		// Deactivating the object stops this coroutine, so it must be the last step.
		this.gameObject.SetActive (false);
		this.renderObject.SetActive (true);
	}
}
