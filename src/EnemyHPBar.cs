/*
 * Mirrors this enemy's health onto a UI health bar through global events. While the enemy is
 * ACTIVE it sends default and current HP; any other state, or disabling the component, hides the
 * bar.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyHealth))]
public class EnemyHPBar : MonoBehaviour
{
	public bool displayOnBody;

	public bool displayOnUI;

	private EnemyHealth _health;

	private EnemyMain _enemyMain;

	private void Awake()
	{
		if (GetComponent<EnemyHealth>() == null)
		{
			Debug.LogError(base.gameObject.name + " does not contain EnemyHealth");
		}
		_health = GetComponent<EnemyHealth>();
		_enemyMain = GetComponent<EnemyMain>();
		_enemyMain.OnStateChanged += Self_OnStateChanged;
		_health.OnHPChanged += Self_OnHPChanged;
	}

	private void OnDisable()
	{
		if (displayOnUI)
		{
			EVENT.EventDisableEnemyHealthBar();
		}
	}

	private void OnDestroy()
	{
		_enemyMain.OnStateChanged -= Self_OnStateChanged;
		_health.OnHPChanged -= Self_OnHPChanged;
	}

	private void Self_OnHPChanged(float current, float total, bool isDamaged)
	{
		// HP changes outside the ACTIVE state are ignored, so health changes while inactive or
		// dead never reopen the bar.
		if (_enemyMain.GetState() == EnemyState.ACTIVE && displayOnUI)
		{
			EVENT.EventEnemyHPChanged(_health.GetDefaultHP(), _health.GetCurrentHP());
		}
	}

	private void Self_OnStateChanged(EnemyState state)
	{
		if (displayOnUI)
		{
			if (state == EnemyState.ACTIVE)
			{
				EVENT.EventEnemyHPChanged(_health.GetDefaultHP(), _health.GetCurrentHP());
			}
			else
			{
				EVENT.EventDisableEnemyHealthBar();
			}
		}
	}
}
