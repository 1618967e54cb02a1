/*
 * Connects the scarab button to the bingo screen, keeps the scarab's alert text in step with skill
 * points, and toggles a processing overlay object. Handlers are attached only in Init, so calling
 * it twice attaches each one twice.
 */
using UnityEngine;

public class UIManager : MonoSingleton<UIManager>
{
    public AncientScarabButton ancientScarabButton;
    public AncientBingoUI ancientBingoUI;
    public GameObject processingOverlay;

    /// <summary>
    /// The scarab button opens the bingo screen; its back and close buttons close it.
    /// </summary>
    public void Init()
    {
        ancientBingoUI.Init();
        ancientScarabButton.button.OnClick += OpenAncientBingo;
        ancientBingoUI.backButton.OnClick += CloseAncientBingo;
        ancientBingoUI.closeButton.OnClick += CloseAncientBingo;
        // The subscription covers later point changes, and the direct call below fills the text at
        // start.
        MonoSingleton<MonthlySkillManager>.Instance.OnSkillPointsUpdated += ancientScarabButton.UpdateAlertText;
        ancientScarabButton.UpdateAlertText();
    }

    private void OpenAncientBingo()
    {
        ancientBingoUI.IsEnabled = true;
        ancientBingoUI.OnPreparePopup();
    }

    private void CloseAncientBingo()
    {
        ancientBingoUI.IsEnabled = false;
        // Closing refreshes the alert as well.
        ancientScarabButton.UpdateAlertText();
    }

    public void ShowProcessingOverlay()
    {
        processingOverlay.SetActive(true);
    }

    public void HideProcessingOverlay()
    {
        processingOverlay.SetActive(false);
    }
}
