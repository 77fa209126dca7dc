/*
 * Wires the close, rate and more-games buttons to their handlers and scrolls the sky background
 * each frame; closing loads the Story scene.
 */
using UnityEngine;

public class AboutMenuManager : MonoBehaviour
{
	public Button closeButton;
	public Button rateButton;
	public Button moreGamesButton;

	public Transform skyBg;
	private float tme = 0;
	void Start ()
	{
		closeButton.clickDelegate = ClickClose;
		moreGamesButton.clickDelegate = ClickMoreGames;
		rateButton.clickDelegate = ClickRate;
	}
	
	void Update ()
	{
		// tme accumulates elapsed seconds, so the horizontal texture offset moves 10 texture
		// widths per second to the left.
		tme+=Time.deltaTime;
		skyBg.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(-tme*10, 0));
	}
	
	void ClickClose()
	{
		AutoFade.LoadLevel("Story");
	}

	void ClickRate()
	{
		SocialManager.instance.RateApp("YOUR_APP_STORE_ID");
	}

	void ClickMoreGames()
	{
		SocialManager.instance.OpenStoreMoreGames();
	}
}
