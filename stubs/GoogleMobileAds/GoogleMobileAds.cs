// Stand-in for the types of the Google Mobile Ads plugin that the vendored files in src/ name.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }

    public class AdRequest
    {
    }
}

/// <summary>The plugin's demo script, whose message the demo purchase handler sets.</summary>
public class GoogleMobileAdsDemoScript
{
    public static string OutputMessage { get; set; }
}
