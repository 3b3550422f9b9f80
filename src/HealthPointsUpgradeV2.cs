/*
 * Shop entry for buying health-point ranks with coins. The rank index comes from saved data, and
 * the labels show the next rank's title and price. A purchase goes through a confirm popup whose
 * callback deducts coins, saves the new rank and refreshes the labels. Reaching the last rank
 * disables the button and unlocks an achievement, both after a purchase and on Start.
 */
using UnityEngine;

[System.Serializable]
public class AbilityRank
{
    public string title;
    public string description;
    public int price;
}

public class HealthPointsUpgradeV2 : MonoBehaviour 
{
	public UILabel priceLabel;
    public UILabel desLabel;
    public UILabel maxLabel;
    public UIButton upgradeButton;
    public UISprite coinSprite;
    /// <summary>
    /// The index equals the saved level. Rank 0 is the free base, so five ranks can be bought, at
    /// the prices listed.
    /// </summary>
    AbilityRank[] healthPointLevels = new AbilityRank[]{
        new AbilityRank(){
            title = "Health Point +0",
            price = 0,
            description = string.Empty
        },
        new AbilityRank(){
            title = "Health Point +1",
            price = 210,
            description = "Your max health points up to 4"
        },
        new AbilityRank(){
            title = "Health Point +2",
            price = 420,
            description = "Your max health points up to 5"
        },
        new AbilityRank(){
            title = "Health Point +3",
            price = 640,
            description = "Your max health points up to 6"
        },
        new AbilityRank(){
            title = "Health Point +4",
            price = 880,
            description = "Your max health points up to 7"
        },
        new AbilityRank(){
            title = "Health Point +5",
            price = 1100,
            description = "Your max health points up to 8"
        }
    };

    int _currentRank = 0;
    void Start()
    {
        maxLabel.enabled = false;
        // The saved level indexes the table directly, so it must be 0 to 5.
        _currentRank = SavedData.healthPointLevel;
        // These labels show the current rank; SetInfo then overwrites them with the next rank
        // unless the current rank is already the last.
        priceLabel.text = healthPointLevels[_currentRank].price.ToString();
        desLabel.text = healthPointLevels[_currentRank].title.ToString();
        SetInfo();
        if(_currentRank == healthPointLevels.Length - 1 && NB_Singleton<GameServices>.Instance != null)
        {
            NB_Singleton<GameServices>.Instance.UnlockAchievedment("PERKED_UP");
        }
    }

    public void UpgradeHeal_Pressed()
    {
        // Compares against the next rank's price. Example: at rank 2 that is 640, and 700 coins
        // leave 60 after confirming.
        if (SavedData.totalCoin >= healthPointLevels[_currentRank + 1].price)
        {
            // With the cheating flag set, no upgrade is allowed from rank 3 (Length - 3) upward,
            // so ranks 4 and 5 stay out of reach.
            if(SavedData.isCheating && _currentRank >= healthPointLevels.Length - 3)
            {
                NB_Singleton<ShopManager>.Instance.ShowConfimPopup("Cheating is easy. Let try something hard!", string.Empty, delegate {});
                return;
            }
            NB_Singleton<ShopManager>.Instance.ShowConfimPopup(healthPointLevels[_currentRank + 1].description, string.Empty, delegate
            {
                // The callback reads _currentRank when the player confirms, so the price and the
                // new level follow whatever rank is held at that moment.
                SavedData.totalCoin -= healthPointLevels[_currentRank + 1].price;
                SavedData.healthPointLevel = _currentRank + 1;
                _currentRank++;
                SetInfo();
                EVENT.EventBoughtAnItem(false);
                if(_currentRank == healthPointLevels.Length - 1 && NB_Singleton<GameServices>.Instance != null)
                {
                    NB_Singleton<GameServices>.Instance.UnlockAchievedment("PERKED_UP");
                }
            });
        }
    }

    void SetInfo()
    {

        // At the last rank the button, price label and coin icon are turned off and the max label
        // is shown; desLabel keeps the current title.
        if (_currentRank >= healthPointLevels.Length - 1)
        {
            maxLabel.enabled = true;
            upgradeButton.enabled = false;
            upgradeButton.defaultColor = upgradeButton.disabledColor;
            priceLabel.enabled = false;
            coinSprite.enabled = false;
            priceLabel.text = healthPointLevels[_currentRank].price.ToString();
        }
        else
        {
            priceLabel.text = healthPointLevels[_currentRank + 1].price.ToString();
            desLabel.text = healthPointLevels[_currentRank + 1].title.ToString();
        }
    }
}
