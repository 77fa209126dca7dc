/*
 * Binds four menu buttons: one opens an email draft through ShareManager, one requests an app
 * rating, one opens the store's more-games page and one returns to the Story scene.
 */
using UnityEngine;

public class FeedbackMenu : MonoBehaviour {

	public Button tellUs;
	public Button rate;
	public Button moreGames;
	public Button back;

	// Use this for initialization
	void Start () {
		// Handlers are assigned in Start, so all four Button fields must be set before the scene
		// runs.
		tellUs.clickDelegate = TellUsClick;
		rate.clickDelegate = RateClick;
		moreGames.clickDelegate = MoreGamesClick;
		back.clickDelegate = BackClick;

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void TellUsClick()
	{
		ShareManager.instance.ComposeEmail("info@studio.example", "I've got some ideas for Evdetra!", "Hey, I've got the next ideas to help improving Evdetra:");
	}

	void RateClick()
	{
		SocialManager.instance.RateApp("YOUR_APP_STORE_ID");
	}
	
	void MoreGamesClick()
	{
		SocialManager.instance.OpenStoreMoreGames();
	}

	void BackClick()
	{
		AutoFade.LoadLevel("Story");
	}
}
