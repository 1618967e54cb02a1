/*
 * Checks, through the host's commands, the row that raises each unlocked player creature by one
 * level per purchase. It covers the row's texts, its gold check, the long-press and double-click
 * shortcuts, and that levels and the chosen skin survive a restart. Each test starts its own game
 * and funds it with GoldForLevels. It then clicks or presses paths and reads text meshes and shown
 * state back. Slots and gold are read from the live singletons, so they reflect whichever game
 * Start or Restart built last.
 */
using System.Linq;
using Xunit;

public class AllPlayerCreatureUpgradeListItemTests
{
    const string Row = "UI/Creatures/AllUpgrade";
    const string Upgrade = Row + "/Buttons/Upgrade";
    const string Details = "UI/PopUps/SpecialCreatureDetails";

    static CreatureSlot[] Slots { get { return PlayerCreatureSystem.Instance.CreatureSlots; } }

    // Gold for exactly this many levels of slot 0, and not one more.
    static double GoldForLevels(int levels)
    {
        // Sums the cost of slot 0's next levels, from Level to Level + levels - 1. From level 1
        // with levels 3, that is the cost of levels 1, 2 and 3. Both real and displayed gold are
        // raised because the button follows displayed gold.
        double gold = Enumerable.Range(0, levels).Sum(j => FormulaCalculations.CalculateCreatureUpgradeCost(Slots[0], Slots[0].Level + j).Value);
        Game.Do("call PlayerSystem AddGold " + gold, "call PlayerSystem AddDisplayedGold " + gold);
        return gold;
    }

    [Fact]
    public void AClickBuysALevelForEveryUnlockedCreatureAndTheRowRedraws()
    {
        Game.Start();
        double gold = GoldForLevels(20);
        // A stat of 4 shows as 4.0% under QueenDamage once the row has redrawn.
        MonoSingleton<GlobalStatSystem>.Instance.AddStat(new Stat(Stat.Type.AllPlayerCreatureBonusFromAutoDamage, 4));
        Game.Do("wait 0.1");
        // Contains is used because the level and damage texts carry a colour tag before the
        // number; here the level is 1 and the average damage is 16.
        Assert.Contains("^CFFD833FF1^", Game.Text(Row + "/Level"));
        Assert.Contains("4.0%", Game.Text(Row + "/QueenDamage"));
        Assert.Contains("^C66E5FFFF16^", Game.Text(Row + "/AverageDamage"));
        Assert.Equal("54", Game.Text(Upgrade + "/Cost"));
        Assert.Equal("+16 damage", Game.Text(Upgrade + "/Text2"));

        Game.Do("click " + Upgrade);
        // Three slots go from 1 to 2 and the third stays at 1, so the click skips that one while
        // charging a single price of 54.
        Assert.Equal(new[] { 2, 2, 1, 2 }, Slots.Select(s => s.Level));
        Assert.Equal(gold - 54, PlayerSystem.Instance.Gold.Value);
        Assert.Equal(gold - 54, PlayerSystem.Instance.DisplayedGold.Value);
        Assert.Contains("^CFFD833FF2^", Game.Text(Row + "/Level"));
        Assert.Contains("^C66E5FFFF33^", Game.Text(Row + "/AverageDamage"));
        Assert.Equal("57", Game.Text(Upgrade + "/Cost"));

        // A click on the row itself, not on its button, opens the custom creature details popup.
        Game.Do("click " + Row);
        Assert.True(Game.Shown("UI/PopUps/CUSTOM_CREATURE_DETAILS"));
        // Calls the item's own SetActive with False rather than hiding the object; the button then
        // shows its unlock text in place of a cost.
        Game.Do("call " + Row + " SetActive False");
        Assert.True(Game.Shown(Upgrade + "/UnlockText"));
        Assert.False(Game.Shown(Upgrade + "/Cost"));
    }

