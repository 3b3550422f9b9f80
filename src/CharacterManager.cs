/*
 * Runs the player character's life cycle: health, damage, knockback, death and respawn at the
 * saved checkpoint, and the choice of animator state. In Start it subscribes to global EVENT hooks
 * for external hits, heal items, level state changes and tile map setup, and it removes them in
 * OnDestroy. Each unpaused frame while ALIVE, it picks an animation and checks collisionState for
 * contact with a trap or enemy. State, health and hit flags are written through property setters
 * that act only on a real change, and these raise the state-changed and HP-changed events. Other
 * scripts reach it through the static Instance set in Awake.
 */
using System.Collections;
using UnityEngine;

public class CharacterManager : CharacterBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is not valid until this object has woken. If several instances
    /// exist, the last one to wake wins.
    /// </summary>
    public static CharacterManager Instance;


    /// <summary>
    /// Every entry is disabled for the red-tint phase of a hit and re-enabled after it, or during a
    /// second-half replay if a hit coroutine had been started.
    /// </summary>
    public MonoBehaviour[] disableScripOnHit;
    public GameObject jumpPoint;
    public string spawnFxId;
    public string deadFxId;

    private CharacterState _state;

    /// <summary>
    /// The setter ignores writes of the current value. On a change, it reads the camera's current
    /// area index, looks up that area's bounds in CameraAreas, and sends them with the new state
    /// through EventCharacterStateChanged. Projectiles hide themselves when they receive REPSAWN.
    /// </summary>
    CharacterState _State
    {
        get { return _state; }
        set
        {
            if (_state != value)
            {

                _state = value;

                int currentIndex = NB_Singleton<CameraFollow>.Instance.GetCurrenCameraIndex();
                Bounds currentArea = NB_Singleton<CameraAreas>.Instance.GetAreas()[currentIndex];

                CharacterStateChangedEventArgs args = new CharacterStateChangedEventArgs();
                args.characterState = value;
                args.currentArea = currentArea;
                EVENT.EventCharacterStateChanged(this, args);
            }
        }
    }

    private PlayerAnimState _animState;
    /// <summary>
    /// The integer value of the enum reaches the animator's AnimState parameter only on a change,
    /// so repeated per-frame assignments of the same state make no animator call.
    /// </summary>
    PlayerAnimState _AnimState
    {
        get { return _animState; }
        set
        {
            if (value != _animState)
            {
                _animState = value;
                _animator.SetInteger("AnimState", (int)_animState);
            }
        }
    }

    /// <summary>
    /// Base maximum health. EVENT_OnInitializedTileMaps adds SavedData.healthPointLevel to the
    /// current value.
    /// </summary>
    private int _maxHeal = 3;
    private int _heal;

    /// <summary>
    /// Values above _maxHeal are dropped, not clamped. With max 3 and health 2, a heal item worth 2
    /// asks for 4, which is rejected, so health stays 2 and no event is raised. Values of zero or
    /// below are stored and announced.
    /// </summary>
    int _Heal
    {
        get { return _heal; }
        set
        {
            if (_heal != value)
            {
                if (value <= _maxHeal)
                {
                    _heal = value;
                    EVENT.EventCharacterHPChanged(_heal, _maxHeal);
                }
                else
                    return;
            }
        }
    }

    /// <summary>
    /// Set during the blink after a hit and on level completion. While it is true, neither hit path
    /// deals damage.
    /// </summary>
    bool _isInvicible = false;

    bool _isHit;

    /// <summary>
    /// Turning this on plays the hurt sound. In god mode it also adds one health back, which
    /// cancels the decrement callers apply just before. Callers check for death first, though, so
    /// at 1 health the character still dies.
    /// </summary>
    bool _IsHit
    {
        get { return _isHit; }
        set
        {
            if (_isHit != value)
            {
                _isHit = value;
                if (_isHit == true)
                {
                    if (Cheater.godMode == true)
                    {
                        _Heal++;
                    }

                    NB_Singleton<SFXManager>.Instance.PlayCharacterIsHurtSFX();
                }
            }
        }
    }


    private SpriteRenderer _spriteRenderer;
    private CharacterWalk _walkBehavior;
    private Animator _animator;
    private CharacterDuck _duckBehavior;
    private Transform _enterDoor;

    /// <summary>
    /// True from the start of ActiveDieAndRespawn until the character is visible again. It blocks
    /// re-entry into the coroutine and event-driven hits.
    /// </summary>
    private bool _isWaitingRespawn;

    internal Vector2 velocity
    {
        get
        {
            return this.rigidbody2d.velocity;
        }
    }

    private CharacterJump _jump;
    private CharacterFire _fireProjecttile;

    /// <summary>
    /// Kept so the second-half replay handler can stop a death or hit sequence that is running.
    /// Once set, these fields are never cleared.
    /// </summary>
    private Coroutine _respawnCoroutine;
    private Coroutine _hittingCoroutine;

    protected override void Awake()
    {
        base.Awake();
        CharacterManager.Instance = this;
    }
    private void Start()
    {
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
        EVENT.OnCharacterIsHit += EVENT_OnCharacterIsHit;
        EVENT.OnTakingHealItem += EVENT_OnTakingHealItem;
        EVENT.OnInitializedTileMaps += EVENT_OnInitializedTileMaps;

        this._walkBehavior = this.GetComponent<CharacterWalk>();
        this._animator = this.GetComponent<Animator>();
        this._duckBehavior = this.GetComponent<CharacterDuck>();
        this._spriteRenderer = this.GetComponent<SpriteRenderer>();
        this._jump = this.GetComponent<CharacterJump>();
        this._fireProjecttile = this.GetComponent<CharacterFire>();


        // Stays kinematic until EVENT_OnInitializedTileMaps turns physics on. A kinematic body
        // ignores gravity, so the character holds still before the level exists.
        rigidbody2d.isKinematic = true;
    }

    void Update()
    {
        if (Time.timeScale == 0)
            return;
        if (_State == CharacterState.ALIVE)
        {
            CheckAnimations();
            CastCollisionWithEnemyAndTrap();
        }
    }

    private void OnDestroy()
    {
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
        EVENT.OnCharacterIsHit -= EVENT_OnCharacterIsHit;
        EVENT.OnTakingHealItem -= EVENT_OnTakingHealItem;
        EVENT.OnInitializedTileMaps -= EVENT_OnInitializedTileMaps;
    }

    private void EVENT_OnTakingHealItem(int quantity)
    {
        _Heal += quantity;
        NB_Singleton<SFXManager>.Instance.PlayHealSFXClip();
    }

    /// <summary>
    /// First picks a base state from ground and wall contact and from input. DUCK then overrides it
    /// when ducking on the ground, and while firing the result maps to its attack variant. If no
    /// branch matches, for example when airborne and rising without B held, the previous state is
    /// kept. Skipped during the hit phase, when the animator is disabled.
    /// </summary>
    void CheckAnimations()
    {
        if (_IsHit)
            return;

        if (!InputManager.LEFT_CLICKED && !InputManager.RIGHT_CLICKED && collisionState.onGround && !collisionState.onWall)
        {
            _AnimState = PlayerAnimState.IDLE;
        }
        else
        {
            if (collisionState.onGround && collisionState.onWall)
            {
                _AnimState = PlayerAnimState.IDLE;
            }
            else if (collisionState.onGround && !collisionState.onWall && (InputManager.LEFT_CLICKED || InputManager.RIGHT_CLICKED))
            {
                _AnimState = PlayerAnimState.RUN;
            }
            else
            {
                if (InputManager.B_CLICKED && !collisionState.onGround)
                {
                    // With jumpCount 2, jumpRemain 1 selects JUMP and 0 selects DOUBLE_JUMP. A
                    // jumpRemain equal to jumpCount selects neither.
                    if (_jump.jumpRemain == _jump.jumpCount - 1)
                    {
                        _AnimState = PlayerAnimState.JUMP;
                    }
                    if (_jump.jumpRemain < _jump.jumpCount - 1)
                    {
                        _AnimState = PlayerAnimState.DOUBLE_JUMP;
                    }
                }
                else
                {
                    if (!collisionState.onGround && collisionState.onWall && this.rigidbody2d.velocity.y < 0)
                    {
                        _AnimState = PlayerAnimState.SLIDE;
                    }
                    else if (this.rigidbody2d.velocity.y < -1.5f)
                    {
                        _AnimState = PlayerAnimState.FALL;
                    }

                }


            }
        }
        if (_duckBehavior.isDucking && collisionState.onGround)
        {
            _AnimState = PlayerAnimState.DUCK;
        }
        if (_fireProjecttile.isFiring)
        {
            if (_AnimState == PlayerAnimState.JUMP)
            {
                _AnimState = PlayerAnimState.JUMP_ATTACK;
            }
            else if (_AnimState == PlayerAnimState.IDLE)
            {
                _AnimState = PlayerAnimState.IDLE_ATTACK;
            }
            else if (_AnimState == PlayerAnimState.RUN)
            {
                _AnimState = PlayerAnimState.RUN_ATTACK;
            }
            else if (_AnimState == PlayerAnimState.DUCK)
            {
                _AnimState = PlayerAnimState.DUCK_ATTACK;
            }
            else if (_AnimState == PlayerAnimState.DOUBLE_JUMP)
            {
                _AnimState = PlayerAnimState.DOUBLE_JUMP_ATTACK;
            }
            else if (_AnimState == PlayerAnimState.FALL)
            {
                // FALL has no attack variant of its own and uses DOUBLE_JUMP_ATTACK.
                _AnimState = PlayerAnimState.DOUBLE_JUMP_ATTACK;
            }
            else if (_AnimState == PlayerAnimState.SLIDE)
            {
                _AnimState = PlayerAnimState.SLIDE_ATTACK;
            }
        }

        // The animation plays faster by runMultiplier, 1.5 by default, whenever the walk script's
        // running flag is set.
        _animator.speed = (this._walkBehavior.running) ? this._walkBehavior.runMultiplier : 1;
    }

    /// <summary>
    /// Starting it while _isWaitingRespawn is true does nothing. Otherwise it goes DEAD, drops
    /// keys, hides the sprite and plays the death effect. After EFFECT_TIME it goes REPSAWN,
    /// teleports to the checkpoint and plays the spawn effect. After another EFFECT_TIME it becomes
    /// ALIVE with full health, about 2 s in all. Update checks hazards only while ALIVE, so contact
    /// damage cannot happen in between.
    /// </summary>
    IEnumerator ActiveDieAndRespawn()
    {
        if (!_isWaitingRespawn)
        {
            _State = CharacterState.DEAD;
            EVENT.EventDroppedKeys();

            // ReferenceEquals catches only a true null reference and bypasses Unity's overloaded
            // equality check.
            if (!object.ReferenceEquals(NB_Singleton<SFXManager>.Instance, null))
            {
                NB_Singleton<SFXManager>.Instance.PlayDisapearClip();
            }
            this.rigidbody2d.velocity = Vector2.zero;
            _spriteRenderer.enabled = false;

            this._isWaitingRespawn = true;


            NB_Singleton<EffectManager>.Instance.Play(deadFxId, transform, 1, 20, null);

            yield return new WaitForSeconds(CharacterConfig.EFFECT_TIME);

            _State = CharacterState.REPSAWN;
            NB_Singleton<SFXManager>.Instance.PlayTeleportClip();
            // The checkpoint starts at the enter door and is moved again by the second-half replay
            // handler.
            transform.position = SavedData.checkPoint;
            NB_Singleton<EffectManager>.Instance.Play(spawnFxId, transform, 1, 20, null);

            yield return new WaitForSeconds(CharacterConfig.EFFECT_TIME);


            _spriteRenderer.enabled = true;
            this._isWaitingRespawn = false;

            _State = CharacterState.ALIVE;
            _IsHit = false;
            _isInvicible = false;
            // Raising health through the setter announces the refill with EventCharacterHPChanged.
            _Heal = _maxHeal;

            // Counts every completed respawn. At 50 and on each later respawn, the achievement
            // unlock is requested again if GameServices exists.
            SavedData.realTotalRespawn++;
            if (SavedData.realTotalRespawn >= 50 && NB_Singleton<GameServices>.Instance != null)
                NB_Singleton<GameServices>.Instance.UnlockAchievedment("LIVE_DIE_REPEAT");
        }
    }

    /// <summary>
    /// Reads the hazard contact that the collision code stores in collisionState.hitTrapOrEnemy.
    /// Each call with a contact costs one health. At zero or below, the death sequence starts;
    /// otherwise the character is knocked back and the hit coroutine runs.
    /// </summary>
    void CastCollisionWithEnemyAndTrap()
    {
        if (_IsHit || _isInvicible)
        {
            return;
        }
        else
        {
            if (collisionState.hitTrapOrEnemy.collider != null)
            {
                _Heal--;
                if (_heal <= 0)
                {
                    _respawnCoroutine = StartCoroutine(ActiveDieAndRespawn());
                }

                else
                {
                    _IsHit = true;
                    // Knockback points away from the hazard: a positive x gives (7.5, 5), a
                    // negative x gives (-7.5, 5) and exactly 0 gives (0, 5). Ducking divides this
                    // by 1.5, so (7.5, 5) becomes (5, about 3.33).
                    Vector2 direction = (transform.position - collisionState.hitTrapOrEnemy.collider.transform.position).normalized;
                    Vector2 pushVelocity;
                    if (direction.x > 0)
                    {
                        pushVelocity = new Vector2(1.5f, 1f) * 5;
                    }
                    else if (direction.x < 0)
                    {
                        pushVelocity = new Vector2(-1.5f, 1f) * 5;
                    }
                    else
                    {
                        pushVelocity = new Vector2(0, 1f) * 5;
                    }
                    if (_duckBehavior.isDucking)
                    {
                        pushVelocity = pushVelocity / 1.5f;
                    }
                    rigidbody2d.velocity = pushVelocity;
                    _hittingCoroutine = StartCoroutine(HittingCoroutine());
                }
            }
        }
    }

    /// <summary>
    /// For HIT_COLOR_TIME, 0.4 s, the sprite is red, the animator is frozen and the listed scripts
    /// are off. The character then becomes invincible and blinks for INVICIBLE_TIME, 0.8 s, in 20
    /// steps of 0.04 s.
    /// </summary>
    IEnumerator HittingCoroutine()
    {
        _spriteRenderer.color = Color.red;
        _animator.enabled = false;
        DisableSciptsOnHit();
        yield return new WaitForSeconds(CharacterConfig.HIT_COLOR_TIME);
        _IsHit = false;
        _isInvicible = true;
        _spriteRenderer.color = Color.white;
        _animator.enabled = true;

        EnableScriptAfterHit();

        // Even steps are clear and odd steps are white, so the last step, i = 19, leaves the
        // sprite visible.
        for (int i = 0; i < 20; i++)
        {
            if (i % 2 == 1)
            {
                _spriteRenderer.color = Color.white;
            }
            else
            {
                _spriteRenderer.color = Color.clear;
            }

            yield return new WaitForSeconds(CharacterConfig.INVICIBLE_TIME / 20);

        }
        // Invincibility stays on only if the level has completed meanwhile, since otherwise this
        // line would undo the COMPLETED handler.
        _isInvicible = LevelStates.State == LevelState.COMPLETED;
    }

    private void DisableSciptsOnHit()
    {
        for (int i = 0; i < disableScripOnHit.Length; i++)
        {
            disableScripOnHit[i].enabled = false;
        }
    }
    private void EnableScriptAfterHit()
    {
        for (int i = 0; i < disableScripOnHit.Length; i++)
        {
            disableScripOnHit[i].enabled = true;
        }
    }

    /// <summary>
    /// Must run after EVENT_OnInitializedTileMaps, which sets _enterDoor.
    /// </summary>
    private void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        if (e.levelState == LevelState.ST_HALF_REPLAYING)
        {
            rigidbody2d.velocity = Vector2.zero;
            rigidbody2d.isKinematic = true;
            // Clears the stored hazard contact so a stale hit is not applied after the replay
            // starts.
            collisionState.hitTrapOrEnemy = new RaycastHit2D();

            // Lifts the character by the difference in half-heights. With the door at y 10, door
            // half-height 1 and character half-height 0.5, the character goes to 9.5. When the
            // bounds are centred on the positions, both bottoms then sit at 9.
            transform.position = new Vector3(_enterDoor.position.x, _enterDoor.position.y + GetComponent<SpriteRenderer>().bounds.extents.y - _enterDoor.GetComponent<SpriteRenderer>().bounds.extents.y);
            SavedData.checkPoint = transform.position;
        }
        else if (e.levelState == LevelState.ND_HALF_REPLAYING)
        {
            _State = CharacterState.ALIVE;
            // These fields stay set after a coroutine ends, so the restore steps also run when an
            // earlier death or hit has already finished.
            if (_respawnCoroutine != null)
            {
                StopCoroutine(_respawnCoroutine);
                boxCollider2d.enabled = circleCollider2d.enabled = true;
            }
            if (_hittingCoroutine != null)
            {
                StopCoroutine(_hittingCoroutine);
                EnableScriptAfterHit();
                _spriteRenderer.color = Color.white;
            }

            rigidbody2d.velocity = Vector2.zero;
            rigidbody2d.isKinematic = false;

            _spriteRenderer.enabled = true;
            _animator.enabled = true;
            this._isWaitingRespawn = false;

            _Heal = _maxHeal;

            _IsHit = false;
            _isInvicible = false;
            transform.position = SavedData.checkPoint;
            CharacterBehaviour.direction = Directions.Right;
            // The integer value of the facing direction becomes the x scale, matching the forced
            // Right facing.
            transform.localScale = new Vector3((int)CharacterBehaviour.direction, 1f, 1f);
        }
        else if (e.levelState == LevelState.COMPLETED)
        {
            // This flag also stops HittingCoroutine from clearing invincibility when it ends.
            _isInvicible = true;
        }
    }

    /// <summary>
    /// Same damage rules as hazard contact, but it also ignores hits while waiting to respawn, and
    /// the knockback side follows the sign of e.force.x.
    /// </summary>
    void EVENT_OnCharacterIsHit(object sender, CharacterIsHitEventArgs e)
    {
        if (_IsHit || _isInvicible || _isWaitingRespawn)
        {
            return;
        }
        else
        {
            _Heal--;
            if (_heal <= 0)
            {
                _respawnCoroutine = StartCoroutine(ActiveDieAndRespawn());
            }
            else
            {
                _IsHit = true;

                Vector2 pushVelocity;
                if (e.force.x > 0)
                {
                    pushVelocity = new Vector2(1.5f, 1f) * 5;
                }
                else if (e.force.x < 0)
                {
                    pushVelocity = new Vector2(-1.5f, 1f) * 5;
                }
                else
                {
                    pushVelocity = new Vector2(0, 1f) * 5;
                }
                if (_duckBehavior.isDucking)
                {
                    pushVelocity = pushVelocity / 1.5f;
                }
                rigidbody2d.velocity = pushVelocity;
                _hittingCoroutine = StartCoroutine(HittingCoroutine());
            }
        }
    }

    /// <summary>
    /// Turns physics on, clears this level's checkpoint and sets a new one at the enter door, using
    /// the same bottom alignment as the replay handler.
    /// </summary>
    void EVENT_OnInitializedTileMaps()
    {
        rigidbody2d.isKinematic = false;
        _State = CharacterState.ALIVE;
        SavedData.DeleteCheckPointInCurrentLevel();
        _enterDoor = GameObject.FindGameObjectWithTag(Tag.ENTER_DOOR).transform;

        transform.position = new Vector3(_enterDoor.position.x, _enterDoor.position.y + GetComponent<SpriteRenderer>().bounds.extents.y - _enterDoor.GetComponent<SpriteRenderer>().bounds.extents.y);
        SavedData.checkPoint = transform.position;

        _maxHeal += SavedData.healthPointLevel;

        // Raising _maxHeal before this assignment is needed, because the setter drops any value
        // above the current maximum.
        _Heal = _maxHeal;
    }

    #region INTERNAL METHODs

    internal CharacterState GetCharState()
    {
        return this._State;
    }
    internal Directions GetDirection()
    {
        return CharacterBehaviour.direction;
    }

    internal bool IsOnWall()
    {
        return this.collisionState.onWall;
    }

    internal bool IsOnGround()
    {
        return this.collisionState.onGround;
    }

    internal bool IsOnMovingPlatform()
    {
        return this.collisionState.onMovingPlatform;
    }

    /// <summary>
    /// Call this only when IsOnMovingPlatform is true. Otherwise the hit's collider is null and
    /// reading its transform throws.
    /// </summary>
    internal Transform GetCurrentMovingPlatform()
    {
        return this.collisionState.onMovingPlatform.collider.transform;
    }

    #endregion
}
