/*
 * While a wall is detected in the air, forces the fall speed to slideVelocity each frame, doubled
 * while A is held (-1 becomes -2). It also moves a detached dust effect to the character every
 * dustSpawnDelay seconds. The dust is hidden whenever the slide stops.
 */
using UnityEngine;

public class CharacterWallSlide : CharacterWallStick
{
    public float slideVelocity = -1f;
    public float slideMultiplier = 2f;
    public GameObject dustSlideEffect;

    public float dustSpawnDelay = 0.7f;
    private float _timeElapsed;

    void Start()
    {
        dustSlideEffect.SetActive(false);
        // Unparenting leaves each dust effect where it was placed instead of following the
        // character.
        dustSlideEffect.transform.parent = null;
    }

    protected override void Update()
    {
        if (Time.timeScale == 0)
            return;
        base.Update();
        if (onWallDetected && !collisionState.onGround)
        {
            var y = slideVelocity;
            if (NB_Singleton<InputManager>.Instance.GetButtonValue(Buttons.A))
            {
                y *= slideMultiplier;
            }
            rigidbody2d.velocity = new Vector3(rigidbody2d.velocity.x, y);
            // The first dust appears only after 0.7 s of sliding, because OffWall resets the
            // timer.
            if (_timeElapsed > dustSpawnDelay)
            {
                dustSlideEffect.SetActive(true);
                dustSlideEffect.transform.position = transform.position;
                dustSlideEffect.transform.localScale = transform.localScale;
                _timeElapsed = 0;
            }
            _timeElapsed += Time.deltaTime;
        }
        else
        {
            dustSlideEffect.SetActive(false);
        }
    }

    /// <summary>
    /// A request to disable is skipped while grounded; a request to enable always goes through.
    /// </summary>
    protected override void ToggleScripts(bool value)
    {
        if (collisionState.onGround && !value)
            return;
        foreach (var script in dissableScripts)
        {
            script.enabled = value;
        }
    }

    protected override void OnStick()
    {
        rigidbody2d.velocity = Vector2.zero;
    }

    protected override void OffWall()
    {
        _timeElapsed = 0;
    }

    private void InvokeDisableDust()
    {
        dustSlideEffect.SetActive(false);
    }
}
