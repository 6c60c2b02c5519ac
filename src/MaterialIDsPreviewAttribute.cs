/*
 * Property attribute that carries the chosen object type for a field; GROUND is the only type
 * defined.
 */
using UnityEngine;

public class MaterialIDsPreviewAttribute : PropertyAttribute {
    public enum MaterialObjectType
    {
        GROUND = 0
    }
    public MaterialObjectType m_objectType;

    public MaterialIDsPreviewAttribute(MaterialObjectType objectType)
    {
        m_objectType = objectType;
    }
}
