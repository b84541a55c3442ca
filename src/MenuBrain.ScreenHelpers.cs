/*
 * Lays out the menu scene's 3D party portraits and character-sheet models, clears each menu's
 * description panel, and opens the upgrade and vendor confirmation windows, all keyed on the
 * shared activeMenu value. Objects are hidden by raising them to y = 5 and shown by moving them to
 * a menu-specific spot, so each routine first hides a whole set and then reveals the chosen ones.
 * selectedPlayer, set in InitialPartySelection, indexes party data and sheet models for
 * updateWeapons and the bonus calculators, so it must hold a valid index before those run.
 * resetMenus chains the description clear, party selection, inventory refresh and portrait layout,
 * then resyncs the gold display.
 */
using UnityEngine;

public partial class MenuBrain : MonoBehaviour
{
	/// <summary>
	/// Handles menus 1, 2, 3 and 8; any other activeMenu leaves the portraits where they are. The
	/// branches differ only in the leader's x. For example, in menu 2 the leader sits at x = -43.19
	/// and the fourth member at -43.19 + 3.75 = -39.44.
	/// </summary>
	public  virtual void UpdatePartyPortraits() {
		int i = 0;
		if (activeMenu == 1) {
			i = 0;
			// Raises every portrait to y = 5 while keeping its x and z, so characters who have
			// left the party stay out of view.
			while (i < portraitModels.Length) {
				Vector3 pos = portraitModels[i].position;
				portraitModels[i].position = new Vector3(pos.x, 5, pos.z);
				i++;
			}
			// party[0] is used without a -1 check, so the leader slot must hold a valid portrait
			// index. Slots 1 to 3 are skipped when they hold -1.
			portraitModels[DB.party[0]].position = new Vector3(-3.19f, 1.507101f, 1.8f);
			// Each offset is measured from the leader's new position, which spaces the members
			// 1.25 apart along x.
			if (DB.party[1] != -1) portraitModels[DB.party[1]].position = portraitModels[DB.party[0]].position + new Vector3(1.25f, 0, 0);
			if (DB.party[2] != -1) portraitModels[DB.party[2]].position = portraitModels[DB.party[0]].position + new Vector3(2.5f, 0, 0);
			if (DB.party[3] != -1) portraitModels[DB.party[3]].position = portraitModels[DB.party[0]].position + new Vector3(3.75f, 0, 0);
		} else if (activeMenu == 2) {
			i = 0;
			while (i < portraitModels.Length) {
				Vector3 pos = portraitModels[i].position;
				portraitModels[i].position = new Vector3(pos.x, 5, pos.z);
				i++;
			}
			portraitModels[DB.party[0]].position = new Vector3(-43.19f, 1.507101f, 1.8f);
			if (DB.party[1] != -1) portraitModels[DB.party[1]].position = portraitModels[DB.party[0]].position + new Vector3(1.25f, 0, 0);
			if (DB.party[2] != -1) portraitModels[DB.party[2]].position = portraitModels[DB.party[0]].position + new Vector3(2.5f, 0, 0);
			if (DB.party[3] != -1) portraitModels[DB.party[3]].position = portraitModels[DB.party[0]].position + new Vector3(3.75f, 0, 0);
		} else if (activeMenu == 3) {
			i = 0;
			while (i < portraitModels.Length) {
				Vector3 pos = portraitModels[i].position;
				portraitModels[i].position = new Vector3(pos.x, 5, pos.z);
				i++;
			}
			portraitModels[DB.party[0]].position = new Vector3(-63.19f, 1.507101f, 1.8f);
			if (DB.party[1] != -1) portraitModels[DB.party[1]].position = portraitModels[DB.party[0]].position + new Vector3(1.25f, 0, 0);
			if (DB.party[2] != -1) portraitModels[DB.party[2]].position = portraitModels[DB.party[0]].position + new Vector3(2.5f, 0, 0);
			if (DB.party[3] != -1) portraitModels[DB.party[3]].position = portraitModels[DB.party[0]].position + new Vector3(3.75f, 0, 0);
		} else if (activeMenu == 8) {
			i = 0;
			while (i < portraitModels.Length) {
				Vector3 pos = portraitModels[i].position;
				portraitModels[i].position = new Vector3(pos.x, 5, pos.z);
				i++;
			}
			portraitModels[DB.party[0]].position = new Vector3(-103.19f, 1.507101f, 1.8f);
			if (DB.party[1] != -1) portraitModels[DB.party[1]].position = portraitModels[DB.party[0]].position + new Vector3(1.25f, 0, 0);
			if (DB.party[2] != -1) portraitModels[DB.party[2]].position = portraitModels[DB.party[0]].position + new Vector3(2.5f, 0, 0);
			if (DB.party[3] != -1) portraitModels[DB.party[3]].position = portraitModels[DB.party[0]].position + new Vector3(3.75f, 0, 0);
		}
	}

