using UnityEngine;

/// <summary>
/// A lose-screen panel that slides out of view while hidden and back to its resting spot when shown.
/// </summary>
public class SlidingHudPanel : MonoBehaviour
{
	// Hidden panels wait this far to the side of their resting spot.
	static readonly Vector3 hideOffset = new Vector3(20, 0, 0);
	Vector3 shownPos, targetPos;
	bool _hidden;

	void Awake ()
	{
		// Taken in Awake so the resting spot is known even if hidden is set before Start.
		shownPos = targetPos = transform.localPosition;
	}

	void Update ()
	{
		// A fixed share per frame, as the lose screen runs at a slowed time scale.
		transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, 0.2f);
	}

	public bool hidden
	{
		get {return _hidden;}
		set {
			_hidden = value;
			targetPos = _hidden ? shownPos + hideOffset : shownPos;
		}
	}
}
