/*
 * Runs the main menu scene: Start binds eight buttons to scene loads or social calls and starts a
 * typewriter coroutine for a random text, and Update scrolls the sky. Text flows from
 * TextsLoader.GetRandom through Wrap into short lines, then Wrap2 joins them with newlines and
 * counts them, and SetText reveals one character every 0.025 s.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class StoryMenuManager : MonoBehaviour
{
	public Button playButton;
	public Button aboutButton;
	public Button highscoresButton;
	public Button achievementsButton;
	public Button moregamesButton;
	public Button toturialButton;
	public Button feedbackButton;
	public Button quitHiddenButton;

	public Transform skyBg;

	public TextMesh textMesh;
	public TextsLoader textsLoader;
	public Transform textContainer0;
	public Transform textContainer;

	private float tme = 0;

	private string textToSet;
	void Start ()
	{
		playButton.clickDelegate = ClickPlay;
		highscoresButton.clickDelegate = ClickHighscores;
		achievementsButton.clickDelegate = ClickAchievements;
		moregamesButton.clickDelegate = ClickMoreGames;
		aboutButton.clickDelegate = ClickAbout;
		toturialButton.clickDelegate = ClickTutorial;
		feedbackButton.clickDelegate = ClickFeedback;
		quitHiddenButton.clickDelegate = ClickQuit;

		StartCoroutine(SetText());

		//that's a hack to achievements work fine in google+
		EvdetraSocial.FixBugAchievementsNotUnlocking();

	}
	
	
	

	void Update ()
	{
		tme+=Time.deltaTime;
		skyBg.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(-tme*10, 0));
	}
	
	void ClickQuit()
	{
		Application.Quit();
	}
	void ClickTutorial()
	{
		AutoFade.LoadLevel("Tutorial");
	}
	void ClickPlay()
	{
		GameManager.instance.currentGameIsDaily = false;
		GameManager.instance.currentGameIsEasy = false;
		GameManager.instance.startAtPosition = 0;
		PRandom.SetRandomSeed();

		StartGame();
	}

	void StartGame()
	{
		// Until the tutorial flag is 1, players go to the tutorial offer scene first.
		bool everMadeTutorial = PlayerPrefs.GetInt("TUTORIAL_EVER_MADE", 0) == 1;
		if (!everMadeTutorial)
		{
			AutoFade.LoadLevel("OfferTutorial");
		}
		else
		{
			AutoFade.LoadLevel("Ingame");
		}
	}
	void ClickAbout()
	{
		AutoFade.LoadLevel("About");
	}


	void ClickFeedback()
	{
		AutoFade.LoadLevel("FutureUpdates");
	}

	void ClickMoreGames()
	{
		SocialManager.instance.OpenStoreMoreGames();
	}
	
	void ClickHighscores()
	{
		SocialManager.instance.ShowLeaderboardUI();
	}
	
	void ClickAchievements()
	{
		SocialManager.instance.ShowAchievementsUI();
	}

	IEnumerator SetText()
	{
		int lines;
		textToSet = Wrap2(textsLoader.GetRandom(), 30, out lines);
		// The text box height follows the line count: 3 lines give 0.2 * 3 + 0.2 = 0.8.
		textContainer.localScale = new Vector3(1,lines *0.2f + 0.2f ,1);
		textMesh.text = string.Empty;

		// Using <= lets the last step show the whole string, since Substring(0, Length) is the
		// full text.
		for (int i = 0; i <= textToSet.Length; i++)
		{
			textMesh.text = textToSet.Substring(0,i);
			yield return new WaitForSeconds(0.025f);
		}
	}

	string Wrap2(string text, int maxLength, out int lines)
	{
		lines = 0;
		string finalStr = string.Empty;
		string[] lns = Wrap(text, maxLength);
		for (int i = 0; i < lns.Length; i++)
		{
			// Trimming removes the leading space that Wrap puts before a line's first word.
			string line = lns[i].Trim();
			finalStr += line;

			if (i < lns.Length - 1) 
			{
				finalStr += "\n";
				lines++;
			}

		}
		// Newlines are counted between lines and one more is added for the last, so 3 lines yield
		// 2 newlines and lines = 3.
		lines++;
		
		return finalStr;
	}

	string[] Wrap(string text, int maxLength)
	{
		// Line breaks and tabs become spaces, and spaces after punctuation and tag ends create
		// split points; the single pass over double spaces can leave some, so empty words are
		// skipped below.
		text = text.Replace("\n"," ");
		text = text.Replace("\r", " ");
		text = text.Replace(".", ". ");
		text = text.Replace(">", "> ");
		text = text.Replace("\t", " ");
		text = text.Replace(",", ", ");
		text = text.Replace(";", "; ");
		text = text.Replace("<br>", " ");
		text = text.Replace("  ", " ");

		string[] words = text.Split(new Char[] { ' '});
		int currentLineLength = 0;
		ArrayList lines = new ArrayList(text.Length / maxLength);
		string currentLine = string.Empty;
		bool cantSplitWord = false;
		foreach (string rawWord in words)
		{
			if (rawWord.Length > 0)
			{
				// A word beginning with '<' starts an unsplittable run that is appended to the
				// current line regardless of length, until a word containing '>'.
				if (rawWord.Substring(0,1) == "<") cantSplitWord = true;

				if (cantSplitWord) 
				{
					if (currentLine.EndsWith(".")) currentLine += rawWord;
					else currentLine = currentLine + " " + rawWord;

					if (rawWord.IndexOf(">") > -1) cantSplitWord = false;
				}
				
				else if (currentLineLength + rawWord.Length + 1 < maxLength)
				{
					currentLine = currentLine + " " + rawWord;
					currentLineLength += (1 + rawWord.Length);
				}
				else
				{
					// A word that would bring the line to maxLength or more starts a new line: at
					// 25 characters with maxLength 30, a 4-letter word needs 30, which is not
					// below 30.
					lines.Add(currentLine);
					currentLine = rawWord;
					currentLineLength = rawWord.Length;
				}
			}
		}
		
		if (currentLine != string.Empty)
		{
			lines.Add(currentLine);
		}
		
		string[] retLines = new string[lines.Count];
		lines.CopyTo(retLines, 0);
		return retLines;
	}

}
