/*
 * ScriptableObject asset holding quality options; the setting index is runtime-only and is not
 * serialized.
 */
using UnityEngine;
using System;

public class REQualityConfig : ScriptableObject
{
	//quality settings
	public string m_qualitySettingName;
	[NonSerialized]
	public int m_qualitySettingIdx;
	public bool m_useImageEffects;
	public bool m_showRunFx = true;
	public float m_charactersRaycastFreq = 0.15f;
	public bool m_limitTo1080p = true;
}
