using UnityEngine;

public class AncientScarabButton : MonoBehaviour
{
    public SpriteButton button;
    public AlertIcon alertIcon;
    public tk2dTextMesh alertText;

    /// <summary>
    /// The alert counts what waits on the bingo screen: skill points and chests.
    /// </summary>
    public void UpdateAlertText()
    {
        int count = MonoSingleton<MonthlySkillManager>.Instance.SkillPoints + MonoSingleton<MonthlySkillManager>.Instance.ChestsAvailable;
        alertIcon.gameObject.SetActiveWithCheck(count > 0);
        alertText.SetText(count.ToString());
    }
}
