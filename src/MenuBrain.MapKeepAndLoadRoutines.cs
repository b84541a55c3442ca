using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

public partial class MenuBrain : MonoBehaviour
{
    public virtual IEnumerator mapInput() { return new cc(this).GetEnumerator(); }
    internal sealed partial class cc : GenericGenerator<WaitForSeconds>
    {
        internal MenuBrain oa;
        public cc(MenuBrain self_)
        {
            oa = self_;
        }
        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new MenuBrain.cc.cd(oa);
        }
        internal sealed partial class cd : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal int ob;
            internal int oc;
            internal Vector3 od;
            internal int oe;
            internal Vector3 of;
            internal int og;
            internal Vector3 oh;
            internal int oi;
            internal Vector3 oj;
            internal float ok;
            internal Vector3 ol;
            internal int om;
            internal Vector3 oo;
            internal int op;
            internal Vector3 oq;
            internal int os;
            internal Vector3 ot;
            internal MenuBrain ou;
            public cd(MenuBrain self_)
            {
                ou = self_;
            }
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        ou.wiperAnim.Play("enter");
                        // Waits 0.22 s for the wipe to cover the screen before the camera jumps to
                        // x = -20, the main menu.
                        return Yield(3, new WaitForSeconds(0.22f));
                    case 3:
                        ou.avoidDoubleTap = false;
                        ou.activeMenu = 0;
                        // Camera x -20 puts the view on the main menu; only x changes, y and z
                        // stay as they were.
                        oc = -20;
                        od = ou.cameraTransform.position;
                        od.x = oc;
                        ou.cameraTransform.position = od;
                        ou.wiperAnim.Play("exit");
                        return CheckRelease();
                    case 4:
                        // After the 0.4 s exit animation, the new map slides in and currentMap
                        // switches to the slot's transition target.
                        return EnterNewMap(5);
                    case 5:
                        ou.avoidDoubleTap = false;
                        return CheckRelease();
                    case 6:
                        return EnterNewMap(7);
                    case 7:
                        ou.avoidDoubleTap = false;
                        return CheckRelease();
                    case 8:
                        // Progress is saved before the level load so the battle scene reads the
                        // saved state.
                        ou.DB.save();
                        ou.wiperAnim.Play("enter");
                        return Yield(9, new WaitForSeconds(0.4f));
                    case 9:
                        // These DB fields carry the chosen map and slot into scene 4, which is
                        // loaded next.
                        ou.DB.currentMap = ou.currentMap;
                        ou.DB.whichLevel = ou.whichSlotSelected;
                        ou.DB.transferLevel = 3;
                        Application.LoadLevel(4);
                        return CheckEscape();
                    case 10:
                        ou.avoidDoubleTap = false;
                        ou.activeMenu = 0;
                        os = -20;
                        ot = ou.cameraTransform.position;
                        ot.x = os;
                        ou.cameraTransform.position = ot;
                        ou.wiperAnim.Play("exit");
                        return Finish();
                    default:
                        return HandleTap();
                }
            }

            private bool HandleTap()
            {
                ou.touchReleaseCheck = 0;
                ou.totalTouches = Mathf.Clamp(Input.touchCount, 0, 5);
                ou.fakeTap = false;
                // With no touches, mouse button 0 stands in for a single finger so the menu works
                // in the editor or on desktop.
                if ((Input.GetMouseButton(0) && (ou.totalTouches == 0)) || (Input.GetMouseButtonUp(0) && (ou.totalTouches == 0)))
                {
                    ou.fakeTap = true;
                    ou.totalTouches = 1;
                    ou.theFingerId = 0;
                    ou.tapPosition = Input.mousePosition;
                    // A mouse release frame is treated like no finger down, so CheckRelease resets
                    // touchState on the same frame.
                    if (Input.GetMouseButtonUp(0))
                        ou.touchReleaseCheck = 0;
                    else
                        ou.touchReleaseCheck = 1;
                }
                ob = 0;
                if (ou.totalTouches > 0)
                {
                    if (!ou.fakeTap)
                    {
                        ou.touch = Input.GetTouch(0);
                        ou.touchReleaseCheck = 1;
                        ou.tapPosition = ou.touch.position;
                    }
                    // touchState 0 means no press is in progress; setting -1 makes one press act
                    // only once until release.
                    if (ou.touchState == 0)
                    {
                        ou.touchState = -1;
                        ou.contactPosition = ou.tapPosition;
                        ou.tempRay = ou.cameraLens.ScreenPointToRay(ou.tapPosition);
                        // avoidDoubleTap blocks new actions while a wipe or map animation runs;
                        // the states after the wait clear it again.
                        if (Physics.Raycast(ou.tempRay, out ou.tempHit, 100, ou.exitMask) && !ou.avoidDoubleTap)
                        {
                            ou.touchState = -1;
                            ou.tempTransform = ou.tempHit.transform;
                            ou.tempAnimation = (Animation)ou.tempTransform.GetComponent(typeof(Animation));
                            ou.tempAnimation.Stop();
                            ou.tempAnimation.Play();
                            ou.avoidDoubleTap = true;
                            ou.sounds[3].Play();
                            return Yield(2, new WaitForSeconds(0.06f));
                        }
                        // The battle button counts as shown only while its y is exactly 0;
                        // SelectMapSlot raises it to 8 and an unlocked slot puts it back to 0.
                        if (Physics.Raycast(ou.tempRay, out ou.tempHit, 100, ou.upgradeMask) && !ou.avoidDoubleTap && ou.battleButton.position.y == 0)
                        {
                            // Pressing the sword only lights it; the battle starts on release, in
                            // CheckRelease, if the finger is still over the button.
                            ou.litSword.enabled = true;
                        }
                        else if (Physics.Raycast(ou.tempRay, out ou.tempHit, 100, ou.itemMask) && !ou.avoidDoubleTap)
                        {
                            return SelectMapSlot();
                        }
                    }
                }
                return CheckRelease();
            }

            private bool SelectMapSlot()
            {
                ou.touchState = -1;
                oe = 8;
                of = ou.battleButton.position;
                of.y = oe;
                ou.battleButton.position = of;
                ou.sounds[3].Play();
                ou.tempTransform = ou.tempHit.transform;
                // Finds which map icon was hit; if none matches, whichSlotSelected keeps its
                // previous value.
                for (ob = 0; ob < UnityScript.Lang.Extensions.get_length(ou.mapIcons); ob++)
                {
                    if (ou.tempTransform == ou.mapIcons[ob])
                        ou.whichSlotSelected = ob;
                }
                // A slot leads to another map when transition is not -1; with no prereq (-1) the
                // map change starts at once.
                if (ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].transition != -1 && ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].prereq == -1)
                {
                    ou.clearDescriptionBox();
                    og = 5;
                    oh = ou.select.position;
                    oh.y = og;
                    ou.select.position = oh;
                    ou.avoidDoubleTap = true;
                    if (ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].transitionDirection == 2)
                        ou.mapAnim.Play("exitLeft");
                    else
                        ou.mapAnim.Play("exitRight");
                    return Yield(4, new WaitForSeconds(0.4f));
                }
                // Same map change, but gated on the prereq slot of this map being complete; prereq
                // is used as an index into whichLevel, so it must be a valid slot here.
                if (ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].transition != -1 && ou.DB.levelDB[ou.currentMap].whichLevel[ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].prereq].complete)
                {
                    ou.clearDescriptionBox();
                    oi = 5;
                    oj = ou.select.position;
                    oj.y = oi;
                    ou.select.position = oj;
                    ou.avoidDoubleTap = true;
                    if (ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].transitionDirection == 2)
                        ou.mapAnim.Play("exitLeft");
                    else
                        ou.mapAnim.Play("exitRight");
                    return Yield(6, new WaitForSeconds(0.4f));
                }
                ou.select.position = ou.tempTransform.position;
                ou.selectAnim.Stop();
                ou.selectAnim.Play();
                ou.clearDescriptionBox();
                // Locked slots still move the selector but show "???" and keep the battle button
                // hidden.
                if (ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].prereq == -1 || ou.DB.levelDB[ou.currentMap].whichLevel[ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].prereq].complete)
                {
                    ou.levelNameText.Printout(ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].levelName);
                    if (ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].arena)
                    {
                        ou.levelDescText.Printout(ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].description + ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].highScore);
                        // The arena explanation shows only once: the flag goes to 0 and activeMenu
                        // 9 shows tutorial 14.
                        if (ou.DB.arenaExplanation == 1)
                        {
                            ou.DB.arenaExplanation = 0;
                            ou.whichTutorial = 14;
                            ok = 0.7f;
                            ol = ou.tutorialText.localPosition;
                            ol.y = ok;
                            ou.tutorialText.localPosition = ol;
                            ou.tutorialTextBG.enabled = true;
                            ou.tutorialTextText.text = ou.tutorialStrings[14];
                            ou.activeMenu = 9;
                        }
                    }
                    else
                        ou.levelDescText.Printout(ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].description);
                    om = 0;
                    oo = ou.battleButton.position;
                    oo.y = om;
                    ou.battleButton.position = oo;
                }
                else
                {
                    ou.levelNameText.Printout("???");
                    ou.levelDescText.Printout("You have not reached this location yet.");
                }
                return CheckRelease();
            }

            /// <summary>
            /// Shared by both transition paths; nextState is the state that clears avoidDoubleTap
            /// after 0.3 s.
            /// </summary>
            private bool EnterNewMap(int nextState)
            {
                // transitionDirection 2 exits left and enters from the right; any other value does
                // the reverse, so the map seems to keep moving one way.
                if (ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].transitionDirection == 2)
                    ou.mapAnim.Play("enterRight");
                else
                    ou.mapAnim.Play("enterLeft");
                ou.currentMap = ou.DB.levelDB[ou.currentMap].whichLevel[ou.whichSlotSelected].transition;
                ou.UpdateInventory();
                return Yield(nextState, new WaitForSeconds(0.3f));
            }

            private bool CheckRelease()
            {
                if (ou.touchReleaseCheck == 0)
                {
                    ou.touchState = 0;
                    if (ou.litSword.enabled == true)
                    {
                        ou.litSword.enabled = false;
                        ou.tempRay = ou.cameraLens.ScreenPointToRay(ou.tapPosition);
                        // Re-cast at release so that dragging off the button before lifting
                        // cancels the battle.
                        if (Physics.Raycast(ou.tempRay, out ou.tempHit, 100, ou.upgradeMask) && !ou.avoidDoubleTap && ou.battleButton.position.y == 0)
                        {
                            ou.battleStartEffect.position = ou.select.position - new Vector3(0, 0, 2);
                            ou.battleStartAnim.Play();
                            op = 5;
                            oq = ou.select.position;
                            oq.y = op;
                            ou.select.position = oq;
                            ou.audioFade = true;
                            ou.sounds[6].Play();
                            ou.avoidDoubleTap = true;
                            return Yield(8, new WaitForSeconds(1.2f));
                        }
                    }
                }
                return CheckEscape();
            }

            /// <summary>
            /// Escape works from any state that reaches here, even mid-touch, and leads to state 10
            /// which returns to the main menu.
            /// </summary>
            private bool CheckEscape()
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    ou.avoidDoubleTap = true;
                    ou.sounds[3].Play();
                    ou.wiperAnim.Play("enter");
                    return Yield(10, new WaitForSeconds(0.22f));
                }
                return Finish();
            }

            /// <summary>
            /// Leaves the enumerator in its default state, so the next MoveNext polls input again.
            /// </summary>
            private bool Finish()
            {
                YieldDefault(1);
                return false;
            }
        }
    }
    public virtual IEnumerator keepInput() { return new ce(this).GetEnumerator(); }
    /// <summary>
    /// Coroutine driving the party screen: heroes move between the party and the reserves.
    /// </summary>
    [Serializable()]
    internal sealed class ce : GenericGenerator<WaitForSeconds>
    {
        internal MenuBrain self_;
        public ce(MenuBrain self_)
        {
            this.self_ = self_;
        }
        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new MenuBrain.ce.cf(self_);
        }
        [Serializable()]
        internal sealed class cf : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal int index;
            internal int exitCameraX;
            internal Vector3 exitCameraPosition;
            internal int escapeCameraX;
            internal Vector3 escapeCameraPosition;
            internal MenuBrain self_;
            public cf(MenuBrain self_)
            {
                this.self_ = self_;
            }
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        self_.wiperAnim.Play("enter");
                        return Yield(3, new WaitForSeconds(0.22f));
                    case 3:
                        self_.avoidDoubleTap = false;
                        self_.activeMenu = 0;
                        exitCameraX = -20;
                        exitCameraPosition = self_.cameraTransform.position;
                        exitCameraPosition.x = exitCameraX;
                        self_.cameraTransform.position = exitCameraPosition;
                        self_.wiperAnim.Play("exit");
                        return CheckRelease();
                    case 4:
                        // Reached 0.22 s after Escape, once the wipe hides the screen; returns to
                        // the main menu the same way as the exit button.
                        self_.avoidDoubleTap = false;
                        self_.activeMenu = 0;
                        escapeCameraX = -20;
                        escapeCameraPosition = self_.cameraTransform.position;
                        escapeCameraPosition.x = escapeCameraX;
                        self_.cameraTransform.position = escapeCameraPosition;
                        self_.wiperAnim.Play("exit");
                        return Finish();
                    default:
                        return HandleTap();
                }
            }

            private bool HandleTap()
            {
                self_.touchReleaseCheck = 0;
                self_.totalTouches = Mathf.Clamp(Input.touchCount, 0, 5);
                self_.fakeTap = false;
                if ((Input.GetMouseButton(0) && (self_.totalTouches == 0)) || (Input.GetMouseButtonUp(0) && (self_.totalTouches == 0)))
                {
                    self_.fakeTap = true;
                    self_.totalTouches = 1;
                    self_.theFingerId = 0;
                    self_.tapPosition = Input.mousePosition;
                    if (Input.GetMouseButtonUp(0))
                        self_.touchReleaseCheck = 0;
                    else
                        self_.touchReleaseCheck = 1;
                }
                index = 0;
                if (self_.totalTouches > 0)
                {
                    if (!self_.fakeTap)
                    {
                        self_.touch = Input.GetTouch(0);
                        self_.touchReleaseCheck = 1;
                        self_.tapPosition = self_.touch.position;
                    }
                    if (self_.touchState == 0)
                    {
                        self_.touchState = -1;
                        self_.tempRay = self_.cameraLens.ScreenPointToRay(self_.tapPosition);
                        if (Physics.Raycast(self_.tempRay, out self_.tempHit, 100, self_.exitMask) && !self_.avoidDoubleTap)
                        {
                            self_.tempTransform = self_.tempHit.transform;
                            self_.tempAnimation = (Animation)self_.tempTransform.GetComponent(typeof(Animation));
                            self_.tempAnimation.Stop();
                            self_.tempAnimation.Play();
                            self_.avoidDoubleTap = true;
                            self_.sounds[3].Play();
                            return Yield(2, new WaitForSeconds(0.06f));
                        }
                        if (Physics.Raycast(self_.tempRay, out self_.tempHit, 100, self_.partyMask) && !self_.avoidDoubleTap)
                        {
                            self_.sounds[3].Play();
                            self_.tempTransform = self_.tempHit.transform;
                            // Slot 1 can be removed only when slot 2 is filled, so the party
                            // always keeps at least one hero in slot 0.
                            if (self_.tempTransform.name == "PartyButton1" && self_.DB.party[1] != -1 || self_.tempTransform.name != "PartyButton1")
                            {
                                // The removed hero goes to the first empty reserve slot (-1); if
                                // reserves are full nothing changes.
                                for (index = 0; index < UnityScript.Lang.Extensions.get_length(self_.DB.reserves); index++)
                                {
                                    if (self_.DB.reserves[index] == -1)
                                    {
                                        if (self_.tempTransform.name == "PartyButton1")
                                        {
                                            // Removing a member shifts the later members up one
                                            // place and empties slot 3, keeping party filled from
                                            // the front with no gaps.
                                            self_.DB.reserves[index] = self_.DB.party[0];
                                            self_.DB.party[0] = self_.DB.party[1];
                                            self_.DB.party[1] = self_.DB.party[2];
                                            self_.DB.party[2] = self_.DB.party[3];
                                            self_.DB.party[3] = -1;
                                        }
                                        else
                                        {
                                            if (self_.tempTransform.name == "PartyButton2")
                                            {
                                                self_.DB.reserves[index] = self_.DB.party[1];
                                                self_.DB.party[1] = self_.DB.party[2];
                                                self_.DB.party[2] = self_.DB.party[3];
                                                self_.DB.party[3] = -1;
                                            }
                                            else
                                            {
                                                if (self_.tempTransform.name == "PartyButton3")
                                                {
                                                    self_.DB.reserves[index] = self_.DB.party[2];
                                                    self_.DB.party[2] = self_.DB.party[3];
                                                    self_.DB.party[3] = -1;
                                                }
                                                else
                                                {
                                                    if (self_.tempTransform.name == "PartyButton4")
                                                    {
                                                        self_.DB.reserves[index] = self_.DB.party[3];
                                                        self_.DB.party[3] = -1;
                                                    }
                                                }
                                            }
                                        }
                                        self_.UpdateInventory();
                                        self_.UpdatePartyPortraits();
                                        // Setting the index to the length ends the loop after the
                                        // first empty reserve is used.
                                        index = UnityScript.Lang.Extensions.get_length(self_.DB.reserves);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (Physics.Raycast(self_.tempRay, out self_.tempHit, 100, self_.itemMask) && !self_.avoidDoubleTap)
                            {
                                self_.sounds[3].Play();
                                self_.tempTransform = self_.tempHit.transform;
                                self_.tempRenderer = self_.tempTransform.gameObject.renderer;
                                for (index = 0; index < UnityScript.Lang.Extensions.get_length(self_.DB.reserves); index++)
                                {
                                    // Matches the hit renderer against keepIcons; keepIcons must
                                    // have at least as many entries as reserves.
                                    if (self_.tempRenderer == self_.keepIcons[index])
                                        self_.whichSlotSelected = index;
                                }
                                // Starts at 1 because slot 0 is never filled from reserves here;
                                // the hero goes into the first empty slot 1 to 3.
                                for (index = 1; index < 4; index++)
                                {
                                    if (self_.DB.party[index] == -1)
                                    {
                                        self_.DB.party[index] = self_.DB.reserves[self_.whichSlotSelected];
                                        self_.DB.reserves[self_.whichSlotSelected] = -1;
                                        // Shifts the later reserves down one place to close the
                                        // gap, then clears the last entry. Example: reserves
                                        // [4,7,9,-1] picking 7 gives [4,9,-1,-1].
                                        for (; self_.whichSlotSelected + 1 < UnityScript.Lang.Extensions.get_length(self_.DB.reserves); self_.whichSlotSelected++)
                                        {
                                            self_.DB.reserves[self_.whichSlotSelected] = self_.DB.reserves[self_.whichSlotSelected + 1];
                                        }
                                        self_.DB.reserves[UnityScript.Lang.Extensions.get_length(self_.DB.reserves) - 1] = -1;
                                        // Setting 5 ends the loop so the hero fills only one party
                                        // slot.
                                        index = 5;
                                        self_.UpdateInventory();
                                        self_.UpdatePartyPortraits();
                                    }
                                }
                            }
                        }
                    }
                }
                return CheckRelease();
            }

            private bool CheckRelease()
            {
                // Only a release frame frees touchState, so holding a finger never repeats an
                // action.
                if (self_.touchReleaseCheck == 0)
                    self_.touchState = 0;
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    self_.avoidDoubleTap = true;
                    self_.sounds[3].Play();
                    self_.wiperAnim.Play("enter");
                    return Yield(4, new WaitForSeconds(0.22f));
                }
                return Finish();
            }

            private bool Finish()
            {
                YieldDefault(1);
                return false;
            }
        }
    }
    public virtual IEnumerator loadInput() { return new cg(this).GetEnumerator(); }
    [Serializable()]
    internal sealed partial class cg : GenericGenerator<WaitForSeconds>
    {
        internal MenuBrain pc;
        public cg(MenuBrain self_)
        {
            pc = self_;
        }
        public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new MenuBrain.cg.ch(pc);
        }
        [Serializable()]
        internal sealed partial class ch : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal Transform pd;
            internal Renderer pe;
            internal int pf;
            internal string pg;
            internal int ph;
            internal Vector3 pi;
            internal int pj;
            internal Vector3 pk;
            internal int pl;
            internal Vector3 pm;
            internal int pn;
            internal Vector3 po;
            internal int pp;
            internal Vector3 pq;
            internal int pr;
            internal Vector3 ps;
            internal float pt;
            internal Color pu;
            internal int pv;
            internal Color pw;
            internal float px;
            internal Color py;
            internal int pz;
            internal Color qa;
            internal MenuBrain qb;
            public ch(MenuBrain self_)
            {
                qb = self_;
            }
        }
    }
}
