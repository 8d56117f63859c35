/*
 * Handles in-app purchases through the Google Mobile Ads plugin. It accepts only the SKUs in
 * validSkus, finishes each completed purchase, and posts a success message to
 * GoogleMobileAdsDemoScript.OutputMessage for display.
 */
using System;
using GoogleMobileAds.Api;

/// <summary>
/// This is a demo purchase handler for GoogleMobileAds.Api.InAppPurchaseManager
/// For detailed information see https://developers.google.com/android/trivial-drive/
/// </summary>
public class GoogleMobileAdsDemoHandler : IInAppPurchaseHandler
{
    // Static product SKU
    // Refer to https://developers.google.com/android/trivial-drive#the_trivial_drive_application
    // for static product ID
    private readonly string[] validSkus = { "android.test.purchased" };

    // Called when the purchase handler is initialized.
    public GoogleMobileAdsDemoHandler()
    {
    }

    // Called when an (asynchronous) InAppPurchase has finished.
    public void OnInAppPurchaseFinished(IInAppPurchaseResult result)
    {
        // The purchase is finished with the plugin before the success message is set.
        result.FinishPurchase();
        GoogleMobileAdsDemoScript.OutputMessage = "Purchase Succeeded! Credit user here.";
    }

    // Check if the sku is offered by this app
    public bool IsValidPurchase(string sku)
    {
        // Exact, case-sensitive match against the list; a null sku matches nothing and returns
        // false.
        foreach (string validSku in this.validSkus)
        {
            if (sku == validSku)
            {
                return true;
            }
        }

        return false;
    }

    // Security feature in Google Play:
    // Assign Public Key from Google Developer Console
    // Refer https://developer.android.com/google/play/billing/billing_admin.html
    public string AndroidPublicKey
    {
        get { return null; }
    }
}
