/*
 * RegisterAll maps each scene name to a builder in EngineHost, so loading a level by that name
 * runs its builder; it has to run before the first load, as Program does before loading Menu. Menu
 * is the only builder that calls Persistent, so the game-wide managers are rebuilt on each menu
 * load. The other menus each make a camera, a UI root 5 units ahead, text and buttons wired into a
 * manager's fields. About and ThanksForRating share one set of buttons through AboutButtons.
 */
using UnityEngine;

// The scene builders: each creates what its scene holds, adds the real components and sets their
// fields as the Inspector would. This part: the persistent singletons and the menus.
public static partial class Scenes
{
	/// <summary>
	/// These names must match the ones passed to Application.LoadLevel; Ingame and Tutorial both
	/// lead to Race.
	/// </summary>
	public static void RegisterAll()
	{
		EngineHost.RegisterScene("Menu", Menu);
		EngineHost.RegisterScene("Story", Story);
		EngineHost.RegisterScene("About", About);
		EngineHost.RegisterScene("FutureUpdates", FutureUpdates);
		EngineHost.RegisterScene("OfferTutorial", OfferTutorial);
		EngineHost.RegisterScene("RateUs", RateUs);
		EngineHost.RegisterScene("ThanksForRating", ThanksForRating);
		EngineHost.RegisterScene("Ingame", Ingame);
		EngineHost.RegisterScene("Tutorial", Tutorial);
	}

	// Built with every Menu load; each singleton's own Awake drops a second copy.
	static void Persistent()
	{
		Make.Go("GameManager").AddComponent<GameManager>();

		GameObject mm = Make.Go("MusicManager");
		MusicManager music = mm.AddComponent<MusicManager>();
		// The flags pick each source's role: menu has neither, main has isMainMusic, power has
		// isPowerMusic.
		music.menuMusic = Music("menuMusic", mm.transform, false, false);
		music.mainMusic = Music("mainMusic", mm.transform, true, false);
		music.powerMusic = Music("powerMusic", mm.transform, false, true);

		DayTimeColorManager day = Make.Go("DayTimeColorManager").AddComponent<DayTimeColorManager>();
		// Argument order is sky, dark, light, detail, fog, contrast, noise, matching the fields
		// Palette sets.
		day.colorDay = Palette(new Color(0.45f, 0.7f, 0.95f), new Color(0.3f, 0.35f, 0.45f), new Color(0.85f, 0.85f, 0.8f), new Color(1f, 1f, 0.9f), new Color(0.7f, 0.8f, 0.9f), 1f, 0.1f);
		day.colorSunset = Palette(new Color(0.95f, 0.5f, 0.3f), new Color(0.35f, 0.2f, 0.25f), new Color(1f, 0.7f, 0.5f), new Color(1f, 0.8f, 0.4f), new Color(0.9f, 0.55f, 0.4f), 1.2f, 0.15f);
		day.colorNight = Palette(new Color(0.05f, 0.05f, 0.2f), new Color(0.05f, 0.05f, 0.1f), new Color(0.3f, 0.3f, 0.5f), new Color(1f, 0.9f, 0.5f), new Color(0.1f, 0.1f, 0.25f), 1.5f, 0.2f);
		day.colorSunsrise = Palette(new Color(1f, 0.75f, 0.5f), new Color(0.3f, 0.25f, 0.3f), new Color(1f, 0.85f, 0.7f), new Color(1f, 0.9f, 0.6f), new Color(0.95f, 0.75f, 0.6f), 1.1f, 0.12f);
		// colorNow starts with the day values but is its own ColorData, so changing it leaves
		// colorDay as it is.
		day.colorNow = Palette(new Color(0.45f, 0.7f, 0.95f), new Color(0.3f, 0.35f, 0.45f), new Color(0.85f, 0.85f, 0.8f), new Color(1f, 1f, 0.9f), new Color(0.7f, 0.8f, 0.9f), 1f, 0.1f);

		Make.Go("FyberController").AddComponent<FyberController>();

		UpgradesManager up = Make.Go("UpgradesManager").AddComponent<UpgradesManager>();
		// Each Table call gives five levels; the values are read by UpgradesManager per level,
		// rising for most kinds and falling for frenzy.
		up.gemUpgrades = Table(1.5f, 2f, 2.5f, 3f, 4f);
		up.shieldUpgrades = Table(1f, 1.05f, 1.1f, 1.15f, 1.2f);
		up.multiplierUpgrades = Table(2f, 3f, 4f, 5f, 6f);
		up.frenzyUpgrades = Table(8f, 7f, 6f, 5f, 4f);
		up.headstartUpgrades = Table(300f, 600f, 900f, 1200f, 1500f);

		Make.Go("SocialManager").AddComponent<SocialManager>();
		Make.Go("ShareManager").AddComponent<ShareManager>();
	}

