using UnityEngine;

/// <summary>
/// Marker component; rails without SideLeftWall go to the right unused pool.
/// </summary>
public class SideRightWall : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
