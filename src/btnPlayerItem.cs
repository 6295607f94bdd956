using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An in-game item button for Pumpkin Potions or Pumpkin Bombs. It shows how many the player has and
/// uses one on click.
/// </summary>
public class btnPlayerItem : MonoBehaviour
{
    public StoreItem.Type ItemType;
    [SerializeField] private Text txtQuantity;

    private DataAccess.PlayerStoreItem HeldItem()
    {
        return DataAccess.DA.Data.playerStoreItems.Items.FirstOrDefault(t => t.ItemType == ItemType);
    }

    public void Setup()
    {
        var item = HeldItem();
        var quantity = item == null ? 0 : item.Quantity;
        txtQuantity.text = quantity.ToString();
        GetComponent<Button>().interactable = quantity > 0;
    }

    /// <summary>
    /// A potion gives back a hitpoint; a bomb clears the enemies on screen.
    /// </summary>
    public void UseItem()
    {
        var item = HeldItem();
        if (item == null || item.Quantity <= 0)
            return;

        item.Quantity--;
        if (ItemType == StoreItem.Type.PumpkinPotion)
        {
            GameMaster.GM.RestoreHitPoint();
            FXHelper.FX.HealthPotion(Controller.Player.transform.position, Controller.Player.transform);
        }
        else
        {
            ObstacleSpawner.Spawner.ClearEnemies();
            FXHelper.FX.PumpkinBombExplosion();
        }

        DataAccess.DA.SaveLocalData();
        Setup();
    }
}
