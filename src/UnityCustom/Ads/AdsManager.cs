using UnityEngine;
using System;

namespace UnityCustom.Ads
{
#region classes
	/// <summary>
	/// Picks one of the configured ad plugins for each rewarded video and shows it through that
	/// plugin.
	/// </summary>
	public class AdsManager : Singleton< AdsManager >
	{	
		#region members
		[SerializeField]
		private AdsPluginSettings[]				m_adPluginsSettings;
		[NonSerialized]
		private int 							m_chosenVideoAdAdvertizer;
		[SerializeField]
		private bool							m_useVideoAdvertizersEvenly = true;
		#endregion members
		#region functions
		private void OnDestroy()
		{
			if (m_adPluginsSettings != null) 
			{ 
				Array.Clear(m_adPluginsSettings, 0, m_adPluginsSettings.Length);
				m_adPluginsSettings = null; 
			}
		}
		private void OnEnable()
		{ 
			// Iterates from the last plugin down. The array must be assigned in the inspector, or
			// this throws.
			for (int i = m_adPluginsSettings.Length - 1; i > -1; --i)
			{
				m_adPluginsSettings[i].OnEnable();
			}	
		}
		
		private void OnDisable()	
		{ 
			for (int i = m_adPluginsSettings.Length - 1; i > -1; --i)
			{
				m_adPluginsSettings[i].OnDisable();
			}
		}
		
		private void Awake() 
		{
			if( Singleton<AdsManager>.s_instance == null ) 
			{ 
				Singleton<AdsManager>.s_instance = this; 
			}
		}
		public void Init()
		{
			for (int i = m_adPluginsSettings.Length - 1; i > -1; --i)
			{
				m_adPluginsSettings[i].Init();
			}
			
			// -1 means no advertiser is chosen yet. The next availability check picks again.
			m_chosenVideoAdAdvertizer = -1;
		}
		/// <summary>
		/// Look for the best video ad advertizer to use, and stock the index
		/// </summary>
		private int ChooseVideoAdAdvertizer()
		{
			// With a single plugin, index 0 is returned even when that plugin is not flagged for
			// video ads.
			if( m_adPluginsSettings.Length == 1 ) { return 0; }
			
			if( m_useVideoAdvertizersEvenly )
			{
				int 		bestChoice = -1;
				// Starts at the largest int so the first plugin flagged for video always becomes
				// the best choice.
				int		shownVideoAdsCntRef = Int32.MaxValue;
				
				for (int i = m_adPluginsSettings.Length - 1; i > -1; --i)
				{
					if (m_adPluginsSettings[i].UseForVideoAds())
					{
						if (m_adPluginsSettings[i].VideoAdsShownCnt < shownVideoAdsCntRef)
						{ 
							bestChoice = i;
							shownVideoAdsCntRef = m_adPluginsSettings[i].VideoAdsShownCnt;
						}
						//Case where the VideoAdCnt is the same, but this plugin has a higher priority
						else if (bestChoice > -1 && m_adPluginsSettings[i].VideoAdsShownCnt == shownVideoAdsCntRef 
						       && m_adPluginsSettings[i].GetVideoAdPriority() > m_adPluginsSettings[bestChoice].GetVideoAdPriority() )
						{ 
							bestChoice = i;
							shownVideoAdsCntRef = m_adPluginsSettings[i].VideoAdsShownCnt;
						}
					}
				}
				
				// Returns -1 when no plugin is flagged for video ads.
				return bestChoice;
			}
			else //Choose randomly (but the probabilities depend on the plugins number)
			{
				int 	cachedPluginSizeRef = m_adPluginsSettings.Length;
				int	beginningIdx = UnityEngine.Random.Range( 0, cachedPluginSizeRef );
				
				// Scans one full lap of indices, from beginningIdx + length - 1 down to
				// beginningIdx. The unwrapped i is returned, so it can exceed the array length.
				// Callers reduce it with % (IsVideoAdAvailable does).
				for( int i = cachedPluginSizeRef - 1 + beginningIdx ; i > - 1 + beginningIdx ; --i )
				{
					if( m_adPluginsSettings[ i % cachedPluginSizeRef ].UseForVideoAds() ) { return i; }
				}
				
				return -1;
			}
		}
		
		/// <summary>
		/// True if displayed sucessfully
		/// </summary>
		public bool TryDisplayVideoAd( OnVideoEndDelegate onVideoEndDelegate )
		{
			if( IsVideoAdAvailable() )
			{
				// The chosen index is reset after showing, so the next request picks again and the
				// even spread takes the new shown counts into account.
				m_adPluginsSettings[ m_chosenVideoAdAdvertizer ].TryShowVideoAd( onVideoEndDelegate );
				m_chosenVideoAdAdvertizer = -1;
				
				return true;
			}

			return false;
		}

		/// <summary>
		/// Banners are not shown. This always returns false.
		/// </summary>
		public bool TryDisplayBannerAd( int adIdx = 0 )
		{
			return false;
		}

		public bool IsVideoAdAvailable( bool fetchVideo = false )
		{
			if( m_chosenVideoAdAdvertizer < 0  ) 
			{
				m_chosenVideoAdAdvertizer = ChooseVideoAdAdvertizer();
			}

			if( m_chosenVideoAdAdvertizer < 0 ) {return false; }
				
			int	pluginTotal = m_adPluginsSettings.Length;
			
			// Starting from the chosen plugin, walks every plugin once with wraparound until one
			// has a ready video. For example, with 3 plugins and chosen index 2, it checks 2, 0,
			// 1.
			for( int i = m_chosenVideoAdAdvertizer; i < pluginTotal + m_chosenVideoAdAdvertizer ; ++i )
			{
				if( m_adPluginsSettings[ i % pluginTotal ].IsVideoAdReady() )
				{
					//If we ask a video, we fetch the next one since we use it right away
					if( fetchVideo ) 
					{ 
						m_adPluginsSettings[ i % pluginTotal ].FetchVideoAd();
					}

					// Remembers the plugin that is actually ready, which can differ from the one
					// originally chosen.
					m_chosenVideoAdAdvertizer = i % pluginTotal;
					return true;
				}
			}

			return false;
		}
		#endregion functions
	}
	
	/// <summary>
	/// Class that holds all the configurations needed for "Non-mediation plugins" of Heyzap
	/// with Heyzap we can only use one ad id per plugin
	/// </summary>
	[Serializable]
	public class StaticAdsConfigurations
	{
		public enum HorizontalAlignment { CENTER = 0, LEFT, RIGHT, STRETCH };
		public enum VerticalAlignment { CENTER = 0, BOTTOM, TOP, STRETCH };

		public string 									m_adId;
		public string 									m_applicationId;
		public HorizontalAlignment 						m_horizontalAlignment;
		public VerticalAlignment 						m_verticalAlignment;
	}
#endregion classes
}
