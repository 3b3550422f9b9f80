/*
 * Adds ground and obstacle probes for walking enemies. Awake places aheadPoint at the left edge of
 * the collider bounds, at mid-height. Both checks start from there: a line cast castBottomLength
 * down against groundLayer, and a box of _frontCastingBoxSize against obstacleLayer.
 */
using UnityEngine;

public class GroundEnemyMain : EnemyMain
{
	[Separator("GroundEnemyMain properties")]
	[Header(" - Collision checker")]
	public LayerMask groundLayer;
	public LayerMask obstacleLayer;
	public Transform aheadPoint;
	public float castBottomLength = 1.0f;
	[SerializeField] private Vector2 _frontCastingBoxSize = new Vector2(0.5f, 0.6f);

	protected override void Awake ()
	{
		base.Awake ();
		// The left edge is center minus extent, taken once at Awake. Example: center x 2 and
		// extent 0.5 give x 1.5.
		aheadPoint.position = new Vector2 (this.collider2d.bounds.center.x - this.collider2d.bounds.extents.x,
			this.collider2d.bounds.center.y);
	}

	protected bool CheckGroundAhead ()
	{
		// Ground counts as ahead when any groundLayer collider crosses the vertical segment below
		// aheadPoint.
		var hit = Physics2D.Linecast (aheadPoint.position, new Vector3 (aheadPoint.position.x, 
			aheadPoint.position.y - castBottomLength), groundLayer);
		if (hit.collider == null) {
			return false;
		}
		return true;
	}

	protected bool CheckObstacleAhead ()
	{
		// With a distance of 0 the box is not swept forward; it tests at aheadPoint itself.
		var hit = Physics2D.BoxCast (aheadPoint.position, _frontCastingBoxSize, 0.0f, 
			Vector2.right * _Direction, 0.0f, obstacleLayer);

		if (hit.collider != null) {
			return true;
		}
		return false;
	}
}
