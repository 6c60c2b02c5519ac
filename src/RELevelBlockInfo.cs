/*
 * Serializable spawn descriptions for a level block and the component that holds them. The
 * component stores obstacle and collectible-path spawn points, hole start positions, start offset,
 * height change, difficulty and width. Each spawn point has a position and an inversion flag.
 * Obstacle and path infos can pin a premade choice through PremadeChoice, which returns the stored
 * index only when usePremadeChoice is set and -1 otherwise. OnDestroyCommon clears the spawn-info
 * arrays and drops them along with the other arrays.
 */
using System;
using UnityEngine;

[Serializable]
public class REBlockElementSpawnInfo
{
    public Vector3 position;
    public bool isInverted;

    public REBlockElementSpawnInfo(Vector3 position)
    {
        this.position = position;
    }
}

[Serializable]
public class REObstacleSpawnInfo : REBlockElementSpawnInfo
{
    public bool usePremadeChoice;
    public Vector3 groundNormal;
    public bool attachToRendererParent;

    /// <summary>
    /// Defaults to -1. With usePremadeChoice true and a value of 2, PremadeChoice gives 2; with it
    /// false, PremadeChoice gives -1 whatever is stored.
    /// </summary>
    public int premadePathChoice = -1;

    public int PremadeChoice
    {
        get { return usePremadeChoice ? premadePathChoice : -1; }
    }

    public REObstacleSpawnInfo(Vector3 position) : base(position)
    {
        // Ground normal starts out straight up unless set afterwards.
        groundNormal = Vector3.up;
    }
}

[Serializable]
public class RECollectiblePathSpawnInfo : REBlockElementSpawnInfo
{
    public float maxWitdh;
    public bool hideAdditionalParts;

    public bool usePremadeChoice;
    public int premadePathChoice = -1;

    public int PremadeChoice
    {
        get { return usePremadeChoice ? premadePathChoice : -1; }
    }

    public RECollectiblePathSpawnInfo(Vector3 position, float maxWitdh) : base(position)
    {
        this.maxWitdh = maxWitdh;
        // Resets the choice to -1 explicitly, matching the field initializer.
        premadePathChoice = -1;
    }

    /// <summary>
    /// Parameterless form: position at zero, zero max width and no premade choice.
    /// </summary>
    public RECollectiblePathSpawnInfo() : base(Vector3.zero)
    {
        premadePathChoice = -1;
    }
}

public class RELevelBlockInfo : MonoBehaviour
{
    [Tooltip("On en a potentiellement besoin pour les level block qui serviront pour le début du niveau, ie difficulté 0")]
    public Vector3[] m_holesStartPositions;
    [Tooltip("Le décalage en x du début du bloc")]
    public float m_startOffset;
    [Tooltip("La différence de hauteur entre le début et la fin du bloc")]
    public float m_height;

    public int m_groundBlockID;

    [Header("Obstacles", order = 0)]
    [Tooltip("Sphères noires", order = 1)]
    public REObstacleSpawnInfo[] m_obstaclesSpawnInfo;

    [Header("Collectibles")]
    [Tooltip("Les types de paths utilisables globalement dans le level block")]
    public int[] m_pathsPreferredType;
    [Tooltip("Rectangles bleus")]
    public RECollectiblePathSpawnInfo[] m_collectiblePathsSpawnInfo;

    [Tooltip("[0, +inf[ avec 0 la difficulté la plus faible")]
    public int m_blockDifficulty = 10;

    public float m_width = 10.0f;

    protected void OnDestroyCommon()
    {
        if(m_obstaclesSpawnInfo != null)
        {
            // Arrays are cleared before being dropped, so the destroyed component keeps no
            // references to the spawn infos.
            Array.Clear(m_obstaclesSpawnInfo, 0, m_obstaclesSpawnInfo.Length);
            m_obstaclesSpawnInfo = null;
        }

        if(m_collectiblePathsSpawnInfo != null)
        {
            Array.Clear(m_collectiblePathsSpawnInfo, 0, m_collectiblePathsSpawnInfo.Length);
            m_collectiblePathsSpawnInfo = null;
        }

        if(m_holesStartPositions != null)
        {
            m_holesStartPositions = null;
        }

        m_pathsPreferredType = null;
    }
}
