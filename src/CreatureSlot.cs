/// <summary>
/// One creature's level, which starts at 1, its lock flag, and the base damage and cost that
/// FormulaCalculations scales.
/// </summary>
public class CreatureSlot
{
    public int Level = 1;
    public bool IsLocked;
    public double baseDamage;
    public double baseCost;
}
