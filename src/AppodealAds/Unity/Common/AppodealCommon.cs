/*
 * Callback contracts for ad events. Banner listeners hear of loads, failed loads, shows and
 * clicks. Video listeners also hear when playback finishes and when the ad closes.
 */
using AppodealAds.Unity.iOS;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerLoaded();
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
    }

    public interface IVideoAdListener
    {
        void onVideoLoaded();
        void onVideoFailedToLoad();
        void onVideoShown();
        void onVideoFinished();
        void onVideoClosed();
    }
}
