/*
 * Continues the menu music with a 2 s fade and wires the play and about buttons; play resets the
 * GameManager mode flags, picks a fresh random seed and loads the Story scene.
 */
using UnityEngine;

public class PlayMenuManager : MonoBehaviour
{
	public Button playButton;
	public Button aboutButton;


	void Start ()
	{
		MusicManager.instance.menuMusic.FadeInContinue(2);
		playButton.clickDelegate = ClickPlay;
		aboutButton.clickDelegate = ClickAbout;
	}
	void Update ()
	{
	}

	void ClickPlay()
	{
		GameManager.instance.currentGameIsDaily = false;
		GameManager.instance.currentGameIsEasy = false;
		GameManager.instance.startAtPosition = 0;
		PRandom.SetRandomSeed();
		StartGame();
	}

	void ClickAbout()
	{
		AutoFade.LoadLevel("About");
	}

	void StartGame()
	{
		AutoFade.LoadLevel("Story");
	}
}
