/*
 * Tests for what touching pickups, hazards and collectors does during a run. Each test boots a
 * normal game, lets PlayTest.WaitFor run it until a wanted object spawns, and then collides with
 * that object through a "touch" command. The asserts compare score text, held candy, hitpoints,
 * effects and sounds before and after the touch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests : PlayTest
{
    /// <summary>
    /// Adds up every public field of CandyStorage by reflection, so each such field must be an int
    /// or the cast throws. The monster box counters are included, which is why a MonsterBox pickup
    /// adds one here.
    /// </summary>
    private static int CandiesHeld()
    {
        var storage = Data.CandyStorage;
        return storage.GetType().GetFields().Sum(f => (int)f.GetValue(storage));
    }

    /// <summary>
    /// names may list several objects, and the first one spawned is used. Hit runs first, so a
    /// Heart brings hitpoints from 2 back to 3 and keeps nothing, while candy and boxes leave them
    /// at 2.
    /// </summary>
    [Theory]
    [InlineData(Candies, 25, 1, 2, "FX_Magic")]
    [InlineData("MonsterBox", 150, 1, 2, "FX_MonsterBox")]
    [InlineData("Heart", 25, 0, 3, "FX_HealthPotion")]
    public void PickupsScoreAndAreKept(string names, int points, int kept, int hitpoints, string effect)
    {
        Boot(1);
        Hit();
        var name = WaitFor(names);
        var held = CandiesHeld();
        Do("touch " + name);

        Assert.Contains("txtScore: Score: " + points, Screen);
        Assert.Equal(held + kept, CandiesHeld());
        Assert.Equal(hitpoints, GM.PlayerHitpoints);
        Assert.Null(Host.Find(name));
        // The pickup object must be gone and its named effect spawned in its place.
        Assert.NotNull(Host.Find(effect));
        Assert.True(AudioManager.AM.Chime.isPlaying);
    }

    [Fact]
    public void StarShieldsHitsFor50Metres()
    {
        Boot(1);
        Do("touch " + WaitFor("InvincibilityStar"));
        Assert.True(Controller.Player.Invulnerable && AudioManager.AM.LoopDarkOne.isPlaying);

        // The shield absorbs the hit, so hitpoints stay at 3 and ShieldHit plays.
        Hit();
        Assert.Equal(3, GM.PlayerHitpoints);
        Assert.True(AudioManager.AM.ShieldHit.isPlaying);
        Assert.Contains("txtScore: Score: 60", Screen);

        // Setting the distance to the star's end point drops the shield and its music; the next
        // hit costs a hitpoint again.
        RunTo(Controller.Player.InvulnerableDistance);
        Assert.False(Controller.Player.Invulnerable || AudioManager.AM.LoopDarkOne.isPlaying);
        Hit();
        Assert.Equal(2, GM.PlayerHitpoints);
    }

    [Fact]
    public void SpeedBoostLasts20Seconds()
    {
        Boot(1);
        Do("touch " + WaitFor("SpeedBoost"));
        // The boost raises speed from the base of 5 to 6 for 20 seconds.
        Assert.Equal(6f, Controller.Player.VerticalMovementSpeed);
        Assert.True(Controller.Player.UISpeedBoost.gameObject.activeSelf);

        Do("wait 20");
        Assert.Equal(5f, Controller.Player.VerticalMovementSpeed);
        Assert.False(Controller.Player.UISpeedBoost.gameObject.activeSelf);
    }

    [Fact]
    public void HitsTakeHitpointsUntilTheGameIsOver()
    {
        Boot(1);
        Hit();
        // Each hit hides the top heart icon, so one hit turns off HP3 while HP2 stays on.
        Assert.False(Shown(GM, "HP3"));
        Assert.True(Shown(GM, "HP2"));
        Assert.NotNull(Host.Find("FX_PurpleSkull"));
        Hit();
        Hit();
        // Three hits take the player to 0 hitpoints without ending the game; only the fourth hit
        // does.
        Assert.Equal(0, GM.PlayerHitpoints);
        Assert.False(GM.bGameOver);

        Hit();
        Assert.True(GM.bGameOver);
        Assert.StartsWith("menu: GameOver", Screen);
    }

    /// <summary>
    /// CollectorObstacles removes candy and enemies but not vines. CollectorVines removes vines but
    /// not candy.
    /// </summary>
    [Theory]
    [InlineData(Candies, "CollectorObstacles", true)]
    [InlineData(Enemies, "CollectorObstacles", true)]
    [InlineData("Vines", "CollectorObstacles", false)]
    [InlineData("Vines", "CollectorVines", true)]
    [InlineData(Candies, "CollectorVines", false)]
    public void CollectorsRemoveWhatTheyCollect(string names, string collector, bool removed)
    {
        Boot(1);
        var name = WaitFor(names);
        var target = Host.Find(name);
        Do("touch " + name + " " + collector);

        // Unity's == treats a destroyed object as null, and !target checks the same through
        // Unity's bool conversion.
        Assert.Equal(removed, target == null || !target);
        // Contact with a collector never costs the player a hitpoint.
        Assert.Equal(3, GM.PlayerHitpoints);
    }

    [Fact]
    public void ItemButtonsUseAPotionAndABomb()
    {
        // Quantities are 2 potions and 1 bomb, in that list order, which the final saved check
        // relies on.
        Boot(1, d => d.playerStoreItems.Items.AddRange(new[]
        {
            new DataAccess.PlayerStoreItem { ItemType = StoreItem.Type.PumpkinPotion, Purchased = true, Quantity = 2 },
            new DataAccess.PlayerStoreItem { ItemType = StoreItem.Type.PumpkinBomb, Purchased = true, Quantity = 1 }
        }));
        // The hit comes first so that the potion has a lost hitpoint to restore.
        Hit();

        Do("tap btnPlayerItem.UseItem PumpkinPotion");
        Assert.Equal(3, GM.PlayerHitpoints);
        Assert.NotNull(Host.Find("FX_HealthPotion"));
        Assert.Equal("1", ((UnityEngine.UI.Text)Field(GM.PlayerItem1, "txtQuantity")).text);

        // Waiting for an enemy gives the bomb something to destroy.
        WaitFor(Enemies);
        Do("tap btnPlayerItem.UseItem PumpkinBomb");
        Assert.Null(Host.Find("Pumpkin") ?? Host.Find("Witch"));
        Assert.NotNull(Host.Find("FX_Explosion"));
        // The only bomb is used up, so its button is disabled and the saved quantities become 1
        // and 0.
        Assert.False(GM.PlayerItem2.GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.Equal(new[] { 1, 0 }, Saved().playerStoreItems.Items.Select(i => i.Quantity));
    }

    [Fact]
    public void ProjectilesFlyTheirDistanceOrStopAtAnObstacle()
    {
        Boot(1);
        var flying = new GameObject("Fireball").AddComponent<Projectile>();
        var blocked = new GameObject("Fireball").AddComponent<Projectile>();
        // At speed 10, the 5-unit projectile is about 3 units along after 0.3 s and past its
        // distance after 0.5 s more. The 50-unit one would need 5 s, so its removal can only come
        // from the collision.
        flying.ProjectileSpeed = blocked.ProjectileSpeed = 10;
        flying.Distance = 5;
        blocked.Distance = 50;
        var rock = new GameObject("Rock") { tag = "Obstacle" }.AddComponent<BoxCollider2D>();

        Do("wait 0.3");
        Assert.InRange(flying.transform.position.x, 2.5f, 3.5f);
        blocked.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = rock });
        Do("wait 0.5");

        Assert.True(flying == null && blocked == null);
    }
}
