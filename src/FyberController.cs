using UnityEngine;

/// <summary>
/// Wraps the SponsorPay rewarded video and survives scene loads. Callers hook the delegates to
/// learn when a video is ready, finished or cancelled.
/// </summary>
public class FyberController : MonoBehaviour {
	
	// Standard SponsorPay plugin
	private SponsorPay.SponsorPayPlugin sponsorPayPlugin;
	
	private bool isVideoAvailable = false;

	// Video event delegates
	public System.Action videoFinishedDelegate;
	public System.Action videoCancelledDelegate;
	public System.Action videoReadyDelegate;

	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(gameObject);
	}
	void Start () {
		string appid = "YOUR_APP_ID";
		string userid = null;
		string key  = "YOUR_SECURITY_TOKEN";
		
		appid = "YOUR_APP_ID"; key  = "YOUR_SECURITY_TOKEN";
		
		
		// Event handlers are registered after Start, so results only arrive once this has run.
		sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;

		sponsorPayPlugin.Start( appid, userid, key );

		// Register for native exceptions, MBE events, and MBE request responses.
		sponsorPayPlugin.OnNativeExceptionReceived += OnNativeExceptionReceivedFromSDK;
		sponsorPayPlugin.OnBrandEngageResultReceived += OnMBEResultReceived;
		sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
		sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
		

		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	
	/// <summary>
	/// Callback method to receive native SDK exceptions
	/// </summary>
	/// <param name='message'>
	/// Message.
	/// </param>
	public void OnNativeExceptionReceivedFromSDK( string message)
	{
	}
	
	/// <summary>
	/// Callback method to get SponsorPay MBE request response.
	/// </summary>
	/// <param name='offersAvailable'>
	/// A boolean value that indicates if offers are available at the given uri 
	/// </param>
	public void OnSPBrandEngageResponseReceived(bool offersAvailable)
	{
		// videoReadyDelegate fires only when offers exist. An error clears availability without
		// calling it.
		isVideoAvailable = offersAvailable;
		
		if(isVideoAvailable && videoReadyDelegate != null) {
			videoReadyDelegate();
		}
	}
	
	/// <summary>
	/// Callback method to get SponsorPay MBE Request errors
	/// </summary>
	/// <param name='message'>
	/// error message.
	/// </param>
	public void OnSPBrandEngageErrorReceived (string message)
	{
		isVideoAvailable = false;
	}
	
	
	
	public void RequestVideo() {
		// Fetches the plugin again, so a request works even before Start has stored it.
		sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		
		// The outcome comes back only through the response or error callbacks.
		sponsorPayPlugin.RequestBrandEngageOffers( "continue", false );
	}
	
	public bool IsVideoAvailable() {
		return isVideoAvailable;
	}
	
	public void PlayVideo() {
		
		// Cleared before playing, so another RequestVideo is needed before the next play.
		isVideoAvailable = false;
		
		sponsorPayPlugin.StartBrandEngage();
	}
	

	
	// Method to process MBE SDK events
	public void OnMBEResultReceived (string message)
	{
		// Only CLOSE_FINISHED counts as completed. Aborted or error results cancel, and any other
		// message is ignored.
		if(message == "CLOSE_FINISHED") {
			if(videoFinishedDelegate != null) videoFinishedDelegate();
		}
		else if(message == "CLOSE_ABORTED" || message == "ERROR") {
			if(videoCancelledDelegate != null) videoCancelledDelegate();
		}
	}
	
}
