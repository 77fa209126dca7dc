/*
 * Plays one AudioSource with time-based fades: the Fade methods set countdown timers, and Update
 * turns the remaining fraction into volume, and into pitch for a slowdown. The player that last
 * faded in becomes the static currentMusic that MusicManager toggles. Main and power players start
 * at a random offset chosen from day or night tables.
 */
using UnityEngine;
using System.Collections;
using System;

public class MusicManagerSimple : MonoBehaviour
{
	public static MusicManagerSimple currentMusic;

	private float fadeIn;
	private float fadingIn;

	private float fadeOutStartVol;
	private float fadeOut;
	private float fadingOut;

	private bool slowDown = false;

	private double[] importantMeasures= new double[]{0, 36.916,121.845,173.538,223.385};
	private double[] importantMeasuresNight = new double[]{0 ,82.56,130.843,162.623};
	
	public bool isMainMusic = false;
	public bool isPowerMusic = false;
	
	public AudioClip mainMusicDay;
	public AudioClip mainMusicNight;
	
	void Start ()
	{
		StartCoroutine(DelayedStart());
	}

	IEnumerator DelayedStart()
	{
		yield return 0; //wait one frame

		if (isMainMusic || isPowerMusic)
		{
			JumpToStart();
		}

	}
	
	void Update ()
	{

		float dt = Time.deltaTime;
		// Dividing by timeScale keeps fades in real seconds: a deltaTime of 0.008 at scale 0.5
		// counts as 0.016; at scale 0 a fixed 1/60 step is used.
		if (Time.timeScale > 0) dt /= Time.timeScale;
		else dt = 1f/60f;

		if (fadingOut > 0)
		{
			fadingOut-=dt;
			if (fadingOut <= 0)
			{
				fadingOut = 0;

				// Volume is left at 1 after the pause so a later resume is audible, unless a
				// pending fade-in must rise from 0.
				if (fadingIn > 0) GetComponent<AudioSource>().volume = 0;
				else GetComponent<AudioSource>().volume = 1;


				GetComponent<AudioSource>().Pause();
			}
			else
			{
				// remaining falls from 1 to 0, scaling the volume captured in FadeOut.
				float remaining = fadingOut / fadeOut;
				GetComponent<AudioSource>().volume = remaining * fadeOutStartVol;



				if (slowDown){
					GetComponent<AudioSource>().pitch = remaining;
				}
				else
				{
					GetComponent<AudioSource>().pitch = 1;
				}
			}
		}
		else if (fadingIn > 0)
		{
			fadingIn-=dt;
			if (fadingIn < 0) fadingIn = 0;
			float remaining = fadingIn / fadeIn;

			GetComponent<AudioSource>().volume = 1 - remaining;
		}
	}

	private void JumpToStart()
    {
		if (DayTimeColorManager.instance.isNight)
		{
			GetComponent<AudioSource>().clip = mainMusicNight;
			double imp = importantMeasuresNight[UnityEngine.Random.Range(0,importantMeasuresNight.Length)];
			// Offsets are seconds converted to samples; 36.916 s in a 44100 Hz clip gives sample
			// 1627995.
			int initPosition = (int)(imp * GetComponent<AudioSource>().clip.frequency);
			GetComponent<AudioSource>().timeSamples = initPosition;
		}
		else
		{
			GetComponent<AudioSource>().clip = mainMusicDay;
			double imp = importantMeasures[UnityEngine.Random.Range(0,importantMeasures.Length)];
			int initPosition = (int)(imp * GetComponent<AudioSource>().clip.frequency);
			GetComponent<AudioSource>().timeSamples = initPosition;

		}
	}




	public void FadeInStart(float t)
	{
		// currentMusic is set even when music is disabled, so enabling music later fades this
		// player in.
		currentMusic = this;

		if (MusicManager.musicEnabled == false) return;

		GetComponent<AudioSource>().Stop();
		
		if (isMainMusic) JumpToStart();

		GetComponent<AudioSource>().pitch = 1;
		GetComponent<AudioSource>().Play();
		fadingIn = t;
		if (t > 0)
		{
			fadeIn = t;
			GetComponent<AudioSource>().volume = 0;	
		}
		else
		{
			GetComponent<AudioSource>().volume = 1;	
		}
		
		fadingOut = 0;
	}
	
	public void FadeInContinue(float t)
	{
		currentMusic = this;
		
		
		if (MusicManager.musicEnabled == false) return;

		GetComponent<AudioSource>().Play();
		fadingIn = t;
		GetComponent<AudioSource>().pitch = 1;
		if (t > 0)
		{
			fadeIn = t;
			GetComponent<AudioSource>().volume = 0;
		}
		else
		{
			GetComponent<AudioSource>().volume = 1;
		}
		fadingOut = 0;
	}
	
	public void FadeOut(float t)
	{
		fadeOutStartVol = GetComponent<AudioSource>().volume;
		fadingOut = t;
		fadeOut = t;
		slowDown = false;
		// With t = 0 the source pauses at once with volume and pitch reset; otherwise Update
		// performs the fade.
		if (t == 0)
		{
			GetComponent<AudioSource>().Pause();
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().pitch = 1;
			return;
		}		
	}

	public void FadeOutSlowDown(float t)
	{
		FadeOut(t);
		// slowDown is set after FadeOut because FadeOut clears it.
		slowDown = true;
	}

}
