using UnityEngine;

/// <summary>
/// C# Singleton template so we don't have a constant instance of the class
/// but it is looked up when requested.
/// </summary>
public abstract class Singleton< T > : MonoBehaviour where T : MonoBehaviour
{
	#region members
	/// <summary>
	/// One static per closed type T, shared by all instances of that type.
	/// </summary>
	protected static T		s_instance;
	#endregion members
	
	#region functions
	/// <summary>
	/// If s_instance already exists, just return it. Else find it in the scene and return that.
	/// </summary>
	public static T Instance
	{
		get
		{
			// Lazy lookup. It returns null when no active T exists in the scene.
			if (s_instance == null)
				s_instance = (T) FindObjectOfType(typeof(T));
 
			return s_instance;
		}
		set
		{
			// Overwrites the cached instance without any check.
			s_instance = value;
		}
	}
	#endregion
}
