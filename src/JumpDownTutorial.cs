/*
 * Shows the jump-down hint while a player-tagged collider is inside this 2D trigger and hides it
 * on exit; other colliders are ignored.
 */
using UnityEngine;

public class JumpDownTutorial : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(Tag.PLAYER))
        {
            NB_Singleton<HudTutorial>.Instance.EnableJumpDownWidget();
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag(Tag.PLAYER))
        {
            NB_Singleton<HudTutorial>.Instance.DisableJumpDownWidget();
        }
    }
}
