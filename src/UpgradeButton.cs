/// <summary>
/// An upgrade button whose labels callers show or hide. ShowUpgradeText and ShowUnlockText switch
/// between two labels, so only one of them is ever visible, while the cost and second texts toggle
/// independently. upgradeLevels defaults to 1 and is only stored here. UpdateGoldText formats the
/// cost with BigNumber's game display string.
/// </summary>
public class UpgradeButton : SpriteButton
{
    public int upgradeLevels = 1;
    public tk2dTextMesh upgradeText;
    public tk2dTextMesh unlockText;
    public tk2dTextMesh costText;
    public tk2dTextMesh buttonText2;

    public void UpdateGoldText(BigNumber gold)
    {
        costText.SetText(gold.ToGameDisplayString());
    }

    public void UpdateButtonText2(string text)
    {
        buttonText2.SetText(text);
    }

    public void ShowUpgradeText()
    {
        upgradeText.gameObject.SetActive(true);
        unlockText.gameObject.SetActive(false);
    }

    public void ShowUnlockText()
    {
        upgradeText.gameObject.SetActive(false);
        unlockText.gameObject.SetActive(true);
    }

    public void ShowCostText()
    {
        costText.gameObject.SetActive(true);
    }

    public void HideCostText()
    {
        costText.gameObject.SetActive(false);
    }

    public void ShowButtonText2()
    {
        buttonText2.gameObject.SetActive(true);
    }

    public void HideButtonText2()
    {
        buttonText2.gameObject.SetActive(false);
    }
}
