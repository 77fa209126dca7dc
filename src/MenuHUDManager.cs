using UnityEngine;

/// <summary>
/// Resets the time scale and the frame-rate target when the menu loads.
/// </summary>
public class MenuHUDManager : MonoBehaviour {

	
	public Camera cam;

	// Use this for initialization
	void Start () {
		// A game left paused or slowed would otherwise keep timeScale below 1 in the menu.
		Time.timeScale = 1;
		Application.targetFrameRate = 60;

		//request for a video
		((FyberController)GameObject.FindObjectOfType(typeof(FyberController))).RequestVideo();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void LateUpdate()
	{
	}
	
}
