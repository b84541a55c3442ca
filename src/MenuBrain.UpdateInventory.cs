/*
 * Redraws whichever menu page activeMenu selects from the shared DB data, using selectedPlayer,
 * pickedUpSlot and currentMap as inputs. Page 1 covers inventory, gear and stats; page 2 covers
 * selling; page 3 covers the skill tree; page 4 covers the recruit sheet; page 5 covers the map;
 * page 8 covers the keep. Any other value changes nothing. Most pages only toggle renderers, swap
 * textures loaded through Resources and move transforms to fixed coordinates. The map page instead
 * destroys and re-instantiates its objects, and the mapIcons and mapJunk arrays carry those
 * objects from one call to the next.
 */
using UnityEngine;

public partial class MenuBrain : MonoBehaviour {
	/// <summary>
	/// Every call rewrites all of the chosen page's visible state from DB rather than patching what
	/// changed, so it can be called again after any edit to inventory, gear, level or map progress.
	/// The last call made determines what the page shows.
	/// </summary>
	public virtual void UpdateInventory () {
		Vector3 setVector;
		// One accumulator serves both stats. It holds the power total until that total is written
		// to powerText, and is then reset to defense for the armor total.
		int power =  0;
		int loopItz = 0;
		
		if(activeMenu == 1){
			// The four equip arrows are switched off on every refresh of page 1, so any arrow
			// shown before this call disappears.
			equipArrows[0].enabled = false;
			equipArrows[1].enabled = false;
			equipArrows[2].enabled = false;
			equipArrows[3].enabled = false;
			
			// INVENTORY
			for(loopItz = 0; loopItz < 20; loopItz++) {
				// Inventory slots use indices 0 to 19 of the same number space as pickedUpSlot.
				// Gear uses 20 to 23 on this page. An empty slot (-1) and the slot whose item is
				// currently picked up are both drawn with no icon.
				if(DB.inventory[loopItz] == -1 || pickedUpSlot == loopItz) {
					inventoryIcons[loopItz].enabled = false;
					// Whenever a slot should show no red square, the square is moved to y 5 and z
					// -1.305465. The same pair of values appears again in the usable-item branch
					// below.
					var hiddenY = 5;
					setVector = redSquares[loopItz].position;
					setVector.y = hiddenY;
					redSquares[loopItz].position = setVector;
					
					var hiddenZ = -1.305465f;
					setVector = redSquares[loopItz].position;
					setVector.z = hiddenZ;
					redSquares[loopItz].position = setVector;
				} else {
					inventoryIcons[loopItz].enabled = true;
					// The icon field is a Resources path. The texture is reloaded on every
					// refresh, not cached.
					inventoryIcons[loopItz].material.mainTexture = (Texture)Resources.Load(DB.itemDB[DB.inventory[loopItz]].icon);
					
					// usableBy is indexed by class minus one, so class 1 reads usableBy[0]. When
					// the selected character cannot use the item, the red square is moved onto the
					// icon's own position so that it overlays that icon.
					if(DB.itemDB[DB.inventory[loopItz]].usableBy[DB.partyDB[selectedPlayer].characterClass - 1] == false) {
						tempTransform = inventoryIcons[loopItz].gameObject.GetComponent<Transform>();
						redSquares[loopItz].position = tempTransform.position;
					} else {
						var hiddenY = 5;
						setVector = redSquares[loopItz].position;
						setVector.y = hiddenY;
						redSquares[loopItz].position = setVector;
						
						var hiddenZ = -1.305465f;
						setVector = redSquares[loopItz].position;
						setVector.z = hiddenZ;
						redSquares[loopItz].position = setVector;
					}
				}
			}

			// GEAR
			for(loopItz = 0; loopItz < 4; loopItz++) {
				// Gear slot n shares index 20 + n with both pickedUpSlot and inventoryIcons. For
				// example, gear[2] is hidden when pickedUpSlot is 22, and it is drawn through
				// inventoryIcons[22].
				if(DB.partyDB[selectedPlayer].gear[loopItz] == -1 || pickedUpSlot == loopItz + 20) {
					inventoryIcons[20 + loopItz].enabled = false;
				} else {
					inventoryIcons[20 + loopItz].enabled = true;
					inventoryIcons[20 + loopItz].material.mainTexture = (Texture)Resources.Load(DB.itemDB[DB.partyDB[selectedPlayer].gear[loopItz]].icon);
				}
			}
			
			
			////CALCULATE STATS
			
			// POWER/ARMOR
			power = 0;
			// A cleric divides the sum of scaled level and base power by 5 before adding the weapon
			// and bonus. Example: powerScale 2, level 10 and power 5 give (20 + 5) / 5 = 5. Other
			// classes add the scaled level in full. gear[0] is looked up without a -1 check,
			// unlike gear[1] below, so a character with no weapon depends on how itemDB handles
			// that index.
			if(DB.partyDB[selectedPlayer].characterClass == CharClass.CLERIC) {
				power = (int)(((DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].powerScale * DB.partyDB[selectedPlayer].level) + DB.partyDB[selectedPlayer].power) / 5);
				power = power + DB.itemDB[DB.partyDB[selectedPlayer].gear[0]].power;
				power = power + calculatePowerBonus();
				powerText.text = power.ToString();
			} else {
				// Non-cleric power is base power plus the weapon, the bonus, and powerScale times
				// level. For example, power 5, weapon 6, bonus 2, powerScale 2 and level 10 give 5
				// + 6 + 2 + 20 = 33.
				power = DB.partyDB[selectedPlayer].power;
				power = power + DB.itemDB[DB.partyDB[selectedPlayer].gear[0]].power;
				power = power + calculatePowerBonus();
				power = (int)(power + (DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].powerScale * DB.partyDB[selectedPlayer].level));
				powerText.text = power.ToString();
			}
			
