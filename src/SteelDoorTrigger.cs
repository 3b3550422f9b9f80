/*
 * Hides the parent's collider and sprite whenever this trigger is enabled or disabled. When the
 * player enters, it shows them and raises the trap-door event so every active trigger shows its
 * own parent door too.
 */
using UnityEngine;

public class SteelDoorTrigger : MonoBehaviour {
    void Start () {
       EVENT.OnTrapDoorActived += EVENT_OnTrapDoorActived;
    }

    void OnEnable() {
        transform.parent.GetComponent<BoxCollider2D>().enabled = false;
        transform.parent.GetComponent<SpriteRenderer>().enabled = false;
    }

    void OnDisable()
    {
        transform.parent.GetComponent<BoxCollider2D>().enabled = false;
        transform.parent.GetComponent<SpriteRenderer>().enabled = false;
    }

    void OnDestroy()
    {
        EVENT.OnTrapDoorActived -= EVENT_OnTrapDoorActived;
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.CompareTag (Tag.PLAYER)) {
            transform.parent.GetComponent<SpriteRenderer>().enabled = true;
            transform.parent.GetComponent<BoxCollider2D>().enabled = true;
            EVENT.EventTrapDoorActived ();
        }
    }

    void EVENT_OnTrapDoorActived () {
        // Triggers stay subscribed while inactive, so this check keeps inactive ones from showing
        // their doors.
        if (gameObject.activeSelf == true)
        {
            transform.parent.GetComponent<SpriteRenderer>().enabled = true;
            transform.parent.GetComponent<BoxCollider2D>().enabled = true;
        }
    }
}
