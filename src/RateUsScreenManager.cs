/*
 * Wires the three buttons of the rating prompt when it starts and records that the prompt was
 * shown; each choice then loads a scene through AutoFade.
 */
using UnityEngine;


public class RateUsScreenManager : MonoBehaviour {
	
	public Button rate;
	
	public Button notNow;
	
	public Button never;

	// Use this for initialization
	void Start () {
		notNow.clickDelegate = NotNowClick;
		rate.clickDelegate = RateClick;
		never.clickDelegate = NeverClick;
		
		// The prompt counts as asked as soon as it is shown, before the user chooses anything.
		SocialManager.instance.WeAskedTheUserToRateTheApp();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void RateClick(){
		SocialManager.instance.RateApp("YOUR_APP_ID");
		AutoFade.LoadLevel("ThanksForRating");
	}
	void NotNowClick(){
		AutoFade.LoadLevel("Ingame");
	}
	/// <summary>
	/// Unlike NotNowClick, this also records the opt-out before returning to Ingame.
	/// </summary>
	void NeverClick(){
		SocialManager.instance.WeShouldNotAskAgainToRateTheApp();
		AutoFade.LoadLevel("Ingame");
	}
}
