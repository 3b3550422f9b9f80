/*
 * Runs a ground enemy that wanders within a random range at a random speed and, after spotting the
 * player or taking damage, chases at a faster speed. Update drives the movement each frame,
 * turning back at maximum distance, at an obstacle or where the ground ends. ChangeAct re-rolls
 * the range and speed every 5 s while the enemy is not chasing.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TargetFinderByLine))]

public class WalkingEnemy : GroundEnemyMain
{
	/// <summary>
	/// Only a real change adjusts speed. Example: maxSpeed 6 with speedMultiply 1.5 chases at 9,
	/// with the animator at 1.5× speed; losing the player restores _minSpeed and normal animation
	/// speed.
	/// </summary>
	protected bool _foundPlayer
	{
		get { return foundPlayer; }
		set
		{
			if (foundPlayer != value)
			{
				foundPlayer = value;
				if (value)
				{
					_currentSpeed = _maxSpeed * speedMultiply;
					animator.speed = 1f * speedMultiply;
				}
				else
				{
					_currentSpeed = _minSpeed;
					animator.speed = 1f;
				}
			}
		}
	}

	#region Properties
	[Separator("{WalkingEnemy Properties}")]
	[SerializeField]
	float _minSpeed = 4;
	[SerializeField]
	float _maxSpeed = 6;
	[SerializeField]
	float _minRange = 3;
	[SerializeField]
	float _maxRange = 20;

	#region Chase and attack
	[Header(" - Chase and attack ")]

	public float speedMultiply = 1.5f;
	#endregion
	#endregion
	#region Accessors
	#endregion
	#region Attributes

	private float _currentRange;
	private float _currentSpeed;

	private TargetFinder _targetFinder;

	EnemyHealth _health;

	#endregion
	#region Classes
	#endregion
	#region Sub-Properties
	private static WaitForSeconds CHANGE_ACT_TIME = new WaitForSeconds(5);
	#endregion
	#region Functions
	void Start()
	{
		_targetFinder = GetComponent<TargetFinder>();
		_health = GetComponent<EnemyHealth>();

		StartCoroutine(ChangeAct());

		_health.OnHPChanged += Self_OnHPChanged;
		// Logs the object's name when maxReachedDistance is 0, a value at which ReachMaxDistance
		// becomes true as soon as the enemy leaves its start.
		if (maxReachedDistance == 0)
		{
			Debug.Log(gameObject.name);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_health.OnHPChanged -= Self_OnHPChanged;
	}

	void Update()
	{
		if (Time.timeScale == 0)
		{
			return;
		}
		if (isHit)
			return;

		if (_State == EnemyState.ACTIVE)
		{
			if (!_foundPlayer)
			{
				AutoMove();
				_foundPlayer = _targetFinder.FoundTarget();
			}
			else if (_foundPlayer)
			{
				Vector2 targetPos = CharacterManager.Instance.transform.position;

				// Losing the chase clears it and turns around, unless the turn lock is active.
				if (ReachMaxDistance() || CheckObstacleAhead() || !CheckGroundAhead())
				{
					_foundPlayer = false;
					_Direction *= -1;
				}
				else
				{
					if (_foundPlayer)
					{
						// If the player is more than 1.5 units beyond it on the side matching the
						// sign of _Direction, it flips and skips movement this frame. Example:
						// with _Direction 1, enemy x 0 and player x 2, it flips.
						if (_Direction < 0 && targetPos.x < transform.position.x - 1.5f ||
							_Direction > 0 && targetPos.x > transform.position.x + 1.5f)
						{
							_Direction = _Direction * -1;
							return;
						}
					}
					transform.Translate(Vector3.left * _Direction * Time.deltaTime * _currentSpeed);
				}
			}

		}
		else if (_State == EnemyState.INACTIVE)
		{
			if (CheckConditionToActive())
			{
				_State = EnemyState.ACTIVE;
			}
		}
	}

	/// <summary>
	/// Clears the chase through the property so speed and animator speed are restored too.
	/// </summary>
	protected override void OnDisable()
	{
		_foundPlayer = false;
	}

	/// <summary>
	/// While chasing, the boosted speed is kept and no new values are rolled.
	/// </summary>
	IEnumerator ChangeAct()
	{
		while (true)
		{
			if (!_foundPlayer)
			{
				_currentRange = Random.Range(_minRange, _maxRange);
				_currentSpeed = Random.Range(_minSpeed, _maxSpeed);

			}
			yield return CHANGE_ACT_TIME;
		}
	}

	private void AutoMove()
	{
		if (distanceFromStartPoint >= _currentRange || CheckObstacleAhead() || !CheckGroundAhead())
		{
			ChangeDirection();
		}

		transform.Translate(Vector3.left * _Direction * Time.deltaTime * _currentSpeed);
	}

	/// <summary>
	/// The range is re-rolled even when the turn itself is refused by the lock.
	/// </summary>
	private void ChangeDirection()
	{
		_Direction = _Direction * -1;
		_currentRange = Random.Range(_minRange, _maxRange);
	}

	/// <summary>
	/// Any damage starts a chase, even if the finder has not seen the player.
	/// </summary>
	void Self_OnHPChanged(float current, float total, bool isDamaged)
	{
		if (isDamaged)
		{
			_foundPlayer = true;
		}
	}
	#endregion
}
