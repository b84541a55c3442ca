/*
 * Exercises the save-slot screen and hub of scene 2 from a fresh boot: new games, continue,
 * delete, the sound switches, moving between hub screens, first-visit tutorials, held input and
 * the hero blink. Menu loads scene 2 directly, Restart runs the Runner's Start again on the same
 * preferences file, Saved adds a new game in slot 1 before a restart, and Hub continues it.
 * CameraX tells which screen is shown and activeMenu which one takes input.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The menu (scene 2) as the host builds it, entered on a fresh boot.</summary>
	public class MenuTests
	{
		static MenuBrain M { get { return (MenuBrain)GameObject.Find("menu").GetComponent("MenuBrain"); } }

		static float CameraX { get { return Camera.main.transform.position.x; } }

		static string Tutorial { get { return M.tutorialTextText.text; } }

		static Game Menu()
		{
			Game game = new Game();
			Engine.LoadNow(2);
			return game.Run("wait 0.05");
		}

		/// <summary>Starts the program again on the same saves, straight into the menu.</summary>
		static void Restart(Game game)
		{
			game.Runner.Start();
			Engine.LoadNow(2);
			game.Run("wait 0.05");
		}

		/// <summary>A new game in slot 1 (saved 2 s after the tap), then a restart: the load screen with one saved slot.</summary>
		static Game Saved()
		{
			Game game = Menu().Run("tap menu_saveslot1", "wait 2.1");
			Restart(game);
			return game;
		}

		/// <summary>Slot 1 saved and continued: the main hub.</summary>
		static Game Hub() { return Saved().Run("tap menu_saveslot1", "wait 2.1"); }

		[Fact]
		public void LoadScreenShowsEmptySlotsAsNewAndSavedOnesWithNameAndTime()
		{
			using (Game game = Saved())
			{
				MenuBrain m = M;
				// Empty slots 2 and 3 show new-game text and a faded delete (alpha 0.3); slot 1
				// shows its name and play time, 2.1 s shown as 0:00:02, with a solid delete.
				Assert.True(m.newGame2.enabled && m.newGame3.enabled);
				Assert.False(m.save2Name.enabled || m.save2Time.enabled);
				Assert.Equal(0.3f, m.deleteRenderers[1].material.color.a);
				Assert.False(m.newGame1.enabled);
				Assert.True(m.save1Name.enabled && m.save1Time.enabled);
				Assert.Equal("Game 1", m.save1NameText.text);
				Assert.Equal("0:00:02", m.save1TimeText.text);
				Assert.Equal(1f, m.deleteRenderers[0].material.color.a);
			}
		}

		[Fact]
		public void NewGameNamesAndSavesTheSlotThenTheIntroSetsUpTheTutorialBattle()
		{
			using (Game game = Menu())
			{
				// A touch on an empty slot opens the keyboard; finishing it with no text stores No
				// Name, while typed text is stored as typed.
				game.Run("touch menu_saveslot2");
				Assert.False(iPhoneKeyboard.Current.done);
				game.Run("type");
				Assert.Equal("No Name", PlayerPrefs.GetString("2PlayerName"));
				// Each restart returns to the load screen, so the next slot is touched from there.
				Restart(game);
				game.Run("touch menu_saveslot3", "type Bob");
				Assert.Equal("Bob", PlayerPrefs.GetString("3PlayerName"));
				Restart(game);

				// Tapped, slot 1 is named Game 1 and saved, and the camera has moved to x 60 for
				// the intro.
				game.Run("tap menu_saveslot1", "wait 2.1");
				Assert.Equal("Game 1", PlayerPrefs.GetString("1PlayerName"));
				Assert.Equal(1, PlayerPrefs.GetInt("1saveExists"));
				Assert.Equal(60f, CameraX);
				// After 2.5 s the narrator's six pages appear in order, one per tap, and then the
				// speech clears.
				game.Run("wait 2.5");
				MenuBrain m = M;
				TextMesh speech = m.speechText.GetComponent<TextMesh>();
				for (int page = 0; page < 6; page++)
				{
					Assert.Equal(m.dialogStrings[page], speech.text);
					game.Run("tap narrator");
				}
				Assert.Equal("", speech.text);
				// Scene 4 follows with map 2, level 0, transferLevel 3 and the tutorial flag, and
				// scene 3 loads within a second after it.
				Assert.InRange(game.WaitForLevel(4, 3f), 0.5f, 3f);
				Database db = game.DB;
				Assert.Equal(new[] { 2, 0, 3 }, new[] { db.currentMap, db.whichLevel, db.transferLevel });
				Assert.True(db.tutorial);
				Assert.InRange(game.WaitForLevel(3, 1f), 0f, 1f);
			}
		}

		[Fact]
		public void SendingTheAppToTheBackgroundSavesAPlayedSlot()
		{
			using (Game game = Menu().Run("tap menu_saveslot1", "wait 0.5"))
			{
				// At 0.5 s the delayed save has not happened, so the save must come from the
				// background event.
				Assert.Equal(0, PlayerPrefs.GetInt("1saveExists"));
				game.Run("background");
				Assert.Equal(1, PlayerPrefs.GetInt("1saveExists"));
			}
		}

		[Fact]
		public void ContinueLoadsTheSlotAndShowsTheHub()
		{
			using (Game game = Menu())
			{
				game.Run("tap menu_saveslot1", "wait 1");
				// Gold changed at 1 s is caught by the save at 2 s; after the restart the default
				// 100 shows until the slot is continued.
				game.DB.gold = 345;
				game.Run("wait 1.1");
				Restart(game);
				Assert.Equal(100, game.DB.gold);
				game.Run("tap menu_saveslot1", "wait 2.1");
				Assert.Equal(345, game.DB.gold);
				// Continuing clears freshBoot and opens the hub, activeMenu 0 at camera x -20.
				Assert.False(game.DB.freshBoot);
				Assert.Equal(0, M.activeMenu);
				Assert.Equal(-20f, CameraX);
			}
		}

		[Fact]
		public void DeleteAsksFirstThenCancelKeepsAndOkayClearsTheSlot()
		{
			using (Game game = Saved())
			{
				MenuBrain m = M;
				// Delete on empty slot 2 leaves the warning at y 7; on slot 1 it brings it to y 0.
				game.Run("tap delete2");
				Assert.Equal(7f, m.warningScreen.position.y);
				game.Run("tap delete1");
				Assert.Equal(0f, m.warningScreen.position.y);
				// Cancel puts the warning back and keeps the save; Okay clears saveExists and
				// shows the new-game text again.
				game.Run("tap warningCancel", "wait 0.25");
				Assert.Equal(7f, m.warningScreen.position.y);
				Assert.Equal(1, PlayerPrefs.GetInt("1saveExists"));
				game.Run("tap delete1", "tap warningOkay", "wait 0.25");
				Assert.Equal(0, PlayerPrefs.GetInt("1saveExists"));
				Assert.True(m.newGame1.enabled);
			}
		}

		[Fact]
		public void MusicAndSoundSwitchesAreStoredAndFollowedAfterARestart()
		{
			using (Game game = Menu())
			{
				Assert.True(M.BGMusic.isPlaying);
				// Off is stored as 1 and on as 2, and both are read back after the restart, with
				// the music button dimmed to alpha 0.3.
				game.Run("tap music", "tap sound");
				Assert.False(game.DB.musicEnabled || game.DB.soundEnabled);
				Assert.Equal(new[] { 1, 1 }, new[] { PlayerPrefs.GetInt("musicEnabled"), PlayerPrefs.GetInt("soundEnabled") });
				Assert.False(M.BGMusic.isPlaying);
				Assert.All(M.sounds, s => Assert.Equal(0f, s.volume));
				Restart(game);
				Assert.False(M.BGMusic.isPlaying);
				Assert.All(M.sounds, s => Assert.Equal(0f, s.volume));
				Assert.Equal(0.3f, M.musicRenderer.material.color.a, 3);
				game.Run("tap music", "tap sound");
				Assert.True(game.DB.musicEnabled && game.DB.soundEnabled);
				Assert.Equal(new[] { 2, 2 }, new[] { PlayerPrefs.GetInt("musicEnabled"), PlayerPrefs.GetInt("soundEnabled") });
				Assert.True(M.BGMusic.isPlaying);
				Assert.All(M.sounds, s => Assert.Equal(1f, s.volume));
			}
		}

		[Fact]
		public void HubMovesToEachScreenWithItsFirstTutorialAndBackThenHomeSavesAndEscapeQuits()
		{
			// Each tuple holds the screen tapped, its activeMenu, camera x, first tutorialStrings
			// index, page count and how to leave; while a page shows, activeMenu is 9, and the
			// tavern and map have no pages.
			var screens = new[]
			{
				Tuple.Create("armory", 1, 0f, 4, 4, "tap armoryExit"), Tuple.Create("merchant", 2, -40f, 8, 3, "key escape"),
				Tuple.Create("academy", 3, -60f, 2, 2, "tap academyExit"), Tuple.Create("tavern", 4, -80f, 0, 0, "key escape"),
				Tuple.Create("battle", 5, 20f, 0, 0, "tap mapExit"), Tuple.Create("keep", 8, -100f, 11, 2, "key escape"),
			};
			using (Game game = Hub())
			{
				foreach (var s in screens)
				{
					game.Run("tap " + s.Item1, "wait 0.3");
					Assert.Equal(s.Item3, CameraX);
					for (int page = 0; page < s.Item5; page++)
					{
						Assert.Equal(9, M.activeMenu);
						Assert.Equal(M.tutorialStrings[s.Item4 + page], Tutorial);
						game.Run("tap tutorialText");
					}
					Assert.Equal(s.Item2, M.activeMenu);
					game.Run(s.Item6, "wait 0.3");
					Assert.Equal(0, M.activeMenu);
					Assert.Equal(-20f, CameraX);
				}
				// Home shows the save-slot screen (activeMenu 6, camera 40) with the keep's stored
				// first-visit flag at 0; escape there quits.
				game.Run("tap home", "wait 0.3");
				Assert.Equal(6, M.activeMenu);
				Assert.Equal(40f, CameraX);
				Assert.Equal(0, PlayerPrefs.GetInt("1keepFirstVisit"));
				game.Run("key escape");
				Assert.True(game.Runner.Quitting);
			}
		}

		[Fact]
		public void AHeldPressOrTouchActsOnceUntilReleased()
		{
			using (Game game = Hub())
			{
				game.Run("tap armory", "wait 0.3");
				// The armory tutorial opens on index 4; a mouse button held 0.5 s turns one page,
				// to 5, and a held touch one more, to 6.
				Input.SetMouseButton(0, true);
				game.Run("wait 0.5");
				Input.SetMouseButton(0, false);
				game.Run("wait 0.05");
				Assert.Equal(M.tutorialStrings[5], Tutorial);
				Input.SetTouches(new Touch());
				game.Run("wait 0.5");
				Input.SetTouches();
				game.Run("wait 0.05");
				Assert.Equal(M.tutorialStrings[6], Tutorial);
			}
		}

		[Fact]
		public void ATapDuringAScreenChangeIsIgnored()
		{
			using (Game game = Hub())
			{
				// The keep tap comes while the move to the tavern is under way and is dropped.
				game.Run("tap tavern", "tap keep", "wait 0.3");
				Assert.Equal(4, M.activeMenu);
				Assert.Equal(-80f, CameraX);
			}
		}

		[Fact]
		public void AFirstVisitTutorialShowsOnceForThatScreenEvenAfterSavingAndContinuing()
		{
			using (Game game = Hub())
			{
				// Four taps read the armory's pages; later visits open the armory directly, even
				// after home and continue, while the merchant still shows its tutorial.
				game.Run("tap armory", "wait 0.3", "tap tutorialText", "tap tutorialText", "tap tutorialText", "tap tutorialText");
				game.Run("key escape", "wait 0.3", "tap armory", "wait 0.3");
				Assert.Equal(1, M.activeMenu);
				game.Run("key escape", "wait 0.3", "tap home", "wait 0.3", "tap menu_saveslot1", "wait 2.1", "tap armory", "wait 0.3");
				Assert.Equal(1, M.activeMenu);
				game.Run("key escape", "wait 0.3", "tap merchant", "wait 0.3");
				Assert.Equal(9, M.activeMenu);
			}
		}

		[Fact]
		public void TheHeroModelsBlinkShortlyThenOpenTheirEyesAgain()
		{
			using (Game game = Menu())
			{
				// The blink object's y scale is 1 while the eyes are shut; stepping about one 60
				// Hz frame at a time for up to 6 s, counting stops at the first open frame after a
				// blink, and 9 to 12 frames is about 0.15 to 0.2 s.
				Transform eyes = M.characterSheetModels[1].Find("head/blink");
				int closedFrames = 0;
				for (int frame = 0; frame < 6 * 60; frame++)
				{
					game.Run("wait 0.0167");
					if (eyes.localScale.y == 1f) closedFrames++;
					else if (closedFrames > 0) break;
				}
				Assert.InRange(closedFrames, 9, 12);
				Assert.Equal(0f, eyes.localScale.y);
			}
		}
	}
}
