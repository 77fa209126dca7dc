/*
 * Drives one pooled city block: Initialize resets its frame count and, when animated, grows the
 * meshes child from zero scale to a flat footprint and then to full height. AnimateDestroyOnDie
 * sinks the meshes and makes Update jitter the whole block every frame.
 */
using UnityEngine;
using System.Collections;

public class BuildingBlockManager : MonoBehaviour {
	private Camera cam;
	
	public Transform meshes;
	
	private bool activated;
	
	/// <summary>
	/// Counted up each frame from Initialize; the city manager only returns a block to its pool
	/// once this exceeds 200.
	/// </summary>
	public int framesFromCreation = 0;
	
	public bool isWall;
	public int blockId;
	
	private bool animatingDestroyOnDie;
	
	public float quantity = 1; // 1 for 50%, bigger if more 2 more common, lower for less likelyhood

	private float animationDuration = 4f;

	// Use this for initialization
	void Start () {
		if(cam==null)
			cam = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
		framesFromCreation++;
		
		if(animatingDestroyOnDie){
			Vector3 newpos = transform.position;
			newpos+=Random.insideUnitSphere*0.5f;
			transform.position = newpos;
		}
	}
	
	public void Initialize(bool animated){
		if(cam==null)
			cam = Camera.main;
		
		framesFromCreation = 0;
		
		// Blocks within 250 units of the camera grow in 1 second instead of the default 4.
		if(animated && Vector3.Distance(transform.position,cam.transform.position)<250)
			animationDuration = 1f;
		
		if(animated){
			Vector3 newScale = new Vector3(0,0,0);
			meshes.localScale = newScale;
			StartCoroutine(Animate());
		}
	}
	
	IEnumerator Animate(){
		iTween.ScaleTo(meshes.gameObject,new Vector3(1,0,1),animationDuration/2);
		yield return new WaitForSeconds(animationDuration/2);
		iTween.ScaleTo(meshes.gameObject,new Vector3(1,1,1),animationDuration/2);
	}
	
	public void AnimateDestroyOnDie(){
		iTween.MoveTo(meshes.gameObject,iTween.Hash(
			"y",-100,
			"time",.5,
			"delay",Random.Range(0f,.2f),
			"easeType","easeInOutQuad"
		));
		animatingDestroyOnDie = true;
	}
	
}
