/*
 * Shows one bingo cell for the monthly skill assigned to it. The icon, the popup text and which
 * background is visible all follow whether that skill is completed.
 */
using UnityEngine;

/// <summary>
/// One cell of the bingo board: its skill's icon once completed, its inactive icon before.
/// </summary>
public class BingoItemUI : MonoBehaviour
{
    public enum BingoState
    {
        INACTIVE,
        ACTIVE
    }

    public tk2dBaseSprite inactiveBackground;
    public GameObject activeBackground;
    public tk2dBaseSprite iconSprite;
    public MiniPopupButton miniPopupButton;
    public tk2dTextMesh popupText;
    public Transform myTransform;

    /// <summary>
    /// Must be set through AssignMonthlySkill before Init or UpdateUI reads it.
    /// </summary>
    protected MonthlySkillManager.MonthlySkill monthlySkill;

    public void AssignMonthlySkill(MonthlySkillManager.MonthlySkill skill)
    {
        monthlySkill = skill;
    }

    public virtual void Init()
    {
        myTransform = transform;
        UpdateUI();
    }

    public virtual void UpdateUI()
    {
        iconSprite.SetSprite(monthlySkill.IsCompleted ? monthlySkill.Icon : monthlySkill.InactiveIcon);
        // The popup text is the skill's name, then a line break, then its description.
        popupText.SetText(monthlySkill.Name + "\n" + monthlySkill.Description);
        SwitchBingoUi(monthlySkill.IsCompleted ? BingoState.ACTIVE : BingoState.INACTIVE);
    }

    public void SwitchBingoUi(BingoState state)
    {
        // The two states exclude each other, so exactly one background is visible.
        activeBackground.SetActive(state == BingoState.ACTIVE);
        inactiveBackground.gameObject.SetActive(state == BingoState.INACTIVE);
    }
}
