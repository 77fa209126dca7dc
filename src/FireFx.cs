using UnityEngine;

public class FireFx : MonoBehaviour {
	
	float pulseSpeed = 0;
	
	// Use this for initialization
	void Start () {
		pulseSpeed = Random.Range(80.0f,150.0f);
	}
	
	// Update is called once per frame
	void Update () {
		// Width swings between 0.13 and 0.39. Each instance has its own random speed, so flames do
		// not pulse together.
		float t = (Mathf.Sin(Time.time*pulseSpeed)+2.0f)*0.13f;
		Vector3 r = transform.localScale;
		r.x = t;
		transform.localScale = r;
	}
}
