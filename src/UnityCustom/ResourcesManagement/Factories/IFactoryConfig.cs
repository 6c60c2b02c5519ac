/*
 * Abstract ScriptableObject base whose only member is an empty, overridable PreloadResources hook.
 */
using UnityEngine;

namespace UnityCustom.ResourcesManagement.Factories {
	public abstract class IFactoryConfig : ScriptableObject {

	    public virtual void PreloadResources() { }
    }
}
