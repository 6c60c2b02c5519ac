/*
 * Drives the Facebook SDK's FB calls for init, login, logout and feed on behalf of the shared
 * social network base class. Requests made while the SDK is initializing or not yet initialized,
 * and feeds made without a session, are queued as pending tasks with integer type codes.
 * TryLaunchPendingTask takes one task at a time and is called again from the init, login and feed
 * callbacks, which chains them. Login and feed callers are added to multicast delegates that are
 * invoked once with the result and then cleared. Every public entry point first checks
 * IsNetworkUsed and reports false when the network is off.
 */
using Facebook;
using System;
using UnityEngine;
using UnityCustom.Social;

namespace UnityCustom.Social
{
	[System.Serializable]
	public class FacebookInfos : SocialNetworkInfos
	{
		#region PRIVATE_ATTRIBUTES
		/// <summary>
		/// True between FB.Init and OnInitComplete. It stops a second FB.Init and sends new
		/// requests into the queue.
		/// </summary>
		private bool m_isInitializing = false;
		/// <summary>
		/// Accumulates every caller waiting on the current feed, and is also answered with false
		/// when a login started for a feed fails.
		/// </summary>
		private Action<bool> m_onFeedCompleted = null;
		#endregion
		
		#region ENUM
		/// <summary>
		/// Values start at 10, apart from the common operation codes shared through
		/// SocialNetworksManager.
		/// </summary>
		public enum FacebookPendingOperation
		{
			FEED = 10,
			LOGOUT = 11,
		}
		#endregion
		
		#region SOCIAL_NETWORK_METHODS
		/// <summary>
		/// FB.Init starts only when neither an init is running nor an earlier one succeeded.
		/// </summary>
		public override void Init()
		{
			if(IsNetworkUsed() == false)
			{
				OnNetworkNotUsed();
				return;
			}
			
			if(m_isInitializing == false && m_wasInitialized == false)
			{
				m_isInitializing = true;
				FB.Init(OnInitComplete);
			}
		}
		
		private void OnInitComplete()
		{
			// A failed init leaves m_wasInitialized false, so a later Login or Feed queues its
			// task and calls Init again.
			m_wasInitialized = FB.IsInitialized;
			m_isInitializing = false;
			try
			{
				// Any exception from ActivateApp is swallowed so that queued tasks still launch.
				FB.ActivateApp();
			}
			catch {}
			
			TryLaunchPendingTask();
		}

		/// <summary>
		/// LOGIN and FEED continue the chain from their own callbacks. LOGOUT finishes
		/// synchronously, so it recurses to launch the next task. An unknown type code is dropped
		/// and the chain stops.
		/// </summary>
		protected override void TryLaunchPendingTask()
		{
			if(m_tasksQueue == null || m_tasksQueue.Count == 0)
			{
				return;
			}
			
			PendingSocialTaskInfo pendingTask = DequeueLastTask();
			
			switch(pendingTask.m_taskType)
			{
			case (int)SocialNetworksManager.CommonPendingOperation.LOGIN:
				Login(null);
				break;
			case (int)FacebookPendingOperation.FEED:
				Feed(pendingTask.m_data as FacebookFeedInteractionInfos, null);
				break;
			case (int)FacebookPendingOperation.LOGOUT:
				Logout();
				TryLaunchPendingTask();
				break;
			}
		}
		
		/// <summary>
		/// The callback is registered before the state checks, so a queued login still reports to
		/// it once the eventual LoginCallback runs.
		/// </summary>
		public override void Login(Action<bool> onLoginCompleted)
		{
			if(IsNetworkUsed() == false)
			{
				OnNetworkNotUsed();
				if(onLoginCompleted != null)
				{
					onLoginCompleted(false);
				}
				return;
			}
			
			if(onLoginCompleted != null)
			{
				m_onLoginCompleted += onLoginCompleted;
			}

			if(m_isInitializing == true)
			{
				AddTask(new PendingSocialTaskInfo((int)SocialNetworksManager.CommonPendingOperation.LOGIN, null));
				return;
			}
			
			if(m_wasInitialized == true)
			{
				if(FB.IsLoggedIn == false)
				{
					// Passes an empty scope string, and LoginCallback receives the result.
					FB.Login(string.Empty, LoginCallback);
				}
				else
				{
					// Already logged in: success is reported at once and the queue continues
					// without calling the SDK.
					if(m_onLoginCompleted != null)
					{
						m_onLoginCompleted(true);
					}
					m_onLoginCompleted = null;
					TryLaunchPendingTask();
				}
			}
			else
			{
				// The login is queued before Init so that OnInitComplete replays it.
				AddTask(new PendingSocialTaskInfo((int)SocialNetworksManager.CommonPendingOperation.LOGIN, null));
				Init();
			}
		}
		
