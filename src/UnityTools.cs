/*
 * Gives every mesh on an object and on all its descendants a very large bounds box centred at the
 * origin, so Unity's bounds-based culling treats them as always in view.
 */
using Ranger;
using UnityEngine;

public abstract class UnityTools {

	public static void SetBoundsToInfinity(GameObject gameObject) {
		MeshFilter[] mfs = gameObject.GetComponents<MeshFilter>();
		foreach (MeshFilter meshFilter in mfs) {
			if (meshFilter.mesh != null) {
				meshFilter.mesh.bounds = new Bounds(Vector3.zero, new Vector3(1E18f, 1E18f, 1E18f));
			}
		}
		foreach (Transform child in gameObject.transform) {
			SetBoundsToInfinity(child.gameObject);
		}
	}
}
