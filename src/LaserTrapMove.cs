/*
 * Slides a laser emitter back and forth along one axis between two offsets from its spawn point,
 * and casts straight down to size the beam, its edge collider and the fire particle to whatever it
 * hits. Start lays out the rail and end markers once. Update polls the inherited CheckCondition
 * until the trap is active, then runs AutoMove and CastBelow each frame. Level and character
 * events freeze or reset the movement state.
 */
using UnityEngine;

public class LaserTrapMove : MoveableTrap
{
    [Header("Movement")]
    public MoveAxis axis;
    public LayerMask collisionLayer;

    /// <summary>
    /// Cleared when the level completes and set again by Reset; while it is false AutoMove does
    /// nothing, but the beam keeps casting.
    /// </summary>
    public bool allowMove = true;
    public float collisionRadius = 0.46f;
    public float leftEdge = -3;
    public float rightEdge = 3;
    public float moveSpeed = 2;
    public LayerMask castLayers;
    public EdgeCollider2D laserCollider2D;

    [Header("Drawing")]
    public Transform leftEdgeObject;
    public Transform rightEdgeObject;
    public Transform fireParticle;
    public LineRenderer laserRayRenderer;
    public LineRenderer railRenderer;

    [Header("Casting & Scaning")]
    public float castRange = 12;
    private Vector3 _startScale;
    private float _direction = 1;
    /// <summary>
    /// Gate that allows only one flip per edge; each flip clears it and AutoMove re-arms it.
    /// </summary>
    private bool _canTurn = true;

    private void Start()
    {
        _startScale = transform.localScale;
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;

        // startPosition was captured in the base Awake, which runs before Start, so the rail is
        // laid out around the spawn point.
        Vector2 p1;
        Vector2 p2;
        if(axis == MoveAxis.HORIZONTAL)
        {
            p1 = new Vector2(startPosition.x + leftEdge, startPosition.y);
            p2 = new Vector2(startPosition.x + rightEdge, startPosition.y);
        }
        else
        {
            p1 = new Vector2(startPosition.x , startPosition.y + leftEdge);
            p2 = new Vector2(startPosition.x, startPosition.y + rightEdge);
        }

        leftEdgeObject.position = p1;
        rightEdgeObject.position = p2;

        railRenderer.SetPosition(0, p1);
        railRenderer.SetPosition(1, p2);

        // Tiles the rail texture once per 0.4 units of rail length, e.g. edges -3 and 3 give a
        // scale of 15.
        railRenderer.material.mainTextureScale = new Vector2((rightEdge - leftEdge) / 0.4f, 1);
        railRenderer.sortingLayerName = "Trap";
        railRenderer.sortingOrder = 1;

        laserRayRenderer.sortingLayerName = "Trap";
        laserRayRenderer.sortingOrder = 1;
    }

    private void Update()
    {
        //auto turn on when player close
        if (!active)
        {
            CheckCondition();
        }
        else
        {
            AutoMove();
            CastBelow();
        }
    }

