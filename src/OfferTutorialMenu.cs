using UnityEngine;

public class OfferTutorialMenu : MonoBehaviour {

	public Button noThanks;
	public Button yesTutorial;

	// Use this for initialization
	void Start () {
		noThanks.clickDelegate = NoThanksClick;
		yesTutorial.clickDelegate = YesTutorialClick;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Declining the tutorial also sets TUTORIAL_EVER_MADE, so the offer is not shown again.
	/// </summary>
	void NoThanksClick()
	{
		PlayerPrefs.SetInt("TUTORIAL_EVER_MADE", 1);
		PlayerPrefs.Save();
		AutoFade.LoadLevel("Ingame");
	}

	void YesTutorialClick()
	{
		AutoFade.LoadLevel("Tutorial");

	}
}
