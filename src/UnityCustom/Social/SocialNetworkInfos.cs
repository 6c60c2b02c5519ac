using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityCustom.Social
{
	/// <summary>
	/// Base of every social network: its platform settings, the user's consent, its leaderboards
	/// and the queue of tasks waiting for init or login, run one at a time from the front.
	/// </summary>
	[System.Serializable]
	public abstract class SocialNetworkInfos
	{
		#region PROTECTED_ATTRIBUTES
		[SerializeField]
		protected PlatformSpecificSettings m_androidSettings;
		[SerializeField]
		protected string[] m_leaderboardsIds;
		[NonSerialized]
		protected bool m_wasInitialized = false;
		[NonSerialized]
		protected Action<bool> m_onLoginCompleted = null;
		/// <summary>
		/// Created on the first task queued.
		/// </summary>
		[NonSerialized]
		protected List<PendingSocialTaskInfo> m_tasksQueue = null;
		#endregion

		#region PRIVATE_ATTRIBUTES
		[NonSerialized]
		private bool m_hasUserAllowedNetwork = false;
		#endregion

		#region SOCIAL_NETWORK_METHODS
		public abstract void Init();
		public abstract void Login(Action<bool> onLoginCompleted);
		public abstract void Logout();
		public abstract void SendScore(long score, int leaderboardIdx, Action<bool> onScoreSent);
		protected abstract void TryLaunchPendingTask();
		#endregion

		#region USE
		/// <summary>
		/// Only the Android settings are read, whatever the running platform.
		/// </summary>
		public bool IsNetworkUsed()
		{
			return m_androidSettings.m_useSocialNetwork;
		}

		public bool IsUsingCloudSave()
		{
			return IsNetworkUsed() && m_androidSettings.m_useCloudSave;
		}

		/// <summary>
		/// Queued tasks can never run on a network that is not used, so they are dropped.
		/// </summary>
		protected void OnNetworkNotUsed()
		{
			if (m_tasksQueue != null)
			{
				m_tasksQueue.Clear();
			}
		}

		public bool HasUserAllowedNetwork()
		{
			return m_hasUserAllowedNetwork;
		}

		public void OnUserNetworkUseChanged(bool isAllowed)
		{
			m_hasUserAllowedNetwork = isAllowed;
		}
		#endregion

		#region PENDING_TASKS
		protected void AddTask(PendingSocialTaskInfo task)
		{
			if (m_tasksQueue == null)
			{
				m_tasksQueue = new List<PendingSocialTaskInfo>();
			}
			m_tasksQueue.Add(task);
		}

		/// <summary>
		/// The task runs before every task already queued.
		/// </summary>
		protected void InsertTaskAtStart(PendingSocialTaskInfo task)
		{
			if (m_tasksQueue == null)
			{
				m_tasksQueue = new List<PendingSocialTaskInfo>();
			}
			m_tasksQueue.Insert(0, task);
		}

		/// <summary>
		/// Takes out the task that waited longest, at the front of the queue.
		/// </summary>
		protected PendingSocialTaskInfo DequeueLastTask()
		{
			PendingSocialTaskInfo task = m_tasksQueue[0];
			m_tasksQueue.RemoveAt(0);
			return task;
		}

		/// <summary>
		/// Removes every queued task of that type.
		/// </summary>
		protected void RemoveTask(int taskType)
		{
			for (int i = m_tasksQueue.Count - 1; i > -1; --i)
			{
				if (m_tasksQueue[i].m_taskType == taskType)
				{
					m_tasksQueue.RemoveAt(i);
				}
			}
		}
		#endregion
	}
}
