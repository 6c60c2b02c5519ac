/*
 * Keeps a fixed ring buffer of jump records that are reused in turn, so recording a jump never
 * allocates. AddJump advances m_lastJumpID, wrapping at the buffer size, and fills the next slot.
 * Each record calls back into the manager when StartJump runs, which tracks the most recent
 * started jump; the gap between the two indices gives the jumps still pending. Jumps are closed by
 * measuring their elapsed time, either for one slot or for every open slot that shares a touch
 * input index.
 */
using UnityEngine;

public class REJumpInfo
{
    public int jumpID;

    /// <summary>
    /// -1 marks an unmeasured duration; IsLastJumpTotalTimeComputed tests for a value of at least
    /// 0.
    /// </summary>
    public float jumpTotalTime = -1f;

    public RESimpleTouchDetector.TouchInfo touchInfo;
    public Vector3 jumpStartPosition;
    public float jumpStartTime = -1f;
    public int consecutiveJumpNumber;
    public bool hasEnded;
    public REIPlayableCharacter jumper;

    /// <summary>
    /// Set by the manager to its OnJumpStarted, so a record can report its own start without a
    /// reference to the manager.
    /// </summary>
    public OnJumpStartedDelegate m_onJumpStarted;

    public REJumpInfo(int jumpID, OnJumpStartedDelegate onJumpStartedDelegate)
    {
        this.jumpID = jumpID;
        m_onJumpStarted = onJumpStartedDelegate;
    }

    public void Reset()
    {
        jumpTotalTime = -1f;
        touchInfo = null;
        jumpStartTime = -1f;
        consecutiveJumpNumber = 0;
        hasEnded = false;
        jumper = null;
    }

    public void Init(Vector3 jumpStartPosition, RESimpleTouchDetector.TouchInfo touchInfo, float jumpStartTime, int jumpNumber, REIPlayableCharacter jumper)
    {
        jumpTotalTime = -1f;
        this.jumpStartPosition = jumpStartPosition;
        this.touchInfo = touchInfo;
        this.jumpStartTime = jumpStartTime;
        this.consecutiveJumpNumber = jumpNumber;
        hasEnded = false;
        this.jumper = jumper;
    }

    public void StartJump()
    {
        if (m_onJumpStarted != null)
        {
            m_onJumpStarted(this);
        }
    }
}
public class REGroupJumpManager
{
    int m_jumpsCount;

    [System.NonSerialized]
    public int m_lastJumpID = -1;

    public REJumpInfo[] m_jumps;

    int m_lastStartedJumpID;

    public REGroupJumpManager(int maxStoredJumps)
    {
        m_jumpsCount = maxStoredJumps;

        m_jumps = new REJumpInfo[m_jumpsCount];

        for (int i = 0; i < m_jumpsCount; ++i)
        {
            // Each slot's jumpID equals its array index, so IDs returned by the record can be used
            // directly to index m_jumps.
            m_jumps[i] = new REJumpInfo(i, OnJumpStarted);
        }
    }

    public void Init()
    {
        for (int i = 0; i < m_jumps.Length; ++i)
        {
            m_jumps[i].Reset();
        }

        m_lastJumpID = -1;
        m_lastStartedJumpID = -1;
    }

    /// <summary>
    /// Wraps at the buffer end: with 4 slots, lastJumpId 3 checks slot 0. The slot is returned only
    /// if it has started and its start time is later than the given jump's, so a stale record from
    /// the previous lap is not returned.
    /// </summary>
    public REJumpInfo GetNextJump( int lastJumpId )
    {
        //protect from -1
        if (lastJumpId < 0)
        {
            return null;
        }

        int nextJumpID = (lastJumpId + 1) % m_jumpsCount;

        if (m_jumps[nextJumpID].jumpStartTime > 0f && m_jumps[lastJumpId].jumpStartTime < m_jumps[nextJumpID].jumpStartTime)
        {
            return m_jumps[nextJumpID];
        }

        return null;
    }

    public int GetDifferenceToNextID(int jumpID)
    {
        if (jumpID < 0)
        {
            return 0;
        }

        // Wraps negative gaps: with 4 slots, m_lastJumpID 1 and jumpID 3 gives 1 + 1 - 3 = -1,
        // then 3.
        var difference = m_lastJumpID + 1 - jumpID;

        if (difference < 0)
        {
            difference += m_jumpsCount;
        }

        return difference;
    }

