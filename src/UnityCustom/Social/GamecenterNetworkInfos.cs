/*
 * Overrides every SocialNetworkInfos member for Game Center with an empty body, so each call does
 * nothing and no callback passed to Login or SendScore is ever invoked.
 */
using System;
using UnityEngine;
using UnityCustom.Social;

namespace UnityCustom.Social
{
	[System.Serializable]
	public class GamecenterNetworkInfos : SocialNetworkInfos
	{
		public override void Init()
		{
		}
		
		public override void Login(Action<bool> onLoginCompleted)
		{
		}
		
		public override void Logout()
		{
		}

		protected override void TryLaunchPendingTask()
		{
		}
		
		public override void SendScore(long score, int leaderboardIdx, Action<bool> onScoreSent)
		{
		}
	}
}
