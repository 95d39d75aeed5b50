// Stand-in for Unity Ads: a plain stand-in for the ad service, which is not rebuilt; it is always ready and every ad counts as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished,
        Skipped,
        Failed
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            options.resultCallback(ShowResult.Finished);
        }
    }
}
