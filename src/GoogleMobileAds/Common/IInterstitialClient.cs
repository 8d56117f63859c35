using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform-specific interstitial operations. IsLoaded should be true before ShowInterstitial
    /// is called.
    /// </summary>
    interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd(string adUnitId);
        void LoadAd(AdRequest request);
        bool IsLoaded();
        void ShowInterstitial();
        void DestroyInterstitial();

        /// <summary>
        /// Sets the parameters needed for in app purchase listening. If setup
        /// is not set HandleInAppPurchase callbacks will not be called.
        /// </summary>
        /// <param name="listener">
        /// The <see cref="GoogleMobileAds.Common.IInAppPurchaseListener"/>
        /// that will be called when an in app purchase message is received.
        /// </param>
        /// <param name="androidPublicKey">
        /// Android public key: Used to verify the signature of in app purchase
        /// messages being sent from Google Play on Android.
        /// </param>
        void SetInAppPurchaseParams(IInAppPurchaseListener listener,
            string androidPublicKey);
    }

    /// <summary>
    /// Bridges purchase messages from the ad layer back to the app's handler.
    /// </summary>
    internal interface IInAppPurchaseListener
    {
        /// <summary>
        /// Fires the on in app purchase finished event.
        /// </summary>
        /// <param name="result">
        /// An implementation of <see cref="IInAppPurchaseResult"/>
        /// that can be used to determine the result of the purchase.
        /// </param>
        void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Fires the is valid purchase event.
        /// </summary>
        /// <param name='sku'>
        /// Product identifier.
        /// </param>
        bool FireIsValidPurchase(string sku);
    }
}
