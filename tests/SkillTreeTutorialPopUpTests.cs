/*
 * Checks that the one tutorial pop-up shows a different icon, title and message for each of its
 * two show methods, and that HidePopUp hides it.
 */
using Xunit;

public class SkillTreeTutorialPopUpTests
{
    const string Tutorial = "UI/PopUps/SkillTreeTutorial";

    [Fact]
    public void EachMethodShowsItsIconTitleAndMessage()
    {
        Game.Start();
        Game.Do("call " + Tutorial + " ShowSkillTreeTutorialPopUp");
        Assert.True(Game.Shown(Tutorial + "/SkillTreeIcon"));
        Assert.False(Game.Shown(Tutorial + "/SkillPointIcon"));
        Assert.Equal("Gene Tree", Game.Text(Tutorial + "/Title"));
        Assert.StartsWith("Spend gene points", Game.Text(Tutorial + "/Message"));

        // Reopening with the other method must hide the first icon, not only show its own.
        Game.Do("call " + Tutorial + " HidePopUp", "call " + Tutorial + " ShowSkillPointTutorialPopUp");
        Assert.True(Game.Shown(Tutorial));
        Assert.False(Game.Shown(Tutorial + "/SkillTreeIcon"));
        Assert.True(Game.Shown(Tutorial + "/SkillPointIcon"));
        Assert.Equal("Gene Points", Game.Text(Tutorial + "/Title"));
        Assert.StartsWith("Level up the monthly event", Game.Text(Tutorial + "/Message"));

        Game.Do("call " + Tutorial + " HidePopUp");
        Assert.False(Game.Shown(Tutorial));
    }
}
