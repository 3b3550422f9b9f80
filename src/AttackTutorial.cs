/*
 * Shows the HUD attack widget while a player-tagged collider stays inside this trigger, and hides
 * it again when that collider leaves.
 */
using UnityEngine;

public class AttackTutorial : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(Tag.PLAYER))
        {
            HudTutorial.Instance.EnableAttackWidget();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag(Tag.PLAYER))
        {
            HudTutorial.Instance.DisableAttackWidget();
        }
    }
}
