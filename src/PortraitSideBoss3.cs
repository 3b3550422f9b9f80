/*
 * Summoner boss that, once active and aware of the player, repeatedly spawns mobs at the midpoint
 * between itself and the player. It reuses inactive mobs from its own list before creating new
 * ones, up to numberOfMobs. Each hit stops summoning and, while HP remains, runs a teleport that
 * shrinks the boss, moves it to a different child of points, grows it back and restarts summoning.
 * State and level events set _interupt to drop a pending spawn. Death, disabling and replays are
 * passed on to the spawned mobs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PortraitSideBoss3 : EnemyMain
{
	[Header("Main properties")]
	[Separator("{PortraitSideBoss3}")]
	public Transform points;

	public GameObject imageInPortrait;

	public AudioClip activeSFX;

	[Header("Summoning abilities")]
	public GameObject[] mobs;

	public LayerMask notAllowToSpawnOnLayer;

	public GameObject summonEffect;

	public float summoningDelay = 1f;

	public float numberOfMobs = 6f;

	private TargetFinder _targetFinder;

	private EnemyHealth _enemyHealth;

	private bool _isFirstActive = true;

	private bool _isFirstSpawn = true;

	/// <summary>
	/// Set by state, character and level events and cleared at the top of each summon loop pass; a
	/// spawn that finds it set is skipped.
	/// </summary>
	private bool _interupt;

	private Vector3 _nextPoint;

	private Coroutine _summonCoroutine;

	private Coroutine _teleportCoroutine;

	private List<Transform> _listPoint = new List<Transform>();

	private List<GameObject> _listMobs = new List<GameObject>();

	public static event Action<Transform> OnSideBoss3Died = delegate
	{
	};

	private void Start()
	{
		imageInPortrait.SetActive(value: true);
		_targetFinder = GetComponent<TargetFinder>();
		_enemyHealth = GetComponent<EnemyHealth>();
		GetListPoint();
		_enemyHealth.OnHPChanged += Self_OnHPChanged;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_enemyHealth.OnHPChanged -= Self_OnHPChanged;
	}

	private void OnEnable()
	{
		_summonCoroutine = StartCoroutine(FindTargetAndSummonMob());
		DisableAllMobs();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		LeanTween.cancel(base.gameObject);
		DisableAllMobs();
	}

	private void OnDrawGizmos()
	{
		for (int i = 0; i < points.childCount; i++)
		{
			Gizmos.DrawCube(points.GetChild(i).position, new Vector2(0.5f, 0.5f));
		}
	}

	private IEnumerator FindTargetAndSummonMob()
	{
		if (_isFirstActive)
		{
			_isFirstActive = false;
			yield return new WaitForSeconds(0.25f);
		}
		while (true)
		{
			_interupt = false;
			if (_State == EnemyState.INACTIVE)
			{
				if (CheckConditionToActive())
				{
					_State = EnemyState.ACTIVE;
				}
			}
			else if (_State == EnemyState.ACTIVE)
			{
				// Polls once per frame until the player is seen; it does not watch the state, and
				// a hit stops the whole coroutine instead.
				while (!foundPlayer)
				{
					foundPlayer = _targetFinder.FoundTarget();
					yield return null;
				}
				if (foundPlayer)
				{
					GameObject mob = GetAvailableMobs();
					Vector3 charPos = CharacterManager.Instance.transform.position;
					if (mob != null)
					{
						charPos = CharacterManager.Instance.transform.position;
						Vector3 startPoint = base.transform.position;
						// The spawn point is the midpoint. Example: boss at (0,0,0) and player at
						// (4,2,0) give (2,1,0), which must have no notAllowToSpawnOnLayer collider
						// within a 0.5 radius.
						Vector3 lastPoint = new Vector3((startPoint.x + charPos.x) / 2f, (startPoint.y + charPos.y) / 2f, (startPoint.z + charPos.z) / 2f);
						bool hit = Physics2D.OverlapCircle(lastPoint, 0.5f, notAllowToSpawnOnLayer);
						if (!hit)
						{
							if (_interupt)
							{
								continue;
							}
							NB_Singleton<SFXManager>.Instance.PlaySpawnMobSFX();
							summonEffect.SetActive(value: true);
							summonEffect.GetComponent<Animator>().Rebind();
							summonEffect.transform.position = lastPoint;
							AnimatorStateInfo info = summonEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
							// Waits nine tenths of the effect's current clip: a 1 second clip
							// gives 0.9 seconds before the mob appears.
							yield return new WaitForSeconds(info.length - info.length / 10f);
							summonEffect.SetActive(value: false);
							// A reused mob is repositioned through BeRespawned; only the first
							// respawn after start or after a second-half replay passes true.
							mob.GetComponent<EnemyMain>().BeRespawned(lastPoint, _isFirstSpawn);
							mob.SetActive(value: true);
							_isFirstSpawn = false;
						}
						// The delay applies even when the spot was blocked, so a blocked midpoint
						// is retried after summoningDelay.
						yield return new WaitForSeconds(summoningDelay);
					}
					else if (_listMobs.Count < numberOfMobs)
					{
						charPos = CharacterManager.Instance.transform.position;
						Vector3 startPoint = base.transform.position;
						Vector3 lastPoint = new Vector3((startPoint.x + charPos.x) / 2f, (startPoint.y + charPos.y) / 2f, (startPoint.z + charPos.z) / 2f);
						bool hit = Physics2D.OverlapCircle(lastPoint, 0.5f, notAllowToSpawnOnLayer);
						if (!hit)
						{
							if (_interupt)
							{
								continue;
							}
							NB_Singleton<SFXManager>.Instance.PlaySpawnMobSFX();
							summonEffect.SetActive(value: true);
							summonEffect.GetComponent<Animator>().Rebind();
							summonEffect.transform.position = lastPoint;
							AnimatorStateInfo info = summonEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
							yield return new WaitForSeconds(info.length - info.length / 10f);
							summonEffect.SetActive(value: false);
							// Shuffle is called on the prefab array and mobs[0] is then used, so
							// the chosen prefab depends on the array's resulting order.
							new System.Random().Shuffle(mobs);
							mob = UnityEngine.Object.Instantiate(mobs[0], lastPoint, Quaternion.identity);
							mob.GetComponent<EnemyMain>().InitializeMob();
							_listMobs.Add(mob);
						}
						yield return new WaitForSeconds(summoningDelay);
					}
				}
			}
			yield return null;
		}
	}

	private IEnumerator IETeleportRandomly()
	{
		LeanTween.cancel(base.gameObject);
		// The boss stays invincible for the whole teleport, so hits during the shrink and grow are
		// ignored wherever isInvincible is checked.
		_enemyHealth.isInvincible = true;
		bool goNextPoint = false;
		new System.Random().Shuffle(_listPoint);
		// Reshuffles once per frame until the first point differs from the current one, so the
		// points must hold at least two distinct positions for this to finish.
		while (_listPoint[0].localPosition == _nextPoint)
		{
			new System.Random().Shuffle(_listPoint);
			yield return null;
		}
		_nextPoint = _listPoint[0].localPosition;
		// Each tween's completion callback sets goNextPoint, which the WaitUntil polls; the
		// position jumps while the boss is scaled to zero.
		LeanTween.scale(base.gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInBounce).setOnComplete((Action)delegate
		{
			goNextPoint = true;
			base.transform.localPosition = _nextPoint;
		});
		yield return new WaitUntil(() => goNextPoint == true);
		goNextPoint = false;
		LeanTween.scale(base.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeInBounce).setOnComplete((Action)delegate
		{
			goNextPoint = true;
			base.transform.localPosition = _nextPoint;
			base.transform.rotation = Quaternion.identity;
		});
		yield return new WaitUntil(() => goNextPoint == true);
		_summonCoroutine = StartCoroutine(FindTargetAndSummonMob());
		_enemyHealth.isInvincible = false;
	}

	private void Self_OnHPChanged(float current, float total, bool isDamaged)
	{
		if (!isDamaged)
		{
			return;
		}
		if (_State == EnemyState.INACTIVE)
		{
			_State = EnemyState.ACTIVE;
		}
		foundPlayer = true;
		// Any running teleport and the summon loop are stopped first, so a new hit restarts the
		// sequence instead of stacking coroutines.
		if (_teleportCoroutine != null)
		{
			StopCoroutine(_teleportCoroutine);
		}
		StopCoroutine(_summonCoroutine);
		summonEffect.SetActive(value: false);
		if (current > 0f)
		{
			_teleportCoroutine = StartCoroutine(IETeleportRandomly());
		}
	}

	protected override IEnumerator IEDying(bool doNotDisable = false)
	{
		LeanTween.cancel(base.gameObject);
		if (_teleportCoroutine != null)
		{
			StopCoroutine(_teleportCoroutine);
		}
		base.transform.localScale = Vector2.one;
		// The base routine runs with doNotDisable true, so the died event can be raised before
		// this object is deactivated, and only if the state is DEAD afterwards.
		yield return base.IEDying(doNotDisable: true);
		if (_State == EnemyState.DEAD)
		{
			PortraitSideBoss3.OnSideBoss3Died(base.transform.parent);
		}
		base.gameObject.SetActive(value: false);
	}

	private void GetListPoint()
	{
		for (int i = 0; i < points.childCount; i++)
		{
			_listPoint.Add(points.GetChild(i));
		}
	}

	/// <summary>
	/// Returns the first created mob that is inactive, or null when every mob is active or none
	/// exist yet.
	/// </summary>
	private GameObject GetAvailableMobs()
	{
		for (int i = 0; i < _listMobs.Count; i++)
		{
			if (!_listMobs[i].activeSelf)
			{
				return _listMobs[i];
			}
		}
		return null;
	}

	private void KillAllMobs()
	{
		for (int i = 0; i < _listMobs.Count; i++)
		{
			if (_listMobs[i].activeSelf)
			{
				_listMobs[i].GetComponent<EnemyMain>().SpawnerIsDead();
			}
		}
	}

	private void DisableAllMobs()
	{
		for (int i = 0; i < _listMobs.Count; i++)
		{
			_listMobs[i].GetComponent<EnemyMain>().SpawnerIsInactive();
		}
		summonEffect.SetActive(value: false);
	}

	private void ResetAllMobs()
	{
		for (int i = 0; i < _listMobs.Count; i++)
		{
			_listMobs[i].GetComponent<EnemyMain>().SpawnerIsResetted();
		}
		summonEffect.SetActive(value: false);
	}

	protected override void Self_OnResetted()
	{
		base.Self_OnResetted();
		base.transform.localScale = Vector3.one;
	}

	protected override void Self_OnStateChanged(EnemyState state)
	{
		base.Self_OnStateChanged(state);
		switch (state)
		{
		case EnemyState.ACTIVE:
			NB_Singleton<SFXManager>.Instance.PlayEnemySFX(activeSFX);
			break;
		case EnemyState.INACTIVE:
			// Entering INACTIVE or DEAD flags the interrupt; DEAD also tells every still-active
			// mob that its spawner died.
			_interupt = true;
			break;
		case EnemyState.DEAD:
			_interupt = true;
			KillAllMobs();
			break;
		}
	}

	protected override void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
	{
		base.EVENT_OnCharacterStateChanged(sender, e);
		if (e.characterState == CharacterState.DEAD)
		{
			_interupt = true;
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
		case LevelState.ND_HALF_REPLAYING:
			// A second-half replay makes the next reused mob spawn count as a first spawn again,
			// and resets all mobs.
			_isFirstSpawn = true;
			_interupt = true;
			ResetAllMobs();
			break;
		case LevelState.COMPLETED:
			_interupt = true;
			break;
		}
	}
}
