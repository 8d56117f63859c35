namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Interface that must be implemented to use in app purchasing. This allows
    /// your app to listen to messages sent from Google Play using Unity.
    /// </summary>
    ///
    /// <remarks>
    /// Listening to in app billing messages from Google Play is necessary to
    /// receive notifications when a purchase is made.
    ///
    /// Calls to IsValidPurchase and OnInAppPurchaseFinished occur on
    /// a background thread.  Therefore, methods making use of Unity APIs will
    /// need to be run on the main thread, using something like a queue.
    /// </remarks>
    public interface IInAppPurchaseHandler
    {
        /// <summary>
        /// Called when in app purchase finished in app purchase pipeline.
        /// </summary>
        /// <param name="result">
        /// The <see cref="GoogleMobileAds.Api.IInAppPurchaseResult"/>
        /// that will be used to complete a purchase.
        /// </param>
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Verify the passed in product identifier is a valid in app purchase
        /// </summary>
        /// <returns>
        /// true if the purchase is valid.
        /// </returns>
        /// <param name='sku'>
        /// Sku of purchase to be verified.
        /// </param>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// Gets the public key. For Android, this is the public key used to
        /// verify the signature of the purchase message.
        /// </summary>
        /// <value>
        /// Android public key.
        /// </value>
        string AndroidPublicKey { get; }
    }

}
