/*
 * Runs a flying enemy that patrols around its start point and, after its TargetFinder spots the
 * player, approaches and summons mobs at the midpoint between itself and the player. All behaviour
 * runs in the MyUpdate coroutine, one step per frame, restarted on every enable. Mobs are kept in
 * _listMob: an inactive one is reused first, otherwise a new one is created while fewer than
 * numberOfMob exist. State, player-death and level events set _interupt, which makes the loop
 * abandon a spawn in progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnerEnemy : AirEnemyMain
{
	#region Systems
	#endregion
	#region Components
	#endregion
	#region Properties
	[Header(" - Attributes")]
	[SerializeField]
	[Separator("{SpawnerEnemy properties}")]
	public float _moveRange;

	[SerializeField]
	public float _normalSpeed;

	[SerializeField]
	public float _spawnDelay;

	[SerializeField]
	public float _maxFireRange = 4;

	[Header(" - Summon Abilities")]
	public GameObject mob;
	public int numberOfMob;
	public GameObject spawnEffect;
	public LayerMask notSpawnPositionLayer;
	#endregion
	#region Accessors
	/// <summary>
	/// Writes the animator's "State" integer only when the value actually changes.
	/// </summary>
	EnemyAnimState _AnimState
	{
		get { return _animState; }
		set
		{
			if (_animState != value)
			{
				_animState = value;
				_animator.SetInteger("State", (int)value);
			}
		}
	}
	#endregion
	#region Attributes
	TargetFinder _targetFinder;

	List<GameObject> _listMob = new List<GameObject>();
	/// <summary>
	/// Cleared at the top of each loop pass and checked before and after the spawn-effect wait, so
	/// an event that arrives during the wait cancels that spawn.
	/// </summary>
	bool _interupt = false;

	/// <summary>
	/// Passed to BeRespawned and set true again on the second replay phase.
	/// </summary>
	bool _isFirstSpawn = true;
	#endregion

	#region Classes
	Animator _animator;
	EnemyAnimState _animState;
	#endregion

	#region Sub-Properties
	/// <summary>
	/// Only the first start of MyUpdate waits 0.5 s before acting.
	/// </summary>
	bool _fistActive = true;
	WaitForSeconds DELAY_IDLE = new WaitForSeconds(.5f);
	#endregion

	#region Functions

	void Start()
	{
		_AnimState = EnemyAnimState.MOVE;
		_targetFinder = GetComponent<TargetFinder>();
	}

	/// <summary>
	/// Disabling the object stops its coroutines, so MyUpdate is started again here; mobs that are
	/// not dead are hidden.
	/// </summary>
	void OnEnable()
	{
		if (_animator == null)
		{
			_animator = enemyBody.GetComponent<Animator>();
			_animator.enabled = true;
		}
		StartCoroutine(MyUpdate());
		DisableAllMobs();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		DisableAllMobs();
	}

	IEnumerator MyUpdate()
	{
		if (_fistActive)
		{
			yield return new WaitForSeconds(.5f);
			_fistActive = false;
		}
		while (true)
		{
			_interupt = false;

			if (Time.timeScale != 0)
			{
				if (_State == EnemyState.ACTIVE)
				{
					if (!foundPlayer)
					{
						if (!isHit)
						{

							// On patrol, reaching _moveRange or an obstacle makes it idle for 0.5
							// s and then reverse direction, which can be refused during the turn
							// lock.
							if (distanceFromStartPoint >= _moveRange || CheckObstacleAhead())
							{
								_AnimState = EnemyAnimState.IDLE;
								yield return DELAY_IDLE;

								_AnimState = EnemyAnimState.MOVE;
								_Direction = _Direction * -1;
							}
							transform.Translate(Vector3.left * _Direction * Time.deltaTime * _normalSpeed);

							foundPlayer = _targetFinder.FoundTarget();
						}
					}
					else
					{
						// Giving up the chase walks it back to startPosition frame by frame,
						// facing it. The inner loop ends because MoveTowards lands exactly on the
						// target.
						if (ReachMaxDistance() || CheckObstacleAhead())
						{
							foundPlayer = false;

							while (transform.position != startPosition)
							{
								if (startPosition.x > transform.position.x)
								{
									_Direction = -1;
								}
								else
								{
									_Direction = 1;
								}
								transform.position = Vector3.MoveTowards(transform.position, startPosition, _normalSpeed * Time.deltaTime);

								yield return null;
							}
						}
						else
						{
							Vector3 targetPos = CharacterManager.Instance.transform.position;
							float distance = Vector2.Distance(transform.position, targetPos);

							// Within _maxFireRange it faces the player, then either reuses an
							// inactive mob or creates a new one below.
							if (distance < _maxFireRange)
							{
								GameObject mob = GetAvaliableMob();
																if (targetPos.x > transform.position.x)
								{
									_Direction = -1;
								}
								else
								{
									_Direction = 1;
								}


								if (mob != null)
								{
									targetPos = CharacterManager.Instance.transform.position;
									Vector3 startPoint = transform.position;
									// Midpoint example: with the spawner at (0,0,0) and the player
									// at (4,2,0), the mob appears at (2,1,0). A Linecast hit on
									// notSpawnPositionLayer skips the spawn but still waits
									// _spawnDelay.
									Vector3 lastPoint = new Vector3((startPoint.x + targetPos.x) / 2, (startPoint.y + targetPos.y) / 2, (startPoint.z + targetPos.z) / 2);
									RaycastHit2D hit = Physics2D.Linecast(transform.position, lastPoint, notSpawnPositionLayer);
									if (hit.collider == null)
									{
										if (_interupt)
										{
											// continue goes straight to the next pass, skipping
											// the _spawnDelay wait; _interupt is cleared there.
											continue;
										}
										SFXManager.Instance.PlaySpawnMobSFX();
										spawnEffect.SetActive(true);
										spawnEffect.GetComponent<Animator>().Rebind();
										spawnEffect.transform.position = lastPoint;
										AnimatorStateInfo info = spawnEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
										// Waits 90% of the effect clip: a 1 s clip gives 0.9 s.
										yield return new WaitForSeconds(info.length - info.length / 10);

										spawnEffect.SetActive(false);
										if (_interupt)
										{
											continue;
										}
										mob.GetComponent<EnemyMain>().BeRespawned(lastPoint, _isFirstSpawn);
										mob.SetActive(true);
										_isFirstSpawn = false;
									}
									yield return new WaitForSeconds(_spawnDelay);
								}
								else
								{

									// When the list is full and every mob is active, nothing
									// spawns and there is no delay, so this branch repeats every
									// frame.
									if (_listMob.Count < numberOfMob)
									{
										targetPos = CharacterManager.Instance.transform.position;
										Vector3 startPoint = transform.position;
										Vector3 lastPoint = new Vector3((startPoint.x + targetPos.x) / 2, (startPoint.y + targetPos.y) / 2, (startPoint.z + targetPos.z) / 2);
										RaycastHit2D hit = Physics2D.Linecast(transform.position, lastPoint, notSpawnPositionLayer);
										if (hit.collider == null)
										{
											if (_interupt)
											{
												continue;
											}
											SFXManager.Instance.PlaySpawnMobSFX();
											spawnEffect.SetActive(true);
											spawnEffect.GetComponent<Animator>().Rebind();
											spawnEffect.transform.position = lastPoint;

											AnimatorStateInfo info = spawnEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
											yield return new WaitForSeconds(info.length - info.length / 10);
											spawnEffect.SetActive(false);
											if (_interupt)
											{
												continue;
											}

											mob = Instantiate(this.mob, lastPoint, Quaternion.identity);
											mob.GetComponent<EnemyMain>().InitializeMob();
											_listMob.Add(mob);
										}
										yield return new WaitForSeconds(_spawnDelay);
									}
								}


							}
							else
							{
								// Beyond fire range it moves straight toward the player.
								if (targetPos.x > transform.position.x)
								{
									_Direction = -1;
								}
								else
								{
									_Direction = 1;
								}
								transform.position = Vector3.MoveTowards(transform.position, targetPos, _normalSpeed * Time.deltaTime);
							}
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


			yield return null;
		}
	}

	/// <summary>
	/// Returns the first inactive mob in list order, or null.
	/// </summary>
	GameObject GetAvaliableMob()
	{
		for (int i = 0; i < _listMob.Count; i++)
		{
			if (!_listMob[i].activeSelf)
			{
				return _listMob[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Only active mobs are killed; inactive ones are left as they are.
	/// </summary>
	void KillAllMobs()
	{
		for (int i = 0; i < _listMob.Count; i++)
		{
			if (_listMob[i].activeSelf)
			{
				_listMob[i].GetComponent<EnemyMain>().SpawnerIsDead();
			}
		}
	}

	void DisableAllMobs()
	{
		for (int i = 0; i < _listMob.Count; i++)
		{
			_listMob[i].GetComponent<EnemyMain>().SpawnerIsInactive();
		}
		spawnEffect.SetActive(false);
	}

	void ResetAllMobs()
	{
		for (int i = 0; i < _listMob.Count; i++)
		{
			_listMob[i].GetComponent<EnemyMain>().SpawnerIsResetted();
		}
		spawnEffect.SetActive(false);
	}

	/// <summary>
	/// INACTIVE and DEAD cancel any pending spawn; death also kills every active mob.
	/// </summary>
	protected override void Self_OnStateChanged(EnemyState state)
	{
		base.Self_OnStateChanged(state);

		switch (state)
		{
			case EnemyState.INACTIVE:
				_interupt = true;
				break;
			case EnemyState.DEAD:
				_interupt = true;
				KillAllMobs();
				break;
			default:
				break;
		}

	}

	protected override void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
	{
		base.EVENT_OnCharacterStateChanged(sender, e);
		switch (e.characterState)
		{
			case CharacterState.DEAD:
				_interupt = true;
				break;
			default:
				break;
		}
	}

	protected override void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
	{
		base.EVENT_OnLevelStateChanged(sender, e);
		switch (e.levelState)
		{
			case LevelState.ST_HALF_REPLAYING:
				_interupt = true;
				break;
			// The second replay phase restores the first-spawn flag and hides every living mob.
			case LevelState.ND_HALF_REPLAYING:
				_isFirstSpawn = true;
				_interupt = true;
				ResetAllMobs();
				break;
			case LevelState.COMPLETED:
				_interupt = true;
				break;
			default:
				break;
		}
	}
	#endregion
}
