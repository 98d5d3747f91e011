using UnityEngine;

using GoogleMobileAds.Api;
using System;

public class AdmobController : GlobalModuleBase<AdmobController> {

	//AdMob 情報
	private BannerView m_bannerView;
	private InterstitialAd m_interstitial;

	private bool m_Enable = true;

	// Use this for initialization
	public override void Start () {
		int wk = TorroRix.TorroRixTool.GetValueInt("SWITCH_AdMob", 1);
		m_Enable = (wk != 0) ? true : false;
		if(m_Enable)
		{
			RequestBanner();
		}
		RequestInterstitial();
	}

	// Update is called once per frame
	void Update () {
	}

	public override void End ()
	{
		if(m_bannerView != null)
		{
			m_bannerView.Destroy();
			m_bannerView = null;
		}

		if(m_interstitial != null)
		{
			m_interstitial.Destroy();
			m_interstitial = null;
		}
	}

	// AdMob 初期化パターン
	private void RequestBanner()
	{
#if UNITY_ANDROID
		string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
#elif UNITY_IPHONE
		string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
#else
		string adUnitId = "unexpected_platform";
#endif

		// Create a 320x50 banner at the top of the screen.
		m_bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();

		// Load the banner with the request.
		m_bannerView.LoadAd(request);
	}

	// AdMob インスタンス
	private void RequestInterstitial()
	{
		string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

		m_interstitial = new InterstitialAd(adUnitId);

		AdRequest request = new AdRequest.Builder().Build();

		m_interstitial.LoadAd(request);
		m_interstitial.AdClosed += ResetInterstitialAd;
	}

	public void ShowBannerView( bool b )
	{
		if(m_bannerView == null)
		{
			return;
		}

		if(b == true)
		{
			m_bannerView.Show();
		}
		else
		{
			m_bannerView.Hide();
		}
	}
	
	// Adタグ追加
    public void ShowInterstitialAd(EventHandler<EventArgs> func)
    {
		if(m_interstitial != null && m_interstitial.IsLoaded())
		{
			if(func != null)
			{
				m_interstitial.AdClosed += func;
			}
			m_interstitial.AdClosed += delegate {
				if(Panel_BlockAll.ms_Instance != null) UITool.DestroyPanel(Panel_BlockAll.ms_Instance.gameObject);
			};
			UITool.LoadPanel("Panel_BlockAll", null);
			m_interstitial.Show();
			Debug.Log("m_interstitial.Show()");
		}
    }

    private void ResetInterstitialAd(object sender, EventArgs e)
    {
        if (m_interstitial != null)
        {
            m_interstitial.Destroy();
            m_interstitial = null;
        }

		RequestInterstitial();
		Debug.Log("ResetInterstitialAd");
    }

    public bool CheckAdLoad()
    {
        if (m_interstitial == null) return false;
        return m_interstitial.IsLoaded();
    }
}