			// Armor starts from defense and adds the power value of the item in gear[1], but only
			// when that slot is filled. It then adds the armor bonus and defenseScale times level.
			// For example, defense 3, item 4, bonus 1, defenseScale 1.5 and level 10 give 3 + 4 +
			// 1 + 15 = 23.
			power = DB.partyDB[selectedPlayer].defense;
			if(DB.partyDB[selectedPlayer].gear[1] != -1) {
				power = power + DB.itemDB[DB.partyDB[selectedPlayer].gear[1]].power;
			}
			power = power + calculateArmorBonus();
			// If the scale term is fractional, the (int) cast drops the fraction after the whole
			// sum is formed, not per term.
			power = (int)(power + (DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].defenseScale * DB.partyDB[selectedPlayer].level));
			armorText.text = power.ToString();
		} else if (activeMenu == 2) { // SHOPPING 
			// SELLING
			// INVENTORY
			for(loopItz = 0; loopItz < 20; loopItz++) {
				// The selling page mirrors the page 1 inventory layout on inventoryIcons2: slots 0
				// to 19 and the same empty or picked-up rule. No red squares are drawn here.
				if(DB.inventory[loopItz] == -1 || pickedUpSlot == loopItz) {
					inventoryIcons2[loopItz].enabled = false;
				} else {
					inventoryIcons2[loopItz].enabled = true;
					inventoryIcons2[loopItz].material.mainTexture = (Texture)Resources.Load(DB.itemDB[DB.inventory[loopItz]].icon);	
				}
			}
			
			// MERCHANT
			for(loopItz = 0; loopItz < 8; loopItz++) {
				// On this page, merchant slots 0 to 7 take indices 20 to 27. A pickedUpSlot of 20
				// or more therefore refers to a merchant slot here, not a gear slot as on page 1.
				if(DB.merchant[loopItz] == -1 || pickedUpSlot == loopItz + 20) {
					inventoryIcons2[20 + loopItz].enabled = false;
				} else {
					inventoryIcons2[20 + loopItz].enabled = true;
					inventoryIcons2[20 + loopItz].material.mainTexture = (Texture)Resources.Load(DB.itemDB[DB.merchant[loopItz]].icon);
				}
			}
		} else if (activeMenu == 3) { // SKILLS
			// TURN OFF EVERYTHING
			for(loopItz = 0; loopItz < 6; loopItz++) {
				// Every line, stick, icon and greyout is reset first. Each level tier below then
				// only switches its own parts on, so tiers above the character's level remain
				// hidden. The resets must run before the tier checks.
				litLines[loopItz].enabled = false;
			}
			
			for(loopItz = 0; loopItz < 5; loopItz++) {
				var hiddenY = 5;
				setVector = litSticks[loopItz].position;
				setVector.y = hiddenY;
				litSticks[loopItz].position = setVector;
			}
			
			for(loopItz = 0; loopItz < 12; loopItz++) {
				skillIcons[loopItz].enabled = false;
			}
			
			for(loopItz = 0; loopItz < 10; loopItz++) {
				var hiddenY = 5;
				setVector = skillGreyouts[loopItz].position;
				setVector.y = hiddenY;
				skillGreyouts[loopItz].position = setVector;
			}
			
			skillIcons[0].enabled = true;
			// The first skill is shown at every level. Each skillIcons index loads the whichPower
			// entry of the same index for the character's class.
			skillIcons[0].material.mainTexture = (Texture)Resources.Load(DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].whichPower[0].icon);
			
			// Tiers unlock at levels 5, 10, 15, 20, 25 and 30. Tier k turns on litLines[k], a pair
			// of skill icons, and positions greyout k, greyout k + 5 and stick k. A level 12
			// character therefore gets the first two tiers only.
			if(DB.partyDB[selectedPlayer].level >= 5) {
				litLines[0].enabled = true;
				skillIcons[1].enabled = true;
				skillIcons[2].enabled = true;
				
				skillIcons[1].material.mainTexture = (Texture)Resources.Load(DB.powerDB[DB.partyDB[selectedPlayer].characterClass -  1].whichPower[1].icon);
				skillIcons[2].material.mainTexture = (Texture)Resources.Load(DB.powerDB[DB.partyDB[selectedPlayer].characterClass -  1].whichPower[2].icon);
				
				// abilities[1] chooses among three layouts. A value of 3 puts greyout 0 at y 0 and
				// stick 0 at y -.56. A value of 2 puts greyout 0 at y -.97 and stick 0 at y 0.
				if(DB.partyDB[selectedPlayer].abilities[1] == 3) {
					var greyoutY = 0;
					setVector = skillGreyouts[0].position;
					setVector.y = greyoutY;
					skillGreyouts[0].position = setVector;
					
					var stickY = -.56f;
					setVector = litSticks[0].position;
					setVector.y = stickY;
					litSticks[0].position = setVector;
				} else if(DB.partyDB[selectedPlayer].abilities[1] == 2) {
					var greyoutY = -.97f;
					setVector = skillGreyouts[0].position;
					setVector.y = greyoutY;
					skillGreyouts[0].position = setVector;
					
					var stickY = 0;
					setVector = litSticks[0].position;
					setVector.y = stickY;
					litSticks[0].position = setVector;
				} else {
					// For any other value, greyout 0 sits at y 0 and greyout 5 at y -.97. Stick 0
					// keeps the y 5 it was given by the reset above.
					var greyoutY = 0;
					setVector = skillGreyouts[0].position;
					setVector.y = greyoutY;
					skillGreyouts[0].position = setVector;
					
					var otherGreyoutY = -.97f;
					setVector = skillGreyouts[5].position;
					setVector.y = otherGreyoutY;
					skillGreyouts[5].position = setVector;
				}
			}
			
			// This tier reads passives[0] and tests -1 and 1 instead of the ability values. It
			// uses greyouts 1 and 6 and stick 1 in the same three layouts.
			if(DB.partyDB[selectedPlayer].level >= 10) {
				litLines[1].enabled = true;
				skillIcons[3].enabled = true;
				skillIcons[4].enabled = true;
				
				skillIcons[3].material.mainTexture = (Texture)Resources.Load(DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].whichPower[3].icon);
				skillIcons[4].material.mainTexture = (Texture)Resources.Load(DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].whichPower[4].icon);
				
				if(DB.partyDB[selectedPlayer].passives[0] == -1) {
					var greyoutY = 0;
					setVector = skillGreyouts[1].position;
					setVector.y = greyoutY;
					skillGreyouts[1].position = setVector;
					
					var stickY = -.56f;
					setVector = litSticks[1].position;
					setVector.y = stickY;
					litSticks[1].position = setVector;
				} else if(DB.partyDB[selectedPlayer].passives[0] == 1) {
					var greyoutY = -.97f;
					setVector = skillGreyouts[1].position;
					setVector.y = greyoutY;
					skillGreyouts[1].position = setVector;
					
					var stickY = 0;
					setVector = litSticks[1].position;
					setVector.y = stickY;
					litSticks[1].position = setVector;
				} else {
					var greyoutY = 0;
					setVector = skillGreyouts[1].position;
					setVector.y = greyoutY;
					skillGreyouts[1].position = setVector;
					
					var otherGreyoutY = -.97f;
					setVector = skillGreyouts[6].position;
					setVector.y = otherGreyoutY;
					skillGreyouts[6].position = setVector;
				}
			}
			
			if(DB.partyDB[selectedPlayer].level >= 15) {
				litLines[2].enabled = true;
				skillIcons[5].enabled = true;
				skillIcons[6].enabled = true;
				
				skillIcons[5].material.mainTexture = (Texture)Resources.Load(DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].whichPower[5].icon);
				skillIcons[6].material.mainTexture = (Texture)Resources.Load(DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].whichPower[6].icon);
				
				// The level 15 tier keys on abilities[2] with values 5 and 4, and uses greyouts 2
				// and 7 and stick 2.
				if(DB.partyDB[selectedPlayer].abilities[2] == 5) {
					var greyoutY = 0;
					setVector = skillGreyouts[2].position;
					setVector.y = greyoutY;
					skillGreyouts[2].position = setVector;
					
					var stickY = -.56f;
					setVector = litSticks[2].position;
					setVector.y = stickY;
					litSticks[2].position = setVector;
				} else if(DB.partyDB[selectedPlayer].abilities[2] == 4) {
					var greyoutY = -.97f;
					setVector = skillGreyouts[2].position;
					setVector.y = greyoutY;
					skillGreyouts[2].position = setVector;
					
					var stickY = 0;
					setVector = litSticks[2].position;
					setVector.y = stickY;
					litSticks[2].position = setVector;
				} else {
					var greyoutY = 0;
					setVector = skillGreyouts[2].position;
					setVector.y = greyoutY;
					skillGreyouts[2].position = setVector;
					
					var otherGreyoutY = -.97f;
					setVector = skillGreyouts[7].position;
					setVector.y = otherGreyoutY;
					skillGreyouts[7].position = setVector;
				}
			}
			
			if(DB.partyDB[selectedPlayer].level >= 20) {
				litLines[3].enabled = true;
				skillIcons[7].enabled = true;
				skillIcons[8].enabled = true;
				
				skillIcons[7].material.mainTexture = (Texture)Resources.Load(DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].whichPower[7].icon);
				skillIcons[8].material.mainTexture = (Texture)Resources.Load(DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].whichPower[8].icon);
				
				// The level 20 tier reads passives[1] and uses greyouts 3 and 8 and stick 3.
				if(DB.partyDB[selectedPlayer].passives[1] == -1) {
					var greyoutY = 0;
					setVector = skillGreyouts[3].position;
					setVector.y = greyoutY;
					skillGreyouts[3].position = setVector;
					
					var stickY = -.56f;
					setVector = litSticks[3].position;
					setVector.y = stickY;
					litSticks[3].position = setVector;
				} else if(DB.partyDB[selectedPlayer].passives[1] == 1) {
					var greyoutY = -.97f;
					setVector = skillGreyouts[3].position;
					setVector.y = greyoutY;
					skillGreyouts[3].position = setVector;
					
					var stickY = 0;
					setVector = litSticks[3].position;
					setVector.y = stickY;
					litSticks[3].position = setVector;
				} else {
					var greyoutY = 0;
					setVector = skillGreyouts[3].position;
					setVector.y = greyoutY;
					skillGreyouts[3].position = setVector;
					
					var otherGreyoutY = -.97f;
					setVector = skillGreyouts[8].position;
					setVector.y = otherGreyoutY;
					skillGreyouts[8].position = setVector;
				}
			}
			
			// The level 25 tier has a single icon. It has no greyout or stick layout, so
			// skillGreyouts and litSticks have no entry for it.
			if(DB.partyDB[selectedPlayer].level >= 25) {
				litLines[4].enabled = true;
				skillIcons[9].enabled = true;
				skillIcons[9].material.mainTexture = (Texture)Resources.Load(DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].whichPower[9].icon);
			}
			if(DB.partyDB[selectedPlayer].level >= 30) {
				litLines[5].enabled = true;
				skillIcons[10].enabled = true;
				skillIcons[11].enabled = true;
				
				skillIcons[10].material.mainTexture = (Texture)Resources.Load(DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].whichPower[10].icon);
				skillIcons[11].material.mainTexture = (Texture)Resources.Load(DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].whichPower[11].icon);
				
				// The level 30 tier reads passives[3] and drives greyouts 4 and 9 and stick 4.
				if(DB.partyDB[selectedPlayer].passives[3] == -1) {
					var greyoutY = 0;
					setVector = skillGreyouts[4].position;
					setVector.y = greyoutY;
					skillGreyouts[4].position = setVector;
					
					var stickY = -.56f;
					setVector = litSticks[4].position;
					setVector.y = stickY;
					litSticks[4].position = setVector;
				} else if(DB.partyDB[selectedPlayer].passives[3] == 1) {
					var greyoutY = -.97f;
					setVector = skillGreyouts[4].position;
					setVector.y = greyoutY;
					skillGreyouts[4].position = setVector;
					
					var stickY = 0;
					setVector = litSticks[4].position;
					setVector.y = stickY;
					litSticks[4].position = setVector;
				} else {
					var greyoutY = 0;
					setVector = skillGreyouts[4].position;
					setVector.y = greyoutY;
					skillGreyouts[4].position = setVector;
					
					var otherGreyoutY = -.97f;
					setVector = skillGreyouts[9].position;
					setVector.y = otherGreyoutY;
					skillGreyouts[9].position = setVector;
				}
			}
		} else if (activeMenu == 4) {
		
			// A selectedPlayer of -1 means no recruit is available, and the else branch then
			// blanks the whole sheet.
			if(selectedPlayer != -1) {
				// GEAR
				for(loopItz = 0; loopItz < 4; loopItz++) {
					if(DB.partyDB[selectedPlayer].gear[loopItz] == -1) {
						recruitGearIcons[loopItz].enabled = false;
					} else {
						recruitGearIcons[loopItz].enabled = true;
						recruitGearIcons[loopItz].material.mainTexture = (Texture)Resources.Load(DB.itemDB[DB.partyDB[selectedPlayer].gear[loopItz]].icon);
					}
				}
				
				recruitCoinIcon.enabled = true;
				recruitNameSmall.text = DB.partyDB[selectedPlayer].playerName;
			
				recruitNameText.Printout(DB.partyDB[selectedPlayer].playerName);
				recruitDescText.Printout(DB.partyDB[selectedPlayer].description);
				// whichClass is joined with the level. For example, a class name followed by level
				// 8 reads "... Lv. 8".
				recruitClassText.Printout(DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].whichClass + " Lv. " + DB.partyDB[selectedPlayer].level);
				// The price is level times 10, so a level 7 recruit shows ": 70".
				recruitPriceText.Printout(": " + (DB.partyDB[selectedPlayer].level * 10));
				
				// POWER/ARMOR
				power = 0;
				// The power and armor formulas are the same as on page 1, but the results are
				// written to powerText2 and armorText2.
				if(DB.partyDB[selectedPlayer].characterClass == CharClass.CLERIC) {
					power = (int)(((DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].powerScale * DB.partyDB[selectedPlayer].level) + DB.partyDB[selectedPlayer].power) / 5);
					power = power + DB.itemDB[DB.partyDB[selectedPlayer].gear[0]].power;
					power = power + calculatePowerBonus();
					powerText2.text = power.ToString();
				} else {
					power = DB.partyDB[selectedPlayer].power;
					power = power + DB.itemDB[DB.partyDB[selectedPlayer].gear[0]].power;
					power = power + calculatePowerBonus();
					power = (int)(power + (DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].powerScale * DB.partyDB[selectedPlayer].level));
					powerText2.text = power.ToString();
				}
				
				power = DB.partyDB[selectedPlayer].defense;
				if(DB.partyDB[selectedPlayer].gear[1] != -1) {
					power = power + DB.itemDB[DB.partyDB[selectedPlayer].gear[1]].power;
				}
				power = power + calculateArmorBonus();
				power = (int)(power + (DB.powerDB[DB.partyDB[selectedPlayer].characterClass - 1].defenseScale * DB.partyDB[selectedPlayer].level));
				armorText2.text = power.ToString();
				
				
				
				// SHOWCASE
				for(loopItz = 0; loopItz < characterSheetModels.Length; loopItz++) {
					// Every showcase model is moved to y 5 before the chosen one is raised, so
					// only the selected character's model stays at the viewing height.
					var hiddenY = 5;
					setVector = characterSheetModels[loopItz].position;
					setVector.y = hiddenY;
					characterSheetModels[loopItz].position = setVector;
				}
				
				if (selectedPlayer != -1) {
					// closeupGroup is moved to x -80. characterSheetModels is indexed with the
					// same selectedPlayer value used for partyDB, so the two arrays must line up
					// entry for entry.
					var groupX = -80;
					setVector = closeupGroup.position;
					setVector.x = groupX;
					closeupGroup.position = setVector;
					
					var modelY = -.57f;
					setVector = characterSheetModels[selectedPlayer].position;
					setVector.y = modelY;
					characterSheetModels[selectedPlayer].position = setVector;
					
					// updateWeapons runs only after the selected model has been raised into place.
					updateWeapons();
				}
			} else {
				// GEAR
				for(loopItz = 0; loopItz < 4; loopItz++) {
					// In the empty state the gear icons, both stat texts, the name and the coin
					// icon are cleared. Only the description carries a message.
					recruitGearIcons[loopItz].enabled = false;
				}
				
				powerText2.text = "";
				armorText2.text = "";
				
				recruitNameSmall.text = "";
				recruitNameText.Printout("");
				recruitDescText.Printout("No recruits are currently\navailable.  Check back\nlater!");
				recruitClassText.Printout("");
				recruitPriceText.Printout("");
				recruitCoinIcon.enabled = false;
				
				// SHOWCASE
				for(loopItz = 0; loopItz < characterSheetModels.Length; loopItz++) {
					var hiddenY = 5;
					setVector = characterSheetModels[loopItz].position;
					setVector.y = hiddenY;
					characterSheetModels[loopItz].position = setVector;
				}
			}
		} else if (activeMenu == 5) { // MAP
			// Every icon and stick from the previous map draw is destroyed before the map is
			// rebuilt. Destroy only takes effect at the end of the frame, so the mapJunk slots are
			// emptied here for the gap search below.
			for(loopItz = 0; loopItz < mapIcons.Length; loopItz++) {
				// Unlike mapJunk, mapIcons entries are not set to null here. Every index below
				// whichLevel.Length is overwritten by this redraw.
				if(mapIcons[loopItz] != null) {
					Destroy(mapIcons[loopItz].gameObject);
				}
			}
			for(loopItz = 0; loopItz < mapJunk.Length; loopItz++) {
				if(mapJunk[loopItz] != null) {
					Destroy(mapJunk[loopItz].gameObject);
					mapJunk[loopItz] = null;
				}
			}
			
			// currentMap indexes levelDB, and every lookup below goes through that same entry.
			mapNameText.text = DB.levelDB[currentMap].mapName;
			
			for(loopItz = 0; loopItz < DB.levelDB[currentMap].whichLevel.Length; loopItz++) {
				// An entry with prereq -1 is a root. It is placed directly at its own myPosition
				// instead of relative to another icon.
				if(DB.levelDB[currentMap].whichLevel[loopItz].prereq == -1) {
					if(DB.levelDB[currentMap].whichLevel[loopItz].transition != -1) {
						// A transition entry gets an arrow: right when transitionDirection is 2,
						// left for any other value. Non-transition entries get a crown if they are
						// an arena, a checkbox if complete, and a skull otherwise.
						if(DB.levelDB[currentMap].whichLevel[loopItz].transitionDirection == 2) {
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/ArrowRight"));
						} else {
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/ArrowLeft"));
						}
					} else {
						if(DB.levelDB[currentMap].whichLevel[loopItz].arena) {
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/Crown"));
						} else if (DB.levelDB[currentMap].whichLevel[loopItz].complete) {
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/Checkbox"));
						} else {
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/Skullface"));
						}
					}
					tempTransform = mapElement.GetComponent<Transform>();
					tempTransform.parent = mapGeo;
					// myPosition is local to mapGeo, with z fixed at .5.
					tempTransform.localPosition = new Vector3(DB.levelDB[currentMap].whichLevel[loopItz].myPosition.x, DB.levelDB[currentMap].whichLevel[loopItz].myPosition.y, .5f);
					// mapIcons is indexed like whichLevel. Later entries find their prerequisite's
					// icon through this array, so a prerequisite must come earlier in whichLevel
					// to be placed in the same pass.
					mapIcons[loopItz] = tempTransform;
				} else {
					// The branches are tested in order. First, a transition whose prerequisite is
					// complete. Next, a complete level. Then a level whose prerequisite is
					// complete. Finally, a locked level. A transition with an incomplete
					// prerequisite falls through to the later branches.
					if(DB.levelDB[currentMap].whichLevel[loopItz].transition != -1 && DB.levelDB[currentMap].whichLevel[DB.levelDB[currentMap].whichLevel[loopItz].prereq].complete) {
						if(DB.levelDB[currentMap].whichLevel[loopItz].transitionDirection == 2) {
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/ArrowRight"));
						} else {
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/ArrowLeft"));
						}
						
						tempTransform = mapElement.GetComponent<Transform>();
						tempTransform.parent = mapGeo;
						
						// The icon is set one mapScale away from its prerequisite's world
						// position. prereqLoc 0 is below, 1 above, 2 left and 3 right. For
						// example, a prereq at (2, 3, 0) with mapScale 1.5 and prereqLoc 2 gives
						// (0.5, 3, 0).
						if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 0) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(0, -DB.levelDB[currentMap].mapScale, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/darkStick0"));
							mapStick = mapElement.GetComponent<Transform>();
							// Each stick is placed at the same world position as the icon it leads
							// to. The stick prefab chosen matches the direction.
							mapStick.position = tempTransform.position;
						} else if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 1) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(0, DB.levelDB[currentMap].mapScale, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/darkStick1"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						} else if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 2) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(-DB.levelDB[currentMap].mapScale, 0, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/darkStick2"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						} else if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 3) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(DB.levelDB[currentMap].mapScale, 0, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/darkStick3"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						}
						// mapStick is only assigned when prereqLoc is 0 to 3. With any other
						// value it still holds the stick from an earlier entry, which then gets
						// reparented here and stored twice in mapJunk.
						mapStick.parent = mapGeo;
					} else if(DB.levelDB[currentMap].whichLevel[loopItz].complete) {
						// A completed dependent level shows a crown if it is an arena and a
						// checkbox otherwise, linked by a dark stick.
						if(DB.levelDB[currentMap].whichLevel[loopItz].arena) {
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/Crown"));
						} else {
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/Checkbox"));
						}
						
						tempTransform = mapElement.GetComponent<Transform>();
						tempTransform.parent = mapGeo;
					
						if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 0) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(0, -DB.levelDB[currentMap].mapScale, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/darkStick0"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						} else if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 1) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(0, DB.levelDB[currentMap].mapScale, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/darkStick1"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						} else if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 2) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(-DB.levelDB[currentMap].mapScale, 0, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/darkStick2"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						} else if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 3) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(DB.levelDB[currentMap].mapScale, 0, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/darkStick3"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						}
						mapStick.parent = mapGeo;
					} else if(DB.levelDB[currentMap].whichLevel[DB.levelDB[currentMap].whichLevel[loopItz].prereq].complete) {
						// When only the prerequisite is complete, the level shows as open: a crown
						// for an arena, a skull otherwise.
						if(DB.levelDB[currentMap].whichLevel[loopItz].arena) {
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/Crown"));
						} else {
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/Skullface"));
						}
						
						tempTransform = mapElement.GetComponent<Transform>();
						tempTransform.parent = mapGeo;
					
						if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 0) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(0, -DB.levelDB[currentMap].mapScale, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/darkStick0"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						} else if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 1) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(0, DB.levelDB[currentMap].mapScale, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/darkStick1"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						} else if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 2) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(-DB.levelDB[currentMap].mapScale, 0, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/darkStick2"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						} else if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 3) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(DB.levelDB[currentMap].mapScale, 0, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/darkStick3"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						}
						mapStick.parent = mapGeo;
					} else  {
						// If neither the level nor its prerequisite is complete, a lock is drawn.
						// It uses the light stick prefabs instead of the dark ones.
						mapElement = (GameObject)Instantiate(Resources.Load("MapElements/Lock"));
						
						tempTransform = mapElement.GetComponent<Transform>();
						tempTransform.parent = mapGeo;
					
						if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 0) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(0, -DB.levelDB[currentMap].mapScale, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/lightStick0"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						} else if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 1) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(0, DB.levelDB[currentMap].mapScale, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/lightStick1"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						} else if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 2) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(-DB.levelDB[currentMap].mapScale, 0, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/lightStick2"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						} else if(DB.levelDB[currentMap].whichLevel[loopItz].prereqLoc == 3) {
							tempTransform.position = mapIcons[DB.levelDB[currentMap].whichLevel[loopItz].prereq].position + new Vector3(DB.levelDB[currentMap].mapScale, 0, 0);
							mapElement = (GameObject)Instantiate(Resources.Load("MapElements/lightStick3"));
							mapStick = mapElement.GetComponent<Transform>();
							mapStick.position = tempTransform.position;
						}
						mapStick.parent = mapGeo;
					}
					
					// Dependent icons are stored in mapIcons like roots, so they can serve as
					// prerequisites for entries that come later.
					mapIcons[loopItz] = tempTransform;
				
					var junkSlot = 0;
					
					// GET FIRST GAP
					for(junkSlot = 0; junkSlot < mapJunk.Length; junkSlot++) {
						// The stick goes into the first empty mapJunk slot. Setting junkSlot to
						// the array length ends the loop after one store. If every slot is taken,
						// the stick is not recorded and the next redraw does not destroy it.
						if(mapJunk[junkSlot] == null) {
							mapJunk[junkSlot] = mapStick;
							junkSlot = mapJunk.Length;
						}
					}
				}
			}
		} else if (activeMenu == 8) { // KEEP
			for(loopItz = 0; loopItz < DB.reserves.Length; loopItz++) {
				// Each reserves entry is a partyDB index, and -1 marks an empty keep slot.
				// keepIcons and keepLevels must be at least as long as reserves.
				if(DB.reserves[loopItz] == -1) {
					keepIcons[loopItz].enabled = false;
					keepLevels[loopItz].text = "";
				} else {
					keepIcons[loopItz].enabled = true;
					keepIcons[loopItz].material.mainTexture = (Texture)Resources.Load(DB.partyDB[DB.reserves[loopItz]].icon);
					// The level is shown without a space after the prefix, so level 12 reads
					// "Lv.12".
					keepLevels[loopItz].text = "Lv."+ DB.partyDB[DB.reserves[loopItz]].level;
				}
			}
		}
	}
}
