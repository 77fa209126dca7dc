// Stands in for AutoFade, a third-party scene-fade script: a small replacement written from its callers.
// It only loads the level; the fade to and from black is drawing, which this stand-in does not do.
using UnityEngine;

public class AutoFade {

	public static void LoadLevel (string level) {
		Application.LoadLevel(level);
	}
}
