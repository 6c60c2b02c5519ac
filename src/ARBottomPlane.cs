/*
 * Decoration block that, when flagged as liquid, registers with the liquid manager when activated
 * and unregisters when reset.
 */
using UnityEngine;

public class ARBottomPlane : REDecorationBlock
{
    #region fields
    [SerializeField]
    private bool m_isLiquid = true;
    #endregion
    #region MonoBehaviour

    void OnDestroy()
    {
        OnDestroyCommon();
    }

    #endregion
    #region PUBLIC METHODS

    public override void Activate(Vector3 spawnPosition, float width, float rightSpeed = 0)
    {
        if (m_isLiquid)
        {
            // The offset returned by the liquid manager is added before base activation, so the
            // block is placed at the adjusted point.
            spawnPosition += Singleton<ARLiquidManager>.Instance.RegisterLiquidPlane(this, spawnPosition);
        }

        base.Activate(spawnPosition, width, rightSpeed);
    }

    //--------------------------------------------------------------//

    public override void ResetObject()
    {
        base.ResetObject();


        if (m_isLiquid)
        {
            Singleton<ARLiquidManager>.Instance.UnRegisterLiquidPlane(this);
        }
    }

    #endregion
}
