// Stand-in for the Google Mobile Ads plugin (old 2.x/3.x API). Ads are absent: a banner keeps only
// whether it is shown; an interstitial is loaded after LoadAd, and Show raises AdOpened then AdClosed.
// A destroyed interstitial raises no more events, as the plugin's native ad is gone.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Top,
        Bottom,
    }

    public class BannerView
    {
        public bool shown;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            shown = true;
        }

        public void Show()
        {
            shown = true;
        }

        public void Hide()
        {
            shown = false;
        }

        public void Destroy()
        {
            shown = false;
        }
    }

    public class InterstitialAd
    {
        bool m_Loaded;
        bool m_Destroyed;

        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            m_Loaded = true;
        }

        public bool IsLoaded()
        {
            return m_Loaded;
        }

        public void Show()
        {
            if (!m_Loaded)
            {
                return;
            }
            m_Loaded = false;
            Debug.Log("Interstitial ad shown");
            if (AdOpened != null)
            {
                AdOpened(this, EventArgs.Empty);
            }
            if (AdClosed != null && !m_Destroyed)
            {
                AdClosed(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            m_Loaded = false;
            m_Destroyed = true;
        }
    }
}
