/*
 * Serializable settings that enable a renderer and optionally override its position and rotation
 * with the given vectors.
 */
using System;
using UnityEngine;

namespace UnityCustom.ResourcesManagement.Factories
{
    [Serializable]
    public class BaseRendererConfig
    {
        [Header("General")]
        public bool m_enableRenderer;
        [Header("Location")]
        public bool m_changePosition = false;
        public bool m_changeRotation = false;
        public Vector3 m_position = Vector3.zero;
        public Vector3 m_rotation = Vector3.zero;
    }
}
