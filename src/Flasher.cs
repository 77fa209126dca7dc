/*
 * Flashes an object by scaling it up and tinting it with shakeColor, then eases both back each
 * frame. A TextMesh colour is used in preference to a Renderer's material colour. Shake only
 * raises a flag. The next Update applies the flash after the easing step, so the full flash shows
 * for that frame.
 */
using UnityEngine;

public class Flasher : MonoBehaviour {

	public float scale = 1.3f;
	public Color shakeColor;
	private Color normalColor;
	public bool autoShake = false;
	public bool shake = false;
	private float shaking = 0;
	Vector3 localScale;
	
	Vector3 deltaz;
	
	
	bool hasRenderer;
	bool hasText;
	
	TextMesh textmesh;
	
	private float timeToShake = 0;

	// Use this for initialization
	void Start () {
		hasRenderer = GetComponent<Renderer>() != null;
		hasText = GetComponent<TextMesh>() != null;
		
		if(hasText) {
			textmesh = GetComponent<TextMesh>();
			normalColor = textmesh.color;
		} else if(hasRenderer) {
			normalColor = GetComponent<Renderer>().material.color;
		}
		// Resting scale that the object always eases back to.
		localScale = transform.localScale;
		
		deltaz = new Vector3(0, 0, 0.2f*scale);
	}
	
	// Update is called once per frame
	void Update () {
		if(autoShake) {
			// Unscaled, so the one-second auto-flash runs while time is slowed or stopped.
			timeToShake -= Time.unscaledDeltaTime;
			if(timeToShake <= 0) {
				timeToShake = 1.0f;
				shake = true;
			}
		}
		
		
		if(shake) {
			Shake();
			shake = false;
		}
		
		
		// Fraction of the remaining gap closed this frame, e.g. about 0.083 at 60 fps.
		float incr = Time.unscaledDeltaTime * 5;

		transform.localScale = Vector3.Lerp(transform.localScale, localScale, incr);
		
		if(hasText) {
			textmesh.color = Color.Lerp(textmesh.color, normalColor, incr);
		} else if(hasRenderer) {
			GetComponent<Renderer>().material.color = Color.Lerp(GetComponent<Renderer>().material.color, normalColor, incr);
		}
		
		if(shaking > 0) {
			transform.localScale = localScale*scale;
			shaking = 0;
			
			if(hasText) {
				textmesh.color = shakeColor;
			} else if(hasRenderer) {
				GetComponent<Renderer>().material.color = shakeColor;
			}
			
		}
		
	}
	
	public void Shake() {
		shaking = 1.0f;
	}
}
