/*
 * Runs the in-game shop panel. It builds the item list from itemCollection and shows the coin
 * total and a hint badge for affordable unowned items. It also offers a double coin drop purchase,
 * a rate reward, a roulette bet and in-app purchase buttons. Every coin change goes through
 * AddCoinNumber, which updates SavedData.totalCoin, saves the user data and animates the label
 * toward the new total. Bought-item events and data syncs arrive through subscriptions made in
 * Start and removed in OnDestroy. The roulette runs as a tween in DoBet_Pressed followed by the
 * CheckRoullete coroutine, with its buttons disabled in between.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GameSparks.Core;

public class ShopManager : NB_Singleton<ShopManager>
{
	public GameObject shopPanel;
	public UILabel totalCoinLabel;
	public AudioClip purchasedClip;
	public AudioClip selectingClip;
	public AudioClip openTreasureClip;
	public ShopItemCollection itemCollection;

	[Header("Popup")] [Space(10)]
	public GameObject popupPanel;
	public GameObject popupMessagePanel;
    public GameObject popupImagePanel;
	public UILabel popupMessageLabel;
	public UILabel popupMessageLabel2;
    public UISprite pupupImageSprite;
    /// <summary>
    /// ConfirmPopup_Pressed invokes this directly, so it must have been set by ShowConfimPopup
    /// before the confirm button is pressed.
    /// </summary>
    Action _confirmPopupAction;
    

	[Header("Rate Me")]
	public UIButton rateButton;
	public UILabel ratedLabel;
	public UILabel rateLabel;
	public UILabel rateDescriptonLabel;


	[Header("X2 Coin Drop")]
	public UIButton x2CoinDropButton;
	public UILabel x2CoinActiveDropLabel;
	public UILabel x2CoinDropPriceLabel;
	public UISprite x2CoinSprite;
	

	[Header("Items in shop")]
	public Transform itemGrid;
	public GameObject itemShop;
	List<ItemShop> _items;
	

	[Header("Shop Hint")]
	public UILabel shopHintLabel;
	public GameObject shopHintImage;
	public UITweener hintTween;

	[Header("Rolette")]
	public GameObject rolletePanel;
	public AnimationCurve rouleteCurve;
	public UIScrollView rolleteScrollView;
	public UILabel doingRoulleteLabel;
	public UILabel roulletePriceLabel;
	public UISprite roulleteCoinSprite;
	public UIButton doRoulleteButton;
	public UIButton closeRoulleteButton;
	public RoulleteReward[] rewards;
	public Transform centerPoint;
	public UILabel roulleteCostLabel;

	int _coinForRate = 100;

	public UITweenController[] tweenObjects;


	AudioSource _audioSource;

	// Use this for initialization
	void Start()
	{
		totalCoinLabel.text = SavedData.totalCoin.ToString();
		EVENT.OnBoughtAnItem += EVENT_OnBoughtAnItem;
		GameSparksService.OnSyncData += OnSyncData;
		_audioSource = GetComponent<AudioSource>();
		popupPanel.SetActive(false);
		rolletePanel.SetActive(false);
		// The achievement is requested only when more than one projectile is owned and a
		// GameServices instance exists.
		if (SavedData.projectiles.Count > 1)
		{
			if (NB_Singleton<GameServices>.Instance != null)
				NB_Singleton<GameServices>.Instance.UnlockAchievedment("WEAPON_ON_SALE");

		}

		_items = new List<ItemShop>();
		for (int i = 0; i < itemCollection.shopItems.Count; i++)
		{
			ShopItemEntity entity = itemCollection.shopItems[i];
			// itemShop is a template: each entry gets a clone parented under itemGrid with unit
			// scale, and the template itself is destroyed once all clones exist.
			GameObject itemClone = GameObject.Instantiate(itemShop);
			itemClone.GetComponent<ItemShop>().Initialize(entity.referenceId, entity.name, entity.price, entity.spriteName, entity.isDefault);
			itemClone.transform.parent = itemGrid;
			itemClone.transform.localScale = Vector3.one;
			itemClone.transform.localPosition = Vector3.zero;
			itemClone.SetActive(true);
			_items.Add(itemClone.GetComponent<ItemShop>());
		}
		GameObject.Destroy(itemShop);
		itemGrid.GetComponent<UIGrid>().Reposition();
		itemGrid.GetComponent<UIGrid>().repositionNow = true;

		shopHintImage.SetActive(false);
		hintTween.enabled = false;

		ShowHintOnButton();
	}

	void OnDestroy()
	{
		EVENT.OnBoughtAnItem -= EVENT_OnBoughtAnItem;
		GameSparksService.OnSyncData -= OnSyncData;
	}

	void OnEnable()
	{
		for (int i = 0; i < tweenObjects.Length; i++)
		{
			tweenObjects[i].EnableManually(() => { }, () => { }, 0);
		}


		x2CoinActiveDropLabel.enabled = false;
		// When double coin drop is owned the button is disabled and drawn in its disabled color;
		// otherwise price and icon are shown.
		if (SavedData.x2CoinDrop)
		{
			x2CoinActiveDropLabel.enabled = true;
			x2CoinDropButton.enabled = false;
			x2CoinDropPriceLabel.enabled = false;
			x2CoinSprite.enabled = false;
			x2CoinDropButton.defaultColor = x2CoinDropButton.disabledColor;
		}
		else
		{
			x2CoinActiveDropLabel.enabled = false;
			x2CoinDropButton.enabled = true;
			x2CoinDropPriceLabel.enabled = true;
			x2CoinSprite.enabled = true;
			x2CoinDropButton.defaultColor = Color.white;
		}


		if (!SavedData.rated)
		{
			ratedLabel.enabled = false;
			rateLabel.enabled = true;
		}
		else
		{
			ratedLabel.enabled = true;
			rateLabel.enabled = false;
		}

		// Rated players still get a smaller reward; this amount is shown in the description label.
		_coinForRate = !SavedData.rated ? 120 : 15;
		rateDescriptonLabel.text = string.Format("  {0} Coins Free", _coinForRate);

		// Rating is offered only while GS.Available is true.
		if (GS.Available)
		{
			rateButton.enabled = true;
			rateButton.defaultColor = Color.white;
		}
		else
		{
			rateButton.enabled = false;
			rateButton.defaultColor = rateButton.disabledColor;
		}
	}

	internal void ShowHintOnButton()
	{
		// Counts items that are not default, cost no more than the current total and are not yet
		// in SavedData.projectiles; e.g. 200 coins with unowned items priced 150 and 300 gives a
		// badge of 1.
		int count = 0;

		for (int i = 0; i < itemCollection.shopItems.Count; i++)
		{
			ShopItemEntity entity = itemCollection.shopItems[i];
			if (entity.isDefault == false && entity.price <= SavedData.totalCoin && !SavedData.projectiles.Contains(entity.referenceId))
			{
				count++;
			}
		}

		if (count > 0)
		{
			shopHintImage.SetActive(true);
			shopHintLabel.text = count.ToString();
			hintTween.enabled = true;
		}
		else
		{
			shopHintImage.SetActive(false);
			// The tween is reset before disabling so the badge starts from its first frame when it
			// reappears.
			hintTween.ResetToBeginning();
			hintTween.enabled = false;
		}
	}

	internal void ShowConfimPopup(string popupMessage,string spriteName, Action popupAction)
	{
        // A sprite name selects the image layout; a null or empty name falls back to the text-only
        // panel.
        if(!string.IsNullOrEmpty(spriteName))
        {
            popupMessagePanel.SetActive(false);

            popupImagePanel.SetActive(true);
            popupMessageLabel2.text = popupMessage;
            pupupImageSprite.spriteName = spriteName;
        }
        else
        {
            popupMessagePanel.SetActive(true);

            popupImagePanel.SetActive(false);
            popupMessageLabel.text = popupMessage;
        }

		_confirmPopupAction = popupAction;
		popupPanel.SetActive(true);
	}
	internal void AddCoinNumber(int coin)
	{
		SavedData.totalCoin += coin;
		// The coin total is saved right after it changes, before the label animation starts.
		GameSparksController.SaveCurrentUserData(0, null);
		// The tween starts from the number currently displayed, so a call during a running
		// animation continues from the shown value.
		float currentCoin = Convert.ToInt32(totalCoinLabel.text);
		// Duration is 1.5 seconds when the change exceeds 100, else 1 second: label 50 and new
		// total 200 differ by 150, giving 1.5 seconds.
		LeanTween.value(gameObject, currentCoin, SavedData.totalCoin, Math.Abs(SavedData.totalCoin - currentCoin) > 100 ? 1.5f : 1f).setOnUpdate((float value) =>
		{
			totalCoinLabel.text = ((int)value).ToString();
		}).setOnComplete(() =>
		{
			totalCoinLabel.text = SavedData.totalCoin.ToString();
		});
	}

	

	void EVENT_OnBoughtAnItem(bool isBought)
	{
		ShowHintOnButton();
		// isBought false plays the purchase clip and calls AddCoinNumber(0), which saves and
		// refreshes the label without changing the total; true only plays the selecting clip.
		if (!isBought)
		{
			_audioSource.PlayOneShot(purchasedClip);
			AddCoinNumber(0);
		}
		else
		{
			_audioSource.PlayOneShot(selectingClip);
		}
	}

	void OnSyncData()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			_items[i].ReSync();
		}
	}

	public void FreeCoin_Pressed()
	{
        // Coins are added only from the callback passed to the ad service.
        NB_Singleton<AdsService>.Instance.ShowUnityVideoAd(()=> {
            AddCoinNumber(30);
        });
	}

	public void OpenBet_Pressed()
	{
		rolletePanel.SetActive(true);
		doRoulleteButton.SetState(UIButtonColor.State.Normal, true);
		doRoulleteButton.GetComponent<BoxCollider>().enabled = true;
		closeRoulleteButton.SetState(UIButtonColor.State.Normal, true);
		closeRoulleteButton.GetComponent<BoxCollider>().enabled = true;

		doingRoulleteLabel.gameObject.SetActive(false);
		roulletePriceLabel.gameObject.SetActive(true);
		roulleteCoinSprite.gameObject.SetActive(true);

		CloseAllRewards();
	}

	public void CloseBet_Pressed()
	{
		rolletePanel.SetActive(false);
	}

	public void DoBet_Pressed()
	{
		// A bet needs at least the full cost; otherwise nothing changes.
		if (SavedData.totalCoin < DefaultSetting.roulleteCost)
			return;
		CloseAllRewards();
		_audioSource.PlayOneShot(purchasedClip);
		AddCoinNumber(-DefaultSetting.roulleteCost);
		// Both buttons and their colliders stay disabled until CheckRoullete re-enables them, so
		// no second bet or close can happen mid-spin.
		doRoulleteButton.SetState(UIButtonColor.State.Disabled, true);
		doRoulleteButton.GetComponent<BoxCollider>().enabled = false;
		closeRoulleteButton.SetState(UIButtonColor.State.Disabled, true);
		closeRoulleteButton.GetComponent<BoxCollider>().enabled = false;

		doingRoulleteLabel.gameObject.SetActive(true);
		roulletePriceLabel.gameObject.SetActive(false);
		roulleteCoinSprite.gameObject.SetActive(false);

		// The integer overload is used, giving a whole number from 15 to 29 that scales the spin
		// distance.
		float random = UnityEngine.Random.Range(15, 30);
		int lastIndex = 0;
		LeanTween.value(gameObject, 0, 1, 5).setOnUpdate((float timmer) =>
		{
			float curvePercent = rouleteCurve.Evaluate(timmer);
			// Each update moves the view by the curve value times that number, so the total spin
			// adds up across frames; e.g. curve 0.5 with 20 moves 10 units on that frame.
			float moveDistance = curvePercent * random;
			rolleteScrollView.MoveRelative(new Vector3(moveDistance, 0, 0));
			for(int i = 0; i< rewards.Length; i++)
			{
				// A click plays when the center point comes within 0.11 units of a reward other
				// than the last one clicked; lastIndex starts at 0, so reward 0 gives no click
				// until another reward has passed.
				if (centerPoint.position.x < rewards[i].transform.position.x + 0.11f && centerPoint.position.x > rewards[i].transform.position.x - 0.11f)
				{
					if (lastIndex != i)
					{
						_audioSource.PlayOneShot(selectingClip);
						lastIndex = i;
						break;
					}
				}
			}
		}).setOnComplete(() =>
		{
			StartCoroutine(CheckRoullete());
		});
	}

	IEnumerator CheckRoullete()
	{
		yield return new WaitForSeconds(0.3f);
		SavedData.totalRoullete++;
		// The reward nearest to centerPoint wins; if none is closer than 1000 units, index 0 is
		// used.
		float minDistance = 1000;
		int minIndex = 0;
		for (int i = 0; i < rewards.Length; i++)
		{
			float distance = Vector3.Distance(centerPoint.position, rewards[i].transform.position);
			if (distance < minDistance)
			{
				minIndex = i;
				minDistance = distance;
			}
		}
		rewards[minIndex].Open();
		_audioSource.PlayOneShot(openTreasureClip);
		// One frame passes between the chest sound and the coin sound.
		yield return null;
		_audioSource.PlayOneShot(purchasedClip);
		AddCoinNumber(rewards[minIndex].coinReward);
		doRoulleteButton.SetState(UIButtonColor.State.Normal, true);
		doRoulleteButton.GetComponent<BoxCollider>().enabled = true;
		closeRoulleteButton.SetState(UIButtonColor.State.Normal, true);
		closeRoulleteButton.GetComponent<BoxCollider>().enabled = true;

		doingRoulleteLabel.gameObject.SetActive(false);
		roulletePriceLabel.gameObject.SetActive(true);
		roulleteCoinSprite.gameObject.SetActive(true);
	}

	void CloseAllRewards()
	{
		for (int i = 0; i < rewards.Length; i++)
		{
			rewards[i].Close();
		}
	}
	public void X2Coin_Pressed()
	{
		if (SavedData.totalCoin < DefaultSetting.x2CoinDropCost)
			return;
		AddCoinNumber(-DefaultSetting.x2CoinDropCost);
		SavedData.x2CoinDrop = true;
		x2CoinActiveDropLabel.enabled = true;
		x2CoinDropButton.enabled = false;
		x2CoinDropPriceLabel.enabled = false;
		x2CoinSprite.enabled = false;
		x2CoinDropButton.defaultColor = x2CoinDropButton.disabledColor;
		_audioSource.PlayOneShot(purchasedClip);
	}

	public void ConfirmPopup_Pressed()
	{
	    _confirmPopupAction();
		popupPanel.SetActive(false);
	}


	public void CancelPopup_Pressed()
	{
		popupPanel.SetActive(false);
	}


	public void OpenShop_Clicked()
	{
		totalCoinLabel.text = SavedData.totalCoin.ToString();
		x2CoinDropPriceLabel.text = DefaultSetting.x2CoinDropCost.ToString();
		roulleteCostLabel.text = ("Bet " + DefaultSetting.roulleteCost);
		shopPanel.SetActive(true);
		// The banner is hidden only when both the ads service and its banner exist.
		if(NB_Singleton<AdsService>.Instance != null && AdsService.banner != null)
        AdsService.banner.Hide();
	}
	public void CloseShop_Clicked()
	{
		shopPanel.SetActive(false);
	}


	public void RateMe_Pressed()
	{
		// _coinForRate keeps its current value until the next OnEnable recomputes it.
		SavedData.rated = true;
		ratedLabel.enabled = true;
		rateLabel.enabled = false;
		rateButton.enabled = false;
		rateButton.defaultColor = rateButton.disabledColor;
        AddCoinNumber(_coinForRate);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.minerio.roguecastle");
	}


	#region IAP

	[Header("IAP")]
	public string androidSKU_1000coins = "iap_coin_1000";
	public string androidSKU_2000coins = "iap_coin_2000";
	public string androidSKU_4000coins = "iap_coin_4000";

	public string iosSKU_1000coins = "iap_coin_1000";
	public string iosSKU_2000coins = "iap_coin_2000";
	public string iosSKU_4000coins = "iap_coin_4000";

	public void IAP_Pressed(string androidSKU,string iosSKU)
	{
		NB_Singleton<IAPManager>.Instance.Buy(androidSKU,iosSKU);
	}
    public void IAP_Restore_Pressed()
    {
        
    }

	#endregion
}
