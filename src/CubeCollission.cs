using UnityEngine;

/// <summary>
/// Forwards trigger hits from the mesh child to the main cube controller.
/// </summary>
public class CubeCollission : MonoBehaviour {
	public MainCubeController dispatchTo;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other){
		dispatchTo.OnTriggerEnter(other);
	}
}
