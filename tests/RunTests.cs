using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The run without traffic (TrackManager off) where a test places cubes and gems as TrackManager does.
static class RunKit
{
	public static MainCubeController Start(Game g, bool traffic = false, bool video = false, float startAt = 0)
	{
		g.Load("Menu");
		// Story asks for a video to be ready.
		if (video)
		{
			g.Load("Story");
			g.Wait(0.1f);
		}
		// As a resumed run starts.
		GameManager.instance.startAtPosition = startAt;
		g.Load("Ingame");
		MainCubeController mc = Game.Find<MainCubeController>();
		mc.trackManager.enabled = traffic;
		EngineHost.Step();
		return mc;
	}

	public static T Put<T>(MainCubeController mc, T prefab, float ahead) where T : Component
	{
		T o = Object.Instantiate(prefab);
		float t = mc.tposition + ahead;
		o.transform.position = mc.spline.GetPositionAtTime(t);
		o.transform.rotation = mc.spline.GetRotationAtTime(t);
		return o;
	}

	public static CubeController Cube(MainCubeController mc, int lane, int color, float ahead = 0.05f)
	{
		CubeController c = Put(mc, mc.trackManager.cubePrefab, ahead);
		c.spline = mc.spline;
		c.mainCube = mc;
		c.tposition = mc.tposition + ahead;
		c.lane = lane;
		c.SetColorIndex(color, c.GetSharedMaterial());
		return c;
	}

	public static GemController Gem(MainCubeController mc, int lane, float ahead = 0.05f)
	{
		GemController gem = Put(mc, mc.trackManager.gemPrefab, ahead);
		gem.lane = lane;
		gem.mainCube = mc;
		gem.tposition = mc.tposition + ahead;
		return gem;
	}

	public static void Tap(Game g, bool right, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			EngineHost.Touch(new Vector2(Screen.width * (right ? 0.75f : 0.25f), Screen.height * 0.25f));
			g.Wait(0.05f);
		}
	}

	// Runs at four times the speed until done.
	public static void Fast(System.Func<bool> done)
	{
		for (int i = 0; i < 2000 && !done(); i++)
		{
			Time.timeScale = 4;
			EngineHost.Step();
		}
		Time.timeScale = 1;
	}

	public static void Skip(float seconds)
	{
		float end = Time.time + seconds;
		Fast(() => Time.time >= end);
	}

	public static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<TextMesh>().text;
	}
}

public class RunTests
{
	// The ship flies and speeds up, HUD meters/gems, camera follows, rails and city ahead, sky colour.
	[Fact]
	public void ShipFliesTheTrack()
	{
		using (Game g = new Game())
		{
			MainCubeController mc = RunKit.Start(g, true);
			mc.neverDie = true;
			g.Wait(0.5f);
			float t0 = mc.tposition, s0 = mc.speed;
			g.Wait(2f);
			Assert.True(mc.tposition > t0 + 0.6f && mc.speed > s0);
			Assert.True(mc.GetMetersRan() > 60);
			Assert.Equal(((int)mc.GetMetersRan()).ToString(), RunKit.Text("MetersText"));
			Assert.Equal("0", RunKit.Text("GemsText"));
			Transform cam = Camera.main.transform;
			Assert.True(Vector3.Distance(cam.position, mc.transform.position) < 10);
			Assert.True(Vector3.Dot(cam.forward, mc.transform.position - cam.position) > 0);
			Assert.True(GameObject.Find("MainRail").GetComponent<RailShaper>().toTPos > mc.tposition + 1.3f);
			Assert.Contains(Object.FindObjectsOfType(typeof(CubeController)), c => ((CubeController)c).tposition > mc.tposition + 0.5f);
			Assert.True(Game.Find<CityMapManager>().transform.childCount > 10);
			// The city is built along the track as far as the track is made.
			Vector3 far = mc.spline.GetPositionAtTime(mc.tposition + 8);
			Assert.Contains(Object.FindObjectsOfType(typeof(BuildingBlockManager)), b => Vector3.Distance(((Component)b).transform.position, far) < 80);
			// The wall block sits only where exactly one cell coordinate is odd, on negative cells too.
			CityMapManager city = Game.Find<CityMapManager>();
			foreach (BuildingBlockManager b in Object.FindObjectsOfType(typeof(BuildingBlockManager)).Where(b => ((BuildingBlockManager)b).isWall))
			{
				Vector3 cell = (b.transform.position - city.transform.position) / 100;
				Assert.NotEqual(Mathf.RoundToInt(cell.x) & 1, Mathf.RoundToInt(cell.z) & 1);
			}
			// A segment of one point adds its cell and returns.
			Vector3 away = new Vector3(5000, 0, 5000);
			Assert.True(Task.Run(() => city.EnsureCityIsCreated(away, away)).Wait(5000));
			Assert.Contains(Object.FindObjectsOfType(typeof(BuildingBlockManager)), b => Vector3.Distance(((Component)b).transform.position, away + city.transform.position) < 1);
			// This machine runs at the normal quality, not the very weak hardware's.
			Assert.InRange(HWInfo.score, 0.25f, 10f);
			Assert.Equal(DayTimeColorManager.instance.colorNow.sky, Camera.main.backgroundColor);
		}
	}

