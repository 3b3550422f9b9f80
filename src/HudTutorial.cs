/*
 * Holds the tutorial HUD widgets and lets trigger zones show or hide them. The trigger scripts
 * call the paired Enable and Disable methods as the player enters and leaves. A DEAD character
 * state hides the six action prompts at once.
 */
using UnityEngine;

public class HudTutorial : NB_Singleton<HudTutorial>
{
    public GameObject doubleJumpWidget;
    public GameObject jumpWidget;
    public GameObject jumpDownWidget;
    public GameObject wallJumpWidget;
    public GameObject attackWidget;
    public GameObject keyWidget;
    public GameObject goRightArrow;
    public GameObject goUpArrow;
    public GameObject goDownArrow;

    void Start()
    {
        EVENT.OnCharacterStateChanged += EVENT_OnCharacterStateChanged;
    }

    void OnDestroy()
    {
        EVENT.OnCharacterStateChanged -= EVENT_OnCharacterStateChanged;
    }

    void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
    {
        // The arrows are not hidden on death; only the six action prompts are.
        if (e.characterState == CharacterState.DEAD)
        {
            this.jumpWidget.SetActive(false);
            this.doubleJumpWidget.SetActive(false);
            this.wallJumpWidget.SetActive(false);
            this.jumpDownWidget.SetActive(false);
            this.attackWidget.SetActive(false);
            this.keyWidget.SetActive(false);
        }
    }

    /// <summary>
    /// Each Enable and Disable pair only toggles one widget. Nothing counts overlapping zones, so
    /// leaving any one of them hides the widget.
    /// </summary>
    internal void EnableJumpWidget()
    {
        this.jumpWidget.SetActive(true);
    }

    internal void DisableJumpWidget()
    {
        this.jumpWidget.SetActive(false);
    }

    internal void EnableDoubleJumpWidget()
    {
        this.doubleJumpWidget.SetActive(true);
    }

    internal void DisableDoubleJumpWidget()
    {
        this.doubleJumpWidget.SetActive(false);
    }

    internal void EnableWallJumpWidget()
    {
        this.wallJumpWidget.SetActive(true);
    }

    internal void DisableWallJumpWidget()
    {
        this.wallJumpWidget.SetActive(false);
    }

    internal void EnableJumpDownWidget()
    {
        this.jumpDownWidget.SetActive(true);
    }

    internal void DisableJumpDownWidget()
    {
        this.jumpDownWidget.SetActive(false);
    }

    internal void EnableAttackWidget()
    {
        this.attackWidget.SetActive(true);
    }

    internal void DisableAttackWidget()
    {
        this.attackWidget.SetActive(false);
    }

    internal void EnableKeyWidget()
    {
        this.keyWidget.SetActive(true);
    }

    internal void DisableKeyWidget()
    {
        this.keyWidget.SetActive(false);
    }

    /// <summary>
    /// Picks the arrow by the trigger's name; any other string does nothing.
    /// </summary>
    internal void EnableTutorialArrow(string trigger)
    {
        if (trigger == "GoRightArrowTrigger")
        {
            this.goRightArrow.SetActive(true);
        }
        else if (trigger == "GoUpArrowTrigger")
        {
            this.goUpArrow.SetActive(true);
        }
        else if (trigger == "GoDownArrowTrigger")
        {
            this.goDownArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Matches the same three names as EnableTutorialArrow, so each arrow is hidden by the trigger
    /// that showed it.
    /// </summary>
    internal void DisableTutorialArrow(string trigger)
    {
        if (trigger == "GoRightArrowTrigger")
        {
            this.goRightArrow.SetActive(false);
        }
        else if (trigger == "GoUpArrowTrigger")
        {
            this.goUpArrow.SetActive(false);
        }
        else if (trigger == "GoDownArrowTrigger")
        {
            this.goDownArrow.SetActive(false);
        }
    }
}
