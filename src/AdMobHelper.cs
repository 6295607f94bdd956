using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// The banner advert shown during play to players who have not bought ad removal.
/// </summary>
public class AdMobHelper : MonoBehaviour
{
    [SerializeField] private string BannerAdUnitId = "banner";
    private BannerView bannerView;

    public void RequestBanner()
    {
        bannerView = new BannerView(BannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest.Builder().Build());
        bannerView.Show();
    }

    public void DisableAdBanner()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
        }
    }
}
