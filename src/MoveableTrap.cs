/*
 * Base for traps that stay idle until an activation rule is met and that remember their spawn pose
 * so they can be put back after the player dies. Subclasses poll CheckCondition while active is
 * false. The DEAD handler clears active and, if resetWhenPlayerDie is set, restores position and
 * rotation.
 */
using UnityEngine;

public class MoveableTrap : Trap
{
    [SerializeField] protected bool moveAnyway;                            //set true when do not want condition to active trap
    [SerializeField] protected ActiveCondition activeCondition;              //depend on condition to activate trap
    [SerializeField] protected MoveableTrap anotherTrap;                     //follow active state of this trap
    [SerializeField] protected float distanceToActive = 20;

    public bool resetWhenPlayerDie;

    protected bool active;
    /// <summary>
    /// Captured in Awake so that subclass Start methods can already use it.
    /// </summary>
    protected Vector3 startPosition;   // for auto reset;
    protected Quaternion startQuaternion;

    protected override void Awake()
    {
        base.Awake();

        startPosition = transform.position;
        startQuaternion = transform.rotation;
        EVENT.OnCharacterStateChanged += EVENT_OnCharacterStateChanged;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EVENT.OnCharacterStateChanged -= EVENT_OnCharacterStateChanged;
    }

    protected virtual void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
    {
        switch (e.characterState)
        {
            case CharacterState.DEAD:
                active = false;
                if (resetWhenPlayerDie)
                {
                    transform.position = startPosition;
                    transform.rotation = startQuaternion;
                }
                break;
        }
    }

    /// <summary>
    /// The distance and linked-trap rules only ever set active to true, so once on it stays on
    /// until a death or a subclass reset clears it; moveAnyway overrides every rule, and any other
    /// condition value forces active off.
    /// </summary>
    protected virtual void CheckCondition()
    {
        if (moveAnyway)
        {
            active = true;
            return;
        }

        if (activeCondition == ActiveCondition.DistanceToPlayer)
        {
            var cDis = Vector2.Distance(transform.position, CharacterManager.Instance.transform.position);
            if (cDis < distanceToActive) active = true;
        }
        else if (activeCondition == ActiveCondition.AnotherActive)
        {
            if (anotherTrap.active) active = true;
        }
        else
        {
            active = false;
        }
    }
}
