// Stand-in for the rewarded-video ad network: an ad plays at once and reports that it was watched.
using System;

namespace Ads
{
    public static class RewardedAds
    {
        /// <summary>How many ads have been played (the tests read it to see an ad was shown).</summary>
        public static int played;

        public static void Show(string placement, Action<bool> onFinished)
        {
            played++;
            Console.WriteLine("ad: rewarded video '" + placement + "' watched");
            onFinished?.Invoke(true);
        }
    }
}
