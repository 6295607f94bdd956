/*
 * Tests for the main menu that drive the game through the GameTest helpers. ToMenu or Boot start
 * it, Do runs scripted taps and waits in order, and the asserts read the Screen text dump, the
 * Logs list, saved data and private fields fetched by name with Field. The shared singletons
 * (MainMenu.Menu, AudioManager.AM, DataAccess.DA and GameMaster.GM) are where a test reaches the
 * game's state. Save callbacks passed to ToMenu or Boot change the stored data before the menu
 * reads it, which is how each test sets up ownership, ad times or games played.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MenuStaysSingleMakesHelpersShowsVersionAndOpensAddresses()
    {
        ToMenu();
        // Reaching the menu must leave exactly one MainMenu and one DataAccess object, and the
        // AWSHelper must be created only once.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<MainMenu>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<DataAccess>());
        Assert.True(AWSHelper.AWS is AWSHelper && SocialHelper.SH is SocialHelper);
        Assert.Single(Logs, l => l == "Instantiated AWSHelper");
        Assert.Contains("Version 1.0", Screen);

        // Both taps run in order, so the log must hold two OpenURL entries, one for each link
        // button.
        Do("tap MainMenu.PrivacyPolicy", "tap MainMenu.WebSite");
        Assert.Contains(Logs, l => l.StartsWith("Application.OpenURL: http://") && l.EndsWith("privacypolicy.html"));
        Assert.Contains(Logs, l => l.StartsWith("Application.OpenURL: http://") && l.EndsWith(".com"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ReviewPromptIsAnsweredFromTheBoot(bool yes)
    {
        // Five games played is the lowest count in the first review band, so the prompt is already
        // up when the boot ends.
        Boot(5, seconds: 0.1f);
        Do(yes ? "tap MainMenu.ReviewYes" : "tap MainMenu.ReviewNoThanks");

        // Only a yes opens the store page and only a no plays the negative chime; in both cases
        // the menu returns to Main.
        Assert.Equal(yes, Logged("Application.OpenURL: market://details?id=com.example.runner"));
        Assert.Equal(!yes, AudioManager.AM.NegativeChime.isPlaying);
        Assert.Contains("menu: Main", Screen);
        // A second later the boot carries on, so GameMaster.GM is set whichever answer was given.
        Do("wait 1");
        Assert.NotNull(GameMaster.GM);
    }

    /// <summary>
    /// Bands as the data checks them: 5 to 29 is band 0, 31 to 59 is band 1 and 61 is band 2. The
    /// edges 4, 30 and 60 prompt for nothing, so 30 games gives band -1 and no "Rate Us" header.
    /// </summary>
    [Theory]
    [InlineData(4, -1)]
    [InlineData(5, 0)]
    [InlineData(29, 0)]
    [InlineData(30, -1)]
    [InlineData(31, 1)]
    [InlineData(59, 1)]
    [InlineData(60, -1)]
    [InlineData(61, 2)]
    public void ReviewPromptFiresOncePerBand(int gamesPlayed, int band)
    {
        Boot(gamesPlayed, seconds: 0.1f);

        var prompted = new[] { Data.PromptedForReview1, Data.PromptedForReview2, Data.PromptedForReview3 };
        // Only the flag at index band may be set; with band -1 the expected sequence is all false.
        Assert.Equal(Enumerable.Range(0, 3).Select(i => i == band), prompted);
        Assert.Equal(band >= 0, Screen.Contains("txtMenuHeader: Rate Us"));
    }

    [Fact]
    public void MenuScreensOpenAndGoBack()
    {
        ToMenu();
        // Open taps a handler, then checks the menu name and, when given, the header text.
        Open("ShowSettingsMenu", "Settings", "Settings");
        Open("SaveSettings", "Main");
        Open("ShowInformation", "Information", "Credits");
        Open("ShowMainMenu", "Main");
        // With default save data there is no recent ad time, so AdCheck goes straight to
        // CharacterSelect.
        Open("AdCheck", "CharacterSelect", "Character");
        Open("ShowMainMenu", "Main");
        Open("AdsFreeOffer", "GoAdFreeOffer", "Premium");
        Assert.True(AudioManager.AM.Chime.isPlaying);
        Open("CancelPurchase", "Main");
        Open("ShowCandyStore", "CandyStorage", "Candy Store");

        // ShowNotification is called directly; closing it must return to CandyStorage, the screen
        // that was open before it.
        MainMenu.Menu.ShowNotification("Hello");
        Assert.Contains("menu: Notification", Screen);
        Assert.Contains("txtNotification: Hello", Screen);
        Open("CloseNotification", "CandyStorage");
    }

    [Fact]
    public void SaveSettingsStoresAndAppliesMusicSfxAndHaptics()
    {
        ToMenu();
        Do("tap MainMenu.ShowSettingsMenu");
        SetSettings(7, 3, false);
        // Logs are cleared so the haptic check below sees only what the save itself logged.
        Logs.Clear();
        Do("tap MainMenu.SaveSettings");

        var saved = Saved();
        Assert.Equal(7, saved.MusicVolume);
        Assert.Equal(3, saved.SoundVolume);
        Assert.False(saved.VibrationEnabled);
        // The music slider runs from 0 to 10 and the volume is a tenth of it, so 7 gives 0.7.
        Assert.Equal(0.7f, ((AudioSource)Field(MainMenu.Menu, "BackgroundMusic")).volume, 3);
        Assert.True(AudioManager.AM.Mixer.GetFloat("SFXVolumeControl", out var sfx));
        // -10.458 dB matches 20 × log10(3 / 10) for an SFX slider of 3.
        Assert.Equal(-10.458f, sfx, 3);
        Assert.False(Logged("Haptic:"));
        Assert.Contains("menu: Main", Screen);

        Do("tap MainMenu.ShowSettingsMenu");
        SetSettings(7, 0, true);
        Do("tap MainMenu.SaveSettings");
        Assert.True(Saved().VibrationEnabled);
        // A slider of 0 must give the mixer's floor of -80 dB, because log10(0) has no finite
        // value.
        Assert.True(AudioManager.AM.Mixer.GetFloat("SFXVolumeControl", out sfx) && sfx == -80f);
        // Turning haptics back on must give one MediumImpact pulse as proof.
        Assert.True(Logged("Haptic: MediumImpact"));
    }

    /// <summary>
    /// When either slider holds a non-whole value, saving stores nothing. The saved values stay at
    /// their defaults of 10, 10 and true, but the menu still returns to Main.
    /// </summary>
    [Theory]
    [InlineData(7.5f, 3f)]
    [InlineData(7f, 3.5f)]
    public void FractionalSliderSavesNothing(float music, float sfx)
    {
        ToMenu();
        Do("tap MainMenu.ShowSettingsMenu");
        SetSettings(music, sfx, false);
        Do("tap MainMenu.SaveSettings");

        Assert.Equal(10, Saved().MusicVolume);
        Assert.Equal(10, Saved().SoundVolume);
        Assert.True(Saved().VibrationEnabled);
        Assert.Equal(1f, ((AudioSource)Field(MainMenu.Menu, "BackgroundMusic")).volume);
        Assert.Contains("menu: Main", Screen);
    }

    [Fact]
    public void CharacterSelectPagesPortraitsAndLocksUnownedCharacters()
    {
        ToMenu();
        Do("tap MainMenu.AdCheck");
        var select = UnityEngine.Object.FindObjectOfType<CharacterSelect>();
        Assert.Contains("txtCharacterName: Lillith", Screen);

        // Paging replaces the portrait, so Lillith's object must be gone while Elsa is shown.
        Do("tap CharacterSelect.NextCharacter");
        Assert.Contains("txtCharacterName: Elsa", Screen);
        Assert.Null(Host.Find("Lillith"));
        Assert.True(select.Characters[1].GrayScale.enabled);
        // Elsa is not owned by default, so she is grayed out and the start button is disabled.
        Assert.False(((Button)Field(select, "btnStartGame")).interactable);
        // FadeToScene with a locked character must leave the menu on CharacterSelect.
        Do("tap MainMenu.FadeToScene", "wait 0.1");
        Assert.Contains("menu: CharacterSelect", Screen);

        Do("tap CharacterSelect.PreviousCharacter");
        Assert.Contains("txtCharacterName: Lillith", Screen);
        Assert.Null(Host.Find("Elsa"));
        Assert.True(((Button)Field(select, "btnStartGame")).interactable);
    }

    [Theory]
    [InlineData(0, false, false)]
    [InlineData(1, false, true)]
    [InlineData(1, true, false)]
    public void CharacterIsLockedUnlessOwnedButLillithIsFree(int index, bool ownsElsa, bool locked)
    {
        // The callback runs on the save data before the menu loads. Only when ownsElsa is set does
        // it add a purchased Elsa item.
        ToMenu(save: d =>
        {
            if (ownsElsa)
                d.playerStoreItems.Items.Add(new DataAccess.PlayerStoreItem { ItemType = StoreItem.Type.ElsaCharacter, Purchased = true });
        });
        Do("tap MainMenu.AdCheck");
        for (var i = 0; i < index; i++)
            Do("tap CharacterSelect.NextCharacter");

        var select = UnityEngine.Object.FindObjectOfType<CharacterSelect>();
        Assert.Equal(locked, select.Characters[index].GrayScale.enabled);
        Assert.Equal(!locked, ((Button)Field(select, "btnStartGame")).interactable);
        // currCharacter follows the character shown even when that character is locked.
        Assert.Equal(select.Characters[index].Character, Data.currCharacter);
    }

    [Fact]
    public void PlayGateLetsOwnersOnAndMakesOthersWaitOrWatchAnAdvert()
    {
        // An ad shown just now starts the wait, so AdCheck opens the countdown instead of
        // character select.
        ToMenu(save: d => d.LastAdShownAt = DateTime.Now);
        Do("tap MainMenu.AdCheck", "wait 0.1");
        Assert.Contains("menu: CountDown", Screen);
        // The countdown begins just under two minutes, so it reads 1:5 followed by one digit.
        Assert.Matches(@"txtCountDown: 1:5\d", Screen);
        Assert.Null(Host.Find("btnContinue"));
        Do("tap MainMenu.ShowAdToContinue");
        Assert.True(Logged("Unity Ads advert shown"));
        Assert.Contains("menu: CharacterSelect", Screen);

        // LastAdComplete is reset so the next AdCheck gates again, and a target time of now makes
        // the countdown end at once.
        Data.LastAdComplete = false;
        DataAccess.DA.TargetTime = DateTime.Now;
        Do("tap MainMenu.ShowMainMenu", "tap MainMenu.AdCheck", "wait 0.1");
        // When the wait is over the watch-ad button is hidden, the positive chime plays and
        // ShowCharacterSelect continues.
        Assert.Contains("txtCountDown: 0:00", Screen);
        Assert.Null(Host.Find("btnWachAd"));
        Assert.True(AudioManager.AM.PositiveChime.isPlaying);
        Do("tap MainMenu.ShowCharacterSelect");
        Assert.Contains("menu: CharacterSelect", Screen);

        Data.LastAdComplete = false;
        // A game owner skips the gate even after an earlier ad.
        Data.Data.GamePurchased = true;
        Do("tap MainMenu.ShowMainMenu", "tap MainMenu.AdCheck");
        Assert.Contains("menu: CharacterSelect", Screen);
    }

    /// <summary>
    /// The wait is two minutes, or 120 seconds, so 10 and 110 seconds ago still wait and 130
    /// seconds ago does not.
    /// </summary>
    [Theory]
    [InlineData(10, true)]
    [InlineData(110, true)]
    [InlineData(130, false)]
    public void NonOwnersWaitTwoMinutesAfterAGameOver(int secondsAgo, bool waits)
    {
        var last = DateTime.Now.AddSeconds(-secondsAgo);
        ToMenu(save: d => d.LastAdShownAt = last);
        Do("tap MainMenu.AdCheck");
        // The wait only holds within the calendar hour of the game over.
        var sameHour = last.Date == DateTime.Now.Date && last.Hour == DateTime.Now.Hour;
        // A game over ten seconds before the hour turns, checked after it turns, goes straight to
        // CharacterSelect.
        Assert.Contains(waits && sameHour ? "menu: CountDown" : "menu: CharacterSelect", Screen);
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void StartGameFadesLoadsTheGameSceneWithBannerForNonOwners(bool owner, bool banner)
    {
        ToMenu(save: d => d.Data.GamePurchased = owner);
        // After FadeToScene, one second later shows the Blank menu, the crows playing and the
        // smoke partway through its fade, while build index 0 is still active.
        Do("wait 4", "tap MainMenu.AdCheck", "tap MainMenu.FadeToScene", "wait 1");
        Assert.Contains("menu: Blank", Screen);
        Assert.True(AudioManager.AM.Crows.isPlaying);
        Assert.InRange(((_2dxFX_Smoke)Field(MainMenu.Menu, "smokeeffect"))._Value2, 0.01f, 0.9f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

        // Four more seconds finish the fade and load scene 1, where only non-owners get the AdMob
        // banner.
        Do("wait 4");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameMaster.GM);
        Assert.Equal(banner, Logged("AdMob banner shown"));
    }

    private static void Open(string handler, string menu, string header = null)
    {
        Do("tap MainMenu." + handler);
        Assert.Contains("menu: " + menu, Screen);
        if (header != null)
            Assert.Contains("txtMenuHeader: " + header, Screen);
    }

    private static void SetSettings(float music, float sfx, bool haptics)
    {
        // FormattableString.Invariant prints floats with a dot, such as 7.5, whatever the
        // machine's culture, so the tap command's value parses the same everywhere.
        Do(FormattableString.Invariant($"tap MusicSlider.value {music}"), FormattableString.Invariant($"tap SFXSlider.value {sfx}"),
            "tap toggleHaptics.isOn " + haptics);
    }
}
