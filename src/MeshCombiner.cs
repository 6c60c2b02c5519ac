/*
 * Context-menu action that merges the shared mesh of every MeshFilter in this subtree, this
 * object's own included, into one new mesh on this object's filter, keeping each source as its own
 * submesh and baking in its world transform.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshCombiner : MonoBehaviour {
	
	[ContextMenu ("Combine Meshes")]
	void CombineMeshes () {
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		
		for(int i = 0; i < meshFilters.Length; i++){	
			combine[i].mesh = meshFilters[i].sharedMesh;
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			meshFilters[i].gameObject.SetActive(false);
		}
		
		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, false, true);
		// The loop also deactivated this object, because GetComponentsInChildren returns its own
		// filter too, so it is turned back on here.
		transform.gameObject.SetActive(true);
	}
}
