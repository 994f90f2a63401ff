namespace FPSWeapons
{
    /// <summary>
    /// The weapon kinds the store sells, in store order. WeaponsStore and MenuPlayer use the value
    /// as a list index, so their lists follow this order.
    /// </summary>
    public enum InventoryType
    {
        Pistol,
        Shotgun,
        Rifle,
        Sniper
    }
}
