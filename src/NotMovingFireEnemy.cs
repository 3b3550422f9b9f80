/*
 * Runs a stationary shooter as a coroutine started on each enable. While INACTIVE it polls
 * CheckConditionToActive every 0.2 s. While ACTIVE it searches for the hero through TargetFinder;
 * once it finds him it faces him, waits 0.5 s, fires magazine pooled projectiles fireRate apart
 * from _firingPoint, waits 1 s and searches again. Animation states go to the animator's "State"
 * integer only when they change. Nothing advances while the time scale is 0.
 */
using UnityEngine;
using System.Collections;

public class NotMovingFireEnemy : EnemyMain
{
	private EnemyAnimState _animState;
	[SerializeField,Separator("{BasicShottingTrap properties}")]
	private string _projectileId;
	[SerializeField] private Transform _firingPoint;
	private TargetFinder _targetFinder;
	public int magazine = 2;
	public float fireRate = 0.1f;

	/// <summary>
	/// Cached waits are shared by all instances, so the loop does not allocate them each cycle.
	/// </summary>
	static readonly WaitForSeconds DELAY_AIM = new WaitForSeconds(0.5f);
	static readonly WaitForSeconds DELAY_RELOAD = new WaitForSeconds(1.0f);
	static readonly WaitForSeconds CHECK_CONDITION_TIME = new WaitForSeconds(0.2f);

	private EnemyAnimState _AnimState {
		get {
			return _animState;
		}
		set {
			if(value != _animState) {
				_animState = value;
				AnimStateChanged ((int)value);
			}
		}
	}

	/// <summary>
	/// Only the first run waits 0.25 s before the loop; later enables start at once.
	/// </summary>
	private bool _fistActive = true;

	void Start() {
		_AnimState = EnemyAnimState.IDLE;
		_targetFinder = this.GetComponent<TargetFinder> ();
	}

	IEnumerator MyUpdate() {
		if(_fistActive) {
			yield return new WaitForSeconds (0.25f);
			_fistActive = false;
		}

		while (true) {
			if (Time.timeScale != 0) {
				if (_State == EnemyState.ACTIVE) {
					//Finding character
					if (foundPlayer == false) {
						_AnimState = EnemyAnimState.MOVE;
						foundPlayer = _targetFinder.FoundTarget ();
					}
					//aiming & Attacking player
					else {
						_AnimState = EnemyAnimState.IDLE;
						if (CharacterManager.Instance.transform.position.x > this.transform.position.x) { //character on the right
							// Note the sign: a hero on the right gives -1.
							_Direction = -1;
						}
						else {
							_Direction = 1;
						}
						yield return DELAY_AIM;

						// With magazine 2 and fireRate 0.1, each cycle takes about 0.5 + 0.2 + 1.0
						// = 1.7 s, plus frames.
						for (int i = 0; i < magazine; i++) {
							Fire ();
							yield return new WaitForSeconds (fireRate);
						}

						yield return DELAY_RELOAD;
						foundPlayer = _targetFinder.FoundTarget ();
					}
				}
				//When enemy is not completely active
				else if (_State == EnemyState.INACTIVE) {
					// This inner loop holds until the state changes, and the time scale is not
					// rechecked while it runs.
					while (_State == EnemyState.INACTIVE) {
						if (CheckConditionToActive ()) {
							_State = EnemyState.ACTIVE;
						}
						yield return CHECK_CONDITION_TIME;
					}
				}
			}
			yield return null;
		}
	}

	void OnEnable() {
		StartCoroutine (MyUpdate ());
	}

	void AnimStateChanged(int state) {
		animator.SetInteger ("State", state);
	}

	void Fire() {
		var available = NB_Singleton <EnemyProjectileManager>.Instance.GetAvailableEP (_projectileId);

		if (available != null) {
			available.dataObj.projectile.transform.position = _firingPoint.position;
			available.dataObj.projectile.SetActive (true);

			available.isUsing = true;
			// FIRE is set only when a projectile was actually taken from the pool.
			_AnimState = EnemyAnimState.FIRE;
		}

		if (CharacterManager.Instance.transform.position.x > this.transform.position.x) { //character on the right
			_Direction = -1;
		}
		else {
			_Direction = 1;
		}
	}
}
