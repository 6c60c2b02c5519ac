/*
 * Ground block config adding nothing to REGroundBlockFactoryConfig.
 */
using UnityEngine;
using UnityCustom.ResourcesManagement.Factories;

public class ARGroundBlockFactoryConfig : REGroundBlockFactoryConfig 
{
    public ARGroundBlockFactoryConfig()
    {

    }
}