	/// <summary>
	/// Chooses whose character sheet opens first. Menus 1 and 3 use the party leader. Menu 4 uses
	/// the first character who is not recruited and whose available flag equals wantAvailable.
	/// Other menus change nothing here.
	/// </summary>
	public  virtual void InitialPartySelection() {
		bool wantAvailable = true;
		int i = 0;
		if (activeMenu == 1) {
			// Puts the selection marker on the first portrait button, matching the leader chosen
			// on the next line.
			partySelect.position = portraitButtons[0].position;
			selectedPlayer = DB.party[0];
			i = 0;
			while (i < characterSheetModels.Length) {
				Vector3 pos = characterSheetModels[i].position;
				characterSheetModels[i].position = new Vector3(pos.x, 5, pos.z);
				i++;
			}
			// The x of closeupGroup picks which menu's sheet area the close-up group sits in; its
			// y and z are kept.
			float groupX = 0;
			Vector3 groupPos = closeupGroup.position;
			closeupGroup.position = new Vector3(groupX, groupPos.y, groupPos.z);
			float modelY = -0.57f;
			Vector3 modelPos = characterSheetModels[selectedPlayer].position;
			characterSheetModels[selectedPlayer].position = new Vector3(modelPos.x, modelY, modelPos.z);
			nameText.text = DB.partyDB[selectedPlayer].playerName;
			updateWeapons();
		} else if (activeMenu == 3) {
			partySelect.position = portraitButtons2[0].position;
			selectedPlayer = DB.party[0];
			i = 0;
			while (i < characterSheetModels.Length) {
				Vector3 pos = characterSheetModels[i].position;
				characterSheetModels[i].position = new Vector3(pos.x, 5, pos.z);
				i++;
			}
			float groupX = -61.50193f;
			Vector3 groupPos = closeupGroup.position;
			closeupGroup.position = new Vector3(groupX, groupPos.y, groupPos.z);
			float modelY = -0.66f;
			Vector3 modelPos = characterSheetModels[selectedPlayer].position;
			characterSheetModels[selectedPlayer].position = new Vector3(modelPos.x, modelY, modelPos.z);
			// characterClass is used here as a 1-based index, hence the -1 when indexing powerDB.
			classText.Printout(DB.partyDB[selectedPlayer].playerName + " - Level " + DB.partyDB[selectedPlayer].level.ToString() + " " + DB.powerDB[DB.partyDB[selectedPlayer].characterClass-1].whichClass);
			updateWeapons();
		} else if (activeMenu == 4) {
			selectedPlayer = -1;
			i = 0;
			while (i < DB.partyDB.Length) {
				// Setting i to Length ends the loop right after a match, so the lowest matching
				// index wins. If nothing matches, selectedPlayer stays -1.
				if (!DB.partyDB[i].recruited && DB.partyDB[i].available == wantAvailable) {
					selectedPlayer = i;
					i = DB.partyDB.Length;
				}
				i++;
			}
			i = 0;
			while (i < characterSheetModels.Length) {
				Vector3 pos = characterSheetModels[i].position;
				characterSheetModels[i].position = new Vector3(pos.x, 5, pos.z);
				i++;
			}
			// With no candidate, every sheet model stays hidden and updateWeapons is not called,
			// because it would index arrays with -1.
			if (selectedPlayer != -1) {
				float groupX = -80;
				Vector3 groupPos = closeupGroup.position;
				closeupGroup.position = new Vector3(groupX, groupPos.y, groupPos.z);
				float modelY = -0.57f;
				Vector3 modelPos = characterSheetModels[selectedPlayer].position;
				characterSheetModels[selectedPlayer].position = new Vector3(modelPos.x, modelY, modelPos.z);
				updateWeapons();
			}
		}
	}

