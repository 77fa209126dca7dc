/*
 * Gives a pilot a random look on start: the hair and the beard are each either hidden or given a
 * random texture from their own array.
 */
using UnityEngine;

public class PilotMenuBody : MonoBehaviour {	
	
	public Transform hairMesh;
	public Transform beardMesh;
	public Texture2D[] hairs;
	public Texture2D[] bears;

	// Use this for initialization
	void Start () {
		// The integer Random.Range excludes its upper bound, so the index runs from -1 to Length-1
		// and -1 hides the mesh; with 3 hairs each outcome has a 1 in 4 chance, and an empty array
		// always hides it.
		int hIndex = Random.Range(-1,hairs.Length);
		int bIndex = Random.Range(-1,bears.Length);
		if(bIndex == -1){
			beardMesh.gameObject.SetActive(false);
		}else{
			beardMesh.GetComponent<Renderer>().material.SetTexture("_MainTex", bears[bIndex]);
		}
		if(hIndex == -1){
			hairMesh.gameObject.SetActive(false);
		}else{
			hairMesh.GetComponent<Renderer>().material.SetTexture("_MainTex", hairs[hIndex]);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
