/*
 * Builds a panel with one toggle part per landscape from the level config, creating the parts on
 * the first ToggleDisplay, which then shows or hides the panel at index 0. ClearAllLandscapes and
 * AddAllLandscapes set the unlocked flag and toggle of each part together. Both read m_choiceParts
 * without a null check, so they need the parts to be built first.
 */
using UnityCustom;
using UnityEngine;
using UnityEngine.UI;

public class RELandscapeTestChoiceCanvas : REPanel 
{
    /**** Public Members ****/
    public GameObject m_partPrefab;

    /****  Private Members ****/
    [SerializeField]
    private Transform m_panelTransform;

    private RELandscapeTestChoicePart[] m_choiceParts;
    /// <summary>
    /// Set after the first ToggleDisplay so that InitParts is called only once from there;
    /// InitParts also guards itself by checking m_choiceParts for null.
    /// </summary>
    private bool m_wasInit = false;

    void OnDestroy()
    {
        OnDestroyCommon();
        m_partPrefab = null;
        if (m_choiceParts != null)
        {
            System.Array.Clear(m_choiceParts, 0, m_choiceParts.Length);
            m_choiceParts = null;
        }

        m_panelTransform = null;
    }

    void Awake()
    {
        // Starts inactive, so the panel stays hidden until it is first toggled.
        gameObject.SetActive(false);
    }

    public void InitParts()
    {
        if (m_choiceParts == null)
        {
            RELevelConfig levelConfig = Singleton<RELevelConfig>.Instance;

            int landscapesCnt = levelConfig.GetLandscapeCnt();
            // With zero landscapes the array is empty and no parts are made, but it is no longer
            // null, so a later InitParts call does not rebuild it.
            m_choiceParts = new RELandscapeTestChoicePart[landscapesCnt];
            for (int iLand = 0; iLand < landscapesCnt; ++iLand)
            {
                GameObject partObject = Instantiate<GameObject>(m_partPrefab);
                RELandscapeTestChoicePart part = partObject.GetComponent<RELandscapeTestChoicePart>();
                part.Init(levelConfig.GetLansdcapeByIdx(iLand), m_panelTransform);
                m_choiceParts[iLand] = part;
            }
            // Forces the canvas layout of the newly parented parts to be computed now rather than
            // at the end of the frame.
            Canvas.ForceUpdateCanvases();
        }
    }

    public void ToggleDisplay()
    {
        if (m_wasInit == false)
        {
            InitParts();
            m_wasInit = true;
        }

        if (IsDisplayed == false)
        {
            Display(0);
        }
        else
		{
			Hide(0);
		}
	}

    public void ClearAllLandscapes()
    {
        for (int iPart = m_choiceParts.Length - 1; iPart > -1; --iPart)
        {
            m_choiceParts[iPart].SetValue(false);
        }

    }

    public void AddAllLandscapes()
    {
        for (int iPart = m_choiceParts.Length - 1; iPart > -1; --iPart)
        {
            m_choiceParts[iPart].SetValue(true);
        }
    }
}
