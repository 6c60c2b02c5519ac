using UnityEngine;

namespace UnityCustom.Ads
{
#region classes
	/// <summary>
	/// Class to acces Unity SDK plugin features (unity ads, not plugin in general)
	/// </summary>
	public class UnityAdsSettings : AdsPluginSettings
	{
		public override void	OnEnable()
		{ 
		}
		
		public override void	OnDisable()
		{
		}
		
		public override void	Init()
		{
		}
	
		public override bool IsVideoAdReady( int adZoneIdx = 0 )
		{
			return false;
		}
		
		public override bool TryShowVideoAd( OnVideoEndDelegate videoEndDelegate, int adZoneIdx = 0 )
		{
			return false;
		}
	}
#endregion classes
}
