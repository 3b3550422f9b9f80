/*
 * Runs the shop entry that upgrades the key finder range through ranks 0 to 5 of
 * visibleRangeLevels. The current rank comes from SavedData.keyFinderLevel, which KeyFinder adds
 * to its base range. The labels show the next rank's title and price. A confirmed purchase spends
 * coins, saves the new level, raises EVENT.EventBoughtAnItem and redraws. At the last rank,
 * SetInfo shows the max label and disables the button.
 */
using UnityEngine;

public class VisibleRangeUpgrade : MonoBehaviour {

    public UILabel 	priceLabel;
    public UILabel 	desLabel;
    public UILabel 	maxLabel;
    public UIButton	upgradeButton;
    public UISprite 	coinSprite;

    private int _currentRank;
    /// <summary>
    /// The index equals the saved level; entry 0 is the free starting rank, and each entry's price
    /// is the cost of reaching that rank.
    /// </summary>
    AbilityRank[] visibleRangeLevels = { 
        new AbilityRank ()
        {
            title = "+0",
                price = 0,
                description = string.Empty
        },
        new AbilityRank ()
		{
			title = "Key Finder +1", 
			price = 100, 
			description = "Visbile range up to 17 meter"
		},

		new AbilityRank ()
		{
			title = "Key Finder +2", 
			price = 200, 
			description = "Visbile range up to 18 meter"
		},
		new AbilityRank ()
		{
			title = "Key Finder +3", 
			price = 300, 
			description = "Visbile range up to 19 meter"
        },
		new AbilityRank ()
		{
			title = "Key Finder +4", 
			price = 400, 
			description = "Visbile range up to 20 meter"
        },
		new AbilityRank ()
		{
			title = "Key Finder +5", 
			price = 500, 
			description = "Visbile range up to 21 meter"
		}
    };

    void Start () {
        maxLabel.enabled    = false;
        _currentRank        = SavedData.keyFinderLevel;
        priceLabel.text     = visibleRangeLevels [_currentRank].price.ToString ();
        desLabel.text       = visibleRangeLevels [_currentRank].title.ToString ();
        SetInfo ();

        // Reaching index 5, the last rank, reports the achievement on Start as well as right after
        // a purchase.
        if (_currentRank == visibleRangeLevels.Length - 1) {
            if (NB_Singleton<GameServices>.Instance!=null)
                NB_Singleton<GameServices>.Instance.UnlockAchievedment("ALL_IN_MY_SIGHT");
        }
    }

    public void Upgrade_Pressed () {
        // The price checked is the next rank's: at rank 2 an upgrade needs 300 coins.
        if (SavedData.totalCoin < visibleRangeLevels [_currentRank + 1].price) {
            return;
        }

        // With the cheating flag set, upgrading from rank 3 or 4, that is to rank 4 or 5, only
        // shows a message.
        if (SavedData.isCheating && _currentRank >= visibleRangeLevels.Length - 3) {
            ShopManager.Instance.ShowConfimPopup ("Cheating is easy. Let try something hard!", string.Empty, () => {

            });
            return;
        }

        // Coins are spent only when the popup is confirmed, and the saved level is written before
        // _currentRank moves on.
        ShopManager.Instance.ShowConfimPopup (visibleRangeLevels [_currentRank + 1].description, string.Empty, () => {
            SavedData.totalCoin -= visibleRangeLevels [_currentRank + 1].price;
            SavedData.keyFinderLevel = _currentRank + 1;
            _currentRank++;
            SetInfo ();

            EVENT.EventBoughtAnItem (false);
            if (_currentRank == visibleRangeLevels.Length - 1) {
                if (NB_Singleton<GameServices>.Instance!=null)
                    NB_Singleton<GameServices>.Instance.UnlockAchievedment("ALL_IN_MY_SIGHT");
            }
        });
    }

    private void SetInfo () {

        // At the last rank the price text shows the current rank's price and the title set in
        // Start is kept.
        if (_currentRank >= visibleRangeLevels.Length - 1) {
            maxLabel.enabled=true;
            upgradeButton.enabled = false;
            upgradeButton.defaultColor = upgradeButton.disabledColor;
            priceLabel.enabled = false;
            coinSprite.enabled = false;

            priceLabel.text = visibleRangeLevels [_currentRank].price.ToString ();	            
        } else {
            priceLabel.text = visibleRangeLevels [_currentRank + 1].price.ToString ();	
            desLabel.text   = visibleRangeLevels [_currentRank + 1].title.ToString ();	
        }
    }
}
