/*
 * Builds the shop UI under a given UI root and wires it into one ShopManager. Each part is created
 * as a child object, and its widgets are handed to the manager, the upgrade components or the row
 * component, either through Make.Set or through direct fields. Buttons are bound to the handler
 * methods of those components. Shop() drives the build, calling Roulette() for the chest reel and
 * ShopButton() for every button, and it hides the popup and the whole panel only after everything
 * under them exists. The single weapon row is a template that stays inactive, and ShopRowNames
 * runs every frame on the manager's object to rename each row's buy button after its icon sprite.
 */
using UnityEngine;

public static partial class Scenes
{
    // The shop as the start screen holds it: ShopManager (on an active object, so the level's GUILevelManager and the
    // rows find its Instance), the shop panel (closed) with the weapon rows, upgrades, x2 coin drop, rate, free coins,
    // coin packs and roulette, the popup, the button that opens the shop with its hint; and IAPManager.
    internal static void Shop(Transform ui)
    {
        GameObject managerObject = Make.Object("ShopManager", ui);
        // The AudioSource is added before ShopManager, so it is already on the object when the
        // manager is attached.
        managerObject.AddComponent<AudioSource>();
        // ShopRowNames fetches ShopManager from its own object each frame, so both components must
        // stay on managerObject.
        managerObject.AddComponent<ShopRowNames>();
        // tweenObjects is given an empty array rather than left unset; the three clips are 0.1 s
        // each (see ShopClip).
        ShopManager shop = Make.Add<ShopManager>(managerObject,
            ("purchasedClip", ShopClip("purchased")), ("selectingClip", ShopClip("selecting")), ("openTreasureClip", ShopClip("treasure")),
            ("itemCollection", Resources.Load<ShopItemCollection>("Collections/ShopItemCollection")),
            ("tweenObjects", new UITweenController[0]));
        if (IAPManager.Instance == null)
        {
            // A service that outlives its scene, made once a run (as if it sat in the first scene): the device login
            // that starts its store comes once a run too, so a copy made on a later start screen would never hear it.
            GameObject iap = Make.Object("IAPManager");
            iap.AddComponent<IAPManager>();
            iap.AddComponent<DontDestroy>();
        }
        // The three SKU strings are read from the manager's own fields after it is added. Each SKU
        // is added to the billing plugin's inventory only when no product with that SKU exists
        // yet, so building the start screen again does not list a SKU twice.
        foreach (string sku in new[] { shop.androidSKU_1000coins, shop.androidSKU_2000coins, shop.androidSKU_4000coins })
        {
            // The store's product list, as the billing plugin's settings hold it.
            if (!AndroidInAppPurchaseManager.Instance.Inventory.Products.Exists(p => p.SKU == sku))
            {
                AndroidInAppPurchaseManager.Instance.AddProduct(sku);
            }
        }

        // The open button hangs from the UI root, outside the panel, so it stays shown while the
        // panel is closed. Its hint sprite is a child that pulses through a ping-pong TweenScale
        // up to 1.2.
        GameObject open = ShopButton("OpenShopButton", ui, shop.OpenShop_Clicked);
        GameObject hint = Make.Sprite("ShopHint", open.transform).gameObject;
        Make.Set(shop, "shopHintImage", hint);
        Make.Set(shop, "shopHintLabel", Make.Label("ShopHintLabel", hint.transform));
        Make.Set(shop, "hintTween", Make.Add<TweenScale>(hint, ("to", new Vector3(1.2f, 1.2f, 1f)), ("style", UITweener.Style.PingPong)));

        Transform panel = Make.Object("ShopPanel", ui).transform;
        Make.Set(shop, "shopPanel", panel.gameObject);
        Make.Set(shop, "totalCoinLabel", Make.Label("TotalCoinLabel", panel));
        ShopButton("CloseShopButton", panel, shop.CloseShop_Clicked);

        // The weapon rows: ShopManager copies this row per item of its collection and destroys it.
        Transform grid = Make.Object("ItemGrid", panel).transform;
        // Rows are stacked vertically, 100 units apart.
        Make.Add<UIGrid>(grid.gameObject, ("arrangement", UIGrid.Arrangement.Vertical), ("cellHeight", 100f));
        GameObject row = Make.Object("ItemShop", grid);
        ItemShop item = Make.Add<ItemShop>(row, ("priceLabel", Make.Label("PriceLabel", row.transform)),
            ("coinSprite", Make.Sprite("CoinSprite", row.transform)), ("equipLabel", Make.Label("EquipLabel", row.transform)),
            ("attackLabel", Make.Label("AttackLabel", row.transform)), ("rangeLabel", Make.Label("RangeLabel", row.transform)),
            ("itemNameLabel", Make.Label("ItemNameLabel", row.transform)), ("iconSprite", Make.Sprite("IconSprite", row.transform)),
            ("equipedColor", Color.green), ("equipColor", Color.white),
            ("projectileCollection", Resources.Load<ProjectileCollection>("Collections/ProjectileCollection")));
        GameObject buy = Make.Object("BuyButton", row.transform);
        buy.AddComponent<UISprite>();
        // The buy button calls BuyOrEquipItem_Pressed by name on this row's own ItemShop.
        buy.AddComponent<UIButton>().onClick.Add(new EventDelegate(item, "BuyOrEquipItem_Pressed"));
        item.buyButton = buy.GetComponent<UIButton>();
        // The template row is hidden before the grid is handed over, but ShopRowNames still finds
        // it because its search includes inactive children.
        row.SetActive(false);
        Make.Set(shop, "itemGrid", grid);
        Make.Set(shop, "itemShop", row);

        Transform hp = Make.Object("HealthUpgrade", panel).transform;
        // Both upgrades follow one pattern: a button bound to the component's own handler, then
        // price, description and Max labels and a coin sprite, all set by name.
        HealthPointsUpgradeV2 health = hp.gameObject.AddComponent<HealthPointsUpgradeV2>();
        Make.Set(health, "upgradeButton", ShopButton("UpgradeHealthButton", hp, health.UpgradeHeal_Pressed).GetComponent<UIButton>());
        Make.Set(health, "priceLabel", Make.Label("HealthPriceLabel", hp));
        Make.Set(health, "desLabel", Make.Label("HealthLabel", hp));
        Make.Set(health, "maxLabel", Make.Label("HealthMaxLabel", hp, "Max"));
        Make.Set(health, "coinSprite", Make.Sprite("HealthCoinSprite", hp));

        Transform kf = Make.Object("KeyFinderUpgrade", panel).transform;
        VisibleRangeUpgrade range = kf.gameObject.AddComponent<VisibleRangeUpgrade>();
        Make.Set(range, "upgradeButton", ShopButton("UpgradeKeyFinderButton", kf, range.Upgrade_Pressed).GetComponent<UIButton>());
        Make.Set(range, "priceLabel", Make.Label("KeyFinderPriceLabel", kf));
        Make.Set(range, "desLabel", Make.Label("KeyFinderLabel", kf));
        Make.Set(range, "maxLabel", Make.Label("KeyFinderMaxLabel", kf, "Max"));
        Make.Set(range, "coinSprite", Make.Sprite("KeyFinderCoinSprite", kf));

        // The x2 button carries the active label, the price label and the coin sprite as its
        // children.
        GameObject x2 = ShopButton("X2CoinButton", panel, shop.X2Coin_Pressed);
        Make.Set(shop, "x2CoinDropButton", x2.GetComponent<UIButton>());
        Make.Set(shop, "x2CoinActiveDropLabel", Make.Label("X2ActiveLabel", x2.transform, "x2 coin drop active"));
        Make.Set(shop, "x2CoinDropPriceLabel", Make.Label("X2PriceLabel", x2.transform));
        Make.Set(shop, "x2CoinSprite", Make.Sprite("X2CoinSprite", x2.transform));

        // The rate button carries the rate, rated and description labels as its children.
        GameObject rate = ShopButton("RateButton", panel, shop.RateMe_Pressed);
        Make.Set(shop, "rateButton", rate.GetComponent<UIButton>());
        Make.Set(shop, "rateLabel", Make.Label("RateLabel", rate.transform, "Rate us"));
        Make.Set(shop, "ratedLabel", Make.Label("RatedLabel", rate.transform, "Rated"));
        Make.Set(shop, "rateDescriptonLabel", Make.Label("RateDescriptionLabel", rate.transform));

        ShopButton("FreeCoinButton", panel, shop.FreeCoin_Pressed);
        // The coin-pack buttons pass both the Android and the iOS SKU; the lambdas read these
        // fields when clicked, not when built.
        ShopButton("Coin1000Button", panel, () => shop.IAP_Pressed(shop.androidSKU_1000coins, shop.iosSKU_1000coins));
        ShopButton("Coin2000Button", panel, () => shop.IAP_Pressed(shop.androidSKU_2000coins, shop.iosSKU_2000coins));
        ShopButton("Coin4000Button", panel, () => shop.IAP_Pressed(shop.androidSKU_4000coins, shop.iosSKU_4000coins));
        GameObject openBet = ShopButton("OpenBetButton", panel, shop.OpenBet_Pressed);
        Make.Set(shop, "roulleteCostLabel", Make.Label("BetCostLabel", openBet.transform));

        // The roulette is built inside the shop panel, so it is hidden along with it.
        Roulette(shop, panel);

        // The popup sits beside the panel under the UI root rather than inside it. It has a
        // text-only message part and an image part, and it starts hidden after its buttons are
        // made.
        Transform popup = Make.Object("PopupPanel", ui).transform;
        Make.Set(shop, "popupPanel", popup.gameObject);
        Transform message = Make.Object("PopupMessagePanel", popup).transform;
        Make.Set(shop, "popupMessagePanel", message.gameObject);
        Make.Set(shop, "popupMessageLabel", Make.Label("PopupMessageLabel", message));
        Transform image = Make.Object("PopupImagePanel", popup).transform;
        Make.Set(shop, "popupImagePanel", image.gameObject);
        Make.Set(shop, "popupMessageLabel2", Make.Label("PopupImageLabel", image));
        Make.Set(shop, "pupupImageSprite", Make.Sprite("PopupImageSprite", image));
        ShopButton("ConfirmButton", popup, shop.ConfirmPopup_Pressed);
        ShopButton("CancelButton", popup, shop.CancelPopup_Pressed);
        popup.gameObject.SetActive(false);

        // Closing the panel last means every component above was added while the panel was still
        // active.
        panel.gameObject.SetActive(false);
    }

