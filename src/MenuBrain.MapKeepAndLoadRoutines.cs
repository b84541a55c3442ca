/*
 * Runs three menu screens' input as hand-built iterator state machines for Unity coroutines. The
 * map screen chooses levels and moves between maps, the keep screen swaps characters between the
 * party and the reserves, and a third enumerator here holds only a constructor and fields. Each
 * public method builds a fresh enumerator whose MoveNext reads one touch or mouse press, raycasts
 * it against layer masks, and then either ends at once or yields WaitForSeconds steps that its
 * _state switch resumes. Lasting state lives on the owning MenuBrain: touchState lets one action
 * fire per press, avoidDoubleTap blocks taps during timed sequences, and DB holds level, party and
 * reserve data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

public partial class MenuBrain : MonoBehaviour
{
    /// <summary>
    /// Every call returns a new enumerator that starts in the default case, so each run handles one
    /// pass of map input; runs coordinate only through the owner's fields.
    /// </summary>
    public virtual IEnumerator mapInput() { return new MapRoutine(this).GetEnumerator(); }
    internal sealed partial class MapRoutine : GenericGenerator<WaitForSeconds>
    {
        internal MenuBrain owner;
        public MapRoutine(MenuBrain self_)
        {
            owner = self_;
        }
        /// <summary>
        /// A new MapEnumerator is made on each call, so enumerators never share _state or their own
        /// fields.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new MenuBrain.MapRoutine.MapEnumerator(owner);
        }
        internal sealed partial class MapEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Loop counter kept as a field like the others, so its value lives on the enumerator
            /// across resumes.
            /// </summary>
            internal int index;
            internal int exitCameraX;
            /// <summary>
            /// Each Y/Position pair is a read-modify-write of a Transform position: Vector3 is a
            /// struct, so the position is copied out, one component is changed, and the copy is
            /// assigned back.
            /// </summary>
            internal Vector3 exitCameraPosition;
            internal int hiddenButtonY;
            internal Vector3 hiddenButtonPosition;
            internal int openTransitionSelectY;
            internal Vector3 openTransitionSelectPosition;
            internal int unlockedTransitionSelectY;
            internal Vector3 unlockedTransitionSelectPosition;
            internal float arenaTutorialY;
            internal Vector3 arenaTutorialPosition;
            internal int shownButtonY;
            internal Vector3 shownButtonPosition;
            internal int battleSelectY;
            internal Vector3 battleSelectPosition;
            internal int escapeCameraX;
            internal Vector3 escapeCameraPosition;
            internal MenuBrain owner;
            public MapEnumerator(MenuBrain self_)
            {
                owner = self_;
            }
            /// <summary>
            /// Resumes at the step recorded by the last Yield; any state not listed, including the
            /// first call, handles a new tap. Cases 2–3 finish the exit button, 4–7 the two map
            /// transitions, 8–9 starting a battle and 10 the Escape key.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    // Reached after Finish has marked state 1, so a finished run keeps reporting
                    // that it has ended.
                    case 1:
                        return false;
                    // 0.06 s after the exit button was hit, the wiper enters and covers the screen
                    // for 0.22 s.
                    case 2:
                        owner.wiperAnim.Play("enter");
                        return Yield(3, new WaitForSeconds(0.22f));
                    // Behind the wiper the camera jumps to x = -20 and the menu resets to 0. The
                    // tap lock is cleared here, because this is the end of the exit sequence.
                    case 3:
                        owner.avoidDoubleTap = false;
                        owner.activeMenu = 0;
                        exitCameraX = -20;
                        exitCameraPosition = owner.cameraTransform.position;
                        exitCameraPosition.x = exitCameraX;
                        owner.cameraTransform.position = exitCameraPosition;
                        owner.wiperAnim.Play("exit");
                        // Runs the same release and Escape checks as a normal pass before ending.
                        return CheckRelease();
                    // Once the old map's exit animation (0.4 s) has played, the new map slides in;
                    // the lock set in SelectMapSlot holds until state 5.
                    case 4:
                        return EnterNewMap(5);
                    case 5:
                        owner.avoidDoubleTap = false;
                        return CheckRelease();
                    case 6:
                        return EnterNewMap(7);
                    case 7:
                        owner.avoidDoubleTap = false;
                        return CheckRelease();
                    // After the battle-start effect's 1.2 s, progress is saved and the wiper
                    // covers the screen for 0.4 s before the scene change.
                    case 8:
                        owner.DB.save();
                        owner.wiperAnim.Play("enter");
                        return Yield(9, new WaitForSeconds(0.4f));
                    // Hands the chosen map and slot to the next scene through DB, then loads scene
                    // index 4.
                    case 9:
                        owner.DB.currentMap = owner.currentMap;
                        owner.DB.whichLevel = owner.whichSlotSelected;
                        owner.DB.transferLevel = 3;
                        Application.LoadLevel(4);
                        return CheckEscape();
                    // End of the Escape sequence: same camera move as state 3, but the run then
                    // finishes without further checks.
                    case 10:
                        owner.avoidDoubleTap = false;
                        owner.activeMenu = 0;
                        escapeCameraX = -20;
                        escapeCameraPosition = owner.cameraTransform.position;
                        escapeCameraPosition.x = escapeCameraX;
                        owner.cameraTransform.position = escapeCameraPosition;
                        owner.wiperAnim.Play("exit");
                        return Finish();
                    default:
                        return HandleTap();
                }
            }

            /// <summary>
            /// Turns this pass's input into one tap position. touchReleaseCheck ends at 0 only when
            /// no finger or mouse button is held, and CheckRelease uses that value to allow the
            /// next press.
            /// </summary>
            private bool HandleTap()
            {
                owner.touchReleaseCheck = 0;
                owner.totalTouches = Mathf.Clamp(Input.touchCount, 0, 5);
                owner.fakeTap = false;
                // With no touches, a held mouse button or one released this pass counts as a
                // single tap with finger id 0 at the mouse position.
                if ((Input.GetMouseButton(0) && (owner.totalTouches == 0)) || (Input.GetMouseButtonUp(0) && (owner.totalTouches == 0)))
                {
                    owner.fakeTap = true;
                    owner.totalTouches = 1;
                    owner.theFingerId = 0;
                    owner.tapPosition = Input.mousePosition;
                    // A release still counts as a tap, but touchReleaseCheck stays 0 so
                    // CheckRelease treats the press as over in this same pass.
                    if (Input.GetMouseButtonUp(0))
                        owner.touchReleaseCheck = 0;
                    else
                        owner.touchReleaseCheck = 1;
                }
                index = 0;
                if (owner.totalTouches > 0)
                {
                    // Only the first touch is read; the count clamped to 0–5 serves only to tell
                    // whether any contact exists.
                    if (!owner.fakeTap)
                    {
                        owner.touch = Input.GetTouch(0);
                        owner.touchReleaseCheck = 1;
                        owner.tapPosition = owner.touch.position;
                    }
                    // touchState 0 means ready for a new press. Setting it to -1 consumes the
                    // press, so holding a finger fires no repeat actions until CheckRelease sets
                    // it back to 0 on release.
                    if (owner.touchState == 0)
                    {
                        owner.touchState = -1;
                        owner.contactPosition = owner.tapPosition;
                        owner.tempRay = owner.cameraLens.ScreenPointToRay(owner.tapPosition);
                        // Raycasts reach up to 100 units from the camera. An exit hit replays the
                        // button's own Animation, locks further taps and waits 0.06 s before the
                        // wiper step in state 2.
                        if (Physics.Raycast(owner.tempRay, out owner.tempHit, 100, owner.exitMask) && !owner.avoidDoubleTap)
                        {
                            owner.touchState = -1;
                            owner.tempTransform = owner.tempHit.transform;
                            owner.tempAnimation = (Animation)owner.tempTransform.GetComponent(typeof(Animation));
                            owner.tempAnimation.Stop();
                            owner.tempAnimation.Play();
                            owner.avoidDoubleTap = true;
                            owner.sounds[3].Play();
                            return Yield(2, new WaitForSeconds(0.06f));
                        }
                        // A press on the battle button only lights the sword; the battle starts in
                        // CheckRelease if the release lands on the same button. y == 0 means the
                        // button is shown, which only happens after an unlocked level was
                        // selected.
                        if (Physics.Raycast(owner.tempRay, out owner.tempHit, 100, owner.upgradeMask) && !owner.avoidDoubleTap && owner.battleButton.position.y == 0)
                        {
                            owner.litSword.enabled = true;
                        }
                        else if (Physics.Raycast(owner.tempRay, out owner.tempHit, 100, owner.itemMask) && !owner.avoidDoubleTap)
                        {
                            // A hit on a map icon is handled in SelectMapSlot, which ends the pass
                            // itself.
                            return SelectMapSlot();
                        }
                    }
                }
                return CheckRelease();
            }

            /// <summary>
            /// Finds the tapped icon's slot, then picks one of three outcomes from that level
            /// entry: leave for another map with no prerequisite, leave once the prerequisite level
            /// is complete, or show the slot's details. The battle button is hidden first and
            /// reappears only for an unlocked level.
            /// </summary>
            private bool SelectMapSlot()
            {
                owner.touchState = -1;
                hiddenButtonY = 8;
                hiddenButtonPosition = owner.battleButton.position;
                hiddenButtonPosition.y = hiddenButtonY;
                owner.battleButton.position = hiddenButtonPosition;
                owner.sounds[3].Play();
                owner.tempTransform = owner.tempHit.transform;
                // If no icon matches the hit transform, whichSlotSelected keeps its old value.
                for (index = 0; index < UnityScript.Lang.Extensions.get_length(owner.mapIcons); index++)
                {
                    if (owner.tempTransform == owner.mapIcons[index])
                        owner.whichSlotSelected = index;
                }
                // transition != -1 marks a slot that leads to another map. transitionDirection 2
                // slides the map out left and any other value slides it right; EnterNewMap then
                // brings the new map in from the matching side.
                if (owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].transition != -1 && owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].prereq == -1)
                {
                    owner.clearDescriptionBox();
                    openTransitionSelectY = 5;
                    openTransitionSelectPosition = owner.select.position;
                    openTransitionSelectPosition.y = openTransitionSelectY;
                    owner.select.position = openTransitionSelectPosition;
                    owner.avoidDoubleTap = true;
                    if (owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].transitionDirection == 2)
                        owner.mapAnim.Play("exitLeft");
                    else
                        owner.mapAnim.Play("exitRight");
                    return Yield(4, new WaitForSeconds(0.4f));
                }
                // Checked only when the slot has a prerequisite (prereq != -1), because prereq ==
                // -1 was handled above; the prerequisite is an index into the same map's levels.
                // If transition is -1, short-circuiting means prereq is never used as an index.
                if (owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].transition != -1 && owner.DB.levelDB[owner.currentMap].whichLevel[owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].prereq].complete)
                {
                    owner.clearDescriptionBox();
                    unlockedTransitionSelectY = 5;
                    unlockedTransitionSelectPosition = owner.select.position;
                    unlockedTransitionSelectPosition.y = unlockedTransitionSelectY;
                    owner.select.position = unlockedTransitionSelectPosition;
                    owner.avoidDoubleTap = true;
                    if (owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].transitionDirection == 2)
                        owner.mapAnim.Play("exitLeft");
                    else
                        owner.mapAnim.Play("exitRight");
                    return Yield(6, new WaitForSeconds(0.4f));
                }
                // An ordinary level: the select marker moves onto the tapped icon and its
                // animation restarts.
                owner.select.position = owner.tempTransform.position;
                owner.selectAnim.Stop();
                owner.selectAnim.Play();
                owner.clearDescriptionBox();
                // A level is open when it has no prerequisite or its prerequisite is complete. For
                // example, prereq = 2 opens the slot only once whichLevel[2].complete is true.
                if (owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].prereq == -1 || owner.DB.levelDB[owner.currentMap].whichLevel[owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].prereq].complete)
                {
                    owner.levelNameText.Printout(owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].levelName);
                    if (owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].arena)
                    {
                        // Arena levels show the description with the high score appended.
                        owner.levelDescText.Printout(owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].description + owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].highScore);
                        // arenaExplanation is a one-time flag: the first arena selection sets it
                        // to 0, shows tutorial string 14 with its background and switches
                        // activeMenu to 9.
                        if (owner.DB.arenaExplanation == 1)
                        {
                            owner.DB.arenaExplanation = 0;
                            owner.whichTutorial = 14;
                            arenaTutorialY = 0.7f;
                            arenaTutorialPosition = owner.tutorialText.localPosition;
                            arenaTutorialPosition.y = arenaTutorialY;
                            owner.tutorialText.localPosition = arenaTutorialPosition;
                            owner.tutorialTextBG.enabled = true;
                            owner.tutorialTextText.text = owner.tutorialStrings[14];
                            owner.activeMenu = 9;
                        }
                    }
                    else
                        owner.levelDescText.Printout(owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].description);
                    // Showing the battle button (y = 0) is what enables the lit-sword press and
                    // the battle start for this slot.
                    shownButtonY = 0;
                    shownButtonPosition = owner.battleButton.position;
                    shownButtonPosition.y = shownButtonY;
                    owner.battleButton.position = shownButtonPosition;
                }
                else
                {
                    // A locked slot shows placeholder text and leaves the battle button hidden at
                    // y = 8, so no battle can start from it.
                    owner.levelNameText.Printout("???");
                    owner.levelDescText.Printout("You have not reached this location yet.");
                }
                return CheckRelease();
            }

            /// <summary>
            /// The direction test reads the slot entry before currentMap changes, so direction and
            /// target both come from the map being left. Animations are the mirror of the exit:
            /// direction 2 enters from the right.
            /// </summary>
            private bool EnterNewMap(int nextState)
            {
                if (owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].transitionDirection == 2)
                    owner.mapAnim.Play("enterRight");
                else
                    owner.mapAnim.Play("enterLeft");
                // Switches to the target map, and UpdateInventory then refreshes the screen for
                // the new map's data.
                owner.currentMap = owner.DB.levelDB[owner.currentMap].whichLevel[owner.whichSlotSelected].transition;
                owner.UpdateInventory();
                return Yield(nextState, new WaitForSeconds(0.3f));
            }

            /// <summary>
            /// Once nothing is held (touchReleaseCheck 0), the press is over: touchState is
            /// re-armed, and if the sword was lit, the tap position is raycast again to decide
            /// whether the release landed on the battle button.
            /// </summary>
            private bool CheckRelease()
            {
                if (owner.touchReleaseCheck == 0)
                {
                    owner.touchState = 0;
                    if (owner.litSword.enabled == true)
                    {
                        owner.litSword.enabled = false;
                        // For a real touch, tapPosition still holds the last touched point from an
                        // earlier pass, because this pass saw no touch.
                        owner.tempRay = owner.cameraLens.ScreenPointToRay(owner.tapPosition);
                        if (Physics.Raycast(owner.tempRay, out owner.tempHit, 100, owner.upgradeMask) && !owner.avoidDoubleTap && owner.battleButton.position.y == 0)
                        {
                            // The effect is placed 2 units toward the camera in z from the marker,
                            // and the marker then moves to y = 5.
                            owner.battleStartEffect.position = owner.select.position - new Vector3(0, 0, 2);
                            owner.battleStartAnim.Play();
                            battleSelectY = 5;
                            battleSelectPosition = owner.select.position;
                            battleSelectPosition.y = battleSelectY;
                            owner.select.position = battleSelectPosition;
                            owner.audioFade = true;
                            owner.sounds[6].Play();
                            owner.avoidDoubleTap = true;
                            // Music fades, sound 6 plays and taps stay locked for the whole battle
                            // launch through states 8 and 9.
                            return Yield(8, new WaitForSeconds(1.2f));
                        }
                    }
                }
                return CheckEscape();
            }

            /// <summary>
            /// Escape can start a return even when no tap was handled; sound 3 plays and the wiper
            /// covers the screen for 0.22 s before state 10.
            /// </summary>
            private bool CheckEscape()
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    owner.avoidDoubleTap = true;
                    owner.sounds[3].Play();
                    owner.wiperAnim.Play("enter");
                    return Yield(10, new WaitForSeconds(0.22f));
                }
                return Finish();
            }

            /// <summary>
            /// Marks state 1 and returns false, so this run ends at once and any later MoveNext
            /// also returns false.
            /// </summary>
            private bool Finish()
            {
                YieldDefault(1);
                return false;
            }
        }
    }
    /// <summary>
    /// Runs one pass of the party screen's input the same way mapInput does, with its own fresh
    /// enumerator.
    /// </summary>
    public virtual IEnumerator keepInput() { return new KeepRoutine(this).GetEnumerator(); }
    [Serializable()]
    internal sealed class KeepRoutine : GenericGenerator<WaitForSeconds>
    {
        internal MenuBrain owner;
        public KeepRoutine(MenuBrain self_)
        {
            this.owner = self_;
        }
        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new MenuBrain.KeepRoutine.KeepEnumerator(owner);
        }
        [Serializable()]
        internal sealed class KeepEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Loop counter for the reserve and party scans; both loops end early by setting it
            /// past their bound.
            /// </summary>
            internal int index;
            internal int exitCameraX;
            internal Vector3 exitCameraPosition;
            internal int escapeCameraX;
            internal Vector3 escapeCameraPosition;
            internal MenuBrain owner;
            public KeepEnumerator(MenuBrain self_)
            {
                this.owner = self_;
            }
            /// <summary>
            /// States 2–3 are the exit-button sequence and state 4 the Escape sequence; any other
            /// state handles a new tap.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        owner.wiperAnim.Play("enter");
                        return Yield(3, new WaitForSeconds(0.22f));
                    case 3:
                        owner.avoidDoubleTap = false;
                        owner.activeMenu = 0;
                        exitCameraX = -20;
                        exitCameraPosition = owner.cameraTransform.position;
                        exitCameraPosition.x = exitCameraX;
                        owner.cameraTransform.position = exitCameraPosition;
                        owner.wiperAnim.Play("exit");
                        return CheckRelease();
                    // Last step of the Escape return: camera to x = -20, menu 0, tap lock cleared,
                    // and the run finishes.
                    case 4:
                        owner.avoidDoubleTap = false;
                        owner.activeMenu = 0;
                        escapeCameraX = -20;
                        escapeCameraPosition = owner.cameraTransform.position;
                        escapeCameraPosition.x = escapeCameraX;
                        owner.cameraTransform.position = escapeCameraPosition;
                        owner.wiperAnim.Play("exit");
                        return Finish();
                    default:
                        return HandleTap();
                }
            }

            /// <summary>
            /// Reads input the same way the map screen does, then either removes a party member to
            /// the reserves or adds a reserve to the party, depending on which mask the ray hits.
            /// </summary>
            private bool HandleTap()
            {
                owner.touchReleaseCheck = 0;
                owner.totalTouches = Mathf.Clamp(Input.touchCount, 0, 5);
                owner.fakeTap = false;
                if ((Input.GetMouseButton(0) && (owner.totalTouches == 0)) || (Input.GetMouseButtonUp(0) && (owner.totalTouches == 0)))
                {
                    owner.fakeTap = true;
                    owner.totalTouches = 1;
                    owner.theFingerId = 0;
                    owner.tapPosition = Input.mousePosition;
                    if (Input.GetMouseButtonUp(0))
                        owner.touchReleaseCheck = 0;
                    else
                        owner.touchReleaseCheck = 1;
                }
                index = 0;
                if (owner.totalTouches > 0)
                {
                    if (!owner.fakeTap)
                    {
                        owner.touch = Input.GetTouch(0);
                        owner.touchReleaseCheck = 1;
                        owner.tapPosition = owner.touch.position;
                    }
                    if (owner.touchState == 0)
                    {
                        // The party screen does not record contactPosition.
                        owner.touchState = -1;
                        owner.tempRay = owner.cameraLens.ScreenPointToRay(owner.tapPosition);
                        if (Physics.Raycast(owner.tempRay, out owner.tempHit, 100, owner.exitMask) && !owner.avoidDoubleTap)
                        {
                            owner.tempTransform = owner.tempHit.transform;
                            owner.tempAnimation = (Animation)owner.tempTransform.GetComponent(typeof(Animation));
                            owner.tempAnimation.Stop();
                            owner.tempAnimation.Play();
                            owner.avoidDoubleTap = true;
                            owner.sounds[3].Play();
                            return Yield(2, new WaitForSeconds(0.06f));
                        }
                        if (Physics.Raycast(owner.tempRay, out owner.tempHit, 100, owner.partyMask) && !owner.avoidDoubleTap)
                        {
                            owner.sounds[3].Play();
                            owner.tempTransform = owner.tempHit.transform;
                            // PartyButton1 can be emptied only when party[1] holds someone, so
                            // slot 0 never becomes -1 while others remain. Every other party
                            // button is allowed.
                            if (owner.tempTransform.name == "PartyButton1" && owner.DB.party[1] != -1 || owner.tempTransform.name != "PartyButton1")
                            {
                                // The member goes into the first reserve slot holding -1. If no
                                // slot is empty, nothing changes.
                                for (index = 0; index < UnityScript.Lang.Extensions.get_length(owner.DB.reserves); index++)
                                {
                                    if (owner.DB.reserves[index] == -1)
                                    {
                                        if (owner.tempTransform.name == "PartyButton1")
                                        {
                                            // The removed member's slot is closed up by shifting
                                            // later members forward and clearing slot 3. For
                                            // example, party [A,B,C,-1] and tapping PartyButton2
                                            // gives reserves ← B and party [A,C,-1,-1].
                                            owner.DB.reserves[index] = owner.DB.party[0];
                                            owner.DB.party[0] = owner.DB.party[1];
                                            owner.DB.party[1] = owner.DB.party[2];
                                            owner.DB.party[2] = owner.DB.party[3];
                                            owner.DB.party[3] = -1;
                                        }
                                        else
                                        {
                                            if (owner.tempTransform.name == "PartyButton2")
                                            {
                                                owner.DB.reserves[index] = owner.DB.party[1];
                                                owner.DB.party[1] = owner.DB.party[2];
                                                owner.DB.party[2] = owner.DB.party[3];
                                                owner.DB.party[3] = -1;
                                            }
                                            else
                                            {
                                                if (owner.tempTransform.name == "PartyButton3")
                                                {
                                                    owner.DB.reserves[index] = owner.DB.party[2];
                                                    owner.DB.party[2] = owner.DB.party[3];
                                                    owner.DB.party[3] = -1;
                                                }
                                                else
                                                {
                                                    if (owner.tempTransform.name == "PartyButton4")
                                                    {
                                                        owner.DB.reserves[index] = owner.DB.party[3];
                                                        owner.DB.party[3] = -1;
                                                    }
                                                }
                                            }
                                        }
                                        owner.UpdateInventory();
                                        owner.UpdatePartyPortraits();
                                        // Sets the counter to the array length, so only the first
                                        // empty reserve slot is filled.
                                        index = UnityScript.Lang.Extensions.get_length(owner.DB.reserves);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A reserve icon is matched by its renderer against keepIcons. The
                            // scan is bounded by the reserves length, so keepIcons needs at least
                            // that many entries.
                            if (Physics.Raycast(owner.tempRay, out owner.tempHit, 100, owner.itemMask) && !owner.avoidDoubleTap)
                            {
                                owner.sounds[3].Play();
                                owner.tempTransform = owner.tempHit.transform;
                                owner.tempRenderer = owner.tempTransform.gameObject.renderer;
                                for (index = 0; index < UnityScript.Lang.Extensions.get_length(owner.DB.reserves); index++)
                                {
                                    if (owner.tempRenderer == owner.keepIcons[index])
                                        owner.whichSlotSelected = index;
                                }
                                // Only party slots 1–3 are filled from the reserves; slot 0 is
                                // never a target here. If all three are taken, the tap changes
                                // nothing.
                                for (index = 1; index < 4; index++)
                                {
                                    if (owner.DB.party[index] == -1)
                                    {
                                        // The reserve list is closed up after the move. For
                                        // example, reserves [D,E,F,-1], tapping E (slot 1) and
                                        // party [A,-1,-1,-1] give party [A,E,-1,-1] and reserves
                                        // [D,F,-1,-1].
                                        owner.DB.party[index] = owner.DB.reserves[owner.whichSlotSelected];
                                        owner.DB.reserves[owner.whichSlotSelected] = -1;
                                        // The shift loop advances whichSlotSelected itself, so
                                        // afterwards it holds the last reserve index, not the
                                        // tapped slot.
                                        for (; owner.whichSlotSelected + 1 < UnityScript.Lang.Extensions.get_length(owner.DB.reserves); owner.whichSlotSelected++)
                                        {
                                            owner.DB.reserves[owner.whichSlotSelected] = owner.DB.reserves[owner.whichSlotSelected + 1];
                                        }
                                        owner.DB.reserves[UnityScript.Lang.Extensions.get_length(owner.DB.reserves) - 1] = -1;
                                        // Sets the counter to 5, past the bound of 4, so the
                                        // member fills only the first free party slot.
                                        index = 5;
                                        owner.UpdateInventory();
                                        owner.UpdatePartyPortraits();
                                    }
                                }
                            }
                        }
                    }
                }
                return CheckRelease();
            }

            /// <summary>
            /// Re-arms touchState once nothing is held, then checks Escape. Unlike the map screen,
            /// there is no release-triggered action.
            /// </summary>
            private bool CheckRelease()
            {
                if (owner.touchReleaseCheck == 0)
                    owner.touchState = 0;
                // Escape locks taps, plays sound 3 and covers the screen with the wiper for 0.22 s
                // before state 4.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    owner.avoidDoubleTap = true;
                    owner.sounds[3].Play();
                    owner.wiperAnim.Play("enter");
                    return Yield(4, new WaitForSeconds(0.22f));
                }
                return Finish();
            }

            /// <summary>
            /// Ends the run the same way as the map screen: state 1 is marked and false is
            /// returned.
            /// </summary>
            private bool Finish()
            {
                YieldDefault(1);
                return false;
            }
        }
    }
    /// <summary>
    /// Builds a fresh LoadEnumerator over this MenuBrain, the same way the other two input methods
    /// do.
    /// </summary>
    public virtual IEnumerator loadInput() { return new LoadRoutine(this).GetEnumerator(); }
    [Serializable()]
    internal sealed partial class LoadRoutine : GenericGenerator<WaitForSeconds>
    {
        internal MenuBrain owner;
        public LoadRoutine(MenuBrain self_)
        {
            owner = self_;
        }
        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new MenuBrain.LoadRoutine.LoadEnumerator(owner);
        }
        [Serializable()]
        internal sealed partial class LoadEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal Transform tappedButton;
            internal Renderer tappedRenderer;
            internal int letterIndex;
            internal string shortName;
            internal int loadCameraX;
            internal Vector3 loadCameraPosition;
            /// <summary>
            /// These Y/Position pairs follow the same copy, change and assign-back pattern used for
            /// Transform positions above.
            /// </summary>
            internal int okayWarningY;
            internal Vector3 okayWarningPosition;
            internal int cancelWarningY;
            internal Vector3 cancelWarningPosition;
            internal int delete1WarningY;
            internal Vector3 delete1WarningPosition;
            internal int delete2WarningY;
            internal Vector3 delete2WarningPosition;
            internal int delete3WarningY;
            internal Vector3 delete3WarningPosition;
            /// <summary>
            /// The alpha/Color pairs work the same way for colors: Color is a struct, so a copy is
            /// changed and then written back.
            /// </summary>
            internal float musicOffAlpha;
            internal Color musicOffColor;
            internal int musicOnAlpha;
            internal Color musicOnColor;
            internal float soundOffAlpha;
            internal Color soundOffColor;
            internal int soundOnAlpha;
            internal Color soundOnColor;
            internal MenuBrain owner;
            /// <summary>
            /// Keeps only the owner reference; all other fields start at their default values.
            /// </summary>
            public LoadEnumerator(MenuBrain self_)
            {
                owner = self_;
            }
        }
    }
}