	// Lanes -3..3; a stuck cube at the edge blocks, against its wall colour it is knocked off.
	[Fact]
	public void LaneChanges()
	{
		using (Game g = new Game())
		{
			MainCubeController mc = RunKit.Start(g);
			RunKit.Tap(g, false, 4);
			Assert.Equal(-3, mc.lane);
			RunKit.Tap(g, true, 7);
			Assert.Equal(3, mc.lane);
			RunKit.Tap(g, false);
			g.Wait(1.6f);
			// The first coloured section of the right wall ahead.
			RailShaper wall = Object.FindObjectsOfType(typeof(SideRightWall)).Select(w => ((SideRightWall)w).GetComponent<RailShaper>())
				.Where(r => r.colorIndex >= 0).OrderBy(r => r.fromTPos).First();
			CubeController c = RunKit.Cube(mc, 3, wall.colorIndex);
			g.Wait(0.3f);
			Assert.True(c.isSticked);
			RunKit.Tap(g, true);
			Assert.Equal(2, mc.lane);
			Assert.True(c.isSticked);
			RunKit.Fast(() => mc.tposition > wall.fromTPos + 0.02f);
			RunKit.Tap(g, true);
			Assert.Equal(3, mc.lane);
			Assert.False(c.isSticked);
			// Its crash light flashes.
			Assert.True(c.lightfx.GetComponent<Renderer>().enabled);
			Assert.Equal(2, mc.multiplier);
		}
	}

	// A cube at the side sticks; the same colour knocks it and those beyond off; another colour kills.
	[Fact]
	public void CubesStickKnockOffAndKill()
	{
		using (Game g = new Game())
		{
			MainCubeController mc = RunKit.Start(g);
			CubeController a = RunKit.Cube(mc, 1, 0), b = RunKit.Cube(mc, 2, 1, 0.08f);
			g.Wait(0.4f);
			Assert.True(a.isSticked && b.isSticked);
			RunKit.Cube(mc, 1, 0);
			g.Wait(0.4f);
			// Both are off: the ship's box is its own width again and b is left behind.
			Assert.False(a.isSticked || b.isSticked);
			Assert.Equal(2f, mc.ship.GetComponent<BoxCollider>().size.x);
			Assert.True(Vector3.Distance(b.transform.position, mc.transform.position) > 5);
			Assert.Equal(3, mc.multiplier);
			Assert.Equal("3", RunKit.Text("MultiplierText"));
			CubeController d = RunKit.Cube(mc, -1, 2);
			g.Wait(0.4f);
			Assert.True(d.isSticked);
			Assert.Equal(1f, Time.timeScale);
			RunKit.Cube(mc, -1, 0);
			g.Wait(1.5f);
			Assert.True(Time.timeScale < 1);
			Assert.NotNull(GameObject.Find("LoseHud"));
		}
	}

