// Stand-in for the Google Mobile Ads SDK's custom native ad, named by CustomNativeEventArgs.
namespace GoogleMobileAds.Api
{
    public class CustomNativeTemplateAd
    {
    }
}