		/// <summary>
		/// Logout does something only when initialized with an active session, or queues itself
		/// during init. Otherwise it has no effect.
		/// </summary>
		public override void Logout()
		{
			if(IsNetworkUsed() == false)
			{
				OnNetworkNotUsed();
				return;
			}
			
			if(m_isInitializing == true)
			{
				AddTask(new PendingSocialTaskInfo((int)FacebookPendingOperation.LOGOUT, null));
				return;
			}
			
			if(m_wasInitialized == true && FB.IsLoggedIn == true)
			{
				FB.Logout();
				//clear all the pending task
				if(m_tasksQueue != null)
				{
					// Tasks queued before logout are dropped, so they do not run under the next
					// session.
					m_tasksQueue.Clear();
				}
			}
		}

		/// <summary>
		/// Success is judged by FB.IsLoggedIn, not by result.Error, so an error reported alongside
		/// a live session still counts as true.
		/// </summary>
		private void LoginCallback(FBResult result)
		{
			if(FB.IsLoggedIn == false && result.Error != null)
			{
				//error
				if(m_onLoginCompleted != null)
				{
					m_onLoginCompleted(false);
				}
			}
			else if(FB.IsLoggedIn == false)
			{
				//user canceled login
				if(m_onLoginCompleted != null)
				{
					m_onLoginCompleted(false);
				}
			}
			else
			{
                if (m_onLoginCompleted != null)
                {
					m_onLoginCompleted(true);
				}
			}

            // Cleared after the call so that each registered callback fires once per login
            // attempt.
            m_onLoginCompleted = null;
			
			if(FB.IsLoggedIn == true)
			{
				TryLaunchPendingTask();
			}
			else
			{
				// Login failed or was cancelled, so pending tasks that need a session are
				// discarded, and the feeds waiting on them are answered.
				if(m_tasksQueue != null)
				{
					m_tasksQueue.Clear();
				}
				if(m_onFeedCompleted != null)
				{
					m_onFeedCompleted(false);
				}
				m_onFeedCompleted = null;
			}
		}
		#endregion
		
		#region OTHER
		/// <summary>
		/// Without a session, login starts first and the feed is queued behind it. On success
		/// LoginCallback launches the feed; on failure it answers with false.
		/// </summary>
		public void Feed(FacebookFeedInteractionInfos interactionInfos, Action<bool> onFeedCompleted)
		{
			if(IsNetworkUsed() == false)
			{
				OnNetworkNotUsed();
				if(onFeedCompleted != null)
				{
					onFeedCompleted(false);
				}
				return;
			}
			
			if(onFeedCompleted != null)
			{
				m_onFeedCompleted += onFeedCompleted;
			}
			
			if(m_isInitializing == true)
			{
				AddTask(new PendingSocialTaskInfo((int)FacebookPendingOperation.FEED, interactionInfos));
				return;
			}
			
			if(m_wasInitialized == true)
			{
				if(FB.IsLoggedIn == false)
				{
					Login(null);
					AddTask(new PendingSocialTaskInfo((int)FacebookPendingOperation.FEED, interactionInfos));
				}
				else
				{
					// Every post field comes from interactionInfos, and FeedCallback handles the
					// response.
					FB.Feed(interactionInfos.toId, interactionInfos.androidLink, interactionInfos.LinkName, interactionInfos.LinkCaption,
							interactionInfos.LinkDescription, interactionInfos.picture, interactionInfos.mediaSource,
                            interactionInfos.actionName, interactionInfos.actionLink, interactionInfos.reference, interactionInfos.GetProperties(), FeedCallback);
				}
			}
			else
			{
				AddTask(new PendingSocialTaskInfo((int)FacebookPendingOperation.FEED, interactionInfos));
				Init();
			}
		}
		
		/// <summary>
		/// A post counts as made only when there is no error and the response text contains
		/// "post_id" or "\"posted\":true". Anything else reports false. The callback is then
		/// cleared and the next task is launched.
		/// </summary>
		private void FeedCallback(FBResult response)
		{
			if(response.Error != null)
			{
				if(m_onFeedCompleted != null)
				{
					m_onFeedCompleted(false);
				}
			}
			else if(response.Text.Contains("post_id") || response.Text.Contains("\"posted\":true"))
			{
                if (m_onFeedCompleted != null)
                {
					m_onFeedCompleted(true);
				}
			}
			else
			{
                if (m_onFeedCompleted != null)
                {
					m_onFeedCompleted(false);
				}
			}

            m_onFeedCompleted = null;
			TryLaunchPendingTask();
		}
		#endregion

		#region NOT_USED_BY_FACEBOOK
		/// <summary>
		/// Left empty, so Facebook sends no score and never calls onScoreSent.
		/// </summary>
		public override void SendScore(long score, int leaderboardIdx, Action<bool> onScoreSent)
		{
		}
		#endregion
	}
}
