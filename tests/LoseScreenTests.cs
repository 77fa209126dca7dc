using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class LoseScreenTests
{
	static bool Active(string name)
	{
		return GameObject.Find(name) != null;
	}

	// Death: continue menu (video, past t 5), Continue revives blinking; then the lose screen, bests, achievements, screenshot.
	[Fact]
	public void DeathContinueAndLoseScreen()
	{
		using (Game g = new Game())
		{
			try
			{
				PlayerPrefs.SetInt("UPGRADE-LEVEL-HEADSTART", 4);
				PlayerPrefs.SetInt("UPGRADE-LEVEL-MULTIPLIER", 5);
				PlayerPrefs.SetInt("TOTAL-GEMS", 40);
				MainCubeController mc = RunKit.Start(g, false, true);
				// 1200 m of headstart, then four cubes stuck on the right knocked off at once: 6 + 4 = 10x.
				RunKit.Fast(() => mc.headstartRemaining <= 0);
				RunKit.Tap(g, false);
				for (int i = 0; i < 4; i++)
				{
					RunKit.Cube(mc, i, 0);
					g.Wait(0.3f);
				}
				RunKit.Cube(mc, 0, 0);
				g.Wait(0.4f);
				Assert.Equal(10, mc.multiplier);
				RunKit.Cube(mc, -1, 1);
				g.Wait(1f);
				Assert.True(Active("ContinueHud"));
				Assert.Equal(0f, Time.timeScale);
				SponsorPay.SponsorPayPlugin.offersAvailable = false;
				g.Click("Continue");
				Assert.True(mc.temporaryUnvencible > 1);
				Renderer ship = mc.mainShipRender.GetComponent<Renderer>();
				bool on = ship.enabled;
				EngineHost.Step();
				Assert.NotEqual(on, ship.enabled);
				// Paused in the slow motion that follows, time stays stopped until Unpause.
				g.Click("Pause", 1f);
				Assert.Equal(0f, Time.timeScale);
				g.Click("Unpause");
				g.Wait(4f);
				Assert.False(Active("ContinueHud") || Active("LoseHud"));
				Assert.Equal(1f, Time.timeScale);
				// No video now: the next death ends the run.
				RunKit.Cube(mc, -1, 1);
				g.Wait(2f);
				Assert.Equal(0.2f, Time.timeScale);
				Assert.True(Game.Find<BuildingBlockManager>().meshes.position.y < -1);
				int m = PlayerPrefs.GetInt("BEST-DISTANCE-EVER");
				Assert.True(m >= 1000);
				Assert.Equal(10, PlayerPrefs.GetInt("BEST-MULTIPLIER-EVER"));
				Assert.Equal(m + " M", RunKit.Text("MetersFinal"));
				Assert.Equal("0", RunKit.Text("GemsFinal"));
				Assert.Equal("40", RunKit.Text("GemsTotal"));
				Assert.Equal("10 X", RunKit.Text("MultiplierFinal"));
				Assert.Equal("10 X", RunKit.Text("BestMultiplier"));
				Assert.True(GameObject.Find("BestMeters").GetComponent<Flasher>().autoShake);
				Assert.True(GameObject.Find("BestMultiplier").GetComponent<Flasher>().autoShake);
				Assert.True(g.Logged("Social.ReportScore " + m + " LEADERBOARD_ID_MAX_DISTANCE"));
				Assert.True(g.Logged("Social.ReportScore 10 LEADERBOARD_ID_BEST_MULTIPLIER"));
				Assert.True(g.Logged("Social.ReportProgress ACHIEVEMENT_ID_GET_10X_MULTIPLIER 100"));
				Assert.True(g.Logged("Social.ReportProgress ACHIEVEMENT_ID_MAKE_1000_MTS 100"));
				Assert.DoesNotContain(g.Log, l => l.Contains("25X") || l.Contains("5000"));
				byte[] jpg = File.ReadAllBytes(Path.Combine(g.DataPath, "screenshot_" + m + "m_0g.jpg"));
				string comment = "meters=" + m + ";gems=0";
				Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF, 0xFE, 0, (byte)(comment.Length + 2) }, jpg.Take(6));
				Assert.Equal(comment, Encoding.ASCII.GetString(jpg, 6, comment.Length));
			}
			finally
			{
				SponsorPay.SponsorPayPlugin.offersAvailable = true;
			}
		}
	}

	// The lose screen (reached by DontContinue): panels buy with gems (refused when short), the video adds gems, RaceAgain, Menu.
	[Fact]
	public void LoseScreenButtons()
	{
		using (Game g = new Game())
		{
			PlayerPrefs.SetInt("TOTAL-GEMS", 170);
			RunKit.Cube(RunKit.Start(g, false, true, 6), 0, 0);
			g.Wait(1f);
			g.Click("DontContinue");
			g.Wait(1.5f);
			Assert.False(Active("ContinueHud"));
			Assert.True(Active("LoseHud"));
			UpgradeHud gem = Game.Find<HudManager>().upgradesHuds[0];
			Assert.Equal("50", gem.priceText.text);
			g.Click("BuyGem");
			g.Click("BuyGem");
			Assert.Equal("LVL 2/5", gem.levelText.text);
			Assert.Equal("200", gem.priceText.text);
			Assert.Equal("20", RunKit.Text("GemsTotal"));
			g.Click("BuyGem");
			Assert.Equal(2, UpgradesManager.instance.gemLevel);
			Assert.Equal(20, PlayerPrefs.GetInt("TOTAL-GEMS"));
			g.Click("WatchVideo");
			Assert.Equal(70, PlayerPrefs.GetInt("TOTAL-GEMS"));
			Assert.Equal("70", RunKit.Text("GemsTotal"));
			Assert.False(Active("WatchVideo"));
			g.Click("RaceAgain");
			Assert.Equal("Ingame", Application.loadedLevelName);
			Assert.Equal(1f, Time.timeScale);
			MainCubeController mc = Game.Find<MainCubeController>();
			float t = mc.tposition;
			g.Wait(0.2f);
			Assert.True(mc.tposition > t);
			// A video is ready, but before t 5 no continue is offered.
			Assert.True(Game.Find<FyberController>().IsVideoAvailable());
			RunKit.Cube(mc, 0, 0);
			g.Wait(2f);
			g.Click("Menu");
			Assert.Equal("Story", Application.loadedLevelName);
		}
	}

	// Rule: a purchase is refused one gem short and at the last level, and takes exactly the price otherwise.
	[Fact]
	public void UpgradePurchaseRefusals()
	{
		using (Game g = new Game())
		{
			g.Load("Menu");
			UpgradesManager um = UpgradesManager.instance;
			PlayerPrefs.SetInt("TOTAL-GEMS", 49);
			Assert.False(um.BuyNext(UpgradesManager.Kind.Shield));
			Assert.Equal(0, um.shieldLevel);
			PlayerPrefs.SetInt("TOTAL-GEMS", 50);
			Assert.True(um.BuyNext(UpgradesManager.Kind.Shield));
			Assert.Equal(1, um.shieldLevel);
			Assert.Equal(0, PlayerPrefs.GetInt("TOTAL-GEMS"));
			um.frenzyLevel = 5;
			PlayerPrefs.SetInt("TOTAL-GEMS", 5000);
			Assert.False(um.BuyNext(UpgradesManager.Kind.Frenzy));
			Assert.Equal(5, um.frenzyLevel);
			Assert.Equal(5000, PlayerPrefs.GetInt("TOTAL-GEMS"));
		}
	}

	// Upgrades in the next run: shield, gems placed, starting multiplier, headstart, frenzy; achievements at the last levels.
	[Fact]
	public void UpgradesAtWork()
	{
		using (Game g = new Game())
		{
			g.Load("Menu");
			// Headstart: a fast start, and no cubes on its 3 units of track.
			PlayerPrefs.SetInt("UPGRADE-LEVEL-HEADSTART", 1);
			g.Load("Ingame");
			g.Wait(0.05f);
			Assert.True(Game.Find<MainCubeController>().speed > 0.9f);
			Assert.DoesNotContain(Object.FindObjectsOfType(typeof(CubeController)), c => ((CubeController)c).tposition < 5.4f);
			PlayerPrefs.SetInt("UPGRADE-LEVEL-HEADSTART", 0);
			PlayerPrefs.SetInt("UPGRADE-LEVEL-SHIELD", 1);
			PlayerPrefs.SetInt("UPGRADE-LEVEL-MULTIPLIER", 2);
			PlayerPrefs.SetInt("UPGRADE-LEVEL-FRENZY", 5);
			// The same track with gem level 0, then 5 (x4 gems).
			System.Func<int, int> gems = level =>
			{
				PlayerPrefs.SetInt("UPGRADE-LEVEL-GEM", level);
				PRandom.SetSeed("gems");
				g.Load("Ingame");
				g.Wait(0.05f);
				return Object.FindObjectsOfType(typeof(GemController)).Length;
			};
			int n = gems(0);
			Assert.True(n > 0);
			Assert.Equal(4 * n, gems(5));
			MainCubeController mc = Game.Find<MainCubeController>();
			Assert.Equal("3", RunKit.Text("MultiplierText"));
			Assert.True(mc.shieldShipRender.GetComponent<Renderer>().enabled);
			RunKit.Cube(mc, 0, 0);
			g.Wait(0.3f);
			Assert.False(mc.shieldShipRender.GetComponent<Renderer>().enabled);
			Assert.False(Active("LoseHud"));
			Assert.True(mc.temporaryUnvencible > 0);
			// Frenzy 5 spaces power-ups 4 apart: the first one is out before t 6 (spacing 10: after t 10).
			mc.neverDie = true;
			RunKit.Fast(() => mc.tposition > 6f);
			Assert.True(mc.trackManager.powerupMarker.transform.position.magnitude > 100);
			Assert.False(Active("LoseHud"));
			foreach (string k in new[] { "SHIELD", "GEM", "MULTIPLIER", "FRENZY" })
				PlayerPrefs.SetInt("UPGRADE-LEVEL-" + k, 5);
			g.Load("Story");
			g.Wait(0.05f);
			foreach (string k in new[] { "SHIELD", "GEM", "MULTIPLIER", "FRENZY" })
				Assert.True(g.Logged("Social.ReportProgress ACHIEVEMENT_ID_UNLOCK_ALL_" + k + " 100"));
			// One level short of the last unlocks nothing.
			g.Log.Clear();
			foreach (string k in new[] { "SHIELD", "GEM", "MULTIPLIER", "FRENZY" })
				PlayerPrefs.SetInt("UPGRADE-LEVEL-" + k, 4);
			g.Load("Story");
			g.Wait(0.05f);
			Assert.DoesNotContain(g.Log, l => l.Contains("UNLOCK_ALL"));
		}
	}
}
