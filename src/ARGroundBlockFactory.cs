/*
 * Ground block factory for this game, adding nothing to REGroundBlockFactory.
 */
using UnityEngine;
using UnityCustom.ResourcesManagement.Factories;

public class ARGroundBlockFactory : REGroundBlockFactory
{
    public ARGroundBlockFactory()
    {
        
    }
}