    private void AutoMove()
    {
        if (!allowMove) return;

        //move dependenced on axis
        if (axis == MoveAxis.HORIZONTAL)
        {
            transform.localScale = new Vector2(_direction * _startScale.x, _startScale.y);
            transform.Translate(Vector3.left * _direction * Time.deltaTime * moveSpeed);
        }
        else
        {
            transform.localScale = new Vector2(_startScale.x, -_direction * _startScale.y);
            transform.Translate(Vector3.up * -_direction * Time.deltaTime * moveSpeed);
        }

        //compress move on edge
        var cDis = Vector3.Distance(startPosition, transform.position);
        cDis *= -_direction;
        // With edges -3 and 3: heading left, a distance of 3 gives -3 and flips _direction to -1;
        // the next frame the same distance reads +3 and would flip straight back, but _canTurn is
        // now false, so nothing happens until the trap is within 1.5 of spawn.
        if ((cDis >= rightEdge && cDis >= 0) || 
            (cDis <= leftEdge && cDis <= 0))
        {
            ChangeDirection();
        }

        //carefully to not lose "effect" of turn compression
        if ((cDis <= rightEdge / 2f && cDis >= 0) || 
            (cDis >= leftEdge / 2f && cDis <= 0))
        {
            _canTurn = true;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        if (Application.isPlaying)
        {
            if (axis == MoveAxis.HORIZONTAL)
            {
                Gizmos.DrawLine(transform.position, new Vector3(startPosition.x + rightEdge, startPosition.y, startPosition.z));
                Gizmos.DrawLine(transform.position, new Vector3(startPosition.x + leftEdge, startPosition.y, startPosition.z));
            }
            else
            {
                Gizmos.DrawLine(transform.position, new Vector3(startPosition.x, startPosition.y + rightEdge, startPosition.z));
                Gizmos.DrawLine(transform.position, new Vector3(startPosition.x, startPosition.y + leftEdge, startPosition.z));
            }
        }
        else
        {
            if (axis == MoveAxis.HORIZONTAL)
            {
                Gizmos.DrawLine(transform.position, new Vector3(transform.position.x + rightEdge, transform.position.y, transform.position.z));
                Gizmos.DrawLine(transform.position, new Vector3(transform.position.x + leftEdge, transform.position.y, transform.position.z));
            }
            else
            {
                Gizmos.DrawLine(transform.position, new Vector3(transform.position.x, transform.position.y + rightEdge, transform.position.z));
                Gizmos.DrawLine(transform.position, new Vector3(transform.position.x, transform.position.y + leftEdge, transform.position.z));
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
    }

    private void ChangeDirection()
    {
        if(_canTurn)
        {
            _direction *= -1;
            _canTurn = false;
        }
    }

    /// <summary>
    /// Returns to spawn, inactive and heading toward leftEdge; at distance 0 the first active
    /// AutoMove re-arms _canTurn at once.
    /// </summary>
    private void Reset()
    {
        transform.position = startPosition;
        active = false;
        _canTurn = false;
        allowMove = true;
        _direction = 1;
    }

    /// <summary>
    /// Casts in world space straight down from the emitter for castRange units against castLayers;
    /// the line renderer gets world positions, while the collider points and the particle get
    /// offsets below the emitter in local space.
    /// </summary>
    private void CastBelow()
    {
        RaycastHit2D cast = Physics2D.Linecast(transform.position, new Vector2(transform.position.x, transform.position.y - castRange), castLayers);
        Debug.DrawLine(transform.position, new Vector2(transform.position.x, transform.position.y - castRange), Color.blue);

        if (cast.collider != null)
        {
            Debug.DrawLine(transform.position, cast.point, Color.red);

            laserRayRenderer.SetPosition(0, transform.position);
            laserRayRenderer.SetPosition(1, cast.point);

            laserCollider2D.points = new[] { Vector2.zero, new Vector2(0, -cast.distance) };
            fireParticle.localPosition = new Vector2(0, -cast.distance);
        }
        else
        {
            laserRayRenderer.SetPosition(0, transform.position);
            laserRayRenderer.SetPosition(1, new Vector2(transform.position.x, transform.position.y - castRange));

            laserCollider2D.points = new[] { Vector2.zero, new Vector2(0, -castRange) };
            fireParticle.localPosition = new Vector2(0, -castRange);
        }
    }

    /// <summary>
    /// Replaces the base handler without calling it, so a DEAD event no longer clears active here;
    /// instead the trap resets on respawn, if resetWhenPlayerDie is set.
    /// </summary>
    protected override void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
    {
        if (e.characterState == CharacterState.REPSAWN)
        {
            if (resetWhenPlayerDie)
                Reset();
        }
    }

    private void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        if(e.levelState == LevelState.COMPLETED)
        {
            allowMove = false;
        }

        if(e.levelState == LevelState.ND_HALF_REPLAYING)
        {
            Reset();
        }
    }
}
