// Stand-in for Unity Ads (UnityEngine.Advertisements): supported; Show plays no video and calls the
// result callback with Finished.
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
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }

        public static void Initialize(string appId, bool testMode)
        {
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            Engine.Out.WriteLine("Advertisement: video shown");
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Finished);
            }
        }
    }
}
