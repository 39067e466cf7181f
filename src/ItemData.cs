/// <summary>
/// One skin as the case and knife data hold it.
/// </summary>
public class ItemData
{
    public enum ITEMRARITY
    {
        BLUE,
        PURPLE,
        PINK,
        RED,
        GOLD
    }

    public string weaponType;
    public string skinName;
    public float skinPrice;
    public ITEMRARITY rarity;
    public string dataFullPath;
}
