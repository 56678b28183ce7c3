// Stand-in for the Google Mobile Ads (AdMob) plugin: a banner view that loads and shows nothing.

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }
	public class AdSize { public static readonly AdSize Banner = new AdSize(); }
	public class AdRequest { public class Builder { public AdRequest Build() { return new AdRequest(); } } }

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
		public void LoadAd(AdRequest request) { }
		public void Show() { }
	}
}
