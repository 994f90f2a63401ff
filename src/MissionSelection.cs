/*
 * Runs the mission select screen from two saved values, the current and the unlocked mission
 * numbers. Start registers with MainMenuController, locks or unlocks every MissionDetail button
 * and fills the progress texts of two 15-mission groups. Clicking a button opens a pop-up that
 * flies and grows out of that button toward the pop-up's own placed position, and its play button
 * saves the mission and passes it to MainMenuController to load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MissionSelection : MonoBehaviour
{

    [System.Serializable]
    public class MissionPopUp
    {
        public GameObject PopUp;
        public Text titleText;
        public Text cashText;
        public Text goldText;
        public Text timeText;
        public Image bgImage;
        public GameObject playButton;

        /// <summary>
        /// Set in code: startPosition from the clicked button, endPosition from the pop-up's
        /// position in Start, startScale to zero.
        /// </summary>
        [HideInInspector]
        public Vector3 startPosition;
        [HideInInspector]
        public Vector3 endPosition;
        [HideInInspector]
        public Vector3 startScale;

        [Header("Animation")]
        [Range(1, 10)]
        public float speed = 1f;
    }

    public List<MissionDetail> missions;
    public MissionPopUp missionPopUp;
    public int currentMission;
    public int unlockedMission;

    [SerializeField]
    private Text missionOneText;
    [SerializeField]
    private Text missionTwoText;
    [SerializeField]
    private GameObject missionOneObj;
    [SerializeField]
    private GameObject missionTwoObj;
    [SerializeField]
    private GameObject missionMode;


    /// <summary>
    /// Progress of the pop-up animation from 0 to 1; reset on every ShowPopUp.
    /// </summary>
    private float lerpTime;

    // Use this for initialization
    void Start()
    {
        // Registering here lets MainMenuController reach this screen without an inspector link.
        MainMenuController.Instance.missionSelection = this;
        currentMission = PlayerPrefs.GetInt("CurrentMission",1);
        unlockedMission = PlayerPrefs.GetInt("UnlockedMission", 1);
        for (int i = 0; i < missions.Count; i++)
        {
            if (missions[i])
            {
                missions[i].SetMissionDetail(unlockedMission);
            }
        }

        // The pop-up's placed position becomes where every animation ends.
        missionPopUp.endPosition = missionPopUp.PopUp.transform.position;

        // Missions 1 to 15 belong to the first group: 18 unlocked shows "15/15" and "03/15", 7
        // unlocked shows "07/15" with the second group locked.
        if (unlockedMission > 15)
        {
            missionOneText.text = "15/15";
            missionTwoText.text = (unlockedMission- 15).ToString("00") + "/15";
        }
        else
        {
            missionTwoText.text = "Locked";
            missionOneText.text = unlockedMission.ToString("00") + "/15";
        }
    }


    void OnEnable()
    {
        // Each time the screen is shown it starts at the mode choice with the pop-up and both
        // mission groups hidden.
        missionPopUp.PopUp.SetActive(false);
        missionOneObj.SetActive(false);
        missionTwoObj.SetActive(false);
        missionMode.SetActive(true);
    }

    public void OnPlayButtonClick()
    {
        PlayerPrefs.SetInt("CurrentMission", currentMission);
        // The mission number picks the gameplay scene there.
        MainMenuController.Instance.OnLoadLevelAditive(currentMission);
    }

    public void ShowPopUp(MissionDetail detail)
    {
        // currentMission changes even for a locked mission, but the play button is hidden so it
        // cannot be started.
        currentMission = detail.no;
        if (detail.isLocked)
        {
            missionPopUp.playButton.SetActive(false);
            missionPopUp.titleText.text = "LOCKED";
        }
        else
        {
            missionPopUp.playButton.SetActive(true);
            missionPopUp.titleText.text = "MISSION :" + currentMission.ToString();
        }
        // Reward and time figures are drawn at random on each open and only shown; int
        // Random.Range excludes the upper bound, so cash is 300 to 999.
        missionPopUp.cashText.text= "$ "+Random.Range(300, 1000);
        missionPopUp.goldText.text = Random.Range(1, 20).ToString();
        missionPopUp.timeText.text = Random.Range(120, 300) +" sec";

        missionPopUp.PopUp.SetActive(true);
        missionPopUp.bgImage.sprite = detail.bgSprite;
        missionPopUp.startScale = Vector3.zero;
        missionPopUp.startPosition = detail.transform.position;
        lerpTime = 0;
        PlayPopUpAnimation();
    }

    void PlayPopUpAnimation()
    {
        // Stopping by name first restarts the animation when another button is clicked mid-flight.
        StopCoroutine("_PlayPopUpAnimation");
        StartCoroutine("_PlayPopUpAnimation");

    }

    /// <summary>
    /// Moves one frame each time. lerpTime grows by deltaTime × speed, so speed 1 takes about 1 s
    /// and speed 10 about 0.1 s. Lerp clamps at 1, so the position reaches endPosition, within
    /// Vector3's approximate equality, and ends the chain.
    /// </summary>
    IEnumerator _PlayPopUpAnimation()
    {
        lerpTime += Time.deltaTime * missionPopUp.speed;
        missionPopUp.PopUp.transform.position = Vector3.Lerp(missionPopUp.startPosition, missionPopUp.endPosition, lerpTime);
        // Scale uses the same t, so the pop-up is half size halfway along its path.
        missionPopUp.PopUp.transform.localScale = Vector3.Lerp(missionPopUp.startScale, Vector3.one, lerpTime);
        yield return null;
        if (missionPopUp.PopUp.transform.position != missionPopUp.endPosition)
        {
            StopCoroutine("_PlayPopUpAnimation");
            StartCoroutine("_PlayPopUpAnimation");
        }
        else
        {
            StopCoroutine("_PlayPopUpAnimation");
        }
    }
}
