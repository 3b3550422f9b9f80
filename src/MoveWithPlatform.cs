/*
 * Gives the character a moving platform's velocity while standing on one with no jump or move
 * input held.
 */
using UnityEngine;

public class MoveWithPlatform : CharacterBehaviour
{

    private void Update()
    {
        if (!object.ReferenceEquals(collisionState.onMovingPlatform.collider, null) && !InputManager.B_CLICKED && !InputManager.LEFT_CLICKED && !InputManager.RIGHT_CLICKED)
        {
            rigidbody2d.velocity = collisionState.onMovingPlatform.collider.GetComponent<MovingPlatform>().velocity;
        }
    }
}
