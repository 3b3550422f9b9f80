/*
 * Shrinks the box collider while the duck button is held on the ground and restores it otherwise;
 * the isDucking flag is read by CharacterCollision, CharacterJump and CharacterFire.
 */
using UnityEngine;

public class CharacterDuck : CharacterBehaviour {

	public float centerOffsetY = -0.13f;
	Vector2 _boxColliderOffset;
	Vector2 _boxColliderSize;
	internal bool isDucking;
	bool _onMovingPlatform;

	void Start() {
		// Original collider shape, the baseline for both the ducking and the standing shape.
		this._boxColliderOffset = this.boxCollider2d.offset;
		this._boxColliderSize = this.boxCollider2d.size;
	}

	void Update() {
		if (Time.timeScale == 0) return;

		CheckDuck(InputManager.DOWN_CLICKED);
	}

	void OnDuck(bool value) {
		isDucking = value;
		ToggleScripts(!isDucking);

		float orginalCenterY = this.boxCollider2d.offset.y;
		float changeCenterY, changeHeight;
		if (isDucking) {
			// The centre becomes half the original plus centerOffsetY, and the height shrinks so
			// the bottom edge stays put: offset 0, height 1 and centerOffsetY -0.13 give centre
			// -0.13 and height 0.74, with the bottom at -0.5 both times.
			changeCenterY = this.boxCollider2d.offset.y - orginalCenterY / 2 + this.centerOffsetY;
			changeHeight  = this.boxCollider2d.size.y - 2 * (this._boxColliderOffset.y - changeCenterY);

			NB_Singleton<CameraFollow>.Instance.enableDuckingCamera = true;
			rigidbody2d.velocity = new Vector2(0f, rigidbody2d.velocity.y);
			rigidbody2d.AddForce(Vector2.zero);
		} else {
			NB_Singleton<CameraFollow>.Instance.enableDuckingCamera = false;
			changeCenterY = this._boxColliderOffset.y;
			changeHeight  = this._boxColliderSize.y;
		}

		this.boxCollider2d.offset = new Vector2(this.boxCollider2d.offset.x, changeCenterY);
		this.boxCollider2d.size	  = new Vector2(this.boxCollider2d.size.x, changeHeight);
	}

	void CheckDuck(bool duckClicked) {
		if (duckClicked) {
			if (collisionState.onGround && !isDucking) {
				OnDuck(true);
			}
		} else {
			// Runs every frame the button is up, rewriting the original shape each time.
			OnDuck(false);
		}
	}
}
