/*
 * A coin pickup that, when first touched by the player, shows its label and floats its parent up
 * one unit over 0.3 seconds. It then hides and resets the parent and reports quantity through the
 * coin event. Dropped coins switch to the +2 label and double quantity when SavedData.x2CoinDrop
 * is set.
 */
using UnityEngine;

public class PureCoinItem : MonoBehaviour {
    public bool isDropingItem;
    public Sprite add1Text;
    public Sprite add2Text;
    public SpriteRenderer spriteRenderer;

    public int quantity;

    bool _isTaken;

    Vector2 _startPosition;

    void Start () {
        spriteRenderer.sprite = add1Text;
        spriteRenderer.enabled = false; 

        if (isDropingItem && SavedData.x2CoinDrop) {
            spriteRenderer.sprite = add2Text;
            // This runs in Start, once per instance, so pooled reuse does not double the quantity
            // again.
            quantity += quantity;
        }
    }

    void OnEnable () {
        transform.localPosition = Vector2.zero;
        _startPosition = transform.position;
        _isTaken = false;
    }

    void OnTriggerEnter2D (Collider2D collision) {
        // _isTaken blocks repeated contacts during the tween; OnEnable clears it for reuse.
        if (_isTaken) {
            return;
        }
        if (collision.CompareTag (Tag.PLAYER)) {
            _isTaken = true;
            spriteRenderer.enabled = true;

            LeanTween.moveY (transform.parent.gameObject, transform.parent.position.y + 1f, 0.3f).setOnComplete (() => {
                transform.localPosition = Vector2.zero;
                transform.parent.gameObject.SetActive(false);
                spriteRenderer.enabled = false;
                transform.parent.position = _startPosition;
                EVENT.EventTakingCoin(quantity);
            });
            
        }
    }
}
