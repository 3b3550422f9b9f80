/*
 * Shows the HUD tutorial arrow registered under this object's name while a player-tagged collider
 * is inside the trigger, and hides it on exit.
 */
using UnityEngine;

public class ArrowTutorial : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(Tag.PLAYER))
        {
            HudTutorial.Instance.EnableTutorialArrow(name);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag(Tag.PLAYER))
        {
            HudTutorial.Instance.DisableTutorialArrow(name);
        }
    }
}
