using UnityEngine;

public class PopUp : MonoBehaviour
{
    private bool isInit;

    /// <summary>
    /// True the first time only, so a subclass hooks its handlers once.
    /// </summary>
    public virtual bool Init()
    {
        if (isInit)
        {
            return false;
        }
        isInit = true;
        return true;
    }

    public void ShowPopUp(bool isSilent = false)
    {
        PrepareBeforeShowPopUp();
        gameObject.SetActive(true);
    }

    public virtual void HidePopUp(bool isSilent = false)
    {
        gameObject.SetActive(false);
    }

    protected virtual void PrepareBeforeShowPopUp()
    {
    }
}
