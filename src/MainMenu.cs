/*
 * Runs the game's menus from one MonoBehaviour that stays alive across scene loads and is reached
 * through the static Menu field. ShowMenu is the hub that most button handlers and purchase
 * callbacks go through. It hides the previous panel, records it in ReturnToMenu, shows the new
 * one, and switches the shared header canvas and the candy-count strip on or off. Update does the
 * per-frame work: the smoke fade in and out (the end of the fade out starts the game scene),
 * enabling the monster box close button, and the ad cooldown countdown. Saved player values are
 * read from and written to DataAccess.DA, and gameplay state goes through GameMaster.GM, so those
 * objects must exist before most handlers run. Purchase callbacks check the store receipt with
 * Unity's CrossPlatformValidator before marking the game purchased.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine.Audio;
using Amazon.DynamoDBv2;
using Amazon.CognitoIdentity;
using Amazon;
using Amazon.DynamoDBv2.Model;
using Amazon.DynamoDBv2.DataModel;
using Amazon.Runtime;
using MoreMountains.NiceVibrations;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// The first MainMenu to wake claims this field and survives scene loads; any later copy hands
    /// its work to this instance and destroys itself, so other scripts should always go through
    /// MainMenu.Menu.
    /// </summary>
    public static MainMenu Menu;

    [SerializeField] AdMobHelper GoogleAdMob;
    [SerializeField] private InternetReachabilityVerifier Connection;
    /// <summary>
    /// Holds the header text; it is shown only when ShowMenu decides the chosen menu needs a
    /// header.
    /// </summary>
    [SerializeField] private GameObject cSharedMenuCanvas; // CSMC

    // MENUS
    [SerializeField] private GameObject cMainMenu; 
    [SerializeField] private GameObject cMainMenuButtons;
    [SerializeField] private GameObject cMainMenuBackground;
    [SerializeField] private GameObject cSettingsMenu;
    [SerializeField] private GameObject cPauseMenu;
    [SerializeField] private GameObject cInformation;
    [SerializeField] private GameObject cKeepPlaying;
    [SerializeField] private GameObject cGameOver;
    [SerializeField] private GameObject cCandyStorage;
    [SerializeField] private GameObject cPlayerCandyStore;
    [SerializeField] private GameObject cOpenMonsterBox;
    [SerializeField] private ScrollRect StoreScroll;
    [SerializeField] public Text txtTopScore;

    [SerializeField] private Text txtMenuHeader;
    [SerializeField] private Text txtGameOverDetails;
    [SerializeField] private Button btnCloseMonsterBox;
    [SerializeField] private GameObject btnRemoveAds;
    [SerializeField] private GameObject cNotification;
    [SerializeField] private GameObject cCharacterSelect;
    [SerializeField] public Text txtNotification;
    [SerializeField] private GameObject cWelcomePackage;
    [SerializeField] private GameObject cRateUSAndroid;
    [SerializeField] private GameObject cPurchaseOffer;
    [SerializeField] private GameObject cRemoveAdsPurchaseBundle;
    [SerializeField] private GameObject cCountDown;
    [SerializeField] private GameObject cWheelSpin;
    [SerializeField] private Text txtVersionInfo;

    /// <summary>
    /// ShowMenu overwrites this with the outgoing menu on every change. A handler that wants a
    /// different return target must therefore set it after calling ShowMenu, as PurchaseFailiure
    /// does.
    /// </summary>
    public MenuType ReturnToMenu;

    /// <summary>
    /// Each value selects a panel in ShowMenu. None hides every panel, and Blank shows the main
    /// menu background with its buttons hidden.
    /// </summary>
    public enum MenuType
    {
        None,
        Main, Settings, Pause, Information, KeepPlayingPrompt, GameOver, CandyStorage,
        Store, OpenMonsterBox, Notification, LoadingPage, CharacterSelect, Blank, WelcomePackage,
        Review, GoAdFreeOffer, RemoveAdsPurchaseBundle, CountDown, SpinWheel
    }
    [SerializeField] private GameObject OpenBoxEffect;
    /// <summary>
    /// OpenMonsterBox resets this to 0, and Update enables the close button only when it equals
    /// exactly 5.
    /// </summary>
    public int ItemsOpened = 0;


    // Loading
    [SerializeField] private GameObject cLoadingScreen;
    [SerializeField] private Text txtLoadingMessage;
    [SerializeField] private GameObject LoadingIndicator;

    [SerializeField] private AudioSource BackgroundMusic;
    public AudioMixer MasterLevel;
    [SerializeField] private Slider MusicSlider;
    [SerializeField] private Slider SFXSlider;
    [SerializeField] private Toggle toggleHaptics;
    [SerializeField] private GameObject ConnectionStatus;
    [SerializeField] public GameObject NewRecord;
    [SerializeField] private _2dxFX_Smoke smokeeffect;
    public List<StoreItem> StoreItems = new List<StoreItem>();
    /// <summary>
    /// Captured in Start so that ShowMenu can scroll the store back to its starting position when
    /// it opens during play.
    /// </summary>
    Vector3 StoreContentStartPos;
    /// <summary>
    /// Set by ShowMenu(CountDown). It is cleared on leaving that menu or when the timer runs out,
    /// and Update ticks the timer only while it is true.
    /// </summary>
    public bool CountDown = false;
    public Text txtCountDown;
    /// <summary>
    /// Seeded by AdCheck. Update keeps refreshing it only while TotalSeconds is above zero, so a
    /// value of zero or less ends the countdown on the next frame.
    /// </summary>
    TimeSpan TimeRemaining = TimeSpan.Zero;
    [SerializeField] Button btnWachAd;
    [SerializeField] Button btnContinue;
    TimeSpan ts;
    [SerializeField] public Button btnShowWheel;
    [SerializeField] public Button btnRestorePurchases;

    /// <summary>
    /// FOR SCORE TALLY PART
    /// CURRENT USING THIS TO DISPLAY SCORE FOR A MOMENT
    /// </summary>
    bool FadeFromBlack = false;
    bool FadeToBlack = false;
    public bool TallyScore = false;
    public int TargetScore;
    public int currScore;
    public float TargetDistance;
    public float currDistance;

    /// <summary>
    /// FIN SCORE TALLY
    /// </summary>


    // COLLECTED CANDY COUNT /////////////
    [SerializeField] private Text txtGreenCandy;
    [SerializeField] private Text txtRedCandy;
    [SerializeField] private Text txtOrangeCandy;
    [SerializeField] private Text txtLiquoriceCandy;
    [SerializeField] private Text txtAcidPop;
    [SerializeField] private Text txtCreepyCandy;
    [SerializeField] private Text txtWitchingHourCandy;
    [SerializeField] private Text txtMonsterBoxes;
    [SerializeField] private Text txtMonsterBoxesOpenedCounter;
    [SerializeField] private Button btnOpenMonsterBox;
    [SerializeField] private GameObject MonsterBoxContainer;
    [SerializeField] private GameObject ShowMonsterBox;

    [SerializeField] private GameObject btnShopButton_MainMenu;
    [SerializeField] private GameObject btnShopButton_GamePlay;
    [SerializeField] private GameObject btnSettingsButton_MainMenu;
    [SerializeField] private GameObject btnSettingsButton_GamePlay;
    [SerializeField] private GameObject btnNotification_MainMenu;
    [SerializeField] private GameObject btnNotification_GamePlay;

    // REVEAL ITEM OBJECTS
    [SerializeField] private RevealItem Item1;
    [SerializeField] private RevealItem Item2;
    [SerializeField] private RevealItem Item3;
    [SerializeField] private RevealItem Item4;
    [SerializeField] private RevealItem Item5;

    /// <summary>
    /// Either empty or the new-record line that CalculateScore puts in front of the game over text.
    /// </summary>
    string newrecord = string.Empty;

    /// <summary>
    /// Starts at its default, None, so the first ShowMenu call has no previous panel to hide.
    /// </summary>
    private MenuType currMenu;
    /// <summary>
    /// The panel that is currently active; ShowMenu deactivates it before switching, and it is null
    /// while the menu is None.
    /// </summary>
    private GameObject currMenuObject;
    /// <summary>
    /// Set true by FadeToScene and false by ExitToMainMenu; ShowMenu, ApplyFilter and SaveSettings
    /// use it to choose between gameplay and main-menu behaviour.
    /// </summary>
    public bool bInGameMode = false;
    /// <summary>
    /// Lets ShowMenu run ProcessStoreItems only the first time the store opens; ExitToMainMenu
    /// clears it so the next visit runs it again.
    /// </summary>
    public bool StoreLoaded = false;

    private void Awake()
    {
        // The smoke overlay is enabled and the fade-in flag is set, so Update raises the smoke
        // value upward from wherever it currently is.
        smokeeffect.gameObject.SetActive(true);
        FadeFromBlack = true;
        // Scene 0 is reloaded on every return to the menu, which creates another MainMenu. Only
        // the first one is kept, and DontDestroyOnLoad carries it into later scenes.
        if (MainMenu.Menu == null)
        {
            MainMenu.Menu = this;
            DontDestroyOnLoad(this);
            currMenu = MenuType.None;
            MainMenu.Menu.ShowMenu(MenuType.Main);
        }
        else
        {
            // A duplicate only tells the surviving instance which menu to show. Destroy takes
            // effect at the end of the frame, so the rest of Awake still runs on this copy.
            if (MainMenu.Menu.bInGameMode)
            {
                MainMenu.Menu.ShowMenu(MenuType.None);
            }
            else
            {
                MainMenu.Menu.ShowMenu(MenuType.Main);
            }
            Destroy(this.gameObject);
        }
        // If no data manager -> Instantiate one
        if (DataAccess.DA == null)
        {
            // DATA ACCESS
            GameObject dataobject = new GameObject();
            dataobject.name = "DataAccessManager";
            dataobject.AddComponent<DataAccess>();
            Debug.Log("Instantiated DataAccess");
            // Initializations
            GameObject aws = new GameObject();
            aws.name = "AWSHelper";
            aws.AddComponent<AWSHelper>();
            Debug.Log("Instantiated AWSHelper");
            GameObject social = new GameObject();
            social.name = "SocialHelper";
            social.AddComponent<SocialHelper>();
            Debug.Log("Instantiated Social Helper");
            Debug.Log(string.Format("Quality Level: {0}", QualitySettings.GetQualityLevel()));
            txtVersionInfo.text = string.Format("Nightshade Games Pty Ltd\n2018 all rights reserved\nVersion {0}", Application.version);
        }
        Connection = new InternetReachabilityVerifier();
        Connection.forceReverification();
    }

    public void RequestAppReview()
    {
        ShowMenu(MenuType.Review);
    }

    void Start()
    {
        // The content position is captured before anything can scroll the store, for ShowMenu to
        // restore later.
        StoreContentStartPos = StoreScroll.content.position;
        // This reads the surviving instance's mode, which stays true while a copy of this object
        // is set up inside a gameplay scene.
        if (MainMenu.Menu.bInGameMode)
        {
            currMenu = MenuType.None;
        }
        else
        {
            AudioManager.AM.WolfHowl.PlayDelayed(0.1f);
            if (DataAccess.DA != null)
            {
                if (DataAccess.DA.Data != null)
                {
                    // The review prompt is offered once per band of games played: 5 to 29, 31 to
                    // 59, and above 60. For example, a player with 12 games and PromptedForReview1
                    // false gets the flag set and sees the Review panel once.
                    var gamesplayed = DataAccess.DA.Data.Data.GamesPlayed;
                    if (gamesplayed >= 5 && gamesplayed < 30)
                    {
                        if (!DataAccess.DA.Data.PromptedForReview1)
                        {
                            DataAccess.DA.Data.PromptedForReview1 = true;
                            RequestAppReview();
                        }
                    }
                    else if (gamesplayed > 30 && gamesplayed < 60)
                    {
                        if (!DataAccess.DA.Data.PromptedForReview2)
                        {
                            DataAccess.DA.Data.PromptedForReview2 = true;
                            RequestAppReview();
                        }
                    }
                    else if (gamesplayed > 60)
                    {
                        if (!DataAccess.DA.Data.PromptedForReview3)
                        {
                            DataAccess.DA.Data.PromptedForReview3 = true;
                            RequestAppReview();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// During play, every row except the pumpkin potion and pumpkin bomb is hidden, and those two
    /// keep whatever state they already had; at the main menu every row is shown.
    /// </summary>
    public void ApplyFilter()
    {
        if (MainMenu.Menu.bInGameMode)
        {
            foreach (StoreItem si in StoreItems)
            {
                if (si.ItemType == StoreItem.Type.PumpkinPotion || si.ItemType == StoreItem.Type.PumpkinBomb)
                {
                }
                else
                {
                    si.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            foreach (StoreItem si in StoreItems)
            {
                si.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides the buy button on each store row the player has already purchased. Pumpkin potions and
    /// bombs keep their button so they can be bought again. ApplyFilter runs at the end so that row
    /// visibility matches the current mode.
    /// </summary>
    public void ProcessStoreItems()
    {
        // The flag is set first, so a failure later in the loop still prevents a second run on
        // this visit.
        StoreLoaded = true;
        if (DataAccess.DA.Data.playerStoreItems.Items.Count > 0)
        {
            foreach (DataAccess.PlayerStoreItem item in DataAccess.DA.Data.playerStoreItems.Items)
            {
                // Each item is tried on its own, so one bad entry is logged and the rest are still
                // processed.
                try
                {
                    // Picks the first row of the same type; if no row matches, FirstOrDefault
                    // returns null and the item is skipped.
                    StoreItem si = StoreItems.Where(i => i.ItemType == item.ItemType).FirstOrDefault();
                    if (si != null)
                    {
                        if (item.Purchased)
                        {
                            if (si.ItemType == StoreItem.Type.PumpkinPotion || si.ItemType == StoreItem.Type.PumpkinBomb)
                            {
                            }
                            else
                            {
                                si.btnPurchaseItem.gameObject.SetActive(false);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log(string.Format("Error: {0}\nStack:{1}", ex.Message, ex.StackTrace));

                }
            }
        }
        ApplyFilter();
    }

    /// <summary>
    /// Compares the finished run's score and distance with the stored bests. Beating either one
    /// marks a new record, and each best is then raised on its own. For example, a score of 500
    /// against a best of 400, with a distance of 80 against a best of 120, shows New Record and
    /// sets TopScore to 500 while BestDistance stays 120. The new values are not saved here.
    /// </summary>
    public void CalculateScore()
    {
        newrecord = string.Empty;
        TargetDistance = GameMaster.GM.Distance;
        TargetScore = GameMaster.GM.Score;
        if (TargetDistance > DataAccess.DA.Data.Data.BestDistance || TargetScore > DataAccess.DA.Data.Data.TopScore)
        {
            newrecord = "New Record!\n";
            NewRecord.gameObject.SetActive(true);
            if (TargetScore > DataAccess.DA.Data.Data.TopScore)
            {
                DataAccess.DA.Data.Data.TopScore = TargetScore;
            }
            if (TargetDistance > DataAccess.DA.Data.Data.BestDistance)
            {
                DataAccess.DA.Data.Data.BestDistance = TargetDistance;
            }
        }
        else
        {
            NewRecord.gameObject.SetActive(false);
        }
        // Distance is shown in whole metres; Mathf.RoundToInt rounds an exact .5 to the nearest
        // even number.
        txtGameOverDetails.text = string.Format("{0}Score: {1}\nDistance: {2}m", newrecord, TargetScore, Mathf.RoundToInt(TargetDistance));
    }
    public void ReloadTopScore()
    {
        int d = Mathf.RoundToInt(DataAccess.DA.Data.Data.BestDistance);
        // Reads only the stored bests, so it should run after CalculateScore if the latest run is
        // to appear.
        MainMenu.Menu.txtTopScore.text = string.Format("Top Score: {0}\nBest Distance: {1}m", DataAccess.DA.Data.Data.TopScore, d);
    }

    void Update()
    {
        if (FadeFromBlack == true)
        {
            // Each step adds 0.01 per frame rather than per second, so a full fade from 0 takes
            // about 99 frames, whatever the frame rate.
            if (smokeeffect._Value2 < 0.99f)
            {
                smokeeffect._Value2 += 0.01f;
            }
            else
            {
                FadeFromBlack = false;
            }
        }

        // FadeToBlack is cleared before StartGame is called, so the scene loads only once per
        // fade.
        if (FadeToBlack == true)
        {
            if (smokeeffect._Value2 > 0)
            {
                smokeeffect._Value2 -= 0.01f;
            }
            else
            {
                FadeToBlack = false;
                StartGame();
            }
        }
        // ShowMenu disables the close button on entering this menu; it is enabled again here after
        // five items have been revealed.
        if (currMenu == MenuType.OpenMonsterBox)
        {
            if (ItemsOpened == 5)
            {
                btnCloseMonsterBox.interactable = true;
            }
        }
        if (CountDown)
        {
            if (currMenu == MenuType.CountDown)
            {
                if (TimeRemaining.TotalSeconds > 0)
                {
                    string s = string.Empty;
                    // The remaining time is recomputed from the wall-clock TargetTime every frame,
                    // not from frame deltas, so it stays correct while Time.timeScale is 0.
                    TimeRemaining = TimeSpan.FromSeconds((DataAccess.DA.TargetTime - DateTime.Now).TotalSeconds);
                    // Seconds are padded to two digits and minutes are not; for example, 1 minute
                    // 5 seconds shows as 1:05.
                    if (TimeRemaining.Seconds < 10)
                    {
                        s = "0" + TimeRemaining.Seconds;
                    }
                    else
                    {
                        s = TimeRemaining.Seconds.ToString();
                    }
                    txtCountDown.text = string.Format("{0}:{1}", TimeRemaining.Minutes, s);
                }
                else
                {
                    // Clearing CountDown stops further ticks. The player then gets the Continue
                    // button in place of the watch-ad button.
                    CountDown = false;
                    AudioManager.AM.PositiveChime.Play();
                    txtCountDown.text = "0:00";
                    btnContinue.gameObject.SetActive(true);
                    btnWachAd.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shows the loading page while the store processes the purchase.
    /// </summary>
    public void BeginPurchase()
    {
        AudioManager.AM.ButtonClick.Play();
        ShowMenu(MenuType.LoadingPage);
    }

    public void CancelPurchase()
    {
        ShowMenu(MenuType.Main);
        AudioManager.AM.NegativeChime.Play();
    }

    /// <summary>
    /// Only a failed restore changes the menu; on success the current menu is left as it is.
    /// </summary>
    public void RestoreComplete(bool Success)
    {
        if (Success == false)
        {
            ShowMenu(MenuType.Main);
        }
    }

    public void PurchaseFailiure(Product product, PurchaseFailureReason reason)
    {
        // ShowMenu runs first because it overwrites ReturnToMenu; setting the field afterwards
        // makes closing this notification go to the main menu.
        ShowMenu(MenuType.Notification);
        txtNotification.text = "Purchase Failed";
        ReturnToMenu = MenuType.Main;
        string message = String.Empty;
        Debug.Log("PurchaseFailiure reason: " + reason);
        // A cancel by the user or an unknown reason returns early, before the final log line;
        // every other reason listed is mapped to a message and then logged.
        switch (reason)
        {
            case PurchaseFailureReason.UserCancelled:
                return;
            case PurchaseFailureReason.PaymentDeclined:
                message = "Payment Declined";
                break;
            case PurchaseFailureReason.ProductUnavailable:
                message = "Product unavailable";
                break;
            case PurchaseFailureReason.DuplicateTransaction:
                message = "Duplicate transaction";
                break;
            case PurchaseFailureReason.SignatureInvalid:
                message = "Signature invalid";
                break;
            case PurchaseFailureReason.Unknown:
                return;
            case PurchaseFailureReason.ExistingPurchasePending:
                message = "Unknown error occured.";
                break;
            case PurchaseFailureReason.PurchasingUnavailable:
                message = "Purchasing unavailable";
                break;
        }
        Debug.Log("Error: " + reason.ToString());
    }

    public void PurchaseComplete(Product product)

    {
        try
        {
            bool isValid = true;
            // The validator's answer replaces the initial true, so content is unlocked only when
            // the receipt passes.
            isValid = AndroidValidatePurchase(product);
            if (isValid)
            {
                Debug.Log("Purchase is valid.");
                ShowMenu(MenuType.Main);
                // The purchase flag is set before SaveLocalData so that it is written to local
                // storage; the remove-ads button and bundle are updated after the save.
                DataAccess.DA.Data.cache.IsNewPurchase = true;
                DataAccess.DA.Data.Data.GamePurchased = true;
                DataAccess.DA.SaveLocalData();
                TogglePurchaseButton();
                DataAccess.DA.RemoveAdsPurchaseBundle();
            }
            else
            {
                Debug.Log("Failed to validate receipt.");
                // On a rejected receipt, only the spinner is hidden and the loading page stays
                // open.
                LoadingIndicator.gameObject.SetActive(false);
            }
        }
        catch (Exception ex)
        {
            Debug.Log(string.Format("Purchase processed with Error(s): {0}\nStacktrace:{1}", ex.Message, ex.StackTrace));
            LoadingIndicator.gameObject.SetActive(false);
        }
    }

    private bool AndroidValidatePurchase(Product product)
    {
        bool isValid = true;
        // The validator is built from the Google Play and Apple tangle data and the app
        // identifier. Validate throws IAPSecurityException for a receipt it rejects, which is
        // turned into false below.
        var transactionValidator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            IPurchaseReceipt[] result = transactionValidator.Validate(product.receipt);
            Debug.Log("Receipt is valid. Contents:");

            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
                // Product IDs are compared ignoring case, and any receipt entry for another
                // product makes the whole result false.
                if (productReceipt.productID.ToLower() != product.definition.id.ToLower())
                {
                    Debug.Log("Receipt product ID does not match the product ID");
                    isValid = false;
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            isValid = false;
        }
        return isValid;
    }

    /// <summary>
    /// The remove-ads button is shown only while the game is not purchased.
    /// </summary>
    public void TogglePurchaseButton()
    {
        if (DataAccess.DA.Data.Data.GamePurchased == true)
        {
            btnRemoveAds.gameObject.SetActive(false);
        }
        else
        {
            btnRemoveAds.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the privacy policy page in the device's browser.
    /// </summary>
    public void PrivacyPolicy()
    {
        Application.OpenURL("http://www.aldanor.com/hocuspocusprivacypolicy.html");
    }

    /// <summary>
    /// Opens the developer's web site in the device's browser.
    /// </summary>
    public void WebSite()
    {
        Application.OpenURL("http://www.aldanor.com");
    }

    /// <summary>
    /// Decides whether a non-paying player must wait out a two-minute cooldown before picking a
    /// character. Purchasers go straight to character select.
    /// </summary>
    public void AdCheck()
    {
        bool usecountdown = false;
        if (DataAccess.DA.Data.Data.GamePurchased)
        {
            ShowMenu(MenuType.CharacterSelect);
        }
        else
        {
            if (DataAccess.DA.Data.LastAdComplete == false)
            {
                DateTime last = DataAccess.DA.Data.LastAdShownAt;
                DateTime now = DateTime.Now;

                // The cooldown applies only when the last ad is marked incomplete and it was
                // recorded in the same calendar hour as now. For example, with the last ad at
                // 14:10:00 and now at 14:11:15, the difference is minus 1 minute 15 seconds, so
                // the countdown is used.
                if (now.Year == last.Year && now.Month == last.Month && now.Day == last.Day && now.Hour == last.Hour)
                {
                    TimeRemaining = last - now;
                    if (Mathf.Abs(TimeRemaining.Minutes) < 2)
                    {
                        usecountdown = true;
                        // TargetTime is fixed once per game over; continuing the example, it
                        // becomes 14:12:00, and TimeRemaining becomes 45 seconds. ExitToMainMenu
                        // clears TargetTimeSet so that the next game over sets a fresh target.
                        if (DataAccess.DA.TargetTimeSet == false)
                        {
                            DataAccess.DA.TargetTime = last.AddMinutes(2);
                            DataAccess.DA.TargetTimeSet = true;
                        }
                        TimeRemaining = TimeSpan.FromSeconds((DataAccess.DA.TargetTime - DateTime.Now).TotalSeconds);
                    }
                }
            }
            if (usecountdown)
            {
                // ShowMenu(CountDown) sets the flag that Update ticks. The watch-ad button starts
                // visible, and Continue appears only when the timer ends.
                ShowMenu(MenuType.CountDown);
                btnWachAd.gameObject.SetActive(true);
                btnContinue.gameObject.SetActive(false);
            }
            else
            {
                ShowMenu(MenuType.CharacterSelect);
            }
        }
    }

    public void ShowAdToContinue()
    {
        Adhelper.AH.ShowAdvert();
    }

    /// <summary>
    /// A stricter receipt check. It keeps only receipt entries whose ID exactly matches the
    /// product, with case counting. It passes if any of them clears the checks, and the remove-ads
    /// product must also be defined as NonConsumable.
    /// </summary>
    bool ValidatePurchase(Product product)
    {
        bool isValid = true;
        var transactionValidator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            IPurchaseReceipt[] result = transactionValidator.Validate(product.receipt);
            // With no exact matches, the check fails immediately.
            IPurchaseReceipt[] productReceipts = result.Where(r => r.productID == product.definition.id).ToArray();
            if (productReceipts.Length == 0)
            {
                Debug.Log("No receipts for product found.");
                isValid = false;
            }
            else
            {
                //receipts matching product id found, and at least one of them is valid.
                isValid = false;
                foreach (var productReceipt in productReceipts)
                {
                    bool receiptIsValid = true;
                    AppleInAppPurchaseReceipt applePurchaseReceipt = productReceipt as AppleInAppPurchaseReceipt;
                    if (productReceipt.productID != product.definition.id)
                    {
                        Debug.Log("Receipt product ID does not match the product ID");
                        receiptIsValid = false;
                    }
                    if (product.definition.id == "com.aldanor.hocuspocus.removeads" && product.definition.type != ProductType.NonConsumable)
                    {
                        Debug.Log("Product type does not match");
                        receiptIsValid = false;
                    }
                    if (receiptIsValid)
                    {
                        isValid = true;
                        break;
                    }
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            isValid = false;
        }
        return isValid;
    }


    /// <summary>
    /// ExitToMainMenu counts the finished game, removes the banner, and sets timeScale back to 1,
    /// because pause or game over may have left it at 0.
    /// </summary>
    public void ExitToMainMenu()
    {
        AudioManager.AM.ButtonClick.Play();
        DataAccess.DA.Data.Data.GamesPlayed++;
        GoogleAdMob.DisableAdBanner();
        Time.timeScale = 1;
        ReloadTopScore();
        // LoadScene takes effect on a later frame, so the lines below run first. By the time the
        // reloaded scene's duplicate MainMenu wakes, bInGameMode is already false, and it asks for
        // the main menu.
        SceneManager.LoadScene(0);
        ShowMenu(MenuType.None);
        bInGameMode = false;
        FadeFromBlack = true;
        StoreLoaded = false;
        AudioManager.AM.Rain.Stop();
        // Leaving after a game over starts the ad cooldown that AdCheck measures from
        // LastAdShownAt.
        if (GameMaster.GM.bGameOver)
        {
            DataAccess.DA.TargetTimeSet = false;
            DataAccess.DA.Data.LastAdShownAt = DateTime.Now;
            DataAccess.DA.Data.LastAdComplete = false;
        }
    }

    public void ShowMainMenu()
    {
        AudioManager.AM.ButtonClick.Play();
        ShowMenu(MenuType.Main);
    }

    public void ShowSettingsMenu()
    {
        AudioManager.AM.ButtonClick.Play();
        ShowMenu(MenuType.Settings);
    }

    public void ShowPauseMenu()
    {
        AudioManager.AM.ButtonClick.Play();
        // A timeScale of 0 freezes scaled time. This object's Update keeps running, because its
        // fades and countdown do not depend on Time.deltaTime.
        Time.timeScale = 0;
        GameMaster.GM.Paused = true;
        ShowMenu(MenuType.Pause);
    }

    public void ShowInformation()
    {
        AudioManager.AM.ButtonClick.Play();
        ShowMenu(MenuType.Information);
    }

    public void ShowCandyStore()
    {
        AudioManager.AM.ButtonClick.Play();
        ShowMenu(MenuType.CandyStorage);
    }

    public void ShowCharacterSelect()
    {
        AudioManager.AM.ButtonClick.Play();
        ShowMenu(MenuType.CharacterSelect);
    }

    public void FadeToScene()
    {
        // Blank keeps the menu background visible with its buttons hidden while the smoke fades
        // out.
        ShowMenu(MenuType.Blank);
        AudioManager.AM.ButtonClick.Play();
        AudioManager.AM.Crows.Play();
        // Any fade in still running is cancelled so that the two fades do not push the smoke value
        // in opposite directions.
        if (FadeFromBlack == true)
        {
            FadeFromBlack = false;
        }
        FadeToBlack = true;
        // The game-mode flag is set now, before the scene loads, so that menus opened during play
        // pick their gameplay variants.
        MainMenu.Menu.bInGameMode = true;
    }

    /// <summary>
    /// Called by Update when the fade out ends. It loads the gameplay scene and asks for a banner
    /// ad only for players who have not paid.
    /// </summary>
    public void StartGame()
    {
        SceneManager.LoadScene(1);
        if (DataAccess.DA.Data.Data.GamePurchased == false)
        {
            GoogleAdMob.RequestBanner();
        }
    }

    /// <summary>
    /// Paying players restart at once; everyone else is sent to an advert instead.
    /// </summary>
    public void ClickRestart()
    {
        AudioManager.AM.ButtonClick.Play();
        if (DataAccess.DA.Data.Data.GamePurchased)
        {
            Restart();
        }
        else
        {
            Adhelper.AH.ShowAdvert();
        }
    }

    public void Restart()
    {
        // The scene reload is requested first, and the time scale and GameMaster flags are reset
        // before it takes effect.
        SceneManager.LoadScene(1);
        Time.timeScale = 1;
        GameMaster.GM.Paused = false;
        GameMaster.GM.bGameOver = false;
        NewRecord.gameObject.SetActive(false);
        GameMaster.GM.PlayerUIObjects.SetActive(true);
        GameMaster.GM.PauseButton.gameObject.SetActive(true);
    }

    public void ResumeGame()
    {
        AudioManager.AM.ButtonClick.Play();
        GameMaster.GM.PauseGame();
        GameMaster.GM.RefreshUIItems();
        ShowMenu(MenuType.None);
        // The game's own current time scale is restored rather than 1.
        Time.timeScale = GameMaster.GM.currTimeScale;
    }



    /// <summary>
    /// Undoes what ShowMenu(WelcomePackage) switched off: movement and pause controls and the two
    /// item buttons are enabled again, and the tutorial continues.
    /// </summary>
    public void AcceptWelcomePackage()
    {
        ShowMenu(MenuType.None);
        GameMaster.GM.ToggleMovementButtons(true);
        ObstacleSpawner.Spawner.ContinueTutorial();
        GameMaster.GM.PauseButton.interactable = true;
        GameMaster.GM.PlayerItem1.GetComponent<Button>().interactable = true;
        GameMaster.GM.PlayerItem2.GetComponent<Button>().interactable = true;
        GameMaster.GM.RefreshUIItems();
    }


    public void NoThanks()
    {
        AudioManager.AM.ButtonClick.Play();
        ShowMenu(MenuType.GameOver);
    }

    /// <summary>
    /// Saves after the box's contents have been revealed, then returns to the candy storage view,
    /// which refreshes the counts.
    /// </summary>
    public void MonsterBoxDone()
    {
        AudioManager.AM.ButtonClick.Play();
        DataAccess.DA.SaveLocalData();
        ShowMenu(MenuType.CandyStorage);
    }

    /// <summary>
    /// Uses up one unopened box and counts it as opened. ItemsOpened is reset so that the close
    /// button stays disabled until five items are revealed.
    /// </summary>
    public void OpenMonsterBox()
    {
        AudioManager.AM.ButtonClick.Play();
        ItemsOpened = 0;
        DataAccess.DA.Data.CandyStorage.MonsterBoxesUnopened--;
        DataAccess.DA.Data.CandyStorage.MonsterBoxesOpened++;
        txtMonsterBoxes.text = DataAccess.DA.Data.CandyStorage.MonsterBoxesUnopened.ToString();
        ShowMenu(MenuType.OpenMonsterBox);
    }

    /// <summary>
    /// The text is set before switching; ReturnToMenu becomes the menu that was showing, so closing
    /// the notification goes back to it.
    /// </summary>
    public void ShowNotification(string Message)
    {
        AudioManager.AM.ButtonClick.Play();
        txtNotification.text = Message;
        ShowMenu(MenuType.Notification);
    }

    public void CloseNotification()
    {
        AudioManager.AM.ButtonClick.Play();
        ShowMenu(ReturnToMenu);
    }

    /// <summary>
    /// Saves the audio and haptics settings, applies them at once, then leaves the settings menu.
    /// </summary>
    public void SaveSettings()
    {
        AudioManager.AM.ButtonClick.Play();
        try
        {
            // Each slider value goes through text and int.Parse, so it has to be a whole number. A
            // value such as 7.5 throws, and the catch skips the rest of the save, but the
            // navigation below still runs.
            float musicvol = int.Parse(MusicSlider.value.ToString());
            float soundvol = int.Parse(SFXSlider.value.ToString());
            bool vibrate = toggleHaptics.isOn;
            DataAccess.DA.Data.MusicVolume = musicvol;
            DataAccess.DA.Data.SoundVolume = soundvol;
            DataAccess.DA.Data.VibrationEnabled = vibrate;
            if (vibrate)
            {
                // A test pulse is played so the player feels the haptics they just enabled.
                MMVibrationManager.Haptic(HapticTypes.MediumImpact);
            }

            // Sliders run from 0 to 10; for example, a music value of 7 gives a volume of 0.7. The
            // mixer takes decibels, so the effects level goes in as 20 × log10 of it, and 0 as -80 dB.
            BackgroundMusic.volume = musicvol / 10;
            AudioManager.AM.Mixer.SetFloat("SFXVolumeControl", soundvol > 0 ? Mathf.Log10(soundvol / 10f) * 20 : -80f);
            DataAccess.DA.SaveLocalData();
        }
        catch (Exception ex)
        {
            Debug.Log(string.Format("Error: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace));
        }
        // ReturnToMenu holds whatever was showing before Settings. During play, None means the
        // player came straight from gameplay, so the game resumes.
        if (bInGameMode)
        {
            if (ReturnToMenu == MenuType.None)
            {
                ResumeGame();
            }
            else
            {
                ShowMenu(ReturnToMenu);
            }
        }
        else
        {
            ShowMenu(MenuType.Main);
        }
    }

    public void AdsFreeOffer()
    {
        AudioManager.AM.Chime.Play();
        ShowMenu(MenuType.GoAdFreeOffer);
    }

    /// <summary>
    /// Fills in the candy and monster box counts from saved storage and does nothing when storage
    /// is null.
    /// </summary>
    public void UpdateCandyStorage()
    {
        if (DataAccess.DA.Data.CandyStorage != null)
        {
            try
            {
                DataAccess.PlayerCandies c = DataAccess.DA.Data.CandyStorage;
                txtGreenCandy.text = c.GreenCandy.ToString();
                txtRedCandy.text = c.RedCandy.ToString();
                txtCreepyCandy.text = c.CreepyCandy.ToString();
                txtOrangeCandy.text = c.OrangeCandy.ToString();
                txtLiquoriceCandy.text = c.LiquoriceCandy.ToString();
                txtAcidPop.text = c.AcidPop.ToString();
                txtWitchingHourCandy.text = c.WickedWitchCandy.ToString();
                txtMonsterBoxes.text = c.MonsterBoxesUnopened.ToString();
                String Boxes = string.Empty;
                int boxesOpened = DataAccess.DA.Data.CandyStorage.MonsterBoxesOpened;
                // The opened-box counter shows progress toward 150; for example, 37 opened shows
                // 37/150, and 150 or more shows Unlock.
                if (boxesOpened < 150)
                {
                    Boxes = string.Format("{0}/150", boxesOpened);
                }
                else
                {
                    Boxes = "Unlock";
                }
                txtMonsterBoxesOpenedCounter.text = Boxes;
                // The box container, and with it the open button, is hidden when no unopened boxes
                // remain.
                if (c.MonsterBoxesUnopened > 0)
                {
                    MonsterBoxContainer.gameObject.SetActive(true);
                }
                else
                {
                    MonsterBoxContainer.gameObject.SetActive(false);
                }
            }
            catch (Exception ex)
            {
                Debug.Log(string.Format("Error: {0}\nStack:{1}", ex.Message, ex.StackTrace));

            }
        }


    }

    public void DebugRemoveAds()
    {
        Debug.Log("debug remove ads");
        // Flips the purchased flag without saving it and refreshes the remove-ads button.
        DataAccess.DA.Data.Data.GamePurchased = !DataAccess.DA.Data.Data.GamePurchased;
        TogglePurchaseButton();
    }

    public void ReviewYes()
    {
        // Opens the app's own store listing through the market URI scheme, using the application
        // identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
        ShowMenu(MenuType.Main);
    }

    public void ReviewNoThanks()
    {
        AudioManager.AM.NegativeChime.Play();
        ShowMenu(MenuType.Main);
    }


    /// <summary>
    /// Switches the visible panel to the requested menu and sets its header, state flags and
    /// mode-specific buttons.
    /// </summary>
    public void ShowMenu(MenuType Type)
    {
        bool ShowHeaderMenu = false;
        bool ShowCandyCounts = false;

        // This check runs before the same-menu test, so asking for CountDown while it is already
        // showing stops the timer without restarting it.
        if (currMenu == MenuType.CountDown)
        {
            CountDown = false;
        }

        // A request for the menu already showing is ignored, so panels are not toggled twice.
        if (Type != currMenu)
        {
            // None has no panel object, so there is nothing to hide.
            if (currMenu != MenuType.None)
            {
                currMenuObject.SetActive(false);
            }
            ReturnToMenu = currMenu;
            currMenu = Type;
            switch (Type)
            {
                case MenuType.Main:
                    // Menus opened during play may have stopped time; the main menu always runs at
                    // normal speed. The buttons are re-enabled because Blank hides them.
                    Time.timeScale = 1f;
                    currMenuObject = cMainMenu;
                    cMainMenuButtons.gameObject.SetActive(true);
                    break;
                case MenuType.Settings:
                    txtMenuHeader.text = "Settings";
                    ShowHeaderMenu = true;
                    currMenuObject = cSettingsMenu;
                    bool enableRestore = false;
                    if (bInGameMode)
                    {
                        enableRestore = true;
                    }
                    // Gameplay and main-menu screens use separate close buttons, and only the one
                    // matching the current mode is shown.
                    if (bInGameMode)
                    {
                        btnSettingsButton_GamePlay.gameObject.SetActive(true);
                        btnSettingsButton_MainMenu.gameObject.SetActive(false);
                    }
                    else
                    {
                        btnSettingsButton_GamePlay.gameObject.SetActive(false);
                        btnSettingsButton_MainMenu.gameObject.SetActive(true);
                    }
                    enableRestore = true;
                    if (enableRestore)
                    {
                        btnRestorePurchases.gameObject.SetActive(false);
                    }
                    else
                    {
                        btnRestorePurchases.gameObject.SetActive(true);
                    }
                    break;
                case MenuType.Pause:
                    txtMenuHeader.text = "Paused";
                    ShowHeaderMenu = true;
                    currMenuObject = cPauseMenu;
                    break;
                case MenuType.Information:
                    txtMenuHeader.text = "Credits";
                    ShowHeaderMenu = true;
                    currMenuObject = cInformation;
                    break;
                case MenuType.KeepPlayingPrompt:
                    txtMenuHeader.text = "Game Over";
                    ShowHeaderMenu = true;
                    currMenuObject = cKeepPlaying;
                    GameMaster.GM.ToggleMovementButtons(false);
                    break;
                case MenuType.GameOver:
                    txtMenuHeader.text = "Game Over";
                    ShowHeaderMenu = true;
                    currMenuObject = cGameOver;
                    break;
                case MenuType.CharacterSelect:
                    txtMenuHeader.text = "Character";
                    ShowHeaderMenu = true;
                    currMenuObject = cCharacterSelect;
                    break;
                case MenuType.CandyStorage:
                    txtMenuHeader.text = "Candy Store";
                    ShowHeaderMenu = true;
                    currMenuObject = cCandyStorage;
                    ShowCandyCounts = true;
                    UpdateCandyStorage();
                    // In play, the store is scrolled back to the top and locked, the monster box
                    // section is hidden, and ReturnToMenu is set to None so that closing the store
                    // resumes the game.
                    if (bInGameMode)
                    {
                        StoreScroll.content.position = StoreContentStartPos;
                        StoreScroll.vertical = false;
                        ShowMonsterBox.gameObject.SetActive(false);
                        ReturnToMenu = MenuType.None;
                        btnShopButton_GamePlay.gameObject.SetActive(true);
                        btnShopButton_MainMenu.gameObject.SetActive(false);
                    }
                    else
                    {
                        StoreScroll.vertical = true;
                        ShowMonsterBox.gameObject.SetActive(true);
                        btnShopButton_GamePlay.gameObject.SetActive(false);
                        btnShopButton_MainMenu.gameObject.SetActive(true);
                    }
                    // The saved purchases are applied only on the first store visit since the last
                    // return to the main menu.
                    if (StoreLoaded == false)
                        ProcessStoreItems();
                    break;
                case MenuType.OpenMonsterBox:
                    txtMenuHeader.text = "Monster Box!";
                    ShowHeaderMenu = true;
                    currMenuObject = cOpenMonsterBox;
                    ShowCandyCounts = true;
                    // This button stays disabled until Update sees five revealed items.
                    btnCloseMonsterBox.interactable = false;
                    OpenBoxEffect.gameObject.SetActive(true);
                    AudioManager.AM.OpenBox.Play();
                    MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
                    break;
                case MenuType.Notification:
                    txtMenuHeader.text = "Notification";
                    ShowHeaderMenu = true;
                    currMenuObject = cNotification;
                    if (bInGameMode)
                    {
                        btnNotification_GamePlay.gameObject.SetActive(true);
                        btnNotification_MainMenu.gameObject.SetActive(false);
                    }
                    else
                    {
                        btnNotification_GamePlay.gameObject.SetActive(false);
                        btnNotification_MainMenu.gameObject.SetActive(true);
                    }
                    btnCloseMonsterBox.interactable = false;
                    break;
                case MenuType.LoadingPage:
                    txtMenuHeader.text = "Information";
                    ShowHeaderMenu = true;
                    currMenuObject = cLoadingScreen;
                    LoadingIndicator.gameObject.SetActive(true);
                    txtLoadingMessage.text = "Loading...";
                    if (bInGameMode)
                    {
                        btnNotification_GamePlay.gameObject.SetActive(true);
                        btnNotification_MainMenu.gameObject.SetActive(false);
                    }
                    else
                    {
                        btnNotification_GamePlay.gameObject.SetActive(false);
                        btnNotification_MainMenu.gameObject.SetActive(true);
                    }
                    break;
                case MenuType.Review:
                    txtMenuHeader.text = "Rate Us";
                    ShowHeaderMenu = true;
                    currMenuObject = cRateUSAndroid;
                    break;
                case MenuType.GoAdFreeOffer:
                    txtMenuHeader.text = "Premium";
                    ShowHeaderMenu = true;
                    currMenuObject = cPurchaseOffer;
                    break;
                case MenuType.CountDown:
                    txtMenuHeader.text = "Out of Lives";
                    ShowHeaderMenu = true;
                    currMenuObject = cCountDown;
                    // Sets the flag that Update checks, together with currMenu, to tick the timer.
                    CountDown = true;
                    break;
                case MenuType.WelcomePackage:
                    GameMaster.GM.ToggleMovementButtons(false);
                    txtMenuHeader.text = "Welcome!";
                    ShowHeaderMenu = true;
                    currMenuObject = cWelcomePackage;
                    // The welcome package is granted through DataAccess each time this menu is
                    // entered.
                    DataAccess.DA.AddWelcomePackage();
                    AudioManager.AM.Explosion.PlayDelayed(0.3f);
                    break;
                case MenuType.RemoveAdsPurchaseBundle:
                    txtMenuHeader.text = "Welcome Bundle";
                    ShowHeaderMenu = true;
                    currMenuObject = cRemoveAdsPurchaseBundle;
                    AudioManager.AM.Explosion.PlayDelayed(0.3f);
                    break;
                case MenuType.None:
                    currMenuObject = null;
                    ShowHeaderMenu = false;
                    break;
                case MenuType.Blank:
                    currMenuObject = cMainMenu;
                    ShowHeaderMenu = false;
                    cMainMenuButtons.gameObject.SetActive(false);
                    break;
            }

            // The header canvas and candy strip are set on every menu change, so a menu that does
            // not ask for them hides them.
            if (ShowHeaderMenu)
            {
                cSharedMenuCanvas.gameObject.SetActive(true);
            }
            else
            {
                cSharedMenuCanvas.gameObject.SetActive(false);
            }
            if (ShowCandyCounts)
            {
                cPlayerCandyStore.gameObject.SetActive(true);
            }
            else
            {
                cPlayerCandyStore.gameObject.SetActive(false);
            }
            // The new panel is activated last, after the old one has been hidden. Main and Blank
            // share one panel, so switching between them turns it off and back on.
            if (currMenuObject != null)
            {
                currMenuObject.gameObject.SetActive(true);
            }
        }
    }
}
