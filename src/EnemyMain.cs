/*
 * Drives an enemy through the INACTIVE, ACTIVE and DEAD states, switching its physics, collider
 * and animator per state and playing a death effect and sound. Every state change goes through
 * _State, which raises OnStateChanged only on a real change. Awake subscribes Self_OnStateChanged
 * to that event and also hooks the global EVENT notifications for character, level and camera-area
 * changes; OnDestroy removes all of these. Player death or respawn, a respawn timer, a level
 * replay and leaving the camera area all funnel through Reset, which raises OnResetted so the
 * enemy returns to startPosition as INACTIVE. Subclasses override the virtual handlers and call
 * base first.
 */
using UnityEngine;
using System.Collections;

public class EnemyMain : MonoBehaviour
{
	#region Systems
	public delegate void EventStateChanged(EnemyState state);
	public event EventStateChanged OnStateChanged;

	public delegate void EventResetted();
	public event EventResetted OnResetted;

	private EnemyState _state;

	protected EnemyState _State
	{
		get { return _state; }
		set
		{
			// Assigning the current state again does nothing, so state handlers never run twice
			// for one state.
			if (_state != value)
			{
				_state = value;
				if (OnStateChanged != null)
				{
					OnStateChanged(value);
				}
			}
		}
	}
	#endregion

	#region Components
	/// <summary>
	/// Collider, sprite and animator come from enemyBody in Awake, while the Rigidbody2D comes from
	/// this object.
	/// </summary>
	protected Collider2D collider2d;
	protected Rigidbody2D rigidbody2d;
	protected SpriteRenderer spriteRenderer;
	protected Animator animator;
	#endregion

	#region Properties
	[Separator("{EnemyMain Properties}")]
	public string id;
	public GameObject enemyBody;
	/// <summary>
	/// IEDying shows enemyBody during the explosion only when disableBeforeDead is false, and keeps
	/// it shown afterwards only when disableAfterDead is false.
	/// </summary>
	public bool disableAfterDead;
	public bool disableBeforeDead = true;

	[SerializeField]
	protected AudioClip deadSFXClip;
	[SerializeField]
	protected string deadFxId;

	/// <summary>
	/// ReachMaxDistance is true once the distance from startPosition exceeds this value, so with
	/// the default 0 any movement at all exceeds it.
	/// </summary>
	public float maxReachedDistance = 0;
	public bool respawnWhenPlayerDie;
	public bool respawnWhenPlayerDieInRoom = false;
	public bool respawnAfterDeath;
	/// <summary>
	/// Captured in Awake and replaced by BeRespawned; it is the reset target, the point tested
	/// against camera areas, and the origin for distanceFromStartPoint.
	/// </summary>
	protected Vector3 startPosition;
	protected bool foundPlayer = false;
	internal bool isHit = false;

	#region Direction
	private int _direction = 1;

	protected float distanceFromStartPoint
	{
		get { return Vector3.Distance(startPosition, transform.position); }
	}

