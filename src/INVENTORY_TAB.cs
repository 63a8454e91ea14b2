/// <summary>
/// Inventory tabs valued 0 to 4; MAX equals the tab count, 5.
/// </summary>
public enum INVENTORY_TAB {
    ALL,
    LICENSE,
    MANUAL,
    ADDON,
    MATERIAL,
    MAX
}
