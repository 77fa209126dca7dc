using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static string Level { get { return Application.loadedLevelName; } }

	static Game Story()
	{
		Game g = new Game();
		g.Load("Menu").Load("Story");
		return g;
	}

	// The lose screen as a death brings it, then Race again; gives the level it leads to.
	static string Again(Game g)
	{
		Game.Find<HudManager>().Lose();
		g.Wait(0.2f);
		g.Click("RaceAgain");
		return Level;
	}

	// HudManager's Race-again count is static and outlives a test.
	static void RaceAgainCount(int n)
	{
		typeof(HudManager).GetField("timesClickedRaceAgain", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, n);
	}

	// Play loads Story with a new seed, About loads About, the menu music fades in.
	[Fact]
	public void TitlePlayAbout()
	{
		using (Game g = new Game())
		{
			g.Load("Menu");
			AudioSource music = MusicManager.instance.menuMusic.GetComponent<AudioSource>();
			g.Wait(1);
			Assert.True(music.isPlaying);
			Assert.InRange(music.volume, 0.2f, 0.8f);
			g.Wait(1.5f);
			Assert.Equal(1f, music.volume);
			PRandom.SetSeed("old");
			g.Click("Play");
			Assert.Equal("Story", Level);
			Assert.NotEqual("old", PRandom.GetCurrentSeedId());
			g.Load("Menu").Click("About");
			Assert.Equal("About", Level);
		}
	}

	// Each tap flips the setting, keeps it, fades the music and swaps the icon.
	[Fact]
	public void MusicAndSoundToggles()
	{
		using (Game g = new Game())
		{
			g.Load("Menu").Wait(2.5f);
			AudioSource music = MusicManager.instance.menuMusic.GetComponent<AudioSource>();
			MusicButton mb = GameObject.Find("Music").GetComponent<MusicButton>();
			MusicButton sb = GameObject.Find("Sound").GetComponent<MusicButton>();
			Func<MusicButton, Texture> icon = b => b.switchedSprite.GetComponent<Renderer>().material.GetTexture("_MainTex");
			g.Click("Music");
			Assert.Equal(1, PlayerPrefs.GetInt("__MUSIC_OFF", 0));
			Assert.False(music.isPlaying);
			Assert.Same(mb.switchedTexture, icon(mb));
			g.Click("Music");
			Assert.Equal(0, PlayerPrefs.GetInt("__MUSIC_OFF", 1));
			Assert.True(music.isPlaying);
			Assert.Same(mb.normalTexture, icon(mb));
			Assert.Same(sb.normalTexture, icon(sb));
			g.Click("Sound");
			Assert.Equal(1, PlayerPrefs.GetInt("__SFX_OFF", 0));
			Assert.False(MusicManager.sfxEnabled);
			Assert.Same(sb.switchedTexture, icon(sb));
			Assert.True(music.isPlaying);
		}
	}

	// The typed story text, the Social and store buttons, Play, the other scenes, Escape quits.
	[Fact]
	public void StoryMenu()
	{
		using (Game g = Story())
		{
			g.Wait(2.5f);
			string shown = Game.Find<StoryMenuManager>().textMesh.text.Replace("\n", " ");
			TextsLoader texts = Game.Find<TextsLoader>();
			Assert.Contains(shown, texts.texts.text.Split('\n'));
			// A line at random each time.
			Assert.True(Enumerable.Range(0, 20).Select(i => texts.GetRandom()).Distinct().Count() > 1);
			g.Click("Highscores");
			g.Click("Achievements");
			g.Click("MoreGames");
			Assert.True(g.Logged("Social.ShowLeaderboardUI") && g.Logged("Social.ShowAchievementsUI"));
			Assert.True(g.Logged("OpenURL market://search?q=pub:YOUR_PUBLISHER_ID"));
			g.Click("Play");
			Assert.Equal("OfferTutorial", Level);
			foreach (string[] b in new[] { new[] { "About", "About" }, new[] { "Tutorial", "Tutorial" }, new[] { "Feedback", "FutureUpdates" } })
			{
				g.Load("Story").Click(b[0]);
				Assert.Equal(b[1], Level);
			}
			g.Load("Story").Wait(0.1f);
			EngineHost.Key(KeyCode.Escape);
			g.Wait(0.5f);
			Assert.True(EngineHost.QuitRequested);
		}
	}

	// About's Rate and MoreGames open the store, Close goes back to Story.
	[Fact]
	public void AboutMenu()
	{
		using (Game g = Story())
		{
			g.Click("About");
			g.Click("Rate");
			g.Click("MoreGames");
			Assert.True(g.Logged("OpenURL market://details?id=YOUR_APP_STORE_ID"));
			Assert.True(g.Logged("OpenURL market://search?q=pub:YOUR_PUBLISHER_ID"));
			g.Click("Close");
			Assert.Equal("Story", Level);
		}
	}

	// Feedback's TellUs mails, Rate and MoreGames open the store, Back goes to Story.
	[Fact]
	public void FeedbackMenu()
	{
		using (Game g = Story())
		{
			g.Click("Feedback");
			g.Click("TellUs");
			g.Click("Rate");
			g.Click("MoreGames");
			// Subject and body escaped: no raw spaces, and they read back whole.
			string mail = g.Log.Single(l => l.StartsWith("OpenURL mailto:info@studio.example?subject="));
			string[] parts = mail.Substring(mail.IndexOf('=') + 1).Split("&body=");
			Assert.DoesNotContain(" ", mail.Substring(8));
			Assert.StartsWith("I've got some ideas for ", Uri.UnescapeDataString(parts[0]));
			Assert.StartsWith("Hey, I've got the next ideas to help improving ", Uri.UnescapeDataString(parts[1]));
			Assert.True(g.Logged("OpenURL market://details?id=YOUR_APP_STORE_ID"));
			Assert.True(g.Logged("OpenURL market://search?q=pub:YOUR_PUBLISHER_ID"));
			g.Click("Back");
			Assert.Equal("Story", Level);
		}
	}

	// YesTutorial loads Tutorial; NoThanks is remembered, so Play then goes straight to Ingame.
	[Fact]
	public void OfferTutorialMenu()
	{
		using (Game g = Story())
		{
			g.Click("Play");
			g.Click("YesTutorial");
			Assert.Equal("Tutorial", Level);
			g.Load("Story").Click("Play");
			g.Click("NoThanks");
			Assert.Equal("Ingame", Level);
			Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_EVER_MADE", 0));
			g.Load("Story").Click("Play");
			Assert.Equal("Ingame", Level);
		}
	}

	// The third Race again with a shield brings RateUs, which counts as asked; its three buttons.
	[Fact]
	public void RateUsFromRaceAgain()
	{
		using (Game g = new Game())
		{
			g.Load("Menu");
			UpgradesManager.instance.shieldLevel = 1;
			g.Load("Ingame");
			RaceAgainCount(0);
			Assert.Equal("Ingame", Again(g));
			Assert.Equal("Ingame", Again(g));
			Assert.Equal("RateUs", Again(g));
			long asked = long.Parse(PlayerPrefs.GetString("RATE-ASKED-TICKS", "0"));
			Assert.InRange(DateTime.UtcNow.Ticks - asked, 0, TimeSpan.TicksPerMinute);
			g.Click("Rate");
			Assert.True(g.Logged("OpenURL market://details?id=YOUR_APP_ID"));
			Assert.Equal("ThanksForRating", Level);
			g.Load("RateUs").Click("NotNow");
			Assert.Equal("Ingame", Level);
			g.Load("RateUs").Click("Never");
			Assert.Equal("Ingame", Level);
		}
	}

	// Rule: the typed story lines stay under 30 characters, filled, and lose no text.
	[Fact]
	public void StoryTextWrapping()
	{
		string[] cases = {
			"Match the colours, shake them loose, and the city lets you pass.",
			"One,two;three.Four\tfive and a few more words to wrap around here",
			"aaaaaaaaaaaaaaaaaaaaaaaaaaaa bbbb cccccccccccccccccccccccccc dd",
			"Go",
		};
		using (Game g = new Game())
		{
			g.Load("Menu");
			foreach (string text in cases)
			{
				g.Load("Story");
				StoryMenuManager s = Game.Find<StoryMenuManager>();
				s.textsLoader.texts = new TextAsset(text);
				g.Wait(0.04f * text.Length + 0.3f);
				string[] lines = s.textMesh.text.Split('\n');
				Assert.All(lines, l => Assert.InRange(l.Length, 1, 29));
				for (int i = 1; i < lines.Length; i++)
					Assert.True(lines[i - 1].Length + 1 + lines[i].Split(' ')[0].Length >= 29, text);
				Assert.Equal(string.Concat(text.Where(c => c > ' ')), string.Concat(s.textMesh.text.Where(c => c > ' ')));
				Assert.Equal(0.2f * (lines.Length + 1), s.textContainer.localScale.y, 3);
			}
		}
	}

	// Rule: no shield, no prompt; asked, none for three days; after Never, none again.
	[Fact]
	public void RatePromptRule()
	{
		using (Game g = new Game())
		{
			g.Load("Menu").Load("Ingame");
			RaceAgainCount(3);
			Assert.Equal("Ingame", Again(g));
			UpgradesManager.instance.shieldLevel = 1;
			Assert.Equal("RateUs", Again(g));
			g.Click("NotNow");
			PlayerPrefs.SetString("RATE-ASKED-TICKS", DateTime.UtcNow.AddDays(-2.9).Ticks.ToString());
			Assert.Equal("Ingame", Again(g));
			PlayerPrefs.SetString("RATE-ASKED-TICKS", DateTime.UtcNow.AddDays(-3.1).Ticks.ToString());
			Assert.Equal("RateUs", Again(g));
			g.Click("Never");
			PlayerPrefs.SetString("RATE-ASKED-TICKS", DateTime.UtcNow.AddDays(-30).Ticks.ToString());
			Assert.Equal("Ingame", Again(g));
		}
	}

	// Rule: Escape taps the visible back button (Menu), not the hidden one (Pause).
	[Fact]
	public void EscapeTapsOnlyVisibleBackButton()
	{
		using (Game g = new Game())
		{
			g.Load("Menu").Load("Ingame");
			HudManager hud = Game.Find<HudManager>();
			hud.Lose();
			g.Wait(0.5f);
			Assert.NotNull(GameObject.Find("Pause"));
			EngineHost.Key(KeyCode.Escape);
			g.Wait(0.5f);
			Assert.Equal("Story", Level);
			Assert.False(hud.gamePaused);
		}
	}
}
