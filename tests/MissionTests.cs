/*
 * Checks the mission picker reached through the menu's missionSelection: how the saved
 * UnlockedMission count fills two groups of fifteen, how tapping a MissionDetail fills and grows
 * the shared popup, and how playing a mission saves it, shows the loading screen 4 and loads
 * scenes additively. Scene 1 is always loaded first; missions up to 15 add scene 2 and 16 onward
 * add scene 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MissionTests : SceneTest
{
    [Fact]
    public void PickerShowsUnlockedMissionsAndTappingOneGrowsItsPopup()
    {
        // Seven unlocked missions read "07/15" with two digits, and the second group stays Locked.
        PlayerPrefs.SetInt("UnlockedMission", 7);
        Open();
        Assert.Equal("07/15", Find<Text>("Group1Count").text);
        Assert.Equal("Locked", Find<Text>("Group2Count").text);
        Named("Group1").SetActive(true);
        Engine.Frame();
        Assert.Equal("Mission :7", Find<Text>("Title7").text);
        Assert.Equal("Locked", Find<Text>("Title8").text);

        MissionSelection.MissionPopUp popup = menu.missionSelection.missionPopUp;
        // An unlocked mission gets an upper-case title, a play button, its own background and a
        // cash text, after a two-character prefix, between 300 and 999; the popup starts tiny and
        // reaches endPosition at full size within 1.1 s.
        Find<MissionDetail>("Mission3").OpenMission();
        Assert.Equal("MISSION :3", popup.titleText.text);
        Assert.True(popup.playButton.activeSelf);
        Assert.Equal("Mission3", popup.bgImage.sprite.name);
        Assert.InRange(int.Parse(popup.cashText.text.Substring(2)), 300, 999);
        Assert.True(popup.PopUp.transform.localScale.x < 0.1f);
        Engine.Run(1.1f);
        Assert.Equal(popup.endPosition, popup.PopUp.transform.position);
        Assert.Equal(Vector3.one, popup.PopUp.transform.localScale);

        Find<MissionDetail>("Mission8").OpenMission();
        Assert.Equal("LOCKED", popup.titleText.text);
        Assert.False(popup.playButton.activeSelf);
        // A tap while the popup still grows restarts its growth at the normal speed.
        Engine.Run(0.3f);
        Find<MissionDetail>("Mission2").OpenMission();
        Engine.Run(0.5f);
        // Scale near 0.5 half a second after the restart shows growth began again from small
        // rather than continuing.
        Assert.InRange(popup.PopUp.transform.localScale.x, 0.4f, 0.6f);

        // Re-enabling the picker resets it to MissionMode with both groups and the popup hidden.
        Named("MissionSelection").SetActive(false);
        Named("MissionSelection").SetActive(true);
        Assert.True(Named("MissionMode").activeSelf);
        Assert.False(Named("Group1").activeSelf || Named("Group2").activeSelf || popup.PopUp.activeSelf);
    }

    [Fact]
    public void MissionsPastFifteenFillTheSecondGroup()
    {
        // With 18 unlocked, the first group is full and the second holds 18 - 15 = 3.
        PlayerPrefs.SetInt("UnlockedMission", 18);
        Open();
        Assert.Equal("15/15", Find<Text>("Group1Count").text);
        Assert.Equal("03/15", Find<Text>("Group2Count").text);
    }

    [Fact]
    public void PlayingMissionSixteenShowsLoadingAndAddsSceneThree()
    {
        PlayerPrefs.SetInt("UnlockedMission", 30);
        Open();
        // Playing mission 16 saves it as CurrentMission before loading scenes 1 and 3.
        Find<MissionDetail>("Mission16").OpenMission();
        menu.missionSelection.OnPlayButtonClick();
        Assert.Equal(16, PlayerPrefs.GetInt("CurrentMission"));
        Assert.Equal(4, Shown());
        Assert.Equal(new[] { "1 Additive", "3 Additive" }, SceneManager.loaded);
        Assert.Contains("SetEvent Loading GamePlay", Calls);
        Assert.Contains("OnLoading", Calls);
    }

    [Fact]
    public void MissionFifteenAddsSceneTwo()
    {
        Open();
        // Mission 15 is the last one that adds scene 2.
        menu.OnLoadLevelAditive(15);
        Assert.Equal(new[] { "1 Additive", "2 Additive" }, SceneManager.loaded);
    }

    [Fact]
    public void LoadLevelShowsLoadingWithoutAMissionScene()
    {
        Open();
        menu.OnLoadLevel();
        Assert.Equal(4, Shown());
        Assert.Equal(new[] { "1 Additive" }, SceneManager.loaded);
    }
}
