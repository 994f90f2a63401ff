/*
 * Drives a menu carousel that shows one weapon at a time. Next and previous buttons step a
 * wrapping index under a cooldown, then set a flag that Update uses to slide the outgoing and
 * incoming weapons between three anchor transforms. Buying costs cash first, falls back to gold,
 * and otherwise opens a panel. In-app purchases and rewarded videos reach AdsManager through event
 * handlers that remove themselves after their first callback. The selected weapon index and
 * whether the hints popup has been seen are stored in PlayerPrefs.
 */
using FPSWeapons;
using Generic;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace SelnoRel {
    public class WeaponsStore : MonoBehaviour {
        public int currentIndex;
        public int previousIndex;
        /// <summary>
        /// Cooldown in seconds between carousel steps: a click at time 5 with the value 1 blocks
        /// further steps until time 6.
        /// </summary>
        [SerializeField]
        [Range(0, 5)]
        private float nextWeaponTime = 1;
        public List<WeaponDetail> weapons;
        public MenuPlayer menuPlayer;
        /// <summary>
        /// Time before which step clicks are ignored.
        /// </summary>
        private float tempWeaponTime;
        public float speed = 2.0f;
        public Transform mainPos;
        public Transform startPos;
        public Transform endPos;
        /// <summary>
        /// Lerp progress of the current slide; Vector3.Lerp clamps it, so values above 1 leave the
        /// weapons at the end anchors.
        /// </summary>
        public float tempSpeed;
        public bool isNextLerp;
        public bool isPrevLerp;
        public GameObject notEnoughPanel;
        public GameObject buyButton;

        [SerializeField]
        private GameObject inAppButton;
        [SerializeField]
        private Text inAppPriceText;
        [SerializeField]
        private GameObject buyHintsPopup;

        private void OnEnable()
        {

        }

        private void OnDisable()
        {

        }

        private void Start()
        {
            // Index saved by OnSelectButtonClick; it is 0 when nothing has been saved yet.
            int currentGun = PlayerPrefs.GetInt("CurrentGun", 0);
            if (currentGun >= 0) {
                weapons[currentGun].isSelected = true;
            } 

            // OnNextButtonClick advances from here, so the first weapon shown is index 2, or 0
            // when there are only two weapons. tempWeaponTime starts at 0, so the cooldown does
            // not block this call.
            currentIndex = 1;
            OnNextButtonClick();
            ShowHintsPopUp();

        }


        private void Update()
        {
            if (isNextLerp) NextPlayAnimation();
            if (isPrevLerp) PrevPlayAnimation();
        }

        public void OnNextButtonClick()
        {
            if (Time.time < tempWeaponTime)
                return;

            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            tempWeaponTime = Time.time + nextWeaponTime;
            previousIndex = currentIndex;
            // Wraps past the last weapon: with 4 weapons, index 3 becomes 0.
            currentIndex++;
            if (currentIndex >= weapons.Count) {
                currentIndex = 0;
            }

            weapons[previousIndex].gameObject.SetActive(false);
            weapons[currentIndex].gameObject.SetActive(true);
            weapons[currentIndex].Show();
            menuPlayer.ActiveGun((InventoryType)currentIndex);
            // Sets up the slide that Update runs: the old weapon moves from mainPos to endPos
            // while the new one comes in from startPos.
            SetBuyAndSelectButton();
            tempSpeed = 0;
            isNextLerp = true;
        }

        public void OnPrevButtonClick()
        {
            if (Time.time < tempWeaponTime)
                return;

            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            tempWeaponTime = Time.time + nextWeaponTime;
            previousIndex = currentIndex;
            if (currentIndex <= 0) {
                // Setting the index to Count before the decrement turns 0 into Count - 1, the last
                // weapon.
                currentIndex = weapons.Count;
            }
            currentIndex--;
            weapons[previousIndex].gameObject.SetActive(false);
            weapons[currentIndex].gameObject.SetActive(true);
            weapons[currentIndex].Show();
            menuPlayer.ActiveGun((InventoryType)currentIndex);
            tempSpeed = 0;
            isPrevLerp = true;
            SetBuyAndSelectButton();
        }

        public void NextPlayAnimation()
        {
            // With speed 2 the slide finishes after about 0.5 seconds.
            tempSpeed += Time.deltaTime * speed;

            weapons[previousIndex].transform.localPosition = Vector3.Lerp(mainPos.localPosition, endPos.localPosition, tempSpeed);
            weapons[currentIndex].transform.localPosition = Vector3.Lerp(startPos.localPosition, mainPos.localPosition, tempSpeed);

            // The exact end positions are reached once tempSpeed reaches 1, because Lerp clamps
            // its parameter. Only then does the slide stop and the outgoing weapon get hidden.
            if (weapons[currentIndex].transform.localPosition == mainPos.localPosition && weapons[previousIndex].transform.localPosition == endPos.localPosition) {
                isNextLerp = false;
                weapons[previousIndex].gameObject.SetActive(false);
                tempSpeed = 0;
            }
        }

        public void PrevPlayAnimation()
        {
            tempSpeed += (Time.deltaTime * speed);

            weapons[currentIndex].transform.localPosition = Vector3.Lerp(endPos.localPosition, mainPos.localPosition, tempSpeed);
            // This lerps from the weapon's current position rather than a fixed start, so it
            // closes in on startPos faster than linearly. It lands on startPos exactly once
            // tempSpeed reaches 1.
            weapons[previousIndex].transform.localPosition = Vector3.Lerp(weapons[previousIndex].transform.localPosition, startPos.localPosition, tempSpeed);

            if (weapons[currentIndex].transform.localPosition == mainPos.localPosition) {
                if (weapons[previousIndex].transform.localPosition == startPos.localPosition) {
                    weapons[previousIndex].gameObject.SetActive(false);
                    isPrevLerp = false;
                    tempSpeed = 0;
                }
            }
        }


        /// <summary>
        /// Buy Buttons Methods
        /// </summary>
        public void OnBuyButtonClick()
        {
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            // Gold is tried only when cash is short. The price goes to the setter as a negative
            // amount, the same setter WatchVideoReward calls with a positive amount.
            if (MainMenuController.Instance.GetTotalCash() >= weapons[currentIndex].price) {
                MainMenuController.Instance.SetTotalCash(-weapons[currentIndex].price);

                AdsManager.Instance.SetEventWithParam("Weapon Store", new Dictionary<string, object>() { { "Buy From Cash :", weapons[currentIndex].price } });
                weapons[currentIndex].Purchased();
                SetBuyAndSelectButton();
            } else if (MainMenuController.Instance.GetTotalGold() >= weapons[currentIndex].goldPrice) {
                MainMenuController.Instance.SetTotalGold(-weapons[currentIndex].goldPrice);
                weapons[currentIndex].Purchased();
                AdsManager.Instance.SetEventWithParam("Weapon Store", new Dictionary<string, object>() { { "Buy From Gold :", weapons[currentIndex].goldPrice } });
                SetBuyAndSelectButton();
            } else {
                notEnoughPanel.SetActive(true);
            }
        }

        public void OnInAppButtonClick()
        {
            // The handler is attached before the purchase starts so the result is not missed.
            // BuyAndSelectButton detaches it after the first callback, whether the purchase
            // succeeded or not.
            AdsManager.Instance.OnItemPurchased += BuyAndSelectButton;
            AdsManager.Instance.PurchaseProduct(weapons[currentIndex].getSKU());
        }

        private void BuyAndSelectButton(bool _result,string _productID)
        {
            // A successful purchase only hides the buy buttons here.
            if (_result) {
                buyButton.SetActive(false);
                inAppButton.SetActive(false);
                print("iam here");
            }
            AdsManager.Instance.OnItemPurchased -= BuyAndSelectButton;
        }

        public void OnSelectButtonClick()
        {
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);
            // Clears every flag first, so at most this loop leaves no weapon selected before the
            // current one is marked.
            for (int i = 0; i < weapons.Count; i++) {
                if (weapons[i].isSelected) {
                    weapons[i].isSelected = false;
                }
            }
            weapons[currentIndex].Selected();
            PlayerPrefs.SetInt("CurrentGun", currentIndex);
            SetBuyAndSelectButton();
        }

        private void SetBuyAndSelectButton()
        {
            // Owned weapons hide both purchase options. Otherwise both are shown and the store
            // price is written to the label.
            if (weapons[currentIndex].isPurchased) {
                buyButton.SetActive(false);
                inAppButton.SetActive(false);
            } else {
                buyButton.SetActive(true);
                inAppButton.SetActive(true);
                // The placeholder price "0.99" comes without a currency, so " $" is added to it.
                if (weapons[currentIndex].GetInappPrice() != "0.99") {
                    inAppPriceText.text = "BUY :" + weapons[currentIndex].GetInappPrice();
                }
                else {
                    inAppPriceText.text = "BUY :" + weapons[currentIndex].GetInappPrice() + " $";
                }
            }
        }

        public void OnWatchVideoButtonClick()
        {
            SoundController.Instance.PlaySound(SoundController.SoundType.Click);

            // Requests a reward of 100 cash. WatchVideoReward credits the amount only for a
            // completed video and detaches itself after any result.
            AdsManager.Instance.OnRewardedVideoCallBack += WatchVideoReward;
            AdsManager.Instance.ShowUnityAds_RewardedVideo(RewardType.Cash, 100);
        }

        private void WatchVideoReward(RewardVideoResults result,RewardType type,int ammount)
        {
            if (result.Equals(RewardVideoResults.Completed)) {
                if (type.Equals(RewardType.Gold)) {
                    MainMenuController.Instance.SetTotalGold(ammount);
                }
                else if (type.Equals(RewardType.Cash)) {
                    MainMenuController.Instance.SetTotalCash(ammount);
                }
                AdsManager.Instance.SetEventWithParam("watch Video", new Dictionary<string, object>() { { type.ToString(), ammount } });
            }
            AdsManager.Instance.OnRewardedVideoCallBack -= WatchVideoReward;
        }

        public void PlayButton()
        {
            MainMenuController.Instance.OnMissionButtonClick();
        }

        private void ShowHintsPopUp()
        {
            int buyHints = PlayerPrefs.GetInt("BuyHints", 0);

            // The popup appears on the first Start only; after that the stored flag of 1 keeps it
            // hidden.
            if (buyHints == 1) {
                buyHintsPopup.SetActive(false);
            } else {
                buyHintsPopup.SetActive(true);
                PlayerPrefs.SetInt("BuyHints", 1);
            }
        }
    }
}
