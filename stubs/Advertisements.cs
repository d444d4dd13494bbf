// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that is not rebuilt: the banner
// keeps a shown flag for the host to print, and a full-screen ad finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static class Banner
        {
            /// <summary>Stand-in only: whether a banner is on the screen.</summary>
            public static bool shown;
            public static void Show(string placementId) => shown = true;
            public static void Hide() => shown = false;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            showOptions.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
