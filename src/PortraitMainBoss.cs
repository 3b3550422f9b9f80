/*
 * Runs a multi-phase summoner boss whose health is split into levels, each with its own mob pool,
 * pool size, spawn delay and travel speed. A looping coroutine waits for activation and a found
 * target, then summons mobs halfway between the boss and the character, reusing inactive pooled
 * mobs before creating new ones. Damage stops that loop and sends the boss along a random waypoint
 * path. Once damage crosses the current level's share of health, live mobs are killed, the level
 * index advances, and a longer path ending in a charge at the character plays before summoning
 * resumes. Enable, disable, reset and replay events keep the pools, flags and tweens in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PortraitMainBoss : EnemyMain
{
    [Separator("{PortraitMainBoss}")]
    [Header("Moving Paths")]
    public Transform[] paths;
    /// <summary>
    /// Waypoints of the path picked by the last shuffle, rebuilt by GetPointOfPath before every
    /// traversal.
    /// </summary>
    private List<Transform> _listPointOfPath;

    [Header("[Summon Abilities]")]
    public LevelOfBoss[] levels;

    public LayerMask notAllowToSpawnOnLayer;
    public GameObject summonEffect;

    public AudioClip activeSFX;

    #region Events

    public static event Action<Transform> OnMainBossDied = a => { };

    #endregion Events

    #region Privates

    /// <summary>
    /// Cleared in Start so that the OnEnable call Unity makes before Start does not start a second
    /// summon loop.
    /// </summary>
    private bool _isFirstActive = true;
    private bool _isFirstSpawn = true;
    private int _currentPathIndex;
    private int _currentLevelIndex;
    /// <summary>
    /// Set by state and replay events so a summon already under way skips its spawn; the summon
    /// loop clears it at the top of each pass.
    /// </summary>
    private bool _interupt;
    private TargetFinder _targetFinder;
    private EnemyHealthAdvance _health;
    private Coroutine _summonCoroutine;
    private Coroutine _transformCoroutine;
    private Coroutine _moveRandomlyCoroutine;
    /// <summary>
    /// Running sum of level health shares up to and including the current level; damage that takes
    /// current health to total minus this value or lower ends the level.
    /// </summary>
    private float _hpUpToCurrentLevel;
    /// <summary>
    /// Per-level health shares, kept so a reset can hand the same values back to the health
    /// component.
    /// </summary>
    private float[] _arrayHP;

    #endregion Privates

    #region Singleton

    /// <summary>
    /// Assigned in Start, so it stays unset until the boss's first frame.
    /// </summary>
    public static PortraitMainBoss instance;

    #endregion Singleton

    #region Callback Methods

    private void Start()
    {
        instance = this;
        _isFirstActive = false;
        _currentLevelIndex = 0;
        _targetFinder = GetComponent<TargetFinder>();
        _health = GetComponent<EnemyHealthAdvance>();
        _arrayHP = new float[levels.Length];
        for (int i = 0; i < levels.Length; i++)
        {
            _arrayHP[i] = levels[i].healthPoint;
        }
        // The health component receives every level's share, while the first threshold is only
        // level 0's share.
        _health.SetHealthPoint(_arrayHP);
        _health.OnHPChanged += Self_OnHPChanged;
        _hpUpToCurrentLevel = levels[_currentLevelIndex].healthPoint;
        _summonCoroutine = StartCoroutine(SearchingAndSummonMobs());
    }

    private void OnEnable()
    {
        if (_isFirstActive) return;
        _summonCoroutine = StartCoroutine(SearchingAndSummonMobs());
        // After the loop restarts, every pooled mob is told its spawner is inactive and the summon
        // effect is hidden.
        DisableAllMobs();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Cancels path tweens so no onComplete callback fires while the boss is disabled.
        LeanTween.cancel(gameObject);
        DisableAllMobs();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _health.OnHPChanged -= Self_OnHPChanged;
    }

    #endregion Callback Methods

    #region Methods

    private IEnumerator SearchingAndSummonMobs()
    {
        yield return new WaitForSeconds(0.25f);
        while (true)
        {
            _interupt = false;
            // While INACTIVE a pass only checks activation; spawning starts on a later pass.
            if (_State == EnemyState.INACTIVE)
            {
                if (CheckConditionToActive())
                {
                    _State = EnemyState.ACTIVE;
                }
            }
            else if (_State == EnemyState.ACTIVE)
            {
                // Waits one frame at a time until the finder reports a target; damage can also set
                // foundPlayer.
                while (!foundPlayer)
                {
                    foundPlayer = _targetFinder.FoundTarget();
                    yield return null;
                }

                // Makes one spawn attempt per entry in levels, so three levels give three attempts
                // per pass, all using the current level's pool and delay.
                for (int i = 0; i < levels.Length; i++)
                {
                    Vector3 charPos = CharacterManager.Instance.transform.position;
                    // An inactive pooled mob is preferred; new mobs are only created while the
                    // pool is under numberOfMob.
                    GameObject mob = GetAvaliableMob();
                    if (mob != null)
                    {
                        charPos = CharacterManager.Instance.transform.position;
                        Vector3 startPoint = transform.position;
                        // The spawn point is the midpoint of boss and character: a boss at (0,0,0)
                        // and a character at (4,2,0) give (2,1,0).
                        Vector3 lastPoint = new Vector3((startPoint.x + charPos.x) / 2, (startPoint.y + charPos.y) / 2, (startPoint.z + charPos.z) / 2);
                        // If a radius-0.5 circle at that point touches a blocked layer, the
                        // attempt spawns nothing, but the spawn delay still runs.
                        bool hit = Physics2D.OverlapCircle(lastPoint, 0.5f, notAllowToSpawnOnLayer);

                        if (!hit)
                        {
                            // Continuing here skips both the spawn and the spawn delay for this
                            // attempt.
                            if (_interupt)
                                continue;
                            NB_Singleton<SFXManager>.Instance.PlaySpawnMobSFX();
                            summonEffect.SetActive(true);
                            // Rebind resets the effect's animator so its clip plays from the
                            // start.
                            summonEffect.GetComponent<Animator>().Rebind();
                            summonEffect.transform.position = lastPoint;

                            AnimatorStateInfo info = summonEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
                            // Waits 90% of the current clip length, e.g. 0.9 seconds for a
                            // 1-second clip, so the mob appears just before the effect ends.
                            yield return new WaitForSeconds(info.length - info.length / 10);

                            summonEffect.SetActive(false);
                            mob.SetActive(true);
                            // Only the first respawn after start, or after a second-half replay,
                            // passes true.
                            mob.GetComponent<EnemyMain>().BeRespawned(lastPoint, _isFirstSpawn);
                            _isFirstSpawn = false;
                        }

                        yield return new WaitForSeconds(levels[_currentLevelIndex].spawnDelay);
                    }
                    else if (levels[_currentLevelIndex].listMob.Count < levels[_currentLevelIndex].numberOfMob)
                    {
                        charPos = CharacterManager.Instance.transform.position;
                        Vector3 startPoint = transform.position;
                        Vector3 lastPoint = new Vector3((startPoint.x + charPos.x) / 2, (startPoint.y + charPos.y) / 2, (startPoint.z + charPos.z) / 2);
                        bool hit = Physics2D.OverlapCircle(lastPoint, 0.5f, notAllowToSpawnOnLayer);

                        if (!hit)
                        {
                            if (_interupt)
                                continue;
                            NB_Singleton<SFXManager>.Instance.PlaySpawnMobSFX();
                            summonEffect.SetActive(true);
                            summonEffect.GetComponent<Animator>().Rebind();
                            summonEffect.transform.position = lastPoint;

                            AnimatorStateInfo info = summonEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
                            yield return new WaitForSeconds(info.length - info.length / 10);

                            summonEffect.SetActive(false);
                            // New mobs are initialised, given a 0.5 explosion time, stripped of
                            // any EnemyDeadEffect and added to the current level's pool for later
                            // reuse.
                            mob = Instantiate(levels[_currentLevelIndex].mob, lastPoint, Quaternion.identity);
                            mob.GetComponent<EnemyMain>().InitializeMob();
                            mob.GetComponent<EnemyMain>().explosionTime = 0.5f;
                            if (mob.GetComponent<EnemyDeadEffect>() != null)
                                Destroy(mob.GetComponent<EnemyDeadEffect>());
                            levels[_currentLevelIndex].listMob.Add(mob);
                        }

                        yield return new WaitForSeconds(levels[_currentLevelIndex].spawnDelay);
                    }
                }
            }

            // Yields once per pass so the INACTIVE branch does not spin within a single frame.
            yield return null;
        }
    }

    /// <summary>
    /// Cancels tweens, picks a random path, visits each waypoint, charges the character, returns to
    /// the path's first waypoint, then restarts summoning. Each leg spins 720 degrees and lasts
    /// distance divided by the current level's speed, e.g. 10 units at speed 5 take 2 seconds.
    /// </summary>
    private IEnumerator LevelUpCoroutine()
    {
        LeanTween.cancel(gameObject);
        // Shuffling in place and taking element 0 picks a random path; the reordered array carries
        // over to later calls.
        RandomExtension.Shuffle(new System.Random(), paths);
        GetPointOfPath(paths[0]);
        bool goNextPoint;
        float distance;
        for (int i = 0; i < _listPointOfPath.Count; i++)
        {
            gameObject.transform.rotation = Quaternion.identity;
            goNextPoint = false;
            distance = Vector2.Distance(transform.localPosition, _listPointOfPath[i].localPosition);
            LeanTween.rotateZ(gameObject, 720, distance / levels[_currentLevelIndex].speed);
            // goNextPoint is captured by the closure, and the tween's completion is what releases
            // the WaitUntil.
            LeanTween.move(gameObject, _listPointOfPath[i].transform, distance / levels[_currentLevelIndex].speed).setOnComplete(() =>
            {
                goNextPoint = true;
            });
            yield return new WaitUntil(() => goNextPoint == true);
        }
        gameObject.transform.rotation = Quaternion.identity;
        goNextPoint = false;
        // The character's world position is converted into the parent's local space because this
        // leg uses moveLocal.
        Vector2 charPos = transform.parent.InverseTransformPoint(CharacterManager.Instance.transform.position);
        distance = Vector2.Distance(transform.localPosition, charPos);
        LeanTween.rotateZ(gameObject, 720, distance / levels[_currentLevelIndex].speed);
        LeanTween.moveLocal(gameObject, charPos, distance / levels[_currentLevelIndex].speed).setOnComplete(() =>
        {
            goNextPoint = true;
        });
        yield return new WaitUntil(() => goNextPoint == true);
        gameObject.transform.rotation = Quaternion.identity;
        goNextPoint = false;
        distance = Vector2.Distance(transform.localPosition, _listPointOfPath[0].localPosition);
        LeanTween.rotateZ(gameObject, 720, distance / levels[_currentLevelIndex].speed);
        LeanTween.moveLocal(gameObject, _listPointOfPath[0].transform.localPosition, distance / levels[_currentLevelIndex].speed).setOnComplete(() =>
        {
            goNextPoint = true;
        });
        yield return new WaitUntil(() => goNextPoint == true);
        StopCoroutine(_summonCoroutine);
        // Summoning restarts from its initial 0.25-second wait once the boss is back on the path.
        _summonCoroutine = StartCoroutine(SearchingAndSummonMobs());
    }

    /// <summary>
    /// Walks every waypoint of a random path, restarting the summon loop after each arrival, so
    /// summoning runs alongside the remaining legs.
    /// </summary>
    private IEnumerator MoveToNewPostion()
    {
        LeanTween.cancel(gameObject);
        RandomExtension.Shuffle(new System.Random(), paths);
        GetPointOfPath(paths[0]);
        int i = 0;
        while (i < _listPointOfPath.Count)
        {
            gameObject.transform.rotation = Quaternion.identity;
            bool goNextPoint = false;
            float distance = Vector2.Distance(transform.localPosition, _listPointOfPath[i].localPosition);
            LeanTween.rotateZ(gameObject, 720, distance / levels[_currentLevelIndex].speed);
            LeanTween.move(gameObject, _listPointOfPath[i].transform, distance / levels[_currentLevelIndex].speed).setOnComplete(() =>
            {
                goNextPoint = true;
            });
            yield return new WaitUntil(() => goNextPoint == true);
            StopCoroutine(_summonCoroutine);
            summonEffect.SetActive(false);
            _summonCoroutine = StartCoroutine(SearchingAndSummonMobs());
            i++;
        }
    }

    /// <summary>
    /// Draws each path as lines between consecutive child waypoints; paths that are null or have
    /// fewer than two children are skipped.
    /// </summary>
    private void OnDrawGizmos()
    {
        for (int j = 0; j < paths.Length; j++)
        {
            if (paths[j] != null && paths[j].childCount > 1)
            {
                for (int i = 0; i < paths[j].childCount - 1; i++)
                {
                    Gizmos.DrawLine(paths[j].GetChild(i).position, paths[j].GetChild(i + 1).position);
                }
            }
        }
    }

    #endregion Methods

    #region Event Handlers

    private void Self_OnHPChanged(float current, float total, bool isDamaged)
    {
        if (isDamaged)
        {
            if (_State == EnemyState.INACTIVE) _State = EnemyState.ACTIVE;
            foundPlayer = true;
            StopCoroutine(_summonCoroutine);
            summonEffect.SetActive(false);
            if (_moveRandomlyCoroutine != null) StopCoroutine(_moveRandomlyCoroutine);
            // For example, shares of 100 and 200 with a total of 300 give a threshold of 200: at
            // 250 the boss only relocates, and at 200 or below the level ends.
            if (current > total - _hpUpToCurrentLevel)
            {
                _moveRandomlyCoroutine = StartCoroutine(MoveToNewPostion());
            }
            else
            {
                LeanTween.cancel(gameObject);
                KillAllMobs();
                // On the last level nothing advances; in the example, level 1's threshold becomes
                // 300, so relocation continues while current is above 0.
                if (_currentLevelIndex < levels.Length - 1)
                {
                    _currentLevelIndex++;
                    _hpUpToCurrentLevel += levels[_currentLevelIndex].healthPoint;
                    // Any earlier level-up coroutine is stopped before the new one starts.
                    if (_transformCoroutine != null) StopCoroutine(_transformCoroutine);
                    _transformCoroutine = StartCoroutine(LevelUpCoroutine());
                }
            }
        }
    }

    /// <summary>
    /// Cancels path tweens, runs the base dying sequence with true, then raises OnMainBossDied and
    /// EVENT.EventBossDied before disabling the object.
    /// </summary>
    protected override IEnumerator IEDying(bool doNotDiable = false)
    {
        LeanTween.cancel(gameObject);
        yield return base.IEDying(true);

        OnMainBossDied.Invoke(gameObject.transform);
        EVENT.EventBossDied();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores level 0, hands the stored health shares back and resets the threshold to level 0's
    /// share.
    /// </summary>
    protected override void Self_OnResetted()
    {
        base.Self_OnResetted();
        _currentLevelIndex = 0;
        _health.SetHealthPoint(_arrayHP);
        _hpUpToCurrentLevel = levels[_currentLevelIndex].healthPoint;
    }

    /// <summary>
    /// ACTIVE plays the activation sound; INACTIVE and DEAD raise _interupt so a summon under way
    /// does not spawn.
    /// </summary>
    protected override void Self_OnStateChanged(EnemyState state)
    {
        base.Self_OnStateChanged(state);

        switch (state)
        {
            case EnemyState.ACTIVE:
                NB_Singleton<SFXManager>.Instance.PlayEnemySFX(activeSFX);
                break;
            case EnemyState.INACTIVE:
                _interupt = true;
                break;
            case EnemyState.DEAD:
                _interupt = true;
                break;
        }
    }

    protected override void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        base.EVENT_OnLevelStateChanged(sender, e);

        switch (e.levelState)
        {
            // Both replay states interrupt pending summons; the second-half replay also rearms the
            // first-spawn flag and resets every pooled mob.
            case LevelState.ST_HALF_REPLAYING:
                _interupt = true;
                break;

            case LevelState.ND_HALF_REPLAYING:
                _isFirstSpawn = true;
                _interupt = true;
                ResetAllMobs();
                break;

            case LevelState.COMPLETED:
                // The achievement is only unlocked when the game services singleton exists.
                if (NB_Singleton<GameServices>.Instance != null)
                {
                    NB_Singleton<GameServices>.Instance.UnlockAchievedment("BREAKTHROUGH_BOURGH_CASTLE");
                }
                break;
        }
    }

    #endregion Event Handlers

    #region Extensions

    /// <summary>
    /// Collects the path's children in hierarchy order, which is the order the boss visits them.
    /// </summary>
    private void GetPointOfPath(Transform path)
    {
        _listPointOfPath = new List<Transform>();
        for (int i = 0; i < path.childCount; i++)
        {
            _listPointOfPath.Add(path.GetChild(i));
        }
    }

    /// <summary>
    /// Returns the first inactive mob in the current level's pool, or null when the pool is empty
    /// or every mob is active.
    /// </summary>
    private GameObject GetAvaliableMob()
    {
        for (int i = 0; i < levels[_currentLevelIndex].listMob.Count; i++)
        {
            if (!levels[_currentLevelIndex].listMob[i].activeSelf)
            {
                return levels[_currentLevelIndex].listMob[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Across every level's pool, active mobs are told their spawner died, and inactive ones are
    /// left alone.
    /// </summary>
    private void KillAllMobs()
    {
        for (int i = 0; i < levels.Length; i++)
        {
            for (int j = 0; j < levels[i].listMob.Count; j++)
            {
                if (levels[i].listMob[j].activeSelf && levels[i].listMob[j] != null)
                {
                    levels[i].listMob[j].GetComponent<EnemyMain>().SpawnerIsDead();
                }
            }
        }
    }

    /// <summary>
    /// Tells each non-null mob in every pool that the spawner is inactive, then hides the summon
    /// effect.
    /// </summary>
    private void DisableAllMobs()
    {
        for (int i = 0; i < levels.Length; i++)
        {
            for (int j = 0; j < levels[i].listMob.Count; j++)
            {
                if (levels[i].listMob[j] != null)
                    levels[i].listMob[j].GetComponent<EnemyMain>().SpawnerIsInactive();
            }
        }
        summonEffect.SetActive(false);
    }

    /// <summary>
    /// Does the same sweep as DisableAllMobs but sends the reset notification; it is used on the
    /// second-half replay.
    /// </summary>
    private void ResetAllMobs()
    {
        for (int i = 0; i < levels.Length; i++)
        {
            for (int j = 0; j < levels[i].listMob.Count; j++)
            {
                if (levels[i].listMob[j] != null)
                    levels[i].listMob[j].GetComponent<EnemyMain>().SpawnerIsResetted();
            }
        }
        summonEffect.SetActive(false);
    }

    #endregion Extensions
}
