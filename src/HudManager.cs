/*
 * Keeps a HUD panel in front of the camera each frame, scales it to the camera's field of view,
 * and shows the live distance, gem count and multiplier. It also runs the pause, continue-offer
 * and lose screens as coroutines. Button click delegates wired in Start only set flags or start
 * those coroutines. The pause and continue coroutines share `gamePaused` and `unpauseclicked`, so
 * only one overlay runs at a time. The lose flow saves gem totals and best scores to PlayerPrefs.
 * Multiplier pops are queued by `MultiplierIncreased` and played one by one in LateUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HudManager : MonoBehaviour
{
    public Camera cam;
    public TextMesh metersText, gemsText, multiplierText;
    public TextMesh metersTextFinal, gemsTextFinal, gemsTextTotal, multiplierTextFinal;
    public TextMesh bestMultiplierText, bestMetersText;
    public Flasher[] bestMultiplierFlashers, bestDistanceFlashers;
    private int shownMultiplier = -1;

    public MainCubeController mainCube;
    public Transform loseHud, loseHudLower, loseHudUpper, loseHudBlackPane;

    public Button unpauseButton, quitButton;
    public Transform pauseHud, pauseHudLower;
    private Vector3 pauseHudLowerPos;
    /// <summary>
    /// Shared by Pause_cr and Continue_cr. Each resets it to false on entry, then waits for it.
    /// UnpauseClick, DontContinueClick and both video delegates set it to true.
    /// </summary>
    bool unpauseclicked;

    public Button dontContinueButton, continueButton;
    public Transform continueHud, continueHudLower;
    private Vector3 continueHudLowerPos;

    public Transform ingameHud, gemMesh;
    public Button raceAgainBtn, menuButton, pauseButton;
    public Transform multiplierTextContainer;

    /// <summary>
    /// Both are captured in Start, before LateUpdate first rescales, so they are the base for every
    /// per-frame scale.
    /// </summary>
    private Vector3 normalScale, multiplierTextNormalScale;
    /// <summary>
    /// multiplierFx runs from 1 down to 0 during one pop. multiplierFxsPending counts pops still
    /// waiting to play.
    /// </summary>
    private float multiplierFx;
    private int multiplierFxsPending;

    public UpgradeHud[] upgradesHuds;
    public VideoRewardHud videoRewardHud;

    private bool flashBestMultiplier, flashBestDistance;

    private bool gameEnded;

    public bool gamePaused, isTutorial;

    /// <summary>
    /// Static, so the count survives scene reloads and keeps adding up across restarts in one
    /// session.
    /// </summary>
    private static int timesClickedRaceAgain = 0;

    FyberController fyberController;

    void Start()
    {
        // Cached for ContinueClick and the video delegates.
        fyberController = (FyberController)FindObjectOfType(typeof(FyberController));

        if (raceAgainBtn != null)
        {
            raceAgainBtn.clickDelegate = PlayAgainClick;
        }
        if (menuButton != null)
        {
            menuButton.clickDelegate = MainMenuClick;
        }
        if (pauseButton != null)
        {
            pauseButton.clickDelegate = PauseClick;
        }
        multiplierTextNormalScale = multiplierTextContainer.transform.localScale;
        normalScale = transform.localScale;
        metersText.text = "";
        gemsText.text = "";
        if (loseHud != null)
        {
            loseHud.gameObject.SetActive(false);
        }
        if (pauseHud != null)
        {
            pauseHud.gameObject.SetActive(false);
        }

        if (!isTutorial)
        {
            StartCoroutine(StartMusic());

            // The resting position is stored, then the panel is moved 24 units up to its hidden
            // spot. Pause_cr lerps it from there back to the stored position.
            pauseHudLowerPos = pauseHudLower.transform.localPosition;
            Vector3 tmp = pauseHudLower.transform.localPosition;
            tmp.y += 24;
            pauseHudLower.transform.localPosition = tmp;
            tmp = pauseHudLower.transform.parent.localPosition;
            tmp.x = 0;
            pauseHudLower.transform.parent.localPosition = tmp;
            unpauseclicked = false;
            if (unpauseButton != null)
            {
                unpauseButton.clickDelegate = UnpauseClick;
            }
            continueHudLowerPos = continueHudLower.transform.localPosition;
            tmp = continueHudLower.transform.localPosition;
            tmp.y += 24;
            continueHudLower.transform.localPosition = tmp;
            tmp = continueHudLower.transform.parent.localPosition;
            tmp.x = 0;
            continueHudLower.transform.parent.localPosition = tmp;
            if (quitButton != null)
            {
                quitButton.clickDelegate = QuitClick;
            }
            if (dontContinueButton != null)
            {
                dontContinueButton.clickDelegate = DontContinueClick;
            }
            if (continueButton != null)
            {
                continueButton.clickDelegate = ContinueClick;
            }
        }
    }

    private IEnumerator StartMusic()
    {
        // Two frames pass before the menu music fades out and the main music starts.
        yield return 0;
        yield return 0;
        MusicManager.instance.menuMusic.FadeOut(0.5f);
        MusicManager.instance.mainMusic.FadeInStart(0.0f);
    }


    void LateUpdate()
    {
        // The LookAt target equals position plus camera forward, so the panel sits 2 units ahead
        // and faces the same way as the camera.
        Vector3 targetPos = cam.transform.position + cam.transform.forward.normalized * 2.0f;
        transform.position = targetPos;
        transform.LookAt(transform.position - cam.transform.rotation * Vector3.back, cam.transform.rotation * Vector3.up);

        float fov = cam.fieldOfView;
        // Example with fov 60: Tan(30°) ≈ 0.57735, so diagToC is 1 and fovSpot is 1. The scale is
        // then normalScale × 0.67 × (0.85 + 0.15) × 0.9 = 0.603 × normalScale. A wider fov lowers
        // diagToC, which enlarges the panel. At fov 110, fovSpot is 0 and the last factor becomes
        // 1.
        float diagToC = 0.5773502f / Mathf.Tan(Mathf.PI / 180.0f * fov / 2.0f);
        float fovSpot = Mathf.Pow(1.0f - (fov - 60.0f) / 50.0f, 2);
        float fz = transform.localScale.z;
        float div = 0.85f;
        Vector3 targetScale = normalScale * 0.67f * (1.0f / diagToC * div - (div - 1.0f)) * (fovSpot * -0.10f + 1.0f);
        // Only x and y follow the fov. The z scale is kept as it was.
        targetScale.z = fz;
        transform.localScale = targetScale;

        metersText.text = ((int)mainCube.GetMetersRan()).ToString();
        gemsText.text = (mainCube.gemsTaken).ToString();
        // shownMultiplier starts at -1, so the first frame copies the real multiplier. After that
        // it only moves through queued pops, so it can trail mainCube.multiplier.
        if (shownMultiplier < 0)
        {
            shownMultiplier = mainCube.multiplier;
            multiplierText.text = shownMultiplier.ToString();
        }

        // At multiplierFx = 1 the text is 1.4 times its size. It decays at 10 per second, so a pop
        // lasts about 0.1 s. Time.deltaTime is 0 while timeScale is 0, so pops freeze during
        // pause.
        multiplierTextContainer.transform.localScale = multiplierTextNormalScale * (multiplierFx * 0.4f + 1.0f);
        if (multiplierFx > 0)
        {
            multiplierFx -= Time.deltaTime * 10.0f;
            if (multiplierFx < 0)
                multiplierFx = 0;
        }
        // A new pop starts only when the previous one has fully decayed. Each pop adds exactly 1
        // to the shown value, so three MultiplierIncreased calls give three separate +1 pops.
        if (multiplierFx == 0 && multiplierFxsPending > 0)
        {
            multiplierFxsPending--;
            multiplierFx = 1.0f;
            shownMultiplier = shownMultiplier + 1;
            multiplierText.text = shownMultiplier.ToString();
        }
        if (gemMesh != null)
        {
            // Turns one degree per frame around z, not scaled by time, so it keeps spinning while
            // paused.
            gemMesh.Rotate(new Vector3(0, 0, 1));
        }
    }


    void MainMenuClick()
    {
        AutoFade.LoadLevel("Story");
    }

    void PlayAgainClick()
    {
        // From the third restart on, the rate screen is shown instead, but only if the shield
        // upgrade level is above 0 and SocialManager agrees.
        timesClickedRaceAgain++;
        GameManager.instance.startAtPosition = 0.0f;
        PRandom.SetRandomSeed();
        // Kill leaves the slow motion on; the next run starts at normal speed.
        Time.timeScale = 1;
        if (timesClickedRaceAgain >= 3 && UpgradesManager.instance.shieldLevel > 0 &&
            SocialManager.instance.ShouldWeAskTheUserToRateTheApp())
        {
            AutoFade.LoadLevel("RateUs");
        }
        else
        {
            AutoFade.LoadLevel("Ingame");
        }
    }

    void PauseClick()
    {
        StartCoroutine(Pause_cr());
    }

    public void ShowContinueMenu()
    {
        StartCoroutine(Continue_cr());
    }

    public void Lose()
    {
        // gameEnded stops OnApplicationPause from opening the pause screen after the run is over.
        // The video request happens even in the tutorial.
        gameEnded = true;
        StartCoroutine(Lose_cr());
        FyberController fyberController = (FyberController) FindObjectOfType(typeof(FyberController));
        fyberController.RequestVideo();
    }

    private IEnumerator Lose_cr()
    {
        // In the tutorial nothing is shown or saved.
        if (isTutorial) yield break;

        yield return 0;


        MusicManager.instance.mainMusic.FadeOutSlowDown(0.1f);
        MusicManager.instance.menuMusic.FadeInContinue(0.75f);
        iTween.MoveAdd(ingameHud.gameObject, iTween.Hash("time", 0.3f, "islocal", true, "y", 5.0f));
        yield return new WaitForSeconds(0.05f);

        ScreenshotCamera.instance.SendHiResShot((int)mainCube.GetMetersRan(), mainCube.gemsTaken);

        loseHud.gameObject.SetActive(true);

        //Increment total gems
        int totalGems = PlayerPrefs.GetInt("TOTAL-GEMS", 0);
        totalGems += mainCube.gemsTaken;
        PlayerPrefs.SetInt("TOTAL-GEMS", totalGems);

        StartCoroutine(ShowUpgrades());

        metersTextFinal.text = ((int) mainCube.GetMetersRan()).ToString() + " M";
        gemsTextFinal.text = mainCube.gemsTaken.ToString();
        gemsTextTotal.text = totalGems.ToString();
        multiplierTextFinal.text = mainCube.multiplier.ToString() + " X";

        int bestMultiplierEver = PlayerPrefs.GetInt("BEST-MULTIPLIER-EVER", 0);
        int bestDistanceEver = PlayerPrefs.GetInt("BEST-DISTANCE-EVER", 0);

        // Only a strictly higher multiplier counts as a record. Each threshold is checked on its
        // own, so a new best of 30 unlocks both the 10x and the 25x achievements.
        if (bestMultiplierEver < mainCube.multiplier)
        {
            flashBestMultiplier = true;
            bestMultiplierEver = mainCube.multiplier;
            PlayerPrefs.SetInt("BEST-MULTIPLIER-EVER", bestMultiplierEver);
            foreach (Flasher ff in bestMultiplierFlashers)
            {
                ff.autoShake = true;
            }
            EvdetraSocial.ReportMultiplier(bestMultiplierEver);

            if (bestMultiplierEver >= 10)
            {
                EvdetraSocial.UnlockAchievement(EvdetraSocial.ACH_GET_10X_MULTIPLIER);
            }
            if (bestMultiplierEver >= 25)
            {
                EvdetraSocial.UnlockAchievement(EvdetraSocial.ACH_GET_25X_MULTIPLIER);
            }
            if (bestMultiplierEver >= 50)
            {
                EvdetraSocial.UnlockAchievement(EvdetraSocial.ACH_GET_50X_MULTIPLIER);
            }
        }
        // Meters are cut to an int before comparing, so 999.9 m stores 999 and does not reach the
        // 1000 m achievement.
        if (bestDistanceEver < (int) mainCube.GetMetersRan())
        {
            flashBestDistance = true;
            bestDistanceEver = (int) mainCube.GetMetersRan();
            PlayerPrefs.SetInt("BEST-DISTANCE-EVER", bestDistanceEver);
            foreach (Flasher ff in bestDistanceFlashers)
            {
                ff.autoShake = true;
            }
            EvdetraSocial.ReportDistance(bestDistanceEver);

            if (bestDistanceEver >= 1000)
            {
                EvdetraSocial.UnlockAchievement(EvdetraSocial.ACH_MAKE_1000_MTS);
            }
            if (bestDistanceEver >= 5000)
            {
                EvdetraSocial.UnlockAchievement(EvdetraSocial.ACH_MAKE_5000_MTS);
            }
            if (bestDistanceEver >= 10000)
            {
                EvdetraSocial.UnlockAchievement(EvdetraSocial.ACH_MAKE_10000_MTS);
            }
        }

        bestMetersText.text = bestDistanceEver.ToString() + " M";
        bestMultiplierText.text = bestMultiplierEver.ToString() + " X";

        // One Save call after all three keys are written.
        PlayerPrefs.Save();

        // The lower panel starts 20 units below its spot and the upper one 20 units above. Both
        // then lerp back. At 60 fps and timeScale 1, t is 3, and Vector3.Lerp clamps that to 1, so
        // they arrive in a single frame.
        Vector3 tmp = loseHudLower.transform.localPosition;
        Vector3 lposl = tmp;
        tmp.y -= 20;
        loseHudLower.transform.localPosition = tmp;
        tmp = loseHudUpper.transform.localPosition;
        Vector3 lposu = tmp;
        tmp.y += 20;
        loseHudUpper.transform.localPosition = tmp;

        // This loop never exits. It stops only when the object or scene is destroyed.
        while (true)
        {
            loseHudLower.transform.localPosition = Vector3.Lerp(loseHudLower.transform.localPosition, lposl,
                Time.deltaTime * 180);
            loseHudUpper.transform.localPosition = Vector3.Lerp(loseHudUpper.transform.localPosition, lposu,
                Time.deltaTime * 180);
            yield return 0;
        }
    }

    public void OnApplicationPause(bool pause)
    {
        // Going to the background during play opens the pause screen, unless a pause or continue
        // overlay is already up.
        if (pause && !gameEnded && !gamePaused && !isTutorial)
        {
            PauseClick();
        }
    }

    void QuitClick()
    {
        // The pause screen set timeScale to 0, so it is restored before leaving the scene.
        Time.timeScale = 1;
        if (MusicManager.musicEnabled)
        {
            MusicManager.instance.menuMusic.FadeInContinue(2.0f);
        }
        AutoFade.LoadLevel("Story");
    }

    void UnpauseClick()
    {
        unpauseclicked = true;
    }

    void DontContinueClick()
    {
        unpauseclicked = true;
        // The kill coroutine runs on mainCube, so it continues after this panel is dismissed. The
        // flag lets Continue_cr close the panel.
        mainCube.StartCoroutine(mainCube.Kill(true));
    }

    void ContinueClick()
    {
        // Delegates are set before playback. A finished video revives through VideoWatched, and a
        // cancelled one kills. Both then request the next video.
        fyberController.videoFinishedDelegate = VideoFinishedDelegate;
        fyberController.videoCancelledDelegate = VideoCancelledDelegate;
        fyberController.PlayVideo();
    }

    void VideoFinishedDelegate()
    {
        unpauseclicked = true;
        mainCube.VideoWatched();
        fyberController.RequestVideo();
    }

    void VideoCancelledDelegate()
    {
        unpauseclicked = true;
        mainCube.StartCoroutine(mainCube.Kill(true));
        fyberController.RequestVideo();
    }

    IEnumerator Pause_cr()
    {
        // The guard keeps a second pause or a continue overlay from stacking on an open one. The
        // old timeScale is saved and restored at the end, because the game may be in slow motion.
        if (gamePaused) yield break;

        if (MusicManager.musicEnabled)
        {
            MusicManager.instance.mainMusic.FadeOut(0.1f);
        }
        pauseHud.gameObject.SetActive(true);
        gamePaused = true;
        float timescale = Time.timeScale;
        Time.timeScale = 0;

        Vector3 hiddenPos = pauseHudLower.transform.localPosition;
        Vector3 normalPos = pauseHudLowerPos;
        unpauseclicked = false;

        // `yield return 0` still steps every frame at timeScale 0, so this slide counts frames,
        // not seconds. After 25 steps of 0.3 only 0.7^25 ≈ 0.0001 of the 24-unit gap is left.
        for (int i = 0; i < 25; i++)
        {
            pauseHudLower.transform.localPosition = Vector3.Lerp(pauseHudLower.transform.localPosition, normalPos, 0.3f);
            yield return 0;
        }
        while (!unpauseclicked)
        {
            yield return 0;
        }
        if (MusicManager.musicEnabled)
        {
            MusicManager.instance.mainMusic.FadeInContinue(0.5f);
        }

        // Slides back over 20 frames to the hidden spot recorded on entry, before time resumes.
        for (int i = 0; i < 20; i++)
        {
            pauseHudLower.transform.localPosition = Vector3.Lerp(pauseHudLower.transform.localPosition, hiddenPos, 0.3f);
            yield return 0;
        }
        
        Time.timeScale = timescale;
        gamePaused = false;
        pauseHud.gameObject.SetActive(false);
    }

    IEnumerator Continue_cr()
    {
        // Mirrors Pause_cr on the continue panel and shares its gamePaused and unpauseclicked
        // state. DontContinueClick, ContinueClick's video delegates and UnpauseClick can all end
        // the wait.
        if (gamePaused) yield break;

        if (MusicManager.musicEnabled)
        {
            MusicManager.instance.mainMusic.FadeOut(0.1f);
        }
        continueHud.gameObject.SetActive(true);
        gamePaused = true;
        float timescale = Time.timeScale;
        Time.timeScale = 0;

        Vector3 hiddenPos = continueHudLower.transform.localPosition;
        Vector3 normalPos = continueHudLowerPos;
        unpauseclicked = false;

        for (int i = 0; i < 25; i++)
        {
            continueHudLower.transform.localPosition = Vector3.Lerp(continueHudLower.transform.localPosition, normalPos, 0.3f);
            yield return 0;
        }
        while (!unpauseclicked)
        {
            yield return 0;
        }
        if (MusicManager.musicEnabled)
        {
            MusicManager.instance.mainMusic.FadeInContinue(0.5f);
        }

        for (int i = 0; i < 20; i++)
        {
            continueHudLower.transform.localPosition = Vector3.Lerp(continueHudLower.transform.localPosition, hiddenPos, 0.3f);
            yield return 0;
        }

        Time.timeScale = timescale;
        gamePaused = false;
        continueHud.gameObject.SetActive(false);
    }

    IEnumerator ShowUpgrades()
    {
        yield return 0;

        // All panels are prepared and hidden first. The video reward panel appears after 0.1 s,
        // then each upgrade panel appears 0.015 s after the previous one.
        foreach (UpgradeHud uh in upgradesHuds)
        {
            uh.WillShow();
            uh.hidden = true;
        }
        videoRewardHud.WillShow();
        videoRewardHud.hidden = true;
        yield return new WaitForSeconds(0.1f);
        videoRewardHud.hidden = false;
        yield return new WaitForSeconds(0.015f);

        foreach (UpgradeHud uh in upgradesHuds)
        {
            uh.hidden = false;
            yield return new WaitForSeconds(0.015f);
        }
    }

    public void RefreshTotalGems()
    {
        int totalGems = PlayerPrefs.GetInt("TOTAL-GEMS", 0);
        gemsTextTotal.text = totalGems.ToString();
    }

    public void MultiplierIncreased()
    {
        // Only queues a pop. LateUpdate applies it and raises the shown number.
        multiplierFxsPending++;
    }
}
