/*
 * Probes the physics world around the character each frame while the game runs and the character
 * is ALIVE, and publishes the results in internal fields that sibling components read through
 * collisionState. Update sets the facing, tunes gravity to the fall speed and places the ground
 * box from jump, wall, duck and fall state. It then runs the ground, platform, wall and hazard
 * tests in that order, since the platform tests depend on the ground result and the wall probe on
 * the direction. A state-change event resets gravity and the hazard hit when the character leaves
 * ALIVE.
 */
using UnityEngine;

public class CharacterCollision : CharacterBehaviour {

	/// <summary>
	/// Wall-probe centres relative to the character, one per facing side; they are added to the
	/// world position as they are, without the scale flip.
	/// </summary>
	[SerializeField] Vector2 _rightPosition = new Vector2(0.2f, -0.15f), _leftPosition = new Vector2(-0.2f, -0.15f);
	[SerializeField] Vector2 _groundBoxSize = new Vector2(0.8f, 0.3f), _groundBoxSizeOnGroud = new Vector2(0.8f, 0.3f), _groundBoxSizeOnAir = new Vector2(0.8f, 0.3f);
	[SerializeField] Vector2 _movingPlatformSize = new Vector2(0.49f, 0.3f);
	[SerializeField] float _circleCastRadius = 0.15f;
	
	public PhysicsMaterial2D noFriction, friction;

	public LayerMask groundLayer, movingPlatformLayer, wallLayer, keyLayer, oneSidePlatformLayer, enemyOrTrapLayer;

	public Transform bodyCastingPoint;
	public Transform footCastingPoint;
	public Transform groundCastingPoint;
	public Transform movingPlatformCastingPoint;
	
	Vector2 _fixedGroundBoxPoint;
	float _tempOffsetLeft, _tempOffsetRight;
	/// <summary>
	/// Targets the wall-probe offsets ease toward while no horizontal input is held, pulling each
	/// probe 0.1 inward: facing right, x goes from 0.2 toward 0.1.
	/// </summary>
	float _offsetLeftCaster = 0.1f, _offsetRightCaster = -0.1f;
	float _maxFallingGravity = 6f, _defaultGravity;
	internal bool onGround, onWall;
	internal RaycastHit2D onMovingPlatform, onOneSidePlatform;
	internal RaycastHit2D hitTrapOrEnemy;
	internal float angleGround;

	MoveWithPlatform _moveWithPlatform;
	CharacterJump _characterJump;
	CharacterDuck _characterDuck;

	void Start() {
		_defaultGravity = rigidbody2d.gravityScale;
		_moveWithPlatform = GetComponent<MoveWithPlatform>();
		_characterJump = GetComponent<CharacterJump>();
		_characterDuck = GetComponent<CharacterDuck>();
		
		this.bodyCastingPoint.position = boxCollider2d.bounds.center;
		this.footCastingPoint.position = circleCollider2d.bounds.center;
		this._fixedGroundBoxPoint = this.groundCastingPoint.transform.localPosition;
		EVENT.OnCharacterStateChanged += EVENT_OnCharacterStateChanged;
	}

	void OnDestroy() {
		EVENT.OnCharacterStateChanged -= EVENT_OnCharacterStateChanged;
	}
	
