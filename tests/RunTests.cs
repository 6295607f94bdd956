/*
 * Helpers for in-run tests, and tests of distance, phases, special events, movement and pause.
 * WaitFor keeps the run going until a named object spawns, and it pulls Distance back into a fixed
 * range so that spawning can continue. Hit and RunTo build on it to take damage or jump to a
 * distance. RunTests uses RunTo with values just under each phase edge, so one short wait lets the
 * game react to the new distance.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Helpers for tests in a run: waiting for the spawners and taking hits.
/// </summary>
public abstract class PlayTest : GameTest
{
    /// <summary>
    /// Names separated by spaces, split by WaitFor and used as theory data.
    /// </summary>
    protected const string Candies = "RedCandy GreenCandy OrangeCandy PurpleCandy Liqourice AcidPop CreepyCandy";
    protected const string Enemies = "Pumpkin Witch";

    protected static GameMaster GM
    {
        get { return GameMaster.GM; }
    }

    /// <summary>
    /// Runs the game until one of the named objects is spawned (at most ten minutes of game time),
    /// kept within Half, where every kind of pickup spawns.
    /// </summary>
    protected static string WaitFor(string names)
    {
        for (var i = 0; i < 600; i++)
        {
            // The first name, in list order, that currently exists is returned.
            var found = names.Split(' ').FirstOrDefault(n => Host.Find(n) != null);
            if (found != null)
                return found;
            Do("wait 1");
            // Once past 590 the distance goes back to 310, which keeps it inside the phase that
            // starts just under 300.
            if (GM.Distance > 590)
                GM.Distance = 310;
        }
        // Assert.Fail throws, so the return after it is never reached.
        Assert.Fail("nothing spawned of " + names);
        return null;
    }

    protected static void Hit()
    {
        // Takes one hit from whichever enemy or vine spawns first.
        Do("touch " + WaitFor(Enemies + " Vines"));
    }

    protected static bool Shown(object owner, string field)
    {
        var value = Field(owner, field);
        // The field may hold a GameObject or a Component; anything else makes the cast throw.
        return (value as GameObject ?? ((Component)value).gameObject).activeSelf;
    }

    protected static void RunTo(float distance)
    {
        // The short wait lets the game act on the new distance before the asserts run.
        GM.Distance = distance;
        Do("wait 0.1");
    }
}

public class RunTests : PlayTest
{
    [Fact]
    public void DistanceGrowsAndShows()
    {
        Boot(1);
        Do("wait 2");

        // Two seconds cover about 10 metres at the starting pace.
        Assert.InRange(GM.Distance, 9f, 12f);
        Assert.Contains("txtDistance: Distance: " + Mathf.RoundToInt(GM.Distance) + "m", Screen);
    }

    [Fact]
    public void PhasesChangeNameBackgroundSpeedAndWeatherThenDeathComes()
    {
        Boot(1);
        var cam = Camera1.maincam;

        // Each edge sits between .2 and .8 below a multiple of 300. At 299.8 the run shows Phase
        // 2, and the time scale steps through 1.2, 1.4, 1.5 and 1.7.
        RunTo(299.8f);
        Assert.Contains("txtPhaseNumber: Phase 2", Screen);
        Assert.Contains("txtPhaseName: Half Moon", Screen);
        Assert.True(Shown(GM, "HalfMoonBackground") && Shown(cam, "Rain") && AudioManager.AM.Rain.isPlaying);
        Assert.Equal(1.2f, Time.timeScale, 3);

        RunTo(599.8f);
        Assert.Contains("txtPhaseName: Crescent Moon", Screen);
        Assert.True(Shown(GM, "CrescentMoonBackground") && Shown(cam, "FogFilter"));
        Assert.False(Shown(cam, "Rain") || AudioManager.AM.Rain.isPlaying);
        Assert.Equal(1.4f, Time.timeScale, 3);

        RunTo(899.8f);
        Assert.Contains("txtPhaseName: Twilight", Screen);
        Assert.True(Shown(GM, "DarkBackground"));
        Assert.False(Shown(cam, "FogFilter") || Shown(cam, "Fog"));
        Assert.Equal(1.5f, Time.timeScale, 3);

        RunTo(1199.8f);
        Assert.Contains("txtPhaseName: BloodMoon", Screen);
        Assert.True(Shown(GM, "BloodMoonBackground") && Shown(cam, "ThunderFlashEffect"));
        Assert.Equal(1.7f, Time.timeScale, 3);

        // Near 2000 metres the player becomes Death.
        RunTo(1999.8f);
        Assert.Equal(StoreItem.Type.DeathCharacter, Controller.Player.Type);
        Assert.Contains("Death can now\nbe unlocked", Screen);
    }

    /// <summary>
    /// Being 0.2 below each edge keeps the earlier phase. At 299.2 the phase text is still empty,
    /// and at 1999.2 Death has not yet come.
    /// </summary>
    [Theory]
    [InlineData(299.2f, "")]
    [InlineData(599.2f, "Phase 2")]
    [InlineData(1199.2f, "Phase 4")]
    [InlineData(1999.2f, "Phase 5")]
    public void EachPhaseHoldsUpToItsUpperEdge(float distance, string phase)
    {
        Boot(1);
        RunTo(distance);

        Assert.Equal(phase, ((UnityEngine.UI.Text)Field(GM, "txtPhaseNumber")).text);
        Assert.NotEqual(StoreItem.Type.DeathCharacter, Controller.Player.Type);
    }

    [Fact]
    public void TrailingGhostFollowsUntilThePlayerMovesInHalf()
    {
        Boot(1);
        // The private switch is forced on so the ghost event is sure to happen.
        SetField(GM, "UnlockGhostEvent", true);

        RunTo(285);
        Assert.NotNull(Controller.Player.TrailingGameObject);
        Assert.NotNull(Host.Find("TrailingGhost"));

        RunTo(299.8f);
        // Moving while in Half ends the event, so the ghost goes and currEvent becomes None.
        Do("tap GameMaster.SpeedUp", "wait 0.1");
        Assert.Null(Host.Find("TrailingGhost"));
        Assert.Equal(GameMaster.SpecialEvents.None, GM.currEvent);
    }

    [Fact]
    public void ThreeBatsInTheDarkMoonTurnThePlayerIntoTheBat()
    {
        Boot(1);
        // The ghost event is switched off for this run.
        SetField(GM, "UnlockGhostEvent", false);

        RunTo(885);
        Assert.True(GM.DarkMoonEvent.activeSelf);
        RunTo(899.8f);
        // Three touches of Bat1 turn the player into the Bat with 4 hitpoints and close the event.
        Do("touch Bat1", "touch Bat1", "touch Bat1", "wait 0.1");

        Assert.Equal(StoreItem.Type.Bat, Controller.Player.Type);
        Assert.False(GM.DarkMoonEvent.activeSelf);
        Assert.True(AudioManager.AM.BatSwarm.isPlaying);
        Assert.Equal(4, GM.PlayerHitpoints);
    }

    /// <summary>
    /// The ghost saves the run only when the player reaches Half without moving. Moving, or not
    /// being in Half, lets the fourth hit end the game.
    /// </summary>
    [Theory]
    [InlineData(false, true, true)]
    [InlineData(true, true, false)]
    [InlineData(false, false, false)]
    public void FourthHitEndsTheRunUnlessThePlayerStoodStillInHalf(bool move, bool half, bool ghost)
    {
        Boot(1);
        SetField(GM, "UnlockGhostEvent", true);
        Do("wait 10");
        Hit();
        Hit();
        Hit();
        // After three hits no heart icon is left, so the next hit is the deciding one.
        Assert.False(Shown(GM, "HP1") || Shown(GM, "HP2") || Shown(GM, "HP3"));
        if (half)
            RunTo(299.8f);
        if (move)
            Do("tap GameMaster.SpeedUp", "tap GameMaster.SpeedUpStop");

        Hit();
        Do("wait 0.1");

        Assert.Equal(ghost, !GM.bGameOver);
        Assert.Equal(ghost, Controller.Player.Type == StoreItem.Type.Ghost);
        // The first line of Screen names the menu: None while the run goes on, GameOver when it
        // ends.
        Assert.Equal(ghost ? "menu: None" : "menu: GameOver", Screen.Split('\n')[0].Trim());
        if (ghost)
            Assert.Null(Host.Find("TrailingGhost"));
    }

    [Fact]
    public void SpeedUpAndSlowDownMoveThePlayerWhileHeld()
    {
        Boot(1);
        var x = Controller.Player.transform.position.x;

        Do("tap GameMaster.SpeedUp", "wait 0.5", "tap GameMaster.SpeedUpStop");
        var ahead = Controller.Player.transform.position.x;
        Do("wait 0.5");
        Assert.True(ahead > x);
        // After release the player stays where it stopped.
        Assert.Equal(ahead, Controller.Player.transform.position.x);

        Do("tap GameMaster.SlowDown", "wait 0.5", "tap GameMaster.SlowDownStop");
        Assert.True(Controller.Player.transform.position.x < ahead);
    }

    [Fact]
    public void PauseStopsTheRunAndResumeGoesOn()
    {
        Boot(1);
        Do("tap GameMaster.PauseGame");
        var distance = GM.Distance;
        Do("wait 1");

        Assert.Equal(distance, GM.Distance);
        Assert.StartsWith("menu: Pause", Screen);
        Assert.Contains("txtMenuHeader: Paused", Screen);
        // Pausing freezes Distance and hides the speed-up button until the game resumes.
        Assert.False(GM.btnSpeedUp.gameObject.activeSelf);

        Do("tap MainMenu.ResumeGame", "wait 1");
        Assert.StartsWith("menu: None", Screen);
        Assert.True(GM.Distance > distance);
        Assert.True(GM.btnSpeedUp.gameObject.activeSelf);
    }
}
