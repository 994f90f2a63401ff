/*
 * Shows one weapon from a configured list on the menu character, with an equip animation between
 * choices. ActiveGun(type) records the choice and restarts a coroutine that hides every entry's
 * player and store objects, fires the Equip trigger, waits equipTime, then shows the objects of
 * each entry whose Type matches. OnEnable repeats this for currentWeapon, so the model is rebuilt
 * every time the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuPlayer : MonoBehaviour
{

    private Animator anim;
    [SerializeField]
    private FPSWeapons.InventoryType currentWeapon;
    [SerializeField]
    private List<Weapons> weapons;
    [SerializeField]
    private Transform nextWeaponTransform;
    [SerializeField]
    private Transform prevWeaponTransform;

    [Range(0, 5)]
    [SerializeField]
    private float equipTime = 1f;
    private Coroutine activeGunRoutine;

    void OnEnable()
    {
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }

        ActiveGun(currentWeapon);
    }

    public void ActiveGun(FPSWeapons.InventoryType type)
    {
        currentWeapon = type;
        // Stopping the running routine first means a quick second choice cancels the pending
        // reveal of the first.
        if (activeGunRoutine != null)
        {
            StopCoroutine(activeGunRoutine);
        }
        activeGunRoutine = StartCoroutine(ActiveGun());
    }

    IEnumerator ActiveGun()
    {
        for (int i = 0; i < weapons.Count; i++)
        {
            if (weapons[i].PlayerObject && weapons[i].PlayerObject.activeInHierarchy)
            {
                weapons[i].PlayerObject.SetActive(false);
            }

            if (weapons[i].StoreObject && weapons[i].StoreObject.activeInHierarchy)
            {
                weapons[i].StoreObject.SetActive(false);
            }

        }

        anim.SetTrigger("Equip");

        // WaitForSeconds uses scaled time; equipTime is held to 0 to 5 seconds in the inspector.
        yield return new WaitForSeconds(equipTime);

        for (int i = 0; i < weapons.Count; i++)
        {
            if (weapons[i].Type.Equals(currentWeapon))
            {
                if (weapons[i].PlayerObject)
                {
                    weapons[i].PlayerObject.SetActive(true);
                }

                if (weapons[i].StoreObject)
                {
                    weapons[i].StoreObject.SetActive(true);
                }

            }

        }

        StopCoroutine(ActiveGun());
    }

    void NextWeapon()
    {
        // For an int-backed enum GetHashCode is its numeric value, so the list must be ordered to
        // match the enum values.
        int index = currentWeapon.GetHashCode();

        index++;
        print("Index next:" + index);
        // Past the end the index stays on the last entry: with four weapons, index 3 becomes 4 and
        // is clamped back to 3.
        if (index >= weapons.Count)
        {     
            index = weapons.Count-1;
        }
        if (weapons[index].StoreObject)
        {
            weapons[index].StoreObject.SetActive(true);
            weapons[index].StoreObject.transform.position = nextWeaponTransform.position;
        } 

    }

    void PreviousWeapon()
    { 
        int index = currentWeapon.GetHashCode();
        index--;
        print("Index :" + index);
        // Below zero it wraps to the last entry: with four weapons, 0 becomes -1 and then 3.
        if (index < 0)
        { 
            index = weapons.Count-1;
        }
        if (weapons[index].StoreObject)
        {
            weapons[index].StoreObject.SetActive(true);
            weapons[index].StoreObject.transform.position = prevWeaponTransform.position;
        } 
    }

    /// <summary>
    /// Pairs an enum type with the model held by the player and the model shown in the store;
    /// either may be left empty.
    /// </summary>
    [System.Serializable]
    class Weapons
    {
        [SerializeField]
        private string name;
        public FPSWeapons.InventoryType Type;
        public GameObject PlayerObject;
        public GameObject StoreObject;
    }

}
