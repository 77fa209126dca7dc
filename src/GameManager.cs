/*
 * Persistent singleton holding the shared colour palette, game-mode flags and per-track checkpoint
 * progress stored through SPlayerPrefs.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	public static GameManager instance;
	
	// Colors: 0-red 1-Blue 2-yellow 3-green
	public static Color[] colors = new Color[]{new Color(201f/255f, 55f/255f, 37f/255f), new Color(92f/255f, 59f/255f, 218f/255f), new Color(243/255f, 212/255f, 71/255f), new Color(126f/255f, 145/255f, 64/255f)};

	public float startAtPosition = 0;
	
	public bool currentGameIsDaily = false;

	public bool currentGameIsEasy = false;
	
	void Awake() {
		// Any GameManager beyond the first destroys itself, so the random seed is set once.
		if(FindObjectsOfType(typeof(GameManager)).Length > 1)
		{
			DestroyObject(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);

		
		PRandom.SetRandomSeed();
		
		instance = this;
		
	}
	
	

	public void SaveProgress(string trackId, float position) {
		
		// Rounds down to a multiple of 5, and only a higher value than the stored one is saved.
		position = Mathf.Floor(position / 5) * 5;
		
		float p = GetProgress(trackId);
		
		if(p < position) {
			SPlayerPrefs.SetFloat("LAST-CHECKPOINT-"+trackId, position);
		}
	}
	
	public float GetProgress(string trackId)
	{
		float d = SPlayerPrefs.GetFloat("LAST-CHECKPOINT-"+trackId, 0);
		// Values above 2 come back 2 lower, e.g. 37 saves 35 and returns 33.
		if(d > 2) {
			d -= 2;
		}
		return d;
	}
	

	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
}
