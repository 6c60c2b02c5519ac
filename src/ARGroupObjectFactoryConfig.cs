/*
 * Holds the per-config data that ARGroupObjectFactory applies to a group object instance:
 * per-renderer display flags, gameplay values, UI placement, FX, collider dimensions and sound
 * IDs. OnDestroy runs the base DestroyCommon and then drops the array and FX references.
 */
using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;

public class ARGroupObjectFactoryConfig : BaseFactoryConfig
{
    [UnityEngine.Header("General")]
    public int m_groupObjectType;//Here we store the location type of the object (if it is hidden, triggered or just normal)
    public int m_requiredCharacters;
    /// <summary>
    /// Both display arrays are indexed by renderer position, so they need one entry per renderer of
    /// the prefab.
    /// </summary>
    public bool[] m_displayMeshesAtStart;
    public bool[] m_displayMeshesWhenTriggered;
    public ARGroupTriggerableObject.GroupObjectCategory m_groupCategory;
    public float m_renderersScale = 1;
    public bool m_playAnimations = true;

    [UnityEngine.Header("UI")]
    public UnscaledTransformInfo[] m_uiCanvasPlacement;

    [UnityEngine.Header("FX")]
    public ObjectConfig m_triggerFxConfig;

    /// <summary>
    /// Needs four entries: the trigger uses the first two and the collider the last two.
    /// </summary>
    [UnityEngine.Header("Physics")]
    public UnityEngine.Vector2[] m_collidersOffsetAndSize;

    /// <summary>
    /// An ID below zero means no sound; the triggered ID is mapped through the ambient sounds
    /// manager before it is loaded.
    /// </summary>
    [UnityEngine.Header("Sound")]
    public int m_idleSoundID;
    public int m_triggeredSoundID;

    public ObjectConfig[] m_idleFxConfigs;

    //---------------------------------

    private void OnDestroy()
    {
        DestroyCommon();

        if (m_uiCanvasPlacement != null)
        {
            System.Array.Clear(m_uiCanvasPlacement, 0, m_uiCanvasPlacement.Length);
            m_uiCanvasPlacement = null;
        }

        m_triggerFxConfig = null;
        if (m_idleFxConfigs != null)
        {
            System.Array.Clear(m_idleFxConfigs, 0, m_idleFxConfigs.Length);
            m_idleFxConfigs = null;
        }

        if(m_collidersOffsetAndSize != null)
        {
            m_collidersOffsetAndSize = null;
        }
    }
}
