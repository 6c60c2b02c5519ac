/*
 * Renderer settings extended with an optional sprite swap chosen by m_spriteId.
 */
using System;
using UnityEngine;

namespace UnityCustom.ResourcesManagement.Factories
{
    [Serializable]
	public class BaseSpriteConfig : BaseRendererConfig {

        [Header("Sprite")]
		public bool m_changeSprite = false;
        public int m_spriteId = 0;
    }
}
