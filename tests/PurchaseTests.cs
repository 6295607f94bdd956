/*
 * Tests for the remove-ads purchase on the main menu: cancel, declined payment, failed restore,
 * the debug toggle, a paid purchase and a receipt for the wrong product. StandInStore.Paid decides
 * whether IAPButton.PurchaseProduct succeeds. The asserts check the live ownership flag, the saved
 * copy and the remove-ads button.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests : GameTest
{
    [Fact]
    public void RemoveAdsOfferFailsUnpaidCancelsRestoresAndDebugToggles()
    {
        ToMenu();
        Do("tap MainMenu.AdsFreeOffer", "tap MainMenu.CancelPurchase");
        Assert.Contains("menu: Main", Screen);
        Assert.True(AudioManager.AM.NegativeChime.isPlaying);

        // With Paid false the store declines, so the purchase shows a failure notification and the
        // game stays unowned.
        Do("tap MainMenu.AdsFreeOffer", "tap IAPButton.PurchaseProduct");
        Assert.Contains("menu: Notification", Screen);
        Assert.Contains("txtNotification: Purchase Failed", Screen);
        Assert.True(Logged("PaymentDeclined"));
        Assert.False(Data.Data.GamePurchased);
        Do("tap MainMenu.CloseNotification");
        Assert.Contains("menu: Main", Screen);

        // A failed restore returns to Main without a notification.
        Do("tap MainMenu.AdsFreeOffer", "tap MainMenu.RestoreComplete False");
        Assert.Contains("menu: Main", Screen);

        // Each DebugRemoveAds tap flips ownership and shows or hides the remove-ads button to
        // match.
        Do("tap MainMenu.ShowSettingsMenu", "tap MainMenu.DebugRemoveAds");
        Assert.True(Data.Data.GamePurchased);
        Assert.False(RemoveAdsButton.activeSelf);
        Do("tap MainMenu.DebugRemoveAds");
        Assert.False(Data.Data.GamePurchased);
        Assert.True(RemoveAdsButton.activeSelf);
    }

    [Fact]
    public void PaidPurchaseOwnsTheGameSavesAndGivesTheBundle()
    {
        ToMenu();
        Do("tap MainMenu.AdsFreeOffer");
        // Paid is set only around this tap and cleared in finally, so a failing tap still leaves
        // later purchases declined.
        StandInStore.Paid = true;
        try
        {
            Do("tap IAPButton.PurchaseProduct");
        }
        finally
        {
            StandInStore.Paid = false;
        }

        Assert.Contains("menu: RemoveAdsPurchaseBundle", Screen);
        Assert.Contains("txtMenuHeader: Welcome Bundle", Screen);
        Assert.False(RemoveAdsButton.activeSelf);
        var saved = Saved();
        Assert.True(saved.Data.GamePurchased);
        var items = saved.playerStoreItems.Items;
        // Single also proves the bundle adds exactly one entry each for potions and bombs, each
        // with 3.
        Assert.Equal(3, items.Single(i => i.ItemType == StoreItem.Type.PumpkinPotion).Quantity);
        Assert.Equal(3, items.Single(i => i.ItemType == StoreItem.Type.PumpkinBomb).Quantity);
    }

    [Fact]
    public void ReceiptForAnotherProductDoesNotUnlock()
    {
        ToMenu();
        // The definition says removeads, but the receipt names another product with the same
        // transaction ID.
        var product = new Product
        {
            definition = new ProductDefinition("removeads", ProductType.NonConsumable),
            transactionID = "tx1",
            receipt = StandInStore.MakeReceipt("coins", "tx1")
        };
        // PurchaseComplete is called directly, without going through the store.
        MainMenu.Menu.PurchaseComplete(product);

        Assert.True(Logged("Receipt product ID does not match the product ID"));
        Assert.False(Data.Data.GamePurchased);
        Assert.False(Saved().Data.GamePurchased);
        Assert.True(RemoveAdsButton.activeSelf);
    }

    private static GameObject RemoveAdsButton
    {
        get { return (GameObject)Field(MainMenu.Menu, "btnRemoveAds"); }
    }
}
