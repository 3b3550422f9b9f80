/*
 * Drives a boss that, once active and aware of the target, loops between tweening with a spin to a
 * random child waypoint other than its current position and then charging at the character's
 * current position. Move speed starts at minSpeed and rises by one every 4.5 seconds until it
 * reaches maxSpeed, returning to minSpeed on disable and enable. Damage only activates the boss
 * and marks the target found. Death stops movement and reports the boss's parent through a static
 * event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PortraitSideBoss1 : EnemyMain
{
    [Header("Main properties")]
    [Separator("{PortraitSideBoss1}")]
    public Transform points;
    public float minSpeed = 7;
    public float maxSpeed = 10;
    public GameObject imageInPortrait;
    public AudioClip activeSFX;

    #region Events

    public static event Action<Transform> OnSideBoss1Died = a => { };

    #endregion Events

    #region Privates

    private TargetFinder _targetFinder;
    private EnemyHealth _enemyHealth;
    /// <summary>
    /// Lets the OnEnable that Unity runs before Start skip the coroutines that Start begins itself.
    /// </summary>
    private bool _isFirstActive = true;
    private float _moveSpeed;
    private Coroutine _moveCoroutine;
    private List<Transform> _listPoint = new List<Transform>();

    #endregion Privates

    #region Callback Methods

    private void Start()
    {
        _isFirstActive = false;
        _targetFinder = GetComponent<TargetFinder>();
        _enemyHealth = GetComponent<EnemyHealth>();
        GetListPoint();
        _moveSpeed = minSpeed;
        _moveCoroutine = StartCoroutine(CheckAndMoveRandomly());
        StartCoroutine(IEIncreaseMoveSpeed());
        _enemyHealth.OnHPChanged += Self_OnHPChanged;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _enemyHealth.OnHPChanged -= Self_OnHPChanged;
    }

    private void OnEnable()
    {
        if (_isFirstActive) return;
        _moveSpeed = minSpeed;
        _moveCoroutine = StartCoroutine(CheckAndMoveRandomly());
        // Re-enabling restarts both the movement loop and a fresh speed ramp.
        StartCoroutine(IEIncreaseMoveSpeed());
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _moveSpeed = minSpeed;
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

    /// <summary>
    /// The check runs before each wait, so with 7 and 10 the speed becomes 8 at once, 9 after 4.5
    /// seconds and 10 after 9. A fractional gap can overshoot: a max of 9.5 still ends at 10.
    /// </summary>
    private IEnumerator IEIncreaseMoveSpeed()
    {
        while (true)
        {
            if (_moveSpeed < maxSpeed)
            {
                _moveSpeed++;
            }
            yield return new WaitForSeconds(4.5f);
        }
    }

    private IEnumerator CheckAndMoveRandomly()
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
                    bool goNextPoint = false;
                    RandomExtension.Shuffle(new System.Random(), _listPoint);
                    // Reshuffles once per frame until the first point differs from where the boss
                    // stands, so it does not pick the point it is already on.
                    while (_listPoint[0].transform.position == transform.position)
                    {
                        RandomExtension.Shuffle(new System.Random(), _listPoint);
                        yield return null;
                    }
                    // The leg lasts distance over the current speed, e.g. 16 units at speed 8 take
                    // 2 seconds.
                    float distance = Vector2.Distance(transform.localPosition, _listPoint[0].localPosition);
                    LeanTween.rotateZ(gameObject, 720, distance / _moveSpeed);
                    LeanTween.move(gameObject, _listPoint[0].transform, distance / _moveSpeed).setOnComplete(() =>
                    {
                        goNextPoint = true;
                    });
                    yield return new WaitUntil(() => goNextPoint == true);

                    goNextPoint = false;
                    // Converted into the parent's local space because the charge uses moveLocal.
                    Vector2 charPos = transform.parent.InverseTransformPoint(CharacterManager.Instance.transform.position);
                    distance = Vector2.Distance(transform.localPosition, charPos);
                    LeanTween.rotateZ(gameObject, 720, distance / _moveSpeed);
                    LeanTween.moveLocal(gameObject, charPos, distance / _moveSpeed).setOnComplete(() =>
                    {
                        goNextPoint = true;
                    });
                    yield return new WaitUntil(() => goNextPoint == true);
                }
            }

            yield return null;
        }
    }

    #endregion Methods

    #region Event Handlers

    /// <summary>
    /// A hit skips both the activation check and the target search.
    /// </summary>
    private void Self_OnHPChanged(float current, float total, bool isDamaged)
    {
        if (isDamaged)
        {
            if (_State == EnemyState.INACTIVE) _State = EnemyState.ACTIVE;
            foundPlayer = true;
        }
    }

    /// <summary>
    /// Stops tweens and the movement loop before the base dying sequence, raises OnSideBoss1Died
    /// with the parent only if the state is then DEAD, and disables itself.
    /// </summary>
    protected override IEnumerator IEDying(bool doNotDisable = false)
    {
        LeanTween.cancel(gameObject);
        StopCoroutine(_moveCoroutine);
        yield return base.IEDying(true);

        if (_State == EnemyState.DEAD)
        {
            OnSideBoss1Died.Invoke(transform.parent);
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

    /// <summary>
    /// Caches the waypoint children once, in Start; shuffles later reorder this list in place.
    /// </summary>
    private void GetListPoint()
    {
        for (int i = 0; i < points.childCount; i++)
        {
            _listPoint.Add(points.GetChild(i));
        }
    }

    #endregion Extends
}
