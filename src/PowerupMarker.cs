/*
 * Puts a power-up at a spline time and lane, then watches for the cube passing it. MoveToPosition
 * places and arms the marker; Update compares the marker's time with the cube's time each frame
 * and reports the pickup once, on the frame the cube crosses it in the same lane.
 */
using UnityEngine;

public class PowerupMarker : MonoBehaviour {
	
	public SplineManager spline;
	public MainCubeController mainCube;
	public Transform mainContainer;
	
	private float tpos;
	private bool powerWasAhead;
	/// <summary>
	/// Starting as true keeps the marker inert until MoveToPosition arms it.
	/// </summary>
	private bool pickedUp = true;
	private int lane;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		bool powerIsAhead = tpos > mainCube.tposition + 0.02f;
		// It fires only when the previous frame saw the marker ahead and this frame does not, so
		// it triggers on the crossing frame alone.
		if(!pickedUp && !powerIsAhead && powerWasAhead && lane == mainCube.lane ){
			PickItUp();
		}
		powerWasAhead = powerIsAhead;
	}
	private void PickItUp(){
		pickedUp = true;
		mainCube.PowerPickedUp();
	}
	
	public void MoveToPosition(float position, int alane){
		pickedUp = false;
		lane = alane;
		tpos = position;
		Vector3 curPos = spline.GetPositionAtTime(position);
		transform.position = curPos; 
		// Each lane shifts the container sideways by 1.1 units, so lane -1 gives x = -1.1.
		mainContainer.transform.localPosition = new Vector3(lane*1.1f,0,0);
		
		Quaternion rot = spline.GetRotationAtTime(position); 
		transform.rotation = rot;
	}
}
