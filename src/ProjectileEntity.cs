/*
 * Serializable definition of one projectile: its identity, pool size, combat numbers, and the
 * sound clips for firing and hitting.
 */
using UnityEngine;

[System.Serializable]
public class ProjectileEntity
{
	public string id;
	public string name;
	public WeaponType type;
	public Sprite sprite;

	public int poolQuantity;

	public float damage;
	public float range;
	public float speed;
	public float rate;

	public AudioClip fireClip;
	public AudioClip hitClip;
}
