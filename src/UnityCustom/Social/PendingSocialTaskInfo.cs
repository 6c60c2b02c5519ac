namespace UnityCustom.Social
{
	/// <summary>
	/// A task a social network runs once it is ready: its type and the data it needs.
	/// </summary>
	public class PendingSocialTaskInfo
	{
		public int m_taskType;
		public object m_data;

		public PendingSocialTaskInfo(int taskType, object data)
		{
			m_taskType = taskType;
			m_data = data;
		}
	}
}
