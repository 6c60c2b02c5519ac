/*
 * Adds no members; it uses only what BaseFactoryConfig provides.
 */
using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;

public class ARPlayableCharacterFactoryConfig : BaseFactoryConfig
{

}
