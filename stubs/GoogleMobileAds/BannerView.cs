// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): the banner is an ad service, so it only prints.
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        private readonly string adUnitId;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            UnityEngine.Debug.Log("AdMob banner loaded: " + adUnitId);
        }

        public void Show()
        {
            UnityEngine.Debug.Log("AdMob banner shown");
        }

        public void Destroy()
        {
            UnityEngine.Debug.Log("AdMob banner removed");
        }
    }
}
