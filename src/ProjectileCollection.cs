/*
 * Asset, creatable from the Assets menu, holding the list of projectile definitions.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "ProjectileCollection")]
public class ProjectileCollection : ScriptableObject
{
	public List<ProjectileEntity> projectiles;
}
