/*
 * Ground block factory center that keeps REGroundBlockFactoryCenter's behavior unchanged.
 */
using UnityEngine;
using UnityCustom.ResourcesManagement;
using UnityCustom.ResourcesManagement.Factories;

public class ARGroundBlockFactoryCenter : REGroundBlockFactoryCenter 
{
    public ARGroundBlockFactoryCenter()
    {

    }
}
