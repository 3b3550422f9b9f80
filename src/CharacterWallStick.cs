/// <summary>
/// While the hero touches a wall the scripts in dissableScripts are switched off (every frame, so
/// a subclass may refuse it on the ground); leaving the wall switches them back on.
/// </summary>
public class CharacterWallStick : CharacterBehaviour
{
    internal bool onWallDetected;

    protected virtual void Update()
    {
        if (collisionState.onWall)
        {
            if (!onWallDetected)
            {
                onWallDetected = true;
                OnStick();
            }
            ToggleScripts(false);
        }
        else if (onWallDetected)
        {
            onWallDetected = false;
            ToggleScripts(true);
            OffWall();
        }
    }

    protected virtual void OnStick()
    {
    }

    protected virtual void OffWall()
    {
    }
}
