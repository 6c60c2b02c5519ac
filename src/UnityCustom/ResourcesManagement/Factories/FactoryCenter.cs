/*
 * ScriptableObject registry that routes prefab-instance requests to factories by factory ID or by
 * array index. Init initializes every resource pack container, then builds the ID-to-index map
 * once. The ID-based methods need that map and throw NullReferenceException before Init, while the
 * by-index methods only need m_factoriesInfo. OnDestroy clears both arrays and the map and nulls
 * them, so the asset drops its references.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace UnityCustom.ResourcesManagement.Factories {
	public class FactoryCenter : ScriptableObject {

        /// <summary>
        /// Null until Init fills it, and null again after OnDestroy.
        /// </summary>
        protected Dictionary<int, int> m_factoryIdToIdx;

        public FactoryInfo[] m_factoriesInfo;
        public ResourcePackContainer[] m_resourcesPackContainers;

        private void OnDestroy() {
            if (m_factoriesInfo != null) {
                Array.Clear(m_factoriesInfo, 0, m_factoriesInfo.Length);
                m_factoriesInfo = null;
            }

            if (m_resourcesPackContainers != null) {
                Array.Clear(m_resourcesPackContainers, 0, m_resourcesPackContainers.Length);
                m_resourcesPackContainers = null;
            }

            if (m_factoryIdToIdx != null) {
                m_factoryIdToIdx.Clear();
                m_factoryIdToIdx = null;
            }
        }

        public void Init() {
            int count;

            if (m_resourcesPackContainers != null) {
                count = m_resourcesPackContainers.Length;
                for (int i = 0; i < count; ++i) {
                    m_resourcesPackContainers[i].Init();
                }
            }

            // The map is built only once, so later Init calls keep it. A duplicate factoryID makes
            // Add throw ArgumentException. For example, factories with IDs {10, 42} map 10 to 0
            // and 42 to 1.
            if (m_factoryIdToIdx == null) {
                count = m_factoriesInfo.Length;
                m_factoryIdToIdx = new Dictionary<int, int>(count);
                for (int i = 0; i < count; ++i) {
                    m_factoryIdToIdx.Add(m_factoriesInfo[i].factoryID, i);
                }
            }
        }

        /// <summary>
        /// An unknown factoryID throws KeyNotFoundException from the map lookup; configIdx defaults
        /// to 0.
        /// </summary>
        public UnityEngine.Object LoadPrefabInstance(int factoryID, int configIdx=0) { return m_factoriesInfo[m_factoryIdToIdx[factoryID]].factory.LoadPrefabInstance(configIdx); }
        public UnityEngine.Object LoadPrefabInstanceByIdx(int factoryIdx, int configIdx = 0) { return m_factoriesInfo[factoryIdx].factory.LoadPrefabInstance(configIdx); }

        public void LoadPrefabInstanceAsync(int factoryID, int configIdx = 0) { m_factoriesInfo[m_factoryIdToIdx[factoryID]].factory.LoadPrefabInstanceAsync(configIdx); }

        public void ChangeConfig(int factoryID, UnityEngine.Object prefabInstance, int configIdx) { m_factoriesInfo[m_factoryIdToIdx[factoryID]].factory.ChangeConfig(prefabInstance, configIdx); }
        public void ChangeConfigByIdx(int factoryIdx, UnityEngine.Object prefabInstance, int configIdx) { m_factoriesInfo[factoryIdx].factory.ChangeConfig(prefabInstance, configIdx); }


        public int GetFactoriesCnt() { return m_factoriesInfo.Length; }
    }
}
