/*
 * Checks the ancient bingo screen: a 10 by 10 board whose cells light in the skill manager's drop
 * order as points are spent. It also covers a lootbox that opens earned chests, and the small
 * popups that appear when either button has nothing to do. Tests open the screen with the scarab
 * button, click by path, and compare lit cells, texts and currencies with MonthlySkillManager's
 * state. A cell counts as lit only while its Active child is shown.
 */
using System.Linq;
using Xunit;

public class AncientBingoUITests
{
    const string Bingo = "UI/AncientBingo/";

    static string Cell(int index)
    {
        return Bingo + "Board/BingoItem#" + index + "/Active";
    }

    static int[] LitCells()
    {
        // Scans all 100 cells and returns the lit indices in ascending order, which is why
        // expected sets are sorted before comparing.
        return Enumerable.Range(0, 100).Where(i => Game.Shown(Cell(i))).ToArray();
    }

    [Fact]
    public void TheButtonUnlocksCellsAndTheLootboxOpensChests()
    {
        Game.Start();
        // Levels need 100, 200 and 300 exp in turn, so these three calls give exactly three levels
        // and three points, shown as 3 on the alert.
        Game.Do("call Game/MonthlyLevelManager AddExp 100", "call Game/MonthlyLevelManager AddExp 200", "call Game/MonthlyLevelManager AddExp 300", "click UI/ScarabButton");
        Assert.True(Game.Shown(Bingo + "Board/BingoItem#99/Icon"));
        // Cell 0 sits at (-450, 450) and cell 11, one row down and one column right, at (-350,
        // 350): cells are 100 apart and rows run downward.
        Assert.Equal(new[] { -450f, 450f, -350f, 350f }, new[] { 0, 11 }.SelectMany(i => new[] { Game.Get<BingoItemUI>(Bingo + "Board/BingoItem#" + i).transform.localPosition.x, Game.Get<BingoItemUI>(Bingo + "Board/BingoItem#" + i).transform.localPosition.y }));
        // Backgrounds alternate like a chessboard: cells 0, 11 and 20 are light, while 1 and 10
        // are dark.
        Assert.Equal(new[] { "cell_light", "cell_dark", "cell_dark", "cell_light", "cell_light" }, new[] { 0, 1, 10, 11, 20 }.Select(i => Game.Get<tk2dSprite>(Bingo + "Board/BingoItem#" + i + "/Background").CurrentSprite.name));
        Assert.Equal("3", Game.Text(Bingo + "BingoButton/Alert/Text"));
        Game.Do("click " + Bingo + "BingoButton", "click " + Bingo + "BingoButton", "click " + Bingo + "BingoButton");

        // Three points light the first three cells of IndexDropSet, not cells 0 to 2.
        Assert.Equal(Game.Skills.IndexDropSet.Take(3).OrderBy(i => i), LitCells());
        Assert.Equal("3/100", Game.Text(Bingo + "Count"));
        Assert.False(Game.Shown(Bingo + "BingoButton/Alert"));
        Assert.False(Game.Shown(Bingo + "Lootbox/Alert"));

        Game.Skills.AddSkillPoints(50);
        // How many unlocks a chest takes is not fixed by the test, so the loop clicks until one is
        // available.
        while (Game.Skills.ChestsAvailable == 0)
        {
            Game.Do("click " + Bingo + "BingoButton");
        }
        Assert.True(Game.Shown(Bingo + "Lootbox/Alert"));
        Assert.Equal("1", Game.Text(Bingo + "Lootbox/Alert/Text"));
        // Rewards are compared as a sum of gems, gold and relics because a chest may pay in any of
        // them; real and displayed sums must both rise.
        double before = PlayerSystem.Instance.Gems + PlayerSystem.Instance.Gold.Value + PlayerSystem.Instance.Relics;
        double displayedBefore = PlayerSystem.Instance.DisplayedGems + PlayerSystem.Instance.DisplayedGold.Value + PlayerSystem.Instance.DisplayedRelics;
        Game.Do("click " + Bingo + "Lootbox/Button");

        Assert.True(PlayerSystem.Instance.Gems + PlayerSystem.Instance.Gold.Value + PlayerSystem.Instance.Relics > before);
        Assert.True(PlayerSystem.Instance.DisplayedGems + PlayerSystem.Instance.DisplayedGold.Value + PlayerSystem.Instance.DisplayedRelics > displayedBefore);
        Assert.Equal(0, (int)Game.Skills.ChestsAvailable);
        Assert.False(Game.Shown(Bingo + "Lootbox/Alert"));
        // With no chests left the button stays enabled, and a click then shows its popup instead
        // of opening anything.
        Assert.True(Game.Get<SpriteButton>(Bingo + "Lootbox/Button").IsEnabled);
        Assert.False(Game.Shown(Bingo + "Lootbox/Button/Popup"));
        Game.Do("click " + Bingo + "Lootbox/Button");
        Assert.True(Game.Shown(Bingo + "Lootbox/Button/Popup"));
    }

