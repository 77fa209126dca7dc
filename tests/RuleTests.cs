using System;
using System.IO;
using System.Linq;
using System.Threading;
using Astronomy;
using SponsorPay;
using UnityEngine;
using Xunit;

public class RuleTests
{
	// "s14232" holds int values near int.MaxValue at 984, so Float(984) is exactly 1.
	const string TopSeed = "s14232";
	const int Top = 984;

	// A seed gives the same values, Range keeps max out, the daily seed id comes from the date.
	[Fact]
	public void PRandomSeeds()
	{
		PRandom.SetSeed("abc");
		int[] a = Enumerable.Range(0, 1024).Select(PRandom.Int).ToArray();
		PRandom.SetSeed("abd");
		Assert.NotEqual(a, Enumerable.Range(0, 1024).Select(PRandom.Int).ToArray());
		PRandom.SetSeed("abc");
		Assert.Equal(a, Enumerable.Range(0, 1024).Select(PRandom.Int).ToArray());
		for (int p = 0; p < 1024; p++)
			Assert.InRange(PRandom.Range(p, 2, 5), 2, 4);
		PRandom.SetDailySeed();
		DateTime d = DateTime.Now;
		Assert.Equal(d.Day + "-" + d.Month + "-" + d.Year % 100, PRandom.GetCurrentSeedId());
	}

	// Rules: negative and large positions map into the table; Range(int) never returns max.
	[Fact]
	public void PRandomPositionsAndMax()
	{
		PRandom.SetSeed(TopSeed);
		int v = PRandom.Int(Top);
		Assert.Equal(v, PRandom.Int(-Top));
		Assert.Equal(v, PRandom.Int(Top + 1024 * 7));
		Assert.Equal(PRandom.Int(0), PRandom.Int(int.MinValue));
		Assert.Equal(PRandom.Int(1023), PRandom.Int(int.MaxValue));
		Assert.Equal(1f, PRandom.Float(Top));
		Assert.Equal(9, PRandom.Range(Top, 0, 10));
		Assert.Equal(-3, PRandom.Range(Top, -5, -2));
	}

	static PatternLoader.Pattern[] Patterns(string text)
	{
		PatternLoader pl = new GameObject("Track").AddComponent<PatternLoader>();
		pl.patternsTxt = new TextAsset(text);
		EngineHost.Step();
		return pl.patterns;
	}

	static int[] Row(PatternLoader.Pattern p, int i) { return p.lines[i].colors; }

	// Patterns split on ';', rows reversed, 'X' cubes, IsBig.
	[Fact]
	public void PatternLoaderParses()
	{
		using (Game g = new Game())
		{
			PatternLoader.Pattern[] ps = Patterns("X.X\n..X\n;\nXXX\n;\n.Xx");
			Assert.Equal(3, ps.Length);
			Assert.Equal(new[] { 0, 0, -1 }, Row(ps[0], 0));
			Assert.Equal(new[] { -1, 0, -1 }, Row(ps[0], 1));
			Assert.Equal(2, ps[0].lines[1].qcubes);
			Assert.Equal(1, ps[2].lines[0].qcubes);
			Assert.True(ps[0].IsBig());
			Assert.True(ps[1].IsBig());
			Assert.False(ps[2].IsBig());
		}
	}

	// Rules: blank lines, CRLF, spaces and a trailing ';' add no rows or patterns.
	[Fact]
	public void PatternLoaderOddInput()
	{
		using (Game g = new Game())
		{
			PatternLoader.Pattern[] ps = Patterns("\r\n\r\n .X. \r\nX..\r\n\r\n;\r\n\r\n..X;\r\n\r\n");
			Assert.Equal(2, ps.Length);
			Assert.Equal(2, ps[0].lines.Length);
			Assert.Equal(new[] { -1, 0, 0 }, Row(ps[0], 0));
			Assert.Equal(new[] { 0, -1, 0 }, Row(ps[0], 1));
			Assert.Single(ps[1].lines);
			Assert.Equal(new[] { 0, 0, -1 }, Row(ps[1], 0));
		}
	}

	// Progress is kept in multiples of 5, read 2 back, never lowered; a hand-edited file reads as 0.
	[Fact]
	public void ProgressSavedAndTamperProof()
	{
		using (Game g = new Game())
		{
			g.Load("Menu");
			GameManager.instance.SaveProgress("t", 23.7f);
			Assert.Equal(18f, GameManager.instance.GetProgress("t"));
			GameManager.instance.SaveProgress("t", 12f);
			Assert.Equal(18f, GameManager.instance.GetProgress("t"));
			PlayerPrefs.Save();
			string file = Path.Combine(g.DataPath, "playerprefs.txt");
			string text = File.ReadAllText(file);
			Assert.Contains("LAST-CHECKPOINT-t=20\n", text);
			File.WriteAllText(file, text.Replace("LAST-CHECKPOINT-t=20", "LAST-CHECKPOINT-t=500"));
			EngineHost.Reset(g.DataPath);
			Scenes.RegisterAll();
			g.Load("Menu");
			Assert.Equal(0f, GameManager.instance.GetProgress("t"));
		}
	}

