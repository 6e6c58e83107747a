/*
 * Holds a cube's base scale, hidden from the Inspector.
 */
using UnityEngine;

public class CubeInformations : MonoBehaviour {

	[HideInInspector]
	public Vector3 BaseScale;
}
