using UnityEngine;
using UnityEngine.Events;

namespace UnityCustom
{
#region classes
	public class AnimationEventListener : MonoBehaviour 
	{
		#region members
		[SerializeField]
		private UnityEvent[]		m_animationsEventsCallback;
		#endregion members
		#region functions
		/// <summary>
		/// Must give as integer as parameter in AnimationEvent, else won't work, see function name
		/// </summary>
		public void OnAnimationEvent( int eventId )
		{
			// Empty slots are skipped, so gaps in the array are allowed.
			if( m_animationsEventsCallback[ eventId ] != null )
			{
				m_animationsEventsCallback[ eventId ].Invoke();
			}
		}
		
		private void OnDestroy()
		{
			if( m_animationsEventsCallback != null ) 
			{ 
				System.Array.Clear( m_animationsEventsCallback, 0, m_animationsEventsCallback.Length );
				m_animationsEventsCallback = null; 
			}
		}
		#endregion functions
	}
#endregion classes
}
