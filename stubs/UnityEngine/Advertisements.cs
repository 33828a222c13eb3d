// Stand-in for Unity Ads (not its code): no ad network is here. Show writes the zone to the console and
// reports Finished, unless a test set another result.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady(string zone) { return true; }
        public static void Show(string zone) { Show(zone, null); }
        public static void Show(string zone, ShowOptions options)
        {
            Debug.Log("ad: " + zone);
            options?.resultCallback?.Invoke(result);
        }
    }
}
