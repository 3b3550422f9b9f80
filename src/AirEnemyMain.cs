/*
 * Gives an enemy a forward obstacle probe: Awake places aheadPoint at its collider's left edge,
 * and CheckObstacleAhead box-casts there against obstacleLayer.
 */
using UnityEngine;

/// <summary>
/// dumpleton
/// power ranger
/// </summary>
public class AirEnemyMain : EnemyMain
{

	[Separator("{AirEnemyMain properties}")]
	[Header(" - Collision checker")]
	public LayerMask obstacleLayer;
	public Transform aheadPoint;

	[SerializeField]
	Vector2 _frontCastingBoxSize = new Vector2(
		0.5f,
		0.6f
	);

	protected override void Awake ()
	{
		base.Awake ();

		// A collider centered at (2,1) with half-width 0.5 puts the point at (1.5,1).
		aheadPoint.position = new Vector2( collider2d.bounds.center.x - collider2d.bounds.extents.x,
			collider2d.bounds.center.y);
	}

	protected bool CheckObstacleAhead ()
	{
		// With distance 0 the cast only reports colliders already overlapping the box at
		// aheadPoint.
		if ( Physics2D.BoxCast( aheadPoint.position, _frontCastingBoxSize, 0f,
			Vector2.right * _Direction, 0f, obstacleLayer).collider != null)
			return true;

		return false;
	}

}
