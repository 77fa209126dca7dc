using UnityEngine;

public class PointLightManager : MonoBehaviour {
	public Transform mainCube;
	private Vector3 deltaPos;

	// Use this for initialization
	void Start () {
		// Offset is captured once, so the light keeps its starting position relative to the cube.
		deltaPos = transform.position - mainCube.position;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		transform.position = mainCube.position+deltaPos;
	}
}