	/// <summary>
	/// Rebuilds the weapon and shield objects attached to the selected sheet model.
	/// characterSheetWeapons slots 0 and 1 hold the spawned objects, and both are destroyed first
	/// so repeated calls do not pile up copies.
	/// </summary>
	public  virtual void updateWeapons() {
		if (characterSheetWeapons[0]) Destroy(characterSheetWeapons[0]);
		if (characterSheetWeapons[1]) Destroy(characterSheetWeapons[1]);
		// gear[0] is the held item. A model name of "none" means nothing is spawned for slot 0.
		if (DB.itemDB[DB.partyDB[selectedPlayer].gear[0]].ingameModel != "none") {
			// Loads the prefab from Resources by path and parents it under the hand mount. Zero
			// local position and rotation and a unit scale make it sit exactly on the mount.
			characterSheetWeapons[0] = (GameObject)Instantiate(Resources.Load(DB.itemDB[DB.partyDB[selectedPlayer].gear[0]].ingameModel));
			characterSheetWeapons[0].transform.parent = characterSheetModels[selectedPlayer].Find("arm_l/weapon");
			characterSheetWeapons[0].transform.localPosition = new Vector3(0, 0, 0);
			characterSheetWeapons[0].transform.localEulerAngles = new Vector3(0, 0, 0);
			characterSheetWeapons[0].transform.localScale = new Vector3(1, 1, 1);
			// A ranger carries a second copy of the same weapon in the right hand, in slot 1.
			if (DB.partyDB[selectedPlayer].characterClass == CharClass.RANGER) {
				characterSheetWeapons[1] = (GameObject)Instantiate(Resources.Load(DB.itemDB[DB.partyDB[selectedPlayer].gear[0]].ingameModel));
				characterSheetWeapons[1].transform.parent = characterSheetModels[selectedPlayer].Find("arm_r/weapon2");
				characterSheetWeapons[1].transform.localPosition = new Vector3(0, 0, 0);
				characterSheetWeapons[1].transform.localEulerAngles = new Vector3(0, 0, 0);
				characterSheetWeapons[1].transform.localScale = new Vector3(1, 1, 1);
			}
		}
		// Fighters and paladins overwrite slot 1 with a shield. If a ranger ever also met one of
		// these checks, the second weapon would no longer be tracked.
		if (DB.partyDB[selectedPlayer].characterClass == CharClass.FIGHTER && DB.partyDB[selectedPlayer].playerName == "Shepherd") {
			characterSheetWeapons[1] = (GameObject)Instantiate(Resources.Load("Weapons/shield1"));
			characterSheetWeapons[1].transform.parent = characterSheetModels[selectedPlayer].Find("shield");
			characterSheetWeapons[1].transform.localPosition = new Vector3(0, 0, 0);
			characterSheetWeapons[1].transform.localEulerAngles = new Vector3(0, 0, 0);
			characterSheetWeapons[1].transform.localScale = new Vector3(1, 1, 1);
		} else if (DB.partyDB[selectedPlayer].characterClass == CharClass.FIGHTER) {
			characterSheetWeapons[1] = (GameObject)Instantiate(Resources.Load("Weapons/shield2"));
			characterSheetWeapons[1].transform.parent = characterSheetModels[selectedPlayer].Find("shield");
			characterSheetWeapons[1].transform.localPosition = new Vector3(0, 0, 0);
			characterSheetWeapons[1].transform.localEulerAngles = new Vector3(0, 0, 0);
			characterSheetWeapons[1].transform.localScale = new Vector3(1, 1, 1);
		} else if (DB.partyDB[selectedPlayer].characterClass == CharClass.PALADIN) {
			characterSheetWeapons[1] = (GameObject)Instantiate(Resources.Load("Weapons/pallyShield"));
			characterSheetWeapons[1].transform.parent = characterSheetModels[selectedPlayer].Find("shield");
			characterSheetWeapons[1].transform.localPosition = new Vector3(0, 0, 0);
			characterSheetWeapons[1].transform.localEulerAngles = new Vector3(0, 0, 0);
			characterSheetWeapons[1].transform.localScale = new Vector3(1, 1, 1);
		}
	}

