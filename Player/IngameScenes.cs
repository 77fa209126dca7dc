/*
 * Builds the race scene in code: a camera riding a spline, the player's ship with its collider,
 * effects and clips, the floor and wall rails, inactive templates for cubes, gems and city blocks,
 * the track manager, decorations and the HUD. Ingame and Tutorial differ only in the flag passed
 * to Race. The flag drops the screenshot camera, the city map and the HUD panels after the in-race
 * readouts, and adds the step messages instead. One SplineManager made near the start is shared by
 * the follower, ship, path maker, power-up marker, track manager and particles. Components are
 * linked by assigning their fields directly, both ways where both sides hold a reference.
 */
using UnityEngine;

// The scene builders of the run and the tutorial: one builder, the tutorial flags set or not.
public static partial class Scenes
{
	static void Ingame()
	{
		Race(false);
	}

	/// <summary>
	/// With the flag set, Race skips the screenshot camera and the city, Hud stops before the pause
	/// button, and TutorialSteps adds the messages and a quit button.
	/// </summary>
	static void Tutorial()
	{
		Race(true);
	}

	/// <summary>
	/// Every isTutorial field set below receives tut, so the rails, ship and HUD all agree on which
	/// variant is running.
	/// </summary>
	static void Race(bool tut)
	{
		Camera cam = Make.MainCam();
		CameraFollower follower = cam.gameObject.AddComponent<CameraFollower>();
		follower.distance = 0.04f;
		follower.lookForward = 0.2f;
		follower.height = 1.5f;
		SplineManager spline = Make.Go("SplineManager").AddComponent<SplineManager>();
		follower.spline = spline;
		if (!tut)
		{
			// A child of the main camera, so it shares its position and view; its own Camera
			// starts disabled, so it renders nothing by itself each frame.
			GameObject shot = Make.Go("ScreenshotCamera", cam.transform);
			shot.AddComponent<Camera>().enabled = false;
			HiResScreenShots size = shot.AddComponent<HiResScreenShots>();
			size.resWidth = 320;
			size.resHeight = 480;
			shot.AddComponent<ScreenshotCamera>();
		}

		// The ship: the root follows the spline, its "ship" child moves between lanes.
		GameObject root = Make.Go("MainCube");
		// The AudioSource on the root is the one the ship's clips assigned further down can play
		// through.
		MainCubeController mc = root.AddComponent<MainCubeController>();
		root.AddComponent<AudioSource>();
		mc.spline = spline;
		mc.isTutorial = tut;
		follower.toFollow = mc;
		mc.ship = Make.Go("ship", root.transform).transform;
		// As MainCubeController.UpdateCollider sizes it with no cube stuck.
		BoxCollider box = mc.ship.gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(2, 0.5f, 1.6f);
		box.center = new Vector3(0, 0, 0.35f);
		// The collider sits on the "ship" child while MainCubeController sits on the root, so
		// CubeCollission on the child is pointed back at the controller through dispatchTo.
		mc.ship.gameObject.AddComponent<CubeCollission>().dispatchTo = mc;
		mc.mainShipRender = Make.Part("MainShipRender", mc.ship, 0, 0, 0, Make.Mat(0.9f, 0.9f, 0.95f), 0.8f, 0.3f, 1.4f);
		mc.mainShipRender.gameObject.AddComponent<NoDynamicBatch>();
		// The shield part is translucent and slightly larger on every axis than the main render (1
		// by 0.5 by 1.6 against 0.8 by 0.3 by 1.4), so it encloses the hull.
		mc.shieldShipRender = Make.Part("ShieldShipRender", mc.ship, 0, 0, 0, Make.Mat(0.3f, 0.8f, 1f, 0.5f), 1f, 0.5f, 1.6f);
		Transform glow = Make.Part("Glow", mc.ship, 0, -0.2f, 0, Make.Mat(0.5f, 0.8f, 1f, 0.7f), 1.2f, 0.1f, 1.6f);
		glow.gameObject.AddComponent<ShakeOpacity>();
		glow.gameObject.AddComponent<LODDisable>();
		// Effects fills three of the controller's fields at once through out parameters; the cube
		// template below gets the same set.
		Effects(mc.ship, out mc.lightfx, out mc.gemFxGO, out mc.fireFx);
		mc.powerupEffect = Make.Hidden(Make.Part("PowerupEffect", mc.ship, 0, 0, 0, Make.Mat(1, 0, 0, 0.5f), 1.3f, 0.7f, 1.8f));
		// Clip turns seconds into samples at 44100 Hz: 0.3 s gives (int)(44100 * 0.3) = 13230
		// samples for each gem sound.
		mc.gemSound = new AudioClip[] { Make.Clip("gem1", 0.3f), Make.Clip("gem2", 0.3f) };
		mc.loseFx = Make.Clip("lose", 1);
		mc.unstickFx = Make.Clip("unstick", 0.5f);

		// The rails: section roots ride on the PathMakerController, the rail meshes stay at the origin.
		PathMakerController path = Make.Go("PathMaker").AddComponent<PathMakerController>();
		path.spline = spline;
		path.mainCube = mc;
		Transform rails = Make.Go("Rails").transform;
		// Across the track at height -0.3: the five points land at x = -3.5, -1.75, 0, 1.75, 3.5,
		// spanning the lanes from wall to wall.
		Rail("MainRail", rails, path, tut, Make.Mat(0.3f, 0.3f, 0.35f), true, -0.3f, -3.5f, -1.75f, 0, 1.75f, 3.5f);
		// Up a wall at x = -3.5: the three points sit at y = -0.3, 0.2 and 0.7, rising from floor
		// level; the right wall mirrors it at x = 3.5.
		path.sideLeft = Rail("SideLeft", rails, path, tut, Make.Mat(1, 1, 1), false, -3.5f, -0.3f, 0.2f, 0.7f);
		// These marker components are how Program's PrintTrack tells the left wall from the right;
		// a rail with neither is treated as the floor.
		path.sideLeft.gameObject.AddComponent<SideLeftWall>();
		path.sideRight = Rail("SideRight", rails, path, tut, Make.Mat(1, 1, 1), false, 3.5f, -0.3f, 0.2f, 0.7f);
		path.sideRight.gameObject.AddComponent<SideRightWall>();

		// Prefabs wait under an inactive holder.
		Transform prefabs = Make.Hidden(Make.Go("Prefabs").transform);
		CubeController cube = Make.Go("Cube", prefabs).AddComponent<CubeController>();
		cube.gameObject.AddComponent<AudioSource>();
		cube.cubeMesh = Make.Go("cubeMesh", cube.transform).transform;
		// The BoxCollider keeps its default unit size, so under this scale it spans 0.8 per side,
		// as does colorMesh at scale 1 beneath it.
		cube.cubeMesh.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		cube.cubeMesh.gameObject.AddComponent<BoxCollider>();
		cube.colorMesh = Make.Part("colorMesh", cube.cubeMesh, 0, 0, 0, Make.Mat(1, 1, 1));
		Effects(cube.cubeMesh, out cube.lightfx, out cube.gemFxGO, out cube.fireFx);
		cube.dopplerFx = Make.Clip("doppler", 1);
		cube.unstickFx = Make.Clip("unstick", 0.5f);

		GemController gem = Make.Go("Gem", prefabs).AddComponent<GemController>();
		gem.gemMesh = Make.Part("gemMesh", gem.transform, 0, 0, 0, Make.Mat(0.2f, 1, 0.4f), 0.4f, 0.4f, 0.4f);
		// GemController lowers the mesh by 0.5: the box reaches up to the ship's height.
		gem.gemMesh.gameObject.AddComponent<BoxCollider>().size = new Vector3(2.5f, 2.5f, 2.5f);
		gem.effectMesh = Make.Part("effectMesh", gem.transform, 0, 0, 0, Make.Mat(0.2f, 1, 0.4f, 0.5f), 0.7f, 0.7f, 0.7f);

		// Built live in the scene rather than under Prefabs, and handed to TrackManager as its
		// single powerupMarker.
		PowerupMarker marker = Make.Go("PowerupMarker").AddComponent<PowerupMarker>();
		marker.spline = spline;
		marker.mainCube = mc;
		marker.mainContainer = Make.Go("mainContainer", marker.transform).transform;
		Make.Part("PowerupMesh", marker.mainContainer, 0, 0, 0, Make.Mat(1, 0.2f, 0.2f), 0.6f, 0.6f, 0.6f);

		GameObject track = Make.Go("TrackManager");
		PatternLoader patterns = track.AddComponent<PatternLoader>();
		// Make.Res reads the file from a Resources folder beside the assembly; if it is missing,
		// File.ReadAllText throws and the build stops here.
		patterns.patternsTxt = Make.Res("patterns.txt");
		TrackManager tm = track.AddComponent<TrackManager>();
		tm.patternLoader = patterns;
		tm.cubePrefab = cube;
		tm.gemPrefab = gem;
		tm.mainCube = mc;
		tm.spline = spline;
		tm.powerupMarker = marker;
		// Back link: the ship and the track manager each hold the other.
		mc.trackManager = tm;

		if (!tut)
		{
			CityMapManager city = Make.Go("CityMap").AddComponent<CityMapManager>();
			city.mainCar = root.transform;
			city.cam = cam;
			city.buildingMaterial = Make.Mat(0.5f, 0.5f, 0.55f);
			city.buildingMaterialDetail = Make.Mat(1, 1, 0.8f);
			// Three block templates: two full blocks, one marked as a wall, and one at quantity
			// 0.5; a fourth non-wall block serves as the low-quality version.
			city.blocks = new GameObject[] { Block("BlockA", prefabs, city, 1, false), Block("BlockWall", prefabs, city, 1, true), Block("BlockB", prefabs, city, 0.5f, false) };
			city.lowQualityBlock = Block("BlockLow", prefabs, city, 1, false);
		}

		Decorations(mc, spline, root.transform);
		// Hud returns before the pause panels when tut is set, but ingameHud already exists by
		// then, which TutorialSteps needs for its quit button.
		HudManager hud = Hud(cam, mc, tut);
		if (tut)
			TutorialSteps(hud, mc, tm);
	}

