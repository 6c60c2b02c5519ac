/*
 * Turns gameplay events of the AR character into Animator parameter changes. Each enum value is an
 * index into the matching hash array (m_intsHashes, m_triggersHashes or m_boolsHashes). Jump and
 * double jump each reset the other's trigger, so a trigger left over from the previous jump does
 * not fire.
 */
using System;
using UnityEngine;

/// <summary>
/// This class manages the AR player's animations.
/// </summary>
public class ARPlayableCharacterAnimations : RECharacterAnimations
{
    public enum AnimationInts
    {
        JUMP_ANIM_ID = 0,
        MOVE_TYPE_ID = 1
    }

    public enum AnimationTriggers
    {
        EAT = 0,
        DOUBLE_JUMP = 1,
        NEW_JUMP = 2,
    }

    public enum AnimationsBools
    {
        IS_JUMPING = 0,
        IS_IMPRISONED = 1,

        IS_SAMOURAI_IDLE = 2,

    }


    public override void Init()
    {
        base.Init();
        // After base initialization, the samurai idle flag starts cleared.
        OnSamouraiIdleEnd();
    }

    public void StartEatAnimation()
    {
        m_animator.SetTrigger(m_triggersHashes[(int)AnimationTriggers.EAT]);
    }

    public void OnDoubleJumpBegin()
    {
        // Clearing NEW_JUMP keeps a pending single-jump trigger from firing in place of the double
        // jump.
        m_animator.ResetTrigger(m_triggersHashes[(int)AnimationTriggers.NEW_JUMP]);
        m_animator.SetTrigger(m_triggersHashes[(int)AnimationTriggers.DOUBLE_JUMP]);
    }

    public void OnJumpBegin()
    {
        m_animator.ResetTrigger(m_triggersHashes[(int)AnimationTriggers.DOUBLE_JUMP]);
        m_animator.SetTrigger(m_triggersHashes[(int)AnimationTriggers.NEW_JUMP]);
        // The integer Range(0, 2) yields 0 or 1, which picks one of two jump variants.
        m_animator.SetInteger(m_intsHashes[(int)AnimationInts.JUMP_ANIM_ID], UnityEngine.Random.Range(0, 2));
        m_animator.SetBool(m_boolsHashes[(int)AnimationsBools.IS_JUMPING], true);
    }

    /// <summary>
    /// Sets the same jump variant and jumping flag as OnJumpBegin, but fires no jump trigger.
    /// </summary>
    public void OnTsunamiBegin()
    {
        m_animator.SetInteger(m_intsHashes[(int)AnimationInts.JUMP_ANIM_ID], UnityEngine.Random.Range(0, 2));
        m_animator.SetBool(m_boolsHashes[(int)AnimationsBools.IS_JUMPING], true);
    }

    public void OnJumpEnd()
    {
        m_animator.SetBool(m_boolsHashes[(int)AnimationsBools.IS_JUMPING], false);
    }

    public void OnDoubleJumpEnd()
    {
        // NEW_JUMP fires again when a double jump ends.
        m_animator.SetTrigger(m_triggersHashes[(int)AnimationTriggers.NEW_JUMP]);
    }

    public void OnMoveTypeChanged(int moveType)
    {
        m_animator.SetInteger(m_intsHashes[(int)AnimationInts.MOVE_TYPE_ID], moveType);
    }

    public void SetIsImprisoned(bool isImprisoned)
    {
        m_animator.SetBool(m_boolsHashes[(int)AnimationsBools.IS_IMPRISONED], isImprisoned);
    }

    public void OnSamouraiBegin()
    {
        // A samurai start only clears the jumping flag.
        OnJumpEnd();
    }

    public void OnSamouraiIdleBegin()
    {
        m_animator.SetBool(m_boolsHashes[(int)AnimationsBools.IS_SAMOURAI_IDLE], true);
    }

    public void OnSamouraiIdleEnd()
    {
        m_animator.SetBool(m_boolsHashes[(int)AnimationsBools.IS_SAMOURAI_IDLE], false);
    }
}
