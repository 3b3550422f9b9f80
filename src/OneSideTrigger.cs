/*
 * Turns a platform collider on when the player enters this trigger from above, and off when the
 * player leaves it or jumps down, so the platform can be passed from below.
 */
using UnityEngine;

public class OneSideTrigger : MonoBehaviour {
    public BoxCollider2D platformCollider2d;

    void Awake()
    {
        EVENT.OnCharacterJumpDown += EVENT_OnCharacterJumpDown;
    }
    void OnDestroy()
    {
        EVENT.OnCharacterJumpDown -= EVENT_OnCharacterJumpDown;
    }

    void EVENT_OnCharacterJumpDown()
    {
        if (gameObject.activeSelf && platformCollider2d.enabled == true)
        {
            platformCollider2d.enabled = false;
        }
    }

    void OnTriggerEnter2D (Collider2D collision) {
        if (collision.CompareTag (Tag.PLAYER)) {
            // The threshold is the collider's top plus offset.y plus 0.4. For example, with center
            // 2, extent 0.5 and offset 0, the player must be above 2.9.
            if (CharacterManager.Instance.transform.position.y > platformCollider2d.bounds.center.y + platformCollider2d.bounds.extents.y + platformCollider2d.offset.y + 0.4f) {
                platformCollider2d.enabled = true;
            }
        }
    }

    void OnTriggerExit2D (Collider2D collision) {
        if (collision.CompareTag (Tag.PLAYER)) {
            platformCollider2d.enabled = false;
        }
    }
}
