using System;

/// <summary>
/// Holds every popup of the scene; a typed popup is the one named after its type.
/// </summary>
public class PopUpManager : MonoSingleton<PopUpManager>
{
    public enum PopUpType
    {
        CUSTOM_CREATURE_DETAILS,
        CHANGE_NAME,
        RESTART,
        INTERNET_REQUIRED,
        ERROR,
        LOGIN_EXIST_ERROR,
        BUY_SKIN
    }

    public PopUp[] popUps = new PopUp[0];

    public void Init()
    {
        for (int i = 0; i < popUps.Length; i++)
        {
            popUps[i].Init();
        }
    }

    public PopUp GetPopUp(PopUpType type)
    {
        return Array.Find(popUps, p => p.name == type.ToString());
    }

    public void ShowPopUp(PopUpType type, bool isSilent = false)
    {
        GetPopUp(type).ShowPopUp(isSilent);
    }
}
