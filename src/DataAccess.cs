using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon.DynamoDBv2.DataModel;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Holds the player's saved data, reached through DA, and keeps it across scenes. The data is
/// written as JSON under Application.persistentDataPath.
/// </summary>
public class DataAccess : MonoBehaviour
{
    public static DataAccess DA;

    public PlayerData Data;

    /// <summary>
    /// The end of the current two-minute wait. Kept for this session only, never saved.
    /// </summary>
    public DateTime TargetTime;
    public bool TargetTimeSet;

    private static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "playerdata.json"); }
    }

    private void Awake()
    {
        DA = this;
        DontDestroyOnLoad(gameObject);
        // A first run has no file, so it gets fresh data with GamesPlayed 0.
        if (File.Exists(SavePath))
        {
            Data = JsonConvert.DeserializeObject<PlayerData>(File.ReadAllText(SavePath));
        }
        else
        {
            Data = new PlayerData();
        }
    }

    public void SaveLocalData()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
    }

    public void AddWelcomePackage()
    {
        AddItem(StoreItem.Type.PumpkinPotion, 3);
        AddItem(StoreItem.Type.PumpkinBomb, 3);
    }

    /// <summary>
    /// The remove-ads purchase comes with the same items as the welcome package.
    /// </summary>
    public void RemoveAdsPurchaseBundle()
    {
        AddWelcomePackage();
        SaveLocalData();
        MainMenu.Menu.ShowMenu(MainMenu.MenuType.RemoveAdsPurchaseBundle);
    }

    private void AddItem(StoreItem.Type type, int quantity)
    {
        var item = Data.playerStoreItems.Items.FirstOrDefault(i => i.ItemType == type);
        if (item == null)
        {
            item = new PlayerStoreItem { ItemType = type, Purchased = true };
            Data.playerStoreItems.Items.Add(item);
        }

        item.Quantity += quantity;
    }

    public class PlayerData
    {
        public PlayerStats Data = new PlayerStats();
        public PlayerStats cache = new PlayerStats();
        public PlayerCandies CandyStorage = new PlayerCandies();
        public PlayerStoreItems playerStoreItems = new PlayerStoreItems();
        public StoreItem.Type currCharacter = StoreItem.Type.LillithCharacter;
        public float PlayerSpeed;
        public bool EnableFairyDust;
        public bool PromptedForReview1;
        public bool PromptedForReview2;
        public bool PromptedForReview3;
        public bool LastAdComplete;
        public DateTime LastAdShownAt;
        public float MusicVolume = 10;
        public float SoundVolume = 10;
        public bool VibrationEnabled = true;
    }

    /// <summary>
    /// The stats record, also uploaded to the stats table keyed by PlayerID.
    /// </summary>
    [DynamoDBTable("PlayerStats")]
    public class PlayerStats
    {
        [DynamoDBHashKey] public string PlayerID { get; set; }
        public string AcountName { get; set; }
        public int GamesPlayed { get; set; }
        public int TopScore { get; set; }
        public float BestDistance { get; set; }
        public bool GamePurchased { get; set; }
        public bool IsNewPurchase { get; set; }
    }

    public class PlayerCandies
    {
        public int RedCandy;
        public int GreenCandy;
        public int OrangeCandy;
        public int PurpleCandy;
        public int LiquoriceCandy;
        public int AcidPop;
        public int CreepyCandy;
        public int WickedWitchCandy;
        public int MonsterBoxesUnopened;
        public int MonsterBoxesOpened;
    }

    public class PlayerStoreItems
    {
        public List<PlayerStoreItem> Items = new List<PlayerStoreItem>();
    }

    public class PlayerStoreItem
    {
        public StoreItem.Type ItemType;
        public bool Purchased;
        public int Quantity;
    }
}
