using UnityEngine;

/// <summary>
/// A persistent singleton that hands messages to the device's mail app.
/// </summary>
public class ShareManager : MonoBehaviour
{
	public static ShareManager instance;

	void Awake ()
	{
		// A second copy from reloading a scene is destroyed so only the first instance remains.
		if (instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void ComposeEmail (string to, string subject, string body)
	{
		Application.OpenURL("mailto:" + to + "?subject=" + WWW.EscapeURL(subject) + "&body=" + WWW.EscapeURL(body));
	}
}
