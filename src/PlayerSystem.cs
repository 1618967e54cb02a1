/*
 * Keeps two sets of totals. The real gold, gems and relics are changed by the Add methods and
 * stored by the save, while the displayed ones change only through AddDisplayed methods. Loading
 * sets both sets to the saved values. Gold is a BigNumber in memory but is saved as its double
 * Value, and the name and a cloud save id are saved alongside it under the key Player.
 */
using Newtonsoft.Json;
using System;

/// <summary>
/// The player's name and wallet. Gold, gems and relics are saved; the displayed totals follow them
/// and are raised by the screens that show a reward arriving.
/// </summary>
public class PlayerSystem : ISaveGameDataHandler
{
    private class SaveData
    {
        public double Gold;
        public double Gems;
        public double Relics;
        public string Name;
        public string CloudSaveId;
    }

    private static PlayerSystem instance;
    public static PlayerSystem Instance { get { return instance ?? (instance = new PlayerSystem()); } }

    public Action OnDisplayedGoldUpdated;
    public Action OnNameChanged;

    private string playerName = "Player";

    /// <summary>
    /// The Add methods change only these; the matching displayed value lags behind until something
    /// raises it separately.
    /// </summary>
    public BigNumber Gold { get; private set; }
    public double Gems { get; private set; }
    public double Relics { get; private set; }
    public BigNumber DisplayedGold { get; private set; }
    public double DisplayedGems { get; private set; }
    public double DisplayedRelics { get; private set; }
    public string CloudSaveId { get; set; }

    public string Name
    {
        get { return playerName; }
        // Setting the name raises OnNameChanged, but loading writes the field directly and raises
        // nothing.
        set
        {
            playerName = value;
            if (OnNameChanged != null)
            {
                OnNameChanged();
            }
        }
    }

    private PlayerSystem()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("Player", this);
    }

    public void AddGold(double amount)
    {
        Gold += new BigNumber(amount);
    }

    public void AddGems(double amount)
    {
        Gems += amount;
    }

    public void AddRelics(double amount)
    {
        Relics += amount;
    }

    public void AddDisplayedGold(double amount)
    {
        DisplayedGold += new BigNumber(amount);
        // Only gold has an event for its displayed value; displayed gems and relics change without
        // notice.
        if (OnDisplayedGoldUpdated != null)
        {
            OnDisplayedGoldUpdated();
        }
    }

    public void AddDisplayedGems(double amount)
    {
        DisplayedGems += amount;
    }

    public void AddDisplayedRelics(double amount)
    {
        DisplayedRelics += amount;
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(new SaveData { Gold = Gold.Value, Gems = Gems, Relics = Relics, Name = playerName, CloudSaveId = CloudSaveId });
    }

    public void LoadSaveGameData(int versionNumber, string data)
    {
        SaveData saveData = JsonConvert.DeserializeObject<SaveData>(data);
        Gold = new BigNumber(saveData.Gold);
        Gems = saveData.Gems;
        Relics = saveData.Relics;
        playerName = saveData.Name;
        CloudSaveId = saveData.CloudSaveId;
        // Displayed totals jump to the real ones, so nothing is left pending after a load.
        DisplayedGold = Gold;
        DisplayedGems = Gems;
        DisplayedRelics = Relics;
        // Listeners refresh the gold display once after loading.
        if (OnDisplayedGoldUpdated != null)
        {
            OnDisplayedGoldUpdated();
        }
    }
}
