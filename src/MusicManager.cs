/*
 * Keeps one persistent instance that owns the menu, main and power music players and stores the
 * music and sound-effect switches in PlayerPrefs. Any later instance is destroyed in Awake, so the
 * first one survives scene loads.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public MusicManagerSimple mainMusic;
	public MusicManagerSimple menuMusic;
	public MusicManagerSimple powerMusic;
	public static MusicManager instance;
	
	static bool _musicEnabled = true;
	static bool _sfxEnabled = true;
	void Awake ()
	{
		if (instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(gameObject);

		// The keys store an off flag, so the default 0 means enabled on first run.
		_musicEnabled = PlayerPrefs.GetInt("__MUSIC_OFF", 0) == 0;
		_sfxEnabled = PlayerPrefs.GetInt("__SFX_OFF", 0) == 0;

	}

	public static bool musicEnabled
	{
		get {return _musicEnabled;}
		set {
			_musicEnabled = value;
			PlayerPrefs.SetInt("__MUSIC_OFF", _musicEnabled == true ? 0 : 1);
			PlayerPrefs.Save();
			// The setter fades MusicManagerSimple.currentMusic out or back in over 0.1 s, so some
			// player must already have called FadeInStart or FadeInContinue.
			if(_musicEnabled == false)
			{
				MusicManagerSimple.currentMusic.FadeOut(0.1f);
			}
			else
			{
				MusicManagerSimple.currentMusic.FadeInContinue(0.1f);
			}
		}
	}
	public static bool sfxEnabled
	{
		get {return _sfxEnabled;}
		set {
			_sfxEnabled = value;
			PlayerPrefs.SetInt("__SFX_OFF", _sfxEnabled == true ? 0 : 1);
			PlayerPrefs.Save();

		}
	}


	void Start ()
	{
		menuMusic.FadeInStart(4);
	}
	
	void Update ()
	{
		
	}
}
