/*
 * Handles an enemy's hit reaction. Setting isHit to true turns the body red, disables its
 * collider, animator and physics, and schedules a reset after rehitTime seconds. The reset
 * restores the colour, and re-enables the rest only when EnemyMain reports ACTIVE. The flag is
 * mirrored into EnemyMain, so Awake needs an EnemyMain on this object and a collider, sprite
 * renderer and animator on enemyBody.
 */
using UnityEngine;

public class EnemyHealth : Health
{
	public GameObject enemyBody;
	public bool isInvincible;
	public float rehitTime = 0.35f;

	protected Collider2D collider2d;
	protected Rigidbody2D rigidbody2d;
	protected SpriteRenderer spriteRenderer;
	protected Animator animator;

	protected EnemyMain enemyMain;

	private bool _isHit;
	/// <summary>
	/// EnemyMain and OnHit are updated only when the value actually changes, so setting the same
	/// value twice does nothing.
	/// </summary>
	protected bool isHit {
		get {
			return _isHit;
		}
		set {
			if (_isHit != value) {
				_isHit = value;
				enemyMain.isHit = value;
				OnHit (value);
			}
		}
	}

	protected override void Awake() {
		base.Awake ();

		collider2d = enemyBody.GetComponent<Collider2D>();
		spriteRenderer = enemyBody.GetComponent<SpriteRenderer>();
		animator = enemyBody.GetComponent<Animator> ();

		rigidbody2d = GetComponent<Rigidbody2D>();

		if (GetComponent<EnemyMain> () == null) {
			Debug.LogError (gameObject.name + " does not contain EnemyMain");
		}
		enemyMain = GetComponent<EnemyMain> ();
	}

	protected virtual void OnHit (bool isHit) {
		if (isHit) {
			spriteRenderer.color = Color.red;
			collider2d.enabled = false;
			rigidbody2d.isKinematic = true;
			animator.enabled = false;

			// Cancelling first restarts the timer, so each call to OnHit(true) gives a full
			// rehitTime before the reset.
			CancelInvoke ("InvokeResetColor");
			Invoke ("InvokeResetColor", rehitTime);
		} else {
			spriteRenderer.color = Color.white;

			// In any other state the collider, physics and animator stay off after the colour
			// returns to white.
			if (enemyMain.GetState () == EnemyState.ACTIVE) {
				rigidbody2d.isKinematic = false;
				collider2d.enabled = true;
				animator.enabled = true;
			}
		}
	}

	//Invoke Functions
	void InvokeResetColor () {
		isHit = false;
	}
}
