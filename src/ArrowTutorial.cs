using UnityEngine;

public class ArrowTutorial : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            HudTutorial.Instance.EnableTutorialArrow(name);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            HudTutorial.Instance.DisableTutorialArrow(name);
        }
    }
}
