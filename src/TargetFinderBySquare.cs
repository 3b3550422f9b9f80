/*
 * Tests whether the player lies inside a box offset from this object, mirroring the horizontal
 * offset to the facing side given by the sign of localScale.x, inverted when isReverseScale is
 * set.
 */
using UnityEngine;

public class TargetFinderBySquare : TargetFinder
{

	public Bounds searchingBound;

	private Bounds _realBound;

	public bool isReverseScale = false;



	/// <summary>
	/// Only the extents matter here; the centre is recomputed on each FoundTarget call.
	/// </summary>
	void Start()
	{
		_realBound.extents = searchingBound.extents;
		_realBound.center = new Vector2(transform.position.x + searchingBound.center.x, transform.position.y + searchingBound.center.y);
	}

	public override bool FoundTarget()
	{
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

		// Example: with an offset of (2,0), facing -1 and the object at (10,0), the box centre is
		// (8,0).
		_realBound.center = new Vector2(transform.position.x + searchingBound.center.x * direction, transform.position.y + searchingBound.center.y);

		float maxHeight = _realBound.center.y + _realBound.extents.y;
		float minHeight = _realBound.center.y - _realBound.extents.y;

		float maxWidth = _realBound.center.x + _realBound.extents.x;
		float minWidth = _realBound.center.x - _realBound.extents.x;

		// Box edges are inclusive.
		return CharacterManager.Instance.transform.position.x <= maxWidth
			&& CharacterManager.Instance.transform.position.x >= minWidth
			&& CharacterManager.Instance.transform.position.y <= maxHeight
			&& CharacterManager.Instance.transform.position.y >= minHeight;
	}
}