	// Crash light, gem flash (off until a gem) and two flames, as the ship and each cube carry them.
	static void Effects(Transform on, out ShipLightFXController light, out GameObject gemFx, out Transform[] fire)
	{
		// The light part's material has alpha 0, so it starts fully transparent.
		light = Make.Part("LightFx", on, 0, 0.3f, 0, Make.Mat(1, 1, 1, 0)).gameObject.AddComponent<ShipLightFXController>();
		gemFx = Make.Hidden(Make.Part("GemFx", on, 0, 0, 0, Make.Mat(0.2f, 1, 0.4f), 1.1f, 1.1f, 1.1f)).gameObject;
		fire = new Transform[2];
		for (int i = 0; i < fire.Length; i++)
		{
			// The two flames sit side by side behind the object: i = 0 gives x = -0.3, i = 1 gives
			// x = 0.3, both at z = -0.8.
			fire[i] = Make.Part("FireFx" + i, on, i * 0.6f - 0.3f, 0, -0.8f, Make.Mat(1, 0.5f, 0.1f), 0.26f, 0.2f, 0.6f);
			fire[i].gameObject.AddComponent<FireFx>();
		}
	}

	// A rail whose cross-section is the children of a section root: points across the track at
	// height fixedAt (the floor), or up a wall at x = fixedAt (the lanes run from -3 to 3).
	static RailShaper Rail(string name, Transform rails, PathMakerController path, bool tut, Material mat, bool across, float fixedAt, params float[] points)
	{
		GameObject go = Make.Go(name, rails);
		// Each rail gets a fresh, empty Mesh of its own, so no two rails share mesh data.
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		go.AddComponent<MeshRenderer>().sharedMaterial = mat;
		RailShaper r = go.AddComponent<RailShaper>();
		r.makerController = path;
		r.isTutorial = tut;
		r.sectionRoot = Make.Go(name + "Section", path.transform).transform;
		for (int i = 0; i < points.Length; i++)
			Make.Go("Point" + i, r.sectionRoot, across ? points[i] : fixedAt, across ? fixedAt : points[i]);
		return r;
	}

