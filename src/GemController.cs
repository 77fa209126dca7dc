/*
 * Places a gem in its lane with random rotations and removes it once the main cube's tposition is
 * more than 0.5 ahead. Taken runs once: it hides the gem mesh, grows effectMesh from 0.7 to 3 at
 * 30 units per second, about 0.08 s, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class GemController : MonoBehaviour {

	public int lane;
	public float tposition;
	public Transform gemMesh;
	public Transform effectMesh;
	
	public MainCubeController mainCube;
	
	bool wasTaken = false;
	
	// Use this for initialization
	void Start () {
		Vector3 r = gemMesh.localPosition;
		r.x = lane;
		r.y = -0.5f;
		gemMesh.localPosition = r;
		
		gemMesh.Rotate(new Vector3( Random.Range(0,360), Random.Range(0,360), Random.Range(0,360)));
		
		r.y = 0;
		effectMesh.localPosition = r;
		effectMesh.Rotate(new Vector3( Random.Range(0,360), Random.Range(0,360), Random.Range(0,360)));
		effectMesh.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if(tposition < (mainCube.tposition - 0.5f)) {
			Destroy(gameObject);
		}
	}
	
	
	public void Taken() {
		// Blocks repeat pickups from starting a second coroutine.
		if(wasTaken) return;
		wasTaken = true;
		
		StartCoroutine(Taken_cr());
	}
	
	IEnumerator Taken_cr()  {
		gemMesh.gameObject.SetActive(false);
			
			
		float scale = 0.7f;
		while(scale < 3.0f) {
			scale += Time.deltaTime*30;
			Vector3 scal;
			scal.x = scal.y = scal.z = scale;
			effectMesh.localScale = scal;
			yield return 0;
		}
			
		Destroy(gameObject);
		
	}
	
	public void Explode() {
	}

	public void DisableCollider() {
		Collider c = gameObject.GetComponent<Collider>();
		
		if(c != null)
			Destroy(c);
	}
}
