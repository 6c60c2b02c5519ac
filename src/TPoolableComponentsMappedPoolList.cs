using UnityEngine;

/// <summary>
/// Class that maps multiple TPoolableComponentPool using the id of the component.
/// Useful when you want to make temp available components that are different, but still poolable
/// Not used yet
/// </summary>
public class TPoolableComponentsMappedPoolList<T> where T : Component, IPoolableObject 
{
}
