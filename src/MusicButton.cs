/*
 * Toggle button for either music or sound effects, chosen by musicOrSfx; isSwitched true means
 * that channel is off, and the sprite then shows switchedTexture.
 */
using UnityEngine;

public class MusicButton : Button {

	public Transform switchedSprite;
	public Texture2D switchedTexture;
	public Texture2D normalTexture;
	public bool musicOrSfx;
	private bool isSwitched = false;

	public override void Start ()
	{
		base.Start();
		clickDelegate = OnClick;
		CheckState();
	}

	void OnClick()
	{
		isSwitched = !isSwitched;
		if (musicOrSfx) MusicManager.musicEnabled = !isSwitched;
		else MusicManager.sfxEnabled = !isSwitched;
		CheckState();
	}

	void CheckState()
	{
		// State is reread from MusicManager, so OnEnable also picks up changes made by other
		// buttons while this one was hidden.
		if (musicOrSfx) isSwitched = !MusicManager.musicEnabled;
		else isSwitched = !MusicManager.sfxEnabled;
		switchedSprite.GetComponent<Renderer>().material.SetTexture("_MainTex", isSwitched? switchedTexture : normalTexture);
	}

	void OnEnable()
	{
		CheckState();
	}

}
