/*
 * Factory config type for obstacles that adds no members beyond BaseFactoryConfig.
 */
using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;
using UnityEngine;

public class REObstacleFactoryConfig : BaseFactoryConfig
{
    /****  Constructor ****/
    public REObstacleFactoryConfig() { }
}