	static MusicManagerSimple Music(string name, Transform parent, bool main, bool power)
	{
		GameObject go = Make.Go(name, parent);
		AudioSource src = go.AddComponent<AudioSource>();
		MusicManagerSimple m = go.AddComponent<MusicManagerSimple>();
		m.isMainMusic = main;
		m.isPowerMusic = power;
		// Every music source gets both clips: 240 s of stereo at 44100 Hz is 10,584,000 samples
		// per channel.
		m.mainMusicDay = Make.Clip("day", 240, 2);
		m.mainMusicNight = Make.Clip("night", 240, 2);
		// The source starts on the day clip.
		src.clip = m.mainMusicDay;
		return m;
	}

	static ColorData Palette(Color sky, Color dark, Color light, Color detail, Color fog, float contrast, float noise)
	{
		ColorData c = new ColorData();
		c.sky = sky;
		c.buildingsDark = dark;
		c.buildingsLight = light;
		c.buildingsDetail = detail;
		c.buildingsFog = fog;
		c.buildingsContrast = contrast;
		c.buildingsNoise = noise;
		return c;
	}

	// Five levels each; prices rise 50, 100, 200, 400, 800 gems.
	static Upgrade[] Table(params float[] values)
	{
		Upgrade[] t = new Upgrade[values.Length];
		for (int i = 0; i < t.Length; i++)
		{
			t[i] = new Upgrade();
			t[i].value = values[i];
			t[i].price = 50 << i;
		}
		return t;
	}

	static void Menu()
	{
		Persistent();
		Make.MainCam().gameObject.AddComponent<MenuCamera>();
		Transform ui = Make.Ui();

		MenuManager menu = Make.Go("MenuManager").AddComponent<MenuManager>();
		Transform[] strips = new Transform[8];
		for (int i = 0; i < strips.Length; i++)
			strips[i] = Make.Part("Strip" + i, ui, 0, (i < 4 ? 1 : -1) * (2.0f + 0.25f * (i % 4)), 8, Make.Mat(0.2f + 0.1f * (i % 4), 0.1f, 0.4f), 6, 0.2f);
		// The first four strips fill the top fields and the last four the bottom, in the order
		// they were made.
		menu.bgMenuTop1 = strips[0];
		menu.bgMenuTop2 = strips[1];
		menu.bgMenuTop3 = strips[2];
		menu.bgMenuTop4 = strips[3];
		menu.bgMenuBottom1 = strips[4];
		menu.bgMenuBottom2 = strips[5];
		menu.bgMenuBottom3 = strips[6];
		menu.bgMenuBottom4 = strips[7];
		menu.bgRing = Make.Part("Ring", ui, 0, 0.6f, 9, Make.Mat(0.9f, 0.3f, 0.6f), 3, 3);
		menu.bgNoise = Make.Part("Noise", ui, 0, 0, 7, Make.Mat(1, 1, 1, 0.5f), 4, 6);

		PilotMenuBody pilot = Make.Go("Pilot", ui, 0, 0.6f, 1).AddComponent<PilotMenuBody>();
		Make.Part("Body", pilot.transform, 0, 0, 0, Make.Mat(0.8f, 0.6f, 0.5f), 0.8f, 1.2f);
		pilot.hairMesh = Make.Part("Hair", pilot.transform, 0, 0.5f, -0.01f, Make.Mat(0.3f, 0.2f, 0.1f), 0.8f, 0.3f);
		pilot.beardMesh = Make.Part("Beard", pilot.transform, 0, -0.4f, -0.01f, Make.Mat(0.3f, 0.2f, 0.1f), 0.6f, 0.3f);
		// Three hair textures and two beard ones for the pilot to choose from.
		pilot.hairs = new Texture2D[] { Make.Tex(), Make.Tex(), Make.Tex() };
		pilot.bears = new Texture2D[] { Make.Tex(), Make.Tex() };

		PlayMenuManager play = Make.Go("PlayMenuManager").AddComponent<PlayMenuManager>();
		play.playButton = Make.Btn("Play", ui, 0, -0.9f, "PLAY");
		play.aboutButton = Make.Btn("About", ui, 0, -1.5f, "ABOUT");
		Toggle("Music", ui, -1f, "MUSIC", true);
		Toggle("Sound", ui, 1f, "SOUND", false);
	}

