/*
 * Shows the HUD double-jump widget while a player-tagged collider stays inside this trigger, and
 * hides it again when that collider leaves.
 */
using UnityEngine;

public class DoubleJumpTutorial : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(Tag.PLAYER))
        {
            HudTutorial.Instance.EnableDoubleJumpWidget();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag(Tag.PLAYER))
        {
            HudTutorial.Instance.DisableDoubleJumpWidget();
        }
    }
}