	/// <summary>
	/// Order matters here: InitialPartySelection sets selectedPlayer before the inventory and
	/// portraits are refreshed.
	/// </summary>
	public  virtual void resetMenus() {
		clearDescriptionBox();
		InitialPartySelection();
		UpdateInventory();
		UpdatePartyPortraits();
		// Hides the select marker the same way as the other objects, by raising it to y = 5.
		int hiddenY = 5;
		Vector3 pos = select.position;
		select.position = new Vector3(pos.x, hiddenY, pos.z);
		// Sets displayGold equal to DB.gold so the shown amount and the stored amount match after
		// a reset.
		displayGold = DB.gold;
		goldText.text = DB.gold.ToString();
	}
	
	/// <summary>
	/// Empties the description panel for menus 1, 2, 3 and 5. Menus 1 and 2 also hide all 8
	/// merchant arrows, and menu 2 hides 4 portrait covers and resets the cost label's x.
	/// </summary>
	public  virtual void clearDescriptionBox() {
		int i = 0;
		if (activeMenu == 1) {
			Vector3 buttonPos = upgradeButton.position;
			upgradeButton.position = new Vector3(buttonPos.x, 5, buttonPos.z);
			itemNameText.Printout(string.Empty);
			itemDescText.Printout(string.Empty);
			priceIcon.enabled = false;
			anvilIcon.enabled = false;
			powerIcon.enabled = false;
			defenseIcon.enabled = false;
			itemPowerText.Printout(string.Empty);
			priceText.Printout(string.Empty);
			
			i = 0;
			while (i < 8) {
				Vector3 arrowPos = merchantArrows[i].position;
				merchantArrows[i].position = new Vector3(arrowPos.x, 5, arrowPos.z);
				i++;
			}
		} else if (activeMenu == 2) {
			Vector3 buttonPos = vendorButton.position;
			vendorButton.position = new Vector3(buttonPos.x, 5, buttonPos.z);
			itemNameText2.Printout(string.Empty);
			itemDescText2.Printout(string.Empty);
			priceIcon2.enabled = false;
			powerIcon2.enabled = false;
			defenseIcon2.enabled = false;
			itemPowerText2.Printout(string.Empty);
			priceText2.Printout(string.Empty);
			
			i = 0;
			while (i < 4) {
				Vector3 coverPos = portraitCovers[i].position;
				portraitCovers[i].position = new Vector3(coverPos.x, 5, coverPos.z);
				i++;
			}
			i = 0;
			while (i < 8) {
				Vector3 arrowPos = merchantArrows[i].position;
				merchantArrows[i].position = new Vector3(arrowPos.x, 5, arrowPos.z);
				i++;
			}
			
			float costX = 0.4446212f;
			Vector3 costPos = costLocation.localPosition;
			costLocation.localPosition = new Vector3(costX, costPos.y, costPos.z);
		} else if (activeMenu == 3) {
			skillNameText.Printout(string.Empty);
			skillDescText.Printout(string.Empty);
		} else if (activeMenu == 5) {
			levelNameText.Printout(string.Empty);
			// Menu 5 shows a prompt rather than a blank description.
			levelDescText.Printout("    Tap a location on the map to proceed!");
		}
	}
	
	/// <summary>
	/// Shows the window by dropping it to y = 0 and playing "enter". A whichSlotSelected of 0 to 19
	/// is an inventory slot; 20 and above map to gear slots, so 20 gives gear[0].
	/// </summary>
	public  virtual void showUpgradeWindow() {
		int whichItem;
		Vector3 windowPos = upgradeWindow.position;
		upgradeWindow.position = new Vector3(windowPos.x, 0, windowPos.z);
		upgradeWindowAnim.Play("enter");
		whichItem = -1;
		if (whichSlotSelected <= 19) {
			whichItem = DB.inventory[whichSlotSelected];
		} else {
			whichItem = DB.partyDB[selectedPlayer].gear[whichSlotSelected - 20];
		}
		// Shows current gold and the upgrade cost on two lines. The cost is 1.5 times the sell
		// price of the item's upgrade, rounded. For example, a sell price of 30 gives 45.
		upgradeWindowText.text = DB.gold + "\n" + Mathf.RoundToInt(DB.itemDB[DB.itemDB[whichItem].upgrade].sellPrice * 1.5f);
		// The icon shown is the current item's, not the upgrade's.
		upgradeWindowIcon.material.mainTexture = (Texture)Resources.Load(DB.itemDB[whichItem].icon);
	}

