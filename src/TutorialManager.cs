/*
 * Runs a step-by-step tutorial. Start hides every message, resets the stored step counter to 0 and
 * shows the first message. Each frame, Update advances one step either when the shown message's
 * continue button has been clicked or when the cube reports the action that steps 0, 1, 2, 5 or 7
 * require. AdvanceLevel increments the counter and shows the matching message. Past the last
 * message it records that the tutorial was completed and loads the Story scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
	public TutorialMessage[] stepsMessages;
	TutorialMessage shownMessage;
	public MainCubeController mainCube;
	bool finished;
	public Button quitTutorial;

	public TrackManager trackManager;
	TutorialMessage lastContinueClicked;

	/// <summary>
	/// Stored in PlayerPrefs, so every read and write goes through the preferences store rather
	/// than a field.
	/// </summary>
	public static int currentLevel{
		get{return PlayerPrefs.GetInt("TUTORIAL_LEVEL",0);}
		set{PlayerPrefs.SetInt("TUTORIAL_LEVEL",value);}
	}

	void Start ()
	{
		foreach(TutorialMessage tm in stepsMessages)
		{
			tm.gameObject.SetActive(true);
			tm.HideMessage(false);
		}

		currentLevel = 0;

		ShowMessage(0);

		quitTutorial.clickDelegate = QuitTutorialClick;

		MusicManager.instance.menuMusic.FadeOut(.5f);

	}
	void Update ()
	{
		if(finished)
			return;
	
		// A message's continueClicked flag is never reset, so comparing against
		// lastContinueClicked keeps one click from advancing more than once.
		if(shownMessage != null && shownMessage.continueButton != null && shownMessage.continueClicked && shownMessage != lastContinueClicked)
		{
			lastContinueClicked = shownMessage;
			AdvanceLevel();
			return;
		}


		if(currentLevel == 0 && mainCube.everMovedLeft && mainCube.everMovedRight)
		{
			AdvanceLevel();
			return;
		}

		if(currentLevel == 1 && mainCube.everGotAEvdetraStuck)
		{
			AdvanceLevel();
			return;
		}

		if(currentLevel == 2 && mainCube.everUnstickWithEvdetra)
		{
			AdvanceLevel();
			return;
		}

		if(currentLevel == 5 && mainCube.everUnstickWithWall)
		{
			AdvanceLevel();
			return;
		}

		if(currentLevel == 7 && mainCube.everCollectedAGem)
		{
			AdvanceLevel();
			return;
		}
	}

	void QuitTutorialClick()
	{
		finished = true;
		MusicManager.instance.menuMusic.FadeInContinue(4);
		AutoFade.LoadLevel("Story");
	}

	void AdvanceLevel()
	{
		currentLevel ++;


		if(currentLevel == 5)
		{
			AdvancedToLevel5();
		}


		// With 8 messages, advancing from step 7 to 8 ends the tutorial instead of indexing past
		// the array.
		if(currentLevel >= stepsMessages.Length)
		{
			PlayerPrefs.SetInt("TUTORIAL_EVER_MADE",1);
			PlayerPrefs.Save();
			finished = true;
			MusicManager.instance.menuMusic.FadeInContinue(4);
			AutoFade.LoadLevel("Story");
			return;
		}

		ShowMessage(currentLevel);
	}

	void AdvancedToLevel5()
	{
		trackManager.AddCubeStickedForTutorialStep();
	}
	
	void ShowMessage(int index)
	{
		StartCoroutine(ShowMessage_cr(index));
	}

    IEnumerator ShowMessage_cr(int index)
    {
		if(shownMessage != null)
		{
			shownMessage.HideMessage(true);
			// Lets the previous message begin sliding away before the next one starts typing.
			yield return new WaitForSeconds(.2f);
		}

		shownMessage = stepsMessages[index];
		shownMessage.ShowMessage();
    }
}