	static GameObject Block(string name, Transform prefabs, CityMapManager city, float quantity, bool wall)
	{
		BuildingBlockManager b = Make.Go(name, prefabs).AddComponent<BuildingBlockManager>();
		b.quantity = quantity;
		b.isWall = wall;
		b.meshes = Make.Go("meshes", b.transform).transform;
		for (int i = 0; i < 4; i++)
		{
			// The conditional binds before the addition, so wall blocks have four 60-high
			// buildings, and others rise 20, 35, 50, 65 by index.
			float h = wall ? 60 : 20 + 15 * i;
			// A 2 by 2 grid: x = -30, 30, -30, 30 and z = -30, -30, 30, 30 for i = 0..3; y = h / 2
			// puts each base at zero.
			Make.Part("Building" + i, b.meshes, (i % 2) * 60 - 30, h / 2, (i / 2) * 60 - 30, city.buildingMaterial, 30, h, 30);
		}
		Make.Part("Detail", b.meshes, 0, 1, 0, city.buildingMaterialDetail, 80, 0.2f, 2);
		return b.gameObject;
	}

	static void Decorations(MainCubeController mc, SplineManager spline, Transform ship)
	{
		ParticlesController particles = Make.Go("Particles").AddComponent<ParticlesController>();
		particles.toFollow = mc;
		particles.spline = spline;
		particles.distance = 0.3f;
		Make.Part("Dust", particles.transform, 0, 0, 0, Make.Mat(1, 1, 1, 0.3f), 8, 8);
		// No parent, so the light sits at world height 3; PointLightManager gets the ship's root
		// as its mainCube.
		Make.Part("PointLight", null, 0, 3, 0, Make.Mat(1, 1, 1, 0.2f)).gameObject.AddComponent<PointLightManager>().mainCube = ship;
		Make.Part("OldEffect", null, 0, 0, 0, Make.Mat(1, 1, 1, 0.15f), 2, 3).gameObject.AddComponent<OldEffect>();
		GameObject fps = Make.Go("FPS");
		fps.AddComponent<GUIText>();
		// The FPS and HWSpeed texts are separate objects, both handed to HUDFPS.
		fps.AddComponent<HUDFPS>().hwspeed = Make.Go("HWSpeed").AddComponent<GUIText>();
	}