	void Update() {
		// While paused or outside ALIVE, nothing is refreshed and every contact field keeps its
		// last value.
		if (Time.timeScale == 0 || CharacterManager.Instance.GetCharState() != CharacterState.ALIVE) return;

		CheckDirection(InputManager.RIGHT_CLICKED, InputManager.LEFT_CLICKED);
		if (InputManager.LEFT_CLICKED || InputManager.RIGHT_CLICKED) {
			this._tempOffsetLeft = 0;
			this._tempOffsetRight = 0;
		} else {
			// Each frame closes 3% of the remaining gap, so the easing speed depends on the frame
			// rate.
			this._tempOffsetLeft = Mathf.Lerp(_tempOffsetLeft, this._offsetLeftCaster, 0.03f);
            this._tempOffsetRight = Mathf.Lerp(_tempOffsetRight, this._offsetRightCaster, 0.03f);
		}

		CheckFalling();

		// A spent jump, a wall touch, ducking or a fall faster than 2 units/s moves the ground box
		// to the moving-platform probe's place and gives it the in-air size; onWall here is still
		// last frame's value, because the wall probe runs later.
		if (_characterJump.jumpRemain < _characterJump.jumpCount || onWall || _characterDuck.isDucking || rigidbody2d.velocity.y < -2f) {
			this.groundCastingPoint.localPosition = this.movingPlatformCastingPoint.localPosition;
			this._groundBoxSize = this._groundBoxSizeOnAir;
		} else {
			this.groundCastingPoint.localPosition = this._fixedGroundBoxPoint;
			this._groundBoxSize = this._groundBoxSizeOnGroud;
		}

		Vector3 position = this.groundCastingPoint.position;
		// A zero-distance cast is an overlap test of the box at the probe point.
		this.onGround	 = Physics2D.BoxCast(position, this._groundBoxSize, 0f, Vector3.forward, 0f, this.groundLayer);
		if (onGround) {
			// Casts one unit straight down to read the surface normal; Atan2(normal.x, normal.y)
			// is the slope from vertical, so normal (0,1) gives 0 and (0.707, 0.707) gives 45, and
			// off the ground the angle keeps its last value.
			RaycastHit2D raycastHit2D = Physics2D.Linecast(position, new Vector2(position.x, position.y - 1f), this.groundLayer);
			if (raycastHit2D.collider != null)
				this.angleGround = Mathf.Atan2(raycastHit2D.normal.x, raycastHit2D.normal.y) * Mathf.Rad2Deg;
			else 
				this.angleGround = 0f;
		}
		
		// A moving platform counts only when there is no solid ground; on the ground the last
		// platform hit is cleared.
		if (!onGround) {
			this.onMovingPlatform = Physics2D.BoxCast(this.movingPlatformCastingPoint.position, this._movingPlatformSize, 0f, Vector3.forward, 0f, this.movingPlatformLayer);
		} else {
			this.onMovingPlatform = new RaycastHit2D();
		}
		if (!onGround) {
			this.onOneSidePlatform = Physics2D.BoxCast(position, this._groundBoxSize, 0f, Vector3.forward, 0f, this.oneSidePlatformLayer);
		} else {
			this.onOneSidePlatform =  new RaycastHit2D();
		}
		
		// A RaycastHit2D counts as true only when it has a collider, so a platform hit also
		// grounds the character, and MoveWithPlatform runs only while on a moving platform.
		onGround = (onGround || onOneSidePlatform || onMovingPlatform);
		this._moveWithPlatform.enabled = onMovingPlatform;
		
		// Example facing right with the offset at -0.1: a circle of radius 0.15 at (0.1, -0.15)
		// from the character is tested against wallLayer.
		Vector3 pos = direction == Directions.Right ? new Vector2(this._rightPosition.x + this._tempOffsetRight, this._rightPosition.y) : new Vector2(this._leftPosition.x + this._tempOffsetLeft, this._leftPosition.y);
		pos.x += transform.position.x;
		pos.y += transform.position.y;
        this.onWall = Physics2D.OverlapCircle(pos, this._circleCastRadius, this.wallLayer);
    
		// The body box is tested only when the foot circle finds no hazard.
		this.hitTrapOrEnemy = Physics2D.CircleCast(this.footCastingPoint.position, this.circleCollider2d.bounds.extents.x, Vector3.forward, 0f, this.enemyOrTrapLayer);
		if (!this.hitTrapOrEnemy)
			this.hitTrapOrEnemy = Physics2D.BoxCast(this.bodyCastingPoint.position, this.boxCollider2d.bounds.extents * 2f, 0f, Vector3.forward, 0f, this.enemyOrTrapLayer);

		if (InputManager.LEFT_CLICKED == false && InputManager.RIGHT_CLICKED == false)
			circleCollider2d.sharedMaterial = this.friction;
		else
			circleCollider2d.sharedMaterial = this.noFriction;
	}