	/// <summary>
	/// Uses the same slot scheme as showUpgradeWindow, except that slots from 20 up index the
	/// merchant's stock. An inventory slot means selling and a merchant slot means buying.
	/// </summary>
	public  virtual void showVendorWindow() {
		int whichItem;
		Vector3 windowPos = vendorWindow.position;
		vendorWindow.position = new Vector3(windowPos.x, 0, windowPos.z);
		vendorWindowAnim.Play("enter");
		whichItem = -1;
		if (whichSlotSelected <= 19) {
			whichItem = DB.inventory[whichSlotSelected];
			// Sale price is half the sell price, using integer division, so 25 gives 12.
			vendorWindowPrice.text = (DB.itemDB[whichItem].sellPrice/2).ToString();
			vendorWindowText.text = "Sell this item?";
			vendorWindowText2.text = "Sell price:";
		} else {
			whichItem = DB.merchant[whichSlotSelected - 20];
			// Buying costs the full sell price.
			vendorWindowPrice.text = DB.itemDB[whichItem].sellPrice.ToString();
			vendorWindowText.text = "Buy this item?";
			vendorWindowText2.text = "Purchase cost:";
		}
		vendorWindowName.text = DB.itemDB[whichItem].itemName;
		vendorWindowIcon.material.mainTexture = (Texture)Resources.Load(DB.itemDB[whichItem].icon);
	}

	/// <summary>
	/// Follows the device only into the two landscape orientations. Portrait, face up, face down
	/// and unknown leave the screen orientation unchanged.
	/// </summary>
	public  virtual void orientScreen() {
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		} else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
	}

	/// <summary>
	/// Adds up the power of gear slots 2 and 3 when the item id is between 12 and 17 inclusive. For
	/// example, gear[2] = 14 with power 3 and gear[3] = 5 gives a bonus of 3.
	/// </summary>
	public  virtual int calculatePowerBonus() {
		int bonus = 0;
		int j = 0;
		for (j = 2; j <= 3; j++) if (DB.partyDB[selectedPlayer].gear[j] >= 12 && DB.partyDB[selectedPlayer].gear[j] <= 17) bonus += DB.itemDB[DB.partyDB[selectedPlayer].gear[j]].power;
		return bonus;
	}

	/// <summary>
	/// Works like calculatePowerBonus but counts item ids 24 to 26, and also reads the itemDB power
	/// field.
	/// </summary>
	public  virtual int calculateArmorBonus() {
		int bonus = 0;
		int j = 0;
		for (j = 2; j <= 3; j++) if (DB.partyDB[selectedPlayer].gear[j] >= 24 && DB.partyDB[selectedPlayer].gear[j] <= 26) bonus += DB.itemDB[DB.partyDB[selectedPlayer].gear[j]].power;
		return bonus;
	}

	/// <summary>
	/// Saves the playback position when paused. On resume, music restarts only if a clip is
	/// assigned and music is enabled.
	/// </summary>
	public  virtual void OnApplicationPause(bool paused) {
		if (paused) {
			musicTime = BGMusic .time;
		} else if (BGMusic.clip != null && DB.musicEnabled) {
			BGMusic.Play();
			// Setting time after Play resumes from the saved point instead of the start of the
			// clip.
			BGMusic.time = musicTime;
		}
	}

	/// <summary>
	/// Finds the highest level among recruited characters, with a floor of 1, then marks every
	/// character at or below that level as available. For example, recruited levels 3 and 5 give 5,
	/// so a level-4 character becomes available and a level-6 one does not. Nothing here ever
	/// clears availability.
	/// </summary>
	public  virtual void unlockPlayableCharacters() {
		int level = 1;
		int i = 0;
		for (i = 0; i < DB.partyDB.Length; i++) if (DB.partyDB[i].level > level && DB.partyDB[i].recruited) level = DB.partyDB[i].level;
		for (i = 0; i < DB.partyDB.Length; i++) if (level >= DB.partyDB[i].level && DB.partyDB[i].available == false) DB.partyDB[i].available = true;
	}

	public  virtual void Main() {}
}
