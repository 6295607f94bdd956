// Stand-in for Unity Ads (UnityEngine.Advertisements): an advert "shows" at once and ends Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Initialize(string gameId)
        {
            Debug.Log("Unity Ads initialized: " + gameId);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Unity Ads advert shown: " + placementId);
            options.resultCallback(ShowResult.Finished);
        }
    }
}
