/*
 * Sets the character's horizontal velocity each unpaused frame from left or right input, the
 * facing direction and ground and wall contact, and keeps the vertical component. Update calls the
 * two-argument overload, which uses jumpSpeed in the air, zero against a wall and a slope
 * slowdown. The running flag is set only by the three-argument overload.
 */
using UnityEngine;

public class CharacterWalk : CharacterBehaviour
{
    public bool running;
    public float speed = 6.5f;
    public float jumpSpeed = 5.25f;
    public float runMultiplier = 1.5f;

    protected void Update()
    {
        if (Time.timeScale == 0)
            return;
        // Standing on the ground against a wall leaves horizontal velocity untouched this frame.
        if (collisionState.onGround && collisionState.onWall)
            return;
        CheckMove(InputManager.RIGHT_CLICKED, InputManager.LEFT_CLICKED);
    }

    void CheckMove(bool rightClicked, bool leftClicked, bool runClicked)
    {
        float velocityX;
        if (rightClicked || leftClicked)
        {
            if (collisionState.onWall)
            {
                velocityX = 0;
            }
            else if (!collisionState.onGround)
            {
                velocityX = jumpSpeed;
            }
            else
            {
                velocityX = speed;
                if (runClicked && runMultiplier > 0)
                {
                    velocityX *= this.runMultiplier;
                    this.running = true;
                }
            }
        }
        else
        {
            velocityX = 0;
        }
        // The speed is a magnitude, and the integer value of the facing gives its sign. Which key
        // is held therefore does not matter, only that one of them is.
        float x = velocityX * (int)CharacterBehaviour.direction;
        rigidbody2d.velocity = new Vector2(x, rigidbody2d.velocity.y);
    }


    void CheckMove(bool rightClicked, bool leftClicked)
    {
        if(collisionState.onWall && collisionState.onGround)
            return;
        
        float velocityX = 0;
        if (rightClicked || leftClicked)
        {
            if (collisionState.onWall)
            {
                velocityX = 0;
            }
            else if (!collisionState.onGround)
            {
                velocityX = jumpSpeed;
            }
            else
            {
                velocityX = speed;
            }
        }
        else
        {
            velocityX = 0;
        }
        float x = velocityX * (int)CharacterBehaviour.direction;
        // Moving against the slope divides x by |angle| / 20. Angle 40 halves 6.5 to 3.25; below
        // 20 the speed is kept.
        if(collisionState.angleGround != 0)
        {
            // A positive angle slows only leftward motion and a negative angle slows only
            // rightward motion, judged by the velocity from before this frame's write.
            if(collisionState.angleGround > 0)
            {
                if(rigidbody2d.velocity.x < 0)
                {
                    x /= Mathf.Max(1f, Mathf.Abs(collisionState.angleGround / 20));
                }
            }
            else if(collisionState.angleGround < 0)
            {
                if(rigidbody2d.velocity.x > 0)
                {
                    x /= Mathf.Max(1f, Mathf.Abs(collisionState.angleGround / 20));
                }
            }
        }
        rigidbody2d.velocity = new Vector2(x, rigidbody2d.velocity.y);
    }
}
