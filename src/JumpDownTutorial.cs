using UnityEngine;

public class JumpDownTutorial : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            NB_Singleton<HudTutorial>.Instance.EnableJumpDownWidget();
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            NB_Singleton<HudTutorial>.Instance.DisableJumpDownWidget();
        }
    }
}
