/*
 * Throws the chakram projectile out in a straight line for range units along forceDirection, then
 * flies it back to the character and deactivates it. The throw sign comes from the character's
 * facing and is reversed when clinging to a wall in the air. That same sign sets the sprite's x
 * scale and the animator's direction parameter.
 */
using UnityEngine;

public class Chakram : CharacterProjectile
{
    private float _startDistance;
    private Vector2 _offsetDistance;

    private Animator _animator;

    private void Start()
    {
        _animator = GetComponent<Animator>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
        _animator.Rebind();
        // Left gives -1 and any other facing gives 1. The sign is reversed when the character is
        // on a wall but not on the ground.
        int direction = (CharacterManager.Instance.GetDirection() == Directions.Left) ? -1 : 1;
        if (CharacterManager.Instance.IsOnWall() && !CharacterManager.Instance.IsOnGround())
        {
            direction *= -1;
        }
        _offsetDistance = forceDirection * range * direction;
        transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * direction, transform.localScale.y, transform.localScale.z);
        _animator.SetInteger("direction", direction);
        _animator.Play("Chakram_left");



        // Four collinear points at 0, 1/3, 2/3 and 1 of the offset make the Bezier path a straight
        // line. For example, start (0,0) and offset (6,0) give (0,0), (2,0), (4,0), (6,0).
        var pathPoints = new Vector3[4];
        pathPoints[0] = startPostion;
        pathPoints[1] = new Vector3(startPostion.x + _offsetDistance.x * 1 / 3, startPostion.y + _offsetDistance.y * 1 / 3);
        pathPoints[2] = new Vector3(startPostion.x + _offsetDistance.x * 2 / 3, startPostion.y + _offsetDistance.y * 2 / 3);
        pathPoints[3] = new Vector3(startPostion.x + _offsetDistance.x * 3 / 3, startPostion.y + _offsetDistance.y * 3 / 3);
        var path = new LTBezierPath(pathPoints);
        _startDistance = Vector3.Distance(startPostion, pathPoints[3]);
        // The spin speeds up with flight time. A distance of 6 at speed 12 takes 0.5 s and gives
        // an animator speed of 1.5.
        _animator.speed = 1 + _startDistance / speed;
        LeanTween.move(gameObject, path, _startDistance / speed).setOnComplete(() =>
        {
            MoveBackToCharacter(direction);
        });
    }

    /// <summary>
    /// The return time is worked out from the distance at the moment the outward flight ends, which
    /// keeps the trip back near the projectile's speed.
    /// </summary>
    private void MoveBackToCharacter(int direction)
    {
        _animator.SetInteger("direction", direction);
        var distance = Vector3.Distance(gameObject.transform.position, CharacterManager.Instance.transform.position);
        LeanTween.move(gameObject, CharacterManager.Instance.transform, distance / speed).setOnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
