/*
 * Shows or hides an animated logo. The first Display call assigns materials from the character
 * factory center to the renderers. Every Display call then switches renderers, animators and the
 * logo camera on or off together. Showing starts a coroutine that plays sounds one frame later,
 * and hiding stops every sound source. OnDestroy clears the cached references and stops
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using System;

public class ARAnimatedLogo : MonoBehaviour
{
	/// <summary>
	/// Material ID passed to GetMaterial for the second material slot of the horns renderer.
	/// </summary>
	[SerializeField] private int m_hornMaterial = 3;
	[SerializeField] private Animator[] m_animators;
	[SerializeField] private Renderer[] m_renderers;
    /// <summary>
    /// Material IDs parallel to m_renderers: entry i gives the material ID for renderer i.
    /// </summary>
    [SerializeField] private int[] m_rendererMaterialsIDs;
    [SerializeField] private int m_hornsRenderersIdx;
	[SerializeField] private Camera m_logoCamera = null;
	[SerializeField] private RESoundsPlayer m_soundsPlayer;

    private bool m_wasInit = false;

	void OnDestroy()
	{
		if(m_animators != null)
		{
			Array.Clear(m_animators, 0, m_animators.Length);
			m_animators = null;
		}
		
		if(m_renderers != null)
		{
			Array.Clear(m_renderers, 0, m_renderers.Length);
			m_renderers = null;
		}
		
		m_logoCamera = null;
		m_soundsPlayer = null;
		
		StopAllCoroutines();
	}
	
	public void Display(bool mustBeDisplayed)
	{
		// Materials are assigned only once, on the first Display call, whether that call shows or
		// hides the logo.
		if(!m_wasInit)
		{
            SetCharactersMaterials();
            m_wasInit = true;
		}
		
		DisplayRenderers(mustBeDisplayed);
		
		for(int i = 0; i < m_animators.Length; i++)
		{
			m_animators[i].enabled = mustBeDisplayed;
		}
		
		m_logoCamera.enabled = mustBeDisplayed;

		m_soundsPlayer.Init();

		if(mustBeDisplayed)
		{
			StartCoroutine(PlaySoundsWithDelay());
		}
		else
		{
			m_soundsPlayer.StopAllSources();
		}
	}
	
	public void DisplayRenderers(bool display)
	{
		for(int i = 0; i < m_renderers.Length; i++)
		{
			m_renderers[i].enabled = display;
		}
	}

	private IEnumerator PlaySoundsWithDelay()
	{
		// Sounds 0 to 4 start on the frame after Display, not within the same call.
		yield return null;

		for(int i = 0; i < 5; ++i)
		{
			m_soundsPlayer.PlaySound(i, true);
		}
	}

    private void SetCharactersMaterials()
    {
        int lastIdx = -1;
        ARPlayableCharacterFactoryCenter cachedFactCenter = REResourcesManager.Instance.m_charactersFactoryCenter as ARPlayableCharacterFactoryCenter;
        Material mat = null;

        // Walks from last to first and fetches a new material only when the ID differs from the
        // previous entry. For IDs 2,2,5 this means two lookups, for 5 and then 2, instead of
        // three.
        for(int i = m_rendererMaterialsIDs.Length - 1; i > -1; i--)
        {
            if(lastIdx != m_rendererMaterialsIDs[i])
            {
                lastIdx = m_rendererMaterialsIDs[i];
                mat = cachedFactCenter.GetMaterial(lastIdx);
            }

            // The horns renderer keeps the character material in slot 0 and adds the horn material
            // in slot 1. All other renderers get one shared material.
            if(i == m_hornsRenderersIdx)
            {
                m_renderers[i].sharedMaterials = new Material[2]{mat, cachedFactCenter.GetMaterial(m_hornMaterial)};
            }
            else
            {
                m_renderers[i].sharedMaterial = mat;
            }
        }
    }
}
