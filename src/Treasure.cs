/*
 * A chest that opens once when the player touches it, places a single coin bag at its position and
 * adds one to SavedData.totalChests. Its override replaces Item's reactivation: on
 * ND_HALF_REPLAYING it takes back an opened chest's count and closes it.
 */
using UnityEngine;

public class Treasure : Item {
    public GameObject coinBag;
    public Sprite openSprite;
    public Sprite closeSprite;
    public int coinEstimate;
    bool _isOpen;
    SpriteRenderer _spriteRenderer;
    GameObject _coinBagTemp;

    void Start () {
        _spriteRenderer = GetComponent<SpriteRenderer> ();
        _spriteRenderer.sprite = closeSprite;
    }

    protected override void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e) {
        if (e.levelState == LevelState.ND_HALF_REPLAYING) {
            if (_isOpen) {
                SavedData.totalChests--;
            }
            _isOpen = false;
            _spriteRenderer.sprite = closeSprite;
        }
    }

    void OnTriggerEnter2D (Collider2D collision) {
        if (_isOpen) {
            return;
        }
        if (collision.CompareTag (Tag.PLAYER)) {
            _isOpen = true;
            _spriteRenderer.sprite = openSprite;
            // The bag is instantiated on the first opening and moved and reactivated on later
            // ones.
            if (_coinBagTemp == null) {
                _coinBagTemp = Instantiate (coinBag, transform.position, transform.rotation);
            } else {
                _coinBagTemp.transform.position = transform.position;
                _coinBagTemp.SetActive (true);
            }
            SavedData.totalChests++;
            NB_Singleton<SFXManager>.Instance.PlayChestOpenSFX();
        }
    }
}
