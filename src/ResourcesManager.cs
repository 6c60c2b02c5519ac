/*
 * Serializable resource entries: a checked path plus runtime-only slots for the loaded object and
 * pending bundle request, with pool-size and ID variants.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ResourceInfo
{
	[ResourceNameChecker]
	public string resourcePath;
	[NonSerialized]
	public GameObject loadedResource;
	[NonSerialized]
	public AssetBundleRequest m_resourceRequest;
}

[System.Serializable]
public class PoolableResourceInfo : ResourceInfo
{
	public int poolSize = 1;
	public int startingPoolSize = -1;
}

[System.Serializable]
public class PoolableResourceInfoWithID : PoolableResourceInfo
{
	public int resourceID;
}
