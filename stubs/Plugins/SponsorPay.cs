// Stands in for the SponsorPay ad SDK's Unity plugin (rewarded video): a small replacement written
// from its caller, FyberController. No ad service is rebuilt: answers come on a later frame, from
// two static settings that only a test changes.
using System;
using UnityEngine;

namespace SponsorPay {

	public class SponsorPayPlugin {

		public static bool offersAvailable = true;			// a request answers true, or false (no offers)
		public static string videoResult = "CLOSE_FINISHED";	// or "CLOSE_ABORTED"

#pragma warning disable 67	// no native side and no request errors here, so these two are never raised
		public event Action<string> OnNativeExceptionReceived;
		public event Action<string> OnBrandEngageRequestErrorReceived;
#pragma warning restore 67
		public event Action<string> OnBrandEngageResultReceived;
		public event Action<bool> OnBrandEngageRequestResponseReceived;

		// frame is counted by the host's LateUpdate; an answer is due once frame reaches it (0 = none),
		// so it never arrives in the frame it was asked in.
		internal int frame, requestDue, videoDue;

		public void Start (string appId, string userId, string securityToken) {
		}

		public void RequestBrandEngageOffers (string currencyName, bool queryVCS) {
			requestDue = frame + 1;
		}

		public void StartBrandEngage () {
			videoDue = frame + 1;
		}

		internal void Deliver () {
			if (requestDue > 0 && frame >= requestDue) {
				requestDue = 0;
				if (OnBrandEngageRequestResponseReceived != null) OnBrandEngageRequestResponseReceived(offersAvailable);
			}
			if (videoDue > 0 && frame >= videoDue) {
				videoDue = 0;
				if (OnBrandEngageResultReceived != null) OnBrandEngageResultReceived(videoResult);
			}
		}
	}
}

public class SponsorPayPluginMonoBehaviour : MonoBehaviour {

	static SponsorPayPluginMonoBehaviour host;
	SponsorPay.SponsorPayPlugin plugin;

	// Made on first use, and again once its object was destroyed; it survives level loads.
	public static SponsorPay.SponsorPayPlugin PluginInstance {
		get {
			if (!host) {
				GameObject go = new GameObject("SponsorPayPlugin");
				DontDestroyOnLoad(go);
				host = go.AddComponent<SponsorPayPluginMonoBehaviour>();
				host.plugin = new SponsorPay.SponsorPayPlugin();
			}
			return host.plugin;
		}
	}

	void Update () {
		plugin.Deliver();
	}

	void LateUpdate () {
		plugin.frame++;
	}
}
