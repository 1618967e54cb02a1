/// <summary>
/// Runs the game's start: the save first, then the managers, the popups and the screens, and the
/// server's events last, as they arrive after everything is listening.
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
    private void Start()
    {
        SaveGameSystem.Instance.Load();
        MonoSingleton<MonthlySkillManager>.Instance.Load();
        MonoSingleton<MonthlyLevelManager>.Instance.Load();
        MonoSingleton<PopUpManager>.Instance.Init();
        MonoSingleton<UIManager>.Instance.Init();
        MonoSingleton<EventsManager>.Instance.LoadEvents();
    }

    public void SaveGame(bool forceSave = false)
    {
        SaveGameSystem.Instance.Save();
    }

    private void OnApplicationQuit()
    {
        SaveGame(true);
    }
}
