/*
 * Detects the player in a horizontal band within 1 unit above or below this object, at a distance
 * from minDistance to maxDistance inclusive. FindAhead accepts the player on the facing side and
 * FindBehind on the opposite side. Facing comes from the sign of localScale.x, inverted when
 * isReverseScale is set.
 */
using UnityEngine;

public class TargetFinderByLine : TargetFinder
{

	public float maxDistance;
	public float minDistance;
	public bool findAhead = true;
	public bool findBehind = false;
	public bool isReverseScale = false;


	public override bool FoundTarget()
	{
		if (findAhead && findBehind)
		{
			// With both enabled, behind is tested first, and either side is enough.
			return FindBehind() || FindAhead();
		}

		if (findAhead)
		{
			return FindAhead();
		}
		if (findBehind)
		{
			return FindBehind();
		}

		return false;
	}

	private bool FindAhead()
	{
		Vector2 targetPos = CharacterManager.Instance.transform.position;
		float distance = Vector3.Distance(targetPos, transform.position);
		// Facing example: with scale.x 2 the direction is 1, or -1 when isReverseScale is set.
		int direction = 1;

		if (isReverseScale)
		{
			if (transform.localScale.x > 0)
			{
				direction = -1;
			}
			else
			{
				direction = 1;
			}
		}
		else
		{
			if (transform.localScale.x > 0)
			{
				direction = 1;
			}
			else
			{
				direction = -1;
			}
		}

		// Example: with min 1, max 5 and facing 1, a player 3 units to the right and 0.5 units
		// higher is found ahead.
		if (distance <= maxDistance && distance >= minDistance)
		{
			if (targetPos.y <= transform.position.y + 1)
			{
				if (targetPos.y >= transform.position.y - 1)
				{
					if (
						(targetPos.x > transform.position.x && direction > 0) ||
						(targetPos.x < transform.position.x && direction < 0)
						)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	private bool FindBehind()
	{
		Vector2 targetPos = CharacterManager.Instance.transform.position;
		float distance = Vector3.Distance(targetPos, transform.position);
		int direction = 1;

		if (isReverseScale)
		{
			if (transform.localScale.x > 0)
			{
				direction = -1;
			}
			else
			{
				direction = 1;
			}
		}
		else
		{
			if (transform.localScale.x > 0)
			{
				direction = 1;
			}
			else
			{
				direction = -1;
			}
		}

		if (distance <= maxDistance && distance >= minDistance)
		{
			if (targetPos.y <= transform.position.y + 1)
			{
				if (targetPos.y >= transform.position.y - 1)
				{
					if (
						(targetPos.x > transform.position.x && direction < 0) ||
						(targetPos.x < transform.position.x && direction > 0)
						)
					{
						return true;
					}
				}
			}
		}
		return false;
	}
}
