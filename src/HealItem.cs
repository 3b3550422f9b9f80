/*
 * A health pickup whose trigger hides its parent object and reports quantity through the heal
 * event.
 */
using UnityEngine;

public class HealItem : MonoBehaviour {
    public int quantity;

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag(Tag.PLAYER)) {
            transform.parent.gameObject.SetActive(false);
            EVENT.EventTakingHealItem(quantity);
        }
    }
}
