/*
 * Shows one of two tutorial messages with the same pop-up. Each entry method switches which icon
 * is visible, fills the localized title and body, then shows the pop-up.
 */
using UnityEngine;

public class SkillTreeTutorialPopUp : PopUp
{
    public GameObject skillTreeIcon;
    public GameObject skillPointIcon;

    public tk2dTextMesh messageText;
    public tk2dTextMesh titleText;

    /// <summary>
    /// Exactly one icon is active at a time; both methods set both, so the previous call's state
    /// never lingers.
    /// </summary>
    public void ShowSkillTreeTutorialPopUp()
    {
        this.skillTreeIcon.SetActive(true);
        this.skillPointIcon.SetActive(false);
        this.titleText.SetText(Language.Get("tutorial_genetree_title", "Tutorial"));
        this.messageText.SetText(Language.Get("tutorial_genetree", "Tutorial"));
        ShowPopUp(false);
    }

    public void ShowSkillPointTutorialPopUp()
    {
        this.skillTreeIcon.SetActive(false);
        this.skillPointIcon.SetActive(true);
        this.titleText.SetText(Language.Get("tutorial_genepoints_title", "Tutorial"));
        this.messageText.SetText(Language.Get("tutorial_genepoints", "Tutorial"));
        ShowPopUp(false);
    }
}
