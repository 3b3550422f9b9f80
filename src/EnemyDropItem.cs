/*
 * Requests this enemy's item drop once when it dies, and restores the original drop count when the
 * level enters ST_HALF_REPLAYING so a replayed half can drop again.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyMain))]
public class EnemyDropItem : MonoBehaviour
{
	private int _defaultQuantity;

	private EnemyMain _enemyMain;

	public int quantity = 1;

	private void Start()
	{
		_enemyMain = GetComponent<EnemyMain>();
		_defaultQuantity = quantity;
		_enemyMain.OnStateChanged += Self_OnStateChanged;
		EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
	}

	private void OnDestroy()
	{
		_enemyMain.OnStateChanged -= Self_OnStateChanged;
		EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
	}

	private void Self_OnStateChanged(EnemyState state)
	{
		if (state == EnemyState.DEAD)
		{
			EVENT.EventSpawningItem(base.transform.position, quantity, quantity == 0, _enemyMain.explosionTime);
			// Zeroing after the request means any later DEAD notification passes a quantity of 0
			// and true for the zero flag.
			quantity = 0;
		}
	}

	private void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
	{
		if (e.levelState == LevelState.ST_HALF_REPLAYING)
		{
			quantity = _defaultQuantity;
		}
	}
}
