/*
 * Base for character behaviours: Awake caches the body, both colliders and the collision state
 * from the same object, and ToggleScripts switches every script in dissableScripts on or off at
 * once.
 */
using UnityEngine;

public class CharacterBehaviour : MonoBehaviour
{
    /// <summary>
    /// Static, so one facing direction is shared by every character behaviour.
    /// </summary>
    public static Directions direction = Directions.Right;

    public MonoBehaviour[] dissableScripts = new MonoBehaviour[0];

    protected Rigidbody2D rigidbody2d;
    protected BoxCollider2D boxCollider2d;
    protected CircleCollider2D circleCollider2d;
    protected CharacterCollision collisionState;

    protected virtual void Awake()
    {
        rigidbody2d = GetComponent<Rigidbody2D>();
        boxCollider2d = GetComponent<BoxCollider2D>();
        circleCollider2d = GetComponent<CircleCollider2D>();
        collisionState = GetComponent<CharacterCollision>();
    }

    protected virtual void ToggleScripts(bool value)
    {
        foreach (var script in dissableScripts)
        {
            script.enabled = value;
        }
    }
}
