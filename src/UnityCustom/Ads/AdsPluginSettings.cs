/*
 * Base asset for each ad plugin, holding serialized per-platform settings plus runtime state for
 * support and the number of video ads shown. AdsManager calls Init on each plugin. It then chooses
 * a plugin by UseForVideoAds, VideoAdsShownCnt and GetVideoAdPriority, and calls IsVideoAdReady
 * and TryShowVideoAd on it.
 */
using System;
using UnityEngine;

namespace UnityCustom.Ads
{
#region classes
	public abstract class AdsPluginSettings : ScriptableObject
	{
		#region members
		[Header("Android")]
		public PlatformSettings							m_androidSettings;
		
		[Header("iOS")]
		public PlatformSettings							m_iosSettings;
		
		[Header("Windows phone")]
		public PlatformSettings							m_wpSettings;
		
		[NonSerialized]
		protected bool 									m_isSupported;
		[NonSerialized]
		protected int 									m_videoAdsShown;
		#endregion members
		
		#region functions
		public abstract bool 	IsVideoAdReady( int adZoneIdx = 0 );
		public abstract bool	TryShowVideoAd( OnVideoEndDelegate videoEndDelegate, int adZoneIdx = 0 );
		
		public virtual	void	Init() { m_videoAdsShown = 0; }
		public virtual	void	FetchVideoAd() {}
		
		public abstract void	OnEnable();
		public abstract void	OnDisable();
		
		public bool				IsSupported { get { return m_isSupported; } }
		/// <summary>
		/// These three getters read only the Android settings, whatever the running platform.
		/// </summary>
		public bool 			UsePlugin() { return m_androidSettings.m_usePlugin; }
		public bool				UseForVideoAds() { return m_androidSettings.m_useForVideoAds; }
		public int				GetVideoAdPriority() { return m_androidSettings.m_videoAdPriority; }
		
		protected OnVideoEndDelegate							m_lastVideoFinishedDelegate;
		
		/// <summary>
		/// Subclasses call this after a show, so the manager's even-spread choice leans toward
		/// plugins with fewer shows. Init resets the count to zero.
		/// </summary>
		protected void OnVideoAdShown() { ++m_videoAdsShown; }
		public int VideoAdsShownCnt { get { return m_videoAdsShown; } }
		#endregion functions
		
		#region struct
		[Serializable]
		public struct	PlatformSettings
		{
			public bool 		m_usePlugin;
			public string		m_appId;
			public bool			m_useForVideoAds;
			[Tooltip( "Plus c'est haut, plus c'est prioritaire" )]
			public int			m_videoAdPriority;
			public string[]		m_adZonesIds;
			public bool			m_useForBannerAds;
		}
		#endregion struct
	}
#endregion classes
}
