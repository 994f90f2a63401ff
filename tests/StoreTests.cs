/*
 * Exercises the WeaponsStore in the menu scene: browsing cards with next and prev, buying with
 * cash or gold, in-app and reward-video purchases, selecting the held weapon and first-start
 * hints. Card changes are throttled and slide over about a second, so tests wait 1.1 s before the
 * next click. Four weapons wrap round, index 0 the pistol, 2 the rifle and 3 the sniper.
 */
using System.Linq;
using SelnoRel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : SceneTest
{
    WeaponsStore store;

    void OpenStore()
    {
        Open();
        store = Find<WeaponsStore>("WeaponsStore");
    }

    /// <summary>
    /// Lists the scene objects whose key ends in Model and that are active.
    /// </summary>
    static string[] ActiveModels()
    {
        return MenuScene.Objects.Where(o => o.Key.EndsWith("Model") && o.Value.activeSelf).Select(o => o.Key).ToArray();
    }

    [Fact]
    public void StoreShowsACardAndNextWrapsRoundThrottledAndEquipsTheModel()
    {
        // Weapon 0 starts selected while the shown card is index 2, the rifle; the wait lets the
        // opening slide finish before browsing.
        OpenStore();
        Assert.True(store.weapons[0].isSelected);
        Assert.Equal(2, store.currentIndex);
        Assert.Equal("Rifle", Find<Text>("RifleName").text);
        Assert.Equal("500 $   |   20Gold", Find<Text>("RiflePrice").text);
        Assert.Equal(0.6f, Find<Image>("Rifle_accuracyFill").fillAmount);
        Assert.True(store.buyButton.activeSelf && Named("InAppButton").activeSelf);
        Assert.Equal("BUY :0.99 $", Find<Text>("InAppPrice").text);
        Engine.Run(1.1f);

        // Two quick clicks advance only once, 2 to 3, and the sniper model appears only after the
        // slide ends.
        store.OnNextButtonClick();
        store.OnNextButtonClick();
        Assert.Equal(3, store.currentIndex);
        Assert.Empty(ActiveModels());
        Engine.Run(1.1f);
        Assert.Equal(new[] { "SniperModel" }, ActiveModels());
        Assert.True(Named("SniperHeld").activeSelf);

        // Next from 3 wraps to 0; the pistol card shows Purchased, its zoom bar hidden and range
        // bar shown.
        store.OnNextButtonClick();
        Engine.Run(1.1f);
        Assert.Equal(0, store.currentIndex);
        Assert.Single(store.weapons, w => w.gameObject.activeSelf);
        Assert.Equal("Purchased", Find<Text>("PistolPrice").text);
        Assert.False(Named("Pistol_zoom").activeSelf);
        Assert.True(Named("Pistol_range").activeSelf);
    }

    [Fact]
    public void PrevFromTheFirstWeaponWrapsToTheLast()
    {
        OpenStore();
        // Three prevs from 2 run 2, 1, 0, then wrap to 3.
        for (int i = 0; i < 3; i++)
        {
            Engine.Run(1.1f);
            store.OnPrevButtonClick();
        }
        Assert.Equal(3, store.currentIndex);
    }

    [Fact]
    public void NextThenPrevSlideTheShownWeaponToMainPos()
    {
        OpenStore();
        Engine.Run(1.1f);
        store.OnNextButtonClick();
        Engine.Run(1.1f);
        Assert.False(store.isNextLerp);
        Assert.Equal(store.mainPos.localPosition, store.weapons[3].transform.localPosition);
        // Each slide ends on mainPos and hides the card it left.
        store.OnPrevButtonClick();
        Engine.Run(1.1f);
        Assert.False(store.isNextLerp || store.isPrevLerp);
        Assert.Equal(store.mainPos.localPosition, store.weapons[2].transform.localPosition);
        Assert.False(store.weapons[3].gameObject.activeSelf);
        Assert.Single(store.weapons, w => w.gameObject.activeSelf);
    }

    [Fact]
    public void BuyPaysCashBeforeGoldElseShowsNotEnough()
    {
        OpenStore();
        // With 100 cash and 10 gold the rifle can't be bought; with gold raised to 20 it costs all
        // 20 gold and no cash. The sniper later takes cash from 900 to 0 while gold stays 40.
        store.OnBuyButtonClick();
        Assert.True(store.notEnoughPanel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Rifle"));

        menu.SetTotalGold(10);
        store.OnBuyButtonClick();
        Assert.Equal(100, menu.GetTotalCash());
        Assert.Equal(0, menu.GetTotalGold());
        Assert.Equal(1, PlayerPrefs.GetInt("Rifle"));
        Assert.Equal("Purchased", Find<Text>("RiflePrice").text);
        Assert.False(store.buyButton.activeSelf || Named("InAppButton").activeSelf);
        Assert.Contains("SetEventWithParam Weapon Store Buy Weapon=2, Rifle=1", Calls);

        Engine.Run(1.1f);
        store.OnNextButtonClick();
        menu.SetTotalCash(800);
        menu.SetTotalGold(40);
        store.OnBuyButtonClick();
        Assert.Equal(0, menu.GetTotalCash());
        Assert.Equal(40, menu.GetTotalGold());
    }

    [Fact]
    public void InAppWeaponPurchaseHidesButtonsOnlyWhenPaid()
    {
        OpenStore();
        // Unpaid, the in-app click only logs the product and keeps both buttons; once paid they
        // hide, and a later purchase made straight through AdsManager no longer reaches the store.
        store.OnInAppButtonClick();
        Assert.Contains("PurchaseProduct rifle", Calls);
        Assert.True(store.buyButton.activeSelf && Named("InAppButton").activeSelf);
        AdsManager.Instance.purchasesPay = true;
        store.OnInAppButtonClick();
        Assert.False(store.buyButton.activeSelf || Named("InAppButton").activeSelf);
        store.buyButton.SetActive(true);
        AdsManager.Instance.PurchaseProduct("rifle");
        Assert.True(store.buyButton.activeSelf);
    }

    [Fact]
    public void SelectedWeaponIsTheOnlyOneAndIsRestoredAtTheNextStart()
    {
        OpenStore();
        // Selecting the rifle clears every other flag and saves CurrentGun, which the next start
        // restores.
        store.OnSelectButtonClick();
        Assert.Equal(new[] { false, false, true, false }, store.weapons.Select(w => w.isSelected));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentGun"));
        OpenStore();
        Assert.Equal(new[] { false, false, true, false }, store.weapons.Select(w => w.isSelected));
    }

    [Fact]
    public void StoreRewardVideoPaysHundredCash()
    {
        OpenStore();
        // A watched video adds 100 cash, 100 to 200.
        store.OnWatchVideoButtonClick();
        Assert.Equal("200", menu.cashText.text);
    }

    [Fact]
    public void PlayButtonOpensMissions()
    {
        OpenStore();
        store.PlayButton();
        Engine.Run(1.1f);
        Assert.Equal(2, Shown());
    }

    [Fact]
    public void BuyHintsShowOnTheFirstStoreStartOnly()
    {
        // Open keeps saved data, so the second start sees the hints were already shown.
        OpenStore();
        Assert.True(Named("BuyHintsPopup").activeSelf);
        OpenStore();
        Assert.False(Named("BuyHintsPopup").activeSelf);
    }
}