	// Rules: a missing key, a value changed without its check, or a value and check
	// copied from another key all read as the default.
	[Fact]
	public void SPlayerPrefsDefaults()
	{
		using (Game g = new Game())
		{
			Assert.Equal(7f, SPlayerPrefs.GetFloat("a", 7f));
			SPlayerPrefs.SetFloat("a", 3.5f);
			Assert.Equal(3.5f, SPlayerPrefs.GetFloat("a", 7f));
			PlayerPrefs.SetFloat("a", 9f);
			Assert.Equal(7f, SPlayerPrefs.GetFloat("a", 7f));
			SPlayerPrefs.SetFloat("a", 4f);
			PlayerPrefs.SetFloat("b", 4f);
			PlayerPrefs.SetString("b_CHK", PlayerPrefs.GetString("a_CHK"));
			Assert.Equal(7f, SPlayerPrefs.GetFloat("b", 7f));
		}
	}

	// The longitude at latitude 10 whose sunrise (or sunset), as the game computes it, is the given minutes from now.
	static float Lon(double minutes, bool sunset = false)
	{
		DateTime now = DateTime.Now;
		double tz = TimeZoneInfo.Local.GetUtcOffset(now).TotalHours;
		DateTime target = now.AddMinutes(minutes);
		double lon = 0;
		for (int i = 0; i < 10; i++)
		{
			SunCalculator c = new SunCalculator(lon, 10, 0, false);
			DateTime e = sunset ? c.CalculateSunSet(now) : c.CalculateSunRise(now);
			lon += 15 * (e.AddHours(tz) - target).TotalHours;
		}
		return (float)lon;
	}

	static DayTimeColorManager MenuWithFix(Game g, float lon)
	{
		EngineHost.SetLocation(10f, lon);
		g.Load("Menu");
		g.Wait(0.1f);
		return DayTimeColorManager.instance;
	}

	// A GPS fix is used and saved; six hours before sunrise the night palette shows.
	[Fact]
	public void DayTimeNightFromGps()
	{
		using (Game g = new Game())
		{
			float lon = Lon(360);
			DayTimeColorManager m = MenuWithFix(g, lon);
			Assert.True(m.isNight);
			Assert.Equal(m.colorNight.buildingsContrast, m.colorNow.buildingsContrast, 3);
			Assert.Equal(m.colorNight.sky.b, m.colorNow.sky.b, 2);
			Assert.Equal(10f, PlayerPrefs.GetFloat("LOCATION_LAT"));
			Assert.Equal(lon, PlayerPrefs.GetFloat("LOCATION_LON"));
		}
	}

	// Rules: full sunrise blend at sunrise, half 22.5 minutes before, none 50 minutes after;
	// full sunset blend when night begins, 6 minutes after sunset.
	[Fact]
	public void DayTimeBlendNearSunriseAndSunset()
	{
		var cases = new (float lon, Func<DayTimeColorManager, float> want)[] {
			(Lon(0), d => d.colorSunsrise.buildingsContrast),
			(Lon(22.5), d => (d.colorNight.buildingsContrast + d.colorSunsrise.buildingsContrast) / 2),
			(Lon(-50), d => d.colorDay.buildingsContrast),
			(Lon(-6, true), d => d.colorSunset.buildingsContrast),
		};
		foreach (var c in cases)
			using (Game g = new Game())
			{
				DayTimeColorManager m = MenuWithFix(g, c.lon);
				Assert.Equal(c.want(m), m.colorNow.buildingsContrast, 2);
			}
	}

	// Without GPS or a saved place, the failed network request keeps the fallback colours.
	[Fact]
	public void DayTimeNetworkFailureKeepsFallback()
	{
		const string url = "http://location.example/services/location.php";
		using (Game g = new Game())
		{
			g.Load("Menu");
			g.Wait(0.1f);
			DayTimeColorManager m = DayTimeColorManager.instance;
			Color sky = m.colorNow.sky;
			bool night = m.isNight;
			Assert.True(g.Logged("WWW " + url));
			// The game's request started first; once this twin has failed, so has it.
			WWW twin = new WWW(url);
			for (int i = 0; i < 1000 && !twin.isDone; i++) { Thread.Sleep(10); EngineHost.Step(); }
			Assert.NotNull(twin.error);
			g.Wait(0.1f);
			Assert.False(PlayerPrefs.HasKey("LOCATION_LAT"));
			Assert.Equal(night, m.isNight);
			Assert.Equal(sky, m.colorNow.sky);
		}
	}

