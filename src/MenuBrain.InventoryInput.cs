/*
 * Runs once per frame as a coroutine to handle touch or mouse input on the inventory screen. A tap
 * shows an item's details, picks a party member or presses the upgrade, okay, cancel or exit
 * buttons. A drag moves items between the 20 inventory slots (0 to 19) and the selected
 * character's gear slots: 20 is weapon, 21 armor, 22 and 23 trinkets. touchState, pickedUpSlot,
 * whichSlotSelected and itemResetTimer are fields that carry the gesture from the press frame
 * through the drag frames to the release frame. Item moves write straight into DB.inventory and
 * DB.partyDB[selectedPlayer].gear, then UpdateInventory redraws the slots.
 */
using System.Collections;
using UnityEngine;

public partial class MenuBrain : MonoBehaviour {

	/// <summary>
	/// This is a coroutine, so a yield inside it pauses this frame's pass; avoidDoubleTap is set
	/// before each wait so taps during the pause are ignored until it clears.
	/// </summary>
	public IEnumerator inventoryInput () {
	///////////// ITEMS
		
		//Check 0 - screen touch is released, or no buttons are currently being held down
		touchReleaseCheck = 0;
			
		//get total number of touches
		totalTouches = Mathf.Clamp(Input.touchCount, 0, 5);
			
		// fakeTap marks a frame where the mouse stands in for a touch, so the real-touch read
		// below is skipped.
		fakeTap = false;
		
		// When there are no real touches, a held or just-released left mouse button counts as one
		// touch. touchReleaseCheck is 1 while the button is held and 0 on the release frame, which
		// is what lets the release handling further down run.
		if ((Input.GetMouseButton(0) && totalTouches == 0) || (Input.GetMouseButtonUp(0) && totalTouches == 0)) {
			fakeTap = true;
			totalTouches = 1;
			theFingerId = 0;
			tapPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			if (Input.GetMouseButtonUp(0)) {
				touchReleaseCheck = 0;
			} else {
				touchReleaseCheck = 1;
			}
		}
		
		int i;
		
		// The press and drag logic runs only while a touch or emulated mouse press exists. Release
		// handling below runs regardless.
		if (totalTouches > 0) {
		
			//updates tap position
			if (fakeTap == false) {
				// Only the first touch is used. Any real finger down sets touchReleaseCheck to 1,
				// so a real touch is seen as released only on a frame with no touches at all.
				touch = Input.GetTouch(0);
				touchReleaseCheck = 1;
				tapPosition = touch.position;
			}
		
				//state 0 - idle
			//state -1 - just tapped screen, tap is held down: tap position is contact position
				//state 1 - dragging from touchState -1: touchPosition is finger position, contactPosition is original contact position, check whether tap is over threshhold, if so, then state 2
			//state 10 - just tapped over a player portrait
				//state 2 - dragging from touchState +1: during mouse-up, check if tap touchPosition is on a valid inventory slot, then 'swap'
			//state 5 - tapped upgrade button
			
				
////////////
			
			if (touchState == 0) {
				// A new press cuts short any icon still gliding back from the last drop. The held
				// icon is parked at y 5 and the picked-up slot is cleared at once.
				if (itemResetTimer > 0) {
					itemResetTimer = 0;
					pickedUpSlot = -1;
					SetPositionY(heldIcon, 5);
					UpdateInventory();
				}
				
				// The default of -1 makes later frames of this press do nothing until release
				// returns it to 0. The branches below override it when something is hit.
				touchState = -1;
				contactPosition = tapPosition;
				tempRay = cameraLens.ScreenPointToRay(tapPosition);
				// Raycasts are tried in order (items, portraits, upgrade, cancel, okay, exit) and
				// the first hit wins. Item, portrait, upgrade and exit taps are ignored while
				// upgradeWindow sits at y 0 or avoidDoubleTap is set.
				if (Physics.Raycast(tempRay, out tempHit, 100, itemMask)) {  //hit inventory item										
					if ((upgradeWindow.position.y != 0) && (avoidDoubleTap == false)) {
						touchState = 1;
						
						sounds[3].Play();
						
						tempTransform = tempHit.transform;
						tempRenderer = tempTransform.gameObject.renderer;
						select.position = tempTransform.position; 
						
						selectAnim.Stop();
						selectAnim.Play();

						// Finds the slot by matching the hit renderer against all 24 icons. If
						// nothing matches, whichSlotSelected keeps its previous value.
						for (i = 0; i < 24; i++) {
							if (tempRenderer == inventoryIcons[i]) {
								whichSlotSelected = i;
							}
						}
						
						// Slots 0 to 19 read the inventory, and slots 20 to 23 read gear[slot -
						// 20] of the selected character. -1 means the slot is empty.
						int itemIndex = -1;
						if (whichSlotSelected <= 19) {
							itemIndex = DB.inventory[whichSlotSelected];
						} else {
							itemIndex = DB.partyDB[selectedPlayer].gear[whichSlotSelected-20];
						}
											
						
						clearDescriptionBox();
						
						if (itemIndex != -1) {
							itemNameText.Printout(DB.itemDB[itemIndex].itemName);
							itemDescText.Printout(DB.itemDB[itemIndex].description);
							// Weapons show the power icon and armor the defense icon; both print
							// the item's power value.
							if (DB.itemDB[itemIndex].itemType == "weapon") {
								powerIcon.enabled = true;
								itemPowerText.Printout(": " + DB.itemDB[itemIndex].power);
							} else if (DB.itemDB[itemIndex].itemType == "armor") {
								defenseIcon.enabled = true;
								itemPowerText.Printout(": " + DB.itemDB[itemIndex].power);
							}
							
							// The upgrade price is the upgraded item's sellPrice times 1.5,
							// rounded; for example, sellPrice 30 gives 45. The upgrade button is
							// moved into view at y -2.55 only when gold covers that price.
							if (DB.itemDB[itemIndex].upgrade != -1) {
								priceIcon.enabled = true;
								anvilIcon.enabled = true;
								priceText.Printout(": " + Mathf.RoundToInt(DB.itemDB[DB.itemDB[itemIndex].upgrade].sellPrice*1.5f));
								if (DB.gold >= Mathf.RoundToInt(DB.itemDB[DB.itemDB[itemIndex].upgrade].sellPrice*1.5f)) {
									SetPositionY(upgradeButton, -2.55f);
								}
							}
							
							// Equip arrows are refreshed only for inventory slots, not gear slots.
							if (whichSlotSelected <= 19) {
								updateEquipArrows(itemIndex);
							}
						}
						
						// An empty slot still moves the selection marker, but it drops back to -1
						// so no drag can start from it.
						if (itemIndex == -1) {
							touchState = -1;
						}
					}
				} else if (Physics.Raycast(tempRay, out tempHit, 100, partyMask)) { //hit character portrait
					if ((upgradeWindow.position.y != 0) && (avoidDoubleTap == false)) {
						touchState = 10;
						tempValue = -1;
						tempTransform = tempHit.transform;
						// Portrait 0 needs no -1 check, while portraits 1 to 3 are accepted only
						// if that party position is filled. tempValue 0 marks a valid hit.
						if (tempTransform == portraitButtons[0]) {
							selectedPlayer = DB.party[0];
							tempValue = 0;
						} else if (tempTransform == portraitButtons[1] && DB.party[1] != -1) {
							selectedPlayer = DB.party[1];
							tempValue = 0;
						} else if (tempTransform == portraitButtons[2] && DB.party[2] != -1) {
							selectedPlayer = DB.party[2];
							tempValue = 0;
						} else if (tempTransform == portraitButtons[3] && DB.party[3] != -1) {
							selectedPlayer = DB.party[3];
							tempValue = 0;
						}
						
						if (tempValue == 0) {
							sounds[3].Play();
							
							partySelectAnim.Stop();
							partySelectAnim.Play();
							
							partySelect.position = tempTransform.position;
							
							// When the selection marker's x is below 0, it is parked at y 5 and
							// the description box is cleared.
							if (select.position.x < 0) {
								SetPositionY(select, 5);
								clearDescriptionBox();
							}
							UpdateInventory();
							
							// Every character sheet model is parked at y 5, then the one indexed
							// by selectedPlayer (the party member's id, not the portrait number)
							// is shown at y -0.57.
							for (i = 0; i < characterSheetModels.Length; i++) {
								SetPositionY(characterSheetModels[i], 5);
							}
							SetPositionY(characterSheetModels[selectedPlayer], -0.57f);
							
							nameText.text = DB.partyDB[selectedPlayer].playerName;
							
							updateWeapons(); //weapon switching
						}
					}
				} else if (Physics.Raycast(tempRay, out tempHit, 100, upgradeMask)) { //hit upgrade button
					// An upgradeButton at y 5 counts as not shown. State 5 only lights the button;
					// the action waits for a release over it, handled further down.
					if ((upgradeButton.position.y != 5) && (upgradeWindow.position.y != 0) && (avoidDoubleTap == false)) {
						upgradeButtonLight.enabled = true;
						touchState = 5;
					}
				} else if (Physics.Raycast(tempRay, out tempHit, 100, cancelMask) && (avoidDoubleTap == false)) { //hit cancel button
					// avoidDoubleTap stays set across the 0.2 s wait, so taps during the cancel
					// animation are ignored. The window is moved to y 7 afterwards.
					avoidDoubleTap = true;
					sounds[3].Play();
					upgradeWindowAnim.Play("cancel");
					yield return new WaitForSeconds(0.2f);
					avoidDoubleTap = false;
					SetPositionY(upgradeWindow, 7);
				} else if (Physics.Raycast(tempRay, out tempHit, 100, okayMask) && (avoidDoubleTap == false)) { //hit okay button
					avoidDoubleTap = true;
					sounds[4].Play();
					upgradeWindowAnim.Play("okay");
					yield return new WaitForSeconds(0.2f);
					avoidDoubleTap = false;
					SetPositionY(upgradeWindow, 7);
					
					//Upgrading
					if (whichSlotSelected < 20) {
						// Charges the same rounded price shown on selection, then replaces the
						// slot's item index with its upgrade index. tempValue ends as the upgraded
						// item for the reprint below.
						DB.gold -= Mathf.RoundToInt(DB.itemDB[DB.itemDB[DB.inventory[whichSlotSelected]].upgrade].sellPrice*1.5f);
						DB.inventory[whichSlotSelected] = DB.itemDB[DB.inventory[whichSlotSelected]].upgrade;
						tempValue = DB.inventory[whichSlotSelected];
					} else if (whichSlotSelected >= 20) {
						DB.gold -= Mathf.RoundToInt(DB.itemDB[DB.itemDB[DB.partyDB[selectedPlayer].gear[whichSlotSelected-20]].upgrade].sellPrice*1.5f);
						DB.partyDB[selectedPlayer].gear[whichSlotSelected-20] = DB.itemDB[DB.partyDB[selectedPlayer].gear[whichSlotSelected-20]].upgrade;
						tempValue = DB.partyDB[selectedPlayer].gear[whichSlotSelected-20];
					}
					// Slot 20 is the weapon slot, so upgrading the equipped weapon also refreshes
					// the weapon display.
					if (whichSlotSelected == 20) {
						updateWeapons(); //weapon switching
					}
					
					
					UpdateInventory();
					
					selectAnim.Stop();
					selectAnim.Play();

					clearDescriptionBox();
					
					// Reprints the description for the upgraded item. The upgrade button comes
					// back only if that item has a further upgrade and gold still covers it.
					itemNameText.Printout(DB.itemDB[tempValue].itemName);
					itemDescText.Printout(DB.itemDB[tempValue].description);
					if (DB.itemDB[tempValue].itemType == "weapon") {
						powerIcon.enabled = true;
						itemPowerText.Printout(": " + DB.itemDB[tempValue].power);
					} else if (DB.itemDB[tempValue].itemType == "armor") {
						defenseIcon.enabled = true;
						itemPowerText.Printout(": " + DB.itemDB[tempValue].power);
					}
					
					if (DB.itemDB[tempValue].upgrade != -1) {
						priceIcon.enabled = true;
						anvilIcon.enabled = true;
						priceText.Printout(": " + Mathf.RoundToInt(DB.itemDB[DB.itemDB[tempValue].upgrade].sellPrice*1.5f));
						if (DB.gold >= Mathf.RoundToInt(DB.itemDB[DB.itemDB[tempValue].upgrade].sellPrice*1.5f)) {
							SetPositionY(upgradeButton, -2.55f);
						}
					}
				} else if (Physics.Raycast(tempRay, out tempHit, 100, exitMask)) { //hit exit button
					// The exit sequence waits 0.06 s for the button animation and plays the wiper
					// enter animation. After another 0.22 s it sets activeMenu to 0, moves the
					// camera to x -20 and plays the wiper exit animation.
					if ((upgradeWindow.position.y != 0) && (avoidDoubleTap == false)) {
						touchState = -1;
						tempTransform = tempHit.transform;
						tempAnimation = tempTransform.GetComponent<Animation>();
						tempAnimation.Stop();
						tempAnimation.Play();
						
						avoidDoubleTap = true;
						sounds[3].Play();
						yield return new WaitForSeconds(0.06f);
						wiperAnim.Play("enter");
						yield return new WaitForSeconds(0.22f);
						avoidDoubleTap = false;
						activeMenu = 0;
						SetPositionX(cameraTransform, -20);
						wiperAnim.Play("exit");
					}
				} 
			} else if (touchState == 1) {
				// A held item becomes a drag once the finger is draggingThreshold or more from the
				// first contact point. For example, with a threshold of 20 a finger 25 away starts
				// the drag.
				if (Vector2.Distance(tapPosition, contactPosition) >= draggingThreshold) {
					touchState = 2;
					
					sounds[1].Play();
					
					pickedUpSlot = whichSlotSelected;
					UpdateInventory();
						
					// The held icon copies the picked slot's texture and starts at that slot's
					// position, so the drag begins from the item itself.
					heldIconRenderer.material.mainTexture = inventoryIcons[whichSlotSelected].material.mainTexture;
					tempTransform = inventoryIcons[whichSlotSelected].GetComponent<Transform>();
					heldIcon.position = tempTransform.position;
				}
			} else if (touchState == 2) {
				// Eases the held icon toward the finger's world point, pushed 7 along z. At 60 fps
				// the factor is about 13/60 ≈ 0.22 of the remaining distance per frame.
				heldIcon.position = Vector3.Lerp(heldIcon.position, cameraLens.ScreenToWorldPoint(tapPosition) + new Vector3(0, 0, 7), Time.deltaTime*13);
				
				//Draw red squares for unusable equipment slots
				if (pickedUpSlot < 20) {
					// usableBy is indexed by characterClass - 1. If the selected character can't
					// use the dragged item, its red square follows the icon and all arrows turn
					// off. Otherwise the arrow for the matching slot lights: 0 for weapon, 1 for
					// armor, 2 and 3 for trinket.
					if (!DB.itemDB[DB.inventory[pickedUpSlot]].usableBy[DB.partyDB[selectedPlayer].characterClass-1]) {
						redSquares[pickedUpSlot].position = heldIcon.position;
						
						equipArrows[0].enabled = false;
						equipArrows[1].enabled = false;
						equipArrows[2].enabled = false;
						equipArrows[3].enabled = false;
					} else if (DB.itemDB[DB.inventory[pickedUpSlot]].itemType == "weapon") {
						equipArrows[0].enabled = true;
					} else if (DB.itemDB[DB.inventory[pickedUpSlot]].itemType == "armor") {
						equipArrows[1].enabled = true;
					} else if (DB.itemDB[DB.inventory[pickedUpSlot]].itemType == "trinket") {
						equipArrows[2].enabled = true;
						equipArrows[3].enabled = true;
					}
				}
				
				tempRay = cameraLens.ScreenPointToRay(tapPosition);
				// The selection marker tracks whichever slot is under the finger and is parked at
				// y 5 when none is.
				if (Physics.Raycast(tempRay, out tempHit, 100, itemMask)) {  //hit inventory item
					tempTransform = tempHit.transform;
					if (select.position != tempTransform.position) {
						select.position = tempTransform.position;
					}
				} else {
					SetPositionY(select, 5);
				}
			}
			
		}
		
		
		
		///////
		
		if ((touchReleaseCheck == 0) && (touchState == 5)) {
			tempRay = cameraLens.ScreenPointToRay(tapPosition);
			upgradeButtonLight.enabled = false;
			touchState = 0;
			if (Physics.Raycast(tempRay, out tempHit, 100, upgradeMask)) { //hit upgrade button
				if (upgradeButton.position.y != 5) {
					showUpgradeWindow();
				}
			}
		} else if ((touchReleaseCheck == 0) && (touchState == 2)) {
			// Drop rules go by slot group. Each accepted move swaps the two item indices, so items
			// are never duplicated or lost. Any pairing not listed below, such as armor dragged
			// onto the weapon slot, is rejected.
			bool dropAccepted = false;
			tempRay = cameraLens.ScreenPointToRay(tapPosition);
			if (Physics.Raycast(tempRay, out tempHit, 100, itemMask)) {  //hit inventory item - swap it with the dragged item
				tempTransform = tempHit.transform;
				tempRenderer = tempTransform.gameObject.renderer;
				
				for (i = 0; i < 24; i++) {
					if (tempRenderer == inventoryIcons[i]) {
						// If the release isn't over an icon, whichSlotToDrop keeps its previous
						// value.
						whichSlotToDrop = i;
					}
				}
				
				// Inventory-to-inventory moves are always accepted, even onto an empty slot. If
				// the target held an item, the held icon takes its texture and glides into
				// oldSlot, the slot the drag started from.
				if (whichSlotToDrop < 20 && pickedUpSlot < 20) { //dropping on an inventory slot, and dragging an inventory item
					dropAccepted = true;
					sounds[0].Play();
					if (DB.inventory[whichSlotToDrop] != -1) {
						heldIconRenderer.material.mainTexture = inventoryIcons[whichSlotToDrop].material.mainTexture;
						itemResetTimer = 0.35f;
					}
					
					tempValue = DB.inventory[whichSlotToDrop];
					DB.inventory[whichSlotToDrop] = DB.inventory[pickedUpSlot];
					DB.inventory[pickedUpSlot] = tempValue;
					
					UpdateInventory();
					
					selectAnim.Stop();
					selectAnim.Play();
					
					oldSlot = whichSlotSelected;
					whichSlotSelected = whichSlotToDrop; //updates status of what slot we are considered as "hovering" over
					
				} else if (whichSlotToDrop == 20 && pickedUpSlot < 20) { //dropping on the weapon equip slot, and dragging an inventory item
					// Only weapons the selected character's class can use are accepted into the
					// weapon slot. Any previously equipped weapon goes back to the inventory slot.
					if (DB.itemDB[DB.inventory[pickedUpSlot]].itemType == "weapon" && DB.itemDB[DB.inventory[pickedUpSlot]].usableBy[DB.partyDB[selectedPlayer].characterClass-1] == true) {
						dropAccepted = true;
						sounds[2].Play();
						if (DB.partyDB[selectedPlayer].gear[whichSlotToDrop-20] != -1) {
							heldIconRenderer.material.mainTexture = inventoryIcons[whichSlotToDrop].material.mainTexture;
							itemResetTimer = 0.35f;
						}
						
						tempValue = DB.partyDB[selectedPlayer].gear[whichSlotToDrop-20];
						DB.partyDB[selectedPlayer].gear[whichSlotToDrop-20] = DB.inventory[pickedUpSlot];
						DB.inventory[pickedUpSlot] = tempValue;
						
						UpdateInventory();
						updateWeapons(); //weapon switching
						
						selectAnim.Stop();
						selectAnim.Play();
						
						oldSlot = whichSlotSelected;
						whichSlotSelected = whichSlotToDrop; //updates status of what slot we are considered as "hovering" over
					}
				} else if (whichSlotToDrop == 21 && pickedUpSlot < 20) { //dropping on the armor equip slot, and dragging an inventory item
					if (DB.itemDB[DB.inventory[pickedUpSlot]].itemType == "armor" && DB.itemDB[DB.inventory[pickedUpSlot]].usableBy[DB.partyDB[selectedPlayer].characterClass-1] == true) {
						dropAccepted = true;
						sounds[2].Play();
						if (DB.partyDB[selectedPlayer].gear[whichSlotToDrop-20] != -1) {
							heldIconRenderer.material.mainTexture = inventoryIcons[whichSlotToDrop].material.mainTexture;
							itemResetTimer = 0.35f;
						}
						
						tempValue = DB.partyDB[selectedPlayer].gear[whichSlotToDrop-20];
						DB.partyDB[selectedPlayer].gear[whichSlotToDrop-20] = DB.inventory[pickedUpSlot];
						DB.inventory[pickedUpSlot] = tempValue;
						
						UpdateInventory();
						updateWeapons(); //weapon switching
						
						selectAnim.Stop();
						selectAnim.Play();
						
						oldSlot = whichSlotSelected;
						whichSlotSelected = whichSlotToDrop; //updates status of what slot we are considered as "hovering" over
					}
				} else if (whichSlotToDrop < 20 && pickedUpSlot == 20) { //dropping on an inventory slot, and dragging a weapon from an equip slot
					// A weapon leaves slot 20 only by swapping with a usable weapon, so dropping
					// it on an empty inventory slot is rejected.
					if (DB.inventory[whichSlotToDrop] != -1 && DB.itemDB[DB.inventory[whichSlotToDrop]].itemType == "weapon" && DB.itemDB[DB.inventory[whichSlotToDrop]].usableBy[DB.partyDB[selectedPlayer].characterClass-1] == true) {
						dropAccepted = true;
						sounds[2].Play();
						heldIconRenderer.material.mainTexture = inventoryIcons[whichSlotToDrop].material.mainTexture;
						itemResetTimer = 0.35f;
						
						tempValue = DB.partyDB[selectedPlayer].gear[pickedUpSlot-20];
						DB.partyDB[selectedPlayer].gear[pickedUpSlot-20] = DB.inventory[whichSlotToDrop];
						DB.inventory[whichSlotToDrop] = tempValue;
						
						UpdateInventory();
						updateWeapons(); //weapon switching
						
						selectAnim.Stop();
						selectAnim.Play();
						
						oldSlot = whichSlotSelected;
						whichSlotSelected = whichSlotToDrop; //updates status of what slot we are considered as "hovering" over
					}
				} else if (whichSlotToDrop < 20 && pickedUpSlot == 21) { //dropping on an inventory slot, and dragging an armor from an equip slot
					// Armor can swap with usable armor or move into an empty slot, which leaves
					// gear[1] at -1.
					if (DB.inventory[whichSlotToDrop] != -1) {
						if (DB.itemDB[DB.inventory[whichSlotToDrop]].itemType == "armor" && DB.itemDB[DB.inventory[whichSlotToDrop]].usableBy[DB.partyDB[selectedPlayer].characterClass-1] == true) {
							dropAccepted = true;
							sounds[2].Play();
							heldIconRenderer.material.mainTexture = inventoryIcons[whichSlotToDrop].material.mainTexture;
							itemResetTimer = 0.35f;
							
							tempValue = DB.partyDB[selectedPlayer].gear[pickedUpSlot-20];
							DB.partyDB[selectedPlayer].gear[pickedUpSlot-20] = DB.inventory[whichSlotToDrop];
							DB.inventory[whichSlotToDrop] = tempValue;
							
							UpdateInventory();
							updateWeapons(); //weapon switching
							
							selectAnim.Stop();
							selectAnim.Play();
							
							oldSlot = whichSlotSelected;
							whichSlotSelected = whichSlotToDrop; //updates status of what slot we are considered as "hovering" over
						}
					} else if (DB.inventory[whichSlotToDrop] == -1) {
						dropAccepted = true;
						sounds[0].Play();
						
						DB.inventory[whichSlotToDrop] = DB.partyDB[selectedPlayer].gear[pickedUpSlot-20];
						DB.partyDB[selectedPlayer].gear[pickedUpSlot-20] = -1;
						
						UpdateInventory();
						updateWeapons(); //weapon switching
						
						selectAnim.Stop();
						selectAnim.Play();
						
						oldSlot = whichSlotSelected;
						whichSlotSelected = whichSlotToDrop; //updates status of what slot we are considered as "hovering" over
					}
				} else if (whichSlotToDrop >= 22 && pickedUpSlot < 20) { //dropping on a trinket equip slot, and dragging an inventory item
					if (DB.itemDB[DB.inventory[pickedUpSlot]].itemType == "trinket" && DB.itemDB[DB.inventory[pickedUpSlot]].usableBy[DB.partyDB[selectedPlayer].characterClass-1] == true) {
						dropAccepted = true;
						sounds[2].Play();
						if (DB.partyDB[selectedPlayer].gear[whichSlotToDrop-20] != -1) {
							heldIconRenderer.material.mainTexture = inventoryIcons[whichSlotToDrop].material.mainTexture;
							itemResetTimer = 0.35f;
						}
						
						tempValue = DB.partyDB[selectedPlayer].gear[whichSlotToDrop-20];
						DB.partyDB[selectedPlayer].gear[whichSlotToDrop-20] = DB.inventory[pickedUpSlot];
						DB.inventory[pickedUpSlot] = tempValue;
						
						UpdateInventory();
						
						selectAnim.Stop();
						selectAnim.Play();
						
						oldSlot = whichSlotSelected;
						whichSlotSelected = whichSlotToDrop; //updates status of what slot we are considered as "hovering" over
					}
				} else if (whichSlotToDrop < 20 && pickedUpSlot >= 22) { //dropping on an inventory slot, and dragging a trinket from an equip slot
					// Trinkets return to the inventory either by swapping with a usable trinket or
					// by moving to an empty slot, which leaves that gear entry at -1.
					if (DB.inventory[whichSlotToDrop] != -1) {
						if (DB.itemDB[DB.inventory[whichSlotToDrop]].itemType == "trinket" && DB.itemDB[DB.inventory[whichSlotToDrop]].usableBy[DB.partyDB[selectedPlayer].characterClass-1] == true) {
							dropAccepted = true;
							sounds[2].Play();
							heldIconRenderer.material.mainTexture = inventoryIcons[whichSlotToDrop].material.mainTexture;
							itemResetTimer = 0.35f;
							
							tempValue = DB.partyDB[selectedPlayer].gear[pickedUpSlot-20];
							DB.partyDB[selectedPlayer].gear[pickedUpSlot-20] = DB.inventory[whichSlotToDrop];
							DB.inventory[whichSlotToDrop] = tempValue;
							
							UpdateInventory();
							
							selectAnim.Stop();
							selectAnim.Play();
							
							oldSlot = whichSlotSelected;
							whichSlotSelected = whichSlotToDrop; //updates status of what slot we are considered as "hovering" over
						}
					} else if (DB.inventory[whichSlotToDrop] == -1) {
						dropAccepted = true;
						sounds[0].Play();
						
						DB.inventory[whichSlotToDrop] = DB.partyDB[selectedPlayer].gear[pickedUpSlot-20];
						DB.partyDB[selectedPlayer].gear[pickedUpSlot-20] = -1;
						
						UpdateInventory();
			
						selectAnim.Stop();
						selectAnim.Play();
						
						oldSlot = whichSlotSelected;
						whichSlotSelected = whichSlotToDrop; //updates status of what slot we are considered as "hovering" over
					}
				} else if (whichSlotToDrop >= 22 && pickedUpSlot >= 22) { //dropping on a trinket equip slot, and dragging a trinket from an equip slot
					// Trinket-to-trinket moves swap the two gear entries, including dropping a
					// trinket back on its own slot.
					dropAccepted = true;
					sounds[2].Play();
					if (DB.partyDB[selectedPlayer].gear[whichSlotToDrop-20] != -1) {
						heldIconRenderer.material.mainTexture = inventoryIcons[whichSlotToDrop].material.mainTexture;
						itemResetTimer = 0.35f;
					}
					
					tempValue = DB.partyDB[selectedPlayer].gear[pickedUpSlot-20];
					DB.partyDB[selectedPlayer].gear[pickedUpSlot-20] = DB.partyDB[selectedPlayer].gear[whichSlotToDrop-20];
					DB.partyDB[selectedPlayer].gear[whichSlotToDrop-20] = tempValue;
					
					UpdateInventory();
		
					selectAnim.Stop();
					selectAnim.Play();
					
					oldSlot = whichSlotSelected;
					whichSlotSelected = whichSlotToDrop; //updates status of what slot we are considered as "hovering" over
				}
			}
			// On a rejected drop, the held icon glides back over 0.35 s to whichSlotSelected,
			// which is still the picked-up slot, and the marker returns there.
			if (dropAccepted == false) {
				sounds[0].Play();
				itemResetTimer = 0.35f;
				tempTransform = inventoryIcons[whichSlotSelected].GetComponent<Transform>();
				select.position = tempTransform.position; //updates status of what slot we are considered as "hovering" over
				oldSlot = whichSlotSelected;
			}
			
			// The drag ends whether or not the drop was accepted.
			touchState = 0; //end the 'drag'

			// For a gear slot, the eight merchantArrows are parked at y 5 instead of refreshing
			// the equip arrows.
			if (whichSlotSelected <= 19) {
				updateEquipArrows(DB.inventory[whichSlotSelected]);
			} else {
				for (i = 0; i < 8; i++) {
					SetPositionY(merchantArrows[i], 5);
				}
			}
			
		} else if (touchReleaseCheck == 0) {
			// Every other release, from states -1, 1 or 10, simply returns to idle.
			touchState = 0;
		}
		
		
		//glide item back; item position control
		if (itemResetTimer > 0) {
				// During the 0.35 s timer the held icon moves 20 × deltaTime of the way toward
				// oldSlot each frame. The red square follows if that inventory item is unusable.
				// At 60 fps the timer lasts about 21 frames.
				tempTransform = inventoryIcons[oldSlot].GetComponent<Transform>();
				heldIcon.position = Vector3.Lerp(heldIcon.position, tempTransform.position, Time.deltaTime*20);
				if (whichSlotSelected < 20 && oldSlot < 20 && !DB.itemDB[DB.inventory[oldSlot]].usableBy[DB.partyDB[selectedPlayer].characterClass-1]) {
					redSquares[pickedUpSlot].position = heldIcon.position;
				}
				itemResetTimer -= Time.deltaTime;
		} else if (itemResetTimer <= 0) {
			// Once the timer runs out, the held icon is parked at y 5 and pickedUpSlot is cleared,
			// unless a new drag is in progress.
			if (heldIcon.position.y != 5) {
				if (touchState != 2) {
					pickedUpSlot = -1;
					SetPositionY(heldIcon, 5);
					UpdateInventory();
				}
			}
		}
		
		
		// The shown gold moves toward the real value at 100 per second and is clamped so it never
		// overshoots. For example, a 45-gold upgrade counts down in about 0.45 s.
		if (DB.gold > displayGold) {
			displayGold = displayGold + (Time.deltaTime*100);
			if (displayGold > DB.gold) {
				displayGold = DB.gold;
			}
		} else if (DB.gold < displayGold) {
			displayGold = displayGold - (Time.deltaTime*100);
			if (displayGold < DB.gold) {
				displayGold = DB.gold;
			}
		}
		goldText.text = Mathf.RoundToInt(displayGold).ToString(); 

	///////////// ITEMS


		
		//back button functionality
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// The Escape key runs the same menu exit as the exit button, but without the button
			// animation and its 0.06 s wait.
			avoidDoubleTap = true;
			sounds[3].Play();
			wiperAnim.Play("enter");
			yield return new WaitForSeconds(0.22f);
			avoidDoubleTap = false;
			activeMenu = 0;
			SetPositionX(cameraTransform, -20);
			wiperAnim.Play("exit");
		} 
	}

	/// <summary>
	/// Transform.position returns a Vector3 copy, so the coordinate has to be changed on a local
	/// and written back.
	/// </summary>
	private static void SetPositionX (Transform target, float x) {
		Vector3 position = target.position;
		position.x = x;
		target.position = position;
	}

	/// <summary>
	/// Used to park objects out of view at y 5 or 7 and to bring them back to fixed heights.
	/// </summary>
	private static void SetPositionY (Transform target, float y) {
		Vector3 position = target.position;
		position.y = y;
		target.position = position;
	}
}