	// Gems in the ship's lane or a stuck cube's lane add the multiplier.
	[Fact]
	public void GemsAddTheMultiplier()
	{
		using (Game g = new Game())
		{
			PlayerPrefs.SetInt("UPGRADE-LEVEL-MULTIPLIER", 2);
			MainCubeController mc = RunKit.Start(g);
			RunKit.Cube(mc, 1, 0);
			g.Wait(0.3f);
			RunKit.Gem(mc, 0);
			RunKit.Gem(mc, 1, 0.1f);
			RunKit.Gem(mc, -1, 0.15f);
			g.Wait(0.8f);
			Assert.Equal(6, mc.gemsTaken);
			Assert.Equal("6", RunKit.Text("GemsText"));
		}
	}

	// The power-up marker gives 10 s of power: speed x1.5, stuck cubes dropped, hits raise the multiplier.
	[Fact]
	public void PowerUp()
	{
		using (Game g = new Game())
		{
			MainCubeController mc = RunKit.Start(g);
			CubeController c = RunKit.Cube(mc, 1, 0);
			g.Wait(0.3f);
			float s = mc.speed;
			mc.trackManager.powerupMarker.MoveToPosition(mc.tposition + 0.05f, 0);
			g.Wait(0.3f);
			Assert.True(mc.powerupActive);
			Assert.InRange(mc.speed / s, 1.48f, 1.52f);
			Assert.False(c.isSticked);
			RunKit.Cube(mc, 0, 1);
			g.Wait(0.3f);
			Assert.Equal(2, mc.multiplier);
			Assert.Null(GameObject.Find("LoseHud"));
			RunKit.Skip(9.2f);
			Assert.True(mc.powerupActive);
			RunKit.Skip(0.6f);
			Assert.False(mc.powerupActive);
			Assert.InRange(mc.speed / s, 1f, 1.2f);
		}
	}

	// Pause (button or app to the background) stops time and slides the panel in; Unpause; Quit.
	[Fact]
	public void PauseUnpauseQuit()
	{
		using (Game g = new Game())
		{
			MainCubeController mc = RunKit.Start(g);
			g.Click("Pause");
			float t = mc.tposition;
			RunKit.Tap(g, true);
			g.Wait(0.3f);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(t, mc.tposition);
			Assert.Equal(0, mc.lane);
			Assert.InRange(GameObject.Find("PauseHudLower").transform.localPosition.y, -0.01f, 0.01f);
			g.Click("Unpause");
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(GameObject.Find("PauseHud"));
			Assert.True(mc.tposition > t);
			EngineHost.ApplicationPause(true);
			g.Wait(0.5f);
			Assert.Equal(0f, Time.timeScale);
			Assert.NotNull(GameObject.Find("PauseHud"));
			g.Click("Quit");
			Assert.Equal("Story", Application.loadedLevelName);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	// Rule: two runs with the same seed meet the same cubes (and another seed others).
	[Fact]
	public void SameSeedSameTrack()
	{
		using (Game g = new Game())
		{
			g.Load("Menu");
			System.Func<string, string> track = seed =>
			{
				PRandom.SetSeed(seed);
				g.Load("Ingame");
				g.Wait(0.05f);
				return string.Join(";", Object.FindObjectsOfType(typeof(CubeController)).Cast<CubeController>()
					.Select(c => c.lane + "/" + c.colorIndex + "@" + c.transform.position.ToString()).OrderBy(x => x));
			};
			string a = track("seed-a");
			Assert.Equal(a, track("seed-a"));
			Assert.NotEqual(a, track("seed-b"));
		}
	}
}
