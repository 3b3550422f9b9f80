/*
 * A disguised enemy. Awake shuffles normalPaintings and shows the first one. MyUpdate waits for
 * activation and for TargetFinder to see the hero, then reveals realPainting, starts AttackTarget
 * and stops itself. AttackTarget repeatedly flies along a 1.4 s bezier curve ending at the hero
 * while spinning 720 degrees. If the hero is lost mid-flight, it stops, returns to INACTIVE unless
 * DEAD, and restarts MyUpdate. Self_OnResetted cancels tweens and coroutines, restores the
 * disguise, disables the collider and restarts the watch.
 */
using UnityEngine;
using System.Collections;

public class PaintingEnemy : EnemyMain
{
	[SerializeField, Separator("{PaintingEnemy properties}")] private Sprite[] normalPaintings;
	[SerializeField]private Sprite realPainting;
    Coroutine _updateCoroutine;
    Coroutine _attackCoroutine;

    TargetFinder _targetFinder;
	bool _fistActive = true;

	protected override void Awake() {
		base.Awake ();
		_targetFinder = GetComponent<TargetFinder>();
        // Each instance shows a random painting; the array needs at least one sprite or the next
        // line throws.
        RandomExtension.Shuffle (new System.Random (), normalPaintings);
        this.enemyBody.GetComponent<SpriteRenderer> ().sprite = normalPaintings [0];
	}

	IEnumerator MyUpdate() {
		if(_fistActive) {
			yield return new WaitForSeconds (1.0f);
			_fistActive = false;
		}

		while (true) {
			if (Time.timeScale != 0) {
				if (_State == EnemyState.ACTIVE) {
					//Finding character
					if (foundPlayer == false) {
						foundPlayer = _targetFinder.FoundTarget ();
					}
					//aiming & Attacking player
					else {
						NB_Singleton<SFXManager>.Instance.PlayGhostPaintingActive();
						this.enemyBody.GetComponent<SpriteRenderer> ().sprite = realPainting;

						_attackCoroutine = StartCoroutine (AttackTarget ());
						// MyUpdate ends at its next yield, so the attack starts only once per
						// detection.
						StopCoroutine (_updateCoroutine);
					}
				}

				//When enemy is not completely active
				else if (_State == EnemyState.INACTIVE && CheckConditionToActive()) {
					_State = EnemyState.ACTIVE;
				}
			}
			yield return null;
		}
	}

	IEnumerator AttackTarget(){
		while (true) {
			var firstPos = this.transform.position;
			// Integer Random.Range excludes its maximum, so the x offsets and first y offset run
			// from -5 to 4. The second y is subtracted, giving -4 to 5.
			var path = new Vector3[] {
				firstPos,
				new Vector3(firstPos.x + Random.Range(-5, 5), firstPos.y + Random.Range(-5, 5), firstPos.z),
				new Vector3(firstPos.x + Random.Range(-5, 5), firstPos.y - Random.Range(-5, 5), firstPos.z),
				CharacterManager.Instance.transform.position
			};

			LTBezierPath bezierPath = new LTBezierPath(path);
			var done = false;

			LeanTween.move (this.gameObject, bezierPath, 1.4f)
				.setOnUpdate ((Vector3 val) => {
					// This is checked on every tween update, so losing the hero aborts the flight
					// at once rather than after 1.4 s.
					if(foundPlayer == false) {
						StopCoroutine (_attackCoroutine);

						if(_State != EnemyState.DEAD) {
							_State = EnemyState.INACTIVE;
						}
						LeanTween.cancel (this.gameObject);
						this._updateCoroutine = StartCoroutine (MyUpdate ());
					}
				})
				.setOnComplete (() => {
					done = true;
				});
			
			LeanTween.rotateZ (this.gameObject, 720, 1.4f);
			// done is a fresh local each iteration, so every flight is awaited separately before a
			// new path toward the hero's new position.
			yield return new WaitUntil (() => done == true);
		}
	}

	void OnEnable() {
		this._updateCoroutine = StartCoroutine (MyUpdate ());
	}

	protected override void OnDisable() {
		base.OnDisable ();
		// Rotation from the spin is cleared so a reused painting hangs straight.
		this.transform.rotation = Quaternion.identity;
		LeanTween.cancel (this.gameObject);
	}

	protected override void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e) {
		base.EVENT_OnCharacterStateChanged (sender, e);
		// The hero's death loses him: the attack ends and the painting waits at its place again.
		if (e.characterState == CharacterState.DEAD && foundPlayer) {
			foundPlayer = false;
			Self_OnResetted ();
		}
	}

	protected override void Self_OnResetted() {
		base.Self_OnResetted ();

		LeanTween.cancel (this.gameObject);

		this.enemyBody.GetComponent<SpriteRenderer>().sprite = normalPaintings[0];
		this.collider2d.enabled = false;

		// Coroutines can only be started on an active object, so the restart waits for the next
		// OnEnable otherwise.
		if (this.gameObject.activeSelf) {
			StopCoroutine (_updateCoroutine);
			if (_attackCoroutine != null) StopCoroutine (_attackCoroutine);
			this._updateCoroutine = StartCoroutine (MyUpdate ());
		}
	}
}
