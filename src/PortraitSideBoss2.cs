/*
 * Drives a boss that stays in place firing pooled projectiles until hit, then spins to a random
 * waypoint and resumes firing. The firing loop waits for activation and a found target, then
 * reuses the first inactive projectile or, while the pool is below numberOfProjectile,
 * instantiates a random prefab into it. Each hit stops firing and, while health is above zero,
 * starts a move whose speed grows as health falls; arriving restarts firing. Death stops movement
 * and reports the boss's parent through a static event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class PortraitSideBoss2 : EnemyMain
{
    [Header("Main properties")]
    public Transform points;

    public float minSpeed;
    public float maxSpeed;
    public GameObject imageInPortrait;

    [Header("Attack abilities")]
    public GameObject[] projectiles;
    public float delayEachShot = 1;
    public float numberOfProjectile = 8;

    public AudioClip activeSFX;

    #region Events

    public static event Action<Transform> OnSideBoss2Died = a => { };

    #endregion Events

    #region Privates

    private TargetFinder _targetFinder;
    private EnemyHealth _health;
    private bool _isFirstActive = true;
    private float _currentSpeed;
    /// <summary>
    /// Local position of the last chosen waypoint, so consecutive moves pick different points;
    /// starts as the zero vector.
    /// </summary>
    private Vector3 _nextPoint;
    private Coroutine _fireCoroutine;
    private Coroutine _moveCoroutine;
    private List<Transform> _listPoint = new List<Transform>();
    /// <summary>
    /// Projectile pool that grows up to numberOfProjectile and is reused by reactivating inactive
    /// entries.
    /// </summary>
    private List<GameObject> _listProjectile = new List<GameObject>();

    #endregion Privates

    #region Callback Methods

    private void Start()
    {
        _isFirstActive = false;
        _currentSpeed = minSpeed;
        imageInPortrait.SetActive(true);
        _targetFinder = GetComponent<TargetFinder>();
        _health = GetComponent<EnemyHealth>();
        GetListPoint();
        _fireCoroutine = StartCoroutine(FindTargetAndFire());
        _health.OnHPChanged += Self_OnHPChanged;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _health.OnHPChanged -= Self_OnHPChanged;
    }

    private void OnEnable()
    {
        if (_isFirstActive) return;
        // Re-enabling restarts only the firing loop; movement starts again on the next hit.
        _fireCoroutine = StartCoroutine(FindTargetAndFire());
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        LeanTween.cancel(gameObject);
    }

    private void OnDrawGizmos()
    {
        for (int i = 0; i < points.childCount; i++)
        {
            Gizmos.DrawCube(points.GetChild(i).position, new Vector2(0.5f, 0.5f));
        }
    }

    #endregion Callback Methods

    #region Methods

    private IEnumerator FindTargetAndFire()
    {
        yield return new WaitForSeconds(0.25f);
        while (true)
        {
            if (_State == EnemyState.INACTIVE)
            {
                if (CheckConditionToActive())
                {
                    _State = EnemyState.ACTIVE;
                }
            }
            else if (_State == EnemyState.ACTIVE)
            {
                while (!foundPlayer)
                {
                    foundPlayer = _targetFinder.FoundTarget();
                    yield return null;
                }
                if (foundPlayer)
                {
                    GameObject projectile = GetAvailableProjectile();
                    if (projectile != null)
                    {
                        // A reused projectile is placed at the boss with no rotation before it is
                        // activated.
                        projectile.transform.position = transform.position;
                        projectile.transform.rotation = Quaternion.identity;
                        projectile.SetActive(true);
                        yield return new WaitForSeconds(delayEachShot);
                    }
                    else
                    {
                        // A newly created projectile is added to the pool without this pass
                        // calling SetActive on it.
                        if (_listProjectile.Count < numberOfProjectile)
                        {
                            // Random.Range with ints excludes the upper bound, so any index from 0
                            // to Length-1 can be picked.
                            GameObject prefab = projectiles[UnityEngine.Random.Range(0, projectiles.Length)];
                            projectile = Instantiate(prefab, transform.position, Quaternion.identity);
                            _listProjectile.Add(projectile);
                        }
                        // Both branches wait delayEachShot, so the pool grows by at most one
                        // projectile per delay.
                        yield return new WaitForSeconds(delayEachShot);
                    }
                }
            }

            yield return null;
        }
    }

    private IEnumerator MoveRandomly()
    {
        LeanTween.cancel(gameObject);
        // Speed scales inversely with remaining health: minSpeed 2, default HP 100 and current HP
        // 25 give 8, which a maxSpeed of 6 caps to 6.
        _currentSpeed = minSpeed * _health.GetDefaultHP() / _health.GetCurrentHP();
        if (_currentSpeed > maxSpeed)
        {
            _currentSpeed = maxSpeed;
        }
        bool goNextPoint = false;
        RandomExtension.Shuffle(new System.Random(), _listPoint);
        // Reshuffles once per frame until the first point differs from the previous target.
        while (_listPoint[0].localPosition == _nextPoint)
        {
            RandomExtension.Shuffle(new System.Random(), _listPoint);
            yield return null;
        }
        _nextPoint = _listPoint[0].localPosition;

        // The leg lasts distance over _currentSpeed, so lower health means a quicker dash.
        float distance = Vector2.Distance(transform.localPosition, _listPoint[0].localPosition);
        LeanTween.rotateZ(gameObject, 720, distance / _currentSpeed);
        LeanTween.move(gameObject, _listPoint[0].transform, distance / _currentSpeed).setOnComplete(() =>
        {
            goNextPoint = true;
        });
        yield return new WaitUntil(() => goNextPoint == true);
        StopCoroutine(_moveCoroutine);
        // Once the boss arrives, firing restarts from its 0.25-second wait.
        _fireCoroutine = StartCoroutine(FindTargetAndFire());
    }

    #endregion Methods

    #region Event Handlers

    /// <summary>
    /// Every hit interrupts firing and any move under way; a hit that leaves health at zero or
    /// below starts no new move.
    /// </summary>
    private void Self_OnHPChanged(float current, float total, bool isDamaged)
    {
        if (isDamaged)
        {
            if (_State == EnemyState.INACTIVE) _State = EnemyState.ACTIVE;
            foundPlayer = true;
            StopCoroutine(_fireCoroutine);
            if (_moveCoroutine != null) StopCoroutine(_moveCoroutine);
            if (current > 0)
            {
                _moveCoroutine = StartCoroutine(MoveRandomly());
            }
        }
    }

    /// <summary>
    /// Cancels tweens and any move, runs the base dying sequence with true, raises OnSideBoss2Died
    /// with the parent only if the state is then DEAD, and disables itself.
    /// </summary>
    protected override IEnumerator IEDying(bool doNotDisable = false)
    {
        LeanTween.cancel(gameObject);
        if (_moveCoroutine != null) StopCoroutine(_moveCoroutine);
        yield return base.IEDying(true);

        if (_State == EnemyState.DEAD)
        {
            OnSideBoss2Died.Invoke(transform.parent);
        }

        gameObject.SetActive(false);
    }

    protected override void Self_OnStateChanged(EnemyState state)
    {
        base.Self_OnStateChanged(state);
        if (state == EnemyState.ACTIVE)
        {
            NB_Singleton<SFXManager>.Instance.PlayEnemySFX(activeSFX);
        }
    }

    #endregion Event Handlers

    #region Extends

    private void GetListPoint()
    {
        for (int i = 0; i < points.childCount; i++)
        {
            _listPoint.Add(points.GetChild(i));
        }
    }

    /// <summary>
    /// Returns the first inactive projectile in the pool, or null if there is none.
    /// </summary>
    private GameObject GetAvailableProjectile()
    {
        for (int i = 0; i < _listProjectile.Count; i++)
        {
            if (!_listProjectile[i].activeSelf)
            {
                return _listProjectile[i];
            }
        }
        return null;
    }

    #endregion Extends
}
