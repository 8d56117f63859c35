namespace GoogleMobileAds.Api
{

    /// <summary>
    /// Interface for conveying in app purchase results. This is used to execute MarkPurchaseComplete handling
    /// on the Unity Side when an in app purchase has finished.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Finishes the purchase. Call this method when the purchase has been completed.
        /// It will grant the purchase to the user.
        /// </summary>
        void FinishPurchase();

        /// <summary>
        /// Gets the product identifier of product purchased.
        /// </summary>
        /// <value>The product identifier.</value>
        string ProductId { get; }
    }

}
