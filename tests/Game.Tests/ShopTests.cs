using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    // The start screen, its services connected, a player with these coins, the shop open.
    static ShopManager OpenShop(int coins)
    {
        // A fresh run: the last test's device login is not this one's.
        GameSparksService.isAuthorized = false;
        TestGame.Start(SceneName.HOME);
        TestGame.Seconds(2);
        SavedData.totalCoin = coins;
        TestGame.Do("click OpenShopButton");
        TestGame.Frames(2);
        return ShopManager.Instance;
    }

    static ItemShop Row(string weapon)
    {
        return Object.FindObjectsOfType<ItemShop>().First(r => r.iconSprite.spriteName == weapon);
    }

    [Fact]
    public void BoughtWeaponStaysOwnedAndTheEquippedOneIsFired()
    {
        OpenShop(500);
        TestGame.Do("click BuyButton_weapon_2");
        TestGame.Do("click ConfirmButton");
        Assert.Equal(350, SavedData.totalCoin);
        Assert.Equal("weapon_2", SavedData.currentProjectile);
        // The hint on the shop button counts what the coins left can buy: Heavy Chakram (300).
        Assert.Equal("1", GameObject.Find("ShopHintLabel").GetComponent<UILabel>().text);
        TestGame.Do("click BuyButton_weapon_1");
        Assert.Equal("weapon_1", SavedData.currentProjectile);
        Assert.Equal("Equip", Row("weapon_2").equipLabel.text);
        TestGame.Do("click BuyButton_weapon_2");
        Assert.Equal(350, SavedData.totalCoin);

        TestGame.Do("scene Level1_01_build");
        TestGame.Seconds(3);
        TestGame.Do("press FireButton");
        TestGame.Seconds(0.5f);
        Assert.NotNull(GameObject.Find("weapon_2(Clone)"));
        Assert.Null(GameObject.Find("weapon_1(Clone)"));

        TestGame.Do("scene StartScreen");
        // The hidden debug buttons can't be tapped, not even before the screen's first frame.
        TestGame.Do("click Add1000CoinButton");
        Assert.Equal(350, SavedData.totalCoin);
        TestGame.Frames(3);
        TestGame.Do("click OpenShopButton");
        Assert.Equal("Equiped", Row("weapon_2").equipLabel.text);
        Assert.Equal("Equip", Row("weapon_1").equipLabel.text);
        Assert.False(Row("weapon_3").equipLabel.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooFewCoinsIsRefusedAndCancelKeepsThem()
    {
        ShopManager shop = OpenShop(35);
        foreach (string button in new[] { "BuyButton_weapon_2", "UpgradeHealthButton", "UpgradeKeyFinderButton" })
        {
            TestGame.Do("click " + button);
            Assert.False(shop.popupPanel.activeSelf);
        }
        // The x2 coin drop costs 40, so 35 coins do not buy it.
        TestGame.Do("click X2CoinButton");
        TestGame.Do("click OpenBetButton");
        SavedData.totalCoin = 16;
        TestGame.Do("click BetButton");
        TestGame.Seconds(7);
        Assert.False(SavedData.x2CoinDrop);
        Assert.Equal(0, SavedData.totalRoullete);
        Assert.Equal(16, SavedData.totalCoin);

        SavedData.totalCoin = 100;
        TestGame.Do("click UpgradeKeyFinderButton");
        Assert.True(shop.popupPanel.activeSelf);
        TestGame.Do("click CancelButton");
        Assert.Equal(100, SavedData.totalCoin);
        Assert.Equal(0, SavedData.keyFinderLevel);
        Assert.Equal(",weapon_1", SavedData.projectilesStr);
    }

    [Fact]
    public void UpgradesGoInStepsUpToTheirMaximum()
    {
        OpenShop(5000);
        for (int i = 0; i < 6; i++)
        {
            TestGame.Do("click UpgradeHealthButton");
            TestGame.Do("click ConfirmButton");
            TestGame.Do("click UpgradeKeyFinderButton");
            TestGame.Do("click ConfirmButton");
        }
        Assert.Equal(5, SavedData.healthPointLevel);
        Assert.Equal(5, SavedData.keyFinderLevel);
        Assert.Equal(5000 - 3250 - 1500, SavedData.totalCoin);
        Assert.True(GameObject.Find("HealthMaxLabel").GetComponent<UILabel>().enabled);
        Assert.Equal("Key Finder +5", GameObject.Find("KeyFinderLabel").GetComponent<UILabel>().text);

        // In a level the hero has 3 + 5 hearts, all full.
        TestGame.Do("scene Level1_01_build");
        TestGame.Seconds(2);
        Assert.Equal("heart_full", GameObject.Find("Heart7").GetComponent<UISprite>().spriteName);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RoulettePaysTheChestUnderTheCentre()
    {
        ShopManager shop = OpenShop(100);
        TestGame.Do("click OpenBetButton");
        TestGame.Do("click BetButton");
        TestGame.Seconds(1);
        // While it spins, neither a second bet nor closing is taken.
        TestGame.Do("click BetButton");
        TestGame.Do("click CloseBetButton");
        Assert.Equal(83, SavedData.totalCoin);
        Assert.True(shop.rolletePanel.activeSelf);
        TestGame.Seconds(6);
        RoulleteReward won = shop.rewards.OrderBy(r => Vector3.Distance(r.transform.position, shop.centerPoint.position)).First();
        Assert.Equal(83 + won.coinReward, SavedData.totalCoin);
        Assert.True(won.rewardLabel.enabled);
        Assert.Single(shop.rewards, r => r.rewardLabel.enabled);
        Assert.Equal(1, SavedData.totalRoullete);
        Assert.Equal(SavedData.totalCoin.ToString(), shop.totalCoinLabel.text);
    }

    [Fact]
    public void RateVideoAndX2CoinDropPayOnce()
    {
        OpenShop(40);
        TestGame.Do("click RateButton");
        TestGame.Do("click RateButton");
        Assert.True(SavedData.rated);
        Assert.Equal(160, SavedData.totalCoin);
        TestGame.Do("click FreeCoinButton");
        Assert.Equal(190, SavedData.totalCoin);
        TestGame.Do("click X2CoinButton");
        TestGame.Do("click X2CoinButton");
        Assert.True(SavedData.x2CoinDrop);
        Assert.Equal(150, SavedData.totalCoin);
    }

    [Fact]
    public void CoinPacksPayOnlyWhatBillingReportsPaid()
    {
        OpenShop(0);
        TestGame.Do("click Coin1000Button");
        TestGame.Frames(5);
        TestGame.Do("click Coin4000Button");
        TestGame.Frames(5);
        Assert.Equal(0, SavedData.totalCoin);
        Assert.Equal("", SavedData.iapConsumableProducts);

        // Only a test may make billing answer paid. An unpaid answer must not leave the manager busy, and the store
        // must still answer on a start screen loaded again after a level (the device login comes once a run).
        TestGame.Do("scene Level1_01_build");
        TestGame.Seconds(1);
        TestGame.Do("scene StartScreen");
        TestGame.Seconds(1);
        TestGame.Do("click OpenShopButton");
        AndroidInAppPurchaseManager.TestPaid = true;
        TestGame.Do("click Coin2000Button");
        TestGame.Frames(5);
        Assert.Equal(1700, SavedData.totalCoin);
        Assert.Equal(",iap_coin_2000", SavedData.iapConsumableProducts);
    }
}
