/*
 * Popup that renews a dead gadget either by paying gems or by watching an interstitial ad.
 * SetGadget must be called before Start runs, because Start reads the gadget to fill the price
 * label and wire the buttons. Both paths zero the gadget's tap counter and timer, play the renew
 * effect at its on-screen position and close the panel. Meanwhile Update shows the remaining
 * countdown and closes the panel as soon as the gadget is no longer dead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BBData;
using TorroRix;
using System;

public class Panel_BuyFixGadget : MonoBehaviour {

	#region Variable

	[SerializeField]
	UILabel m_MoneyNum;

	[SerializeField]
	UIButton m_YES;

	[SerializeField]
	UIButton m_YES_Ad;

	[SerializeField]
	UIButton m_BG;

	[SerializeField]
	UILabel m_TimeLabel;

	ItemModule.GadgetData m_Gatget;

	#endregion


	void Start () {

		EventDelegate.Set( m_BG.onClick , delegate (){
			UITool.DestroyPanel(gameObject);
		});

		// The background close handler is wired before this check, so the panel can still be
		// dismissed when no gadget was set.
		if( m_Gatget == null ){
			return;
		}

		m_MoneyNum.text = "X" + m_Gatget.m_ConstEX.m_Const.n_RenewDiamond.ToString();

		if( GlobalModuleBase<ItemModule>.Instance.Gem >= m_Gatget.m_ConstEX.m_Const.n_RenewDiamond ){
			EventDelegate.Set( m_YES.onClick , delegate (){

				// Gems are checked again on click because the balance may have changed since Start
				// decided to enable the button.
				if( GlobalModuleBase<ItemModule>.Instance.Gem < m_Gatget.m_ConstEX.m_Const.n_RenewDiamond ){
					return;
				}

				GlobalModuleBase<ItemModule>.Instance.Gem -= m_Gatget.m_ConstEX.m_Const.n_RenewDiamond;
				m_Gatget.m_TapCounter = 0;
				m_Gatget.m_Time = 0.0f;

				GadgetAnimateController g =GadgetAnimateController.GetGadgetByID(m_Gatget.m_ID);
				if(g != null){
					FXCoutroller.CreateFX("effect_renew",g.GetCenterPosition());
				}
				UITool.DestroyPanel(gameObject);
			});
		}
		else{
			m_YES.SetState( UIButtonColor.State.Disabled,true);
			m_YES.isEnabled = false;
		}
		
		if (GlobalModuleBase<AdmobController>.Instance.CheckAdLoad ()) {
			EventDelegate.Set (m_YES_Ad.onClick, delegate () {
				// The three buttons are disabled once the ad callback fires, so nothing else can
				// act on the gadget before the coroutine closes the panel.
				GlobalModuleBase<AdmobController>.Instance.ShowInterstitialAd (delegate (System.Object a, System.EventArgs b) {
					StartCoroutine (AfterAD ());
					m_YES.isEnabled = false;
					m_YES_Ad.isEnabled = false;
					m_BG.isEnabled = false;
				});
				
			});
		} else {
			m_YES_Ad.isEnabled = false;
		}

	}

	void Update () {

		if( m_Gatget.IsDead() ){
			m_TimeLabel.gameObject.SetActive(true);
			// Seconds left are n_RenewTime minutes minus the elapsed m_Time, e.g. n_RenewTime 90
			// and m_Time 1800.7 give 5400 - 1800 = 3600, shown as 01:00:00.
			int t = m_Gatget.m_ConstEX.m_Const.n_RenewTime * 60 - (int)m_Gatget.m_Time;
			int h = t / 3600;
			int m = t % 3600 / 60;
			int s = t % 60;
			m_TimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}",h,m,s);
		}
		else{
			UITool.DestroyPanel(gameObject);
		}
	}



	IEnumerator AfterAD(){
		// The reset is deferred to the end of the frame and, unlike the YES path, spends no gems.
		yield return new WaitForEndOfFrame();
		m_Gatget.m_TapCounter = 0;
		m_Gatget.m_Time = 0.0f;
		GadgetAnimateController g =GadgetAnimateController.GetGadgetByID(m_Gatget.m_ID);
		if(g != null){
			FXCoutroller.CreateFX("effect_renew",g.GetCenterPosition());
		}
		UITool.DestroyPanel(gameObject);

	}

	public void SetGadget( ItemModule.GadgetData data ){
		m_Gatget = data;
	}
}