	/// <summary>
	/// The setter flips the sprite by giving localScale.x the sign of the new value, then blocks
	/// further turns for 1 second. Example: with direction 1 and scale.x 2, setting -1 makes
	/// scale.x -2; a request to set 1 within the next second is dropped, not queued.
	/// </summary>
	protected int _Direction
	{
		get { return _direction; }
		set
		{
			if (_direction != value && _canTurn)
			{
				_direction = value;
				transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * value, transform.localScale.y,transform.localScale.z);
				_canTurn = false;
				Invoke("InvokeReenableTurnDirection", 1f);
			}
		}
	}
	#endregion


	public float explosionTime = 0.4f;

	#region Active State
	[Header(" - Conditions to active")]
	public float activeDistance = 15;
	#endregion


	#region Die and Reset
	public float respawnTime = 60;
	#endregion
	#endregion
	#region Accessors
	#endregion
	#region Attributes
	/// <summary>
	/// Cleared by the _Direction setter and restored by InvokeReenableTurnDirection one second
	/// later.
	/// </summary>
	bool _canTurn = true;
	#endregion

	#region Classes

	#endregion

	#region Sub-Properties
	#endregion

	#region Functions

	protected virtual void Awake()
	{
		// enemyBody must be a separate object without its own EnemyMain; this only logs an error
		// and continues.
		if (enemyBody.GetComponent<EnemyMain>() != null)
		{
			Debug.LogError(gameObject.name + " can not contains EnemyMain");
		}

		collider2d = enemyBody.GetComponent<Collider2D>();
		spriteRenderer = enemyBody.GetComponent<SpriteRenderer>();
		animator = enemyBody.GetComponent<Animator>();
		rigidbody2d = GetComponent<Rigidbody2D>();

		// The animator stays off until the enemy becomes ACTIVE.
		animator.enabled = false;

		_State = EnemyState.INACTIVE;

		startPosition = transform.position;

		// A negative starting scale sets direction -1 here, which also starts the one-second turn
		// lock.
		_Direction = transform.localScale.x > 0 ? 1 : -1;

		EVENT.OnCharacterStateChanged += EVENT_OnCharacterStateChanged;
		EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
		EVENT.OnCurrentCameraAreaChanged += EVENT_OnCurrentCameraAreaChanged;

		enemyBody.SetActive(true);

		rigidbody2d.isKinematic = true;

		// The handlers are subscribed after _State is first set, so the initial INACTIVE setup is
		// applied by calling Self_OnStateChanged directly below.
		OnStateChanged += Self_OnStateChanged;
		OnResetted += Self_OnResetted;

		Self_OnStateChanged(_State);
	}
	protected virtual void OnDisable()
	{
		foundPlayer = false;
	}

	protected virtual void OnDestroy()
	{
		EVENT.OnCharacterStateChanged -= EVENT_OnCharacterStateChanged;
		EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
		EVENT.OnCurrentCameraAreaChanged -= EVENT_OnCurrentCameraAreaChanged;

		OnStateChanged -= Self_OnStateChanged;
		OnResetted -= Self_OnResetted;
	}

	protected bool CheckConditionToActive()
	{
		float distance = Vector3.Distance(CharacterManager.Instance.transform.position, transform.position);

		// Strict comparison: with activeDistance 15, a player exactly 15 units away does not
		// activate the enemy.
		if (distance < activeDistance)
		{
			return true;
		}
		return false;
	}

	protected bool ReachMaxDistance()
	{
		return distanceFromStartPoint > maxReachedDistance;
	}

	private void Reset()
	{
		if (OnResetted != null)
		{
			OnResetted();
		}
	}

	/// <summary>
	/// Reset handler: restores position and rotation and returns to INACTIVE, which makes the body
	/// kinematic and stops the animator again.
	/// </summary>
	protected virtual void Self_OnResetted()
	{
		transform.position = startPosition;
		transform.rotation = Quaternion.identity;
		_State = EnemyState.INACTIVE;
	}

	protected virtual void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
	{
		switch (e.characterState)
		{
			// When the player dies, living enemies go INACTIVE. Dead ones are respawned 0.97 s
			// later only if respawnWhenPlayerDieInRoom is set and startPosition lies strictly
			// inside the player's current area, so a point on the edge does not count.
			case CharacterState.DEAD:
				if (_State != EnemyState.DEAD)
				{
					_State = EnemyState.INACTIVE;
				}
				else if (_State == EnemyState.DEAD && respawnWhenPlayerDieInRoom)
				{
					Vector2 position = startPosition;
					Vector2 offset = e.currentArea.center;
					Vector2 halfSize = e.currentArea.extents;
					
					if (
						position.x > offset.x - halfSize.x &&
						position.x < offset.x + halfSize.x&&
						position.y > offset.y - halfSize.y &&
						position.y < offset.y + halfSize.y
						)
					{
						Invoke("PrepareToRespawn", 0.97f);
					}
				}
				break;
			// When the player respawns, a dead enemy is reset only if respawnWhenPlayerDie is set.
			case CharacterState.REPSAWN:
				if (_State == EnemyState.DEAD && respawnWhenPlayerDie)
				{
					Reset();
				}
				break;
		}
	}

	void PrepareToRespawn()
	{
		Reset();
	}
	/// <summary>
	/// Applies each state: INACTIVE keeps the body visible but kinematic and unanimated, ACTIVE
	/// turns on physics, collider and animator, and DEAD turns them off and starts IEDying.
	/// </summary>
	protected virtual void Self_OnStateChanged(EnemyState state)
	{
		switch (state)
		{
			case EnemyState.INACTIVE:
				enemyBody.SetActive(true);
				rigidbody2d.isKinematic = true;
				animator.enabled = false;
				break;
			case EnemyState.ACTIVE:
				rigidbody2d.isKinematic = false;
				collider2d.enabled = true;
				animator.enabled = true;

				break;
			case EnemyState.DEAD:
				rigidbody2d.isKinematic = true;
				collider2d.enabled = false;
				animator.enabled = false;
				StartCoroutine(IEDying());
				break;
		}
	}
	protected virtual void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
	{
		switch (e.levelState)
		{
			case LevelState.PLAYING:
				break;
			case LevelState.PAUSING:
				break;
			case LevelState.ST_HALF_REPLAYING:
				break;
			// The second replay phase cancels a pending timed respawn, resets the enemy, then
			// re-runs the camera-area check for the current camera so the enemy is enabled or
			// disabled to match it.
			case LevelState.ND_HALF_REPLAYING:
				CancelInvoke("Invoke_AutoRespawn");
				Reset();
				EVENT_OnCurrentCameraAreaChanged(NB_Singleton<CameraAreas>.Instance.GetArea(NB_Singleton<CameraFollow>.Instance.GetCurrenCameraIndex()));
				break;
			case LevelState.COMPLETED:
				if (_State != EnemyState.DEAD)
				{
					_State = EnemyState.INACTIVE;
				}
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// Dead enemies are ignored. Otherwise the object is enabled while startPosition is strictly
	/// inside the area; once it falls outside, an active enemy is reset and disabled. Example: with
	/// center (0,0), extents (10,5) and start (12,0), the start is outside, so the enemy is reset
	/// and hidden.
	/// </summary>
	private void EVENT_OnCurrentCameraAreaChanged(Bounds bound)
	{
		if (_State == EnemyState.DEAD)
		{
			return;
		}

		Vector2 position = startPosition;
		Vector2 offset = bound.center;
		Vector2 halfSize = bound.extents;

		if (position.x > offset.x - halfSize.x &&
				position.x < offset.x + halfSize.x&&
				position.y > offset.y - halfSize.y &&
				position.y < offset.y + halfSize.y)
		{
			gameObject.SetActive(true);
		}
		else
		{
			if (gameObject.activeSelf)
			{
				Reset();
				gameObject.SetActive(false);
			}
		}
	}

	private void InvokeReenableTurnDirection()
	{
		_canTurn = true;
	}

	/// <summary>
	/// Shows or hides the body, plays the effect and sound for explosionTime, waits that long, then
	/// applies disableAfterDead and, unless doNotDisable is set, disables the whole object.
	/// </summary>
	protected virtual IEnumerator IEDying(bool doNotDisable = false)
	{
		enemyBody.SetActive(!disableBeforeDead);
		EffectManager.Instance.Play(deadFxId, transform, explosionTime);
		SFXManager.Instance.PlayEnemyDeadSFX(deadSFXClip, true, explosionTime);
		yield return new WaitForSeconds(explosionTime);
		enemyBody.SetActive(!disableAfterDead);
		if (!doNotDisable)
		{
			gameObject.SetActive(false);
		}

		// A timed respawn is scheduled only when neither player-death respawn flag is set, so only
		// one respawn path is used.
		if (respawnAfterDeath && !respawnWhenPlayerDie && !respawnWhenPlayerDieInRoom)
		{
			Invoke("Invoke_AutoRespawn", respawnTime);
		}
	}

	void Invoke_AutoRespawn()
	{
		Reset();
	}

	internal EnemyState GetState()
	{
		return _State;
	}

	internal void Die()
	{
		_State = EnemyState.DEAD;
	}

	/// <summary>
	/// Reset leaves the enemy INACTIVE at the new start point, so ACTIVE is set afterwards to make
	/// the mob act immediately.
	/// </summary>
	internal virtual void BeRespawned(Vector3 newStartPosition, bool isFirstSpawn)
	{
		startPosition = newStartPosition;
		Reset();
		_State = EnemyState.ACTIVE;
	}

	internal void SpawnerIsDead()
	{
		Die();
	}
	/// <summary>
	/// Dead mobs are skipped so their dying sequence can finish; living ones are hidden.
	/// </summary>
	internal virtual void SpawnerIsInactive()
	{
		if (_State == EnemyState.DEAD)
		{
			return;
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Mobs made by a spawner stop following camera-area and level events and lose timed respawn,
	/// so the spawner alone controls them; they start ACTIVE.
	/// </summary>
	internal virtual void InitializeMob()
	{
		EVENT.OnCurrentCameraAreaChanged -= EVENT_OnCurrentCameraAreaChanged;
		EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
		_State = EnemyState.ACTIVE;

		respawnAfterDeath = false;
	}

	internal virtual void SpawnerIsResetted()
	{
		if (_State == EnemyState.DEAD)
		{
			return;
		}
		gameObject.SetActive(false);
	}
	#endregion
}
