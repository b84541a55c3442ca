/*
 * Two coroutines read one frame of menu input: skillsInput for the skills screen and tavernInput
 * for the hire screen. They share touch bookkeeping fields of the partial class. With no real
 * touch, a held or released left mouse button counts as a single fake touch. A new press sets
 * touchState away from 0 and fires one raycast, and the hit layer mask picks the branch.
 * touchState goes back to 0 only on a frame whose touchReleaseCheck stays 0, so holding a finger
 * down triggers one action. Both screens leave by playing the wiper, waiting, setting activeMenu
 * to 0 and moving the camera x to -20.
 */
using UnityEngine;
using System.Collections;

public partial class MenuBrain : MonoBehaviour
{
	IEnumerator skillsInput()
	{
		// Reset on every call, so touchState resets at the end of this call unless a held touch or
		// held mouse button sets it back to 1 below.
		touchReleaseCheck = 0;
		totalTouches = Mathf.Clamp(Input.touchCount,0,5);
		//write dummy touch events with the mouse
		fakeTap = false;
		// && binds tighter than ||, so this is "held with no touch" or "released with no touch".
		// On the release frame touchReleaseCheck stays 0, so the tap is still handled and
		// touchState is then reset.
		if (Input.GetMouseButton(0) && totalTouches==0 || Input.GetMouseButtonUp(0) && totalTouches==0)
		{
			fakeTap = true;
			totalTouches=1;
			theFingerId = 0;
			tapPosition = Input.mousePosition;

			if (Input.GetMouseButtonUp(0))
				touchReleaseCheck = 0;
			else
				touchReleaseCheck = 1;
		}

		int c = 0;

		if (totalTouches > 0)
		{
			//actual code for touches...
			if (!fakeTap) {
				// Only the first finger is used. A real touch always marks the press as still
				// held, so touchState stays blocked until a frame with no fingers.
				touch = Input.GetTouch(0);
				touchReleaseCheck = 1;
				tapPosition = touch.position;
			}

			//if screen is touched, and touchState isn't already doing something
			if (touchState == 0)
			{
				touchState = -1; //currently doing something
				contactPosition = tapPosition;
				tempRay = cameraLens.ScreenPointToRay(tapPosition);

				//==========================================================//
				//==========================================================//
				//== DOES THE RAY HIT THE EXIT BUTTON THAT GOES TO THE MAP ==//
				//==========================================================//
				//==========================================================//
				if (Physics.Raycast(tempRay, out tempHit, 100, exitMask) && !avoidDoubleTap)
				{
					// The 0.06 s wait lets the button animation start before the wiper covers the
					// screen. The camera moves 0.22 s later, while the wiper is on screen.
					// avoidDoubleTap blocks every raycast branch during these waits.
					touchState = -1;
					tempTransform = tempHit.transform;
					tempAnimation = tempTransform.GetComponent(typeof(Animation)) as Animation;
					tempAnimation.Stop();
					tempAnimation.Play();
					avoidDoubleTap = true;
					sounds[3].Play();
					yield return new WaitForSeconds(0.06f);
					wiperAnim.Play("enter");
					yield return new WaitForSeconds(0.22f);
					avoidDoubleTap = false;
					activeMenu = 0;
					Vector3 cameraPosition = cameraTransform.position;
					cameraPosition.x = -20;
					cameraTransform.position = cameraPosition;
					wiperAnim.Play("exit");
				}
				else if (Physics.Raycast(tempRay, out tempHit, 100, partyMask) //check to see if the ray hits one of the party buttons
					&& upgradeWindow.position.y != 0 && !avoidDoubleTap)
				{
					// Any nonzero value blocks new presses until release, the same as -1.
					// tempValue stays -1 unless a filled portrait slot matched.
					touchState = 10;
					tempValue = -1;

					tempTransform = tempHit.transform;

					// Slot 0 is accepted without the -1 check that slots 1 to 3 use for empty
					// seats.
					if (tempTransform == portraitButtons2[0]) {
						selectedPlayer = DB.party[0];
						tempValue = 0;
					}
					else if (tempTransform == portraitButtons2[1] && DB.party[1]!=-1) {
						selectedPlayer = DB.party[1];
						tempValue = 0;
					}
					else if (tempTransform == portraitButtons2[2] && DB.party[2]!=-1) {
						selectedPlayer = DB.party[2];
						tempValue = 0;
					}
					else if (tempTransform == portraitButtons2[3] && DB.party[3]!=-1) {
						selectedPlayer = DB.party[3];
						tempValue = 0;
					}

					if (tempValue==0)
					{
						partySelect.position = tempTransform.position;
						partySelectAnim.Stop();
						partySelectAnim.Play();
						sounds[3].Play();

						// Moving the selection marker to y 5 hides it, because the previous slot
						// no longer applies to the new character.
						int hiddenY = 5;
						Vector3 position = select.position;
						position.y = hiddenY;
						select.position = position;
						clearDescriptionBox();

						UpdateInventory();
						// Every sheet model is hidden at y 5, then only the selected one is
						// dropped to y -0.66. This indexes by the partyDB index held in
						// selectedPlayer, not by portrait slot.
						for (c=0; c<characterSheetModels.Length; c++)
						{
							hiddenY = 5;
							position = characterSheetModels[c].position;
							position.y = hiddenY;
							characterSheetModels[c].position = position;
						}

						float modelY = -0.66f;
						position = characterSheetModels[selectedPlayer].position;
						position.y = modelY;
						characterSheetModels[selectedPlayer].position = position;
						// characterClass starts at 1, so class 2 reads powerDB[1].
						classText.Printout(DB.partyDB[selectedPlayer].playerName + " - Level " + DB.partyDB[selectedPlayer].level.ToString() + " " + DB.powerDB[DB.partyDB[selectedPlayer].characterClass-1].whichClass);

						updateWeapons();
					}
				}
				//======================================================//
				//======================================================//
				//== DOES THE RAY HIT THE WEAPON/SKILL BUTTONS? ========//
				//======================================================//
				//======================================================//
				else if(Physics.Raycast(tempRay, out tempHit, 100, itemMask) && !avoidDoubleTap)
				{
					sounds[3].Play();
					tempTransform = tempHit.transform;
					tempRenderer = tempTransform.gameObject.renderer;
					select.position = tempTransform.position;
					selectAnim.Stop();
					selectAnim.Play();
					// Finds the slot index of the tapped icon among 12. If no icon matches,
					// whichSlotSelected keeps its previous value.
					for (c=0; c<12; c++)
						if (tempRenderer==skillIcons[c])
							whichSlotSelected = c;
					clearDescriptionBox();

					// An enabled icon renderer marks an unlocked power. A disabled one gets only
					// the locked text.
					if(tempRenderer.enabled)
					{
						skillNameText.Printout(DB.powerDB[DB.partyDB[selectedPlayer].characterClass-1].whichPower[whichSlotSelected].powerName);
						// A cooldown above 0 shows the seconds, so 8 gives "(8 sec cooldown)".
						// Zero or less is labelled Passive.
						if (DB.powerDB[DB.partyDB[selectedPlayer].characterClass-1].whichPower[whichSlotSelected].cooldown>0)
						skillDescText.Printout(DB.powerDB[DB.partyDB[selectedPlayer].characterClass-1].whichPower[whichSlotSelected].description + "  (" + DB.powerDB[DB.partyDB[selectedPlayer].characterClass-1].whichPower[whichSlotSelected].cooldown + " sec cooldown)");
						else
						skillDescText.Printout(DB.powerDB[DB.partyDB[selectedPlayer].characterClass-1].whichPower[whichSlotSelected].description + "  (Passive)");

						//now set the dbs
						if (tempRenderer==skillIcons[1])
						DB.partyDB[selectedPlayer].abilities[1] = 2;
						else if (tempRenderer==skillIcons[2])
						DB.partyDB[selectedPlayer].abilities[1] = 3;
						else if (tempRenderer==skillIcons[3])
						DB.partyDB[selectedPlayer].passives[0] = 1;
						else if (tempRenderer==skillIcons[4])
						DB.partyDB[selectedPlayer].passives[0] = -1;

						else if (tempRenderer==skillIcons[5])
						DB.partyDB[selectedPlayer].abilities[2] = 4;
						else if (tempRenderer==skillIcons[6])
						DB.partyDB[selectedPlayer].abilities[2] = 5;
						else if (tempRenderer==skillIcons[7])
						DB.partyDB[selectedPlayer].passives[1] = 1;
						else if (tempRenderer==skillIcons[8])
						DB.partyDB[selectedPlayer].passives[1] = -1;

						else if (tempRenderer==skillIcons[10])
						DB.partyDB[selectedPlayer].passives[3] = 1;
						else if (tempRenderer==skillIcons[11])
						DB.partyDB[selectedPlayer].passives[3] = -1;

						// Within each pair of icons (1/2, 3/4, 5/6, 7/8, 10/11), both write the
						// same array slot, so picking one overwrites the other. Icons 0 and 9
						// write nothing. The refresh runs after the write so it shows the new
						// choice.
						UpdateInventory();
					}
					else
					{
						// Locked powers still move the marker and set whichSlotSelected, but
						// change no data.
						skillNameText.Printout("???");
						skillDescText.Printout("You must be higher level to unlock this power.");
					}

				}


			} //end touchstate == 0

		} //if 1 or more touch




		// Only a frame with no held touch or mouse button re-arms input.
		if (touchReleaseCheck==0)
			touchState=0;


		// Escape skips the button animation and the 0.06 s wait, and is not gated by
		// avoidDoubleTap.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			avoidDoubleTap = true;
			sounds[3].Play();
			wiperAnim.Play("enter");
			yield return new WaitForSeconds(0.22f);
			avoidDoubleTap = false;
			activeMenu = 0;
			Vector3 escapeCameraPosition = cameraTransform.position;
			escapeCameraPosition.x = -20;
			cameraTransform.position = escapeCameraPosition;
			wiperAnim.Play("exit");
		}


	} //end skillsinput

	/// <summary>
	/// Same input scheme as skillsInput, for the hire screen.
	/// </summary>
	IEnumerator tavernInput()
	{
		// Uses the same touch gating as skillsInput. The confirm dialog counts as open when
		// hireScreen y is 0 and closed when it is 7.
		touchReleaseCheck = 0;
		totalTouches = Mathf.Clamp(Input.touchCount,0,5);
		//write dummy touch events with the mouse
		fakeTap = false;
		if (Input.GetMouseButton(0) && totalTouches==0 || Input.GetMouseButtonUp(0) && totalTouches==0)
		{
			fakeTap = true;
			totalTouches=1;
			theFingerId = 0;
			tapPosition = Input.mousePosition;

			if (Input.GetMouseButtonUp(0))
				touchReleaseCheck = 0;
			else
				touchReleaseCheck = 1;
		}

		int c = 0;
		// Tells whether the hired character got a party seat, so the reserves search runs only as
		// a fallback.
		bool placed = false;

		if (totalTouches > 0)
		{
			if (!fakeTap) {
				touch = Input.GetTouch(0);
				touchReleaseCheck = 1;
				tapPosition = touch.position;
			}

			//if screen is touched, and touchState isn't already doing something
			if (touchState == 0)
			{
				touchState = -1; //currently doing something
				contactPosition = tapPosition;
				tempRay = cameraLens.ScreenPointToRay(tapPosition);

				//== DOES THE RAY HIT THE EXIT BUTTON THAT GOES TO THE MAP ==//
				if (Physics.Raycast(tempRay, out tempHit, 100, exitMask) && !avoidDoubleTap && hireScreen.position.y != 0)
				{
					touchState = -1;
					tempTransform = tempHit.transform;
					tempAnimation = tempTransform.GetComponent(typeof(Animation)) as Animation;
					tempAnimation.Stop();
					tempAnimation.Play();
					avoidDoubleTap = true;
					sounds[3].Play();
					yield return new WaitForSeconds(0.06f);
					wiperAnim.Play("enter");
					yield return new WaitForSeconds(0.22f);
					avoidDoubleTap = false;
					activeMenu = 0;
					Vector3 cameraPosition = cameraTransform.position;
					cameraPosition.x = -20;
					cameraTransform.position = cameraPosition;
					wiperAnim.Play("exit");
				}
				//== ARROWS AND HIRE BUTTON ==//
				else if (Physics.Raycast(tempRay, out tempHit, 100, partyMask) && !avoidDoubleTap && hireScreen.position.y != 0)
				{
					tempTransform = tempHit.transform;
					// The animation sits on the parent, so each child button plays its own clip on
					// a shared component.
					tempAnimation = tempTransform.parent.GetComponent(typeof(Animation)) as Animation;

					// Steps backward and wraps to the last index, skipping recruited or
					// unavailable characters. With 8 characters and selectedPlayer 0, it tries 7,
					// then 6, and so on. When selectedPlayer is -1 it does not cycle.
					if (tempTransform.name == "leftArrow")
					{
						tempAnimation.Stop();
						tempAnimation.Play("idle");
						sounds[3].Play();
						if (selectedPlayer != -1)
						{
							tempValue = -1;
							while (tempValue == -1)
							{
								selectedPlayer = selectedPlayer - 1;
								if (selectedPlayer == -1)
									selectedPlayer = DB.partyDB.Length - 1;
								if (!DB.partyDB[selectedPlayer].recruited && DB.partyDB[selectedPlayer].available)
									tempValue = 0;
							}
						}
						UpdateInventory();
					}
					else if (tempTransform.name == "rightArrow")
					{
						tempAnimation.Stop();
						tempAnimation.Play("right");
						sounds[3].Play();
						if (selectedPlayer != -1)
						{
							tempValue = -1;
							while (tempValue == -1)
							{
								// Same search forward, wrapping from Length back to 0.
								selectedPlayer = selectedPlayer + 1;
								if (selectedPlayer == DB.partyDB.Length)
									selectedPlayer = 0;
								if (!DB.partyDB[selectedPlayer].recruited && DB.partyDB[selectedPlayer].available)
									tempValue = 0;
							}
						}
						UpdateInventory();
					}
					else if (tempTransform.name == "hireButton")
					{
						tempAnimation.Stop();
						tempAnimation.Play("hire");
						// The cost is level times 10, so a level 3 character needs at least 30
						// gold. Otherwise sounds[5] plays and no dialog opens.
						if (selectedPlayer != -1 && DB.gold >= DB.partyDB[selectedPlayer].level * 10)
						{
							sounds[3].Play();
							avoidDoubleTap = true;
							yield return new WaitForSeconds(0.2f);
							avoidDoubleTap = false;
							Vector3 hireScreenPosition = hireScreen.position;
							hireScreenPosition.y = 0;
							hireScreen.position = hireScreenPosition;
							hireScreenAnim.Play("enter");
							// The dialog shows the current gold and the cost on two lines.
							hireScreenText.text = DB.gold + "\n" + (DB.partyDB[selectedPlayer].level * 10);
						}
						else
							sounds[5].Play();
					}
				}
				//== CONFIRM HIRE ==//
				else if (Physics.Raycast(tempRay, out tempHit, 100, okayMask) && !avoidDoubleTap)
				{
					// Not gated by hireScreen position, so it relies on the okay button only being
					// under the ray while the dialog is at y 0.
					avoidDoubleTap = true;
					sounds[4].Play();
					hireScreenAnim.Play("okay");
					yield return new WaitForSeconds(0.2f);
					avoidDoubleTap = false;
					Vector3 hireScreenPosition = hireScreen.position;
					hireScreenPosition.y = 7;
					hireScreen.position = hireScreenPosition;

					// Gold is deducted here. displayGold then counts down toward the new value
					// over later frames.
					DB.gold = DB.gold - DB.partyDB[selectedPlayer].level * 10;
					DB.partyDB[selectedPlayer].recruited = true;

					placed = false;
					// Fills the first empty seat among 1 to 3. Seat 0 is never assigned here.
					// Setting c to 4 ends the loop after one placement.
					for (c=1; c<4; c++)
						if (DB.party[c] == -1)
						{
							DB.party[c] = selectedPlayer;
							c = 4;
							placed = true;
						}

					if (!placed)
					{
						// Fallback to the first empty reserve entry. Setting c to Length stops the
						// loop after one placement.
						for (c=0; c<DB.reserves.Length; c++)
							if (DB.reserves[c] == -1)
							{
								DB.reserves[c] = selectedPlayer;
								c = DB.reserves.Length;
							}
					}

					// Rebuilds the selection after the recruited flag changed, then refreshes the
					// display.
					InitialPartySelection();
					UpdateInventory();
				}
				//== CANCEL HIRE ==//
				else if (Physics.Raycast(tempRay, out tempHit, 100, cancelMask) && !avoidDoubleTap)
				{
					// Closes the dialog after the cancel clip, leaving gold and recruitment
					// untouched.
					avoidDoubleTap = true;
					sounds[3].Play();
					hireScreenAnim.Play("cancel");
					yield return new WaitForSeconds(0.2f);
					avoidDoubleTap = false;
					Vector3 hireScreenPosition = hireScreen.position;
					hireScreenPosition.y = 7;
					hireScreen.position = hireScreenPosition;
				}

			} //end touchstate == 0

		} //if 1 or more touch

		if (touchReleaseCheck==0)
			touchState=0;

		//count the displayed gold towards the real amount
		if (DB.gold > displayGold)
		{
			// Moves 100 per second toward DB.gold and clamps so it never overshoots. From 50 down
			// to 20, it takes 0.3 s. This runs every call, with or without input.
			displayGold = displayGold + Time.deltaTime * 100;
			if (displayGold > DB.gold)
				displayGold = DB.gold;
		}
		else if (DB.gold < displayGold)
		{
			displayGold = displayGold - Time.deltaTime * 100;
			if (displayGold < DB.gold)
				displayGold = DB.gold;
		}
		// Rounds the float counter to a whole number for display.
		goldText3.text = Mathf.RoundToInt(displayGold).ToString();

		// Leaves exactly like the exit button, minus the button animation and the first wait.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			avoidDoubleTap = true;
			sounds[3].Play();
			wiperAnim.Play("enter");
			yield return new WaitForSeconds(0.22f);
			avoidDoubleTap = false;
			activeMenu = 0;
			Vector3 escapeCameraPosition = cameraTransform.position;
			escapeCameraPosition.x = -20;
			cameraTransform.position = escapeCameraPosition;
			wiperAnim.Play("exit");
		}
	}
}
