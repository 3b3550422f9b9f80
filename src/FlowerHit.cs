/*
 * Drives a launcher attached to a child of the object it fires from. On the first Start, and on
 * each later re-enable, a coroutine aims at the hero. It then pulls numberOfPieces pooled
 * projectiles with id subProjectileId, places each at the parent, turns the aim 25 degrees further
 * each time and pushes each with speed. Each piece's direction runs from aimRoot's world position
 * to aimPoint's after aimRoot is rotated. When the loop ends, or the camera moves to an area not
 * containing the parent, the parent is deactivated.
 */
using UnityEngine;
using System.Collections;

public class FlowerHit : MonoBehaviour
{
public float speed;
public string subProjectileId;
public int numberOfPieces;
public Transform aimPoint;
public Transform aimRoot;
public float delayEachPiece = 0.1f;

bool _isNew = true;

void Start() {
	Fire ();
	_isNew = false;
	// Subscribed here and removed in OnDestroy, so the camera check stays active while the object
	// is pooled and inactive.
	EVENT.OnCurrentCameraAreaChanged += EVENT_OnCurrentCameraAreaChanged;
}

protected void OnEnable() {
	if (_isNew) {
		return;
	}

	Fire ();
}

protected void OnDestroy() {
	EVENT.OnCurrentCameraAreaChanged -= EVENT_OnCurrentCameraAreaChanged;
}

protected void Fire() {
	StartCoroutine (FlowerFire ());
}

IEnumerator FlowerFire() {
	// The target is fixed once per volley; pieces do not follow the hero's later movement.
	aimPoint.position = CharacterManager.Instance.transform.position;

	var dir = (aimPoint.position - this.transform.parent.position);
	dir = dir.normalized;

	var diff = aimPoint.position - this.transform.parent.position;
	diff.Normalize ();

	float rot_z = Mathf.Atan2 (diff.y, diff.x) * Mathf.Rad2Deg;
	aimRoot.rotation = Quaternion.Euler (0f, 0f, rot_z);

	for (int i = 0; i < numberOfPieces; i++) {
		var piece = NB_Singleton <EnemyProjectileManager>.Instance.GetAvailableEP (subProjectileId);

		if (piece != null) {
		
			// Example: a hero straight to the right gives rot_z 0, so three pieces are placed with
			// rotations 0, 25 and 50 degrees.
			piece.dataObj.projectile.transform.rotation = Quaternion.Euler (0f, 0f, rot_z);
			piece.dataObj.projectile.transform.position = this.transform.parent.position;
			piece.dataObj.projectile.SetActive (true);

			piece.isUsing = true;
			rot_z += 25f;
			aimRoot.rotation = Quaternion.Euler (0f, 0f, rot_z);
			dir = aimPoint.TransformPoint (Vector3.zero) - aimRoot.TransformPoint (Vector3.zero);
			dir = dir.normalized;
			piece.dataObj.projectile.GetComponent<Rigidbody2D> ().AddForce (dir * speed);
			yield return new WaitForSeconds (delayEachPiece);
		} 
		// If the pool has no free piece, that iteration costs only this frame, so fewer than
		// numberOfPieces may fly.
		yield return null;
	}

	// Deactivating the parent also deactivates this child; the next activation runs OnEnable and a
	// new volley.
	this.transform.parent.gameObject.SetActive (false);


}

protected virtual void EVENT_OnCurrentCameraAreaChanged(Bounds bound) {
	var posX = this.transform.parent.position.x;
	var posY = this.transform.parent.position.y;

	var boundCenter = (Vector2)bound.center;
	var boundExt = (Vector2)bound.extents;

	//check if enemy is inside the next camera bound
	if (posX > boundCenter.x - boundExt.x &&
		posX < boundCenter.x + boundExt.x &&
		posY > boundCenter.y - boundExt.y &&
		posY < boundCenter.y + boundExt.y) {
	} else {
		this.transform.parent.gameObject.SetActive (false);
	}
}

}
