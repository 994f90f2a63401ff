/*
 * Drives the main menu: it shows one CanvasGroup screen at a time by index, keeps the saved cash
 * and gold totals in PlayerPrefs and in their texts, and routes button clicks to sound, ads, store
 * links and level loading. Screen changes share one pair of indices, currentIndex and
 * previousIndex, which the Back button uses to return one step. Button clicks call
 * OpenScreen(int), which waits one second in a coroutine before swapping, while loading uses
 * OpenScreen(int, bool), which swaps at once. MissionSelection registers itself here and calls
 * OnLoadLevelAditive to start a mission.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FPSWeapons;

public class MainMenuController : MonoBehaviour {
    /// <summary>
    /// Cached by Instance; Unity's overloaded null check makes a destroyed menu count as missing,
    /// so the next access searches the scene again.
    /// </summary>
    private static MainMenuController _instance;
    [HideInInspector]
    public MissionSelection missionSelection;
    [Header("Unlock All")]
    public bool unlockAll;
    [SerializeField]
    private bool playerPrefDELETE=false;
    /// <summary>
    /// Indexed by the numbers passed to OpenScreen: 0 from the exit button, 1 main menu, 2
    /// missions, 3 new game and store, 4 loading, 6 settings, so the list needs at least seven
    /// entries.
    /// </summary>
    public List<CanvasGroup> screens;
    /// <summary>
    /// Starts at 1, so the main menu screen is taken to be the visible one when the scene opens.
    /// </summary>
    private int currentIndex = 1;
    private int previousIndex;

    public Slider soundSlider;
    public Slider musicSlider;

    public GameObject infoPanel;
    private Animator infoAnim;

    public Text cashText;
    public Text goldText;

    [SerializeField]
    private List<Image> buttonHoverImage;
    [SerializeField]
    private Sprite hoverSprite;
    [SerializeField]
    private Sprite normalSprite;


    public static MainMenuController Instance {
        get {
            if(!_instance) {
                _instance = FindObjectOfType<MainMenuController>();
            }
            return _instance;
        }
    }

    void Start() {
        
        SoundController.Instance.ClearSoundList();

        soundSlider.value = SoundController.Instance.soundVolume;
        musicSlider.value = SoundController.Instance.musicVolume;

        SoundController.Instance.PlayMusic(SoundController.SoundType.MainMenu);

        // Adding zero just reads the stored totals (defaults 100 cash, 10 gold), writes them back
        // and shows them in the texts.
        SetTotalCash(0);
        SetTotalGold(0);
        AdsManager.Instance.ShowBanner();
        AdsManager.Instance.SetCanvas(gameObject);   

        if (playerPrefDELETE)
        {
            PlayerPrefs.DeleteAll();
        }

        if (unlockAll)
        {
            UnlockAllLevels();
        }

        AdsManager.Instance.ShowBanner();
        AdsManager.Instance.SetEvent("Main Menu..");

        // The pop-up needs the RemoveAds key not to hold "true" and a counter of 2 or more; a
        // missing counter reads as 1, so a fresh install sees no pop-up here.
        if(!PlayerPrefs.GetString("RemoveAds").Equals("true") && PlayerPrefs.GetInt("RemoveAdsPopUp", 1) >= 2)
        {
            AdsManager.Instance.ShowRemoveAdsPopUp();
            // Resetting to 0 means the pop-up waits until the stored counter reaches 2 again.
            PlayerPrefs.SetInt("RemoveAdsPopUp", 0);
        }
    }

    void UnlockAllLevels()
    {
        PlayerPrefs.SetInt("UnlockedMission",30);
        // SetTotalCash adds rather than sets: a stored 100 becomes 90100, and the next Start with
        // unlockAll adds another 90000.
        SetTotalCash(90000);
    }

    /// <summary>
    /// Swaps screens at once, with no click sound or delay. Example: current 1, previous 0,
    /// OpenScreen(4, false) hides 1, sets previous to 1 and current to 4, and shows 4.
    /// </summary>
    public void OpenScreen(int index,bool isWait) {

        // Returning early on the open screen keeps previousIndex intact, so Back still leads to
        // the screen before.
        if (currentIndex.Equals(index))
        {
            return;
        }

        if (screens[previousIndex].alpha == 1f) {
            screens[previousIndex].alpha = 0f;
            screens[previousIndex].blocksRaycasts = false;
            screens[previousIndex].interactable = false;
        }

        screens[currentIndex].alpha = 0f;
        screens[currentIndex].blocksRaycasts = false;
        screens[currentIndex].interactable = false;

        previousIndex = currentIndex;
        currentIndex = index;

        screens[currentIndex].alpha = 1f;
        screens[currentIndex].blocksRaycasts = true;
        screens[currentIndex].interactable = true;

        ChangeHover(currentIndex);
    }

    /// <summary>
    /// Button version: plays the click sound and restarts the ScreenChange coroutine, so several
    /// clicks within the one-second wait leave only the last target. The early return compares
    /// against the screen open at click time, not one still pending.
    /// </summary>
    public void OpenScreen(int index) {

        if (currentIndex.Equals(index))
        {
            return;
        }
        SoundController.Instance.PlaySound(SoundController.SoundType.Click);
        // Stopping by name works because the coroutine is also started by name.
        StopCoroutine("ScreenChange");
        StartCoroutine("ScreenChange", index);
    }

    IEnumerator ScreenChange(int index)
    {
        // WaitForSeconds uses scaled time, so the swap needs Time.timeScale above 0.
        yield return new WaitForSeconds(1f);

        if (screens[previousIndex].alpha == 1f) {
            screens[previousIndex].alpha = 0f;
            screens[previousIndex].blocksRaycasts = false;
            screens[previousIndex].interactable = false;
        }

        screens[currentIndex].alpha = 0f;
        screens[currentIndex].blocksRaycasts = false;
        screens[currentIndex].interactable = false;

        previousIndex = currentIndex;
        currentIndex = index;

        screens[currentIndex].alpha = 1f;
        screens[currentIndex].blocksRaycasts = true;
        screens[currentIndex].interactable = true;

        ChangeHover(currentIndex);
        StopCoroutine("ScreenChange");
    }

    public void OnBackButtonClick() {

        // On the main menu Back forces the target to screen 0 and tells the ad manager; elsewhere
        // it returns to previousIndex. Example: 1 to 2 gives previous 1, Back returns to 1, and a
        // second Back goes to 0.
        if (currentIndex.Equals(1))
        {
            previousIndex = 0;
            AdsManager.Instance.OnExitScreen();
        }

        Generic.ScreenFader.Instance.Fade();
        OpenScreen(previousIndex);
    }

    public void OnNewGameButtonClick() {
        Generic.ScreenFader.Instance.Fade();
        OpenScreen(3);
    }

    public void OnStoreButtonClick() {
        Generic.ScreenFader.Instance.Fade();
        OpenScreen(3);
    }

    public void OnMenuButtonClick() {
        Generic.ScreenFader.Instance.Fade();
        OpenScreen(1);
    }

    public void OnExitButtonClick() {
        Generic.ScreenFader.Instance.Fade();
        OpenScreen(0);
        AdsManager.Instance.OnExitScreen();
    }

    public void OnMissionButtonClick() {
        Generic.ScreenFader.Instance.Fade();
        OpenScreen(2);
    }

    /// <summary>
    /// Uses the instant OpenScreen so the loading screen is up before the gameplay scene loads
    /// additively over the menu.
    /// </summary>
    public void OnLoadLevelAditive(int _currentMission)
    {
        AdsManager.Instance.OnLoading();
        AdsManager.Instance.SetEvent("Loading GamePlay");
        OpenScreen(4,false);
        screens[4].GetComponent<Loading>().Level(1);

        // Missions above 15 load build index 3, the rest build index 2: mission 16 loads 3,
        // mission 15 loads 2.
        if (_currentMission>15)
        {
            SceneManager.LoadScene(3, LoadSceneMode.Additive);
        }
        else
        {
            SceneManager.LoadScene(2, LoadSceneMode.Additive);
        }
    }

    /// <summary>
    /// Shows the loading screen like OnLoadLevelAditive but loads no scene itself.
    /// </summary>
    public void OnLoadLevel() {
        AdsManager.Instance.OnLoading();
        AdsManager.Instance.SetEvent("Loading GamePlay");
        OpenScreen(4,false);
        screens[4].GetComponent<Loading>().Level(1);
    }

    public void OnExitYesButtonClick() {
        AdsManager.Instance.OnExitScreen();
        Application.Quit();
    }

    public void OnMoreGameClick() {
        GooglePlayGames();
    }

    public void OnRateUsButtonClick() {
        SoundController.Instance.PlaySound(SoundController.SoundType.Click);
        // Opens the store page for this app's bundle identifier.
        Application.OpenURL("https://play.google.com/store/apps/details?id="+Application.identifier);
    }

    public void OnSetingsButtonClick() {
        Generic.ScreenFader.Instance.Fade();
        OpenScreen(6);
        AdsManager.Instance.OnSettingsScreen();
    }

    public void OnSoundVolumeChange() {
        SoundController.Instance.SetSoundVolume(soundSlider.value);
    }

    public void OnMusicVolumeChange() {
        SoundController.Instance.SetMusicVolume(musicSlider.value);
    }

    public void GooglePlayGames() {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample%20Developer&hl=en");
    }

    public void HelpCenter() {
        Application.OpenURL("http://www.studio.example/");
    }

    public void NewsAndUpdates() {
        HelpCenter();
    }

    /// <summary>
    /// EscapeDataString keeps the link's ? and = from being read as parts of the mailto query.
    /// </summary>
    public void OnShareButtonClick() {
        // Hands the app's store page to the device as the body of a new mail.
        Application.OpenURL("mailto:?body="+System.Uri.EscapeDataString("https://play.google.com/store/apps/details?id="+Application.identifier));
    }

    public void OnWatchVideoClick() {
        SoundController.Instance.PlaySound(SoundController.SoundType.Click);
        // The handler is added before the video starts and removes itself on its first callback
        // whatever the result, so each click subscribes for one callback.
        AdsManager.Instance.OnRewardedVideoCallBack += WatchVideoReward;
        // Requests a reward of 5 gold, which comes back in the callback's type and amount.
        AdsManager.Instance.ShowUnityAds_RewardedVideo(RewardType.Gold, 5);
    }

    void WatchVideoReward(RewardVideoResults result, RewardType type, int ammount)
    {
        // Only a completed video grants the amount, added to the total of the matching currency,
        // and logs an event keyed by the reward type's name.
        if (result.Equals(RewardVideoResults.Completed))
        {
            if (type.Equals(RewardType.Gold))
            {
                SetTotalGold(ammount);
            }
            else if (type.Equals(RewardType.Cash))
            {
                SetTotalCash(ammount);
            }
            AdsManager.Instance.SetEventWithParam("watch Video", new Dictionary<string, object> { { type.ToString(), ammount} });
        }
        AdsManager.Instance.OnRewardedVideoCallBack -= WatchVideoReward;
    }

    public void OpenMenuPanel() {
        // The Animator is fetched on first use and cached.
        if (!infoAnim) {
            infoAnim = infoPanel.GetComponent<Animator>();
        }

        // Checking the Open flag first means clicks on an already open panel send no analytics or
        // ads calls.
        if (!infoAnim.GetBool("Open")) {
            infoAnim.SetBool("Open", true);

            AdsManager.Instance.SetEvent("settings");
            AdsManager.Instance.OnSettingsScreen();
        }
    }

    public void CloseMenuPanel() {
        if (!infoAnim) {
            infoAnim = infoPanel.GetComponent<Animator>();
        }

        if (infoAnim.GetBool("Open")) {
            infoAnim.SetBool("Open", false);
        }
    }


    public int GetTotalCash()
    {
        // A missing key counts as 100 cash.
        return PlayerPrefs.GetInt("TotalCash", 100);
    }

    /// <summary>
    /// Adds the argument to the stored total, so a negative value lowers it. Example: 250 stored,
    /// SetTotalCash(-50) stores and shows 200.
    /// </summary>
    public void SetTotalCash(int cash)
    {
        int value = GetTotalCash();
        value += cash;
        PlayerPrefs.SetInt("TotalCash", value);
        cashText.text = value.ToString();

    }

    public int GetTotalGold()
    {
        // A missing key counts as 10 gold.
        return PlayerPrefs.GetInt("TotalGold", 10);
    }

    public void SetTotalGold(int gold)
    {
        int value = GetTotalGold();
        value += gold;
        PlayerPrefs.SetInt("TotalGold", value);
        goldText.text = value.ToString();
    }

    /// <summary>
    /// Each entry of buttonHoverImage gets hoverSprite if its index equals id and normalSprite
    /// otherwise; null entries are skipped. Example: id 2 highlights entry 2 and resets all others.
    /// </summary>
    void ChangeHover(int id)
    {
        print(id);
            for (int i = 0; i < buttonHoverImage.Count; i++)
            {
                if (i == id && buttonHoverImage[i])
                {
                buttonHoverImage[i].sprite = hoverSprite;
                print("here");
                }
                else if (buttonHoverImage[i])
                {
                    buttonHoverImage[i].sprite = normalSprite;
                }
            }
    }

    public void PurchaseInApp(string sku)
    {
        // Passes the store product id through to AdsManager unchanged.
        AdsManager.Instance.PurchaseProduct(sku);
    }
}
