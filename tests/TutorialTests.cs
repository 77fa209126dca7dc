using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	static T[] All<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	// One touch low on the left (dir < 0) or right half of the screen.
	static void Tap(Game g, int dir)
	{
		EngineHost.Touch(new Vector2(dir < 0 ? 180 : 540, 200));
		g.Wait(0.1f);
	}

	// The colour of the side wall at the ship's place, read as MainCubeController.GetLeftWallColor does.
	static int WallColor(bool right, float t)
	{
		foreach (RailShaper r in All<RailShaper>())
			if ((right ? (Component)r.GetComponent<SideRightWall>() : r.GetComponent<SideLeftWall>()) != null && r.fromTPos <= t && r.toTPos >= t)
				return r.colorIndex;
		return -1;
	}

	// QuitTutorial goes back to Story; the eight steps played by touch and Continue mark the tutorial made.
	[Fact]
	public void TutorialPlayedThrough()
	{
		using (Game g = new Game(3))
		{
			g.Load("Menu").Click("Play");
			g.Click("Tutorial");
			g.Click("QuitTutorial");
			Assert.Equal("Story", Application.loadedLevelName);
			g.Click("Tutorial");
			// The first step shows at its resting place, the others wait hidden 15 above theirs.
			Assert.Equal(0.7f, GameObject.Find("Step0").transform.localPosition.y, 3);
			Assert.Equal(15.7f, GameObject.Find("Step1").transform.localPosition.y, 3);
			MainCubeController m = Game.Find<MainCubeController>();
			float end = Time.time + 60;
			while (Time.time < end && Application.loadedLevelName == "Tutorial")
			{
				int step = TutorialManager.currentLevel;
				CubeController stuck = All<CubeController>().FirstOrDefault(c => c.isSticked);
				// The stuck cube's lane offset from the ship.
				int d = stuck == null ? 0 : Mathf.RoundToInt(stuck.cubeMesh.localPosition.x) - m.lane;
				int to = m.lane;
				if (step == 0)
				{
					Tap(g, -1);
					to = 0;
				}
				else if (GameObject.Find("Continue" + step) != null)
					g.Click("Continue" + step);
				else if (step == 2 && stuck != null)
				{
					// Bring the stuck cube into the lane of the next cube of its colour.
					CubeController c = All<CubeController>().Where(x => !x.isSticked && x.colorIndex == stuck.colorIndex && x.tposition > m.tposition && Mathf.Abs(x.lane - d) <= 3).OrderBy(x => x.tposition).FirstOrDefault();
					if (c != null)
						to = c.lane - d;
				}
				else if (step == 5 && stuck != null)
				{
					// Push the stuck cube to the edge, then into the wall once the wall has its colour.
					to = d > 0 ? 3 - d : -3 - d;
					if (m.lane == to && WallColor(d > 0, m.tposition) == stuck.colorIndex)
						to += d;
				}
				else if (step == 7)
				{
					GemController gem = All<GemController>().Where(x => x.tposition > m.tposition).OrderBy(x => x.tposition).FirstOrDefault();
					if (gem != null)
						to = gem.lane;
				}
				if (to != m.lane)
					Tap(g, to - m.lane);
				else
					EngineHost.Step();
			}
			Assert.Equal("Story", Application.loadedLevelName);
			Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_EVER_MADE", 0));
			Assert.True(m.everUnstickWithWall && m.everCollectedAGem);
		}
	}
}
