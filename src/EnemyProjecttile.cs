/*
 * Base for pooled enemy projectiles. Awake caches the rigidbody and trail time, makes the collider
 * a trigger and subscribes to camera-area changes. OnEnable restores physics and the trail for
 * reuse. On any trigger contact it reports a hit if the other object is tagged player, then stops,
 * hides its render object and plays a sound and an explosion effect whose callback deactivates it
 * and re-shows the render object. A camera move to an area that does not contain it retires it the
 * same way, without the effect.
 */
using UnityEngine;

public class EnemyProjecttile : MonoBehaviour 
{
	[Separator("{EnemyProjecttile properties}")]
	public GameObject renderObject;
    public float speed;
	public AudioClip startClip;
 
	public AudioClip endClip;
	public ParticleSystem trailEffect;
	public string explosionEffectId;

	/// <summary>
	/// Trail time saved in Awake; it is zeroed on impact or retirement and restored from here in
	/// OnEnable.
	/// </summary>
	private float _timeTrail;
	protected Rigidbody2D rigidBody2d;
	/// <summary>
	/// Set at the end of Awake; until then OnEnable does nothing.
	/// </summary>
	private bool _inited;

	protected virtual void Awake() {
		if(trailEffect != null) 
			_timeTrail = trailEffect.time;
		
		_inited = true;

		if(GetComponent<Collider2D> () != null)
			GetComponent<Collider2D> ().isTrigger = true;
        
        rigidBody2d = GetComponent<Rigidbody2D>();
		EVENT.OnCurrentCameraAreaChanged += EVENT_OnCurrentCameraAreaChanged;
    }

	protected virtual void OnDestroy() {
		EVENT.OnCurrentCameraAreaChanged -= EVENT_OnCurrentCameraAreaChanged;
	}

    protected virtual void OnTriggerEnter2D(Collider2D other) {


		// A player hit is reported, but every trigger contact, player or not, ends the projectile
		// below.
		if (other.CompareTag (Tag.PLAYER)) {
			CharacterIsHitEventArgs args = new CharacterIsHitEventArgs {
				obj = this.gameObject,
				force = rigidBody2d.velocity
			};
			EVENT.EventCharacterIsHit (this, args);
		}

		if(trailEffect != null) trailEffect.time = 0f;

		rigidBody2d.isKinematic = true;
		rigidBody2d.velocity = Vector2.zero;
		this.renderObject.SetActive (false);

		NB_Singleton<SFXManager>.Instance.PlayEnemyProjectileStartSFX(this.endClip);

		// The object returns to the pool only inside this callback, which also re-shows the render
		// object for the next firing.
		NB_Singleton<EffectManager>.Instance.Play(this.explosionEffectId, this.transform, 0.25f, 5, () => {
			this.gameObject.SetActive(false);
			renderObject.SetActive(true);
		});
    }

	protected virtual void OnEnable() {
		if(!_inited) return;

		rigidBody2d.isKinematic = false;
		if(trailEffect != null) 
			trailEffect.time = _timeTrail;
	}

	protected virtual void Fire() {
		NB_Singleton<SFXManager>.Instance.PlayEnemyProjectileStartSFX(this.startClip);
	}

	protected virtual void EVENT_OnCurrentCameraAreaChanged(Bounds bound) {
		var posX = this.transform.position.x;
		var posY = this.transform.position.y;

		var boundCenter = (Vector2)bound.center;
		var boundExt = (Vector2)bound.extents;

		//check if enemy is inside the next camera bound
		if (posX > boundCenter.x - boundExt.x &&
			posX < boundCenter.x + boundExt.x &&
			posY > boundCenter.y - boundExt.y &&
			posY < boundCenter.y + boundExt.y) {
		} else {
			if(trailEffect != null) 
			trailEffect.time = 0f;
			this.gameObject.SetActive (false);
			this.renderObject.SetActive (true);
		}
	}
}