    [Fact]
    public void BoughtLevelsAndTheChosenSkinAreBackAfterARestart()
    {
        string folder = Game.Start();
        GoldForLevels(1);
        // Buys one level, opens the details popup for slot 3 and picks its second skin, all before
        // the restart.
        Game.Do("click " + Upgrade, "call " + Details + " SetCreatureSlot 3", "call " + Details + " ShowPopUp", "click " + Details + "/Skins/Skin2");
        // Uses the same folder, so the new game reads the save the old one wrote on quit.
        Game.Restart(folder);
        Game.Do("call " + Details + " SetCreatureSlot 3", "call " + Details + " ShowPopUp");

        Assert.Contains("^CFFD833FF2^", Game.Text(Row + "/Level"));
        // thumb_dragon_ice is the icon sprite that the chosen skin gives slot 3.
        Assert.Equal("thumb_dragon_ice", Game.Get<tk2dSprite>(Details + "/Icon").CurrentSprite.name);
    }

    [Fact]
    public void TheQueenBonusFollowsTheBingoCellsThatRaiseIt()
    {
        Game.Start();
        Game.Skills.AddSkillPoints(40);
        Game.Do("click UI/ScarabButton");
        // Each click spends one of the 40 points on the next bingo cell; some of those cells raise
        // the queen bonus that is read next.
        for (int i = 0; i < 40; i++)
        {
            Game.Do("click UI/AncientBingo/BingoButton");
        }
        float bonus = FormulaCalculations.GetStatAllPlayerCreatureBonusFromAutoDamage();
        Assert.True(bonus > 0);
        // The row formats the bonus with one decimal, just as a stat of 4 gave 4.0% above.
        Assert.Contains(bonus.ToString("0.0") + "%", Game.Text(Row + "/QueenDamage"));
    }

    [Theory]
    [InlineData(3, new[] { "max 3" })]
    [InlineData(20, new[] { "+10" })]
    [InlineData(60, new[] { "+10", "max 60" })]
    public void ALongPressShowsTheShortcutsTheGoldAffordsAndBuysNothing(int levels, string[] shortcuts)
    {
        Game.Start();
        GoldForLevels(levels);
        // Holding for a second before release counts as a long press: the shortcuts open and no
        // level is bought.
        Game.Do("press " + Upgrade, "wait 1", "release " + Upgrade);

        // Reads Text2 of each shown shortcut button, from Button1 to Button3. With gold for 3
        // levels only the max button shows; for 20, only +10 shows; for 60, both show.
        Assert.Equal(shortcuts, Enumerable.Range(1, 3).Where(i => Game.Shown(Row + "/Buttons/Extra/Button" + i)).Select(i => Game.Text(Row + "/Buttons/Extra/Button" + i + "/Text2")));
        Assert.Equal(1, Slots[0].Level);
        Game.Do("click " + Row + "/Buttons/Extra/Button" + shortcuts.Length);
        // Clicking the last shortcut buys the number on its label. "max 60" splits to "60", and
        // "+10" splits to an empty part and "10", so the slot rises from 1 by that many.
        Assert.Equal(int.Parse(shortcuts.Last().Split(' ', '+').Last()), Slots[0].Level - 1);
    }

    [Fact]
    public void TheButtonIsEnabledOnlyWhileTheDisplayedGoldCoversTheCost()
    {
        Game.Start();
        // 53 is one short of the 54 that a level costs, so the click buys nothing.
        Game.Do("call PlayerSystem AddGold 53", "call PlayerSystem AddDisplayedGold 53", "click " + Upgrade);
        Assert.False(Game.Get<SpriteButton>(Upgrade).IsEnabled);
        Assert.Equal(1, Slots[0].Level);

        // Raising only displayed gold enables the button, so enabling follows displayed gold, not
        // real gold.
        Game.Do("call PlayerSystem AddDisplayedGold 1");
        Assert.True(Game.Get<SpriteButton>(Upgrade).IsEnabled);
    }

    [Fact]
    public void ADoubleClickShowsTheShortcutsUntilTheyTimeOut()
    {
        Game.Start();
        GoldForLevels(40);
        // Two quick clicks buy two levels, taking the slot from 1 to 3, and also open the
        // shortcuts.
        Game.Do("click " + Upgrade, "click " + Upgrade);
        Assert.True(Game.Shown(Row + "/Buttons/Extra"));
        Assert.Equal(3, Slots[0].Level);

        // The shortcuts are still up after 2.5 seconds and gone after 3.5, so they close somewhere
        // in between.
        Game.Do("wait 2.5");
        Assert.True(Game.Shown(Row + "/Buttons/Extra"));
        Game.Do("wait 1");
        Assert.False(Game.Shown(Row + "/Buttons/Extra"));
    }
}
