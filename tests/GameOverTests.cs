/*
 * Ends a run and checks what follows: the game-over screen and saved record, the return to the
 * main menu with its advert clock, and a restart that shows an advert unless the game was bought.
 * Each test boots from a save with one game played, touches a candy, takes four hits, then reads
 * the host's screen text, the live data and the saved file.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameOverTests : PlayTest
{
    private static void CollectThenLose()
    {
        // The single candy touch gives the score of 25 that the assertions expect, and the four
        // hits then end the run.
        Do("touch " + WaitFor(Candies));
        for (var i = 0; i < 4; i++)
            Hit();
    }

    [Fact]
    public void GameOverShowsTheNewRecordAndSavesIt()
    {
        Boot(1);
        CollectThenLose();
        var distance = Mathf.RoundToInt(GM.Distance);

        Assert.StartsWith("menu: GameOver", Screen);
        Assert.Contains("txtGameOverDetails: New Record!\nScore: 25\nDistance: " + distance + "m", Screen);
        Assert.True(MainMenu.Menu.NewRecord.activeSelf);
        Assert.True(AudioManager.AM.GameOver.isPlaying);
        var saved = Saved().Data;
        Assert.Equal(25, saved.TopScore);
        Assert.Equal(GM.Distance, saved.BestDistance);
        // Boot(1) saved one game played, so this finished run makes the count two.
        Assert.Equal(2, saved.GamesPlayed);
        Assert.False(Host.Touch(WaitFor(Candies + " " + Enemies + " Vines"), null));
        Assert.False(Logged("NullReferenceException"));
    }

    [Fact]
    public void ExitToMenuStartsTheAdClockAndShowsTheTopScore()
    {
        Boot(1);
        CollectThenLose();
        var distance = Mathf.RoundToInt(GM.Distance);
        Do("tap MainMenu.ExitToMainMenu", "wait 0.1");

        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.StartsWith("menu: Main", Screen);
        Assert.Contains("txtTopScore: Top Score: 25\nBest Distance: " + distance + "m", Screen);
        Assert.False(Data.LastAdComplete);
        // LastAdShownAt must lie within the last minute, so leaving for the menu set the advert
        // clock to about now.
        Assert.InRange(DateTime.Now - Data.LastAdShownAt, TimeSpan.Zero, TimeSpan.FromMinutes(1));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RestartShowsTheAdvertFirstToNonOwners(bool owner)
    {
        Boot(1, d => d.Data.GamePurchased = owner);
        CollectThenLose();
        var over = GM;
        Do("tap MainMenu.ClickRestart", "wait 0.5");

        // Only a player without GamePurchased sees the advert, so both values follow !owner.
        Assert.Equal(!owner, Logged("Unity Ads advert shown"));
        Assert.Equal(!owner, Data.LastAdComplete);
        Assert.NotSame(over, GM);
        Assert.False(GM.bGameOver);
        // The half-second wait lets the new run move a short way, so Distance lands between 0.1
        // and 5.
        Assert.InRange(GM.Distance, 0.1f, 5f);
        Assert.StartsWith("menu: None", Screen);
    }

    /// <summary>
    /// The score of 25 beats a saved 0, the run's distance beats a saved 0, and neither beats
    /// 100000, so the last case gives no record and the saved values stay.
    /// </summary>
    [Theory]
    [InlineData(0, 100000f, true)]
    [InlineData(100000, 0f, true)]
    [InlineData(100000, 100000f, false)]
    public void EitherBeatenRecordIsNewAndKept(int topScore, float bestDistance, bool record)
    {
        Boot(1, d =>
        {
            d.Data.TopScore = topScore;
            d.Data.BestDistance = bestDistance;
        });
        CollectThenLose();

        Assert.Equal(record, Screen.Contains("New Record!"));
        Assert.Equal(record, MainMenu.Menu.NewRecord.activeSelf);
        Assert.Equal(Math.Max(topScore, 25), Saved().Data.TopScore);
        Assert.Equal(Math.Max(bestDistance, GM.Distance), Saved().Data.BestDistance);
    }
}
