// Stand-in for the Google Mobile Ads SDK's start-up call: nothing to set up.
namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }
}
