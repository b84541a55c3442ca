/*
 * Runs the hub screen's tap-to-open flow and its Escape-to-home flow as Boo generator enumerators
 * that yield WaitForSeconds, and keeps all shared state on the owning MenuBrain. On each run,
 * TapRoutine's enumerator reads the first touch, or the left mouse button when there are no
 * touches, and raycasts it into the scene. On a hit it restarts that object's animation, plays a
 * sound and waits 0.06 s. It then plays the wiper's enter clip, waits 0.22 s, moves the camera to
 * the chosen menu and plays the exit clip. MenuBrain's touchState, touchReleaseCheck and
 * avoidDoubleTap carry over between runs, so a held press raycasts only once until it is released.
 * StoreRoutine only builds an enumerator that holds position fields and ends on its first step.
 */
using UnityEngine;
using System.Collections;

public partial class MenuBrain : MonoBehaviour
{
	/// <summary>
	/// Each GetEnumerator call builds a fresh TapEnumerator bound to the same MenuBrain, so every
	/// run starts in state 0 while the cross-run flags stay on the owner.
	/// </summary>
	[System.Serializable]
	internal sealed class TapRoutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
		internal MenuBrain owner;
		public TapRoutine(MenuBrain self_) {
			this.owner = self_;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new TapRoutine.TapEnumerator(this.owner);
		}
		[System.Serializable]
		internal sealed class TapEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
			/// <summary>
			/// Each int or float target is paired with a Vector3 because Transform.position is a
			/// struct copy: the code copies the vector, edits one axis and assigns the whole vector
			/// back.
			/// </summary>
			internal int armoryCameraX;
			internal Vector3 armoryCameraPosition;
			internal int armoryArrowsX;
			internal Vector3 armoryArrowsPosition;
			internal float armoryTutorialY;
			internal Vector3 armoryTutorialPosition;
			internal int merchantCameraX;
			internal Vector3 merchantCameraPosition;
			internal int merchantArrowsX;
			internal Vector3 merchantArrowsPosition;
			internal float merchantTutorialY;
			internal Vector3 merchantTutorialPosition;
			internal int academyCameraX;
			internal Vector3 academyCameraPosition;
			internal float academyTutorialY;
			internal Vector3 academyTutorialPosition;
			internal int tavernCameraX;
			internal Vector3 tavernCameraPosition;
			internal int battleButtonY;
			internal Vector3 battleButtonPosition;
			internal int battleCameraX;
			internal Vector3 battleCameraPosition;
			internal int keepCameraX;
			internal Vector3 keepCameraPosition;
			internal float keepTutorialY;
			internal Vector3 keepTutorialPosition;
			internal int homeCameraX;
			internal Vector3 homeCameraPosition;
			internal int escapeCameraX;
			internal Vector3 escapeCameraPosition;
			internal MenuBrain owner;
			public TapEnumerator(MenuBrain self_) {
				this.owner = self_;
			}
			public override bool MoveNext() {
				// State 0 handles input, 2 starts the wiper, 3 opens the menu, 4 returns home and
				// 1 is done. For a tap, the sequence is 0 → wait 0.06 s → 2 → wait 0.22 s → 3, so
				// the menu switches 0.28 s after the tap. If Escape is down at state 3, another
				// 0.22 s passes before state 4 runs.
				switch (this._state) {
				case 0:
					break;
				case 1:
					return false;
				case 2:
					this.owner.wiperAnim.Play("enter");
					return this.Yield(3, new WaitForSeconds(0.22f));
				case 3:
					this.openTappedMenu();
					return this.checkReleaseAndEscape();
				case 4:
					this.returnToTitle();
					return this.finish();
				}
				if (this.handleTap())
				{
					return this.Yield(2, new WaitForSeconds(0.06f));
				}
				return this.checkReleaseAndEscape();
			}
			private bool handleTap() {
				this.owner.touchReleaseCheck = 0;
				// Only touch 0 is ever read, and the count is capped at 5: seven fingers give 5,
				// and zero gives 0.
				this.owner.totalTouches = Mathf.Clamp(Input.touchCount, 0, 5);
				this.owner.fakeTap = false;
				// Mouse fallback: a held or just-released left button with no touches acts as one
				// tap at the mouse position. A just-released button leaves touchReleaseCheck at 0,
				// so touchState is reset at the end of this same run.
				if (((Input.GetMouseButton(0) && (this.owner.totalTouches == 0)) || (Input.GetMouseButtonUp(0) && (this.owner.totalTouches == 0))))
				{
					this.owner.fakeTap = true;
					this.owner.totalTouches = 1;
					this.owner.theFingerId = 0;
					this.owner.tapPosition = Input.mousePosition;
					if (Input.GetMouseButtonUp(0))
					{
						this.owner.touchReleaseCheck = 0;
					}
					else
					{
						this.owner.touchReleaseCheck = 1;
					}
				}
				// touchReleaseCheck of 1 means a press is still down, which keeps touchState at -1
				// after this run and blocks a second raycast from the same press.
				if ((this.owner.totalTouches > 0))
				{
					if (!this.owner.fakeTap)
					{
						this.owner.touch = Input.GetTouch(0);
						this.owner.touchReleaseCheck = 1;
						this.owner.tapPosition = this.owner.touch.position;
					}
					// touchState 0 means no contact has been handled yet. Setting it to -1
					// consumes the contact until checkReleaseAndEscape sees a run with nothing
					// pressed.
					if ((this.owner.touchState == 0))
					{
						this.owner.touchState = -1;
						this.owner.contactPosition = this.owner.tapPosition;
						this.owner.tempRay = this.owner.cameraLens.ScreenPointToRay(this.owner.tapPosition);
						// The ray reaches 100 units and hits only colliders on okayMask. A miss,
						// or a hit while avoidDoubleTap is set, returns false and nothing opens.
						if (Physics.Raycast(this.owner.tempRay, out this.owner.tempHit, 100, this.owner.okayMask))
						{
							if (!this.owner.avoidDoubleTap)
							{
								this.owner.tempTransform = this.owner.tempHit.transform;
								// Every hit object except "home" has its Animation stopped and
								// replayed from the start.
								if ((this.owner.tempTransform.name != "home"))
								{
									this.owner.tempAnimation = (Animation)this.owner.tempTransform.GetComponent(typeof(Animation));
									this.owner.tempAnimation.Stop();
									this.owner.tempAnimation.Play();
								}
								// avoidDoubleTap stays set through both waits until openTappedMenu
								// or returnToTitle clears it, so any run that reaches here
								// meanwhile ignores its hit.
								this.owner.avoidDoubleTap = true;
								this.owner.sounds[3].Play();
								return true;
							}
						}
					}
				}
				return false;
			}
			private void openTappedMenu() {
				// Clearing the flag first lets taps through again once the menu switch has
				// happened, whichever branch follows.
				this.owner.avoidDoubleTap = false;
				// The hit object's name selects activeMenu and the camera x: armory 1 at 0,
				// merchant 2 at -40, academy 3 at -60, tavern 4 at -80, battle 5 at 20, keep 8 at
				// -100, home 6 at 40. If no name matches, only the exit clip plays.
				if ((this.owner.tempTransform.name == "armory"))
				{
					this.owner.activeMenu = 1;
					this.armoryCameraX = 0;
					this.armoryCameraPosition = this.owner.cameraTransform.position;
					this.armoryCameraPosition.x = this.armoryCameraX;
					this.owner.cameraTransform.position = this.armoryCameraPosition;
					this.armoryArrowsX = 0;
					// For armory and merchant, merchantArrowsRoot is moved to the same x as the
					// camera: 0 for armory and -40 for merchant.
					this.armoryArrowsPosition = this.owner.merchantArrowsRoot.position;
					this.armoryArrowsPosition.x = this.armoryArrowsX;
					this.owner.merchantArrowsRoot.position = this.armoryArrowsPosition;
					this.owner.resetMenus();
					// On a first visit the flag is cleared and activeMenu is overridden to 9,
					// which shows the tutorial text at local y 0.7. whichTutorial and the
					// tutorialStrings index are the same number: 4 here, 8 for merchant, 2 for
					// academy and 11 for keep.
					if ((this.owner.DB.armoryFirstVisit == 1))
					{
						this.owner.DB.armoryFirstVisit = 0;
						this.owner.activeMenu = 9;
						this.owner.whichTutorial = 4;
						this.armoryTutorialY = 0.7f;
						this.armoryTutorialPosition = this.owner.tutorialText.localPosition;
						this.armoryTutorialPosition.y = this.armoryTutorialY;
						this.owner.tutorialText.localPosition = this.armoryTutorialPosition;
						this.owner.tutorialTextText.text = this.owner.tutorialStrings[4];
						this.owner.tutorialTextBG.enabled = true;
					}
				}
				else
				{
					if ((this.owner.tempTransform.name == "merchant"))
					{
						this.owner.activeMenu = 2;
						this.merchantCameraX = -40;
						this.merchantCameraPosition = this.owner.cameraTransform.position;
						this.merchantCameraPosition.x = this.merchantCameraX;
						this.owner.cameraTransform.position = this.merchantCameraPosition;
						this.merchantArrowsX = -40;
						this.merchantArrowsPosition = this.owner.merchantArrowsRoot.position;
						this.merchantArrowsPosition.x = this.merchantArrowsX;
						this.owner.merchantArrowsRoot.position = this.merchantArrowsPosition;
						this.owner.resetMenus();
						if ((this.owner.DB.merchantFirstVisit == 1))
						{
							this.owner.DB.merchantFirstVisit = 0;
							this.owner.activeMenu = 9;
							this.owner.whichTutorial = 8;
							this.merchantTutorialY = 0.7f;
							this.merchantTutorialPosition = this.owner.tutorialText.localPosition;
							this.merchantTutorialPosition.y = this.merchantTutorialY;
							this.owner.tutorialText.localPosition = this.merchantTutorialPosition;
							this.owner.tutorialTextText.text = this.owner.tutorialStrings[8];
							this.owner.tutorialTextBG.enabled = true;
						}
					}
					else
					{
						if ((this.owner.tempTransform.name == "academy"))
						{
							this.owner.activeMenu = 3;
							this.academyCameraX = -60;
							this.academyCameraPosition = this.owner.cameraTransform.position;
							this.academyCameraPosition.x = this.academyCameraX;
							this.owner.cameraTransform.position = this.academyCameraPosition;
							this.owner.resetMenus();
							if ((this.owner.DB.academyFirstVisit == 1))
							{
								this.owner.DB.academyFirstVisit = 0;
								this.owner.activeMenu = 9;
								this.owner.whichTutorial = 2;
								this.academyTutorialY = 0.7f;
								this.academyTutorialPosition = this.owner.tutorialText.localPosition;
								this.academyTutorialPosition.y = this.academyTutorialY;
								this.owner.tutorialText.localPosition = this.academyTutorialPosition;
								this.owner.tutorialTextText.text = this.owner.tutorialStrings[2];
								this.owner.tutorialTextBG.enabled = true;
							}
						}
						else
						{
							if ((this.owner.tempTransform.name == "tavern"))
							{
								// The tavern calls unlockPlayableCharacters before resetMenus
								// runs.
								this.owner.unlockPlayableCharacters();
								this.owner.activeMenu = 4;
								this.tavernCameraX = -80;
								this.tavernCameraPosition = this.owner.cameraTransform.position;
								this.tavernCameraPosition.x = this.tavernCameraX;
								this.owner.cameraTransform.position = this.tavernCameraPosition;
								this.owner.resetMenus();
							}
							else
							{
								if ((this.owner.tempTransform.name == "battle"))
								{
									// The battle branch also sets the battle button's world y to
									// 8.
									this.battleButtonY = 8;
									this.battleButtonPosition = this.owner.battleButton.position;
									this.battleButtonPosition.y = this.battleButtonY;
									this.owner.battleButton.position = this.battleButtonPosition;
									this.owner.activeMenu = 5;
									this.battleCameraX = 20;
									this.battleCameraPosition = this.owner.cameraTransform.position;
									this.battleCameraPosition.x = this.battleCameraX;
									this.owner.cameraTransform.position = this.battleCameraPosition;
									this.owner.resetMenus();
								}
								else
								{
									if ((this.owner.tempTransform.name == "keep"))
									{
										this.owner.activeMenu = 8;
										this.keepCameraX = -100;
										this.keepCameraPosition = this.owner.cameraTransform.position;
										this.keepCameraPosition.x = this.keepCameraX;
										this.owner.cameraTransform.position = this.keepCameraPosition;
										this.owner.resetMenus();
										if ((this.owner.DB.keepFirstVisit == 1))
										{
											this.owner.DB.keepFirstVisit = 0;
											this.owner.activeMenu = 9;
											this.owner.whichTutorial = 11;
											this.keepTutorialY = 0.7f;
											this.keepTutorialPosition = this.owner.tutorialText.localPosition;
											this.keepTutorialPosition.y = this.keepTutorialY;
											this.owner.tutorialText.localPosition = this.keepTutorialPosition;
											this.owner.tutorialTextText.text = this.owner.tutorialStrings[11];
											this.owner.tutorialTextBG.enabled = true;
										}
									}
									else
									{
										if ((this.owner.tempTransform.name == "home"))
										{
											this.owner.activeMenu = 6;
											this.owner.currentMap = 0;
											this.homeCameraX = 40;
											this.homeCameraPosition = this.owner.cameraTransform.position;
											this.homeCameraPosition.x = this.homeCameraX;
											this.owner.cameraTransform.position = this.homeCameraPosition;
											// The quitting slot is recorded and saved while
											// whichSaveSlot still names it. whichSaveSlot is 4
											// only around load, then becomes 0 with freshBoot set.
											this.owner.saveWeJustQuit = this.owner.DB.whichSaveSlot;
											this.owner.DB.save();
											this.owner.DB.whichSaveSlot = 4;
											this.owner.DB.load();
											this.owner.DB.whichSaveSlot = 0;
											this.owner.DB.freshBoot = true;
											this.owner.updateLoadScreen();
											this.owner.fadeOutLoadScreen.myRenderer.enabled = false;
											this.owner.fadeOutLoadScreen.idleTime = 0.1f;
											this.owner.fadeOutLoadScreen.enabled = false;
											// The three save-slot renderers get a 0.25 grey
											// material colour.
											this.owner.saveSlotRenderers[0].material.color = new Color(0.25f, 0.25f, 0.25f);
											this.owner.saveSlotRenderers[1].material.color = new Color(0.25f, 0.25f, 0.25f);
											this.owner.saveSlotRenderers[2].material.color = new Color(0.25f, 0.25f, 0.25f);
										}
									}
								}
							}
						}
					}
				}
				// The exit clip plays after every branch, including when no name matched.
				this.owner.wiperAnim.Play("exit");
			}
			private bool checkReleaseAndEscape() {
				// touchReleaseCheck is still the value handleTap left earlier in this run. If
				// nothing was held, touchState returns to 0 and the next press can raycast.
				if ((this.owner.touchReleaseCheck == 0))
				{
					this.owner.touchState = 0;
				}
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					// Escape sets avoidDoubleTap, plays the same sound index as a tap and uses the
					// same 0.22 s wiper wait before returnToTitle.
					this.owner.avoidDoubleTap = true;
					this.owner.sounds[3].Play();
					this.owner.wiperAnim.Play("enter");
					return this.Yield(4, new WaitForSeconds(0.22f));
				}
				return this.finish();
			}
			/// <summary>
			/// Runs the same steps as the "home" branch of openTappedMenu, in the same order, and
			/// also clears avoidDoubleTap, which the Escape path had set.
			/// </summary>
			private void returnToTitle() {
				this.owner.avoidDoubleTap = false;
				this.owner.activeMenu = 6;
				this.owner.currentMap = 0;
				this.escapeCameraX = 40;
				this.escapeCameraPosition = this.owner.cameraTransform.position;
				this.escapeCameraPosition.x = this.escapeCameraX;
				this.owner.cameraTransform.position = this.escapeCameraPosition;
				this.owner.saveWeJustQuit = this.owner.DB.whichSaveSlot;
				this.owner.DB.save();
				this.owner.DB.whichSaveSlot = 4;
				this.owner.DB.load();
				this.owner.DB.whichSaveSlot = 0;
				this.owner.DB.freshBoot = true;
				this.owner.updateLoadScreen();
				this.owner.fadeOutLoadScreen.myRenderer.enabled = false;
				this.owner.fadeOutLoadScreen.idleTime = 0.1f;
				this.owner.fadeOutLoadScreen.enabled = false;
				this.owner.saveSlotRenderers[0].material.color = new Color(0.25f, 0.25f, 0.25f);
				this.owner.saveSlotRenderers[1].material.color = new Color(0.25f, 0.25f, 0.25f);
				this.owner.saveSlotRenderers[2].material.color = new Color(0.25f, 0.25f, 0.25f);
				this.owner.wiperAnim.Play("exit");
			}
			/// <summary>
			/// Moves the enumerator to state 1, whose switch case returns false, so this and any
			/// later MoveNext call end the routine.
			/// </summary>
			private bool finish() {
				this.YieldDefault(1);
				return false;
			}
		}
	}

	[System.Serializable]
	internal sealed partial class StoreRoutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
		/// <summary>
		/// GetEnumerator passes this owner to a new StoreEnumerator each time, so every run begins
		/// with default field values.
		/// </summary>
		internal MenuBrain owner;
		public StoreRoutine(MenuBrain self_) {
			this.owner = self_;
		}
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new StoreRoutine.StoreEnumerator(this.owner);
		}
		[System.Serializable]
		internal sealed partial class StoreEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
			/// <summary>
			/// Like TapEnumerator, each one-axis target is paired with a Vector3 copy, and the copy
			/// is written back whole to the transform.
			/// </summary>
			internal int index;
			internal int itemIndex;
			internal bool placed;
			internal int resetHeldIconY;
			internal Vector3 resetHeldIconPosition;
			internal float costX;
			internal Vector3 costPosition;
			internal float sellButtonY;
			internal Vector3 sellButtonPosition;
			internal float buyButtonY;
			internal Vector3 buyButtonPosition;
			internal int hiddenArrowY;
			internal Vector3 hiddenArrowPosition;
			internal int coverY;
			internal Vector3 coverPosition;
			internal int noArmorArrowY;
			internal Vector3 noArmorArrowPosition;
			internal int upgradeArrowY;
			internal Vector3 upgradeArrowPosition;
			internal int downgradeArrowY;
			internal Vector3 downgradeArrowPosition;
			internal int exitCameraX;
			internal Vector3 exitCameraPosition;
			internal int cancelWindowY;
			internal Vector3 cancelWindowPosition;
			internal int okayWindowY;
			internal Vector3 okayWindowPosition;
			internal int dragSelectY;
			internal Vector3 dragSelectPosition;
			internal int partyDropIconY;
			internal Vector3 partyDropIconPosition;
			internal int glideEndIconY;
			internal Vector3 glideEndIconPosition;
			internal int escapeCameraX;
			internal Vector3 escapeCameraPosition;
			internal MenuBrain owner;
			public StoreEnumerator(MenuBrain self_) {
				this.owner = self_;
			}
			// The merchant screen's steps live in storeInput; this copy keeps only their fields.
			public override bool MoveNext() { return false; }
		}
	}
}
