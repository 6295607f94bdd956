/*
 * Tests for the candy store and monster boxes. Seeded save data sets the counts and ownership, and
 * the store is opened both from a paused run and from the main menu. A monster box is then opened
 * and its result checked on screen and in the save.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
    [Fact]
    public void CandyStoreShowsCountsHidesOwnedItemsAndOpensMonsterBoxes()
    {
        Boot(1, d =>
        {
            d.CandyStorage.RedCandy = 4;
            d.CandyStorage.GreenCandy = 2;
            d.CandyStorage.MonsterBoxesUnopened = 2;
            d.CandyStorage.MonsterBoxesOpened = 37;
            d.playerStoreItems.Items.Add(new DataAccess.PlayerStoreItem { ItemType = StoreItem.Type.ElsaCharacter, Purchased = true });
            d.playerStoreItems.Items.Add(new DataAccess.PlayerStoreItem { ItemType = StoreItem.Type.PumpkinPotion, Purchased = true, Quantity = 1 });
        });
        // Opened from the pause menu, the store lists only the potion and the bomb.
        Do("tap GameMaster.PauseGame", "tap MainMenu.ShowCandyStore");
        Assert.Equal(new[] { StoreItem.Type.PumpkinPotion, StoreItem.Type.PumpkinBomb }, Listed());

        // From the main menu all eight items are listed, with the seeded counts shown.
        Do("tap MainMenu.ResumeGame", "tap GameMaster.PauseGame", "tap MainMenu.ExitToMainMenu", "wait 0.1", "tap MainMenu.ShowCandyStore");
        Assert.Equal(8, Listed().Length);
        Assert.Contains("txtRedCandy: 4", Screen);
        Assert.Contains("txtMonsterBoxes: 2", Screen);
        Assert.Contains("txtMonsterBoxesOpenedCounter: 37/150", Screen);
        // The owned Elsa hides her buy button, while the potion stays buyable even though one is
        // owned.
        Assert.False(BuyButton(StoreItem.Type.ElsaCharacter).activeSelf);
        Assert.True(BuyButton(StoreItem.Type.FrankieCharacter).activeSelf);
        Assert.True(BuyButton(StoreItem.Type.PumpkinPotion).activeSelf);

        Do("tap MainMenu.OpenMonsterBox");
        Assert.Contains("menu: OpenMonsterBox", Screen);
        // The close button stays disabled until all five items are revealed.
        Assert.Null(Tappable("btnCloseMonsterBox"));
        Do("tap RevealItem.Tap 1", "tap RevealItem.Tap 2", "tap RevealItem.Tap 3", "tap RevealItem.Tap 4", "tap RevealItem.Tap 5", "wait 0.1");
        // The seeded 4 + 2 = 6 candies become 11, so the opened box gave 5.
        Assert.Equal(11, Candies(Data.CandyStorage));
        Assert.NotNull(Tappable("btnCloseMonsterBox"));

        // Finishing moves one box from unopened to opened (2 to 1, and 37 to 38) and saves it.
        Do("tap MainMenu.MonsterBoxDone");
        Assert.Contains("menu: CandyStorage", Screen);
        Assert.Contains("txtMonsterBoxes: 1", Screen);
        Assert.Contains("txtMonsterBoxesOpenedCounter: 38/150", Screen);
        var saved = Saved().CandyStorage;
        Assert.Equal(11, Candies(saved));
        Assert.Equal(1, saved.MonsterBoxesUnopened);
        Assert.Equal(38, saved.MonsterBoxesOpened);
    }

    private static StoreItem.Type[] Listed()
    {
        // Only active store items count, in StoreItems order.
        return MainMenu.Menu.StoreItems.Where(i => i.gameObject.activeSelf).Select(i => i.ItemType).ToArray();
    }

    private static UnityEngine.GameObject BuyButton(StoreItem.Type type)
    {
        return MainMenu.Menu.StoreItems.First(i => i.ItemType == type).btnPurchaseItem.gameObject;
    }

    private static Button Tappable(string name)
    {
        var button = Host.Find(name).GetComponent<Button>();
        // A button that is present but disabled counts as not tappable and gives null.
        return button.interactable ? button : null;
    }

    private static int Candies(DataAccess.PlayerCandies c)
    {
        // Adds the eight candy kinds only, leaving out the monster box counters.
        return c.RedCandy + c.GreenCandy + c.OrangeCandy + c.PurpleCandy + c.LiquoriceCandy + c.AcidPop + c.CreepyCandy + c.WickedWitchCandy;
    }
}
