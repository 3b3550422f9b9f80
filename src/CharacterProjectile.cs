/*
 * Base class for player projectiles. In Awake it copies stats and sounds from the
 * ProjectileCollection entry whose id matches, and it subscribes to character and level state
 * events. Enabling the object plays the fire sound, and each collision plays the hit sound. The
 * object deactivates itself when the character respawns or the second-half replay begins.
 * SetStartPosition supplies startPostion, which subclasses such as Chakram read in OnEnable, so it
 * should be set before the object is enabled.
 */
using UnityEngine;

public class CharacterProjectile : MonoBehaviour
{
    #region PROTECTED MEMBER

    /// <summary>
    /// Inspector values for pool size, damage, speed, range and rate are overwritten by Initialize.
    /// Only id and forceDirection keep their serialized values.
    /// </summary>
    [SerializeField]
    private ProjectileCollection projectileCollection;
    [SerializeField]
    protected string id;
    [SerializeField]
    protected int poolQuantity;
    [SerializeField]
    protected float damage;
    [SerializeField]
    protected float speed;
    [SerializeField]
    protected float range;
    [SerializeField]
    protected float rate;
    protected AudioClip fireSFX;
    protected AudioClip hitSFX;

    [SerializeField]
    protected Vector3 forceDirection;

    protected Vector2 startPostion;

    #endregion

    protected virtual void Awake()
    {
        Initialize();
        EVENT.OnCharacterStateChanged += EVENT_OnCharacterStateChanged;
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
    }



    private void OnDestroy()
    {
        EVENT.OnCharacterStateChanged -= EVENT_OnCharacterStateChanged;
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
    }

    protected virtual void OnEnable()
    {
        NB_Singleton<SFXManager>.Instance.PlayCharacterProjectileStartSFX(fireSFX);
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        NB_Singleton<SFXManager>.Instance.PlayCharacterProjecttileHitSFX(hitSFX);
    }

    #region INTERNAL METHODs

    internal void Initialize()
    {
        // List.Find returns the first entry with a matching id, so duplicate ids after the first
        // are ignored.
        var entityData = projectileCollection.projectiles.Find(m => m.id == this.id);
        this.poolQuantity = entityData.poolQuantity;
        this.damage = entityData.damage;
        this.speed = entityData.speed;
        this.range = entityData.range;
        this.rate = entityData.rate;
        this.fireSFX = entityData.fireClip;
        this.hitSFX = entityData.hitClip;

    }

    /// <summary>
    /// Only REPSAWN is handled. Hiding the object on REPSAWN stops an in-flight projectile when the
    /// character reappears at the checkpoint.
    /// </summary>
    void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
    {
        switch (e.characterState)
        {
            case CharacterState.REPSAWN:
                this.gameObject.SetActive(false);
                break;
        }
    }

    void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        switch (e.levelState)
        {
            case LevelState.ND_HALF_REPLAYING:
                this.gameObject.SetActive(false);
                break;
        }
    }

    internal virtual void DisableProjecttile()
    {

    }

    internal virtual int GetPoolQuantity()
    {
        return poolQuantity;
    }

    internal virtual float GetRate()
    {
        return rate;
    }

    internal virtual float GetDamage()
    {
        return damage;
    }

    internal void SetStartPosition(Vector3 startPos)
    {
        this.startPostion = startPos;
    }

    #endregion
}
