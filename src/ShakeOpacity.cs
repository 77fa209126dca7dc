using UnityEngine;

public class ShakeOpacity : MonoBehaviour {
	
	public float min = 0.7f;
	public float max = 1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Color c = GetComponent<Renderer>().material.color;
		// A fresh random alpha each frame flickers between min and max.
		c.a = Random.Range(min,max);
		GetComponent<Renderer>().material.color = c;
		
	}
}