    public int GetDifferenceToTouchIdx(int touchIdx, int lastJumpID, int maxTouchIdxCnt)
    {
        if (lastJumpID < 0 || m_jumps[lastJumpID].touchInfo == null)
        {
            return 0;
        }

        // Touch indices wrap at maxTouchIdxCnt the same way: touchIdx 1 against a stored 6 with a
        // count of 8 gives -5 + 8 = 3.
        var difference = touchIdx - m_jumps[lastJumpID].touchInfo.inputIdx;

        if (difference < 0)
        {
            difference += maxTouchIdxCnt;
        }

        return difference;
    }

    public void AddJump(Vector3 jumpStartPosition, RESimpleTouchDetector.TouchInfo touchInfo, bool isDoubleJump, REIPlayableCharacter jumper)
    {
        //last head jump ID is needed for both jump logic and pass-through-closed-platform logic
        m_lastJumpID = (m_lastJumpID + 1) % m_jumpsCount;

        // The consecutive number is 1 for a double jump and 0 otherwise; the start time is the
        // current frame time.
        m_jumps[m_lastJumpID].Init(jumpStartPosition, touchInfo, Time.time, isDoubleJump ? 1 : 0, jumper);
    }

    public REJumpInfo GetLastJump()
    {
        if (m_lastJumpID < 0)
        {
            return null;
        }

        return m_jumps[m_lastJumpID];
    }

    void OnJumpStarted(REJumpInfo jumpInfo)
    {
        // A start report from a jump older than the current latest started jump is ignored, so the
        // marker never moves backwards in time.
        if(m_lastStartedJumpID > -1 && m_jumps[m_lastStartedJumpID].jumpStartTime > jumpInfo.jumpStartTime)
            return;

        m_lastStartedJumpID = jumpInfo.jumpID;
    }

    public int GetPendingJumps()
    {
        // With 4 slots, last added 1 and last started 3: 1 - 3 = -2, then 2 pending.
        int pendingJumps = m_lastJumpID - m_lastStartedJumpID;

        if(pendingJumps < 0)
            pendingJumps += m_jumpsCount;

        return pendingJumps;
    }

    public void ComputeLastJumpTotalTime(int lastJumpID)
    {
        if(lastJumpID < 0)
            return;

        if(m_jumps[lastJumpID].jumpTotalTime < 0f)
        {
            m_jumps[lastJumpID].jumpTotalTime = Time.time - m_jumps[lastJumpID].jumpStartTime;
            m_jumps[lastJumpID].hasEnded = true;
        }
    }

    /// <summary>
    /// Indexes m_lastJumpID without a check, so it must only be called after at least one AddJump
    /// since Init.
    /// </summary>
    public void ComputeLastJumpTotalTime()
    {
        if(m_jumps[m_lastJumpID].jumpTotalTime < 0f)
        {
            m_jumps[m_lastJumpID].jumpTotalTime = Time.time - m_jumps[m_lastJumpID].jumpStartTime;
            m_jumps[m_lastJumpID].hasEnded = true;
        }
    }

    /// <summary>
    /// Closes every still-open jump bound to that input index, and returns whether any jump was
    /// closed.
    /// </summary>
    public bool ComputeJumpFromInputIdx(int inputIdx)
    {
        bool changes = false;
        for(int i = 0; i < m_jumpsCount; ++i)
        {
            if (!m_jumps[i].hasEnded && m_jumps[i].touchInfo != null && m_jumps[i].touchInfo.inputIdx == inputIdx)
            {
                m_jumps[i].jumpTotalTime = Time.time - m_jumps[i].jumpStartTime;
                m_jumps[i].hasEnded = true;
                changes = true;
            }
        }

        return changes;
    }

    public bool IsLastJumpTotalTimeComputed()
    {
        if(m_lastJumpID > -1)
        {
            return m_jumps[m_lastJumpID].jumpTotalTime >= 0f;
        }

        // With no jump recorded, there is nothing left to measure, so this reports true.
        return true;
    }

    public int EmptyJumpQueue()
    {
        // Marks every added jump as started, so GetPendingJumps returns 0, and resets the last
        // jump's chain counter.
        m_lastStartedJumpID = m_lastJumpID;

        if (m_lastStartedJumpID > -1)
        {
            m_jumps[m_lastJumpID].consecutiveJumpNumber = 0;
        }

        return m_lastJumpID;
    }
}
