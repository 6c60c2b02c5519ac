/*
 * Abstract ScriptableObject base for factories that build prefab instances from an indexed set of
 * configs, either sync or async, and can re-apply a config to an existing instance.
 */
using UnityEngine;
using System;

namespace UnityCustom.ResourcesManagement.Factories {
	public abstract class IResourceFactory : ScriptableObject {

		public static Material[] s_dualMaterialsArray;
		public static Material[] s_monoMaterialArray;

        [HeaderAttribute("Configs")]
        [SerializeField]
		protected IFactoryConfig[] m_configs;

		public abstract UnityEngine.Object LoadPrefabInstance(int configIdx=0);
		public abstract void LoadPrefabInstanceAsync(int configIdx=0);
		public abstract void ChangeConfig(UnityEngine.Object prefabInstance, int configIdx);

		private void OnDestroy() {
            OnDestroyCommon();
		}

		protected void OnDestroyCommon() {
            if (m_configs != null) {
                Array.Clear(m_configs, 0, m_configs.Length);
                m_configs = null;
            }
        }

		/// <summary>
		/// An index past the end is clamped to the last config: 5 with 3 configs returns index 2.
		/// An empty array gives index -1 and throws, and negative indexes are not clamped.
		/// </summary>
		public IFactoryConfig GetFactoryConfigByIdx(int configIdx) { return m_configs[Mathf.Min(m_configs.Length-1, configIdx)]; }
        public int GetConfigsCnt() { return m_configs.Length; }
    }
}
