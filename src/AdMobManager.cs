/*
 * Shows a bottom banner ad through the Google Mobile Ads library; Awake makes the latest instance
 * the one GetInstance returns.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobManager : MonoBehaviour
{
	private static AdMobManager _singleton;

	private BannerView _bannerView;

	public static AdMobManager GetInstance()
	{
		return _singleton;
	}

	void Awake()
	{
		_singleton = this;
	}

	// 하단 배너 광고
	public void ShowBannerAd()
	{
		// The banner is created and loaded once, and later calls only show it again.
		if (_bannerView == null)
		{
			_bannerView = new BannerView(GameConfig.admobBannerId, AdSize.Banner, AdPosition.Bottom);
			_bannerView.LoadAd(new AdRequest.Builder().Build());
		}
		_bannerView.Show();
	}
}
