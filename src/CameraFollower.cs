/*
 * Places the camera each LateUpdate on the spline a set distance behind the followed cube's track
 * position, raised off the track and aimed at a point lookForward ahead. Shake adds jitter that
 * decays over time, and Widen and UnWiden ease the field of view towards 120 or 60 degrees.
 */
using UnityEngine;

public class CameraFollower : MonoBehaviour {
	public MainCubeController toFollow;

	public SplineManager spline;
	
	public bool superNear;
	
	public float distance = 1f;
	public float lookForward = 1f;
	public float height = 1f;
	
	private bool doWiden = false;
	private bool unWiden = true;
	private float shaking = 0;
	// Use this for initialization
	void Start () {
		if(superNear){
			distance = 0.03f;
			lookForward = 0.2f;
			height = 0.8f;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		float ftposition = toFollow.tposition;
		
		Vector3 nposition = spline.GetPositionAtTime(ftposition-distance);
		
		Vector3 aheadPosition = spline.GetPositionAtTime(ftposition-distance+0.2f);
		
		Quaternion nrotation = spline.GetRotationAtTime(ftposition-distance+0.1f);
		
		Vector3 lookA = Vector3.Cross(aheadPosition-nposition,new Vector3(0,1,0));
		
		// Crossing the track direction with its sideways vector and negating gives the part of
		// world up perpendicular to the track, so the camera also rises correctly on sloped track.
		Vector3 lookB = -Vector3.Cross(aheadPosition-nposition,lookA);
		
		lookB = lookB.normalized*height;
		
		nposition.y+=height*0.5f;
		
		nposition += lookB*0.5f;
		
		transform.position = nposition;
		
		transform.LookAt(spline.GetPositionAtTime(ftposition+lookForward));
		
		if(shaking>0){
			shaking-=Time.deltaTime;
			
			// Jitter is added after LookAt, so it moves the camera without changing its aim; its
			// radius shrinks as shaking falls by one per second.
			nposition += Random.insideUnitSphere*shaking*0.5f;
			
			transform.position = nposition;
		}else
			shaking=0;
		
		if(doWiden){
			float currentFov = GetComponent<Camera>().fieldOfView;
			currentFov = Mathf.Lerp(currentFov,120,Time.deltaTime*5);
			
			GetComponent<Camera>().fieldOfView = currentFov;
		}
		
		if(unWiden){
			float currentFov = GetComponent<Camera>().fieldOfView;
			currentFov = Mathf.Lerp(currentFov,60,Time.deltaTime*1);
			
			GetComponent<Camera>().fieldOfView = currentFov;
		}
	}
	
	public void Widen(){
		doWiden = true;
	}
	
	public void UnWiden(){
		doWiden = false;
		unWiden = true;
	}
	
	public void Shake(float intensity = 0.2f){
		shaking+=intensity;
	}
}
