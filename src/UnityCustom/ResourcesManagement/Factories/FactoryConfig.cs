/*
 * ScriptableObject holding mesh configurations readable by index, with a PreloadResources hook
 * that does nothing here. OnDestroy goes through DestroyCommon, which clears the array and sets it
 * to null.
 */
using UnityEngine;
using System;

namespace UnityCustom.ResourcesManagement.Factories
{
    public class FactoryConfig : ScriptableObject {

        [SerializeField]
        protected MeshConfig[] m_meshConfigs;

        private void OnDestroy() {
            DestroyCommon();
        }

        protected void DestroyCommon() {
            if (m_meshConfigs != null) {
                Array.Clear(m_meshConfigs, 0, m_meshConfigs.Length);
                m_meshConfigs = null;
            }
        }

        public int MeshConfigsCnt { get { return m_meshConfigs.Length; } }

        public MeshConfig GetMeshConfig(int configIdx) { return m_meshConfigs[configIdx]; }

        public virtual void PreloadResources() { }
    }
}
