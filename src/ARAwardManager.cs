/*
 * Reads award amounts from the inherited award families, choosing each family by the position of
 * its enum value.
 */
using UnityEngine;

public class ARAwardManager : REAwardManager
{
    // Usefull enum for award quick edition
    public enum AwardFamilies
    {
        /// <summary>
        /// Order matters: GROUP_OBJECTS selects family 0 and COLLECTIBLES selects family 1.
        /// </summary>
        GROUP_OBJECTS,
        COLLECTIBLES
    }

    public int GetGroupObjectAward(int groupObjectType)
    {
        return m_awardsFamilies[(int)AwardFamilies.GROUP_OBJECTS].m_awards[groupObjectType];
    }

    public int GetCollectibleAward()
    {
        return m_awardsFamilies[(int)AwardFamilies.COLLECTIBLES].m_awards[0];
    }
}
