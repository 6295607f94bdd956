using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An entry in the candy store: a character or an item the player can buy.
/// </summary>
public class StoreItem : MonoBehaviour
{
    public enum Type
    {
        LillithCharacter,
        ElsaCharacter,
        FrankieCharacter,
        VladCharacter,
        MummyCharacter,
        BatCat,
        DeathCharacter,
        Ghost,
        Bat,
        PumpkinPotion,
        PumpkinBomb
    }

    public Type ItemType;
    public Button btnPurchaseItem;
}
