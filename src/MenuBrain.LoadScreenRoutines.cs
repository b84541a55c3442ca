/*
 * Coroutine bodies for the save-slot load screen and the two transitions it can start. The
 * load-screen enumerator runs one pass of input handling and then finishes. The okay and cancel
 * buttons are the exception: they first pause 0.2 seconds and resume in a cleanup state. Each pass
 * turns a mouse click or the first touch into a ray from the menu camera and tests it against the
 * okay, cancel and exit layer masks. A hit selects, names, deletes or loads a save slot, or
 * toggles music or sound. New and existing games are handed off through StartCoroutine to the
 * StartNewGame and LoadExistingGame routines. All three share state only through owner fields such
 * as DB.whichSaveSlot, activeMenu and touchState, plus the warning screen's y position, where 0
 * means shown and 7 hidden.
 */
using System;

using Boo.Lang.Runtime;

using UnityEngine;

using UnityScript.Lang;

using System.Collections;

using System.Collections.Generic;

using Boo.Lang;

using Object = UnityEngine.Object;

public partial class MenuBrain : MonoBehaviour
{
	internal sealed partial class LoadRoutine : GenericGenerator<WaitForSeconds>
	{
		internal sealed partial class LoadEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			/// <summary>
			/// _state picks where to resume: 1 is finished, 2 and 3 run after the 0.2 second
			/// okay/cancel delay, and any other value is the first pass that reads input. States 2
			/// and 3 break into the shared tail below, so keyboard handling, touch release and
			/// Escape still run on that resumed pass.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
				{
					return false;
				}
				case 2:
				{
					// Clearing avoidDoubleTap here re-enables okay and cancel, which stayed
					// blocked for the whole 0.2 second wait.
					owner.avoidDoubleTap = false;
					okayWarningY = 7;
					okayWarningPosition = owner.warningScreen.position;
					okayWarningPosition.y = okayWarningY;
					owner.warningScreen.position = okayWarningPosition;
					// The key is built before the slot is reset, so confirming a delete of slot 2
					// writes 0 to "2saveExists". updateLoadScreen runs while the slot number is
					// still set.
					PlayerPrefs.SetInt(owner.DB.whichSaveSlot + "saveExists", 0);
					owner.updateLoadScreen();
					owner.DB.whichSaveSlot = 0;
					break;
				}
				case 3:
				{
					// Cancel hides the warning the same way as okay but leaves the save flag
					// untouched.
					owner.avoidDoubleTap = false;
					cancelWarningY = 7;
					cancelWarningPosition = owner.warningScreen.position;
					cancelWarningPosition.y = cancelWarningY;
					owner.warningScreen.position = cancelWarningPosition;
					owner.DB.whichSaveSlot = 0;
					break;
				}
				default:
				{
					// Snaps the camera to the load screen at x = 40 if it is anywhere else.
					if (owner.cameraTransform.position.x != (float)40)
					{
						loadCameraX = 40;
						loadCameraPosition = owner.cameraTransform.position;
						loadCameraPosition.x = loadCameraX;
						owner.cameraTransform.position = loadCameraPosition;
					}
					owner.touchReleaseCheck = 0;
					// Clamping caps the touch count at 5. When no finger is down, the mouse can
					// stand in for one touch below.
					owner.totalTouches = Mathf.Clamp(Input.touchCount, 0, 5);
					owner.fakeTap = false;
					// A click counts as a tap both while the button is held and on the frame it is
					// released. touchReleaseCheck records which: 1 while held, 0 on release. That
					// flag decides whether touchState is reset at the end.
					if ((Input.GetMouseButton(0) && owner.totalTouches == 0) || (Input.GetMouseButtonUp(0) && owner.totalTouches == 0))
					{
						owner.fakeTap = true;
						owner.totalTouches = 1;
						owner.theFingerId = 0;
						owner.tapPosition = Input.mousePosition;
						if (Input.GetMouseButtonUp(0))
						{
							owner.touchReleaseCheck = 0;
						}
						else
						{
							owner.touchReleaseCheck = 1;
						}
					}
					if (owner.totalTouches != 0)
					{
						if (!owner.fakeTap)
						{
							// Only the first touch is read, and a real finger always marks the
							// press as still held.
							owner.touch = Input.GetTouch(0);
							owner.touchReleaseCheck = 1;
							owner.tapPosition = owner.touch.position;
						}
						// touchState works as a latch: it becomes -1 on the first frame of a press
						// and returns to 0 only once touchReleaseCheck is 0. This gives one action
						// per press, not one per frame held.
						if (owner.touchState == 0)
						{
							owner.touchState = -1;
							owner.tempRay = owner.cameraLens.ScreenPointToRay(owner.tapPosition);
							// The okay and cancel buttons respond only while the warning screen
							// sits at y = 0. The exit-mask buttons respond only while it is
							// elsewhere, so the slot buttons are inert behind an open warning.
							if ((owner.warningScreen.position.y == (float)0 && Physics.Raycast(owner.tempRay, out owner.tempHit, (float)100, owner.okayMask) && !owner.avoidDoubleTap))
							{
								owner.avoidDoubleTap = true;
								owner.sounds[3].Play();
								owner.warningScreenAnim.Play("okay");
								// Yields a 0.2 second wait so the "okay" animation can play. The
								// next MoveNext then resumes in state 2, which hides the warning.
								return Yield(2, new WaitForSeconds(0.2f));
							}
							else if ((owner.warningScreen.position.y == (float)0 && Physics.Raycast(owner.tempRay, out owner.tempHit, (float)100, owner.cancelMask) && !owner.avoidDoubleTap))
							{
								owner.avoidDoubleTap = true;
								owner.sounds[3].Play();
								owner.warningScreenAnim.Play("cancel");
								return Yield(3, new WaitForSeconds(0.2f));
							}
							else if ((owner.warningScreen.position.y != (float)0 && Physics.Raycast(owner.tempRay, out owner.tempHit, (float)100, owner.exitMask) && !owner.avoidDoubleTap))
							{
								tappedButton = null;
								tappedRenderer = null;
								tappedButton = owner.tempHit.transform;
								// The renderer is tinted to show which slot was chosen. This
								// assumes every object on the exit mask has a Renderer, since the
								// slot branches use it without a null check.
								tappedRenderer = (Renderer)tappedButton.GetComponent(typeof(Renderer));
								if (tappedButton.name == "menu_saveslot1")
								{
									owner.sounds[3].Play();
									owner.DB.whichSaveSlot = 1;
									tappedRenderer.material.color = new Color(0.6f, 0.6f, 0.25f);
									// An empty slot starts a new game. With a touch down, the
									// on-screen keyboard is opened and the game starts later, in
									// the typing check below, once input is done. With the mouse,
									// the game starts at once with the default name "Game 1". A
									// slot holding a save is loaded instead.
									if (PlayerPrefs.GetInt("1saveExists") != 1)
									{
										if (Input.touchCount != 0)
										{
											owner.keyboard = iPhoneKeyboard.Open(owner.keyBoardInput, iPhoneKeyboardType.Default, false, false, false, false, "Please enter your name");
											owner.weAreTyping = true;
										}
										else
										{
											PlayerPrefs.SetString(owner.DB.whichSaveSlot + "PlayerName", "Game 1");
											owner.DB.timePlayed = 0;
											owner.updateLoadScreen();
											owner.fadeOutLoadScreen.enabled = true;
											owner.activeMenu = -100;
											owner.audioFade = true;
											owner.StartCoroutine(owner.startNewGame());
										}
									}
									else
									{
										owner.StartCoroutine(owner.loadExistingGame());
									}
								}
								else if (tappedButton.name == "menu_saveslot2")
								{
									owner.sounds[3].Play();
									owner.DB.whichSaveSlot = 2;
									tappedRenderer.material.color = new Color(0.6f, 0.6f, 0.25f);
									if (PlayerPrefs.GetInt("2saveExists") != 1)
									{
										if (Input.touchCount != 0)
										{
											owner.keyboard = iPhoneKeyboard.Open(owner.keyBoardInput, iPhoneKeyboardType.Default, false, false, false, false, "Please enter your name");
											owner.weAreTyping = true;
										}
										else
										{
											PlayerPrefs.SetString(owner.DB.whichSaveSlot + "PlayerName", "Game 2");
											owner.DB.timePlayed = 0;
											owner.updateLoadScreen();
											owner.fadeOutLoadScreen.enabled = true;
											owner.activeMenu = -100;
											owner.audioFade = true;
											owner.StartCoroutine(owner.startNewGame());
										}
									}
									else
									{
										owner.StartCoroutine(owner.loadExistingGame());
									}
								}
								else if (tappedButton.name == "menu_saveslot3")
								{
									owner.sounds[3].Play();
									owner.DB.whichSaveSlot = 3;
									tappedRenderer.material.color = new Color(0.6f, 0.6f, 0.25f);
									if (PlayerPrefs.GetInt("3saveExists") != 1)
									{
										if (Input.touchCount != 0)
										{
											owner.keyboard = iPhoneKeyboard.Open(owner.keyBoardInput, iPhoneKeyboardType.Default, false, false, false, false, "Please enter your name");
											owner.weAreTyping = true;
										}
										else
										{
											PlayerPrefs.SetString(owner.DB.whichSaveSlot + "PlayerName", "Game 3");
											owner.DB.timePlayed = 0;
											owner.updateLoadScreen();
											owner.fadeOutLoadScreen.enabled = true;
											owner.activeMenu = -100;
											owner.audioFade = true;
											owner.StartCoroutine(owner.startNewGame());
										}
									}
									else
									{
										owner.StartCoroutine(owner.loadExistingGame());
									}
								}
								else if (tappedButton.name == "delete1" && PlayerPrefs.GetInt("1saveExists") == 1)
								{
									owner.DB.whichSaveSlot = 1;
									owner.sounds[3].Play();
									delete1WarningY = 0;
									delete1WarningPosition = owner.warningScreen.position;
									delete1WarningPosition.y = delete1WarningY;
									owner.warningScreen.position = delete1WarningPosition;
									owner.warningScreenAnim.Play("enter");
								}
								else if (tappedButton.name == "delete2" && PlayerPrefs.GetInt("2saveExists") == 1)
								{
									owner.DB.whichSaveSlot = 2;
									owner.sounds[3].Play();
									delete2WarningY = 0;
									delete2WarningPosition = owner.warningScreen.position;
									delete2WarningPosition.y = delete2WarningY;
									owner.warningScreen.position = delete2WarningPosition;
									owner.warningScreenAnim.Play("enter");
								}
								else if (tappedButton.name == "delete3" && PlayerPrefs.GetInt("3saveExists") == 1)
								{
									owner.DB.whichSaveSlot = 3;
									owner.sounds[3].Play();
									delete3WarningY = 0;
									delete3WarningPosition = owner.warningScreen.position;
									delete3WarningPosition.y = delete3WarningY;
									owner.warningScreen.position = delete3WarningPosition;
									owner.warningScreenAnim.Play("enter");
								}
								else if (tappedButton.name == "music")
								{
									// Turning music off stores 1 under "musicEnabled" and turning
									// it on stores 2. The playback time is kept so music resumes
									// where it stopped.
									if (owner.DB.musicEnabled)
									{
										owner.DB.musicEnabled = false;
										owner.musicTime = owner.BGMusic.time;
										owner.BGMusic.Stop();
										PlayerPrefs.SetInt("musicEnabled", 1);
										musicOffAlpha = 0.3f;
										musicOffColor = owner.musicRenderer.material.color;
										musicOffColor.a = musicOffAlpha;
										owner.musicRenderer.material.color = musicOffColor;
										owner.sounds[3].Play();
									}
									else
									{
										if (!owner.DB.musicEnabled)
										{
											owner.BGMusic.Play();
											owner.BGMusic.time = owner.musicTime;
											owner.DB.musicEnabled = true;
											PlayerPrefs.SetInt("musicEnabled", 2);
											musicOnAlpha = 1;
											musicOnColor = owner.musicRenderer.material.color;
											musicOnColor.a = musicOnAlpha;
											owner.musicRenderer.material.color = musicOnColor;
											owner.sounds[3].Play();
										}
									}
								}
								else if (tappedButton.name == "sound")
								{
									// The sound flag uses the same 1 = off, 2 = on encoding.
									// muteSoundEffects runs in both directions. The click sound
									// plays only after sound is turned back on.
									if (owner.DB.soundEnabled)
									{
										owner.DB.soundEnabled = false;
										soundOffAlpha = 0.3f;
										soundOffColor = owner.soundRenderer.material.color;
										soundOffColor.a = soundOffAlpha;
										owner.soundRenderer.material.color = soundOffColor;
										PlayerPrefs.SetInt("soundEnabled", 1);
										owner.muteSoundEffects();
									}
									else
									{
										owner.DB.soundEnabled = true;
										soundOnAlpha = 1;
										soundOnColor = owner.soundRenderer.material.color;
										soundOnColor.a = soundOnAlpha;
										owner.soundRenderer.material.color = soundOnColor;
										PlayerPrefs.SetInt("soundEnabled", 2);
										owner.muteSoundEffects();
										owner.sounds[3].Play();
									}
								}
							}
						}
					}
					break;
				}
				}
				letterIndex = 0;
				// This check completes a name entry started on an earlier pass. An empty entry is
				// saved as "No Name". The new game then starts exactly as in the mouse path.
				if ((owner.weAreTyping && owner.keyboard != null && owner.keyboard.done))
				{
					owner.weAreTyping = false;
					if (owner.keyboard.text == String.Empty)
					{
						PlayerPrefs.SetString(owner.DB.whichSaveSlot + "PlayerName", "No Name");
					}
					else
					{
						PlayerPrefs.SetString(owner.DB.whichSaveSlot + "PlayerName", owner.keyboard.text);
					}
					owner.DB.timePlayed = 0;
					owner.updateLoadScreen();
					owner.fadeOutLoadScreen.enabled = true;
					owner.activeMenu = -100;
					owner.audioFade = true;
					owner.StartCoroutine(owner.startNewGame());
				}
				// Names longer than 10 characters are cut back to their first 10. For example, a
				// 14-letter entry keeps letters 0 to 9. shortName starts null, and string
				// concatenation treats null as empty.
				if ((owner.keyboard != null && owner.keyboard.text.Length > 10))
				{
					shortName = null;
					letterIndex = 0;
					while (letterIndex < 10)
					{
						shortName = shortName + owner.keyboard.text[letterIndex];
						letterIndex++;
					}
					owner.keyboard.text = shortName;
				}
				// A touchReleaseCheck of 0 means no finger or mouse button is still held, so the
				// next press may act again.
				if (owner.touchReleaseCheck == 0)
				{
					owner.touchState = 0;
				}
				// The Escape key quits the application from the load screen.
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					Application.Quit();
				}
				// Marks the routine finished, so any later MoveNext hits case 1 and returns false.
				YieldDefault(1);
				return false;
			}
		}
	}

	[System.Serializable]
	internal sealed class StartNewGameRoutine : GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// The MenuBrain instance whose menus, camera and DB this routine drives; it is passed on
		/// to each enumerator it creates.
		/// </summary>
		internal MenuBrain owner;

		public StartNewGameRoutine(MenuBrain self_) : base()
		{
			owner = self_;
		}

		/// <summary>
		/// Each enumeration gets a fresh enumerator starting from its default state.
		/// </summary>
		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new MenuBrain.StartNewGameRoutine.StartNewGameEnumerator(owner);
		}

		[System.Serializable]
		internal sealed class StartNewGameEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			internal int targetX;

			internal Vector3 cameraPosition;

			internal MenuBrain owner;

			public StartNewGameEnumerator(MenuBrain self_) : base()
			{
				owner = self_;
			}

			/// <summary>
			/// The first pass resets freshBoot, fills the merchant and waits 2 seconds. The second
			/// pass saves, switches to menu 7, moves the camera to x = 60 and sets intro to 1, then
			/// finishes.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
				{
					return false;
				}
				case 2:
				{
					// The save happens only after the merchant was populated on the earlier pass,
					// so the new merchant contents are included in it.
					owner.DB.save();
					owner.activeMenu = 7;
					targetX = 60;
					cameraPosition = owner.cameraTransform.position;
					cameraPosition.x = targetX;
					owner.cameraTransform.position = cameraPosition;
					owner.intro = 1;
					YieldDefault(1);
					return false;
				}
				default:
				{
					owner.DB.freshBoot = false;
					owner.DB.populateMerchant();
					return Yield(2, new WaitForSeconds((float)2));
				}
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class LoadExistingGameRoutine : GenericGenerator<WaitForSeconds>
	{
		internal MenuBrain owner;

		public LoadExistingGameRoutine(MenuBrain self_) : base()
		{
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new MenuBrain.LoadExistingGameRoutine.LoadExistingGameEnumerator(owner);
		}

		[System.Serializable]
		internal sealed class LoadExistingGameEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			internal int targetX;

			internal Vector3 cameraPosition;

			/// <summary>
			/// Stored as an int, so the fade color's alpha is set to exactly 1, fully opaque.
			/// </summary>
			internal int alpha;

			internal Color fadeColor;

			internal MenuBrain owner;

			public LoadExistingGameEnumerator(MenuBrain self_) : base()
			{
				owner = self_;
			}

			/// <summary>
			/// The first pass loads the chosen slot, fades out the load screen and waits 2 seconds.
			/// The second pass returns to menu 0 with the camera at x = -20 and the main-menu fade
			/// overlay fully opaque. That overlay then fades in after its 0.1 second idle time.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
				{
					return false;
				}
				case 2:
				{
					owner.activeMenu = 0;
					targetX = -20;
					cameraPosition = owner.cameraTransform.position;
					cameraPosition.x = targetX;
					owner.cameraTransform.position = cameraPosition;
					// The overlay is enabled and forced to alpha 1 in the same pass as the camera
					// move, so the main menu appears covered and then fades in.
					owner.fadeInMainMenu.idleTime = 0.1f;
					owner.fadeInMainMenu.enabled = true;
					owner.fadeInMainMenu.myRenderer.enabled = true;
					alpha = 1;
					fadeColor = owner.fadeInMainMenu.myRenderer.material.color;
					fadeColor.a = alpha;
					owner.fadeInMainMenu.myRenderer.material.color = fadeColor;
					YieldDefault(1);
					return false;
				}
				default:
				{
					owner.DB.freshBoot = false;
					owner.DB.load();
					// The merchant is repopulated only when loading a different slot from the one
					// last quit. Reloading that same slot keeps the merchant state that DB.load
					// restored.
					if (owner.saveWeJustQuit != owner.DB.whichSaveSlot)
					{
						owner.DB.populateMerchant();
					}
					owner.fadeOutLoadScreen.enabled = true;
					// activeMenu -100 matches the value set when starting a new game during the
					// load screen fade.
					owner.activeMenu = -100;
					return Yield(2, new WaitForSeconds((float)2));
				}
				}
			}
		}
	}
}
