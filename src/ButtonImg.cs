/*
 * Image button that shrinks to 90% scale while pressed, plays optional click sounds, then calls
 * clickDelegate and opens opensUrl if it is set.
 */
using UnityEngine;
using System.Collections;

public class ButtonImg : MonoBehaviour {
	public AudioClip sndClick, sndOk;
	public System.Action clickDelegate;

	public bool isBackButton;

	public string opensUrl;

	private Vector3 nscale;
	// Use this for initialization
	void Start () {
		nscale = transform.localScale;
	}

	void SetClicked(bool clicked){
		if (clicked)
			transform.localScale = nscale*0.9f;
		else
			transform.localScale = nscale;
	}

	void Update () {
		// Escape only acts on back buttons whose renderer is currently seen by some camera.
		if (Input.GetKeyDown(KeyCode.Escape) && isBackButton && GetComponent<Renderer>().isVisible) { 
			OnMouseDown();
		}
	}

	void OnMouseDown() {
        StartCoroutine(Touched());
	}

	IEnumerator Touched() {
		SetClicked(true);
		AudioSource audiosrc = Camera.main.GetComponent<AudioSource>();
		if(!audiosrc)
			audiosrc = (AudioSource)FindObjectOfType(typeof(AudioSource));
		if (audiosrc != null && sndClick!=null) {
			audiosrc.PlayOneShot(sndClick);
		}

		if (audiosrc != null && sndOk!=null) {
			audiosrc.PlayOneShot(sndOk);
		}
		
        yield return new WaitForSeconds(0.075f * Time.timeScale);
		SetClicked(false);
		
		if (clickDelegate != null)
			clickDelegate();
		
		// The URL opens after the delegate runs, and only when opensUrl is neither null nor empty.
		if(opensUrl!=null && opensUrl!= string.Empty)
			Application.OpenURL (opensUrl);
	}
}