	// The HUD: HudManager keeps it 2 units in front of the camera; children sit in view at |x| < 1, |y| < 1.5 (less as the view widens).
	static HudManager Hud(Camera cam, MainCubeController mc, bool tut)
	{
		HudManager hud = Make.Go("Hud").AddComponent<HudManager>();
		Transform h = hud.transform;
		hud.cam = cam;
		hud.mainCube = mc;
		hud.isTutorial = tut;
		// Back link so the ship can reach its HUD.
		mc.hudManager = hud;

		hud.ingameHud = Make.Go("IngameHud", h).transform;
		hud.metersText = Make.Text("MetersText", hud.ingameHud, -0.7f, 1.45f, "0");
		HudGauge gauge = Make.Go("GemsGauge", hud.ingameHud, 0.7f, 1.45f).AddComponent<HudGauge>();
		gauge.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		// One TextMesh serves both the gauge and the HUD through a chained assignment; the same
		// holds for the gem icon below.
		gauge.numbersTxt = hud.gemsText = Make.Text("GemsText", gauge.transform, 0, 0, "0");
		gauge.background = Make.Part("GaugeBackground", gauge.transform, 0, 0, 0.05f, Make.Mat(0, 0, 0, 0.5f), 0.241f, 1.2f);
		gauge.atLeft = hud.gemMesh = Make.Part("GemIcon", gauge.transform, -1.5f, 0, 0, Make.Mat(0.2f, 1, 0.4f), 0.8f, 0.8f, 0.8f);
		hud.multiplierTextContainer = Make.Go("MultiplierContainer", hud.ingameHud, 0, 1.2f).transform;
		hud.multiplierText = Make.Text("MultiplierText", hud.multiplierTextContainer, 0, 0, "1");
		// The tutorial HUD ends here: no pause button and none of the pause, continue or lose
		// panels.
		if (tut)
			return hud;
		hud.pauseButton = Make.Btn("Pause", hud.ingameHud, 0.75f, -1.4f, "PAUSE", true);

		// Panels that HudManager shows: pause, continue (hidden until offered) and the lose screen.
		hud.pauseHud = Make.Go("PauseHud", h).transform;
		hud.pauseHudLower = Make.Go("PauseHudLower", hud.pauseHud).transform;
		Make.Text("PausedText", hud.pauseHudLower, 0, 0.6f, "PAUSED");
		hud.unpauseButton = Make.Btn("Unpause", hud.pauseHudLower, 0, 0, "RESUME", true);
		hud.quitButton = Make.Btn("Quit", hud.pauseHudLower, 0, -0.5f, "QUIT");

		// Only the continue panel starts hidden; the pause and lose panels are created active.
		hud.continueHud = Make.Hidden(Make.Go("ContinueHud", h).transform);
		hud.continueHudLower = Make.Go("ContinueHudLower", hud.continueHud).transform;
		Make.Text("ContinueText", hud.continueHudLower, 0, 0.6f, "CONTINUE?");
		hud.continueButton = Make.Btn("Continue", hud.continueHudLower, 0, 0, "WATCH A VIDEO");
		hud.dontContinueButton = Make.Btn("DontContinue", hud.continueHudLower, 0, -0.5f, "NO THANKS", true);

		hud.loseHud = Make.Go("LoseHud", h).transform;
		// At z = 0.5, farther from the camera than the texts at z = 0, so the pane sits behind
		// them.
		hud.loseHudBlackPane = Make.Part("BlackPane", hud.loseHud, 0, 0, 0.5f, Make.Mat(0, 0, 0, 0.7f), 3, 5);
		hud.loseHudBlackPane.gameObject.AddComponent<RenderQueueHud>();
		// Two columns: this run at x = -0.5, best at 0.5; labels at y 0.7 and -0.05, values below
		// them.
		Transform up = hud.loseHudUpper = Make.Go("LoseHudUpper", hud.loseHud, 0, 0.95f).transform;
		Make.Text("RunLabel", up, -0.5f, 0.7f, "THIS RUN");
		Make.Text("BestLabel", up, 0.5f, 0.7f, "BEST");
		hud.metersTextFinal = Make.Text("MetersFinal", up, -0.5f, 0.45f, "");
		hud.bestMetersText = Make.Text("BestMeters", up, 0.5f, 0.45f, "");
		hud.multiplierTextFinal = Make.Text("MultiplierFinal", up, -0.5f, 0.2f, "");
		hud.bestMultiplierText = Make.Text("BestMultiplier", up, 0.5f, 0.2f, "");
		Make.Text("GemsLabel", up, -0.5f, -0.05f, "GEMS");
		Make.Text("TotalLabel", up, 0.5f, -0.05f, "TOTAL GEMS");
		hud.gemsTextFinal = Make.Text("GemsFinal", up, -0.5f, -0.3f, "");
		hud.gemsTextTotal = Make.Text("GemsTotal", up, 0.5f, -0.3f, "");
		hud.bestDistanceFlashers = new Flasher[] { Flash(hud.bestMetersText) };
		hud.bestMultiplierFlashers = new Flasher[] { Flash(hud.bestMultiplierText) };

		Transform low = hud.loseHudLower = Make.Go("LoseHudLower", hud.loseHud, 0, 0.35f).transform;
		hud.videoRewardHud = Make.Go("VideoReward", low).AddComponent<VideoRewardHud>();
		// The reward value and the "50 FREE GEMS" label are set separately; changing one leaves
		// the other as it is.
		hud.videoRewardHud.reward = 50;
		hud.videoRewardHud.hudManager = hud;
		Make.Text("VideoText", hud.videoRewardHud.transform, -0.4f, 0, "50 FREE GEMS");
		hud.videoRewardHud.watchButton = Make.Btn("WatchVideo", hud.videoRewardHud.transform, 0.6f, 0, "WATCH");
		// The index is cast to UpgradesManager.Kind, so this order must match that enum's order.
		string[] kinds = { "Gem", "Shield", "Multiplier", "Frenzy", "Headstart" };
		hud.upgradesHuds = new UpgradeHud[kinds.Length];
		for (int i = 0; i < kinds.Length; i++)
		{
			// Rows step down by 0.25 from -0.3: y = -0.3, -0.55, -0.8, -1.05, -1.3 for the five
			// kinds.
			UpgradeHud u = hud.upgradesHuds[i] = Make.Go("Upgrade" + kinds[i], low, 0, -0.3f - 0.25f * i).AddComponent<UpgradeHud>();
			u.kind = (UpgradesManager.Kind)i;
			u.hudManager = hud;
			Make.Text("Title", u.transform, -0.65f, 0, kinds[i].ToUpper());
			u.levelText = Make.Text("Level", u.transform, -0.15f, 0, "");
			u.priceText = Make.Text("Price", u.transform, 0.25f, 0, "");
			u.buyButton = Make.Btn("Buy" + kinds[i], u.transform, 0.7f, 0, "BUY");
		}
		hud.raceAgainBtn = Make.Btn("RaceAgain", low, -0.45f, -1.6f, "RACE AGAIN");
		hud.menuButton = Make.Btn("Menu", low, 0.45f, -1.6f, "MENU", true);
		return hud;
	}

