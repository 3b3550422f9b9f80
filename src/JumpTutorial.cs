/*
 * Shows the jump hint while a player-tagged collider is inside this 2D trigger and hides it on
 * exit; other colliders are ignored.
 */
using UnityEngine;

public class JumpTutorial : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(Tag.PLAYER))
        {
            NB_Singleton<HudTutorial>.Instance.EnableJumpWidget();
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.CompareTag(Tag.PLAYER))
        {
            NB_Singleton<HudTutorial>.Instance.DisableJumpWidget();
        }
    }
}
