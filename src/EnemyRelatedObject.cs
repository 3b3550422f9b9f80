/*
 * Keeps a set of companion objects in step with this enemy: they are shown when the component is
 * enabled and hidden when it is disabled or the enemy enters DEAD.
 */
using UnityEngine;

public class EnemyRelatedObject : MonoBehaviour
{
	public GameObject[] relatedObjects;

	private EnemyMain _enemyMain;

	private void Awake()
	{
		_enemyMain = GetComponent<EnemyMain>();
		_enemyMain.OnStateChanged += Self_OnStateChanged;
	}

	private void OnDestroy()
	{
		_enemyMain.OnStateChanged -= Self_OnStateChanged;
	}

	private void OnDisable()
	{
		DisableRelatedObjects();
	}

	public void OnEnable()
	{
		EnableRelatedObjects();
	}

	private void EnableRelatedObjects()
	{
		// Every array slot must be assigned; a null entry throws here.
		for (int i = 0; i < relatedObjects.Length; i++)
		{
			relatedObjects[i].SetActive(value: true);
		}
	}

	private void DisableRelatedObjects()
	{
		for (int i = 0; i < relatedObjects.Length; i++)
		{
			relatedObjects[i].SetActive(value: false);
		}
	}

	private void Self_OnStateChanged(EnemyState state)
	{
		if (state == EnemyState.DEAD)
		{
			DisableRelatedObjects();
		}
	}
}
