namespace UnityCustom
{
	/// <summary>
	/// How a resource pack loads its resources before a scene starts (ResourcePackContainer.TryPreloadResources).
	/// </summary>
	public enum PreloadType
	{
		NONE,
		ASYNC,
		IMMEDIATE,
		PRELOAD_DEPENDENT_RESOURCES_ASYNC
	}
}
