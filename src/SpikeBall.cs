/*
 * Launches a physics ball with a random push each time it is enabled, and puts it back at its
 * spawn point when it is disabled or on ND_HALF_REPLAYING.
 */
using System;
using UnityEngine;

[SelectionBase]
public class SpikeBall : Trap
{
    public int minForce;
    public int maxForce;

    private Vector2 _startPosition;

    private void Start()
    {
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;

        _startPosition = transform.position;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
    }

    private void OnEnable()
    {
        var force = new Vector2();
        // The int overload of Random.Range excludes its maximum, so forces 100 and 200 yield 100
        // to 199 on each axis.
        force.x = UnityEngine.Random.Range(minForce, maxForce);
        force.y = UnityEngine.Random.Range(minForce, maxForce);
        GetComponent<Rigidbody2D>().AddForce(force);
    }

    private void OnDisable()
    {
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        transform.position = _startPosition;
    }

    private void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        if(e.levelState == LevelState.ND_HALF_REPLAYING)
        {
            transform.position = _startPosition;
        }
    }
}
