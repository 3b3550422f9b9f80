using UnityEngine;

public class HealItem : MonoBehaviour {
    public int quantity;

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Player")) {
            transform.parent.gameObject.SetActive(false);
            EVENT.EventTakingHealItem(quantity);
        }
    }
}