	/// <summary>
	/// Built through the generic Btn, so the MusicButton gets the usual background, label and click
	/// clip; musicOrSfx is true for the music toggle and false for sound.
	/// </summary>
	static void Toggle(string name, Transform ui, float x, string label, bool music)
	{
		MusicButton b = Make.Btn<MusicButton>(name, ui, x, -2.4f, label);
		b.musicOrSfx = music;
		b.switchedSprite = Make.Part("Icon", b.transform, 0, 0.3f, 0, Make.Mat(1, 1, 1), 0.3f, 0.3f);
		b.normalTexture = Make.Tex();
		b.switchedTexture = Make.Tex();
	}

	/// <summary>
	/// No Persistent call here; the main camera is handed to MenuHUDManager instead of getting a
	/// MenuCamera.
	/// </summary>
	static void Story()
	{
		MenuHUDManager hud = Make.Go("MenuHUDManager").AddComponent<MenuHUDManager>();
		hud.cam = Make.MainCam();
		Transform ui = Make.Ui();

		StoryMenuManager s = Make.Go("StoryMenuManager").AddComponent<StoryMenuManager>();
		s.skyBg = Make.Sky(ui);
		s.textContainer0 = Make.Go("TextContainer0", ui, 0, 1.7f).transform;
		// A dark translucent backdrop at z = 0.05, just behind the story text, which shares its
		// container.
		s.textContainer = Make.Part("TextContainer", s.textContainer0, 0, 0, 0.05f, Make.Mat(0, 0, 0, 0.6f), 3, 1);
		s.textMesh = Make.Text("StoryText", s.textContainer0, 0, 0, "");
		s.textsLoader = Make.Go("TextsLoader").AddComponent<TextsLoader>();
		s.textsLoader.texts = Make.Res("texts.txt");

		s.playButton = Make.Btn("Play", ui, 0, 0.6f, "PLAY");
		s.aboutButton = Make.Btn("About", ui, 0, 0.15f, "ABOUT");
		s.highscoresButton = Make.Btn("Highscores", ui, 0, -0.3f, "HIGHSCORES");
		s.achievementsButton = Make.Btn("Achievements", ui, 0, -0.75f, "ACHIEVEMENTS");
		s.moregamesButton = Make.Btn("MoreGames", ui, 0, -1.2f, "MORE GAMES");
		s.toturialButton = Make.Btn("Tutorial", ui, 0, -1.65f, "TUTORIAL");
		s.feedbackButton = Make.Btn("Feedback", ui, 0, -2.1f, "FEEDBACK");
		// The phone's back key quits from here; quitting is an Android-only thing.
		s.quitHiddenButton = Make.Btn("Quit", ui, 1.2f, -2.6f, "QUIT", true);
		s.quitHiddenButton.gameObject.AddComponent<ShowOnlyForPlatform>().android = true;
	}

