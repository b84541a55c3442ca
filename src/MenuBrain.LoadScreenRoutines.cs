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
	internal sealed partial class cg : GenericGenerator<WaitForSeconds>
	{
		internal sealed partial class ch : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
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
					// Resumed after the OK delay: hide the warning screen, clear the saveExists
					// flag of the chosen slot, refresh the slot labels, then reset the slot to 0.
					// The flag must be cleared before the slot index is reset, since the key is
					// built from it.
					qb.avoidDoubleTap = false;
					pj = 7;
					pk = qb.warningScreen.position;
					pk.y = pj;
					qb.warningScreen.position = pk;
					PlayerPrefs.SetInt(qb.DB.whichSaveSlot + "saveExists", 0);
					qb.updateLoadScreen();
					qb.DB.whichSaveSlot = 0;
					break;
				}
				case 3:
				{
					// Cancel path: the warning screen is hidden and the slot choice dropped
					// without touching saved data.
					qb.avoidDoubleTap = false;
					pl = 7;
					pm = qb.warningScreen.position;
					pm.y = pl;
					qb.warningScreen.position = pm;
					qb.DB.whichSaveSlot = 0;
					break;
				}
				default:
				{
					// The camera is snapped to x 40 each frame while this menu loop runs, keeping
					// it on the load screen.
					if (qb.cameraTransform.position.x != (float)40)
					{
						ph = 40;
						pi = qb.cameraTransform.position;
						pi.x = ph;
						qb.cameraTransform.position = pi;
					}
					qb.touchReleaseCheck = 0;
					// Touch count is limited to 0 through 5; only the first touch is read below.
					qb.totalTouches = Mathf.Clamp(Input.touchCount, 0, 5);
					qb.fakeTap = false;
					// A mouse press or release with no touches is treated as a single touch at the
					// mouse position. Held buttons set touchReleaseCheck to 1 and the release
					// frame sets it to 0, which re-arms touchState below.
					if ((Input.GetMouseButton(0) && qb.totalTouches == 0) || (Input.GetMouseButtonUp(0) && qb.totalTouches == 0))
					{
						qb.fakeTap = true;
						qb.totalTouches = 1;
						qb.theFingerId = 0;
						qb.tapPosition = Input.mousePosition;
						if (Input.GetMouseButtonUp(0))
						{
							qb.touchReleaseCheck = 0;
						}
						else
						{
							qb.touchReleaseCheck = 1;
						}
					}
					if (qb.totalTouches != 0)
					{
						if (!qb.fakeTap)
						{
							qb.touch = Input.GetTouch(0);
							qb.touchReleaseCheck = 1;
							qb.tapPosition = qb.touch.position;
						}
						// touchState acts as a latch: a tap is handled once when it is 0, then set
						// to -1 until a frame with no held input resets it, so holding a finger
						// does not repeat the action.
						if (qb.touchState == 0)
						{
							qb.touchState = -1;
							qb.tempRay = qb.cameraLens.ScreenPointToRay(qb.tapPosition);
							// The warning screen at y 0 means it is visible, so only OK and Cancel
							// respond; slot, delete and toggle buttons respond only while it is
							// hidden away from 0.
							if ((qb.warningScreen.position.y == (float)0 && Physics.Raycast(qb.tempRay, out qb.tempHit, (float)100, qb.okayMask) && !qb.avoidDoubleTap))
							{
								// avoidDoubleTap blocks further OK or Cancel taps during the 0.2
								// second wait before the button's effect is applied.
								qb.avoidDoubleTap = true;
								qb.sounds[3].Play();
								qb.warningScreenAnim.Play("okay");
								return Yield(2, new WaitForSeconds(0.2f));
							}
							else if ((qb.warningScreen.position.y == (float)0 && Physics.Raycast(qb.tempRay, out qb.tempHit, (float)100, qb.cancelMask) && !qb.avoidDoubleTap))
							{
								qb.avoidDoubleTap = true;
								qb.sounds[3].Play();
								qb.warningScreenAnim.Play("cancel");
								return Yield(3, new WaitForSeconds(0.2f));
							}
							else if ((qb.warningScreen.position.y != (float)0 && Physics.Raycast(qb.tempRay, out qb.tempHit, (float)100, qb.exitMask) && !qb.avoidDoubleTap))
							{
								pd = null;
								pe = null;
								pd = qb.tempHit.transform;
								pe = (Renderer)pd.GetComponent(typeof(Renderer));
								if (pd.name == "menu_saveslot1")
								{
									qb.sounds[3].Play();
									qb.DB.whichSaveSlot = 1;
									pe.material.color = new Color(0.6f, 0.6f, 0.25f);
									if (PlayerPrefs.GetInt("1saveExists") != 1)
									{
										// Keyboard entry is offered only while a real finger is
										// down; a mouse click falls through to a default slot name
										// so the menu still works without touch input.
										if (Input.touchCount != 0)
										{
											qb.keyboard = iPhoneKeyboard.Open(qb.keyBoardInput, iPhoneKeyboardType.Default, false, false, false, false, "Please enter your name");
											qb.weAreTyping = true;
										}
										else
										{
											PlayerPrefs.SetString(qb.DB.whichSaveSlot + "PlayerName", "Game 1");
											qb.DB.timePlayed = 0;
											qb.updateLoadScreen();
											qb.fadeOutLoadScreen.enabled = true;
											qb.activeMenu = -100;
											qb.audioFade = true;
											qb.StartCoroutine(qb.startNewGame());
										}
									}
									else
									{
										qb.StartCoroutine(qb.loadExistingGame());
									}
								}
								else if (pd.name == "menu_saveslot2")
								{
									qb.sounds[3].Play();
									qb.DB.whichSaveSlot = 2;
									pe.material.color = new Color(0.6f, 0.6f, 0.25f);
									if (PlayerPrefs.GetInt("2saveExists") != 1)
									{
										if (Input.touchCount != 0)
										{
											qb.keyboard = iPhoneKeyboard.Open(qb.keyBoardInput, iPhoneKeyboardType.Default, false, false, false, false, "Please enter your name");
											qb.weAreTyping = true;
										}
										else
										{
											PlayerPrefs.SetString(qb.DB.whichSaveSlot + "PlayerName", "Game 2");
											qb.DB.timePlayed = 0;
											qb.updateLoadScreen();
											qb.fadeOutLoadScreen.enabled = true;
											qb.activeMenu = -100;
											qb.audioFade = true;
											qb.StartCoroutine(qb.startNewGame());
										}
									}
									else
									{
										qb.StartCoroutine(qb.loadExistingGame());
									}
								}
								else if (pd.name == "menu_saveslot3")
								{
									qb.sounds[3].Play();
									qb.DB.whichSaveSlot = 3;
									pe.material.color = new Color(0.6f, 0.6f, 0.25f);
									if (PlayerPrefs.GetInt("3saveExists") != 1)
									{
										if (Input.touchCount != 0)
										{
											qb.keyboard = iPhoneKeyboard.Open(qb.keyBoardInput, iPhoneKeyboardType.Default, false, false, false, false, "Please enter your name");
											qb.weAreTyping = true;
										}
										else
										{
											PlayerPrefs.SetString(qb.DB.whichSaveSlot + "PlayerName", "Game 3");
											qb.DB.timePlayed = 0;
											qb.updateLoadScreen();
											qb.fadeOutLoadScreen.enabled = true;
											qb.activeMenu = -100;
											qb.audioFade = true;
											qb.StartCoroutine(qb.startNewGame());
										}
									}
									else
									{
										qb.StartCoroutine(qb.loadExistingGame());
									}
								}
								else if (pd.name == "delete1" && PlayerPrefs.GetInt("1saveExists") == 1)
								{
									qb.DB.whichSaveSlot = 1;
									qb.sounds[3].Play();
									pn = 0;
									po = qb.warningScreen.position;
									po.y = pn;
									qb.warningScreen.position = po;
									qb.warningScreenAnim.Play("enter");
								}
								else if (pd.name == "delete2" && PlayerPrefs.GetInt("2saveExists") == 1)
								{
									qb.DB.whichSaveSlot = 2;
									qb.sounds[3].Play();
									pp = 0;
									pq = qb.warningScreen.position;
									pq.y = pp;
									qb.warningScreen.position = pq;
									qb.warningScreenAnim.Play("enter");
								}
								else if (pd.name == "delete3" && PlayerPrefs.GetInt("3saveExists") == 1)
								{
									qb.DB.whichSaveSlot = 3;
									qb.sounds[3].Play();
									pr = 0;
									ps = qb.warningScreen.position;
									ps.y = pr;
									qb.warningScreen.position = ps;
									qb.warningScreenAnim.Play("enter");
								}
								else if (pd.name == "music")
								{
									if (qb.DB.musicEnabled)
									{
										qb.DB.musicEnabled = false;
										qb.musicTime = qb.BGMusic.time;
										qb.BGMusic.Stop();
										// Stored value 1 means off and 2 means on; the playback
										// time is kept so that turning music back on resumes at
										// the same point.
										PlayerPrefs.SetInt("musicEnabled", 1);
										pt = 0.3f;
										pu = qb.musicRenderer.material.color;
										pu.a = pt;
										qb.musicRenderer.material.color = pu;
										qb.sounds[3].Play();
									}
									else
									{
										if (!qb.DB.musicEnabled)
										{
											qb.BGMusic.Play();
											qb.BGMusic.time = qb.musicTime;
											qb.DB.musicEnabled = true;
											PlayerPrefs.SetInt("musicEnabled", 2);
											pv = 1;
											pw = qb.musicRenderer.material.color;
											pw.a = pv;
											qb.musicRenderer.material.color = pw;
											qb.sounds[3].Play();
										}
									}
								}
								else if (pd.name == "sound")
								{
									if (qb.DB.soundEnabled)
									{
										qb.DB.soundEnabled = false;
										px = 0.3f;
										py = qb.soundRenderer.material.color;
										py.a = px;
										qb.soundRenderer.material.color = py;
										PlayerPrefs.SetInt("soundEnabled", 1);
										// muteSoundEffects is called on both paths, after
										// soundEnabled is changed, so it can apply the new state.
										qb.muteSoundEffects();
									}
									else
									{
										qb.DB.soundEnabled = true;
										pz = 1;
										qa = qb.soundRenderer.material.color;
										qa.a = pz;
										qb.soundRenderer.material.color = qa;
										PlayerPrefs.SetInt("soundEnabled", 2);
										qb.muteSoundEffects();
										// The click sound is played only when enabling, after
										// unmuting, so it is audible.
										qb.sounds[3].Play();
									}
								}
							}
						}
					}
					break;
				}
				}
				pf = 0;
				// This runs only after the keyboard reports done, so a name typed over several
				// frames is saved once, under the slot chosen when the keyboard opened.
				if ((qb.weAreTyping && qb.keyboard != null && qb.keyboard.done))
				{
					qb.weAreTyping = false;
					// An empty entry still starts a game; the slot is then stored under the name
					// "No Name" rather than an empty string.
					if (qb.keyboard.text == String.Empty)
					{
						PlayerPrefs.SetString(qb.DB.whichSaveSlot + "PlayerName", "No Name");
					}
					else
					{
						PlayerPrefs.SetString(qb.DB.whichSaveSlot + "PlayerName", qb.keyboard.text);
					}
					qb.DB.timePlayed = 0;
					qb.updateLoadScreen();
					qb.fadeOutLoadScreen.enabled = true;
					qb.activeMenu = -100;
					qb.audioFade = true;
					qb.StartCoroutine(qb.startNewGame());
				}
				// Each frame the typed name is cut back to its first ten characters, so a
				// 14-character entry becomes its first 10 and the on-screen keyboard text is
				// replaced with the shortened one.
				if ((qb.keyboard != null && qb.keyboard.text.Length > 10))
				{
					pg = null;
					pf = 0;
					while (pf < 10)
					{
						pg = pg + qb.keyboard.text[pf];
						pf++;
					}
					qb.keyboard.text = pg;
				}
				// With no input held this frame, the tap latch is released for the next tap.
				if (qb.touchReleaseCheck == 0)
				{
					qb.touchState = 0;
				}
				// The Escape key, the Android back button, quits from this menu.
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					Application.Quit();
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	[System.Serializable]
	internal sealed class ci : GenericGenerator<WaitForSeconds>
	{
		internal MenuBrain self;

		public ci(MenuBrain self_) : base()
		{
			self = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new MenuBrain.ci.StartNewGameEnumerator(self);
		}

		/// <summary>
		/// Starts a fresh game in the chosen slot: merchant stock is filled before the 2 second
		/// wait, then data is saved and the camera moved to x 60 with intro set to 1.
		/// </summary>
		[System.Serializable]
		internal sealed class StartNewGameEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			internal int targetX;

			internal Vector3 cameraPosition;

			internal MenuBrain self;

			public StartNewGameEnumerator(MenuBrain self_) : base()
			{
				self = self_;
			}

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
					// Saving happens after the wait so the new slot data is written before
					// gameplay begins.
					self.DB.save();
					self.activeMenu = 7;
					targetX = 60;
					cameraPosition = self.cameraTransform.position;
					cameraPosition.x = targetX;
					self.cameraTransform.position = cameraPosition;
					self.intro = 1;
					YieldDefault(1);
					return false;
				}
				default:
				{
					self.DB.freshBoot = false;
					self.DB.populateMerchant();
					return Yield(2, new WaitForSeconds((float)2));
				}
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class ck : GenericGenerator<WaitForSeconds>
	{
		internal MenuBrain self;

		public ck(MenuBrain self_) : base()
		{
			self = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new MenuBrain.ck.LoadExistingGameEnumerator(self);
		}

		/// <summary>
		/// Continues a saved game: after loading, the camera returns to x -20 behind a full-opacity
		/// fade that fades the main menu back in.
		/// </summary>
		[System.Serializable]
		internal sealed class LoadExistingGameEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			internal int targetX;

			internal Vector3 cameraPosition;

			internal int alpha;

			internal Color fadeColor;

			internal MenuBrain self;

			public LoadExistingGameEnumerator(MenuBrain self_) : base()
			{
				self = self_;
			}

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
					self.activeMenu = 0;
					targetX = -20;
					cameraPosition = self.cameraTransform.position;
					cameraPosition.x = targetX;
					self.cameraTransform.position = cameraPosition;
					self.fadeInMainMenu.idleTime = 0.1f;
					self.fadeInMainMenu.enabled = true;
					self.fadeInMainMenu.myRenderer.enabled = true;
					alpha = 1;
					fadeColor = self.fadeInMainMenu.myRenderer.material.color;
					fadeColor.a = alpha;
					self.fadeInMainMenu.myRenderer.material.color = fadeColor;
					YieldDefault(1);
					return false;
				}
				default:
				{
					self.DB.freshBoot = false;
					self.DB.load();
					// Merchant stock is regenerated unless this is the slot just quit, so
					// returning to that same slot keeps its current stock.
					if (self.saveWeJustQuit != self.DB.whichSaveSlot)
					{
						self.DB.populateMerchant();
					}
					self.fadeOutLoadScreen.enabled = true;
					// -100 keeps every menu inactive during the 2 second load transition.
					self.activeMenu = -100;
					return Yield(2, new WaitForSeconds((float)2));
				}
				}
			}
		}
	}
}