    [Fact]
    public void MiniPopupsShowOnlyWithNothingToActOn()
    {
        Game.Start();
        // With no points and no chests, neither click has anything to act on; only the last popup
        // asked for stays shown.
        Game.Do("click UI/ScarabButton", "click " + Bingo + "BingoButton", "click " + Bingo + "Lootbox/Button");
        Assert.True(Game.Shown(Bingo + "Lootbox/Button/Popup"));
        Assert.False(Game.Shown(Bingo + "BingoButton/Popup"));

        Game.Do("click " + Bingo + "BingoButton");
        Assert.True(Game.Shown(Bingo + "BingoButton/Popup"));
        Assert.False(Game.Shown(Bingo + "Lootbox/Button/Popup"));

        // One point gives the bingo click something to do, so no popup appears and the info panel
        // ends up closed too.
        Game.Skills.AddSkillPoints(1);
        Game.Do("click " + Bingo + "InfoButton", "click " + Bingo + "BingoButton");
        Assert.False(Game.Shown(Bingo + "BingoButton/Popup"));
        Assert.False(Game.Shown(Bingo + "Info"));
        Assert.Single(LitCells());
    }

    [Fact]
    public void TheLootboxRefusesASecondOpenWhileOneIsOpening()
    {
        // beforeStart runs between Scene.Build and Scene.Start, keeping only gold-by-monster
        // rewards in the first chest set so that the payout is plain gold.
        Game.Start(null, () => Game.Skills.chestRewardDataSets[0].rewardDataList = Game.Skills.chestRewardDataSets[0].rewardDataList.Where(r => r.rewardData.type == RewardItemData.RewardType.GoldByMonster).ToArray());
        Game.Skills.AddSkillPoints(100);
        for (int i = 0; i < 100; i++)
        {
            // Unlocks all 100 cells directly, which fills the chest count without going through
            // the UI.
            Game.Skills.ActivateNextSkill();
        }
        bool clickedAgain = false;
        // The first displayed-gold update arrives while a chest is opening. The handler re-enables
        // the button and clicks again at that moment, and the flag lets it do so only once.
        PlayerSystem.Instance.OnDisplayedGoldUpdated += () =>
        {
            if (!clickedAgain)
            {
                clickedAgain = true;
                Game.Get<SpriteButton>(Bingo + "Lootbox/Button").IsEnabled = true;
                Game.Do("click " + Bingo + "Lootbox/Button");
            }
        };
        Game.Do("click UI/ScarabButton", "click " + Bingo + "Lootbox/Button");

        Assert.True(clickedAgain);
        // 21 chests left and 1000 gold show that the nested click opened nothing more.
        Assert.Equal(21, (int)Game.Skills.ChestsAvailable);
        Assert.Equal(1000, PlayerSystem.Instance.Gold.Value);
    }

    [Fact]
    public void UpdateBingoUiStateLightsTheUnlockedCells()
    {
        Game.Start();
        Game.Skills.AddSkillPoints(5);
        Game.Do("click UI/ScarabButton", "click " + Bingo + "BingoButton", "click " + Bingo + "BingoButton", "click " + Bingo + "BingoButton");
        foreach (BingoItemUI cell in Enumerable.Range(0, 100).Select(i => Game.Get<BingoItemUI>(Bingo + "Board/BingoItem#" + i)))
        {
            // Blanks every cell by hand, so that only UpdateBingoUiState can light them again from
            // the manager's unlocked set.
            cell.SwitchBingoUi(BingoItemUI.BingoState.INACTIVE);
        }
        Game.Do("call UI/AncientBingo UpdateBingoUiState");
        Assert.Equal(Game.Skills.IndexDropSet.Take(3).OrderBy(i => i), LitCells());
    }
}
