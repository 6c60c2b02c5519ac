/*
 * Static helpers for a Transform hierarchy: one builds a slash-separated name path upward from an
 * object, the other searches a subtree for the first Transform with a given name.
 */
using UnityEngine;

public static class GameObjectUtils
{
    public static string GetGameObjectPath(GameObject obj, Transform root = null)
    {
        string path = "/" + obj.name;
        // Stops below root, so root's name is left out: C under B under A gives "/A/B/C" with a
        // null root and "/B/C" with root A; a root that is not an ancestor lets the walk reach the
        // top.
        while (obj.transform.parent != root && obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            path = "/" + obj.name + path;
        }
        return path;
    }
    
    public static Transform FindChildInHierarchy(string gameobjectName, Transform root)
    {
        Transform[] allChildren = root.GetComponentsInChildren<Transform>();
        
        for (int i = 0; i < allChildren.Length; ++i)
        {
            if (allChildren[i].name == gameobjectName)
            {
                return allChildren[i];
            }
        }
        return null;
    }
}
