/*
 * Handles one frame of store-screen input from touch or mouse. It selects inventory slots 0–19 or
 * merchant slots 20–27 and shows the item's details, sell or buy button and party arrows. It also
 * drags inventory items between slots, confirms sales and purchases through the vendor window, and
 * leaves the store. State lives in fields across passes: touchState (0 waiting, -1 touch used up,
 * 1 pressed on an inventory item, 2 dragging, 5 pressing the vendor button), plus pickedUpSlot,
 * whichSlotSelected, oldSlot and itemResetTimer. A press sets up state and a later release acts on
 * it. Each pass also eases the held icon home and animates the gold counter.
 */
using UnityEngine;
using System.Collections;

public partial class MenuBrain : MonoBehaviour 
{
	/// <summary>
	/// Each pass runs as a coroutine and ends with a single yield, so it handles one frame of
	/// input; the yields inside let exit and vendor-window animations finish before state changes.
	/// </summary>
	IEnumerator storeInput ()
	{
		// Starts at 0 and only becomes 1 while a finger or mouse button is down, so a frame with
		// no input counts as a release.
		touchReleaseCheck = 0;
		totalTouches = Mathf.Clamp(Input.touchCount, 0, 5);
		fakeTap = false;
		
		// If there aren't any touches, but we'd like to test the GUI on our desktop system, use the
		// mouse to simulate a single touch input
		for(int x=0; x<1; x++)
		{
			// On the frame the button comes up, GetMouseButton is false but GetMouseButtonUp is
			// true, so touchReleaseCheck stays 0 and the release logic runs with the final mouse
			// position.
			if(Input.GetMouseButton(0) && totalTouches==0 || Input.GetMouseButtonUp(0) && totalTouches==0)
			{
				fakeTap = true;
				totalTouches = 1;
				theFingerId = 0;
				tapPosition = Input.mousePosition;
				if(Input.GetMouseButtonUp(0)) touchReleaseCheck = 0; else touchReleaseCheck = 1;
			}
		}
		
		// Use actual touch input if it's there
		if(totalTouches > 0)
		{
			if(!fakeTap)
			{
				// Only the first touch is used; extra fingers are ignored.
				touch = Input.GetTouch(0);
				touchReleaseCheck = 1;
				tapPosition = touch.position;
			}
			
			// If we're in the wait state, reset everything
			if(touchState == 0)
			{
				// A new press cuts short any return animation still running from the last drop.
				if(itemResetTimer > 0)
				{
					itemResetTimer = 0;
					pickedUpSlot = -1;
					heldIcon.position = new Vector3(heldIcon.position.x, 5, heldIcon.position.z);
					UpdateInventory();
				}
					
				// -1 marks the touch as used up, so holding it does nothing more until a release
				// sets touchState back to 0.
				touchState = -1;
				contactPosition = tapPosition;
				tempRay = cameraLens.ScreenPointToRay(tapPosition);
				
				// Item, exit and vendor-button taps are ignored while the vendor window sits at y
				// 0.
				if(Physics.Raycast(tempRay, out tempHit, 100, itemMask) && !avoidDoubleTap && vendorWindow.position.y != 0)
				{
					sounds[3].Play();
					tempTransform = tempHit.transform;
					tempRenderer = tempTransform.gameObject.renderer;
					select.position = tempTransform.position;
					selectAnim.Stop();
					selectAnim.Play();
					
					// All 28 icons are scanned; if none matches, whichSlotSelected keeps its
					// previous value.
					for(int i=0; i<28; i++)
						if(tempRenderer == inventoryIcons2[i])
							whichSlotSelected = i;
					
					int itemIndex = -1;
					// Only inventory slots can start a drag (state 1); merchant slots are offset
					// by 20, so slot 23 reads DB.merchant[3].
					if(whichSlotSelected <= 19)
					{
						itemIndex = DB.inventory[whichSlotSelected];
						touchState = 1;
					}
					else itemIndex = DB.merchant[whichSlotSelected-20];
					
					clearDescriptionBox();
					if(itemIndex != -1)
					{
						itemNameText2.Printout(DB.itemDB[itemIndex].itemName);
						itemDescText2.Printout(DB.itemDB[itemIndex].description);
						if(DB.itemDB[itemIndex].itemType == "weapon")
						{
							powerIcon2.enabled = true;
							itemPowerText2.Printout(": "+DB.itemDB[itemIndex].power);
						}
						else if(DB.itemDB[itemIndex].itemType == "armor")
						{
							defenseIcon2.enabled = true;
							itemPowerText2.Printout(": "+DB.itemDB[itemIndex].power);
						}
						else
						{
							// Items that are neither weapon nor armor have no power line, so the
							// cost label is moved to a different x.
							costLocation.localPosition = new Vector3(1.491138f, costLocation.localPosition.y, costLocation.localPosition.z);
						}
						
						if(whichSlotSelected <= 19)
						{
							priceIcon2.enabled = true;
							// The sell offer is half the item's sellPrice, matching the gold added
							// when a sale is confirmed.
							priceText2.Printout(": "+(DB.itemDB[itemIndex].sellPrice / 2));
							vendorButton.position = new Vector3(vendorButton.position.x, -2.168425f, vendorButton.position.z);
							vendorButtonAnim.Play("sell");
						}
						else
						{
							priceIcon2.enabled = true;
							priceText2.Printout(": "+DB.itemDB[itemIndex].sellPrice);
							// tempValue becomes 1 if any inventory slot holds -1; the buy button
							// is raised only with enough gold and a free slot.
							tempValue = 0;
							for(int i=0; i<DB.inventory.Length; i++) if(DB.inventory[i] == -1) tempValue = 1;
							if(DB.gold >= DB.itemDB[itemIndex].sellPrice && tempValue == 1)
							{
								vendorButton.position = new Vector3(vendorButton.position.x, -2.168425f, vendorButton.position.z);
								vendorButtonAnim.Play("buy");
							}
						}
						
						// Arrows 0–3 mark an upgrade for each party member and arrows 4–7 a
						// downgrade.
						for(int i=0; i<8; i++) merchantArrows[i].position = new Vector3(merchantArrows[i].position.x, 5, merchantArrows[i].position.z);	// hide all the arrows
						// For each filled party spot, usableBy is indexed by characterClass minus
						// one. An unusable item covers that portrait. Armor over an empty armor
						// slot (gear[1] == -1) or more power than the equipped weapon (gear[0]) or
						// armor shows an up arrow, less power shows a down arrow, and equal power
						// shows none.
						for(int i=0; i<4; i++)
						{
							if(DB.party[i] != -1)
							{
								if(DB.itemDB[itemIndex].usableBy[DB.partyDB[DB.party[i]].characterClass-1] == false)
								{
									portraitCovers[i].position = new Vector3(portraitCovers[i].position.x, 0, portraitCovers[i].position.z);	// covers over the faces
								}
								else
								{
									if(DB.itemDB[itemIndex].itemType == "armor" && DB.partyDB[DB.party[i]].gear[1] == -1)
									{
										merchantArrows[i].position = new Vector3(merchantArrows[i].position.x, 0, merchantArrows[i].position.z);
									}
									else if(DB.itemDB[itemIndex].itemType == "weapon" && DB.itemDB[itemIndex].power > DB.itemDB[DB.partyDB[DB.party[i]].gear[0]].power ||
											DB.itemDB[itemIndex].itemType == "armor" && DB.itemDB[itemIndex].power > DB.itemDB[DB.partyDB[DB.party[i]].gear[1]].power)
									{
										merchantArrows[i].position = new Vector3(merchantArrows[i].position.x, 0, merchantArrows[i].position.z);
									}
									else if(DB.itemDB[itemIndex].itemType == "weapon" && DB.itemDB[itemIndex].power < DB.itemDB[DB.partyDB[DB.party[i]].gear[0]].power ||
											DB.itemDB[itemIndex].itemType == "armor" && DB.itemDB[itemIndex].power < DB.itemDB[DB.partyDB[DB.party[i]].gear[1]].power)
									{
										merchantArrows[i+4].position = new Vector3(merchantArrows[i+4].position.x, 0, merchantArrows[i+4].position.z);
									}
								}
							}
						}
					}
					// An empty slot shows nothing and cannot be dragged.
					if(itemIndex == -1)touchState = -1;
				}
				else if(Physics.Raycast(tempRay, out tempHit, 100, exitMask) && !avoidDoubleTap && vendorWindow.position.y != 0)
				{
					// The exit button plays its animation and starts the wiper. After 0.22 s, with
					// the screen covered, it switches to menu 0 and moves the camera to x -20.
					// avoidDoubleTap blocks other taps during the waits.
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
					cameraTransform.position = new Vector3(-20, cameraTransform.position.y, cameraTransform.position.z);
					wiperAnim.Play("exit");					
				}
				else if(Physics.Raycast(tempRay, out tempHit, 100, upgradeMask) && !avoidDoubleTap && vendorWindow.position.y != 0 && vendorButton.position.y != 5)
				{
					// The press only lights the button; the window opens on release in state 5.
					vendorButtonLight.enabled = true;
					touchState = 5;
				}
				else if(Physics.Raycast(tempRay, out tempHit, 100, cancelMask) && !avoidDoubleTap)
				{
					avoidDoubleTap = true;
					sounds[3].Play();
					// Cancel waits for the window's animation, then parks the window at y 7.
					vendorWindowAnim.Play("cancel");
					yield return new WaitForSeconds(0.2f);
					
					avoidDoubleTap = false;
					vendorWindow.position = new Vector3(vendorWindow.position.x, 7, vendorWindow.position.z);
				}
				else if(Physics.Raycast(tempRay, out tempHit, 100, okayMask) && !avoidDoubleTap)
				{
					avoidDoubleTap = true;
					sounds[4].Play();
					vendorWindowAnim.Play("okay");
					yield return new WaitForSeconds(0.2f);
					
					avoidDoubleTap = false;
					vendorWindow.position = new Vector3(vendorWindow.position.x, 7, vendorWindow.position.z);
					// A sale adds half the price and empties the slot. A purchase fills the first
					// free inventory slot (i=20 ends the loop), deducts the full price and empties
					// the merchant slot.
					if(whichSlotSelected <= 19)
					{
						DB.gold = DB.gold + DB.itemDB[DB.inventory[whichSlotSelected]].sellPrice / 2;
						DB.inventory[whichSlotSelected] = -1;
						UpdateInventory();
						clearDescriptionBox();
					}
					else
					{
						for(int i=0; i<20; i++) if(DB.inventory[i] == -1)
						{
							DB.inventory[i] = DB.merchant[whichSlotSelected-20];
							i=20;
						}
						DB.gold = DB.gold - DB.itemDB[DB.merchant[whichSlotSelected-20]].sellPrice;
						DB.merchant[whichSlotSelected-20] = -1;
						UpdateInventory();
						clearDescriptionBox();
					}
				}
			}
			else
			{
				if(touchState == 1)
				{
					// A drag starts only once the finger has moved draggingThreshold from where it
					// first touched.
					if(Vector2.Distance(tapPosition, contactPosition) >= draggingThreshold)
					{
						touchState = 2;
						sounds[1].Play();
						pickedUpSlot = whichSlotSelected;
						UpdateInventory();
						heldIconRenderer.material.mainTexture = inventoryIcons2[whichSlotSelected].material.mainTexture;
						tempTransform = inventoryIcons2[whichSlotSelected].GetComponent<Transform>();
						heldIcon.position = tempTransform.position;
					}
				}
				else if(touchState == 2)
				{
					// The held icon eases toward the finger, 7 units ahead of the camera on z. At
					// 60 fps, 13 × deltaTime covers about 22% of the remaining distance each
					// frame.
					heldIcon.position = Vector3.Lerp(heldIcon.position, (cameraLens.ScreenToWorldPoint(tapPosition) + new Vector3(0, 0, 7)), Time.deltaTime * 13);
					tempRay = cameraLens.ScreenPointToRay(tapPosition);
					
					if(Physics.Raycast(tempRay, out tempHit, 100, itemMask))
					{
						tempTransform = tempHit.transform;
						tempRenderer = tempTransform.GetComponent<Renderer>();
						// Only inventory slots are highlighted during a drag; i = 21 ends the
						// loop.
						for(int i=0; i<20; i++)
							if(tempRenderer == inventoryIcons2[i])
							{
								select.position = tempTransform.position;
								i = 21;
							}
					}
					else
					{
						select.position = new Vector3(select.position.x, 5, select.position.z);
					}
				}	
			}
		}
		
		// If you have let go of the button/screen, then count it as a tap and do an action
		if(touchReleaseCheck == 0)
		{
			// The vendor window opens only if the release is still over the button; otherwise the
			// press is dropped.
			if(touchState == 5)
			{
				tempRay = cameraLens.ScreenPointToRay(tapPosition);
				
				vendorButtonLight.enabled = false;
				touchState = 0;
				if(Physics.Raycast(tempRay, out tempHit, 100, upgradeMask))
				{
					showVendorWindow();
				}
			}
			else if(touchReleaseCheck == 0 && touchState == 2)
			{
				bool placed = false;
				tempRay = cameraLens.ScreenPointToRay(tapPosition);
				
				// Dropping on a party member puts the item back in its slot, keeps it selected and
				// opens the vendor window.
				if(Physics.Raycast(tempRay, out tempHit, 100, partyMask))
				{
					placed = true;
					tempTransform = inventoryIcons2[pickedUpSlot].gameObject.transform;
					select.position = tempTransform.position;
					itemResetTimer = 0;
					pickedUpSlot = -1;
					heldIcon.position = new Vector3(heldIcon.position.x, 5, heldIcon.position.z);
					UpdateInventory();
					showVendorWindow();
				}
				else if(Physics.Raycast(tempRay, out tempHit, 100, itemMask))
				{
					tempTransform = tempHit.transform;
					tempRenderer = tempTransform.gameObject.renderer;
					// 100 means no inventory slot was hit, so a drop on a merchant icon falls
					// through to not placed.
					whichSlotToDrop = 100;
					for(int i=0; i<20; i++) if(tempRenderer == inventoryIcons2[i]) whichSlotToDrop = i;
				
					if(whichSlotToDrop < 20 && pickedUpSlot < 20)
					{
						placed = true;
						sounds[0].Play();
						// If the target slot is filled, the held icon takes that item's texture.
						// It then flies to oldSlot, the slot the drag began from. For example,
						// dragging slot 3 onto a sword in slot 7 swaps them, sends the sword icon
						// toward slot 3 for 0.35 s and selects slot 7.
						if(DB.inventory[whichSlotToDrop] != -1)
						{
							heldIconRenderer.material.mainTexture = inventoryIcons2[whichSlotToDrop].material.mainTexture;
							itemResetTimer = 0.35f;
						}
						
						tempValue = DB.inventory[whichSlotToDrop];
						DB.inventory[whichSlotToDrop] = DB.inventory[pickedUpSlot];
						DB.inventory[pickedUpSlot] = tempValue;
						UpdateInventory();
						
						oldSlot = whichSlotSelected;
						whichSlotSelected = whichSlotToDrop;
						
						selectAnim.Stop();
						selectAnim.Play();
					}
				}
				
				// When there is no valid target, the held icon flies back to the slot it came from
				// over 0.35 s.
				if(placed == false)
				{
					sounds[0].Play();
					itemResetTimer = 0.35f;
					tempTransform = inventoryIcons2[whichSlotSelected].GetComponent<Transform>();
					select.position = tempTransform.position;
					
					oldSlot = whichSlotSelected;
					whichSlotSelected = pickedUpSlot;
				}
				
				touchState = 0;
			}
			else if(touchReleaseCheck == 0) touchState = 0;
		}
		
		// The held icon eases toward oldSlot until the timer runs out. A later pass then hides it
		// at y 5 and clears pickedUpSlot, unless a drag is still under way.
		if(itemResetTimer > 0)
		{
			tempTransform = inventoryIcons2[oldSlot].GetComponent<Transform>();
			heldIcon.position = Vector3.Lerp(heldIcon.position, tempTransform.position, Time.deltaTime * 20);
			itemResetTimer = itemResetTimer - Time.deltaTime;
		}
		else if(heldIcon.position.y != 5 && touchState != 2)
		{
			pickedUpSlot = -1;
			heldIcon.position = new Vector3(heldIcon.position.x, 5, heldIcon.position.z);
			UpdateInventory();
		}
		
		// update actual gold amount that lerps up when it changes
		if(DB.gold > displayGold)       
		{
			displayGold = displayGold + Time.deltaTime * 100;
			if(displayGold > DB.gold) displayGold = DB.gold;
		}
		else if(DB.gold < displayGold)
		{
			displayGold = displayGold - Time.deltaTime * 100;
			if(displayGold < DB.gold) displayGold = DB.gold;
		}
		goldText2.text = Mathf.RoundToInt(displayGold).ToString();
		
		// Escape leaves the store the same way the exit button does, without the button animation.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			avoidDoubleTap = true;
			sounds[3].Play();
			wiperAnim.Play("enter");
			yield return new WaitForSeconds(0.22f);
			avoidDoubleTap = false;
			activeMenu = 0;
			cameraTransform.position = new Vector3(-20, cameraTransform.position.y, cameraTransform.position.z);
			wiperAnim.Play("exit");
		}
		
		// The single yield at the end finishes this pass after one frame.
		yield return null;
	}
}
