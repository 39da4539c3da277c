// Stand-in for the ad service: it keeps what was requested, makes it ready on StartRequest and
// shows or stops the banner. No network and nothing paid.
namespace Base
{
    public class ADSManager
    {
        public enum BannerAdPosition { BOTTOM_CENTER }

        public BannerAdPosition BannerPos { get; set; }
        public int BannerWidth { get; set; }
        public int BannerHeight { get; set; }
        public bool RequestBannerOn { get; set; }
        public bool RequestInterstitialOn { get; set; }
        public bool RequestRewardedVideoOn { get; set; }

        public bool BannerReady;
        public bool InterstitialReady;
        public bool RewardedVideoReady;
        public bool BannerShowing;

        public void StartRequest()
        {
            BannerReady = RequestBannerOn;
            InterstitialReady = RequestInterstitialOn;
            RewardedVideoReady = RequestRewardedVideoOn;
        }

        public bool IsBannerAdReady(string adUnitID)
        {
            return BannerReady;
        }

        public void PlayBannerAd(string adUnitID)
        {
            BannerShowing = true;
        }

        public void StopBannerAd(string adUnitID)
        {
            BannerShowing = false;
        }
    }
}
