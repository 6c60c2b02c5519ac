/*
 * Deactivates its own GameObject as soon as it wakes, whatever the build.
 */
using UnityEngine;

namespace UnityCustom.Debugging
{
#region classes
	public class DeactivateIfNotDebugging : MonoBehaviour
	{
		#region Init
		private void Awake()
		{
			gameObject.SetActive( false );
		}
		#endregion Init
	}
#endregion classes
}
