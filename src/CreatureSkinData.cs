/// <summary>
/// Plain data for one skin: its name, price, thumbnail, sale and reservation flags, and event code.
/// </summary>
public class CreatureSkinData
{
    public string name;
    public bool isNotForSale;
    public string eventCode;
    public bool isReserved;
    public int price;
    public tk2dSpriteData thumbnail;
}