	// JPEGUtils writes shorts high byte first and arrays from a start, rounds sizes up to 8;
	// IntVector2 distances.
	[Fact]
	public void JpegUtilsAndIntVector2()
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		JPEGUtils.WriteHex(w, 300);
		JPEGUtils.WriteByteArray(w, new byte[] { 1, 2, 3, 4 }, 2);
		JPEGUtils.WriteByteArray(w, new byte[] { 9 }, 1);
		w.Flush();
		Assert.Equal(new byte[] { 0x01, 0x2C, 3, 4 }, ms.ToArray());
		IntVector2 d = JPEGUtils.GetActualDimension(new IntVector2(13, 16));
		Assert.Equal(16, d.x);
		Assert.Equal(16, d.y);
		IntVector2 a = new IntVector2(1, -2);
		Assert.Equal(5f, a.DistanceTo(new IntVector2(4, 2)));
		Assert.Equal(25, a.DistanceSquareTo(-2, -6));
	}

	// Availability after a request and after PlayVideo; only CLOSE_FINISHED finishes,
	// CLOSE_ABORTED and ERROR cancel.
	[Fact]
	public void FyberResults()
	{
		using (Game g = new Game())
			try
			{
				g.Load("Menu");
				g.Load("Story");
				g.Wait(0.2f);
				FyberController f = Game.Find<FyberController>();
				Assert.True(f.IsVideoAvailable());
				int done = 0, cancelled = 0;
				f.videoFinishedDelegate = () => done++;
				f.videoCancelledDelegate = () => cancelled++;
				foreach (string r in new[] { "CLOSE_FINISHED", "CLOSE_ABORTED", "ERROR", "OTHER" })
				{
					SponsorPayPlugin.videoResult = r;
					f.RequestVideo();
					g.Wait(0.1f);
					Assert.True(f.IsVideoAvailable());
					f.PlayVideo();
					Assert.False(f.IsVideoAvailable());
					g.Wait(0.1f);
				}
				Assert.Equal(1, done);
				Assert.Equal(2, cancelled);
				SponsorPayPlugin.offersAvailable = false;
				f.RequestVideo();
				g.Wait(0.1f);
				Assert.False(f.IsVideoAvailable());
			}
			finally
			{
				SponsorPayPlugin.offersAvailable = true;
				SponsorPayPlugin.videoResult = "CLOSE_FINISHED";
			}
	}

	// HUDFPS shows 60 FPS, the gems gauge widens leftward with digits, a Flasher flashes and eases back.
	[Fact]
	public void HudPieces()
	{
		using (Game g = new Game())
		{
			g.Load("Menu");
			g.Load("Ingame");
			g.Wait(0.6f);
			Assert.Equal("60 FPS", GameObject.Find("FPS").GetComponent<GUIText>().text);

			HudGauge gauge = GameObject.Find("GemsGauge").GetComponent<HudGauge>();
			MainCubeController mc = Game.Find<MainCubeController>();
			mc.neverDie = true;
			mc.gemsTaken = 7;
			EngineHost.Step();
			float x1 = gauge.transform.localPosition.x;
			Assert.Equal(0.241f, gauge.background.localScale.x, 3);
			mc.gemsTaken = 12345;
			EngineHost.Step();
			Assert.Equal(0.241f * 5 + 0.012f * 4, gauge.background.localScale.x, 3);
			Assert.Equal(4 * 2.05f * 0.2f / 2.060485f, x1 - gauge.transform.localPosition.x, 3);

			GameObject go = new GameObject("Flash");
			TextMesh t = go.AddComponent<TextMesh>();
			Flasher fl = go.AddComponent<Flasher>();
			fl.shakeColor = new Color(1, 0.9f, 0.2f);
			EngineHost.Step();
			fl.Shake();
			EngineHost.Step();
			Assert.Equal(1.3f, go.transform.localScale.x, 3);
			Assert.Equal(0.2f, t.color.b, 3);
			g.Wait(2f);
			Assert.Equal(1f, go.transform.localScale.x, 2);
			Assert.Equal(1f, t.color.b, 2);
			// With time stopped the auto flash still comes and eases back in real time.
			Time.timeScale = 0;
			fl.autoShake = true;
			EngineHost.Step();
			Assert.Equal(1.3f, go.transform.localScale.x, 3);
			g.Wait(0.9f);
			Assert.Equal(1f, go.transform.localScale.x, 2);
			// The frames counted while stopped still show as 60 FPS once time runs.
			Time.timeScale = 1;
			g.Wait(0.6f);
			Assert.Equal("60 FPS", GameObject.Find("FPS").GetComponent<GUIText>().text);
		}
	}
}
