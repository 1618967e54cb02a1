using UnityEngine;

/// <summary>
/// A click on the tk2dUIItem of its object shows its mini popup, while its controller allows it
/// and IsMyPopupEnabled.
/// </summary>
public class MiniPopupButton : MonoBehaviour
{
    public MiniPopupController miniPopupController;
    public GameObject popup;

    public bool IsMyPopupEnabled { get; set; } = true;

    public void Init()
    {
        miniPopupController.Register(this);
        GetComponent<tk2dUIItem>().OnClickUIItem -= ClickHandler;
        GetComponent<tk2dUIItem>().OnClickUIItem += ClickHandler;
    }

    public void Init(MiniPopupController controller)
    {
        miniPopupController = controller;
        Init();
    }

    private void ClickHandler(tk2dUIItem uiItem)
    {
        miniPopupController.ButtonClicked(this);
    }
}