	/// <summary>
	/// Repeats Update's ground-box choice so the drawn box matches, and fetches the colliders when
	/// they are still unset, as before play when Start has not run.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.color = Color.red;

		Vector2 leftPos = new Vector2(_leftPosition.x + _tempOffsetLeft, _leftPosition.y);
		leftPos.x += transform.position.x;
		leftPos.y += transform.position.y;
		Gizmos.DrawWireSphere(leftPos, _circleCastRadius);

		Vector2 rightPos = new Vector2(_rightPosition.x + this._tempOffsetRight, _rightPosition.y);
		rightPos.x += transform.position.x;
		rightPos.y += transform.position.y;
		Gizmos.DrawWireSphere(rightPos, _circleCastRadius);

		if (rigidbody2d != null) {
			if (_characterJump.jumpRemain < _characterJump.jumpCount || onWall || _characterDuck.isDucking || rigidbody2d.velocity.y < -2f) {
				this.groundCastingPoint.localPosition = this.movingPlatformCastingPoint.localPosition;
				this._groundBoxSize = this._groundBoxSizeOnAir;
			} else {
				this.groundCastingPoint.localPosition = this._fixedGroundBoxPoint;
				this._groundBoxSize = this._groundBoxSizeOnGroud;
			}
		}
		Gizmos.DrawWireCube(this.groundCastingPoint.position, this._groundBoxSize);

		Gizmos.DrawWireCube(this.movingPlatformCastingPoint.position, this._movingPlatformSize);

		if (this.boxCollider2d == null) {
			this.boxCollider2d = GetComponent<BoxCollider2D>();
			this.bodyCastingPoint.position = this.boxCollider2d.bounds.center;
		}
		
		if (this.circleCollider2d == null) {
			this.circleCollider2d = GetComponent<CircleCollider2D>();
			this.footCastingPoint.position = this.circleCollider2d.bounds.center;
		}
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(this.bodyCastingPoint.position, this.boxCollider2d.bounds.extents * 2f);
		Gizmos.DrawWireSphere(this.footCastingPoint.position, this.circleCollider2d.bounds.extents.x);
	}

	bool CheckFalling() {
		// Gravity scale follows fall speed inside a band: with default gravity 1, a fall at 3
		// units/s sets the scale to 3; rising, a slower fall or a fall faster than 6 restores the
		// default.
		if (rigidbody2d.velocity.y <= -_defaultGravity) {
			if (Mathf.Abs(rigidbody2d.velocity.y) <= _maxFallingGravity) {
				rigidbody2d.gravityScale = Mathf.Abs(rigidbody2d.velocity.y);
				return true;
			}
		}
		rigidbody2d.gravityScale = _defaultGravity;
		
		return false;
	}

	/// <summary>
	/// Update stops outside ALIVE, so gravity and the hazard hit are reset here instead of staying
	/// frozen.
	/// </summary>
	void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e) {
		if (e.characterState != CharacterState.ALIVE) {
			this.rigidbody2d.gravityScale = this._defaultGravity;
			this.hitTrapOrEnemy = new RaycastHit2D();
		}
    }

	void CheckDirection(bool rightClicked, bool leftClicked) {
		if (rightClicked)
			CharacterBehaviour.direction = Directions.Right;
		else if (leftClicked)
			CharacterBehaviour.direction = Directions.Left;

		// The direction's integer value becomes the x scale, so a negative value mirrors the
		// character and its child probe points.
		this.transform.localScale = new Vector3((int)CharacterBehaviour.direction, 1, 1);
	}
}
