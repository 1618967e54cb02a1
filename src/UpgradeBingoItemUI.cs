using UnityEngine;

/// <summary>
/// The final cell, shown once the card is full: the final skill and its upgrade level.
/// </summary>
public class UpgradeBingoItemUI : BingoItemUI
{
    public tk2dBaseSprite inactiveIcon;
    public ParticleSystem appearEffect;
    public tk2dTextMesh levelText;

    public override void UpdateUI()
    {
        monthlySkill = MonoSingleton<MonthlySkillManager>.Instance.FinalSkill;
        base.UpdateUI();
        levelText.SetText(MonoSingleton<MonthlySkillManager>.Instance.FinalSkill.UpgradeLevel.ToString());
    }
}
