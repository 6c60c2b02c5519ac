/*
 * Serialized settings for a tutorial trigger; the completion, pending, spawn position and
 * preference-check fields are runtime state that is not saved.
 */
using System;
using UnityEngine;

[Serializable]
public class RETutorialTriggerInfo 
{
    public int tutorialID;

    [NonSerialized]
    public bool wasCompleted = false;

    [NonSerialized]
    public bool isPending = false;

    public float spawnOffset = 0;

    [NonSerialized]
    public float spawnX;

    [NonSerialized]
	public bool wasPlayerPrefsChecked = false;

    public int intCustomData = 0;
}
