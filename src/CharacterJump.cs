/*
 * Handles ground, wall and air jumps from a fresh B press and counts them in jumpRemain.
 * CharacterCollision reads jumpRemain to tell that a jump has been spent.
 */
using UnityEngine;

public class CharacterJump : CharacterBehaviour {

	public float jumpSpeed = 8f, jumpDelay = 0.3f;
	public int jumpCount = 2;
	public GameObject dustEffect;
	public Transform jumpPoint;

	protected float lastJumpTime;

	internal int jumpRemain;

	CharacterDuck _duck;

	void Start() {
		_duck = GetComponent<CharacterDuck>();
		dustEffect.SetActive(false);
		// Detached from the character so the dust stays where the air jump happened.
		dustEffect.transform.parent = null;
	}

	protected virtual void Update() {
		if (Time.timeScale == 0) return;
		ToggleScripts(collisionState.onGround || collisionState.onWall);

		float bHoldTime = NB_Singleton<InputManager>.Instance.GetButtonHoldTime(Buttons.B);
		if (collisionState.onGround || collisionState.onWall)
		{
			jumpRemain = jumpCount;
			if (InputManager.B_CLICKED && bHoldTime < 0.1f) 
				OnJump();
		} else {
			if (InputManager.B_CLICKED && bHoldTime < 0.1f && Time.time - lastJumpTime > jumpDelay && jumpRemain > 0) {
				// Leaving the ground without jumping costs one jump: with jumpCount 2, only one
				// air jump remains.
				if (jumpRemain == jumpCount) jumpRemain--;
				OnJump();
				
				if (!_duck.isDucking) {
					dustEffect.SetActive(true);
					dustEffect.transform.position = jumpPoint.position;
					Invoke("DisableDustEffect", 0.25f);
				}
			}
		}
	}

	protected virtual void OnJump() {
		// Jumping while ducking drops through a one-side platform instead.
		if (_duck.isDucking) {
			CheckDownOneSidePlatform();
		} else {
			// The sound plays only for jumps after the first, since a ground jump starts at the
			// full count.
			if (jumpRemain < jumpCount)
				if (SFXManager.Instance != null)
					SFXManager.Instance.PlayJumpClip();
			jumpRemain--;
			var vel = rigidbody2d.velocity;
			lastJumpTime = Time.time;
			rigidbody2d.velocity = new Vector2(vel.x, jumpSpeed);
		}
	}

	void DisableDustEffect() {
		dustEffect.SetActive(false);
	}

	void OnDisable() {
		// While disabled, one jump counts as spent until ground or a wall resets the count.
		jumpRemain = jumpCount - 1;
	}

	void CheckDownOneSidePlatform() {
		if (collisionState.onOneSidePlatform.collider != null)
			EVENT.EventCharacterJumpDown();
	}

}
