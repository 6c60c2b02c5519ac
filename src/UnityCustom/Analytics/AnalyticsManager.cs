/*
 * Scene singleton that forwards screen views and events to a GoogleAnalyticsV3 component set in
 * the inspector. Both calls do nothing while that reference is null, including after OnDestroy
 * clears it.
 */
using UnityEngine;

namespace UnityCustom.Analytics
{
#region classes
	public class AnalyticsManager : Singleton< AnalyticsManager >
	{	
		#region members
		[SerializeField]
		private GoogleAnalyticsV3					m_googleAnalytics;
		#endregion members
		
		#region functions
		private void OnDestroy()
		{ 
			m_googleAnalytics = null; 
		}
		
		public void SendScreen( string title )
		{
			if( m_googleAnalytics != null ) 
			{
				m_googleAnalytics.LogScreen( title );
			}
		}
		
		public void SendEvent( string eventCategory, string eventAction, string eventLabel, long value )
		{
			if( m_googleAnalytics != null )
			{
				m_googleAnalytics.LogEvent( eventCategory, eventAction, eventLabel, value );
			}
		}
		#endregion functions
	}
#endregion classes
}
