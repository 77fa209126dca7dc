/*
 * Resizes the background to the length of the number text and shifts the gauge left by each
 * character beyond the starting count. This runs in LateUpdate, after the text has been set.
 */
using UnityEngine;

public class HudGauge : MonoBehaviour {

	public Transform atLeft;
	public Transform background;
	
	public TextMesh numbersTxt;
	
	int referenceDigits = 1;
	
	Transform container;
	
	Vector3 startPos;
	Vector3 startBgSize;
	
	// Use this for initialization
	void Start () {
		container = transform;
		
		startPos = container.localPosition;
		
		referenceDigits = numbersTxt.text.Length;
		
		startBgSize = background.localScale;
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void LateUpdate() {
		
		int num = numbersTxt.text.Length;
		
		float len = 0.241f*num;
	
			
		if(num > 1) {
			// Three characters give 0.723 plus 0.024, so 0.747.
			len += (num-1) * (0.012f);
		}
		
		
		Vector3 bg = startBgSize;
		bg.x = len;
		
		
		background.localScale = bg;
		
		Vector3 pos = startPos;
		
		
		// Each extra digit moves it 2.05 units, scaled by localScale.x over 2.060485.
		pos.x = pos.x - (num-referenceDigits) * 2.05f*((transform.localScale.x)/2.060485f);
		
		transform.localPosition = pos;
		
	}
}
