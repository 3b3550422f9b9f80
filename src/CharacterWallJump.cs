/*
 * When B is pressed on a wall, flips the facing and launches the character. From a wall in the air
 * it uses jumpVelocity with x signed by the new facing. From a wall while grounded it goes
 * straight up at jumpVelocity.y. Scripts are switched off through ToggleScripts(false) and
 * restored after resetDelay. Meanwhile jumpingOffWall blocks another wall jump.
 */
using UnityEngine;

public class CharacterWallJump : CharacterBehaviour
{
    public Vector2 jumpVelocity = new Vector2(5, 11);

    public float resetDelay = 0.35f;

    public bool jumpingOffWall;
    private float timeElapsed;

    private void Update()
    {
        if (Time.timeScale == 0)
            return;
        if (collisionState.onWall && !collisionState.onGround)
        {
            if (InputManager.B_CLICKED && !jumpingOffWall)
            {
                CharacterBehaviour.direction = (CharacterBehaviour.direction == Directions.Right) ? Directions.Left : Directions.Right;
                rigidbody2d.velocity = new Vector2(jumpVelocity.x * (int)CharacterBehaviour.direction, jumpVelocity.y);
                NB_Singleton<SFXManager>.Instance.PlayJumpClip();
                ToggleScripts(false);
                jumpingOffWall = true;
            }
        }
        else if (collisionState.onWall && collisionState.onGround)
        {
            if (InputManager.B_CLICKED && !jumpingOffWall)
            {
                CharacterBehaviour.direction = (CharacterBehaviour.direction == Directions.Right) ? Directions.Left : Directions.Right;
                rigidbody2d.velocity = new Vector2( 0f , jumpVelocity.y);
                NB_Singleton<SFXManager>.Instance.PlayJumpClip();
                ToggleScripts(false);
                jumpingOffWall = true;
            }
        }
        if (jumpingOffWall)
        {
            timeElapsed += Time.deltaTime;
            // The timer starts on the jump frame and must exceed 0.35 s by default. It then resets
            // to zero for the next wall jump.
            if (timeElapsed > this.resetDelay)
            {
                ToggleScripts(true);
                jumpingOffWall = false;
                timeElapsed = 0;
            }
        }
    }
}
