/*
 * Runs one shop entry for a projectile. Initialize looks the id up in projectileCollection, fills
 * the labels and picks one of three looks from saved data: unowned with price and coin, owned with
 * an enabled Equip button, or current with a disabled Equiped button. BuyOrEquipItem_Pressed
 * either buys through a confirm popup or equips at once, writes SavedData and raises
 * EVENT.EventBoughtAnItem. Every entry listens to that event and drops from Equiped back to Equip
 * when another projectile became current, so the equipped look moves between entries. ReSync
 * redraws the owned looks from saved data.
 */
using UnityEngine;

public class ItemShop : MonoBehaviour {

    private bool 		_isDefault;
    private string 		_id;
    private int 		_price;
    private string 		_name;
    /// <summary>
    /// Source of the attack and range labels; it stays null when the id is missing from the
    /// collection, and the entry then destroys itself.
    /// </summary>
    private ProjectileEntity _projectileEntity;

    public  UIButton 	buyButton;
    public	UILabel 	priceLabel;
    public	UISprite 	coinSprite;
    public 	UILabel 	equipLabel;
    public 	UILabel 	attackLabel;
    public 	UILabel 	rangeLabel;
    public 	UILabel 	itemNameLabel;
    public 	UISprite   	iconSprite;
    public 	Color		equipedColor; 
    public 	Color 		equipColor;

    public	ProjectileCollection	projectileCollection;

	/// <summary>
	/// Subscribed in Start and removed only in OnDestroy, so the handler keeps running for an
	/// inactive entry while purchases happen elsewhere.
	/// </summary>
	void Start () {
	    EVENT.OnBoughtAnItem += EVENT_OnBoughtAnItem;
	}

    private void OnDestroy () {
        EVENT.OnBoughtAnItem -= EVENT_OnBoughtAnItem;
    }

    internal void Initialize (string id, string name, int price, string spriteName, bool isDefault) {
        priceLabel.text         	= price.ToString ();
        itemNameLabel.text      	= name;
        iconSprite.spriteName       = spriteName;

        _id                 = id;
        _price              = price;
        _name            	= name;
        _isDefault          = isDefault;

        // Find returns null when no projectile has this id, which is handled right below.
        _projectileEntity   = projectileCollection.projectiles.Find (m => m.id == _id);

        if (_projectileEntity == null) {
            Debug.LogError (_id + " does not exist");
            // Destroy takes effect later in the frame, so the return stops the rest of setup from
            // reading the missing entity.
            Destroy (gameObject);
            return;
        }
            

        // A default projectile is added to the owned list if absent and becomes current only when
        // nothing is equipped yet, so an existing saved choice is kept.
        if (_isDefault) {
            if (!SavedData.projectilesStr.Contains (_id)) {
                SavedData.AddNewProjectile (_id);
            }

            if (string.IsNullOrEmpty (SavedData.currentProjectile)) {
                SavedData.currentProjectile = _id;
            }
        }

        attackLabel.text    = _projectileEntity.damage.ToString ();
        rangeLabel.text     = _projectileEntity.range.ToString ();

        equipLabel.enabled  = false;

        // The owned block runs first and the current block after it overrides it, so the current
        // item ends up disabled and marked Equiped.
        if (SavedData.projectilesStr.Contains (_id)) {
            equipLabel.enabled      = true;
            buyButton.defaultColor  = Color.white;
            buyButton.enabled       = true;
            equipLabel.text         = "Equip";
            equipLabel.color        = equipColor;
            priceLabel.enabled      = false; 
            coinSprite.enabled      = false; 

            // Owning this id is reported as an achievement each time the entry initializes; with
            // no GameServices instance the call is skipped.
            if (_id == "weapon_10") {
                if (NB_Singleton<GameServices>.Instance!=null) {
                    NB_Singleton<GameServices>.Instance.UnlockAchievedment("I_AM_SUPERIOR");
                }
            }
        }

        if (!string.IsNullOrEmpty (SavedData.currentProjectile) && SavedData.currentProjectile == _id) {
            equipLabel.enabled      = true;
            buyButton.defaultColor  = buyButton.disabledColor;
            buyButton.enabled       = false;
            equipLabel.text         = "Equiped"; 
            equipLabel.color        = equipedColor;
            priceLabel.enabled      = false; 
            coinSprite.enabled      = false; 
        }
    }

