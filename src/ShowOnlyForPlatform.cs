using UnityEngine;

public class ShowOnlyForPlatform : MonoBehaviour {
	
	public bool iOS;
	public bool android;
	public bool web;
	// Use this for initialization
	void Start () {
		// The object stays active only when android is ticked.
		gameObject.SetActive(android);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
