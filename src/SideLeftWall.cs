using UnityEngine;



/// <summary>
/// Marker component; RailShaper checks for it to pick the left unused pool.
/// </summary>
public class SideLeftWall : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
