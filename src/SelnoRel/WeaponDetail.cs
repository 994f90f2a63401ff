/*
 * One weapon card in the store. Ownership lives in PlayerPrefs under the weapon type's name, where
 * 1 means owned; SetDetail reads it to show either "Purchased" or the cash and gold prices, and
 * turns the 0 to 100 stats into bar fills. Start marks default weapons owned before the first
 * refresh, Purchased records a purchase and refreshes, and Show and Selected refresh.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelnoRel
{
    public class WeaponDetail : MonoBehaviour
    {

        [SerializeField]
        private FPSWeapons.InventoryType type;
        public int price;
        public int goldPrice;

        [SerializeField]
        private string sku;

        /// <summary>
        /// Stats run 0 to 100 and map to bar fills of 0 to 1; a stat of 0 hides its row, except
        /// damage.
        /// </summary>
        [Range(0, 100)]
        [SerializeField]
        private int damage;
        [Range(0, 100)]
        [SerializeField]
        private int fireRate;
        [Range(0, 100)]
        [SerializeField]
        private int accuracy;
        [Range(0, 100)]
        [SerializeField]
        private int ammo;
        [Range(0, 100)]
        [SerializeField]
        private int zoom;
        [Range(0, 100)]
        [SerializeField]
        private int range;

        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text priceText;

        [SerializeField]
        private Image damageFiller;
        [SerializeField]
        private Image fireRateFiller;
        [SerializeField]
        private Image accuracyFiller;
        [SerializeField]
        private Image ammoFiller;
        [SerializeField]
        private Image zoomFiller;
        [SerializeField]
        private Image rangeFiller;

        public bool isPurchased;
        public bool isDefault;
        public bool isSelected;

        void Start()
        {
            if (isDefault)
            {
                // Runs on every Start, so a default weapon counts as owned even after its key was
                // removed.
                PlayerPrefs.SetInt(type.ToString(), 1);
            }
            SetDetail();
        }

        public void SetDetail()
        {
            HideProperties();

            // A missing key reads as 0, so the weapon starts unowned.
            if (PlayerPrefs.GetInt(type.ToString(), 0).Equals(1))
            {
                priceText.text = "Purchased";
                isPurchased = true;
            }
            else
            {
                isPurchased = false;
                // Example: price 500 and goldPrice 20 show "500 $   |   20Gold".
                priceText.text = price.ToString() + " $" + "   |   " + goldPrice.ToString() + "Gold";
            }

            // Dividing by 100f keeps the division in floating point: damage 75 gives 0.75, where
            // 75 / 100 would give 0.
            damageFiller.fillAmount = damage / 100f;
            fireRateFiller.fillAmount = fireRate / 100f;
            accuracyFiller.fillAmount = accuracy / 100f;
            ammoFiller.fillAmount = ammo / 100f;
            zoomFiller.fillAmount = zoom / 100f;
            rangeFiller.fillAmount = range / 100f;
            nameText.text = type.ToString();

        }

        public void Show()
        {
            SetDetail();

        }

        /// <summary>
        /// Each stat's row is the filler's grandparent; a value under 1, which within the inspector
        /// range means 0, hides it. Damage has no such check and always shows.
        /// </summary>
        void HideProperties()
        {
            if (fireRate < 1)
            {
                fireRateFiller.transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                fireRateFiller.transform.parent.parent.gameObject.SetActive(true);
            }

            if (accuracy < 1)
            {
                accuracyFiller.transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                accuracyFiller.transform.parent.parent.gameObject.SetActive(true);
            }

            if (ammo < 1)
            {
                ammoFiller.transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                ammoFiller.transform.parent.parent.gameObject.SetActive(true);
            }

            if (zoom < 1)
            {
                zoomFiller.transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                zoomFiller.transform.parent.parent.gameObject.SetActive(true);
            }
            if (range < 1)
            {
                rangeFiller.transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                rangeFiller.transform.parent.parent.gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
        }

        public void Purchased()
        {
            PlayerPrefs.SetInt(type.ToString(), 1);
            // The event carries the type's numeric value under "Buy Weapon" and its name with 1.
            AdsManager.Instance.SetEventWithParam("Weapon Store", new System.Collections.Generic.Dictionary<string, object> { { "Buy Weapon",type.GetHashCode() }, { type.ToString(), 1 } });
            SetDetail();
        }

        public void Selected()
        {
            isSelected = true;
            SetDetail();

        }

        public string GetInappPrice()
        {
            // The price comes from AdsManager for this card's sku.
            return AdsManager.Instance.GetLocalizedPrice(sku);
        }

        public string getSKU()
        {
            return sku;
        }

    }
}
