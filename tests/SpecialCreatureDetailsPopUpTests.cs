/*
 * Opens the details pop-up for creature slot 3 and checks its stat texts, the six-skin grid,
 * selecting unlocked skins and offering locked ones for sale. PricesShown gives one bool per skin
 * so whole grids compare in one assertion. The offline test checks when a skin's price may be
 * shown without a connection.
 */
using System.Linq;
using Xunit;

public class SpecialCreatureDetailsPopUpTests
{
    const string Details = "UI/PopUps/SpecialCreatureDetails";

    static bool[] PricesShown()
    {
        // Skins are named Skin1 to Skin6, so the range starts at 1 and index 0 of the result is
        // Skin1.
        return Enumerable.Range(1, 6).Select(i => Game.Shown(Details + "/Skins/Skin" + i + "/Price")).ToArray();
    }

    [Fact]
    public void ShowsStatsAndSkinsSelectsUnlockedSkinsAndOffersLockedOnes()
    {
        Game.Start();
        Game.Do("call " + Details + " SetCreatureSlot 3", "call " + Details + " ShowPopUp");
        Assert.Equal("Jade Dragon", Game.Text(Details + "/name"));
        Assert.Contains("25", Game.Text(Details + "/damage"));
        Assert.Contains("4.5s", Game.Text(Details + "/spawnRate"));
        Assert.Equal("12.5%", Game.Text(Details + "/critRate"));
        Assert.Equal("x2.5", Game.Text(Details + "/critDamage"));
        Assert.Equal("4", Game.Text(Details + "/speed"));
        Assert.True(Game.Get<ToggleSprite>(Details + "/PremiumBadge").IsEnabled);
        // Skins 1 and 2 are unlocked with no price, 3 and 4 are locked with a price, 5 and 6 are
        // locked with none, and Skin6 cannot be clicked.
        Assert.Equal(new[] { false, false, true, true, false, false }, PricesShown());
        Assert.Equal(new[] { false, false, true, true, true, true }, Enumerable.Range(1, 6).Select(i => Game.Shown(Details + "/Skins/Skin" + i + "/Locked")));
        Assert.False(Game.Get<SpriteButton>(Details + "/Skins/Skin6").IsEnabled);
        Assert.True(Game.Shown(Details + "/Skins/Skin1/Selected"));

        // Clicking an unlocked skin selects it on the slot and swaps the icon without offering a
        // purchase.
        Game.Do("click " + Details + "/Skins/Skin2");
        Assert.Equal("dragon_ice", ((SpecialCreatureSlot)PlayerCreatureSystem.Instance.CreatureSlots[3]).SelectedSkin);
        Assert.Equal("thumb_dragon_ice", Game.Get<tk2dSprite>(Details + "/Icon").CurrentSprite.name);
        Assert.False(Game.Shown(Details + "/Skins/Skin1/Selected"));
        Assert.True(Game.Shown(Details + "/Skins/Skin2/Selected"));
        Assert.False(Game.Shown("UI/PopUps/BUY_SKIN"));

        // Clicking a locked priced skin opens the buy pop-up with its name and price and leaves
        // the selection unchanged.
        Game.Do("click " + Details + "/Skins/Skin3");
        Assert.True(Game.Shown("UI/PopUps/BUY_SKIN"));
        Assert.Equal("dragon_gold", Game.Text("UI/PopUps/BUY_SKIN/Name"));
        Assert.Equal("300", Game.Text("UI/PopUps/BUY_SKIN/Price"));
        Assert.Equal("dragon_ice", ((SpecialCreatureSlot)PlayerCreatureSystem.Instance.CreatureSlots[3]).SelectedSkin);
    }

    [Fact]
    public void OfflineAnEventSkinIsPricedOnlyWhenSeenForSaleOnline()
    {
        Game.Start();
        Game.Do("offline", "call " + Details + " SetCreatureSlot 3", "call " + Details + " ShowPopUp");
        // Offline from the start only skin 3 shows a price; skin 4 gains its price only after the
        // pop-up was shown once online.
        Assert.Equal(new[] { false, false, true, false, false, false }, PricesShown());

        Game.Do("online", "call " + Details + " ShowPopUp", "offline", "call " + Details + " ShowPopUp");
        Assert.Equal(new[] { false, false, true, true, false, false }, PricesShown());
    }
}
