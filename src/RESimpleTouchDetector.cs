/*
 * Tracks touch input over a fixed pool of 20 TouchInfo slots. Each frame it reports whether a
 * followed touch is active and hands back that touch's slot. UpdateSingleTouch follows one finger
 * at a time, claiming slots round-robin when a touch begins and ending it when the finger ends or
 * disappears. UpdateTouches keys slots by finger ID, reports the first accepted finger as the
 * current input, and ends any active slot whose finger is no longer reported. In both, a slot's
 * end delegate fires once when its touch ends and is then cleared. Init must run before either
 * update, since it builds the slots and takes the current EventSystem.
 */
using System;
using UnityEngine.EventSystems;

/// <summary>
/// Simple multitouch manager to detect touches.
/// </summary>
public class RESimpleTouchDetector : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Reusable slot describing one touch. isIgnored marks a touch that began on an ignored button,
    /// so its later phases are skipped.
    /// </summary>
    public class TouchInfo
    {
        public float touchBeginTime;
        public float endTouchTime;
        public bool isActive;
        public int touchID;
        public bool isIgnored;

        public OnTouchEndDelegate m_onTouchEndDelegate;
        // Index of the touch info slot used for this touch.
        public int inputIdx;

        /// <summary>
        /// Matches on both finger ID and begin time, so a finger ID reused by a later touch
        /// compares as a different touch.
        /// </summary>
        public bool Equals(TouchInfo otherTouchInfo) {
            return this.touchID == otherTouchInfo.touchID && otherTouchInfo.touchBeginTime == this.touchBeginTime;
        }
        
    }
    
    public delegate void OnTouchEndDelegate(TouchInfo touchInfo);

    public const int C_NO_TOUCH_ID = -1;
    /// <summary>
    /// Slot count. UpdateTouches indexes slots directly by finger ID, so finger IDs must stay below
    /// this.
    /// </summary>
    public const int C_MAX_TOUCHES_CNT = 20;
    public const int C_KEY_ID = 4;

    private EventSystem m_eventSystem;
    private TouchInfo[] m_touches;

    /// <summary>
    /// Finger ID that UpdateTouches currently reports, or C_NO_TOUCH_ID when none is followed.
    /// </summary>
    private int m_lastInputID = C_NO_TOUCH_ID;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject[] m_ignoreTouchButtons;

    // Only one touch from the touch set is followed at a time.
    private int m_lastTouchInfoIdxUsed;
    /// <summary>
    /// Slot followed by UpdateSingleTouch; null until a touch is first accepted after Init.
    /// </summary>
    private TouchInfo  m_activeTouchInfo;

    /// <summary>
    /// Builds the slots only once. Later calls just deactivate them and drop pending delegates
    /// without invoking them, so callbacks registered before a re-init never fire. The event system
    /// is read from EventSystem.current only if none is stored yet.
    /// </summary>
    public void Init()
    {
        m_lastInputID = C_NO_TOUCH_ID;

        if (m_touches == null)
        {
            m_touches = new TouchInfo[C_MAX_TOUCHES_CNT];

            for (int i = 0; i < C_MAX_TOUCHES_CNT; ++i)
                m_touches[i] = new TouchInfo();
        }
        else
        {
            for (int i = 0; i < C_MAX_TOUCHES_CNT; ++i)
            {
                m_touches[i].isActive = false;
                m_touches[i].m_onTouchEndDelegate = null;
            }
        }

        if(m_eventSystem == null)
            m_eventSystem = UnityEngine.EventSystems.EventSystem.current;

        m_lastTouchInfoIdxUsed = 0;
        m_activeTouchInfo = null;
    }

    private void OnDestroy()
    {
        m_touches = null;
        m_eventSystem = null;

        if (m_ignoreTouchButtons != null)
        {
            Array.Clear(m_ignoreTouchButtons, 0, m_ignoreTouchButtons.Length);
            m_ignoreTouchButtons = null;
        }
    }

    /// <summary>
    /// touchInfo is always the followed slot, which may be an inactive slot left over from an
    /// earlier touch. The result is true when the followed finger begins, moves, stays or ends this
    /// frame. When the finger vanishes, the result is true only if an end delegate was waiting. A
    /// Canceled phase leaves the slot active and returns false.
    /// </summary>
    public bool UpdateSingleTouch(out TouchInfo touchInfo)
    {
        bool touchIsActive = false;
        bool previousTouchIsActive = false;
        if(m_activeTouchInfo != null)
            previousTouchIsActive = m_activeTouchInfo.isActive;

        touchInfo = null;

        int touchesCnt = UnityEngine.Input.touchCount;

        if (touchesCnt != 0)
        {
            UnityEngine.Touch[] touchesInfo = UnityEngine.Input.touches;

            // If we're already using one of the touches
            if (previousTouchIsActive)
            {
                // Stays false if the followed finger is missing from this frame's touches, which
                // means it was lifted without an Ended phase being seen.
                bool isWatchedTouchIdxFound = false;
                //Check the ids to see if there's one touch that has caused the touch to happen
                for (int j = 0; j < touchesCnt; ++j)
                {
                    //Actual touch id should be the same.
                    if (touchesInfo[j].fingerId == m_activeTouchInfo.touchID)
                    {
                        isWatchedTouchIdxFound = true;
                        // Stamps the end time, marks the slot inactive and fires the end delegate
                        // once. Ignored touches skip all of this and return false.
                        if (touchesInfo[j].phase == UnityEngine.TouchPhase.Ended)
                        {
                            if (!m_activeTouchInfo.isIgnored)
                            {
                                m_activeTouchInfo.endTouchTime = UnityEngine.Time.time;
                                m_activeTouchInfo.isActive = false;

                                if (m_activeTouchInfo.m_onTouchEndDelegate != null)
                                {
                                    m_activeTouchInfo.m_onTouchEndDelegate(m_activeTouchInfo);
                                    m_activeTouchInfo.m_onTouchEndDelegate = null;
                                }

                                touchIsActive = true;
                            }
                        }
                        else if (touchesInfo[j].phase == UnityEngine.TouchPhase.Moved || touchesInfo[j].phase == UnityEngine.TouchPhase.Stationary)
                        {
                            if (!m_activeTouchInfo.isIgnored)
                            {
                                m_activeTouchInfo.isActive = true;

                                touchIsActive = true;
                            }
                        }
                    }
                }

                // Check that no touch is used => we should release touch info
                if(!isWatchedTouchIdxFound)
                {
                    // Ends the slot the same way as an Ended phase, but the result is true only
                    // when a delegate was pending.
                    m_activeTouchInfo.endTouchTime = UnityEngine.Time.time;
                    m_activeTouchInfo.isActive = false;

                    if (m_activeTouchInfo.m_onTouchEndDelegate != null)
                    {
                        m_activeTouchInfo.m_onTouchEndDelegate(m_activeTouchInfo);
                        m_activeTouchInfo.m_onTouchEndDelegate = null;

                        touchIsActive = true;
                    }
                }
            }
            else
            {
                // No touch followed yet: take any touch that begins outside the ignored elements
                for (int j = 0; j < touchesCnt; ++j)
                {
                    // Accepts a beginning touch unless the event system's selected object is one
                    // of the ignored buttons. Every accepted touch in the frame advances the slot
                    // index, so when two fingers start together, the later one in Input.touches is
                    // the one followed. After Init the index is 0, so the first touch takes slot
                    // 1, and slot 19 wraps to slot 0.
                    if(touchesInfo[j].phase == UnityEngine.TouchPhase.Began && Array.IndexOf(m_ignoreTouchButtons, m_eventSystem.currentSelectedGameObject) < 0)
                    {
                        m_lastTouchInfoIdxUsed = (m_lastTouchInfoIdxUsed + 1) % C_MAX_TOUCHES_CNT;

                        m_activeTouchInfo = m_touches[m_lastTouchInfoIdxUsed];
                        m_activeTouchInfo.inputIdx = m_lastTouchInfoIdxUsed;

                        m_activeTouchInfo.touchBeginTime = UnityEngine.Time.time;
                        m_activeTouchInfo.isActive = true;
                        m_activeTouchInfo.isIgnored = false;
                        m_activeTouchInfo.touchID = touchesInfo[j].fingerId;

                        touchIsActive = true;
                    }
                }
            }
        }
        else if (previousTouchIsActive && m_activeTouchInfo != null)
        {
            // No touches at all this frame while a followed touch was still active: it ends here,
            // with true returned only if a delegate fired.
            m_activeTouchInfo.endTouchTime = UnityEngine.Time.time;
            m_activeTouchInfo.isActive = false;

            if (m_activeTouchInfo.m_onTouchEndDelegate != null)
            {
                m_activeTouchInfo.m_onTouchEndDelegate(m_activeTouchInfo);
                m_activeTouchInfo.m_onTouchEndDelegate = null;
                touchIsActive = true;
            }
        }

        touchInfo = m_activeTouchInfo;
        return touchIsActive; 
    }

    /// <summary>
    /// Returns true while the current finger begins, moves, stays or ends this frame, with
    /// touchInfo set to its slot. Otherwise touchInfo is null, the current input is dropped and
    /// every active slot is ended. Fingers other than the current one fill their own slots but are
    /// never reported. A finger already down when the current one ends is not promoted, so it gets
    /// ended on the next frame with nothing to report.
    /// </summary>
    public bool UpdateTouches(out TouchInfo touchInfo)
    {
        touchInfo = null;
        bool touchIsActive = false;
        bool isCurrentTouchFinished = false;

        if (UnityEngine.Input.touchCount != 0)
        {
            UnityEngine.Touch[] touchesInfo = UnityEngine.Input.touches;
            int touchesCount = UnityEngine.Input.touchCount;

            // Begin with touches beginning
            for (int i = 0; i < touchesCount; ++i)
            {
                UnityEngine.Touch touch = touchesInfo[i];
                int touchID = touch.fingerId;
                // i is not the touch id: touches are indexed by finger id

                if (touch.phase == UnityEngine.TouchPhase.Began)
                {
                    // Ignored only when the finger is over a UI object and the selected object is
                    // in the ignore list; an IndexOf result of 0 or more is greater than
                    // C_NO_TOUCH_ID.
                    if (m_eventSystem.IsPointerOverGameObject(touchID) && Array.IndexOf(m_ignoreTouchButtons, m_eventSystem.currentSelectedGameObject) > C_NO_TOUCH_ID)
                    {
                        m_touches[touchID].isIgnored = true;
                        m_touches[touchID].isActive = false;
                    }
                    else
                    {
                        m_touches[touchID].touchBeginTime = UnityEngine.Time.time;
                        m_touches[touchID].isActive = true;
                        m_touches[touchID].isIgnored = false;
                        m_touches[touchID].touchID = touchID;

                        // Only a finger that begins while no input is current becomes the current
                        // input.
                        if (m_lastInputID == C_NO_TOUCH_ID)
                        {
                            m_lastInputID = touchID;

                            touchInfo = m_touches[touchID];
                            touchIsActive = true;
                        }
                    }
                }
                else if (touch.phase == UnityEngine.TouchPhase.Ended)
                {
                    if (!m_touches[touchID].isIgnored)
                    {
                        m_touches[touchID].endTouchTime = UnityEngine.Time.time;
                        m_touches[touchID].isActive = false;

                        if (m_touches[touchID].m_onTouchEndDelegate != null)
                        {
                            m_touches[touchID].m_onTouchEndDelegate(m_touches[touchID]);
                            m_touches[touchID].m_onTouchEndDelegate = null;
                        }

                        // Only the current finger's end is reported; isCurrentTouchFinished defers
                        // clearing m_lastInputID until after the release pass.
                        if (m_lastInputID == touchID)
                        {
                            touchInfo = m_touches[touchID];
                            isCurrentTouchFinished = true;
                            touchIsActive = true;
                        }
                    }
                }
                else if (touch.phase == UnityEngine.TouchPhase.Moved || touch.phase == UnityEngine.TouchPhase.Stationary)
                {
                    if (!m_touches[touchID].isIgnored)
                    {
                        m_touches[touchID].isActive = true;

                        if (m_lastInputID == touchID)
                        {
                            touchInfo = m_touches[touchID];
                            touchIsActive = true;
                        }
                    }
                }
            }

            // Release active touches that are no longer reported
            var touchesSize = m_touches.Length;
            // A slot index that matches no reported finger ID means that finger is gone. If the
            // slot is still active it is ended and its delegate fired, without updating
            // endTouchTime.
            for (int i = 0; i < touchesSize; ++i)
            {
                bool touchFound = false;

                for (int j = 0; j < touchesCount; ++j)
                {
                    if (touchesInfo[j].fingerId == i)
                    {
                        touchFound = true;
                        break;
                    }
                }
                
                if (!touchFound && m_touches[i].isActive)
                {
                    TouchInfo tiActive = m_touches[i];
                    tiActive.isActive = false;
                    if (tiActive.m_onTouchEndDelegate != null)
                    {
                        tiActive.m_onTouchEndDelegate(m_touches[i]);
                        tiActive.m_onTouchEndDelegate = null;
                    }
                }
            }

            // Cleared only now, so the ended slot is still returned this frame and a new finger
            // can become current on the next one.
            if (isCurrentTouchFinished)
                m_lastInputID = C_NO_TOUCH_ID;
        }

        // No input at all, release the delegates
        if (!touchIsActive)
        {
            // we disengage this input
            m_lastInputID = C_NO_TOUCH_ID;

            // Runs when nothing was reported, including frames with no touches at all. Every
            // still-active slot is ended and its delegate fired.
            for (int i = 0; i < m_touches.Length; ++i)
            {
                if (m_touches[i].isActive)
                {
                    TouchInfo tiActive = m_touches[i];
                    tiActive.isActive = false;
                    if (tiActive.m_onTouchEndDelegate != null)
                    {
                        tiActive.m_onTouchEndDelegate(m_touches[i]);
                        tiActive.m_onTouchEndDelegate = null;
                    }
                }
            }
        }

        return touchIsActive;
    }
}
