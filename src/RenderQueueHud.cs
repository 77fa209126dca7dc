using UnityEngine;

public class RenderQueueHud : MonoBehaviour {
	public int queue = 3005;
	// Use this for initialization
	void Start () {
		// Queue 3005 draws just after Unity's Transparent queue (3000).
		GetComponent<Renderer>().material.renderQueue = queue;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
