/*
 * Fires a directional trap at the player. While the trap is enabled it polls at
 * TrapConfig.FREQUENCY, and when the player is near, a linecast along the trap's facing finds them
 * and starts one fire cycle. The cycle shows the active sprite and emission, enables the edge
 * collider after DELAY_FIRE, turns everything off after DELAY_STOP and rests for DELAY_RELOAD.
 * Disabling stops the coroutine, and OnDisable returns the visuals and collider to idle.
 */
using System.Collections;
using UnityEngine;

public class TriggerTrap : Trap
{
    public TriggerDirection direction;
    public float triggerRange = 4;
    public ParticleSystem fireEffect;
    public LayerMask characterLayer;
    public Sprite inactiveSprite, activeSprite;

    private EdgeCollider2D _edgeCollider;
    private SpriteRenderer _spriteRenderer;
    private ParticleSystem.EmissionModule emission;

    private bool _firstUpdate = true;

    private void Start()
    {
        _edgeCollider = GetComponent<EdgeCollider2D>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        emission = fireEffect.emission;
        emission.enabled = false;
        _spriteRenderer.sprite = inactiveSprite;
    }

    private void OnEnable()
    {
        StartCoroutine(UpdateTrap());
    }

    private void OnDisable()
    {
        _edgeCollider.enabled = false;
        _spriteRenderer.sprite = inactiveSprite;
        emission.enabled = false;
    }

    private IEnumerator UpdateTrap()
    {
        // On the first enable OnEnable runs before Start, so this wait lets Start fetch the
        // collider and renderer before the loop uses them.
        if (_firstUpdate)
        {
            yield return new WaitForSeconds(0.5f);
            _firstUpdate = false;
        }
        while (true)
        {
            var offset = CharacterManager.Instance.transform.position - transform.position;
            var sqrLen = offset.sqrMagnitude;
            // Squared-distance gate before the cast: with triggerRange 4 the threshold is 17,
            // about 4.12 units.
            if (sqrLen < triggerRange * triggerRange + 1)
            {
                Vector2 castPoint;
                bool hit;
                if (direction == TriggerDirection.HORIZONTAL)
                {
                    // Scaling by localScale.x makes a negative scale cast the other way and a
                    // larger scale cast further.
                    castPoint = new Vector2(transform.position.x + triggerRange * transform.localScale.x, transform.position.y);
                    hit = Physics2D.Linecast(transform.position,castPoint, characterLayer);
                }
                else
                {
                    castPoint = new Vector2(transform.position.x, transform.position.y + triggerRange * transform.localScale.y);
                    hit = Physics2D.Linecast(transform.position, castPoint, characterLayer);
                }

                if (hit)
                {
                    _spriteRenderer.sprite = activeSprite;
                    emission.enabled = true;

                    yield return TrapConfig.DELAY_FIRE;
                    _edgeCollider.enabled = true;

                    yield return TrapConfig.DELAY_STOP;
                    emission.enabled = false;
                    _edgeCollider.enabled = false;

                    _spriteRenderer.sprite = inactiveSprite;
                    
                    yield return TrapConfig.DELAY_RELOAD;
                }
            }

            yield return TrapConfig.FREQUENCY;
        }
    }

    /// <summary>
    /// Draws the same cast line the trap uses, from its position to the scaled end point.
    /// </summary>
    void OnDrawGizmos()
    {
        Vector2 drawEndPoint;
        if (direction == TriggerDirection.HORIZONTAL)
        {
            drawEndPoint = new Vector2(transform.position.x + triggerRange * transform.localScale.x, transform.position.y);
        }
        else
        {
            drawEndPoint = new Vector2(transform.position.x, transform.position.y + triggerRange * transform.localScale.y);
        }
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, drawEndPoint);
    }
}
