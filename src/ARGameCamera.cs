/*
 * Drives a game camera and its child cameras. Each LateUpdate, ARGameCamera moves its own
 * transform toward the main target plus the current view's offset, then translates every child
 * camera by the same delta, dropping the vertical part for children with freezeY. ChangeView or
 * ForceChangeView starts a timed blend. UpdateView then eases the parent's rotation, offset and
 * vertical speeds, while each ARChildCameraParameters eases its own pose and reports whether it is
 * still moving. InitCamera must run before LateUpdate or any view change, because it builds the
 * rotations and caches the child count.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Per-child-camera settings: one view entry per view id, with entry 0 acting as the fallback, plus
/// separate position and rotation blend progress.
/// </summary>
[System.Serializable]
public class ARChildCameraParameters {
    [System.Serializable]
    public struct ChildCameraViewInfo {
        /// <summary>
        /// When false, this view id uses entry 0's offset and rotation instead.
        /// </summary>
        public bool m_overrideDefaultView;

        public Vector3 m_defaultOffset;
        public Vector3 m_defaultEulerAngles;

        /// <summary>
        /// Filled from m_defaultEulerAngles on the first Init; it is not serialized, so it stays
        /// unset until then.
        /// </summary>
        [System.NonSerialized]
        public Quaternion m_viewRotation;

        /// <summary>
        /// Scale the blend rate toward this view. Progress grows by deltaTime * coef /
        /// m_defaultChangeViewTime per update, so coef 2 with a 1 s change time finishes in 0.5 s.
        /// </summary>
        public float m_positionViewChangeSpeedCoef;
        public float m_rotationViewChangeSpeedCoef;
    }

    /// <summary>
    /// Children with this set follow the parent's moves only on x and z.
    /// </summary>
    public bool freezeY;

    public Transform cameraTransform;

    public ChildCameraViewInfo[] m_viewsPerLandscape;

    [System.NonSerialized]
    public bool m_wereQuaternionsInitialized;

    /// <summary>
    /// Blend progress from 0 to 1; 1 means the child sits on its target view.
    /// </summary>
    [System.NonSerialized]
    public float m_currentViewPositionChangePercent;
    [System.NonSerialized]
    public float m_currentViewRotationChangePercent;

    [System.NonSerialized]
    public float m_defaultChangeViewTime;

    /// <summary>
    /// Places the camera on the chosen view at once, relative to the parent's local position. It
    /// marks both blends finished, so UpdateView snaps instead of easing. viewID must not be
    /// negative.
    /// </summary>
    public void Init(Transform parentTransform, int viewID, float defaultChangeViewTime) {
        m_defaultChangeViewTime = defaultChangeViewTime;

        Vector3 offset,eulerAngles;
        if (!m_wereQuaternionsInitialized) {
            for (int i = m_viewsPerLandscape.Length - 1; i > -1; --i) {
                m_viewsPerLandscape[i].m_viewRotation = Quaternion.Euler(m_viewsPerLandscape[i].m_defaultEulerAngles);
            }
            m_wereQuaternionsInitialized = true;
        }

        // Ids past the end of the table, and views that don't override, fall back to entry 0: with
        // three entries, viewID 5 uses entry 0.
        if (viewID > (m_viewsPerLandscape.Length-1) || !m_viewsPerLandscape[viewID].m_overrideDefaultView) {
            offset = m_viewsPerLandscape[0].m_defaultOffset;
            eulerAngles = m_viewsPerLandscape[0].m_defaultEulerAngles;
        } else {
            offset = m_viewsPerLandscape[viewID].m_defaultOffset;
            eulerAngles = m_viewsPerLandscape[viewID].m_defaultEulerAngles;
        }


        cameraTransform.localRotation = Quaternion.Euler(eulerAngles);
        cameraTransform.localPosition = parentTransform.localPosition + offset;

        m_currentViewPositionChangePercent = 1.0f;
        m_currentViewRotationChangePercent = 1.0f;
    }

    /// <summary>
    /// Returns 1 while this child is still blending and 0 when it has arrived or has nothing to do.
    /// The parent sums these to know when all children are done.
    /// </summary>
    public int UpdateView(int currentView , int nextView , float deltaTime , Vector3 parentPosition) {
        // Out-of-range ids leave the camera untouched and count as finished.
        if (currentView > (m_viewsPerLandscape.Length-1) || nextView > (m_viewsPerLandscape.Length - 1)) {
            return 0;
        }

        // Views without an override map to entry 0, so a change from 2 (overriding) to 1 (not
        // overriding) blends from entry 2 to entry 0. If both ids map to 0, nothing moves.
        if (!m_viewsPerLandscape[currentView].m_overrideDefaultView) {
            currentView = 0;
        }
        if (!m_viewsPerLandscape[nextView].m_overrideDefaultView) {
            if (currentView == 0) {
                return 0;
            }
            nextView = 0;
        }

        // Rotation and position progress separately, each at the target view's own rate, and both
        // are clamped at 1.
        m_currentViewRotationChangePercent = Mathf.Min(1.0f, m_currentViewRotationChangePercent + deltaTime * m_viewsPerLandscape[nextView].m_rotationViewChangeSpeedCoef / m_defaultChangeViewTime);
        if (m_currentViewRotationChangePercent >= 1.0f) {
            cameraTransform.localRotation = m_viewsPerLandscape[nextView].m_viewRotation;
        } else {
            cameraTransform.localRotation = Quaternion.Slerp(m_viewsPerLandscape[currentView].m_viewRotation, m_viewsPerLandscape[nextView].m_viewRotation, m_currentViewRotationChangePercent);
        }

        m_currentViewPositionChangePercent = Mathf.Min(1.0f, m_currentViewPositionChangePercent + deltaTime * m_viewsPerLandscape[nextView].m_positionViewChangeSpeedCoef / m_defaultChangeViewTime);
        // Once complete, the exact target offset is used so no interpolation remainder is left.
        if (m_currentViewPositionChangePercent >= 1.0f) {
            cameraTransform.localPosition = parentPosition + m_viewsPerLandscape[nextView].m_defaultOffset;
        } else {
            Vector3 offset = Vector3.Lerp(m_viewsPerLandscape[currentView].m_defaultOffset, m_viewsPerLandscape[nextView].m_defaultOffset, m_currentViewPositionChangePercent);
            cameraTransform.localPosition = parentPosition + offset;
        }

        if (m_currentViewPositionChangePercent >= 1.0f && m_currentViewRotationChangePercent >= 1.0f) {
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// Restarts both blends from 0; ChangeView calls this for every child.
    /// </summary>
    public void OnViewChanged() {
        m_currentViewPositionChangePercent = 0;
        m_currentViewRotationChangePercent = 0;
    }

    /// <summary>
    /// Mirrors the progress the same way ForceChangeView mirrors the parent's timer, because the
    /// old target becomes the new start: 0.3 becomes 0.7, and a finished blend restarts from 0.
    /// </summary>
    public void OnForcedViewChange() {
        if (m_currentViewPositionChangePercent < 1) {
            m_currentViewPositionChangePercent = 1-m_currentViewPositionChangePercent;
        } else {
            m_currentViewPositionChangePercent = 0;
        }

        if (m_currentViewRotationChangePercent < 1) {
            m_currentViewRotationChangePercent = 1 - m_currentViewRotationChangePercent;
        } else {
            m_currentViewRotationChangePercent = 0;
        }
    }
}
public class ARGameCamera : REGameCamera {
    /// <summary>
    /// Per-view settings. The additional offset is extra distance driven by difficulty, and
    /// TotalOffsetToTarget adds it to the base offset.
    /// </summary>
    [System.Serializable]
    public struct CameraViewInfo {
        public Vector3 m_offsetToTarget;

        [System.NonSerialized]
        public Vector3 m_additionalOffset;

        public Vector3 m_viewEulerAngles;

        public float m_positiveVerticalSpeed;
        public float m_negativeVerticalSpeed;

        /// <summary>
        /// Built from m_viewEulerAngles on the first InitCamera.
        /// </summary>
        [System.NonSerialized]
        public Quaternion m_viewRotation;

        /// <summary>
        /// When set, the camera backs off along its forward axis by m_addedDistanceWithDifficulty
        /// evaluated at the difficulty percent.
        /// </summary>
        public bool m_changeCameraDistanceWithDifficulty;
        public AnimationCurve m_addedDistanceWithDifficulty;

        public Vector3 TotalOffsetToTarget {
            get {
                return m_additionalOffset + m_offsetToTarget;
            }
        }

        public Vector3 AdditionalOffset {
            get {
                return m_additionalOffset;
            }
        }
    }

    public delegate void OnViewChangedCompleteDelegate();
    /// <summary>
    /// Raised from UpdateView each time a blend ends, after m_currentViewID has been set to the new
    /// view.
    /// </summary>
    public static event OnViewChangedCompleteDelegate OnViewChangeCompleted;

    [Header("Children Cameras")]
    [SerializeField]
    private ARChildCameraParameters[] m_childCameras;
    /// <summary>
    /// Index of the child whose view rotations orient the background billboards in
    /// ChangeBillboardAngle.
    /// </summary>
    [SerializeField]
    private int m_backgroundCameraIdx;

    [Header("Game Camera Views")]
    [SerializeField]
    private CameraViewInfo[] m_cameraViews;
    private bool m_isChangingView;
    [SerializeField]
    private float m_changeViewTime = 1.0f;
    /// <summary>
    /// Time the current blend counts from; ForceChangeView shifts it to carry progress over.
    /// </summary>
    private float m_lastViewChangeTime;

    /// <summary>
    /// Both stay -1 until InitCamera. m_currentViewID is where a blend starts and m_nextViewID is
    /// where it ends.
    /// </summary>
    private int m_currentViewID = -1;
    private int m_nextViewID = -1;

    private int m_pendingViewIDChange = -1;

    /// <summary>
    /// Cached once by InitCamera; while it is -1 the child loops run zero times.
    /// </summary>
    private int m_childCamerasCnt = -1;

    /// <summary>
    /// Set on each view change so the first UpdateView after it neither counts that frame's elapsed
    /// time nor advances the children.
    /// </summary>
    bool m_justChangedView = false;
    /// <summary>
    /// How much the blended offset changed in the last UpdateView; LateUpdate applies its y part
    /// directly.
    /// </summary>
    Vector3 m_lastChangeViewDeltaOffset = Vector3.zero;

    /// <summary>
    /// Difficulty offset currently applied to the camera, and its length, so later changes move the
    /// camera only by the difference. GetAdditionalDeathDistance reports its x part.
    /// </summary>
    private Vector3 m_lastOffsetAdded = Vector3.zero;
    private float m_lastOffsetAddedDistance = 0.0f;

    private void OnDestroy() {
        OnDestroyCommon();

        if (m_childCameras != null) {
            System.Array.Clear(m_childCameras, 0, m_childCameras.Length);
            m_childCameras = null;
        }

        if (m_cameraViews != null) {
            m_cameraViews = null;
        }

        StopAllCoroutines();
    }

    /// <summary>
    /// The first call builds every view rotation; later calls only clear the difficulty offsets. It
    /// then applies viewID's angles and vertical speeds, runs the base InitCamera, places every
    /// child on the view and clears any pending change.
    /// </summary>
    public void InitCamera(float speed,int viewID) {

        if (!m_wasInit) {
            for (int i = 0; i < m_cameraViews.Length; i++)
            {
                m_cameraViews[i].m_viewRotation = Quaternion.Euler(m_cameraViews[i].m_viewEulerAngles);
                m_cameraViews[i].m_additionalOffset = Vector3.zero;
            }
            m_wasInit = true;
        } else {
            for (int i = m_cameraViews.Length-1; i > -1; --i) {
                m_cameraViews[i].m_additionalOffset = Vector3.zero;
            }
        }

        CameraViewInfo currentViewInfo = m_cameraViews[viewID];
        transform.localEulerAngles = currentViewInfo.m_viewEulerAngles;
        m_negativeVerticalSpeed = currentViewInfo.m_negativeVerticalSpeed;
        m_positiveVerticalSpeed = currentViewInfo.m_positiveVerticalSpeed;

        InitCamera(speed);

        m_pendingViewIDChange = -1;
        m_currentViewID = viewID;
        m_nextViewID = viewID;

        // Counted only once, so entries added to m_childCameras afterwards are never moved.
        if (m_childCamerasCnt < 0) {
            m_childCamerasCnt = m_childCameras.Length;
        }

        m_currentOffsetToTarget = currentViewInfo.TotalOffsetToTarget;

        for (int i = 0; i < m_childCamerasCnt; ++i) {
            m_childCameras[i].Init(transform,viewID,m_changeViewTime);
        }

        ChangeBillboardAngle(viewID);

        FollowTargetVertically();
        // Reset so the next difficulty computation translates the full curve distance.
        m_lastOffsetAddedDistance = 0;
    }

    private void LateUpdate() {
        // Without a target the camera coasts along m_cameraDir, its speed shrinking by 2% per
        // frame: 10, 9.8, 9.604.
        if (m_mainTarget == null) {
            transform.Translate((m_lastSpeed) * Time.deltaTime * m_cameraDir, Space.World);
            m_lastSpeed *= 0.98f;
            return;
        }

        bool wasChangingView = m_isChangingView;

        // The blend runs first so this frame's offsets already reflect it.
        if (m_isChangingView) {
            UpdateView();
        }

        Vector3 offsetMainTarget = transform.localPosition - m_mainTarget.localPosition;

        // Distance ahead of the target along m_cameraDir, compared with the x part of the wanted
        // offset.
        float distanceToTarget = Vector3.Dot(m_cameraDir, offsetMainTarget);
        if (distanceToTarget != m_currentOffsetToTarget.x) {
            float offsetX = distanceToTarget - m_currentOffsetToTarget.x;

            if (offsetX < 0) {
                // Too close: speed up in proportion, so offsetX -2 with coefficient 3 adds 6.
                m_additionalSpeed = -offsetX * m_lateCameraSpeedCoef;
            } else {
                if (!wasChangingView) {
                    // Too far: slow down by up to current speed × coefficient × min(1, offsetX),
                    // but never below the absolute limit. Speed 10, coefficient 0.5 and offsetX
                    // 0.4 give -2, or -1 if the limit is -1. During a blend the proportional pull
                    // is used instead.
                    m_additionalSpeed = Mathf.Max(-m_currentSpeed * m_maxNegativeAdditionalSpeedCoef * Mathf.Min(1, offsetX), m_maxabsoluteNegativeAdditionalSpeed);
                } else {
                    m_additionalSpeed = -offsetX * m_lateCameraSpeedCoef;
                }
            }
        } else {
            m_additionalSpeed = 0;
        }

        // Capped at 0.04 s so a long frame can't cause a large jump.
        float deltaTime = Mathf.Min(Time.deltaTime, 0.04f);
        Vector3 deltaMove = m_cameraDir * deltaTime * (m_currentSpeed + m_additionalSpeed);

        if (m_followTargetVertical) {
            float offsetY;

            // During a blend, the blend's own y change is taken out of the gap and added back
            // whole below, so the vertical easing doesn't slow it.
            offsetY = m_currentOffsetToTarget.y - offsetMainTarget.y;

            if (wasChangingView) {
                offsetY -= m_lastChangeViewDeltaOffset.y;
            }

            if (offsetY >= 0) {
                // The eased step never exceeds the gap: gap 2, dt 0.02 and speed 5 give 0.2.
                deltaMove += (Vector3.up) * Mathf.Min(offsetY * deltaTime * m_positiveVerticalSpeed, offsetY);
            } else {
                deltaMove += (Vector3.up) * Mathf.Max(offsetY * deltaTime * m_negativeVerticalSpeed, offsetY);
            }

            if (wasChangingView) {
                deltaMove += m_lastChangeViewDeltaOffset.y * (Vector3.up);
            }
        } else {
            float offsetY;

            // When not following the target, the camera chases the fixed m_targetHeight with the
            // same easing.
            offsetY = m_targetHeight - transform.localPosition.y;

            if (offsetY >= 0) {
                deltaMove += (Vector3.up) * Mathf.Min(offsetY * deltaTime * m_positiveVerticalSpeed, offsetY);
            } else {
                deltaMove += (Vector3.up) * Mathf.Max(offsetY * deltaTime * m_negativeVerticalSpeed, offsetY);
            }
        }

        transform.Translate(deltaMove, Space.World);

        // Children receive the same delta so they keep their placement relative to this camera.
        for (int i = 0; i < m_childCamerasCnt; ++i) {
            if (!m_childCameras[i].freezeY) {
                m_childCameras[i].cameraTransform.Translate(deltaMove, Space.World);
            }
            else
            {
                Vector3 moveYAxis = deltaMove;
                moveYAxis.y = 0;
                m_childCameras[i].cameraTransform.Translate(moveYAxis, Space.World);
            }
        }
    }

    /// <summary>
    /// Starts a blend toward viewID and returns true, or returns false when viewID is already the
    /// current view. During a blend, each call starts its own coroutine that retries once the blend
    /// ends.
    /// </summary>
    public bool ChangeView(int viewID) {
        if (m_currentViewID != viewID) {
            if (m_isChangingView) {
                StartCoroutine(WaitForChangeView(viewID));
                return true;
            }

            m_lastViewChangeTime = Time.time;
            m_nextViewID = viewID;
            m_isChangingView = true;

            // Child progress restarts at 0.
            for (int i = 0; i < m_childCamerasCnt; ++i) {
                m_childCameras[i].OnViewChanged();
            }

            // The target view's difficulty offset is set before the blend so the blend ends on it.
            TryComputeAdditionalOffset(m_nextViewID);

            // Keeps the current extra offset on the view being left, so the blend starts where the
            // camera is now.
            m_cameraViews[m_currentViewID].m_additionalOffset = m_currentOffsetToTarget - m_cameraViews[m_currentViewID].m_offsetToTarget;

            // Makes the first UpdateView treat this frame as the start of the blend.
            m_justChangedView = true;
            m_lastChangeViewDeltaOffset = Vector3.zero;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Polls each frame until the blend ends. By then m_currentViewID is the old target, so if that
    /// equals viewID, ChangeView returns false and nothing happens.
    /// </summary>
    IEnumerator WaitForChangeView(int viewID) {
        while (m_isChangingView) {
            yield return null;
        }
        ChangeView(viewID);
    }

    /// <summary>
    /// Redirects toward viewID even mid-blend, comparing against the target rather than the current
    /// view. The old target becomes the start, and progress p becomes 1 - p: with a 1 s change time
    /// and 0.3 s elapsed, the start time moves to 0.7 s ago. With no blend running, p clamps to 1
    /// and the new blend starts from 0.
    /// </summary>
    public void ForceChangeView(int viewID) {
        if (m_nextViewID != viewID) {
            m_isChangingView = true;
            float percentChange = Mathf.Clamp01((Time.time - m_lastViewChangeTime) / m_changeViewTime);
            if (percentChange < 1) {
                m_lastViewChangeTime = Time.time - ((1-percentChange) * m_changeViewTime);
            } else {
                m_lastViewChangeTime = Time.time;
            }

            for (int i = 0; i < m_childCamerasCnt; ++i) {
                m_childCameras[i].OnForcedViewChange();
            }

            TryComputeAdditionalOffset(viewID);

            m_currentViewID = m_nextViewID;
            m_nextViewID = viewID;
            m_justChangedView = true;
            m_lastChangeViewDeltaOffset = Vector3.zero;
        }
    }

    /// <summary>
    /// Advances the parent blend by the time since m_lastViewChangeTime, then lets every child
    /// advance. The change ends only when the parent and all children are finished.
    /// </summary>
    private void UpdateView() {
        if (m_justChangedView) {
            // On the first frame the start time is pushed forward by one frame, capped at now, so
            // progress begins at 0: a change at 5.00 s seen at 5.02 s starts from 5.02 s.
            m_lastViewChangeTime = Mathf.Min(Time.time, m_lastViewChangeTime + Time.deltaTime);
        }
        // Not clamped here; any value at or above 1 takes the snap branch.
        float percentChange = (Time.time - m_lastViewChangeTime) / m_changeViewTime;

        Vector3 lastOffsetToTarget = m_currentOffsetToTarget;

        if (percentChange >= 1.0f) {
            // Finished: rotation, offset and vertical speeds snap to the target view.
            transform.localRotation = m_cameraViews[m_nextViewID].m_viewRotation;
            Vector3 totalOffset = m_cameraViews[m_nextViewID].TotalOffsetToTarget;
            m_currentOffsetToTarget.x = totalOffset.x;
            m_currentOffsetToTarget.y = totalOffset.y;
            m_currentOffsetToTarget.z = totalOffset.z;

            Vector3 pos = transform.localPosition;
            // z is set to the offset's own z, matching FocusTarget, which zeroes the target's z.
            pos.z = totalOffset.z;
            transform.localPosition = pos;

            m_negativeVerticalSpeed = m_cameraViews[m_nextViewID].m_negativeVerticalSpeed;
            m_positiveVerticalSpeed = m_cameraViews[m_nextViewID].m_positiveVerticalSpeed;
        } else {
            transform.localRotation = Quaternion.Slerp(m_cameraViews[m_currentViewID].m_viewRotation, m_cameraViews[m_nextViewID].m_viewRotation, percentChange);
            
            // Blends the whole offsets of both views, difficulty parts included.
            Vector3 totalOffset = Vector3.Lerp(m_cameraViews[m_currentViewID].TotalOffsetToTarget, m_cameraViews[m_nextViewID].TotalOffsetToTarget, percentChange);
            m_currentOffsetToTarget.x = totalOffset.x;
            m_currentOffsetToTarget.y = totalOffset.y;
            m_currentOffsetToTarget.z = totalOffset.z;
            m_negativeVerticalSpeed = Mathf.Lerp(m_cameraViews[m_currentViewID].m_negativeVerticalSpeed, m_cameraViews[m_nextViewID].m_negativeVerticalSpeed, percentChange);
            m_positiveVerticalSpeed = Mathf.Lerp(m_cameraViews[m_currentViewID].m_positiveVerticalSpeed, m_cameraViews[m_nextViewID].m_positiveVerticalSpeed, percentChange);

            Vector3 pos = transform.localPosition;
            pos.z = totalOffset.z;
            transform.localPosition = pos;

            // Tracks the blended difficulty offset so a later recompute moves the camera only by
            // the difference.
            m_lastOffsetAddedDistance = Mathf.Lerp(m_cameraViews[m_currentViewID].AdditionalOffset.magnitude, m_cameraViews[m_nextViewID].AdditionalOffset.magnitude, percentChange);
            m_lastOffsetAdded = Vector3.Lerp(m_cameraViews[m_currentViewID].AdditionalOffset, m_cameraViews[m_nextViewID].AdditionalOffset, percentChange);
        }

        // Saved for LateUpdate's vertical handling.
        m_lastChangeViewDeltaOffset = m_currentOffsetToTarget - lastOffsetToTarget;

        Vector3 parentPosition = transform.localPosition;

        float elapsed = Time.deltaTime;
        // Children also get zero elapsed time on the first frame.
        if (m_justChangedView) {
            elapsed = 0;
            m_justChangedView = false;
        }

        int runningCount = 0;
        for (int i = 0; i < m_childCamerasCnt; ++i) {
            runningCount += m_childCameras[i].UpdateView(m_currentViewID, m_nextViewID, elapsed, parentPosition);
        }

        // The change ends only when no child is still moving.
        if (runningCount == 0 && percentChange >= 1.0f) {
            m_isChangingView = false;
            m_currentViewID = m_nextViewID;

            if (OnViewChangeCompleted != null) {
                OnViewChangeCompleted();
            }

            // Starts from the new view's stored offset, then refits it to the current difficulty.
            m_lastOffsetAddedDistance = m_cameraViews[m_currentViewID].AdditionalOffset.magnitude;
            m_lastOffsetAdded = m_cameraViews[m_currentViewID].AdditionalOffset;
            TryComputeAdditionalOffsetCurrentView();
        }

        // m_pendingViewIDChange is only ever set to -1, so this branch does not
        // run from here.
        if (!m_isChangingView && m_pendingViewIDChange > -1) {
            m_isChangingView = true;
            m_nextViewID = m_pendingViewIDChange;
            m_lastViewChangeTime = Time.time;
            m_pendingViewIDChange = -1;
        }
    }

    /// <summary>
    /// Forward direction of a view's rotation; meaningful only after InitCamera has built the
    /// rotations.
    /// </summary>
    public Vector3 GetCameraViewNormal(int viewID) {
        return (m_cameraViews[viewID].m_viewRotation * Vector3.forward);
    }

    /// <summary>
    /// Passes the background child's view orientation to the background camera when one exists.
    /// viewID indexes that child's table directly, with no fallback to entry 0.
    /// </summary>
    public void ChangeBillboardAngle(int viewID) {
        REGameBackgroundCamera bgCamera = Singleton<REGameBackgroundCamera>.Instance;
        if (bgCamera != null) {
            Vector3 right = Utils.GetRightVector(m_childCameras[m_backgroundCameraIdx].m_viewsPerLandscape[viewID].m_viewRotation);
            Vector3 forward = Utils.GetForwardVector(m_childCameras[m_backgroundCameraIdx].m_viewsPerLandscape[viewID].m_viewRotation);
            bgCamera.OnCameraAngleChanged(forward, right);
        }
    }

    /// <summary>
    /// Snaps the camera to the target plus the current offset, ignoring the target's z, and moves
    /// the children by the same amount.
    /// </summary>
    public override void FocusTarget() {
        if (m_mainTarget != null) {
            Vector3 targetPos = m_mainTarget.localPosition;
            targetPos.z = 0;
            Vector3 computedPos = (targetPos + m_currentOffsetToTarget);
            Vector3 distToTargetPos = computedPos - transform.localPosition;
            
            transform.localPosition = computedPos;

            for (int i = 0; i < m_childCamerasCnt; ++i) {
                if (!m_childCameras[i].freezeY) {
                    m_childCameras[i].cameraTransform.Translate(distToTargetPos, Space.World);
                } else {
                    Vector3 moveYAxis = distToTargetPos;
                    moveYAxis.y = 0;
                    m_childCameras[i].cameraTransform.Translate(moveYAxis, Space.World);
                }
            }
        }
    }

    public int TargetedCameraView {
        get {
            return m_nextViewID;
        }
    }

    public int GetGravityBaseViewID() {
        return 2;
    }

    public override void ChangeSpeed(float newSpeed) {

        base.ChangeSpeed(newSpeed);
        // During a blend, the difficulty refit is left to the end of UpdateView.
        if (!m_isChangingView) {
            TryComputeAdditionalOffsetCurrentView();
        }
    }

    /// <summary>
    /// Pushes the camera back along its current facing by the curve's value at the difficulty
    /// percent, moving only by the change from the last applied distance: going from 1 to 1.5 moves
    /// it 0.5 backward. The view's stored offset and m_currentOffsetToTarget are updated to match.
    /// </summary>
    void TryComputeAdditionalOffsetCurrentView () {
        if (m_cameraViews[m_currentViewID].m_changeCameraDistanceWithDifficulty && m_mainTarget != null) {
            float accelerationDifficultyPercent = Singleton<REDifficultyManager>.Instance.GetDifficultyPercent();
            float cameraDistance = m_cameraViews[m_currentViewID].m_addedDistanceWithDifficulty.Evaluate(accelerationDifficultyPercent);
            m_cameraViews[m_currentViewID].m_additionalOffset = -transform.forward * cameraDistance;
            Vector3 offset = -transform.forward * (cameraDistance - m_lastOffsetAddedDistance);
            m_lastOffsetAddedDistance = cameraDistance;
                         m_lastOffsetAdded         = -transform.forward * cameraDistance;

            transform.Translate(offset, Space.World);

            m_currentOffsetToTarget = m_cameraViews[m_currentViewID].TotalOffsetToTarget;

            for (int i = 0; i < m_childCamerasCnt; ++i) {
                if (!m_childCameras[i].freezeY) {
                    m_childCameras[i].cameraTransform.Translate(offset, Space.World);
                } else {
                    Vector3 moveYAxis = offset;
                    moveYAxis.y = 0;
                    m_childCameras[i].cameraTransform.Translate(moveYAxis, Space.World);
                }
            }
        } else {
            // Views without difficulty distance clear the tracking, so a later view that has it
            // applies its full distance.
            m_lastOffsetAdded = Vector3.zero;
            m_lastOffsetAddedDistance = 0;
        }
    }

    /// <summary>
    /// Only stores the view's difficulty offset, along the view's own rotation rather than the
    /// camera's facing. It doesn't move the camera; the blend does.
    /// </summary>
    public void TryComputeAdditionalOffset (int viewID) {
        if (m_cameraViews[viewID].m_changeCameraDistanceWithDifficulty
            && m_mainTarget != null) {
            float accelerationDifficultyPercent = Singleton<REDifficultyManager>.Instance.GetDifficultyPercent();
            float cameraDistance = m_cameraViews[viewID].m_addedDistanceWithDifficulty.Evaluate(accelerationDifficultyPercent);

            m_cameraViews[viewID].m_additionalOffset = -(m_cameraViews[viewID].m_viewRotation * Vector3.forward * cameraDistance);
        }
    }

    /// <summary>
    /// x part of the difficulty offset currently applied; 0 when none is applied.
    /// </summary>
    public float GetAdditionalDeathDistance() {
        return m_lastOffsetAdded.x;
    }
}
