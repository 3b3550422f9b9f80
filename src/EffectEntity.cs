/*
 * Drives one effect object that is moved and replayed, not spawned. Play copies a target's
 * position and rotation and restarts its particle system, animator or both. Stop halts them and
 * parks the object at (-10000,-10000). The component lookups are cached after the first non-null
 * result.
 */
using UnityEngine;

[System.Serializable]
public class EffectEntity {
	public string id;
	public GameObject effect;

	public EffectEntity() {}
	
	public EffectEntity(EffectEntity fx){
		id = fx.id;
		effect = fx.effect;
	}

	ParticleSystem _particle { get; set; }

	internal ParticleSystem particle {
		get {
			if (_particle != null)
				return _particle;
			
			// When the object has no ParticleSystem, null is stored, so the lookup repeats on
			// every access.
			return _particle = effect.GetComponent< ParticleSystem> ();
		}
	}

	Animator _animator { get; set; }

	internal Animator animator {
		get {
			if (_animator != null)
				return _animator;

			return _animator = effect.GetComponent<Animator> ();
		}
	}

	internal void Play (Transform target, int intensity = 0)
	{
		effect.transform.position = target.position;
		effect.transform.rotation = target.rotation;

		if (particle != null) {
			
			particle.Clear ();
			particle.Play ();

			// A positive intensity adds that many particles as an immediate burst on top of normal
			// emission.
			if (intensity > 0)
				particle.Emit (intensity);

			var emiss = particle.emission;
			emiss.enabled = true;
		}

		if (animator != null) {
			effect.SetActive( true);
			// Rebind resets the animator so the animation starts again from its first state.
			animator.Rebind ();
		}
	}

	internal void Stop(int intensity = 0)
	{
		if (particle != null) {
			particle.Stop ();

			if (intensity > 0)
				particle.Emit (0);

			var emiss = particle.emission;
			emiss.enabled = false;
		}
		
		if (animator != null) {
			effect.SetActive (false);
		}

		effect.transform.position = Vector2.one * -10000f;
	}
}
