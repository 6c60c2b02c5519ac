/*
 * Ground block whose animation starts when its child trigger is hit. Activate runs the base
 * activation, re-arms the trigger and resets the legacy animation to m_animStateName. ResetObject
 * stops the animation and disables the trigger. OnChildTriggerEnter2D plays the animation,
 * disables the trigger and plays a move sound when m_moveSoundID is not negative.
 */
using UnityEngine;

public class REMovingGroundBlock : REGroundBlock
{
    // ---------------------------------------------
    // DATA MEMBERS
    // ---------------------------------------------
    [Header("Moving block")]
    public Animation m_animation;
    [SerializeField]
    private REMovingBlockTrigger2D m_trigger;

    public string m_animStateName;

    [SerializeField]
    private int m_moveSoundID = -1;
    #region GAME_BEHAVIOURS
    void OnDestroy()
    {
        OnDestroyCommon();
        m_trigger = null;
        m_animation = null;
    }
    #endregion // GAME_BEHAVIOURS

    #region  MODEL
    public override void Activate(Vector3 worldPosition, float width, RELevelBlockInfo levelBlockInfo)
    {
        // Base activation runs first, so the GameObject is active before the trigger and animation
        // are set up.
        base.Activate(worldPosition, width, levelBlockInfo);

        m_trigger.Init();

        m_animation.enabled = true;
        AnimationUtils.ResetLegacyAnimation(m_animation, m_animStateName);
    }

    public override void ResetObject()
    {
        base.ResetObject();

        m_animation.Stop();
        m_animation.enabled = false;

        m_trigger.Disable();
    }

    public void OnChildTriggerEnter2D()
    {
        // Speed is forced to 1, so the state plays forward at its normal rate.
        m_animation[m_animStateName].normalizedSpeed = 1.0f;
        m_animation.Play();

        m_trigger.Disable();

        if (m_moveSoundID > -1)
        {
            REAmbiantSoundsManager.Instance.PlayGroundBlockSound(m_moveSoundID);
        }
    }
    #endregion // MODEL
}
