/*
 * Drives the main menu scene and checks what it shows: texts, slider and audio values, which
 * screen has full alpha, saved PlayerPrefs keys and the call strings logged through AdsManager.
 * Most tests call Open, act on the MainMenuController, then advance time with Engine.Run so
 * delayed switches and fades can finish, using 1.1 s as just past the one-second delay. Screen
 * indexes seen here are 0 after leaving the main menu, 1 the main menu, 2 missions, 3 store and 6
 * after the settings click.
 */
using System.Collections.Generic;
using System.Linq;
using Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void MenuOpensWithTotalsSavedVolumesAndMusic()
    {
        // With saved volumes and no saved totals, the menu shows 100 cash and 10 gold, copies both
        // volumes into the sliders and plays looping menu music at the music volume.
        PlayerPrefs.SetFloat("SoundVolume", 0.3f);
        PlayerPrefs.SetFloat("MusicVolume", 0.4f);
        Open();
        Assert.Equal("100", menu.cashText.text);
        Assert.Equal("10", menu.goldText.text);
        Assert.Equal(0.3f, menu.soundSlider.value);
        Assert.Equal(0.4f, menu.musicSlider.value);
        AudioSource music = SoundController.Instance.musicSource;
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("MenuMusic", music.clip.name);
        Assert.Equal(0.4f, music.volume);
        Assert.Equal(1, Shown());
        Assert.Contains("ShowBanner", Calls);
        Assert.Contains("SetEvent Main Menu..", Calls);
        Assert.DoesNotContain("ShowRemoveAdsPopUp", Calls);
    }

    [Fact]
    public void RemoveAdsPopUpShowsAtCounterTwoUnlessAdsAreRemoved()
    {
        // A saved counter of 2 shows the remove-ads popup and resets the counter to 0; the second
        // Open checks that a saved RemoveAds of "true" suppresses it even at 2.
        PlayerPrefs.SetInt("RemoveAdsPopUp", 2);
        Open();
        Assert.Contains("ShowRemoveAdsPopUp", Calls);
        Assert.Equal(0, PlayerPrefs.GetInt("RemoveAdsPopUp"));
        PlayerPrefs.SetInt("RemoveAdsPopUp", 2);
        PlayerPrefs.SetString("RemoveAds", "true");
        Open();
        Assert.DoesNotContain("ShowRemoveAdsPopUp", Calls);
    }

    [Fact]
    public void InspectorSwitchesUnlockAllAndEraseSavedKeys()
    {
        // Building without a frame lets each switch be set before the first frame reads it. The
        // second Build keeps the keys saved by the unlock, so the -1 defaults below show the erase
        // switch deleted them rather than that they were never written.
        MenuScene.Build();
        MainMenuController.Instance.unlockAll = true;
        Engine.Frame();
        Assert.Equal(30, PlayerPrefs.GetInt("UnlockedMission"));
        Assert.Equal("90100", MainMenuController.Instance.cashText.text);
        MenuScene.Build();
        MainMenuController.Instance.unlockAll = false;
        typeof(MainMenuController).GetField("playerPrefDELETE", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(MainMenuController.Instance, true);
        Engine.Frame();
        Assert.Equal(-1, PlayerPrefs.GetInt("TotalCash", -1));
        Assert.Equal(-1, PlayerPrefs.GetInt("UnlockedMission", -1));
    }

    [Fact]
    public void StoreButtonClicksFadesAndSwitchesOneSecondLaterThenBackReturns()
    {
        Open();
        int clicks = Clicks();
        // The click plays at once but the switch waits: at 0.5 s screen 1 is still shown while the
        // fader darkens, and by 1.1 s the store is shown with its button set to Hover.
        menu.OnStoreButtonClick();
        Assert.Equal(clicks + 1, Clicks());
        Engine.Run(0.5f);
        Assert.Equal(1, Shown());
        Assert.True(Find<Image>("ScreenFader").color.a > 0f);
        Engine.Run(0.6f);
        Assert.Equal(3, Shown());
        Assert.Equal("Hover", Find<Image>("StoreButton").sprite.name);
        Assert.Equal("Normal", Find<Image>("MenuButton").sprite.name);
        menu.OnBackButtonClick();
        Engine.Run(1.1f);
        Assert.Equal(1, Shown());

        // A second tap within the second replaces the first switch, so back still leads to 1.
        menu.OnStoreButtonClick();
        Engine.Run(0.5f);
        menu.OnMissionButtonClick();
        Engine.Run(1.1f);
        Assert.Equal(2, Shown());
        menu.OnBackButtonClick();
        Engine.Run(1.1f);
        Assert.Equal(1, Shown());
    }

    [Fact]
    public void BackFromMainMenuGoesToExitAndOpenScreenWithoutWaitSwitchesAtOnce()
    {
        Open();
        int clicks = Clicks();
        // Called directly, OpenScreen plays no click, unlike the button handlers.
        menu.OpenScreen(1);
        Assert.Equal(clicks, Clicks());
        // Back on the main menu calls OnExitScreen at once and reaches screen 0 after the delay.
        menu.OnBackButtonClick();
        Assert.Contains("OnExitScreen", Calls);
        Engine.Run(1.1f);
        Assert.Equal(0, Shown());
        menu.OnSetingsButtonClick();
        Assert.Contains("OnSettingsScreen", Calls);
        // With wait false, screen 2 shows at once, yet the settings click's delayed switch still
        // lands, leaving screen 6 a second later.
        menu.OpenScreen(2, false);
        Assert.Equal(2, Shown());
        Engine.Run(1.1f);
        Assert.Equal(6, Shown());
    }

    [Fact]
    public void ExitYesQuits()
    {
        Open();
        menu.OnExitYesButtonClick();
        Assert.True(Application.quitRequested);
        Assert.Contains("OnExitScreen", Calls);
    }

    [Fact]
    public void LinksOpenTheirPages()
    {
        Open();
        int clicks = Clicks();
        // The six handlers open their pages in call order, two pairs sharing an address, and the
        // click count rises by only one across all six calls.
        menu.OnRateUsButtonClick();
        menu.GooglePlayGames();
        menu.HelpCenter();
        menu.NewsAndUpdates();
        menu.OnMoreGameClick();
        menu.OnShareButtonClick();
        string developer = "https://play.google.com/store/apps/developer?id=Sample%20Developer&hl=en";
        Assert.Equal(new[] {
            "https://play.google.com/store/apps/details?id=com.example.mainmenu", developer,
            "http://www.studio.example/", "http://www.studio.example/", developer,
            "mailto:?body=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3Dcom.example.mainmenu",
        }, Application.openedUrls);
        Assert.Equal(clicks + 1, Clicks());
    }

    [Fact]
    public void VolumeSlidersSetAndSaveVolumesAndMusicFollows()
    {
        Open();
        // Moving a slider updates SoundController and saves the value; the music source volume
        // follows the music slider.
        menu.soundSlider.value = 0.25f;
        menu.musicSlider.value = 0.5f;
        SoundController sound = SoundController.Instance;
        Assert.Equal(0.25f, sound.soundVolume);
        Assert.Equal(0.5f, sound.musicVolume);
        Assert.Equal(0.5f, sound.musicSource.volume);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("SoundVolume"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
    }

    [Fact]
    public void SoundsPlayOnceAtSoundVolumeUntilClearSoundListStopsAndForgetsThem()
    {
        PlayerPrefs.SetFloat("SoundVolume", 0.3f);
        Open();
        SoundController sound = SoundController.Instance;
        // Every AudioSource but the music one should play Click once at the saved 0.3 volume;
        // ClearSoundList stops them and empties the private soundList while music keeps playing.
        sound.PlaySound(SoundController.SoundType.Click);
        AudioSource[] effects = sound.GetComponents<AudioSource>().Where(s => s != sound.musicSource).ToArray();
        Assert.All(effects, s => Assert.True(s.isPlaying && !s.loop && s.volume == 0.3f && s.clip.name == "Click"));
        sound.ClearSoundList();
        Assert.All(effects, s => Assert.False(s.isPlaying));
        Assert.Empty(Field<List<AudioSource>>(sound, "soundList"));
        Assert.True(sound.musicSource.isPlaying);
    }

    [Fact]
    public void MenuRewardVideoPaysFiveGoldOnlyWhenCompletedAndDetaches()
    {
        Open();
        // A completed video adds 5 gold, 10 to 15, and logs one event; a skipped one adds nothing,
        // and afterwards a completed video started from AdsManager no longer reaches the menu, so
        // gold stays 15.
        menu.OnWatchVideoClick();
        Assert.Equal("15", menu.goldText.text);
        Assert.Contains("SetEventWithParam watch Video Gold=5", Calls);
        AdsManager.Instance.videoResult = RewardVideoResults.Skipped;
        menu.OnWatchVideoClick();
        Assert.Equal(15, menu.GetTotalGold());
        AdsManager.Instance.videoResult = RewardVideoResults.Completed;
        AdsManager.Instance.ShowUnityAds_RewardedVideo(RewardType.Gold, 5);
        Assert.Equal(15, menu.GetTotalGold());
        Assert.Single(Calls, "SetEventWithParam watch Video Gold=5");
    }

    [Fact]
    public void InfoPanelOpensOnceAndCloses()
    {
        Open();
        // Opening twice keeps the panel open but logs the settings event once.
        menu.OpenMenuPanel();
        menu.OpenMenuPanel();
        Animator panel = Find<Animator>("InfoPanel");
        Assert.True(panel.GetBool("Open"));
        Assert.Single(Calls, "SetEvent settings");
        menu.CloseMenuPanel();
        Assert.False(panel.GetBool("Open"));
    }

    [Fact]
    public void TotalsAddDeltasToSavedTotals()
    {
        PlayerPrefs.SetInt("TotalCash", 250);
        Open();
        // Deltas add to saved totals: 250 - 40 = 210 cash and the default 10 + 5 = 15 gold, with
        // both texts updated.
        menu.SetTotalCash(-40);
        menu.SetTotalGold(5);
        Assert.Equal(210, menu.GetTotalCash());
        Assert.Equal("210", menu.cashText.text);
        Assert.Equal(15, menu.GetTotalGold());
        Assert.Equal("15", menu.goldText.text);
    }

    [Fact]
    public void InAppPurchaseAsksTheStore()
    {
        Open();
        menu.PurchaseInApp("gold_pack");
        Assert.Contains("PurchaseProduct gold_pack", Calls);
    }

    [Fact]
    public void FadeFadesInHoldsAndFadesOutAndANewFadeStopsTheRunningOne()
    {
        Open();
        Image image = Find<Image>("ScreenFader");
        // Half a second in, alpha is near 0.5; a second Fade then restarts it, alpha is held above
        // 0.95 1.4 s later and falls below 0.02 after 1.2 s more.
        ScreenFader.Instance.Fade();
        Engine.Run(0.5f);
        Assert.InRange(image.color.a, 0.4f, 0.6f);
        ScreenFader.Instance.Fade();
        Engine.Run(1.4f);
        Assert.True(image.color.a > 0.95f);
        Engine.Run(1.2f);
        Assert.True(image.color.a < 0.02f);
    }
}
