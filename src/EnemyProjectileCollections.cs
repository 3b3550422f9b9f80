/*
 * Asset listing enemy projectile prefabs by id. GetProjectile returns the first entry whose id
 * matches, or null. CheckDuplicateID logs each pair of equal ids, and RenameAll sets every id to
 * its prefab's name.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EProjectileEntity
{
	public string id;
	public GameObject projectile;

	public EProjectileEntity(){
	}

	public EProjectileEntity( EProjectileEntity ep){
		id = ep.id;
		projectile = ep.projectile;
	}
}

public class EnemyProjectileCollection : ScriptableObject
{
	public List<EProjectileEntity> eps;

	internal EProjectileEntity GetProjectile (string id)
	{	
		for(int i = 0; i < eps.Count; i++)
		{
			if (id == eps [i].id)
				return eps [i];
		}
		return null;
	}

	public void CheckDuplicateID()
	{
		for (int i = 0; i < eps.Count; i++)
		{
			// j starts at i, so each pair is compared once, and i != j skips comparing an entry
			// with itself.
			for (int j = i; j < eps.Count; j++)
			{
				if (eps [i].id == eps [j].id && i != j)
					Debug.LogError (eps [i].id + " is duplicated " + i + " " + j);
			}
		}
	}

	public void AddItemToList()
	{
		// Adds an empty slot, which must be filled before GetProjectile or RenameAll read its
		// fields.
		eps.Add( null);
	}
	
	public void RenameAll()
	{
		for (int i = 0; i < eps.Count; i++)
		{
			eps [i].id = eps [i].projectile.name;
		}
	}
}
