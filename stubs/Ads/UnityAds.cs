// Stand-in for Unity Ads: ready a frame after Initialize; showing a video prints it.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool initialized, ready;

        internal static void Restart()
        {
            initialized = ready = false;
        }

        /// <summary>
        /// This is fixed at true here; Unity Ads answers false on platforms it does not support.
        /// </summary>
        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode)
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            Debug.Log("[ads] unity ads initialized: " + gameId + (testMode ? " (test mode)" : ""));
            ServiceQueue.Later(() => ready = true);
        }

        public static bool IsReady()
        {
            return ready;
        }

        public static void Show(string placementId)
        {
            Debug.Log(ready ? "[ads] unity video shown: " + placementId : "[ads] unity video not ready: " + placementId);
        }
    }
}
