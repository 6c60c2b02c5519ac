/*
 * Per-content config holding the panel content prefab ID and its audio clip ID.
 */
using UnityEngine;
using UnityCustom.ResourcesManagement.Factories;

public class ARGameplayChangeContentFactoryConfig : IFactoryConfig
{
    [Header("Prefab Id")]
    public int m_prefabID;

    [AudioClipResourceName]
    public int m_soundID;
}
