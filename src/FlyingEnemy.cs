/*
 * Flying enemy driven by a per-frame coroutine started in OnEnable. It patrols, pausing and
 * turning at its max distance or an obstacle, until it spots the player or takes damage, then
 * flies straight at the player. After hitting a limit mid-chase, or after the player dies, it
 * returns to its start position. The _foundPlayer setter keeps speeds matched to the chase flag.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(TargetFinderBySquare))]
public class FlyingEnemy : AirEnemyMain
{
	[Separator("{FlyingEnemy Properties}")]
	public float normalSpeed;

	public float chasingSpeedMultiply = 1.5f;

	private bool _goBack;

	private float _currentSpeed;

	private bool _firstActive = true;

	private TargetFinder _targetFinder;

	private EnemyHealth _health;

	private EnemyAnimState _animState;

	private WaitForSeconds DELAY_IDLE = new WaitForSeconds(0.5f);

	private EnemyAnimState _AnimState
	{
		get
		{
			return _animState;
		}
		set
		{
			if (_animState != value)
			{
				_animState = value;
				// GetHashCode on an enum value gives its underlying integer, which is what the
				// animator's State parameter reads.
				animator.SetInteger("State", value.GetHashCode());
			}
		}
	}

	protected bool _foundPlayer
	{
		get
		{
			return foundPlayer;
		}
		set
		{
			if (foundPlayer == value)
			{
				return;
			}
			foundPlayer = value;
			// Example: normalSpeed 2 with the default multiplier 1.5 gives a chase speed of 3 and
			// an animator speed of 1.5. Starting a chase also cancels any pending return home.
			if (value)
			{
				_currentSpeed = normalSpeed * chasingSpeedMultiply;
				animator.speed = 1f * chasingSpeedMultiply;
				_goBack = false;
			}
			else
			{
				_currentSpeed = normalSpeed;
				animator.speed = 1f;
			}
		}
	}

	private void Start()
	{
		_targetFinder = GetComponent<TargetFinder>();
		_health = GetComponent<EnemyHealth>();
		_AnimState = EnemyAnimState.MOVE;
		_health.OnHPChanged += Self_OnHPChanged;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_health.OnHPChanged -= Self_OnHPChanged;
	}

	private void OnEnable()
	{
		StartCoroutine(MyUpdate());
		if (_foundPlayer)
		{
			_currentSpeed = normalSpeed * chasingSpeedMultiply;
			animator.speed = 1f * chasingSpeedMultiply;
		}
		else
		{
			_currentSpeed = normalSpeed;
			animator.speed = 1f;
		}
	}

	private IEnumerator MyUpdate()
	{
		// Only the first enable waits half a second before acting; later enables start at once.
		if (_firstActive)
		{
			yield return new WaitForSeconds(0.5f);
			_firstActive = false;
		}
		while (true)
		{
			if (_State == EnemyState.ACTIVE)
			{
				if (_goBack)
				{
					GoBack();
				}
				else if (!_foundPlayer)
				{
					if (!isHit)
					{
						if (ReachMaxDistance() || CheckObstacleAhead())
						{
							animator.speed = 1f;
							_AnimState = EnemyAnimState.IDLE;
							// The coroutine pauses here, so the enemy stands idle for half a
							// second, then reverses _Direction and moves again on the same frame.
							yield return DELAY_IDLE;
							_AnimState = EnemyAnimState.MOVE;
							_Direction *= -1;
						}
						// Movement is Vector3.left scaled by _Direction, so a _Direction of 1
						// moves left and -1 moves right.
						base.transform.Translate(Vector3.left * _Direction * Time.deltaTime * _currentSpeed);
					}
					_foundPlayer = _targetFinder.FoundTarget();
				}
				else
				{
					Attack();
				}
			}
			else if (_State == EnemyState.INACTIVE && CheckConditionToActive())
			{
				_State = EnemyState.ACTIVE;
			}
			yield return null;
		}
	}

	protected override void OnDisable()
	{
		_foundPlayer = false;
	}

	protected override void Self_OnResetted()
	{
		base.Self_OnResetted();
		_goBack = false;
	}

	private void Self_OnHPChanged(float current, float total, bool isDamaged)
	{
		if (isDamaged)
		{
			_foundPlayer = true;
		}
	}

	private void Attack()
	{
		// Reaching the max distance or an obstacle ends the chase and sends the enemy home; the
		// setter drops it back to normal speed.
		if (ReachMaxDistance() || CheckObstacleAhead())
		{
			_foundPlayer = false;
			_goBack = true;
			return;
		}
		if (CharacterManager.Instance.transform.position.x > base.transform.position.x)
		{
			_Direction = -1;
		}
		else
		{
			_Direction = 1;
		}
		base.transform.position = Vector3.MoveTowards(base.transform.position, CharacterManager.Instance.transform.position, _currentSpeed * Time.deltaTime);
	}

	private void GoBack()
	{
		if (startPosition.x > base.transform.position.x)
		{
			_Direction = -1;
		}
		else
		{
			_Direction = 1;
		}
		base.transform.position = Vector3.MoveTowards(base.transform.position, startPosition, _currentSpeed * Time.deltaTime);
		// Exact equality is reached because MoveTowards returns the target itself once it is
		// within one step.
		if (base.transform.position == startPosition)
		{
			_goBack = false;
		}
	}

	internal override void BeRespawned(Vector3 newStartPosition, bool isFirstSpawn)
	{
		base.BeRespawned(newStartPosition, isFirstSpawn);
		_foundPlayer = true;
	}

	internal override void InitializeMob()
	{
		base.InitializeMob();
		_foundPlayer = true;
	}

	protected override void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
	{
		base.EVENT_OnCharacterStateChanged(sender, e);
		if (e.characterState == CharacterState.DEAD)
		{
			_goBack = true;
		}
	}
}
