using UnityEngine;

/// <summary>
/// Holds no behaviour; both methods are empty.
/// </summary>
public class MenuCamera : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
