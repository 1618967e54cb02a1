// The host's scene: what Unity would load from the game's scene and assets. Every object is made
// inactive, data/ is loaded into the serialized fields and the fields are wired; Start then
// activates the scene and runs the first frame, in which GameManager starts the game.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// Builds from scratch: it clears the scene, resets the singletons and sets the save folder,
    /// then creates objects section by section.
    /// </summary>
    public static void Build(string saveFolder)
    {
        // The scene is cleared first so that a second Build does not reuse objects from the first.
        MonoBehaviour.DestroyScene();
        // Every non-generic type's private static field named "instance" is set to null, so the
        // next Awake finds no leftover singleton. Open generic types are skipped because their
        // static fields cannot be set without type arguments.
        foreach (FieldInfo field in typeof(GameManager).Assembly.GetTypes().Where(t => !t.IsGenericType).Select(t => t.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic)).Where(f => f != null))
        {
            field.SetValue(null, null);
        }
        // Set before any component exists, since the scene's components are only activated later,
        // by Start.
        Application.persistentDataPath = saveFolder;

        // Data files are read from Application.dataPath, and a missing file throws out of Build.
        var skillData = Json("monthly_skills.json");
        var skills = Add<MonthlySkillManager>("Game/MonthlySkillManager");
        // The skills file holds a "skills" array plus "default" and "final" objects, all of the
        // same settings type.
        skills.monthlySkillSettingsList = skillData["skills"].ToObject<MonthlySkillSettings[]>();
        skills.defaultSkillSetting = skillData["default"].ToObject<MonthlySkillSettings>();
        skills.finalSkillSetting = skillData["final"].ToObject<MonthlySkillSettings>();
        skills.chestRewardDataSets = Json("chest_rewards.json").ToObject<MonthlyEventChestRewardDataSet[]>();
        // Objects under "Game" are created on demand by Obj, with the root left inactive until
        // Start.
        Add<GameManager>("Game/GameManager");
        Add<MonthlyLevelManager>("Game/MonthlyLevelManager");
        var effects = Add<EffectsManager>("Game/EffectsManager");
        // The effect objects are children of the EffectsManager object, and each keeps its own
        // icon or text child.
        var newItem = Add<NewBingoItemEffect>("Game/EffectsManager/NewBingoItem");
        newItem.iconSprite = Add<tk2dSprite>("Game/EffectsManager/NewBingoItem/Icon");
        var chestItem = Add<BingoChestRewardItemEffect>("Game/EffectsManager/BingoChestItem");
        chestItem.iconSprite = Add<tk2dSprite>("Game/EffectsManager/BingoChestItem/Icon");
        chestItem.amountText = Add<tk2dTextMesh>("Game/EffectsManager/BingoChestItem/Amount");
        // The four effects are stored in this order: new item, line complete, chest fly, chest
        // item.
        effects.sceneEffects = new BaseEffect[] { newItem, Add<BingoLineCompleteEffect>("Game/EffectsManager/BingoLineComplete"), Add<BingoChestParticleFlyEffect>("Game/EffectsManager/BingoChestFly"), chestItem };

        BuildBingo();
        BuildCreatureRow();
        BuildPopUps();
    }

    static void BuildBingo()
    {
        // The UIManager sits under Game, while the fields set below point into the UI root.
        var ui = Add<UIManager>("Game/UIManager");
        // Label creates a text object; the overlay field takes that object, which is then hidden
        // at once.
        ui.processingOverlay = Label("UI/ProcessingOverlay", "Processing...").gameObject;
        ui.processingOverlay.SetActive(false);
        ui.ancientScarabButton = Add<AncientScarabButton>("UI/ScarabButton");
        // Button puts a tk2dUIItem and the button component on the same object, so the click,
        // press and release commands work on its path.
        ui.ancientScarabButton.button = Button<SpriteButton>("UI/ScarabButton");
        ui.ancientScarabButton.alertIcon = Add<AlertIcon>("UI/ScarabButton/Alert");
        ui.ancientScarabButton.alertText = Add<tk2dTextMesh>("UI/ScarabButton/Alert/Text");

        const string B = "UI/AncientBingo/";
        var bingo = ui.ancientBingoUI = Add<AncientBingoUI>("UI/AncientBingo");
        // The bingo screen's root object carries both AncientBingoUI and a background sprite.
        Add<tk2dSprite>("UI/AncientBingo").SetSprite(Sprite("bingo_screen"));
        bingo.bingoButton = Button<SpriteButton>(B + "BingoButton");
        // MiniPopup hides the "Popup" child; the next line then writes the hint text into that
        // hidden child.
        bingo.bingoPopupBtn = MiniPopup(B + "BingoButton");
        Label(B + "BingoButton/Popup", "Level up the monthly event to earn gene points");
        bingo.bingoButtonGlowLoop = Add<AlphaLoopTween>(B + "BingoButton/Glow");
        Add<tk2dSprite>(B + "BingoButton/Glow").SetSprite(Sprite("bingo_glow"));
        bingo.alertIcon = Add<AlertIcon>(B + "BingoButton/Alert");
        bingo.alertText = Add<tk2dTextMesh>(B + "BingoButton/Alert/Text");
        var lootbox = bingo.lootbox = Add<AncientJadeLootbox>(B + "Lootbox");
        // The chest sprite sits on the Lootbox object itself, and the open and closed data are the
        // sprites it is swapped between.
        lootbox.chestSprite = Add<tk2dSprite>(B + "Lootbox");
        lootbox.openSprite = Sprite("chest_open");
        lootbox.closedSprite = Sprite("chest_closed");
        lootbox.button = Button<SpriteButton>(B + "Lootbox/Button");
        bingo.lootboxPopupBtn = MiniPopup(B + "Lootbox/Button");
        Label(B + "Lootbox/Button/Popup", "Complete a line to earn a chest");
        lootbox.alertIcon = Add<AlertIcon>(B + "Lootbox/Alert");
        lootbox.alertText = Add<tk2dTextMesh>(B + "Lootbox/Alert/Text");
        // SpriteObject returns the object rather than its sprite, so the overlay can be shown or
        // hidden as a whole.
        lootbox.effectOverlay = SpriteObject(B + "Lootbox/EffectOverlay", "chest_glow");
        bingo.backButton = Button<SpriteButton>(B + "BackButton");
        bingo.closeButton = Button<SpriteButton>(B + "CloseButton");
        // The board starts as an empty container object.
        bingo.bingoBgContainer = Obj(B + "Board").transform;
        bingo.backgroundVariants = new[] { Sprite("cell_light"), Sprite("cell_dark") };
        bingo.particleExplosionEffect = Add<ParticleExplosionEffect>(B + "JadeExplosion");
        bingo.bingoCountText = Add<tk2dTextMesh>(B + "Count");
        bingo.miniPopupController = Add<MiniPopupController>(B + "MiniPopups");
        bingo.infoButton = Button<ToggleSpriteButton>(B + "InfoButton");
        bingo.infoButton.buttonToggleSprite = Toggle(B + "InfoButton/Sprite", "info_closed", "info_open");
        bingo.infoContent = Obj(B + "Info");
        bingo.infoCooldown = Add<tk2dTextMesh>(B + "Info/Cooldown");
        bingo.attributesUI = Add<AttributesUI>(B + "Info/Attributes");
        // The attributes list and its text share one object.
        bingo.attributesUI.attributesText = Add<tk2dTextMesh>(B + "Info/Attributes");

        // The final cell is wired like any other cell, plus an inactive icon, an appear effect and
        // a level text.
        var final = bingo.finalBingoItem = Add<UpgradeBingoItemUI>(B + "FinalItem");
        Cell(final, B + "FinalItem");
        final.inactiveIcon = Add<tk2dSprite>(B + "FinalItem/InactiveIcon");
        final.appearEffect = Add<ParticleSystem>(B + "FinalItem/AppearEffect");
        final.levelText = Add<tk2dTextMesh>(B + "FinalItem/Level");
        // The prefab lives under the Prefabs root, which Start does not activate and Snapshot
        // leaves out.
        var prefab = Add<BingoItemUI>("Prefabs/BingoItem");
        Cell(prefab, "Prefabs/BingoItem");
        bingo.bingoItemPrefab = prefab.gameObject;
    }

    static void Cell(BingoItemUI cell, string path)
    {
        // The tk2dUIItem makes the cell pressable through its path.
        Add<tk2dUIItem>(path);
        cell.miniPopupButton = MiniPopup(path);
        cell.popupText = Add<tk2dTextMesh>(path + "/Popup");
        cell.inactiveBackground = Add<tk2dSprite>(path + "/Background");
        // The lit background is a separate object showing "cell_lit", so it can be shown over the
        // plain background.
        cell.activeBackground = SpriteObject(path + "/Active", "cell_lit");
        cell.iconSprite = Add<tk2dSprite>(path + "/Icon");
    }

    static void BuildCreatureRow()
    {
        const string R = "UI/Creatures/AllUpgrade/";
        // The list and its layout share the "UI/Creatures" object.
        var list = Add<PlayerCreatureUpgradeList>("UI/Creatures");
        list.upgradeEffect = Add<ParticleSystem>("UI/Creatures/UpgradeEffect");
        var row = Add<AllPlayerCreatureUpgradeListItem>("UI/Creatures/AllUpgrade");
        row.playerCreatureUpgradeList = list;
        row.parentLayout = Add<tk2dUILayout>("UI/Creatures");
        row.uiLayout = Add<tk2dUILayout>("UI/Creatures/AllUpgrade");
        row.listItem = Add<tk2dUIItem>("UI/Creatures/AllUpgrade");
        // thisTransform holds the row's own transform.
        row.thisTransform = row.transform;
        row.backgroundToggleSprite = Toggle(R + "Background", "row_active", "row_locked");
        row.levelText = Add<tk2dTextMesh>(R + "Level");
        row.queenDamageText = Add<tk2dTextMesh>(R + "QueenDamage");
        row.averageDamageText = Add<tk2dTextMesh>(R + "AverageDamage");
        row.buttonsContainer = Obj(R + "Buttons").transform;
        row.upgradeButtonUiItemEx = Add<tk2dUIItemEx>(R + "Buttons/Upgrade");
        // The main upgrade button gets no tk2dUIItem; its object carries the tk2dUIItemEx added
        // just above it.
        row.upgradeButton = Upgrade(R + "Buttons/Upgrade");
        row.extraUpgradeButtonsContainer = Obj(R + "Buttons/Extra");
        // Three extra buttons, Button1 to Button3, each built with its own tk2dUIItem.
        row.extraUpgradeButtons = Enumerable.Range(1, 3).Select(i => Upgrade(R + "Buttons/Extra/Button" + i, true)).ToArray();
    }

    static UpgradeButton Upgrade(string path, bool addItem = false)
    {
        // With addItem set, Button also adds a tk2dUIItem; otherwise only the UpgradeButton is
        // added.
        var button = addItem ? Button<UpgradeButton>(path) : Add<UpgradeButton>(path);
        button.upgradeText = Add<tk2dTextMesh>(path + "/UpgradeText");
        button.upgradeText.text = "Upgrade";
        button.unlockText = Add<tk2dTextMesh>(path + "/UnlockText");
        button.unlockText.text = "Unlock";
        // The unlock text starts hidden, so a fresh button shows only "Upgrade".
        button.unlockText.gameObject.SetActive(false);
        button.costText = Add<tk2dTextMesh>(path + "/Cost");
        button.buttonText2 = Add<tk2dTextMesh>(path + "/Text2");
        return button;
    }

    static void BuildPopUps()
    {
        const string S = "UI/PopUps/Settings/";
        var settings = Add<SettingsPopUp>("UI/PopUps/Settings");
        settings.bgmVolumeSlider = Slider(S + "BGM");
        settings.sfxVolumeSlider = Slider(S + "SFX");
        // The game-service login list holds a single button.
        settings.gameServiceLoginButtons = new[] { Login(S + "GameServiceButton") };
        settings.facebookLoginButton = Login(S + "FacebookButton");
        settings.versionLabel = Add<tk2dTextMesh>(S + "Version");
        settings.userIdText = Add<tk2dTextMesh>(S + "UserId");
        settings.playerNameText = Add<UnityEngine.UI.Text>(S + "PlayerName");
        settings.changePlayerNameButton = Button<SpriteButton>(S + "ChangeNameButton");
        // The copy button and its three-mode sprite share one object.
        settings.copyUserIdButton = Button<ThreeModeSpriteButton>(S + "CopyUserIdButton");
        settings.copyUserIdButton.buttonSprite = Add<ThreeModeSprite>(S + "CopyUserIdButton");
        settings.notificationUI = Add<NotificationUI>(S + "Notification");
        settings.notificationUI.notificationToggle = Button<ToggleSpriteButton>(S + "Notification/Toggle");
        settings.notificationUI.notificationToggle.buttonToggleSprite = Toggle(S + "Notification/Toggle/Sprite", "toggle_on", "toggle_off");

        const string T = "UI/PopUps/SkillTreeTutorial/";
        var tutorial = Add<SkillTreeTutorialPopUp>("UI/PopUps/SkillTreeTutorial");
        tutorial.skillTreeIcon = SpriteObject(T + "SkillTreeIcon", "icon_genetree");
        tutorial.skillPointIcon = SpriteObject(T + "SkillPointIcon", "icon_genepoint");
        tutorial.titleText = Add<tk2dTextMesh>(T + "Title");
        tutorial.messageText = Add<tk2dTextMesh>(T + "Message");

        const string D = "UI/PopUps/SpecialCreatureDetails/";
        var details = Add<SpecialCreatureDetailsPopUp>("UI/PopUps/SpecialCreatureDetails");
        // Each public tk2dTextMesh field gets an object named after the field with "Text" removed;
        // a field called titleText, for example, would sit at ".../SpecialCreatureDetails/title".
        foreach (FieldInfo field in typeof(SpecialCreatureDetailsPopUp).GetFields().Where(f => f.FieldType == typeof(tk2dTextMesh)))
        {
            field.SetValue(details, Add<tk2dTextMesh>(D + field.Name.Replace("Text", "")));
        }
        details.iconSprite = Add<tk2dSprite>(D + "Icon");
        details.premiumToggleSpriteList = new[] { Toggle(D + "PremiumFrame", "frame_premium", "frame_normal"), Toggle(D + "PremiumBadge", "badge_premium", "badge_none") };
        // Six skin buttons, Skin1 to Skin6.
        details.skinSelectionButtons = Enumerable.Range(1, 6).Select(i => SkinButton(D + "Skins/Skin" + i)).ToArray();

        var buySkin = Add<BuySkinPopUp>("UI/PopUps/BUY_SKIN");
        buySkin.nameText = Add<tk2dTextMesh>("UI/PopUps/BUY_SKIN/Name");
        buySkin.priceText = Add<tk2dTextMesh>("UI/PopUps/BUY_SKIN/Price");
        buySkin.iconSprite = Add<tk2dSprite>("UI/PopUps/BUY_SKIN/Icon");
        var popUps = Add<PopUpManager>("Game/PopUpManager");
        // Each PopUpType name except BUY_SKIN, which is built above, gets a plain PopUp on
        // "UI/PopUps/<name>". Label creates the name's Title child, and its parent becomes the
        // popup object.
        popUps.popUps = new PopUp[] { settings, tutorial, details, buySkin }.Concat(Enum.GetNames(typeof(PopUpManager.PopUpType)).Where(n => n != "BUY_SKIN").Select(n => Label("UI/PopUps/" + n + "/Title", n).transform.parent.gameObject.AddComponent<PopUp>())).ToArray();
        foreach (PopUp popUp in popUps.popUps)
        {
            // Every popup starts hidden.
            popUp.gameObject.SetActive(false);
        }
    }

    static SkinSelectionButton SkinButton(string path)
    {
        var button = Button<SkinSelectionButton>(path);
        button.iconSprite = Add<tk2dSprite>(path + "/Icon");
        // The locked and selected markers are objects, so they can be shown or hidden.
        button.lockedIcon = SpriteObject(path + "/Locked", "skin_locked");
        button.priceText = Add<tk2dTextMesh>(path + "/Price");
        button.selectedHighlight = SpriteObject(path + "/Selected", "skin_selected");
        return button;
    }

    static tk2dUIScrollbar Slider(string path)
    {
        var slider = Add<tk2dUIScrollbar>(path);
        // The thumb and the bar are separate pressable items under the slider.
        slider.thumbBtn = Add<tk2dUIItem>(path + "/Thumb");
        slider.barUIItem = Add<tk2dUIItem>(path + "/Bar");
        return slider;
    }

    static LoginButton Login(string path)
    {
        var button = Button<LoginButton>(path);
        button.buttonText = Add<tk2dTextMesh>(path + "/Text");
        return button;
    }

    static MiniPopupButton MiniPopup(string path)
    {
        var button = Add<MiniPopupButton>(path);
        button.popup = Obj(path + "/Popup");
        // The popup stays hidden until its button shows it.
        button.popup.SetActive(false);
        return button;
    }

    static ToggleSprite Toggle(string path, string enabledSprite, string disabledSprite)
    {
        var toggle = Add<ToggleSprite>(path);
        // The toggle and the sprite it switches share the same object.
        toggle.sprite = Add<tk2dSprite>(path);
        toggle.enabledSprite = Sprite(enabledSprite);
        toggle.disabledSprite = Sprite(disabledSprite);
        return toggle;
    }

    static tk2dTextMesh Label(string path, string text)
    {
        var label = Add<tk2dTextMesh>(path);
        label.text = text;
        return label;
    }

    static GameObject SpriteObject(string path, string sprite)
    {
        Add<tk2dSprite>(path).SetSprite(Sprite(sprite));
        return Obj(path);
    }

    static tk2dSpriteData Sprite(string name)
    {
        // A sprite here is only its name, which is what Snapshot prints.
        return new tk2dSpriteData { name = name };
    }

    static JToken Json(string file)
    {
        return JToken.Parse(File.ReadAllText(Path.Combine(Application.dataPath, file)));
    }

    static T Button<T>(string path) where T : SpriteButton, new()
    {
        Add<tk2dUIItem>(path);
        return Add<T>(path);
    }

    static T Add<T>(string path) where T : Component, new()
    {
        // An existing component of the type is reused, so calling Add twice for one path and type
        // returns the same component.
        return Obj(path).GetComponent<T>() ?? Obj(path).AddComponent<T>();
    }

    // The object at this path, made (inactive at the root) where it is missing.
    static GameObject Obj(string path)
    {
        // When the path is missing, its parent path is made first by recursion, so
        // "UI/PopUps/Settings" creates UI, PopUps and Settings as needed.
        GameObject found = GameObject.Find(path);
        if (found == null)
        {
            int slash = path.LastIndexOf('/');
            found = new GameObject(path.Substring(slash + 1));
            if (slash < 0)
            {
                // Only roots are made inactive; their children stay active themselves but are
                // inactive in the hierarchy until Start activates the root.
                found.SetActive(false);
            }
            else
            {
                found.transform.SetParent(Obj(path.Substring(0, slash)).transform);
            }
        }
        return found;
    }

    /// <summary>
    /// Activates the scene (Awake and OnEnable) and runs its first frame (Start: the game starts).
    /// </summary>
    public static void Start()
    {
        // Only the Game and UI roots are activated; Prefabs stays inactive.
        GameObject.Find("Game").SetActive(true);
        GameObject.Find("UI").SetActive(true);
        MonoBehaviour.RunFrame(0f);
    }
}
