using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows the video advert, reached through AH. The first instance is kept, as the menu it sits on is.
/// </summary>
public class Adhelper : MonoBehaviour
{
    public static Adhelper AH;

    [SerializeField] private string GameId = "game";
    [SerializeField] private string PlacementId = "video";

    private void Awake()
    {
        if (AH == null)
        {
            AH = this;
            Advertisement.Initialize(GameId);
        }
    }

    public void ShowAdvert()
    {
        Advertisement.Show(PlacementId, new ShowOptions { resultCallback = AdvertEnded });
    }

    /// <summary>
    /// In game the advert comes before a restart; on the menu it lets the player past the countdown.
    /// </summary>
    private void AdvertEnded(ShowResult result)
    {
        DataAccess.DA.Data.LastAdComplete = result == ShowResult.Finished;
        if (MainMenu.Menu.bInGameMode)
        {
            MainMenu.Menu.Restart();
        }
        else
        {
            MainMenu.Menu.AdCheck();
        }
    }
}
