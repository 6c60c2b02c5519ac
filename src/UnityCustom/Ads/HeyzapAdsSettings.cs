using UnityEngine;
using System;
using UnityCustom.Sounds;

namespace UnityCustom.Ads
{
#region classes
	/// <summary>
	/// Class to acces Heyzap SDK plugin features
	/// </summary>
	public class HeyzapAdsSettings : AdsPluginSettings
	{
		#region members
		[Header("General")]
		[SerializeField]
		private string						m_publisherId;
		
		[SerializeField]
		private bool 						m_fetchAtStart = true;
		
		[NonSerialized]
		private bool						m_wasMusicMuted;
		[NonSerialized]
		private bool						m_wasSoundFxMuted;
		
		[NonSerialized]
		private float						m_formerTimeScale;
		
		/// <summary>
		/// Set to true if the last video was completed
		/// Used to wait the ad to disappear before player resumes
		/// </summary>
		[NonSerialized]
		private bool						m_lastVideoWasSuccess;
		[NonSerialized]
		private bool						m_lastVideoWasHidden;
		#endregion members
		
		#region functions
		public override void OnEnable()
		{
		}
		
		public override void OnDisable()
		{
		}
		
		/// <summary>
		/// Handles every Heyzap incentivized ad state. The game's end-of-video delegate is called
		/// once per result.
		/// </summary>
		private void AdDisplayListenerCallback(string adState, string adTag)
		{
			if (adState.Equals("show")) {
				// Called when the ad has been shown.
				// Your ad content should appear on the screen.
				// (Pause your game, etc)

				UnityCustom.Sounds.SoundMixingManager soundMixer = SoundMixingManager.Instance;
				// Mute and pause are applied only when a sound mixer exists. Without one,
				// timeScale is left untouched.
				if( soundMixer != null )
				{	
					// Saves the prior mute states so that hiding the ad does not unmute sounds the
					// player had muted.
					m_wasSoundFxMuted = soundMixer.IsSoundFxMute;
					if( ! m_wasSoundFxMuted ) { soundMixer.OnSoundFxMute( true ); }	
					
					m_wasMusicMuted = soundMixer.IsMusicMute;
					if( ! m_wasMusicMuted ) { soundMixer.OnMusicMute( true ); }
					
					m_formerTimeScale = Time.timeScale;
					// Freezes game time while the ad covers the screen. The previous scale is kept
					// for the hide event.
					if( m_formerTimeScale != 0.0f ) { Time.timeScale = 0.0f; }
				}
			}
			if (adState.Equals("hide")) {
				// Called when the ad has been hidden.
				// The ad content is no longer on the screen.
				// (Un-pause your game)
				
				SoundMixingManager soundMixer = SoundMixingManager.Instance;
				if( soundMixer != null )
				{	
					if( ! m_wasSoundFxMuted ) { soundMixer.OnSoundFxMute( false ); }
					if( ! m_wasMusicMuted ) { soundMixer.OnMusicMute( false ); }
				}
				
				// Restores time only if it was running before the ad. A game already paused stays
				// paused.
				if( m_formerTimeScale != 0.0f ) { Time.timeScale = m_formerTimeScale; }
				
				// The completion event and the hide event can arrive in either order. FINISHED is
				// reported only once both have arrived, and whichever comes second calls the
				// delegate.
				if( m_lastVideoFinishedDelegate != null )
				{
					//We give AFTER the hide event
					if( m_lastVideoWasSuccess == true )
					{
						m_lastVideoFinishedDelegate( AdShowResult.FINISHED );
						m_lastVideoFinishedDelegate = null;
					}
					else 
					{
						//If not, we need to wait for the next result (to make sure we call the event)
						m_lastVideoWasHidden = true;
					}
				}
			}
			if (adState.Equals("click")) {
			}
			if (adState.Equals("failed")) 
			{
				// Failures are reported immediately, without waiting for hide.
				if( m_lastVideoFinishedDelegate != null ) { m_lastVideoFinishedDelegate( AdShowResult.FAILED ); m_lastVideoFinishedDelegate = null; }
			}
			if (adState.Equals("available")) {
			}
			if (adState.Equals("fetch_failed")) {
				if( m_lastVideoFinishedDelegate != null ) { m_lastVideoFinishedDelegate( AdShowResult.FAILED ); m_lastVideoFinishedDelegate = null; }
			} 
			if (adState.Equals("incentivized_result_complete") && m_lastVideoFinishedDelegate != null)
			{
				//Because sometimes we get the event before the hide event 
				if( m_lastVideoWasHidden == true )
				{
					m_lastVideoFinishedDelegate( AdShowResult.FINISHED );
					m_lastVideoFinishedDelegate = null;
				}
				else 
				{
					//If not, we need to wait for the next result (to make sure we call the event)
					m_lastVideoWasSuccess = true;
				}
			}
			if (adState.Equals("incentivized_result_incomplete"))
			{
				if( m_lastVideoFinishedDelegate != null ) { m_lastVideoFinishedDelegate( AdShowResult.SKIPPED ); m_lastVideoFinishedDelegate = null; }
			}
		}
		
		//If not supported, if can't continue to call TryShowVideoAd 
		public override void	Init()
		{
			// A disabled plugin stays unsupported and is never started.
			if( ! UsePlugin() ) { return;}
			
			base.Init();
			
			m_isSupported = true;
			// The display listener is registered after start. Both use the "default" tag, and the
			// zone index is ignored.
			HeyzapAds.start( m_publisherId, HeyzapAds.FLAG_NO_OPTIONS );
			
			HZIncentivizedAd.setDisplayListener(AdDisplayListenerCallback);
			
			if( m_fetchAtStart )
			{
				// Preloads a video so one can be ready at the first request.
				FetchVideoAd();
			}
		}
	
		public override bool IsVideoAdReady( int adZoneIdx  = 0 )
		{
			return HZIncentivizedAd.isAvailable( "default" );
		}

		public override void FetchVideoAd()
		{
			HZIncentivizedAd.fetch( "default" );
		}
		
		public override bool TryShowVideoAd( OnVideoEndDelegate videoEndDelegate, int adZoneIdx = 0 )
		{
			if( HZIncentivizedAd.isAvailable( "default" ) )
			{
				// Clears the ordering flags from the previous video before this one shows.
				m_lastVideoWasSuccess = false;
				m_lastVideoWasHidden = false;
				m_lastVideoFinishedDelegate = videoEndDelegate;
						
				HZIncentivizedAd.show("default");
				OnVideoAdShown();
				
				return true;
			} 
			
			return false;
		}
		#endregion functions
	}
#endregion classes
}
