/*
 * Ground enemy that patrols around its start point and, when its TargetFinder sees a target, faces
 * the character and fires pooled projectiles. OnEnable starts two coroutines: ChangeAct rerolls
 * patrol range and speed every 5 s, and MyUpdate runs the behaviour loop. Because StartCoroutine
 * runs until the first yield inside OnEnable, the 1-second wait on first enable lets Start fill
 * _targetFinder before it is used.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(TargetFinderBySquare))]
public class WalkingFireEnemy : GroundEnemyMain
{
    /// <summary>
    /// Static cached waits are shared by all instances and reused, so no new object is allocated
    /// per yield.
    /// </summary>
    static WaitForSeconds DELAY_AIM = new WaitForSeconds(.5f);
    static WaitForSeconds DELAY_RELOAD = new WaitForSeconds(1.5f);
    static WaitForSeconds CHANGE_ACT_TIME = new WaitForSeconds(5);
    static WaitForSeconds CHECK_CONDITION_TIME = new WaitForSeconds(.2f);

    EnemyAnimState _animState;
    /// <summary>
    /// Writes to the animator only when the state changes; for an int-based enum, GetHashCode gives
    /// its numeric value.
    /// </summary>
    EnemyAnimState _AnimState
    {
        get{ return _animState; }
        set{ 
            if(_animState != value)
            {
                _animState = value;
                animator.SetInteger("State", value.GetHashCode());
            }
        }
    }

    [Separator("WalkingFireEnemy properties")]
    [Header(" - Firing properties")]
    [SerializeField] private string _projectileId;
    [SerializeField] private Transform _firingPoint;
    /// <summary>
    /// Number of shots per burst, each followed by a _fireRate wait.
    /// </summary>
    [SerializeField] public int _magazine = 1;
    [SerializeField] public float _fireRate = .5f;

    [Header(" - Castting properties")]
    [SerializeField] LayerMask _deadLayers;
    [SerializeField] LayerMask _projecttileLayers;
    [SerializeField] Color _gizmosColor;

    TargetFinder _targetFinder;
    int _currentRange;
    int _currentSpeed;

    [SerializeField] int _minSpeed = 3;
    [SerializeField] int _maxSpeed = 10;
    [SerializeField] int _minRange = 3;
    [SerializeField] int _maxRange = 20;
    /// <summary>
    /// Per-instance flag; after the first run, re-enabling skips the 1-second wait because Start
    /// has already run.
    /// </summary>
    bool _fistActive = true;

    void Start()
    {
        _targetFinder = GetComponent<TargetFinder>();
        _currentSpeed = _minSpeed;
        _currentRange = _minRange;
    }

    IEnumerator ChangeAct()
    {
        while(true)
        {
            yield return CHANGE_ACT_TIME;
            // Unity's integer Random.Range excludes the max, so the defaults give range 3..19 and
            // speed 3..9.
            _currentRange = Random.Range(_minRange, _maxRange);
            _currentSpeed = Random.Range(_minSpeed, _maxSpeed);
        }
    }

    void OnEnable()
    {
        StartCoroutine(ChangeAct());
        StartCoroutine(MyUpdate());
    }

    IEnumerator MyUpdate()
    {
        // The first pass waits so Start has set _targetFinder before FoundTarget is called.
        if(_fistActive)
        {
            yield return new WaitForSeconds(1);
            _fistActive = false;
        }

        while(true)
        {
            if(_State == EnemyState.ACTIVE)
            {
                foundPlayer = _targetFinder.FoundTarget();

                if(!foundPlayer)
                {
                    _AnimState = EnemyAnimState.MOVE;
                    AutoMove();
                }
                else
                {
                    _AnimState = EnemyAnimState.IDLE;

                    // AutoMove translates by Vector3.left * _Direction, so -1 moves right; -1 is
                    // chosen when the character is to the right.
                    if(CharacterManager.Instance.transform.position.x > transform.position.x)
                        _Direction = -1;
                    else
                        _Direction = 1;

                    // One attack cycle takes 0.5 + _magazine × _fireRate + 1.5 s, which is 2.5 s
                    // with the defaults, and the enemy does not move during it.
                    yield return DELAY_AIM;
                    for (int idx = 0; idx < _magazine; idx++)
                    {
                        Fire();
                        yield return new WaitForSeconds(_fireRate);
                    }
                    yield return DELAY_RELOAD;

                    foundPlayer = _targetFinder.FoundTarget();
                }
            }
            else
            {
                // Polls activation every 0.2 s. Any other non-ACTIVE state skips this loop, and
                // the outer loop then yields once per frame.
                while(_State == EnemyState.INACTIVE)
                {
                    if(CheckConditionToActive())
                        _State = EnemyState.ACTIVE;

                    yield return CHECK_CONDITION_TIME;
                }
            }

            // Each pass advances one frame, which matches AutoMove's use of Time.deltaTime.
            yield return null;
        }
    }

    void ChangeDirection()
    {
        _Direction *= -1;
    }

    void AutoMove()
    {
        // Turns at the edge of the current patrol range, at an obstacle, or where ground ends.
        // This can happen every frame while a condition holds.
        if(distanceFromStartPoint >= _currentRange || CheckObstacleAhead() || !CheckGroundAhead())
            ChangeDirection();

        transform.Translate(Vector3.left * _Direction * Time.deltaTime * _currentSpeed);
    }

    void Fire()
    {
        // When no projectile is available, this shot is skipped, but the facing update below still
        // runs.
        var ep = NB_Singleton<EnemyProjectileManager>.Instance.GetAvailableEP(_projectileId);

        if(ep != null){
            ep.dataObj.projectile.transform.position = _firingPoint.position;
            ep.dataObj.projectile.SetActive(true);
            ep.isUsing = true;
            _AnimState = EnemyAnimState.FIRE;
        }

        if(CharacterManager.Instance.transform.position.x > transform.position.x)
            _Direction = -1;
        else
            _Direction = 1;
    }

    /// <summary>
    /// Clears foundPlayer after the base reset so the next pass starts from patrolling.
    /// </summary>
    protected override void Self_OnResetted()
    {
        base.Self_OnResetted();

        foundPlayer = false;
    }
}
