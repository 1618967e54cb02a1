/// <summary>
/// Pairs an Id with a list of bingo skill ids stored as integers.
/// </summary>
public class MonthlySkillChosenData
{
    public string Id;
    public int[] BingoSkillIdList;
}
