/*
 * Property attribute with no data, used only as a marker on a field.
 */
using UnityEngine;

public class MaterialPreviewAttribute : PropertyAttribute
{
    public MaterialPreviewAttribute()
    {

    }
}
