/*
 * One mission button: it shows its number or "Locked" depending on how many missions are unlocked,
 * and hands clicks to MissionSelection's pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionDetail : MonoBehaviour {

    public int no;
    public Sprite bgSprite;
    public Image iconImage;
    public Text titleText;
    public string title;
    public bool isLocked;
    public MissionSelection missionSelection;


	// Use this for initialization
	void Start () {
        if (iconImage)
            iconImage.sprite = bgSprite;
	}

    public void SetMissionDetail(int unlockedMission)
    {
        // Missions numbered up to the unlocked count are open: with 5 unlocked, mission 5 is open
        // and mission 6 locked.
        if (no <= unlockedMission)
        {
            if (titleText)
                titleText.text = "Mission :"+no.ToString();
            isLocked = false;
        }
        else
        {
            isLocked = true;
            if (titleText)
                titleText.text = "Locked";
        }
    }

    public void OpenMission()
    {
        if (!missionSelection)
        {
            return;
        }
        missionSelection.ShowPopUp(this);

    }

}