    public	void BuyOrEquipItem_Pressed () {
        // Only buying needs coins: with 80 coins and a price of 100 an unowned item returns here,
        // while an owned item still goes on to be equipped.
        if (SavedData.totalCoin < _price && !SavedData.projectilesStr.Contains (_id)) {
            return;
        }

        // BUY!
        if (!SavedData.projectilesStr.Contains (_id)) {
            // With the cheating flag set, these three ids only show a message popup whose callback
            // is empty, so nothing is bought or spent.
            if (SavedData.isCheating) {
                if (_id == "weapon_10" || _id == "weapon_9" || _id == "weapon_8") {
                    ShopManager.Instance.ShowConfimPopup ("Cheating is easy. Let try something hard!", string.Empty, () => {

                    });
                    return;
                }
            }
            // Coins are checked at press time but spent only inside the confirm callback; a
            // purchase also makes the item current and raises the event with false.
            ShopManager.Instance.ShowConfimPopup ("Buy \n" + _name + "?", iconSprite.spriteName, () => {
                SavedData.AddNewProjectile (_id);
                SavedData.totalCoin -= _price;

                equipLabel.enabled      = true;
                buyButton.defaultColor  = buyButton.disabledColor;
                buyButton.enabled       = false;
                equipLabel.text         = "Equiped"; 
                equipLabel.color        = equipedColor;
                coinSprite.enabled      = false; 
                priceLabel.enabled      = false;
                SavedData.currentProjectile = _id;

                // Raised after currentProjectile has changed, so the other entries' handlers see
                // the new id and reset themselves to Equip.
                EVENT.EventBoughtAnItem (false);
                if (_id == "weapon_10") {
                    if (NB_Singleton<GameServices>.Instance!=null) {
                        NB_Singleton<GameServices>.Instance.UnlockAchievedment("I_AM_SUPERIOR");
                    }
                } else {
                    if (NB_Singleton<GameServices>.Instance!=null)
                        NB_Singleton<GameServices>.Instance.UnlockAchievedment("WEAPON_ON_SALE");
                }
            });
        } else {// EQUIP!
            // Equipping an owned item costs nothing and raises the event with true.
            equipLabel.enabled      = true;
            buyButton.defaultColor  = buyButton.disabledColor;
            buyButton.enabled       = false;
            equipLabel.text         = "Equiped"; 
            equipLabel.color        = equipedColor;
            coinSprite.enabled      = false; 
            priceLabel.enabled      = false;
            SavedData.currentProjectile = _id;
			Debug.Log (SavedData.currentProjectile);
            EVENT.EventBoughtAnItem (true);
        }
    }

    /// <summary>
    /// Redraws from saved data without reading the flag: an owned entry that is not current returns
    /// to an enabled Equip button, while the current entry and unowned entries are left as they
    /// are.
    /// </summary>
    private void EVENT_OnBoughtAnItem (bool isBought) {
        if (SavedData.currentProjectile != _id && SavedData.projectilesStr.Contains (_id)) {
            equipLabel.enabled      = true;
            buyButton.defaultColor  = Color.white;
            buyButton.enabled       = true;
            equipLabel.text         = "Equip";
            equipLabel.color        = equipColor;
            coinSprite.enabled      = false;
            priceLabel.enabled      = false;
        }
    }

    /// <summary>
    /// Unowned entries keep their present look; owned ones are set to Equip and then to Equiped if
    /// current, the same order Initialize uses.
    /// </summary>
    internal void ReSync () {
        if (SavedData.projectilesStr.Contains (_id)) {
            equipLabel.enabled      = true;
            buyButton.defaultColor  = Color.white;
            buyButton.enabled       = true;
            equipLabel.text         = "Equip";
            equipLabel.color        = equipColor;
            coinSprite.enabled      = false; 
            priceLabel.enabled      = false;

            if (SavedData.currentProjectile == _id) {
                equipLabel.enabled      = true;
                buyButton.defaultColor  = buyButton.disabledColor;
                buyButton.enabled       = false;
                equipLabel.text         = "Equiped"; 
                equipLabel.color        = equipedColor;
                coinSprite.enabled      = false; 
                priceLabel.enabled      = false;
            }
        }
    }
}
