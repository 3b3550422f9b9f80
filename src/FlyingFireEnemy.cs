/*
 * Flying enemy that waits at its start position scanning for the player, then closes in and fires
 * pooled projectiles. Its coroutine, started on each enable, flies toward the player until within
 * _maxFireRange. It then takes a projectile from EnemyProjectileManager and waits delayEachShot
 * between shots. Hitting its max distance or an obstacle drops the target, and it flies back to
 * startPosition before scanning again.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(TargetFinderBySquare))]
public class FlyingFireEnemy : AirEnemyMain
{
	[Separator("{FlyingFireEnemy properties}")]
	[SerializeField]
	private string _projectileId;

	[SerializeField]
	private Transform flameParticle;

	[SerializeField]
	private Transform _firingPoint;

	[SerializeField]
	private float _speed;

	[SerializeField]
	public float _maxFireRange = 4f;

	private TargetFinder _targetFinder;

	private EnemyAnimState _animState;

	public float delayEachShot = 1f;

	private bool _firstActive = true;

	private WaitForSeconds DELAY_SCANNING = new WaitForSeconds(0.15f);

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
				animator.SetInteger("State", value.GetHashCode());
			}
		}
	}

	private void Start()
	{
		_targetFinder = GetComponent<TargetFinder>();
		_AnimState = EnemyAnimState.IDLE;
	}

	private IEnumerator MyUpdate()
	{
		if (_firstActive)
		{
			yield return new WaitForSeconds(0.5f);
			_firstActive = false;
		}
		while (true)
		{
			if (_State == EnemyState.ACTIVE)
			{
				if (!foundPlayer)
				{
					if (base.transform.position != startPosition)
					{
						_AnimState = EnemyAnimState.MOVE;
						GoBack();
					}
					else
					{
						_AnimState = EnemyAnimState.IDLE;
						foundPlayer = _targetFinder.FoundTarget();
						if (!foundPlayer)
						{
							// While idle, scans run about every 0.15 seconds plus a frame rather
							// than every frame.
							yield return DELAY_SCANNING;
						}
						else
						{
							_AnimState = EnemyAnimState.MOVE;
						}
					}
				}
				else if (!ReachMaxDistance() && !CheckObstacleAhead())
				{
					Vector2 charPos = CharacterManager.Instance.transform.position;
					float distance = Vector2.Distance(base.transform.position, charPos);
					// Example: with the default range of 4, a player 3 units away is fired at,
					// while one 5 units away is approached at _speed.
					if (distance < _maxFireRange)
					{
						if (charPos.x > base.transform.position.x)
						{
							_Direction = -1;
						}
						else
						{
							_Direction = 1;
						}
						WeltaFen.Fish<EProjectileEntity> available = NB_Singleton<EnemyProjectileManager>.Instance.GetAvailableEP(_projectileId);
						// When the pool has no free projectile, nothing is fired and no shot delay
						// is taken, so the next frame tries again.
						if (available != null)
						{
							available.dataObj.projectile.transform.position = _firingPoint.position;
							available.dataObj.projectile.transform.rotation = Quaternion.identity;
							available.dataObj.projectile.SetActive(value: true);
							available.isUsing = true;
							// The flame particle is mirrored on x to match _Direction, which is -1
							// when the player is to the right.
							flameParticle.localScale = new Vector3(_Direction, flameParticle.localScale.y, flameParticle.localScale.z);
							yield return new WaitForSeconds(delayEachShot);
						}
					}
					else
					{
						if (charPos.x > base.transform.position.x)
						{
							_Direction = -1;
						}
						else
						{
							_Direction = 1;
						}
						base.transform.position = Vector3.MoveTowards(base.transform.position, charPos, _speed * Time.deltaTime);
						flameParticle.localScale = new Vector3(_Direction, flameParticle.localScale.y, flameParticle.localScale.z);
					}
				}
				else
				{
					foundPlayer = false;
				}
			}
			else if (_State == EnemyState.INACTIVE && CheckConditionToActive())
			{
				_State = EnemyState.ACTIVE;
			}
			yield return null;
		}
	}

	protected override void Self_OnResetted()
	{
		base.Self_OnResetted();
		foundPlayer = false;
	}

	private void OnEnable()
	{
		// The animator is fetched from enemyBody whenever it is still unassigned at enable time.
		if (animator == null)
		{
			animator = enemyBody.GetComponent<Animator>();
			animator.enabled = true;
		}
		collider2d.enabled = true;
		StartCoroutine(MyUpdate());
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
		// Arrival is detected by the coroutine's equality check against startPosition, which
		// MoveTowards reaches exactly.
		base.transform.position = Vector3.MoveTowards(base.transform.position, startPosition, _speed * Time.deltaTime);
	}
}