    // The roulette: a reel of reward chests in a scroll view that the bet moves past the centre point.
    static void Roulette(ShopManager shop, Transform parent)
    {
        // One coin reward per chest, paired by index; the array's length sets the number of chests
        // (16).
        int[] coins = { 5, 10, 20, 5, 30, 10, 50, 5, 15, 10, 100, 5, 20, 10, 30, 5 };
        Transform panel = Make.Object("RoulettePanel", parent).transform;
        panel.gameObject.AddComponent<RouletteController>();
        UIScrollView view = Make.Object("RouletteScrollView", panel).AddComponent<UIScrollView>();
        RoulleteReward[] rewards = new RoulleteReward[coins.Length];
        for (int i = 0; i < coins.Length; i++)
        {
            // Chests line up leftward, 300 units apart: Reward1 at x 0, Reward2 at -300, and
            // Reward16 at -4500.
            GameObject chest = Make.Object("Reward" + (i + 1), view.transform, -300f * i);
            chest.AddComponent<UISprite>();
            // Each chest gets a TweenScale from 1.2 over 0.3 s and its own UITweenController,
            // which is passed to its RoulleteReward.
            Make.Add<TweenScale>(chest, ("from", new Vector3(1.2f, 1.2f, 1f)), ("duration", 0.3f));
            rewards[i] = Make.Add<RoulleteReward>(chest, ("rewardLabel", Make.Label("RewardLabel" + (i + 1), chest.transform)),
                ("tweenController", chest.AddComponent<UITweenController>()), ("coinReward", coins[i]),
                ("openSprite", "chest_open"), ("closeSprite", "chest_close"));
        }
        Make.Set(shop, "rolletePanel", panel.gameObject);
        Make.Set(shop, "rolleteScrollView", view);
        Make.Set(shop, "rewards", rewards);
        Make.Set(shop, "centerPoint", Make.Object("CenterPoint", panel).transform);
        // The curve falls from 1 at time 0 to 0 at time 1.
        Make.Set(shop, "rouleteCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)));
        GameObject bet = ShopButton("BetButton", panel, shop.DoBet_Pressed);
        // The bet and close buttons each get a BoxCollider added here, on top of what ShopButton
        // gives them.
        bet.AddComponent<BoxCollider>();
        Make.Set(shop, "doRoulleteButton", bet.GetComponent<UIButton>());
        Make.Set(shop, "doingRoulleteLabel", Make.Label("SpinningLabel", bet.transform, "Spinning..."));
        // The bet price label starts out showing DefaultSetting.roulleteCost.
        Make.Set(shop, "roulletePriceLabel", Make.Label("BetPriceLabel", bet.transform, DefaultSetting.roulleteCost.ToString()));
        Make.Set(shop, "roulleteCoinSprite", Make.Sprite("BetCoinSprite", bet.transform));
        GameObject close = ShopButton("CloseBetButton", panel, shop.CloseBet_Pressed);
        close.AddComponent<BoxCollider>();
        Make.Set(shop, "closeRoulleteButton", close.GetComponent<UIButton>());
    }

    // A shop button: a sprite that takes the button's colours.
    static GameObject ShopButton(string name, Transform parent, EventDelegate.Callback onClick)
    {
        // The button object is returned so callers can fetch its UIButton or hang labels under it.
        GameObject go = Make.Button(name, parent, onClick);
        go.AddComponent<UISprite>();
        return go;
    }

    static AudioClip ShopClip(string name)
    {
        // 0.1 s of mono audio: 4410 samples at 44100 Hz, with no sample data set.
        return AudioClip.Create(name, 4410, 1, 44100, false);
    }
}

// The rows ShopManager copies are all named alike; a player tells them apart by where they sit, the typed commands by
// name: each row's buy button is named after its weapon (BuyButton_weapon_2).
class ShopRowNames : MonoBehaviour
{
    /// <summary>
    /// Runs after every Update, so rows that ShopManager makes during a frame are renamed before
    /// that frame ends. The search passes true, so inactive rows, the template among them, are
    /// renamed too.
    /// </summary>
    void LateUpdate()
    {
        foreach (ItemShop row in GetComponent<ShopManager>().itemGrid.GetComponentsInChildren<ItemShop>(true))
        {
            row.buyButton.name = "BuyButton_" + row.iconSprite.spriteName;
        }
    }
}
