using System;
using UnityEngine;

namespace UnityCustom.Ads
{
#region classes
	/// <summary>
	/// Class to acces MicrosoftAds SDK plugin features
	/// </summary>
	public class MicrosoftAdsSettings : AdsPluginSettings
	{
		#region structs
		[Serializable]
		public class MicrosoftAdsConfiguration : StaticAdsConfigurations
		{
			/// <summary>
			/// Banner size defaults used by each configuration entry.
			/// </summary>
			public int												m_width = 480; //Microsoft default
			public int												m_height = 80;
		}
		#endregion structs
		
		#region members
		[SerializeField]
		private MicrosoftAdsConfiguration[]							m_adsConfigurations;
		#endregion members
		
		#region functions
		public override void	OnEnable()
		{
		}
		
		public override void	OnDisable()	
		{ 
		}
		
		public override void	Init()
		{	
		}
		
		public override bool 	IsVideoAdReady( int adZoneIdx = 0 )
		{
			return false;
		}
		
		public override bool	TryShowVideoAd( OnVideoEndDelegate videoEndDelegate, int adZoneIdx = 0 )
		{
			return false;
		}
		
		/// <summary>
		/// Always returns false, so no Microsoft banner is shown.
		/// </summary>
		public bool				TryDisplayAd( int adIdx )
		{
			return false;
		}

		private void OnAdIsEngaged(string adUnitId, bool isEngaged) 
		{
			Debug.Log(adUnitId + " isEngaged: " + isEngaged);
		}

		private void OnAdErroroccured(string adUnitId, Exception exc, string code) 
		{
			Debug.Log(adUnitId + " adErrorOccurredEvent: " + exc.Message + ", code: " + code);
		}
		
		/// Tells you that a new ad has been displayed. This is sent when the ad is shown for the first time and whenever it refreshes and shows a new ad due to the refresh rate and autoRefreshAdsCount settings in the Inspector Panel -> Global Ads Settings.
		
		private void OnAdRefreshed(string adUnitId) 
		{
			Debug.Log(adUnitId + " adRefreshed");
		}
		
		/// Sent when explicit ad unit loads an ad.
		private void OnAdLoaded(string adUnitId) 
		{
			Debug.Log(adUnitId + " adLoadedEvent");
		}
		#endregion functions
	}
#endregion classes
}