	static void About()
	{
		Make.MainCam();
		Transform ui = Make.Ui();
		AboutButtons(ui);
		Make.Text("AboutText", ui, 0, 1.6f, "A racing game.\nMade with care by a small studio.");
		// This button is a plain part with a ButtonImg rather than a Btn, so its click sound is
		// set by hand.
		ButtonImg link = Make.Part("Link", ui, 0, 0.6f, 0, Make.Mat(1, 1, 1), 1.5f, 0.3f).gameObject.AddComponent<ButtonImg>();
		link.opensUrl = "https://studio.example/";
		link.sndClick = Make.Clip("click", 0.1f);
		// As the child of a ButtonImg, this text counts as a button label, so Program's
		// PrintScreen leaves it out.
		Make.Text("LinkText", link.transform, 0, 0, "studio.example");
	}

	/// <summary>
	/// Shared by About and ThanksForRating, so both screens get the same manager, sky and three
	/// buttons.
	/// </summary>
	static void AboutButtons(Transform ui)
	{
		AboutMenuManager a = Make.Go("AboutMenuManager").AddComponent<AboutMenuManager>();
		a.skyBg = Make.Sky(ui);
		a.rateButton = Make.Btn("Rate", ui, 0, -0.8f, "RATE");
		a.moreGamesButton = Make.Btn("MoreGames", ui, 0, -1.4f, "MORE GAMES");
		a.closeButton = Make.Btn("Close", ui, 0, -2.2f, "CLOSE", true);
	}

	static void FutureUpdates()
	{
		Make.MainCam();
		Transform ui = Make.Ui();
		// MenuManager2 only gets the sky here; FutureUpdates and OfferTutorial set it up the same
		// way.
		Make.Go("MenuManager2").AddComponent<MenuManager2>().skyBg = Make.Sky(ui);
		Make.Text("FeedbackText", ui, 0, 1.6f, "What should come next?\nTell us your ideas!");
		FeedbackMenu f = Make.Go("FeedbackMenu").AddComponent<FeedbackMenu>();
		f.tellUs = Make.Btn("TellUs", ui, 0, 0.4f, "TELL US");
		f.rate = Make.Btn("Rate", ui, 0, -0.2f, "RATE");
		f.moreGames = Make.Btn("MoreGames", ui, 0, -0.8f, "MORE GAMES");
		f.back = Make.Btn("Back", ui, 0, -2.2f, "BACK", true);
	}

	static void OfferTutorial()
	{
		Make.MainCam();
		Transform ui = Make.Ui();
		Make.Go("MenuManager2").AddComponent<MenuManager2>().skyBg = Make.Sky(ui);
		Make.Text("OfferText", ui, 0, 1.2f, "First time here?\nPlay the tutorial!");
		OfferTutorialMenu o = Make.Go("OfferTutorialMenu").AddComponent<OfferTutorialMenu>();
		o.yesTutorial = Make.Btn("YesTutorial", ui, 0, 0, "TUTORIAL");
		o.noThanks = Make.Btn("NoThanks", ui, 0, -0.6f, "NO THANKS");
	}

	static void RateUs()
	{
		Make.MainCam();
		Transform ui = Make.Ui();
		Make.Text("RateText", ui, 0, 1.2f, "Enjoying the race?\nPlease rate us!");
		RateUsScreenManager r = Make.Go("RateUsScreenManager").AddComponent<RateUsScreenManager>();
		r.rate = Make.Btn("Rate", ui, 0, 0, "RATE");
		r.notNow = Make.Btn("NotNow", ui, 0, -0.6f, "NOT NOW", true);
		r.never = Make.Btn("Never", ui, 0, -1.2f, "NEVER");
	}

	static void ThanksForRating()
	{
		Make.MainCam();
		Transform ui = Make.Ui();
		Make.Text("ThanksText", ui, 0, 1.2f, "Thanks for rating!");
		AboutButtons(ui);
	}
}
