/*
 * Reacts to the sibling EnemyMain entering DEAD by optionally raising a flash-bang event and a
 * camera-shake event. The shake lasts the enemy's explosion time when it disables after death,
 * otherwise shakingDuration.
 */
using UnityEngine;

public class EnemyDeadEffect : MonoBehaviour
{
	public bool flashBang;

	public bool shakeCamera;

	public float shakingDuration = 0.2f;

	private void Start()
	{
		GetComponent<EnemyMain>().OnStateChanged += Self_OnStateChanged;
	}

	private void OnDestroy()
	{
		GetComponent<EnemyMain>().OnStateChanged -= Self_OnStateChanged;
	}

	private void Self_OnStateChanged(EnemyState state)
	{
		EnemyMain em = GetComponent<EnemyMain>();
		if (state == EnemyState.DEAD)
		{
			if (flashBang)
			{
				EVENT.EventActiveFlashBang();
			}
			if (shakeCamera)
			{
				if (em.disableAfterDead)
				{
					EVENT.EventActiveShakingCamera(em.explosionTime, 0.1f);
				}
				else
				{
					EVENT.EventActiveShakingCamera(shakingDuration, 0.1f);
				}
			}
		}
	}
}
