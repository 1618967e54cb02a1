/*
 * Checks monthly levels. Exp raises levels at rising costs, and each level gives one skill point
 * and a logged collection event. The state survives a restart, old saves are dropped or given
 * missing points by version, and a new MONTHLY event id resets it. Level costs run 100, 200, 300
 * and so on, which every number below rests on.
 */
using System.IO;
using System.Linq;
using Xunit;

public class MonthlyLevelTests
{
    const string LevelManager = "Game/MonthlyLevelManager";

    [Fact]
    public void ExpLevelsUpGivesAPointAndComesBackAfterARestart()
    {
        string folder = Game.Start();
        // 150 exp passes the first 100-exp level and leaves 50. Exp is still 50 after the -5, so
        // negative exp changes nothing.
        Game.Do("call " + LevelManager + " AddExp 150", "call " + LevelManager + " AddExp -5");

        Assert.Equal(200, Game.Levels.RequiredExpForNextLevel);
        Assert.Equal(50f, Game.Levels.CurrentExp);
        // 50 of the 200 needed is 0.25.
        Assert.Equal(0.25f, Game.Levels.GetExpFraction());
        Assert.Equal(1, Game.Skills.SkillPoints);
        Assert.Equal("1", Game.Text("UI/AncientBingo/BingoButton/Alert/Text"));
        // The first level is logged as collection 000.
        Assert.Contains(Game.Log, line => line.Contains("Events:MONTHLY_M1:Collected:000"));

        Game.Restart(folder);
        Assert.Equal(200, Game.Levels.RequiredExpForNextLevel);
        Assert.Equal(50f, Game.Levels.CurrentExp);
        // The new level is still counted as unseen after the restart.
        Assert.Equal(1, Game.Levels.NewLevelCount);
        Assert.Equal(1, Game.Skills.SkillPoints);
    }

    [Fact]
    public void OneCallGivesEveryLevelItCovers()
    {
        Game.Start();
        // 1050 covers 100 + 200 + 300 + 400 = 1000, giving four levels, 50 exp left over and a
        // next cost of 500; the fourth level is logged as 003.
        Game.Do("call " + LevelManager + " AddExp 1050");
        Assert.Equal(500, Game.Levels.RequiredExpForNextLevel);
        Assert.Equal(50f, Game.Levels.CurrentExp);
        Assert.Equal(4, Game.Skills.SkillPoints);
        Assert.Equal(4, Game.Levels.NewLevelCount);
        Assert.Contains(Game.Log, line => line.Contains("Collected:003"));
    }

    [Theory]
    [InlineData(43, 100, 0)]
    [InlineData(45, 500, 5)]
    [InlineData(46, 500, 0)]
    public void OldSavesAreIgnoredOrGetTheSkillPointFix(int version, int requiredExp, int points)
    {
        // Version 43 is ignored, leaving level 1 at a cost of 100. Version 45 loads level 5, whose
        // cost is 500, and grants and logs its 5 missing points. Version 46 loads level 5 as
        // saved, with 0 points.
        string folder = Path.Combine(Path.GetTempPath(), "bingo-tests", System.Guid.NewGuid().ToString("N"));
        Game.WriteSave(folder, version, "MonthlyLevel", "{\"EventId\":\"monthly-1\",\"Level\":5,\"Exp\":10,\"newLevel\":0}",
            "MonthlySkill", "{\"EventId\":\"monthly-1\",\"Points\":0,\"Activated\":0,\"Chest\":0,\"ChestOpened\":0}");
        Game.Start(folder);

        Assert.Equal(requiredExp, Game.Levels.RequiredExpForNextLevel);
        Assert.Equal(points, Game.Skills.SkillPoints);
        Assert.Equal(points, Game.Log.Count(line => line.Contains(":Collected:")));
    }

    [Fact]
    public void ANewMonthlyEventIdStartsTheMonthOver()
    {
        string folder = Game.Start();
        // 150 then 50 gives level 2 with 100 of 200 exp and one point; the new month drops all of
        // it.
        Game.Do("call " + LevelManager + " AddExp 150", "call " + LevelManager + " AddExp 50");
        Game.NewMonth(folder);

        Assert.Equal(100, Game.Levels.RequiredExpForNextLevel);
        Assert.Equal(0f, Game.Levels.CurrentExp);
        Assert.Equal(0, Game.Levels.NewLevelCount);
        Assert.Equal(0, Game.Skills.SkillPoints);
    }
}