	static Flasher Flash(TextMesh t)
	{
		Flasher f = t.gameObject.AddComponent<Flasher>();
		f.shakeColor = new Color(1, 0.9f, 0.2f);
		return f;
	}

	/// <summary>
	/// Message i becomes object "Step" + i, so these indices are the step numbers used below.
	/// </summary>
	static readonly string[] steps = {
		"Tap left or right\nto change lane.\nTry both sides!",
		"Touch a capsule with\nyour side to stick it.",
		"Hit your capsule with one\nof its colour to knock it off.",
		"Each capsule knocked off\nraises your multiplier.",
		"Another colour, or a capsule\nhead on, destroys you.",
		"Push your capsule against\na wall of its colour.",
		"Walls change colour\nas you race.",
		"Take a gem. Gems in a stuck\ncapsule's lane count too.",
	};

	// Eight messages (steps 3, 4 and 6 move on through a Continue button), inactive until the
	// TutorialManager's Start shows them.
	static void TutorialSteps(HudManager hud, MainCubeController mc, TrackManager tm)
	{
		TutorialMessage[] msgs = new TutorialMessage[steps.Length];
		for (int i = 0; i < msgs.Length; i++)
		{
			// Every step is parented to the HUD root at y = 0.7 and starts inactive.
			TutorialMessage m = msgs[i] = Make.Hidden(Make.Go("Step" + i, hud.transform, 0, 0.7f).transform).gameObject.AddComponent<TutorialMessage>();
			m.textmesh = Make.Text("Message", m.transform, 0, 0, steps[i]);
			m.maincube = mc;
			if (i == 3 || i == 4 || i == 6)
				m.continueButton = Make.Btn("Continue" + i, m.transform, 0, -0.6f, "CONTINUE");
		}
		TutorialManager t = Make.Go("TutorialManager").AddComponent<TutorialManager>();
		t.stepsMessages = msgs;
		t.mainCube = mc;
		t.trackManager = tm;
		// Placed where the full run's pause button sits, which the tutorial HUD leaves out.
		t.quitTutorial = Make.Btn("QuitTutorial", hud.ingameHud, 0.75f, -1.4f, "QUIT", true);
	}
}
