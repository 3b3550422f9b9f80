/*
 * Base target check that never finds a target; subclasses override it.
 */
using UnityEngine;

public class TargetFinder : MonoBehaviour
{

	public TargetFinder() { }


	public virtual bool FoundTarget()
	{
		return false;
	}
}
