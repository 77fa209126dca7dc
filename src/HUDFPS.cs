using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	
	
	/// <summary>
	/// Measured in scaled seconds, since timeleft counts down by deltaTime.
	/// </summary>
	public float updateInterval = 0.5f;
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	
	private float timeleft; // Left time for current interval
	
	public GUIText hwspeed;
	
	void Start()
	{
		// Needs a GUIText on the same object; without one the script disables itself.
		if(!GetComponent<GUIText>())
		{
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		timeleft = updateInterval;  
		
		if(hwspeed != null) {
			hwspeed.text = "HWSPEED " + HWInfo.score;
		}
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Averages per-frame rates in unscaled terms. E.g. frames of 1/60 s and 1/30 s show 45,
		// not 40.
		accum += 1f/Time.unscaledDeltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display no fractional digits (F0 format)
			float fps = accum/frames;
			string format = System.String.Format("{0:F0} FPS",fps);
			GetComponent<GUIText>().text = format;
			
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
