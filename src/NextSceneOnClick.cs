using UnityEngine;

public class NextSceneOnClick : MonoBehaviour 
{
    bool m_isLoading = false;
    
    // Update is called once per frame
    void Update () 
    {
	    if (!m_isLoading)
        {
	        // Any touch or a left click loads the scene at the next build index, once, if there is one.
	        if ((Input.touchCount > 0 || Input.GetMouseButtonDown(0)) && Application.loadedLevel + 1 < Application.levelCount) 
            { 
                Application.LoadLevel ( Application.loadedLevel + 1 );
                m_isLoading = true;
	        }
	    }
	}
}
