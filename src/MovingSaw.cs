/*
 * Moves a saw back and forth along one axis between leftEdge and rightEdge offsets from its spawn
 * point. It reverses early when a circle of collisionRadius overlaps anything on collisionLayer.
 * Start draws the rail and end caps once, and Update polls CheckCondition until the saw is active,
 * then calls AutoMove each frame. Turning uses a signed distance together with the _canTurn gate,
 * and level and respawn events freeze or reset the saw.
 */
using UnityEngine;

[SelectionBase]
public class MovingSaw : MoveableTrap
{
    public MoveAxis axis;
    public LayerMask collisionLayer;
    public Transform leftEdgeObject;
    public Transform rightEdgeObject;
    public Material material;
    public LineRenderer rail;

    public bool allowMove = true;
    public float leftEdge = -3;
    public float rightEdge = 3;
    public float collisionRadius = 0.46f;
    public float moveSpeed = 2;

    private Vector3 _startScale;
    /// <summary>
    /// 1 moves toward leftEdge, -1 toward rightEdge.
    /// </summary>
    private float _direction = 1;
    private bool _canTurn = true;

    private void Start()
    {
        _startScale = transform.localScale;

        Vector2 p1;
        Vector2 p2;
        if(axis == MoveAxis.HORIZONTAL)
        {
            p1 = new Vector2(startPosition.x + leftEdge, startPosition.y);
            p2 = new Vector2(startPosition.x + rightEdge, startPosition.y);
        }
        else
        {
            p1 = new Vector2(startPosition.x, startPosition.y + leftEdge);
            p2 = new Vector2(startPosition.x, startPosition.y + rightEdge);
        }
        leftEdgeObject.position = p1;
        rightEdgeObject.position = p2;

        rail.SetPosition(0, p1);
        rail.SetPosition(1, p2);
        rail.material = material;
        // Tiles the rail texture once every 0.4 units of rail, e.g. a 6-unit span gives 15
        // repeats.
        rail.material.mainTextureScale = new Vector2((rightEdge - leftEdge) / 0.4f, 1);
        rail.sortingLayerName = "Platforms";
        rail.sortingOrder = 1;
        // The caps sit on the same Platforms layer as the rail but are ordered above it (2 over
        // 1).
        leftEdgeObject.GetComponent<SpriteRenderer>().sortingLayerName = "Platforms";
        rightEdgeObject.GetComponent<SpriteRenderer>().sortingLayerName = "Platforms";
        leftEdgeObject.GetComponent<SpriteRenderer>().sortingOrder = 2;
        rightEdgeObject.GetComponent<SpriteRenderer>().sortingOrder = 2;

        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
    }

    private void Update()
    {
        if (!active)
        {
            CheckCondition();
            return;
        }

        AutoMove();
    }

    private void AutoMove()
    {
        if (!allowMove) return;

        Vector2 inputCheckVector;

        if (axis == MoveAxis.HORIZONTAL)
        {
            transform.localScale = new Vector2(_direction * _startScale.x, _startScale.y);
            transform.Translate(Vector3.left * _direction * Time.deltaTime * moveSpeed);

            inputCheckVector = Vector2.right;
        }
        else
        {
            transform.localScale = new Vector2(_startScale.x, -_direction * _startScale.y);
            transform.Translate(Vector3.up * -_direction * Time.deltaTime * moveSpeed);

            inputCheckVector = Vector2.up;
        }

        // The distance from spawn is never negative; multiplying it by -_direction gives a value
        // that is negative while heading to leftEdge and positive while heading to rightEdge.
        var cDis = Vector3.Distance(startPosition, transform.position);

        // With zero distance the cast only reports colliders already overlapping the circle at the
        // current position; a hit converts to true in the condition below.
        var hitObstacle = Physics2D.CircleCast(transform.position, collisionRadius, inputCheckVector * _direction, 0, collisionLayer);

        cDis *= -_direction;
        // An obstacle hit goes through the same _canTurn gate as the edges, so after one reversal
        // further hits are ignored until the saw is back within half an edge range of spawn.
        if (cDis >= rightEdge && cDis >= 0 ||
            cDis <= leftEdge && cDis <= 0 ||
            hitObstacle)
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

        Gizmos.DrawWireSphere(transform.position, collisionRadius);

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

    /// <summary>
    /// Flips at most once per arming; _canTurn must be re-armed in AutoMove before the next flip.
    /// </summary>
    private void ChangeDirection()
    {
        if (_canTurn)
        {
            _direction *= -1;
            _canTurn = false;
        }
    }

    /// <summary>
    /// Puts the saw back at spawn, inactive and heading toward leftEdge; distance 0 re-arms
    /// _canTurn on the first active frame.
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
    /// Does not call the base handler, so DEAD leaves active alone here; the reset waits for the
    /// respawn event and needs resetWhenPlayerDie.
    /// </summary>
    protected override void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
    {
        if (e.characterState == CharacterState.REPSAWN)
        {
            if (resetWhenPlayerDie)
                Reset();
        }
    }

    /// <summary>
    /// Completion freezes the saw where it is; ND_HALF_REPLAYING sends it back through Reset.
    /// </summary>
    private void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        if (e.levelState == LevelState.COMPLETED)
        {
            allowMove = false;
        }

        if (e.levelState == LevelState.ND_HALF_REPLAYING)
        {
            Reset();
        }
    }
}
