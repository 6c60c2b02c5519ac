using UnityEngine;

/// <summary>
/// AR landscape gameplay info.
/// </summary>
public abstract class ARILandscapeGameplayInfo : MonoBehaviour 
{
    public int m_cavePaintID = 0;   // Info about visual cave used when our character is located at the center of the cave
    public int m_viewID = 0;        // Info about visual to be used (could point on different spaceship for example)

    public enum MoveType
    {
        RUN,
        SLIDE
    }
    
    public ARInGameManager.GameplayTypes m_gameplayType;
	
	public float m_slowDownCoef;
	public float m_slowDownDuration;
    public MoveType m_moveType;
	
    [Header("Jumpers")]
	public bool m_isStartingJumperInvisible = false;
	public bool m_isEndingJumperInvisible = false;

    // Used when going back to floor
    public bool m_displayGameplayChangePanelWithCameraDetection = true;

    public float m_scoreMultiplier = 1f;

    [Header("Characters")]
    public float m_charactersSpeedCoef = 1f;
    public float m_maxSpeed = -1f;
    public float m_deathDistanceToCamera = 90f;
	public bool m_useRaycastToComputeJumperJump = true;


    /// <summary>
    /// Overrides must call base so the gameplay change panel still gets loaded.
    /// </summary>
    public virtual void PreloadResources()
    {
        LoadGameplayChangePanelAsync();
    }

    void LoadGameplayChangePanelAsync()
    {
        ARResourcesManager resourcesMgr = Singleton<REResourcesManager>.Instance as ARResourcesManager;

        // The panel index is one below the enum value, so the enum's first value maps to -1 here.
        resourcesMgr.m_gameplayChangePanelFactoryCenter.LoadGameplayPanelChangeContentAsync((int)m_gameplayType - 1);
    }

    /// <summary>
    /// By default obstacle animators run at normal speed whatever the characters' speed; the
    /// samourai variant overrides this.
    /// </summary>
    public virtual float GetObstaclesAnimatorSpeed(float charactersSpeed)
    {
        return 1f;
    }
}
