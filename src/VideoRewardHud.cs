using UnityEngine;

/// <summary>
/// The lose screen's panel that gives gems for watching a video. Its button shows only while a video
/// is ready; it slides out of view while hidden.
/// </summary>
public class VideoRewardHud : SlidingHudPanel
{
	public Button watchButton;
	public int reward;
	public HudManager hudManager;

	FyberController fyber;

	void Start ()
	{
		watchButton.clickDelegate = WatchClick;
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
