// Part of the stand-in for the Unity engine (stubs/UnityEngine): Input (keys, touches, GPS location) and Screen.
namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct LocationInfo
	{
		public float latitude { get; internal set; }
		public float longitude { get; internal set; }
	}

	// The GPS device: it has a fix only when the host gave one (EngineHost.SetLocation).
	public class LocationService
	{
		public bool isEnabledByUser { get { return EngineHost.hasFix; } }
		public LocationServiceStatus status { get; internal set; }
		public LocationInfo lastData
		{
			get
			{
				LocationInfo i = new LocationInfo();
				if (status == LocationServiceStatus.Running) { i.latitude = EngineHost.latitude; i.longitude = EngineHost.longitude; }
				return i;
			}
		}
		public void Start(float desiredAccuracyInMeters)
		{
			// The status settles at once. Unity's service passes through Initializing for a while
			// before Running or Failed.
			status = EngineHost.hasFix ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
		}
		public void Stop() { status = LocationServiceStatus.Stopped; }
	}

	public static class Input
	{
		public static readonly LocationService location = new LocationService();

		public static bool GetKeyDown(KeyCode key) { return System.Array.IndexOf(EngineHost.keys, key) >= 0; }
		public static int touchCount { get { return EngineHost.touches.Length; } }
		public static Touch GetTouch(int index) { return EngineHost.touches[index]; }
		public static Touch[] touches { get { return (Touch[])EngineHost.touches.Clone(); } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed size in this stub; Unity reports the actual screen or window size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}
}
