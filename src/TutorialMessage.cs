/*
 * Shows one tutorial message by typing its text out a character at a time, then revealing the
 * optional continue button. Hiding moves it upward. Clicks on the continue button set a flag that
 * the manager polls.
 */
using UnityEngine;
using System.Collections;

public class TutorialMessage : MonoBehaviour
{
	Vector3 normalPos;
	string text;

	public TextMesh textmesh;

	public MainCubeController maincube;

	public Button continueButton;
	[HideInInspector]
	public bool continueClicked;

	void Awake ()
	{
		normalPos = transform.localPosition;
		text = textmesh.text;


		if(continueButton != null)
		{
			continueButton.clickDelegate = OnContinueClick;
			continueButton.gameObject.SetActive(false);
		}
	}
	void Update ()
	{
		
	}

	/// <summary>
	/// Only read when ShowMessage runs, so the new text appears on the next show.
	/// </summary>
	public void ReplaceText(string t)
	{
		text = t;
	}

	void OnContinueClick()
	{
		continueClicked = true;
	}

	public void ShowMessage()
	{
		StartCoroutine(ShowMessage_cr());
	}

    IEnumerator ShowMessage_cr()
    {
		if(continueButton != null)
		{
			continueButton.gameObject.SetActive(false);
		}

    	textmesh.text = string.Empty;

    	transform.localPosition = normalPos;

    	// The loop is inclusive so the last substring is the full text. A 3-character text gives
    	// four updates: empty, then 1, 2 and 3 characters.
    	for(int i = 0 ; i <= text.Length ; i ++)
    	{
    		textmesh.text = text.Substring(0,i);

    		yield return new WaitForSeconds(.01f);

    	}

		if(continueButton != null)
		{
			continueButton.gameObject.SetActive(true);
		}
    }
    
	public void HideMessage(bool animated)
	{
		// Snapping back first makes the hide start from the rest position and end 15 units above
		// it, moving over 2 seconds when animated.
		transform.localPosition = normalPos;
		Vector3 pos = normalPos + new Vector3(0,15,0);

		if(animated)
		{
			iTween.MoveTo(this.gameObject,pos,2);
		}
		else
		{
			transform.localPosition = pos;
		}
	}


}
