/*
 * Tests for the first-game tutorial. Each step is read from the game's notification text and moved
 * on by touching the object that step asks for, or by waiting for timed steps. The asserts also
 * check the welcome package, ObstacleSpawner's TutorialStep and the run starting at the end.
 */
using Xunit;

public class TutorialTests : PlayTest
{
    private static string Notification
    {
        // The text the game shows for the current tutorial step.
        get { return ((UnityEngine.UI.Text)Field(GM, "txtGameNotification")).text; }
    }

    /// <summary>
    /// Plays the tutorial up to step 6, its monster.
    /// </summary>
    private void ToTheMonster()
    {
        // Boot with no games played gives the tutorial run.
        Boot();
        Do("wait 3", "touch RedCandy", "touch GreenCandy", "wait 3", "touch MonsterBox", "wait 3");
        Assert.Equal("Now lets dodge\nsome monsters!", Notification);
    }

    [Fact]
    public void TutorialPlaysThroughToTheLevel()
    {
        Boot();
        Assert.Equal("Hiya friend!", Notification);
        // Pausing stays disabled until the welcome package is accepted.
        Assert.False(GM.PauseButton.interactable);
        Do("wait 3");
        Assert.Equal("Speed up to\ncollect the candy", Notification);
        Do("touch RedCandy");
        Assert.Equal("Slow down to\ncollect the candy", Notification);
        Do("touch GreenCandy");
        Assert.Equal("Nice Job!", Notification);
        Do("wait 3");
        Assert.Equal("Collect the\nmonster box", Notification);
        Do("touch MonsterBox");
        Assert.Equal("You can open that\nlater in the store", Notification);
        Do("wait 3", "touch Pumpkin");
        Assert.Equal("Good Job!", Notification);
        // The tutorial's pumpkin costs no hitpoint.
        Assert.Equal(3, GM.PlayerHitpoints);
        Do("wait 3");
        Assert.StartsWith("menu: WelcomePackage", Screen);
        // The welcome package adds 3 potions and 3 bombs.
        Assert.Equal(new[] { 3, 3 }, Data.playerStoreItems.Items.ConvertAll(i => i.Quantity));

        Do("tap MainMenu.AcceptWelcomePackage");
        Assert.Equal("Don't forget to\ntry your new items!", Notification);
        Assert.True(GM.PauseButton.interactable && GM.PlayerItem1.GetComponent<UnityEngine.UI.Button>().interactable);
        Do("wait 4.5");
        Assert.Equal("Good luck!", Notification);
        // Step 11 is the last; one second later the real run starts.
        Assert.Equal(11, ObstacleSpawner.Spawner.TutorialStep);
        Do("wait 1");
        Assert.True(GM.GameStarted && GM.Distance > 0);
        // Two candies at 25 each and the box at 150.
        Assert.Equal(25 + 25 + 150, GM.Score);
        Assert.Equal(1, Data.CandyStorage.MonsterBoxesUnopened);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void OnlyTheFirstGameHasTheTutorial(int gamesPlayed, bool tutorial)
    {
        Boot(gamesPlayed);
        Do("wait 1");

        // Only the first game greets the player and holds the distance at 0.
        Assert.Equal(tutorial, Notification == "Hiya friend!");
        Assert.Equal(tutorial, GM.Distance == 0);
        // Either way, the boot counts this game, so GamesPlayed becomes 1.
        Assert.Equal(1, Data.Data.GamesPlayed);
    }

    [Fact]
    public void StepsThatWaitForThePlayerDoNotMoveOnByThemselves()
    {
        Boot();
        // Thirty seconds do not pass a step that waits for a candy.
        Do("wait 30");
        Assert.Equal("Speed up to\ncollect the candy", Notification);

        Do("touch RedCandy", "touch GreenCandy", "wait 3", "touch MonsterBox", "wait 3", "touch Pumpkin", "wait 30");
        Assert.StartsWith("menu: WelcomePackage", Screen);
        // The package screen also waits, holding the tutorial at step 9.
        Assert.Equal(9, ObstacleSpawner.Spawner.TutorialStep);
    }

    /// <summary>
    /// The monster step moves on whether the pumpkin is touched or is passed by the obstacle
    /// collector.
    /// </summary>
    [Theory]
    [InlineData("")]
    [InlineData(" CollectorObstacles")]
    public void TheMonsterGoneHitOrPassedMovesTheTutorialOn(string by)
    {
        ToTheMonster();
        Do("touch Pumpkin" + by);

        Assert.Equal("Good Job!", Notification);
        Assert.Equal(3, GM.PlayerHitpoints);
    }
}
