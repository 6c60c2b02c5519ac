using UnityEngine;
 
/// <summary>
/// Shows frame rate as GUIText, averaged over a set interval.
/// </summary>
public class FPSDebugScript : MonoBehaviour
{
	// How often the estimate is updated (seconds).
	public float m_fUpdateInterval = 0.5f;
	
	// Accumulated time since last update.
	private float m_fAccum = 0f;
	// Accumulated frames since last update.
	private int m_iFrames = 0;
	// Time left in current update interval.
	private float m_fTimeleft;

	// Use this for initialization
	public void Start ()
	{
		// Assume component is on a GUIText object.
		if( !GetComponent<GUIText>() )
		{
			Debug.Log( "UtilityFramesPerSecond needs a GUIText component!" );
			enabled = false;
 
			return;
		}
 
		m_fTimeleft = m_fUpdateInterval;  
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// Unscaled time keeps the readout running while timeScale is 0, for example during ads.
		m_fTimeleft -= Time.unscaledDeltaTime;
		m_fAccum += Time.unscaledDeltaTime;
		++m_iFrames;

		// Interval ended - update GUI text and start new interval.
		if( m_fTimeleft <= 0.0)
		{
			// Display two fractional digits (f2 format).
			float fFPS = m_iFrames / m_fAccum;
			
			GetComponent<GUIText>().text = System.String.Format("{0:F2} FPS", fFPS);
			
			// Colors: red below 10 FPS, yellow below 30, green otherwise.
			if( fFPS < 10 )
			{
				GetComponent<GUIText>().material.color = Color.red;
			}
			else if( fFPS < 30 )
			{
				GetComponent<GUIText>().material.color = Color.yellow;
			}
			else
			{
				GetComponent<GUIText>().material.color = Color.green;
			}
			m_fTimeleft = m_fUpdateInterval;
			m_fAccum = 0.0f;
			m_iFrames = 0;
		}
	}
}
