using UnityEngine;

/// <summary>
/// The new skill's icon flying from the bingo button to its cell.
/// </summary>
public class NewBingoItemEffect : BaseEffect
{
    public tk2dBaseSprite iconSprite;
    private Vector3 toPosition;

    public void SetBingoItem(MonthlySkillManager.MonthlySkill skill, Vector3 itemPosition, Vector3 fromPosition, bool isUpgrade)
    {
        iconSprite.SetSprite(skill.Icon);
        transform.position = fromPosition;
        toPosition = itemPosition;
    }

    protected override void Place()
    {
        transform.position = toPosition;
    }
}
