using UnityEngine;
using UnityEngine.UI;
using System.Text;

namespace UnityCustom
{
#region classes
	/// <summary>
	/// Class to display debug messages on a ui text area
	/// </summary>
	public class DebugLogTextArea : MonoBehaviour
	{ 
		#region members
		/// <summary>
		/// Cached on first access and looked up lazily in the scene.
		/// </summary>
		private static DebugLogTextArea				s_instance;
		[SerializeField]
		private Text								m_debugText;
		[SerializeField]
		private CanvasGroup							m_canvasGroup;
		private	StringBuilder						m_stringBuilder;

		private int 								m_currentLinesCnt;
		[SerializeField]
		private int 								m_maxCharacters = 400;
		[SerializeField]
		private int 								m_maxLines = 3;
		[SerializeField]
		private bool								m_displayAtStart = true;
		#endregion members
		
		#region functions
		private void OnDestroy()
		{
			m_canvasGroup = null;
			m_stringBuilder = null;
			m_debugText = null;
		}
		
		public static DebugLogTextArea Instance
		{
			get
			{
				if( s_instance == null )
				{
					// FindObjectOfType skips inactive objects, so this returns null while the
					// object is inactive.
					s_instance = (DebugLogTextArea) FindObjectOfType( typeof( DebugLogTextArea ) );
				}
				
				return s_instance;
			}
		}

		private void Awake()
		{
			// Stays active, so Instance finds it; m_displayAtStart picks whether it starts shown.
			if( m_displayAtStart ) { Display(); }
			else { Hide(); }
		}

		private void Display()
		{
			m_canvasGroup.alpha = 1f;
		}

		private void Hide()
		{
			m_canvasGroup.alpha = 0f;
		}

		public void ToggleDisplay()
		{
			// Only an exact alpha of 1 counts as shown. Any other value makes the toggle show the
			// area.
			if( m_canvasGroup.alpha == 1f ) { Hide(); }
			else { Display(); }
		}
		#endregion functions
	}
#endregion classes
}
