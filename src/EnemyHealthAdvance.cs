/*
 * Health component built from HP segments. With division on, each multiHealth entry is a separate
 * bar emptied in turn; otherwise all entries are summed into one pool. Projectile hits advance the
 * segment index, notify OnHPIndexChanged listeners and call Die after the last segment. Resets and
 * disabling reload from the first segment.
 */
using UnityEngine;

public class EnemyHealthAdvance : EnemyHealth
{
	public delegate void EventHPIndexChanged(int index);

	public float[] multiHealth;

	public bool division;

	private int _currentIndex;

	private float _totalHP;

	public event EventHPIndexChanged OnHPIndexChanged;

	private void Start()
	{
		enemyMain.OnResetted += Self_OnResetted;
		enemyMain.OnStateChanged += Self_OnStateChanged;
		InitIalize();
	}

	private void OnDestroy()
	{
		enemyMain.OnResetted -= Self_OnResetted;
		enemyMain.OnStateChanged -= Self_OnStateChanged;
	}

	private void OnDisable()
	{
		ResetHealthPoint();
		isHit = false;
	}

	public void OnCollisionEnter2D(Collision2D collision)
	{
		if (!isHit && !isInvincible && enemyMain.GetState() == EnemyState.ACTIVE && collision.gameObject.CompareTag(Tag.PLAYER_PROJECTILE))
		{
			collision.gameObject.GetComponent<CharacterProjectile>().DisableProjecttile();
			float damage = collision.gameObject.GetComponent<CharacterProjectile>().GetDamage();
			HitByProjecttile(damage);
		}
	}

	private void HitByProjecttile(float damage)
	{
		// Set before damage is applied; collisions are ignored while it stays set, and here it is
		// cleared by a reset or disable.
		isHit = true;
		if (GetDamged(damage) <= 0f)
		{
			if (division)
			{
				// Example: multiHealth {10, 20} with division. Emptying the first bar moves the
				// index to 1 and loads 20 HP; emptying that moves it to 2, past the end, and the
				// enemy dies.
				_currentIndex++;
				if (this.OnHPIndexChanged != null)
				{
					this.OnHPIndexChanged(_currentIndex);
				}
				if (_currentIndex < multiHealth.Length)
				{
					SetHealthPoint(multiHealth[_currentIndex]);
				}
				else
				{
					enemyMain.Die();
				}
			}
			else
			{
				enemyMain.Die();
			}
		}
	}

	private void InitIalize()
	{
		// An empty array leaves HP untouched and sends no index event.
		if (multiHealth.Length == 0)
		{
			Debug.LogError("Health is not valid");
			return;
		}
		_totalHP = 0f;
		for (int i = 0; i < multiHealth.Length; i++)
		{
			_totalHP += multiHealth[i];
		}
		if (division)
		{
			SetHealthPoint(multiHealth[_currentIndex]);
		}
		else
		{
			SetHealthPoint(_totalHP);
		}
		if (this.OnHPIndexChanged != null)
		{
			this.OnHPIndexChanged(_currentIndex);
		}
	}

	private void Self_OnResetted()
	{
		ResetHealthPoint();
		isHit = false;
	}

	private void Self_OnStateChanged(EnemyState state)
	{
		if (state == EnemyState.INACTIVE)
		{
			_currentIndex = 0;
		}
	}

	internal override void SetHealthPoint(float[] value)
	{
		multiHealth = new float[0];
		multiHealth = (float[])value.Clone();
		InitIalize();
	}

	protected override void ResetHealthPoint()
	{
		_currentIndex = 0;
		InitIalize();
	}
}
