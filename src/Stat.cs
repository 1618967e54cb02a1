/// <summary>
/// A bonus of one kind paired with a whole-number amount, both set by the constructor.
/// </summary>
public class Stat
{
    public enum Type
    {
        GoldPercent,
        TapDamagePercent,
        CreatureDamagePercent,
        CriticalChance,
        AllPlayerCreatureBonusFromAutoDamage,
        AllDamagePercent
    }

    public Type type;
    public int amount;

    public Stat(Type type, int amount)
    {
        this.type = type;
        this.amount = amount;
    }
}
