/*
 * Drives a Game harness through splash, title and menu with scripted commands such as "wait",
 * "touch" and "key", then asserts on level timing, music playback, stored prefs and the title
 * logo. Each test disposes its own Game through a using block.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartupTests
	{
		[Fact]
		public void SplashLoadsTitleAfterItsFade()
		{
			// With no input, the returned time to reach "title" must fall in 6.05–6.15 seconds.
			using (Game game = new Game())
				Assert.InRange(game.WaitForLevel("title", 10f), 6.05f, 6.15f);
		}

		[Fact]
		public void TouchSkipsOnlyBetweenOneAndFourSeconds()
		{
			using (Game early = new Game())
			{
				// A touch at 0.5 s is too early to skip: 0.5 plus the 5.5–5.6 still waited gives
				// about the unskipped 6.05.
				early.Run("wait 0.5", "touch splash");
				Assert.InRange(early.WaitForLevel("title", 10f), 5.5f, 5.6f);
			}
			using (Game skipping = new Game())
			{
				// A touch at 2 s skips, so title follows about 2 s later.
				skipping.Run("wait 2", "touch splash");
				Assert.InRange(skipping.WaitForLevel("title", 10f), 1.9f, 2.2f);
			}
		}

		[Fact]
		public void TitleFadesIntoTheMenuWithItsMusic()
		{
			using (Game game = new Game())
			{
				game.WaitForLevel("title", 10f);
				AudioSource music = ((TitleMusic)GameObject.Find("music").GetComponent("TitleMusic")).music;
				// Music must start between 0.68 and 0.73 s after title loads.
				game.Run("wait 0.68");
				Assert.False(music.isPlaying);
				game.Run("wait 0.05");
				Assert.True(music.isPlaying);
				Assert.InRange(game.WaitForLevel(2, 10f), 0.1f, 5f);
			}
		}

		[Fact]
		public void MusicSwitchedOffStaysSilent()
		{
			using (Game game = new Game())
			{
				PlayerPrefs.SetInt("musicEnabled", 1);
				game.Run("wait 0.02");
				// Even with the pref set to 1, musicEnabled must read false after the runner
				// starts.
				game.Runner.Start();
				Assert.False(game.DB.musicEnabled);
				game.WaitForLevel("title", 10f);
				game.Run("wait 1");
				Assert.False(((TitleMusic)GameObject.Find("music").GetComponent("TitleMusic")).music.isPlaying);
			}
		}

		[Fact]
		public void KeyAOnTheTitleClearsTheSaves()
		{
			using (Game game = new Game())
			{
				PlayerPrefs.SetInt("2saveExists", 1);
				game.WaitForLevel("title", 10f);
				game.Run("key a");
				Assert.Contains("saves cleared", game.Text);
				Assert.Equal(0, PlayerPrefs.GetInt("2saveExists"));
			}
		}

		[Fact]
		public void DynamicTextureChoosesByScreenWidthThenLeaves()
		{
			using (Game wide = new Game())
			{
				wide.WaitForLevel("title", 10f);
				wide.Run("wait 0.02");
				GameObject logo = GameObject.Find("logo");
				// Only a 480-wide screen gets "titleLo"; in both cases the DynamicTexture
				// component is gone after choosing.
				Assert.Equal("title", logo.renderer.material.mainTexture.name);
				Assert.True(logo.renderer.enabled);
				Assert.Null(logo.GetComponent("DynamicTexture"));
			}
			using (Game narrow = new Game(screenWidth: 480))
			{
				narrow.WaitForLevel("title", 10f);
				Assert.Equal("titleLo", GameObject.Find("logo").renderer.material.mainTexture.name);
			}
		}
	}
}
