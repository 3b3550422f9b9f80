/*
 * A collectible key: when a living player touches it, it is handed to the object generator to
 * disable and a pickup sound plays. FreeKey marks it free and tosses it up.
 */
using System;
using UnityEngine;

public class Key : MonoBehaviour {
    public bool freeKey;

    public void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag (Tag.PLAYER) && CharacterManager.Instance.GetCharState() == CharacterState.ALIVE) {
            NB_Singleton<ObjectGenerator>.Instance.DisableKey(gameObject);
            NB_Singleton<SFXManager>.Instance.PlayPickUpKeySFX();
        }
    }

    internal void FreeKey() {
        freeKey = true;
        // The integer Range gives a horizontal force from -6 to 5.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-6, 6), 6f));
    }
}
