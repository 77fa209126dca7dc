using UnityEngine;

/// <summary>
/// The lose screen's panel that gives gems for watching a video. Its button shows only while a video
/// is ready; it slides out of view while hidden.
/// </summary>
public class VideoRewardHud : MonoBehaviour
{
	public Button watchButton;
	public int reward;
	public HudManager hudManager;

	FyberController fyber;

	static readonly Vector3 hideOffset = new Vector3(20, 0, 0);
	Vector3 shownPos, targetPos;
	bool _hidden;

	void Awake ()
	{
		shownPos = targetPos = transform.localPosition;
	}

	void Start ()
	{
		watchButton.clickDelegate = WatchClick;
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

	public void WillShow ()
	{
		fyber = (FyberController)FindObjectOfType(typeof(FyberController));
		watchButton.gameObject.SetActive(fyber != null && fyber.IsVideoAvailable());
	}

	void WatchClick ()
	{
		fyber.videoFinishedDelegate = VideoFinished;
		fyber.videoCancelledDelegate = VideoCancelled;
		fyber.PlayVideo();
	}

	void VideoFinished ()
	{
		PlayerPrefs.SetInt("TOTAL-GEMS", PlayerPrefs.GetInt("TOTAL-GEMS", 0) + reward);
		PlayerPrefs.Save();
		hudManager.RefreshTotalGems();
		VideoCancelled();
	}

	// Either way the video is used up: the button goes and the next one is requested.
	void VideoCancelled ()
	{
		watchButton.gameObject.SetActive(false);
		fyber.RequestVideo();
	}
}
