using UnityEngine;

public class ShowOnlyForPlatform : MonoBehaviour {
	
	public bool iOS;
	public bool android;
	public bool web;
	// Use this for initialization
	void Start () {
		// The object stays active only when the flag of the platform built for is ticked.
#if UNITY_IPHONE
		gameObject.SetActive(iOS);
#elif UNITY_WEBPLAYER
		gameObject.SetActive(web);
#else
		gameObject.SetActive(android);
#endif
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
