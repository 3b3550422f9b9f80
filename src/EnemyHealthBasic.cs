/*
 * Single-pool health that sets HP from healthPoint at Start. It takes projectile damage only while
 * the enemy is ACTIVE, not invincible and not already flagged as hit, and calls Die once remaining
 * HP reaches zero or below. Reset and disable restore full HP.
 */
using UnityEngine;

public class EnemyHealthBasic : EnemyHealth
{
	public float healthPoint;

	private void Start()
	{
		SetHealthPoint(healthPoint);
		enemyMain.OnResetted += Self_OnResetted;
	}

	private void OnDestroy()
	{
		enemyMain.OnResetted -= Self_OnResetted;
	}

	private void OnDisable()
	{
		ResetHealthPoint();
		isHit = false;
	}

	private void Self_OnResetted()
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
		isHit = true;
		if (GetDamged(damage) <= 0f)
		{
			enemyMain.Die();
		}
	}

	private void InvokeResetColor()
	{
		isHit = false;
	}
}
