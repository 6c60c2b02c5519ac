/*
 * Property attribute for a field that carries the enum type given to it.
 */
using UnityEngine;
using System;

public class IDsMaskAttribute : PropertyAttribute
{
    public Type m_maskEnum; 

    public IDsMaskAttribute(Type maskEnum)
    {
        m_maskEnum = maskEnum;
    }
}
