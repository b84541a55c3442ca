using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class MenuBrain : MonoBehaviour {

public Database DB;

public Transform merchantArrowsRoot;
public Transform[] merchantArrows;

public Transform tutorialText;
public TextMesh tutorialTextText;
public Renderer tutorialTextBG;
public int whichTutorial;
public string[] tutorialStrings;

public Renderer[] keepIcons;
public Transform[] portraitButtons3;
public TextMesh[] keepLevels;

public Transform loadingText;

public Transform battleButton;
public Renderer litSword;
public int currentMap;
public Transform[] mapIcons;
public Transform[] mapJunk;
public Transform mapGeo;
public Animation mapAnim;
public TextMesh mapNameText;
public TextPrint levelNameText;
public TextPrint levelDescText;

public Renderer[] recruitGearIcons;
public TextPrint recruitNameText;
public TextPrint recruitDescText;
public TextPrint recruitPriceText;
public TextPrint recruitClassText;
public TextMesh goldText3;
public TextMesh powerText2;
public TextMesh armorText2;
public TextMesh recruitNameSmall;
public Renderer recruitCoinIcon;
public Animation hireButtonAnim;
public Transform hireScreen;
public Animation hireScreenAnim;
public TextMesh hireScreenText;
public TextPrint skillNameText;
public TextPrint skillDescText;
public TextPrint classText;
public Transform[] portraitButtons2;
public Transform closeupGroup;
public Renderer[] litLines;
public Transform[] litSticks;
public Renderer[] skillIcons;
public Transform[] skillGreyouts;
public TextMesh goldText2;
public TextPrint itemNameText2;
public TextPrint itemDescText2;
public Renderer[] inventoryIcons2;
public Renderer priceIcon2;
public Renderer powerIcon2;
public Renderer defenseIcon2;
public TextPrint itemPowerText2;
public TextPrint priceText2;
public Transform[] portraitCovers;

public Transform costLocation;
public Transform vendorButton;
public Animation vendorButtonAnim;
public Renderer vendorButtonLight;
public Transform upgradeButton;
public Renderer upgradeButtonLight;

public TextMesh powerText;
public TextMesh armorText;
public TextMesh goldText;
public TextMesh nameText;
public TextPrint itemNameText;
public TextPrint itemDescText;
public Renderer[] inventoryIcons;

public Camera cameraLens;
public Transform cameraTransform;
public Animation wiperAnim;
public LayerMask itemMask;
public LayerMask partyMask;
public LayerMask upgradeMask;
public LayerMask cancelMask;
public LayerMask okayMask;
public LayerMask exitMask;

public Transform select;
public Animation selectAnim;
public Transform partySelect;
public Animation partySelectAnim;
public Transform heldIcon;
public Renderer heldIconRenderer;
public Renderer priceIcon;
public Renderer anvilIcon;
public Renderer powerIcon;
public Renderer defenseIcon;
public TextPrint itemPowerText;
public TextPrint priceText;
public Transform[] portraitModels;
public Transform[] characterSheetModels;
public GameObject[] characterSheetWeapons;
public Transform[] portraitButtons;
public Transform[] redSquares;
public Renderer[] equipArrows;

public bool audioFade;

private float draggingThreshold = 20.0f;
private int pickedUpSlot = -1;
private float itemResetTimer;
private float displayGold;
public int selectedPlayer;

public AudioSource[] sounds;

public int activeMenu; // 0 = main, 1 = inventory, 2 = merchant, 3 = skills, 4 = tavern, 5 = map, 6 = load, 7 = intro, 8 = keep, 9 = tutorial

public Transform battleStartEffect;
public Animation battleStartAnim;
public Renderer musicRenderer;
public Renderer soundRenderer;
public Renderer[] saveSlotRenderers;

public void Awake () {
	// The drag threshold scales with screen width: a 1920-pixel-wide screen gives 1920 / 30 = 64
	// pixels.
	draggingThreshold = Screen.width / 30.0f;
	// A GameObject with this exact name must exist in the scene, otherwise Find returns null and
	// the next line throws.
	DB = GameObject.Find("**DATABASE").GetComponent<Database>();
	
	// On a fresh boot the load screen comes up first. Otherwise the main menu fades in and any
	// pending tutorial or reminder takes over input.
	if (DB.freshBoot == true) {
		activeMenu = 6;
		updateLoadScreen();
		// PlayerPrefs key "cleansave" equal to 2 marks that slot 4 has been written once. Without
		// this, the first run would have nothing to read back when the load screen later loads
		// slot 4.
		if (PlayerPrefs.GetInt("cleansave") != 2) {
			PlayerPrefs.SetInt("cleansave", 2);
			DB.whichSaveSlot = 4;
			DB.save();
		}
	} else {
		fadeInMainMenu.enabled = true;
		if (DB.tutorial == true) {
			DB.currentMap = 0;
			whichTutorial = 0;
			var newY = 0.7f;
			var tempLocation = tutorialText.localPosition;
			tempLocation.y = newY;
			tutorialText.localPosition = tempLocation;
			tutorialTextBG.enabled = true;
			tutorialTextText.text = tutorialStrings[0];
			activeMenu = 9;
		} else if (DB.level5reminder == 1) {
			// Only the four party slots are checked, and -1 marks an empty slot. One member at
			// level 5 or higher is enough.
			bool armyIsFiveOrHigher = false;
			for (int i = 0; i < 4; i++) {
				if (DB.party[i] != -1) {
					if (DB.partyDB[DB.party[i]].level >= 5) {
						armyIsFiveOrHigher = true;
					}
				}
			}
			if (armyIsFiveOrHigher) {
				// The reminder flag is cleared before the prompt is shown, so the prompt appears
				// once per save.
				DB.level5reminder = 0;
				whichTutorial = 13;
				var newY2 = 0.7f;
				var tempLocation2 = tutorialText.localPosition;
				tempLocation2.y = newY2;
				tutorialText.localPosition = tempLocation2;
				tutorialTextBG.enabled = true;
				tutorialTextText.text = tutorialStrings[13];
				activeMenu = 9;
			}
		}
		// The tutorial flag is cleared and saved straight away, so it does not reappear on the
		// next entry to this scene even when the player quits mid-prompt.
		DB.tutorial = false;
		// The local map index is copied from the database. mapInput itself reads and steps
		// DB.currentMap.
		currentMap = DB.currentMap;
		DB.save();
	}
	
	BoxCollider tempBC;
	// The loop counts 24, 28, 12 and 12 must not exceed the lengths of the matching arrays, or
	// AddComponent runs past the end. The colliders are what the raycasts in the input handlers
	// hit.
	for (int i = 0; i < 24; i++) {
		tempBC = inventoryIcons[i].gameObject.AddComponent<BoxCollider>();
		tempBC.size = new Vector3(1.3f, 1.3f, 0.1f);
	}
	for (int i = 0; i < 28; i++) {
		tempBC = inventoryIcons2[i].gameObject.AddComponent<BoxCollider>();
		tempBC.size = new Vector3(1.3f, 1.3f, 0.1f);
	}
	for (int i = 0; i < 12; i++) {
		tempBC = skillIcons[i].gameObject.AddComponent<BoxCollider>();
		tempBC.size = new Vector3(1.3f, 1.3f, 0.1f);
	}
	for (int i = 0; i < 12; i++) {
		tempBC = keepIcons[i].gameObject.AddComponent<BoxCollider>();
		// Keep icons get a slightly smaller 1.1 box than the 1.3 used for item and skill icons.
		tempBC.size = new Vector3(1.1f, 1.1f, 0.1f);
	}
	
	// The select clip is put on layer 1 and blended additively, so it plays over the narrator's
	// base animation instead of replacing it.
	narratorAnim["select"].layer = 1;
	narratorAnim["select"].blendMode = AnimationBlendMode.Additive;
	
	// Volumes are applied before any sound can play, so a disabled setting is silent from the
	// first frame.
	muteSoundEffects();
	if (DB.musicEnabled == true) {
		BGMusic.Play();
	} else {
		// An alpha of 0.3 dims the music toggle to show it is off. The sound toggle below uses the
		// same value.
		var tempAlpha = 0.3f;
		var tempColor = musicRenderer.material.color;
		tempColor.a = tempAlpha;
		musicRenderer.material.color = tempColor;
	}
	if (DB.soundEnabled == false) {
		var tempSoundAlpha = 0.3f;
		var tempSoundColor = soundRenderer.material.color;
		tempSoundColor.a = tempSoundAlpha;
		soundRenderer.material.color = tempSoundColor;
	}
}

/// <summary>
/// Every source in sounds is set to 0 or 1 together. Any per-source volume set in the editor is
/// overwritten.
/// </summary>
public void muteSoundEffects () {
	if (DB.soundEnabled == false) {
		for (int i = 0; i < sounds.Length; i++) sounds[i].volume = 0;
	} else if (DB.soundEnabled == true) {
		for (int i = 0; i < sounds.Length; i++) sounds[i].volume = 1;
	}
}

/// <summary>
/// A fresh coroutine is started on every frame for the active screen. Repeat handling of one press
/// is held off by touchState, and overlapping transitions are held off by avoidDoubleTap, not by
/// the number of coroutines running.
/// </summary>
public void Update () {
	// The codes are the same as in the activeMenu field comment. 7 and 9 run as plain calls
	// because their handlers never wait.
	if (activeMenu == 0) StartCoroutine(mainInput());
	else if (activeMenu == 1) StartCoroutine(inventoryInput());
	else if (activeMenu == 2) StartCoroutine(storeInput());
	else if (activeMenu == 3) StartCoroutine(skillsInput());
	else if (activeMenu == 4) StartCoroutine(tavernInput());
	else if (activeMenu == 5) StartCoroutine(mapInput());
	else if (activeMenu == 6) StartCoroutine(loadInput());
	else if (activeMenu == 7) introSequence();
	else if (activeMenu == 8) StartCoroutine(keepInput());
	else if (activeMenu == 9) tutorialInput();
	
	// The fade runs only while the flag is set and never stops at zero. From volume 1 it reaches
	// silence after one second of frames.
	if (audioFade == true) BGMusic.volume -= Time.deltaTime;
	// Play time accumulates on every frame on every screen, including the load and tutorial
	// screens.
	DB.timePlayed += Time.deltaTime;
}

public IEnumerator inventoryInput () {
	int whichItem;
	int oldItem = 0;
	
	touchReleaseCheck = 0;
	// The count is clamped to 5, but only touch 0 is ever read.
	totalTouches = Mathf.Clamp( Input.touchCount, 0, 5 );
	var fakeTap = false;
	// A mouse press with no touches present is treated as touch 0. While the button is held,
	// touchReleaseCheck becomes 1. On the release frame it becomes 0, which lets the next click
	// register.
	if ((Input.GetMouseButton(0) && totalTouches == 0) || (Input.GetMouseButtonUp(0) && totalTouches == 0)) {
		fakeTap = true;
		totalTouches = 1;
		theFingerId = 0;
		tapPosition = Input.mousePosition;
		if (Input.GetMouseButtonUp(0)) touchReleaseCheck = 0; else touchReleaseCheck = 1;
	}
	if (totalTouches > 0) {
		// Any real touch sets touchReleaseCheck to 1. touchState only returns to 0 on a frame with
		// no touch and no mouse press.
		if (fakeTap == false) {
			touch = Input.GetTouch(0);
			touchReleaseCheck = 1;
			tapPosition = touch.position;
		}
		// touchState 0 means the press is new. Setting it to -1 makes everything below run once
		// per press, not once per frame.
		if (touchState == 0) {
			touchState = -1;
			contactPosition = tapPosition;
			tempRay = cameraLens.ScreenPointToRay (tapPosition);
			if (Physics.Raycast(tempRay, out tempHit, 100, itemMask)) {
				tempTransform = tempHit.transform;
				// The wiper clip is given 0.22 s to cover the screen before the camera jumps, so
				// the cut is hidden.
				if (tempTransform.name == "back") {
					// A second tap during the 0.22 s wait is ignored. The coroutine started on the
					// next frame sees the flag set.
					if (avoidDoubleTap == false) {
						avoidDoubleTap = true;
						sounds[4].Play();
						wiperAnim.Play("enter");
						yield return new WaitForSeconds(0.22f);
						avoidDoubleTap = false;
						activeMenu = 0;
						resetMenus();
						// The main menu sits at the origin, so all three axes are reset, not just
						// x.
						var tempFloat1 = 0;
						var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
						cameraTransform.position = tempPosition;
					}
				} else if (tempTransform.name == "empty") {}
				else {
					// Inventory slot objects must be named by their numeric index into
					// currentInventory. The names "back" and "empty" are filtered out above
					// because int.Parse would throw on them.
					whichItem = DB.currentInventory[ int.Parse(tempTransform.name) ];
					if (whichItem != -1) {
						// Without drag mode a tap only selects: it moves the highlight, refreshes
						// the info text and the better/worse arrows, and changes no data.
						if (draggingMode == false) {
							sounds[0].Play();
							pickedUpSlot = -1;
							setItemSelected (whichItem);
							select.localPosition = tempTransform.localPosition;
							whichItemSelected = whichItem;
							draggingMode = false;
							updateEquipArrows(whichItem);
							select.GetComponent<Animation>().Stop();
							select.GetComponent<Animation>().Play();
						} else {
							// In drag mode the held item is dropped into the tapped slot, and the
							// item that was there becomes the new selection. This is a swap, so no
							// item is lost.
							oldItem = DB.currentInventory [ int.Parse( tempTransform.name) ];
							DB.currentInventory[ int.Parse( tempTransform.name) ] = whichItemSelected;
							// The item records its own slot, and that must match its index in
							// currentInventory.
							DB.itemDB[whichItemSelected].slot = int.Parse( tempTransform.name );
							Vector3 yepWin;
							Vector3 nope;
							yepWin = select.localPosition;
							nope = tempTransform.localPosition;
							// Flattening z keeps the flying copy on the icon plane while it
							// tweens.
							nope.z = 0;
							Transform tempLerper;
							// Both copies are cosmetic. They are destroyed after 0.25 s, the same
							// length as their tweens, so nothing is left behind.
							tempLerper = (Transform)Instantiate(select, yepWin, Quaternion.Euler( new Vector3(0,0,0) ) );
							tempLerper.localPosition = yepWin;
							tempLerper.parent = tempTransform.transform.parent;
							tempLerper.localScale = new Vector3(1.3f, 1.3f, 1.3f);
							LeanTween.move(tempLerper.gameObject, nope, 0.25f).setEase(LeanTweenType.easeOutQuad);
							Destroy (tempLerper.gameObject, 0.25f);
							
							Transform tempLerper2;
							tempLerper2 = ((GameObject)Instantiate(tempTransform.gameObject, nope, Quaternion.Euler( new Vector3(0,0,0) ) )).transform;
							tempLerper2.parent = tempTransform.transform.parent;
							tempLerper2.localScale = new Vector3(1.3f, 1.3f, 1.3f);
							tempLerper2.localPosition = nope;
							LeanTween.scale(tempLerper2.gameObject, new Vector3(1.6f,1.6f,1.6f), 0.25f).setEase(LeanTweenType.easeInCirc);
							Destroy (tempLerper2.gameObject, 0.25f);
							
							equipArrows[0].enabled = false;
							equipArrows[1].enabled = false;
							DB.updateStats( DB.party[selectedPlayer] );
							sounds[1].Play();
							// From here on the item that was swapped out is the selection, and it
							// may be -1 when the slot was empty.
							whichItemSelected = oldItem;
							if (oldItem != -1) { updateEquipArrows( oldItem ); }
							// 9999 on every axis parks the held icon out of view instead of
							// disabling it.
							var extreme = new Vector3(9999, 9999, 9999 );
							heldIcon.position = extreme;
							setItemSelected ( oldItem );
							setPortraitPower ( DB.party[selectedPlayer], selectedPlayer );
							setPortraitGear ( DB.party[selectedPlayer], selectedPlayer );
						}
					} else if (draggingMode == true && whichItem == -1) {
						sounds[0].Play();
						DB.currentInventory[ int.Parse( tempTransform.name) ] = whichItemSelected;
						DB.itemDB[whichItemSelected].slot = int.Parse( tempTransform.name );
						Vector3 yep1;
						Vector3 nope1;
						yep1 = select.localPosition;
						nope1 = tempTransform.localPosition;
						Transform tempLerper3;
						tempLerper3 = (Transform)Instantiate(select, yep1, Quaternion.Euler( new Vector3(0,0,0) ) );
						tempLerper3.parent = tempTransform.transform.parent;
						tempLerper3.localScale = new Vector3(1.3f, 1.3f, 1.3f);
						LeanTween.move(tempLerper3.gameObject, nope1, 0.25f).setEase(LeanTweenType.easeOutQuad);
						Destroy (tempLerper3.gameObject, 0.25f);
						equipArrows[0].enabled = false;
						equipArrows[1].enabled = false;
						var extreme1 = new Vector3(9999, 9999, 9999 );
						heldIcon.position = extreme1;
						setItemSelected ( oldItem );
						setPortraitPower ( DB.party[selectedPlayer], selectedPlayer );
						setPortraitGear ( DB.party[selectedPlayer], selectedPlayer );
					}
				}
			}
			
			
			// This is checked again because the back button above may already have left this
			// screen.
			if (activeMenu == 1) {
				tempRay = cameraLens.ScreenPointToRay (tapPosition);
				if (Physics.Raycast(tempRay, out tempHit, 100, partyMask)) {
					tempTransform = tempHit.transform;
					// Portrait buttons must be named p1 to p4. Any other name on partyMask keeps
					// the previous selectedPlayer.
					if (tempTransform.name == "p1") selectedPlayer = 0;
					else if (tempTransform.name == "p2") selectedPlayer = 1;
					else if (tempTransform.name == "p3") selectedPlayer = 2;
					else if (tempTransform.name == "p4") selectedPlayer = 3;
					partySelect.localPosition = tempTransform.localPosition;
					partySelect.GetComponent<Animation>().Stop();
					partySelect.GetComponent<Animation>().Play();
					// All portraits are pushed back to z = -1.02 and the chosen one comes forward
					// to -1. The 0.02 gap decides which model draws in front.
					for (int i = 0; i < 4; i++) {
						var modelPosition = portraitModels[i].localPosition;
						modelPosition.z = -1.02f;
						portraitModels[i].localPosition = modelPosition;
					}
					var selectedPosition = portraitModels[selectedPlayer].localPosition;
					selectedPosition.z = -1;
					portraitModels[selectedPlayer].localPosition = selectedPosition;
					
					// The squares are bright only while something is selected. Inside each branch,
					// the class flags of the chosen character override that alpha.
					float alpha = 0.25f;
					if (whichItemSelected != -1) alpha = 1;
					var tempColor = new Color(1, 1, 1, alpha);
					// Each item type lights a different grouping of the eight red squares from the
					// same class flags. A weapon maps class1 to 0-2, class2 to 3-5 and class3 to
					// 6-7. A ring uses one square for each of class1 to class5, with class5 also
					// covering 5-7. Armor uses pairs for class1 to class4.
					if (DB.itemDB[ whichItemSelected ].itemType == "weapon") {
						if (DB.partyDB[ DB.party[selectedPlayer] ].class1 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[0].GetComponent<Renderer>().material.color = tempColor;
						redSquares[1].GetComponent<Renderer>().material.color = tempColor;
						redSquares[2].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class2 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[3].GetComponent<Renderer>().material.color = tempColor;
						redSquares[4].GetComponent<Renderer>().material.color = tempColor;
						redSquares[5].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class3 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[6].GetComponent<Renderer>().material.color = tempColor;
						redSquares[7].GetComponent<Renderer>().material.color = tempColor;
					} else if (DB.itemDB[ whichItemSelected ].itemType == "ring") {
						if (DB.partyDB[ DB.party[selectedPlayer] ].class1 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[0].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class2 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[1].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class3 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[2].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class4 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[3].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class5 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[4].GetComponent<Renderer>().material.color = tempColor;
						redSquares[5].GetComponent<Renderer>().material.color = tempColor;
						redSquares[6].GetComponent<Renderer>().material.color = tempColor;
						redSquares[7].GetComponent<Renderer>().material.color = tempColor;
					} else if (DB.itemDB[ whichItemSelected ].itemType == "armor") {
						if (DB.partyDB[ DB.party[selectedPlayer] ].class1 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[0].GetComponent<Renderer>().material.color = tempColor;
						redSquares[1].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class2 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[2].GetComponent<Renderer>().material.color = tempColor;
						redSquares[3].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class3 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[4].GetComponent<Renderer>().material.color = tempColor;
						redSquares[5].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class4 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[6].GetComponent<Renderer>().material.color = tempColor;
						redSquares[7].GetComponent<Renderer>().material.color = tempColor;
					}
					
					// The info panel, the stats and the arrows are refreshed for the new
					// character, because the same item may compare differently against their gear.
					setItemSelected ( whichItemSelected );
					setPlayerStats ( DB.party[selectedPlayer] );
					
					updateEquipArrows(whichItemSelected);
				}
				tempRay = cameraLens.ScreenPointToRay (tapPosition);
				// Tapping the equip button puts the selected item into gear slot 0 for weapons, 1
				// for armor or 2 for rings. The piece it replaces becomes the selection, so
				// equipping works as a swap.
				if (Physics.Raycast(tempRay, out tempHit, 100, upgradeMask)) {
					avoidDoubleTap = true;
					// If the item is already in that slot, the button does nothing.
					if (DB.itemDB[ whichItemSelected ].itemType == "weapon" && DB.partyDB[ DB.party[selectedPlayer] ].gear[0] != whichItemSelected) {
						sounds[0].Play();
						// The 0.12 s pause lets the pick-up sound play before the equip sound.
						// avoidDoubleTap stays set across it.
						yield return new WaitForSeconds(0.12f);
						var oldItem2 = DB.partyDB[ DB.party[selectedPlayer] ].gear[0];
						DB.partyDB[ DB.party[selectedPlayer] ].gear[0] = whichItemSelected;
						DB.updateStats ( DB.party[selectedPlayer] );
						sounds[1].Play();
						whichItemSelected = oldItem2;
						var extreme2 = new Vector3(9999, 9999, 9999 );
						heldIcon.position = extreme2;
						setItemSelected ( oldItem2 );
						// When the slot was empty there is no item to compare, so the arrows are
						// not refreshed.
						if (oldItem2 != -1) {
							updateEquipArrows (oldItem2);
						}
					} else if (DB.itemDB[ whichItemSelected ].itemType == "ring" && DB.partyDB[ DB.party[selectedPlayer] ].gear[2] != whichItemSelected) {
						sounds[0].Play();
						yield return new WaitForSeconds(0.12f);
						var oldItem3 = DB.partyDB[ DB.party[selectedPlayer] ].gear[2];
						DB.partyDB[ DB.party[selectedPlayer] ].gear[2] = whichItemSelected;
						DB.updateStats ( DB.party[selectedPlayer] );
						sounds[1].Play();
						whichItemSelected = oldItem3;
						var extreme3 = new Vector3(9999, 9999, 9999 );
						heldIcon.position = extreme3;
						setItemSelected ( oldItem3 );
						if (oldItem3 != -1) {
							updateEquipArrows (oldItem3);
						}
					} else if (DB.itemDB[ whichItemSelected ].itemType == "armor" && DB.partyDB[ DB.party[selectedPlayer] ].gear[1] != whichItemSelected) {
						sounds[0].Play();
						yield return new WaitForSeconds(0.12f);
						var oldItem4 = DB.partyDB[ DB.party[selectedPlayer] ].gear[1];
						DB.partyDB[ DB.party[selectedPlayer] ].gear[1] = whichItemSelected;
						DB.updateStats ( DB.party[selectedPlayer] );
						sounds[1].Play();
						whichItemSelected = oldItem4;
						var extreme4 = new Vector3(9999, 9999, 9999 );
						heldIcon.position = extreme4;
						setItemSelected ( oldItem4 );
						if (oldItem4 != -1) {
							updateEquipArrows (oldItem4);
						}
					}
					avoidDoubleTap = false;
				}
			}
			
		}
	}
	// The press is released only when nothing is held, so the next tap counts as new.
	if (touchReleaseCheck == 0) touchState = 0;
	
	// keyboard
	if (Input.GetKeyDown(KeyCode.Escape)) {
		// Escape from a sub-screen goes back to the main menu, the same way as the back button but
		// with sounds[3].
		avoidDoubleTap = true;
		sounds[3].Play();
		wiperAnim.Play("enter");
		yield return new WaitForSeconds(0.22f);
		avoidDoubleTap = false;
		activeMenu = 0;
		resetMenus();
		var tempFloat1 = 0;
		var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
		cameraTransform.position = tempPosition;
	}
}

/// <summary>
/// Up arrows use merchantArrows[i] and down arrows use merchantArrows[i + 4], one pair for each of
/// the four party slots. An arrow is shown by moving it to y = 0. Hiding is left to whatever resets
/// their positions.
/// </summary>
public void updateEquipArrows (int whichItem) {
	for (int i = 0; i < 4; i++) {
		// Empty party slots (-1) get no arrow.
		if (DB.party[i] == -1) {
			continue;
		} else {
			// usableBy is indexed from 0 while characterClass starts at 1, so class 1 reads entry
			// 0.
			if (DB.itemDB[whichItem].usableBy[ DB.partyDB[DB.party[i]].characterClass - 1 ] == false) {
				continue;
			} else {
					//show arrows if the gear is better
					if (DB.itemDB[whichItem].itemType == "armor" && DB.partyDB[DB.party[i]].gear[1] == -1) {
						var floatHolder = 0;
						var vect3 = merchantArrows[i].position;
						vect3.y = floatHolder;
						merchantArrows[i].position = vect3;
					}
					else if ( (DB.itemDB[whichItem].itemType == "weapon" && DB.itemDB[whichItem].power > DB.itemDB[ DB.partyDB[ DB.party[i] ].gear[0] ].power) 
						|| (DB.itemDB[whichItem].itemType == "armor" && DB.itemDB[whichItem].power > DB.itemDB[ DB.partyDB[ DB.party[i] ].gear[1] ].power) ) {
						var floatHolder = 0;
						var vect3 = merchantArrows[i].position;
						vect3.y = floatHolder;
						merchantArrows[i].position = vect3;
					//if the gear is worse
					} else if ( (DB.itemDB[whichItem].itemType == "weapon" && DB.itemDB[whichItem].power < DB.itemDB[ DB.partyDB[ DB.party[i] ].gear[0] ].power)
						|| (DB.itemDB[whichItem].itemType == "armor" && DB.itemDB[whichItem].power < DB.itemDB[ DB.partyDB[ DB.party[i] ].gear[1] ].power) ) {
						var floatHolder = 0;
						var vect3 = merchantArrows[i + 4].position;
						vect3.y = floatHolder;
						merchantArrows[i+4].position = vect3;
					}
			}
		}
	}
}

/// <summary>
/// Each screen is a fixed camera x offset: armory 0, merchant -40, academy -60, tavern -80, keep
/// -100 and the load screen 40. The map screen uses x = 20.
/// </summary>
public IEnumerator mainInput () {
	touchReleaseCheck = 0;
	totalTouches = Mathf.Clamp( Input.touchCount, 0, 5 );
	fakeTap = false;
	if ((Input.GetMouseButton(0) && totalTouches == 0) || (Input.GetMouseButtonUp(0) && totalTouches == 0)) {
		fakeTap = true;
		totalTouches = 1;
		theFingerId = 0;
		tapPosition = Input.mousePosition;
		if (Input.GetMouseButtonUp(0)) touchReleaseCheck = 0; else touchReleaseCheck = 1;
	}
	if (totalTouches > 0) {
		if (fakeTap == false) {
			touch = Input.GetTouch(0);
			touchReleaseCheck = 1;
			tapPosition = touch.position;
		}
		if (touchState == 0) {
			touchState = -1;
			contactPosition = tapPosition;
			tempRay = cameraLens.ScreenPointToRay (tapPosition);
			if ( Physics.Raycast(tempRay, out tempHit, 100, okayMask) && avoidDoubleTap == false) {
				tempTransform = tempHit.transform;
				// Every button except "home" is expected to have an Animation component. The cast
				// result is used without a check.
				if (tempTransform.name != "home") {
					tempAnimation = (Animation)tempTransform.GetComponent(typeof(Animation));
					tempAnimation.Stop();
					tempAnimation.Play();
				}
				avoidDoubleTap = true;
				sounds[3].Play ();
				// The press animation and click get 0.06 s before the wiper starts, then 0.22 s
				// for the wiper to close before the scene behind it changes.
				yield return new WaitForSeconds(0.06f);
				wiperAnim.Play("enter");
				yield return new WaitForSeconds(0.22f);
				avoidDoubleTap = false;
				
				if (tempTransform.name == "armory") {
					activeMenu = 1;
					var tempFloat1 = 0;
					var tempPosition = new Vector3(tempFloat1, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = tempPosition;
					var tempFloat2 = 0;
					// The merchant arrows follow the camera, so the same arrows serve both the
					// armory and the merchant.
					var tempPosition2 = new Vector3(tempFloat2, merchantArrowsRoot.position.y, merchantArrowsRoot.position.z);
					merchantArrowsRoot.position = tempPosition2;
					resetMenus();
					// A first-visit flag equal to 1 opens the matching tutorial chain once and
					// clears the flag. It stays cleared when the save is written.
					if (DB.armoryFirstVisit == 1) {
						DB.armoryFirstVisit = 0;
						activeMenu = 9;
						whichTutorial = 4;
						var newY = 0.7f;
						var tempLocation = tutorialText.localPosition;
						tempLocation.y = newY;
						tutorialText.localPosition = tempLocation;
						tutorialTextText.text = tutorialStrings[4];
						tutorialTextBG.enabled = true;
					}
				} else if (tempTransform.name == "merchant") {
					activeMenu = 2;
					var tempFloat1 = -40;
					var tempPosition = new Vector3(tempFloat1, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = tempPosition;
					var tempFloat2 = -40;
					var tempPosition2 = new Vector3(tempFloat2, merchantArrowsRoot.position.y, merchantArrowsRoot.position.z);
					merchantArrowsRoot.position = tempPosition2;
					resetMenus();
					if (DB.merchantFirstVisit == 1) {
						DB.merchantFirstVisit = 0;
						activeMenu = 9;
						whichTutorial = 8;
						var newY = 0.7f;
						var tempLocation = tutorialText.localPosition;
						tempLocation.y = newY;
						tutorialText.localPosition = tempLocation;
						tutorialTextText.text = tutorialStrings[8];
						tutorialTextBG.enabled = true;
					}
				} else if (tempTransform.name == "academy") {
					activeMenu = 3;
					var tempFloat1 = -60;
					var tempPosition = new Vector3(tempFloat1, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = tempPosition;
					resetMenus();
					if (DB.academyFirstVisit == 1) {
						DB.academyFirstVisit = 0;
						activeMenu = 9;
						whichTutorial = 2;
						var newY = 0.7f;
						var tempLocation = tutorialText.localPosition;
						tempLocation.y = newY;
						tutorialText.localPosition = tempLocation;
						tutorialTextText.text = tutorialStrings[2];
						tutorialTextBG.enabled = true;
					}
				} else if (tempTransform.name == "tavern") {
					// Playable characters are unlocked before the tavern screen is shown, so its
					// slots reflect the current progress.
					unlockPlayableCharacters();
					activeMenu = 4;
					var tempFloat1 = -80;
					var tempPosition = new Vector3(tempFloat1, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = tempPosition;
					resetMenus();
				} else if (tempTransform.name == "battle") {
					var tempFloat1 = 8;
					// The battle button is lifted to y = 8 when the map opens.
					var tempPosition = new Vector3(battleButton.position.x, tempFloat1, battleButton.position.z);
					battleButton.position = tempPosition;
					activeMenu = 5;
					tempFloat1 = 20;
					tempPosition = new Vector3(tempFloat1, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = tempPosition;
					resetMenus();
				} else if (tempTransform.name == "keep") {
					activeMenu = 8;
					var tempFloat1 = -100;
					var tempPosition = new Vector3(tempFloat1, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = tempPosition;
					resetMenus();
					if (DB.keepFirstVisit == 1) {
						DB.keepFirstVisit = 0;
						activeMenu = 9;
						whichTutorial = 11;
						var newY = 0.7f;
						var tempLocation = tutorialText.localPosition;
						tempLocation.y = newY;
						tutorialText.localPosition = tempLocation;
						tutorialTextText.text = tutorialStrings[11];
						tutorialTextBG.enabled = true;
					}
				} else if (tempTransform.name == "home") {
					activeMenu = 6;
					currentMap = 0;
					var tempFloat1 = 40;
					var tempPosition = new Vector3(tempFloat1, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = tempPosition;
					// The slot being played is remembered, saved, and then slot 4 is loaded as the
					// load-screen state. whichSaveSlot is then set to 0 and freshBoot to true, so
					// the load screen treats this like a new boot. The back button there uses
					// saveWeJustQuit to return.
					saveWeJustQuit = DB.whichSaveSlot;
					DB.save();
					DB.whichSaveSlot = 4;
					DB.load();
					DB.whichSaveSlot = 0;
					DB.freshBoot = true;
					updateLoadScreen();
					// The load-screen fade is reset to hidden and disabled, so it does not fade
					// out immediately.
					fadeOutLoadScreen.myRenderer.enabled = false;
					fadeOutLoadScreen.idleTime = 0.1f;
					fadeOutLoadScreen.enabled = false;
					// All three save slots are dimmed to 0.25 grey so that none looks selected.
					saveSlotRenderers[0].material.color = new Color(0.25f,0.25f,0.25f);
					saveSlotRenderers[1].material.color = new Color(0.25f,0.25f,0.25f);
					saveSlotRenderers[2].material.color = new Color(0.25f,0.25f,0.25f);
				}
				// The wiper reopens only after the destination screen is fully set up.
				wiperAnim.Play("exit");
			}
		}
	}
	if (touchReleaseCheck == 0) touchState = 0;
	
	// Escape on the main menu does the same as the home button.
	if (Input.GetKeyDown(KeyCode.Escape)) {
		avoidDoubleTap = true;
		sounds[3].Play();
		wiperAnim.Play("enter");
		yield return new WaitForSeconds(0.22f);
		avoidDoubleTap = false;
		activeMenu = 6;
		currentMap = 0;
		var tempFloat1 = 40;
		var tempPosition = new Vector3(tempFloat1, cameraTransform.position.y, cameraTransform.position.z);
		cameraTransform.position = tempPosition;
		saveWeJustQuit = DB.whichSaveSlot;
		DB.save();
		DB.whichSaveSlot = 4;
		DB.load();
		DB.whichSaveSlot = 0;
		DB.freshBoot = true;
		updateLoadScreen();
		fadeOutLoadScreen.myRenderer.enabled = false;
		fadeOutLoadScreen.idleTime = 0.1f;
		fadeOutLoadScreen.enabled = false;
		saveSlotRenderers[0].material.color = new Color(0.25f,0.25f,0.25f);
		saveSlotRenderers[1].material.color = new Color(0.25f,0.25f,0.25f);
		saveSlotRenderers[2].material.color = new Color(0.25f,0.25f,0.25f);
		wiperAnim.Play("exit");
	}
}

private int theFingerId;
private Touch touch;
private Vector2 tapPosition;
private Vector2 contactPosition;
private int touchState;
private Ray tempRay;
private RaycastHit tempHit;
private GameObject tempGO;
private Transform tempTransform;
private Transform tempTransform2;
private Renderer tempRenderer;
private Animation tempAnimation;
private int whichSlotSelected;
private int oldSlot;
private int whichSlotToDrop = -1;
private int tempValue = -1;
private int totalTouches;
private bool avoidDoubleTap;
private bool fakeTap;
private int saveWeJustQuit;
private int touchReleaseCheck;
private iPhoneKeyboard keyboard;
private string keyBoardInput;
private bool weAreTyping;
public TitleAnimation fadeOutLoadScreen;
public TitleAnimation fadeInMainMenu;
public Transform warningScreen;
public Animation warningScreenAnim;
public Renderer[] deleteRenderers;
public Renderer newGame1;
public Renderer newGame2;
public Renderer newGame3;
public Renderer save1Name;
public Renderer save2Name;
public Renderer save3Name;
public Transform name1Transform;
public Transform name2Transform;
public Transform name3Transform;
public Renderer save1Time;
public Renderer save2Time;
public Renderer save3Time;
public TextMesh save1NameText;
public TextMesh save2NameText;
public TextMesh save3NameText;
public TextMesh save1TimeText;
public TextMesh save2TimeText;
public TextMesh save3TimeText;

/// <summary>
/// This handles the merchant screen with the same tap, swap and equip rules as inventoryInput, but
/// gated on activeMenu 2.
/// </summary>
public IEnumerator storeInput () {
	int oldItem = 0;
	touchReleaseCheck = 0;
	totalTouches = Mathf.Clamp( Input.touchCount, 0, 5 );
	bool fakeTap = false;
	if ((Input.GetMouseButton(0) && totalTouches == 0) || (Input.GetMouseButtonUp(0) && totalTouches == 0)) {
		fakeTap = true;
		totalTouches = 1;
		theFingerId = 0;
		tapPosition = Input.mousePosition;
		if (Input.GetMouseButtonUp(0)) touchReleaseCheck = 0; else touchReleaseCheck = 1;
	}
	if (totalTouches > 0) {
		if (fakeTap == false) {
			touch = Input.GetTouch(0);
			touchReleaseCheck = 1;
			tapPosition = touch.position;
		}
		if (touchState == 0) {
			touchState = -1;
			contactPosition = tapPosition;
			tempRay = cameraLens.ScreenPointToRay (tapPosition);
			if (Physics.Raycast(tempRay, out tempHit, 100, itemMask)) {
				tempTransform = tempHit.transform;
				if (tempTransform.name == "back") {
					if (avoidDoubleTap == false) {
						avoidDoubleTap = true;
						sounds[4].Play();
						wiperAnim.Play("enter");
						yield return new WaitForSeconds(0.22f);
						avoidDoubleTap = false;
						activeMenu = 0;
						resetMenus();
						var tempFloat1 = 0;
						var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
						cameraTransform.position = tempPosition;
					}
				} else if (tempTransform.name == "empty") {}
				else {
					var whichItem = DB.currentInventory[ int.Parse(tempTransform.name) ];
					if (whichItem != -1) {
						if (draggingMode == false) {
							sounds[0].Play();
							pickedUpSlot = -1;
							setItemSelected (whichItem);
							select.localPosition = tempTransform.localPosition;
							whichItemSelected = whichItem;
							draggingMode = false;
							updateEquipArrows(whichItem);
							select.GetComponent<Animation>().Stop();
							select.GetComponent<Animation>().Play();
						} else {
							oldItem = DB.currentInventory [ int.Parse( tempTransform.name) ];
							DB.currentInventory[ int.Parse( tempTransform.name) ] = whichItemSelected;
							DB.itemDB[whichItemSelected].slot = int.Parse( tempTransform.name );
							Vector3 yepWin;
							Vector3 nope;
							yepWin = select.localPosition;
							nope = tempTransform.localPosition;
							nope.z = 0;
							Transform tempLerper;
							tempLerper = (Transform)Instantiate(select, yepWin, Quaternion.Euler( new Vector3(0,0,0) ) );
							tempLerper.localPosition = yepWin;
							tempLerper.parent = tempTransform.transform.parent;
							tempLerper.localScale = new Vector3(1.3f, 1.3f, 1.3f);
							LeanTween.move(tempLerper.gameObject, nope, 0.25f).setEase(LeanTweenType.easeOutQuad);
							Destroy (tempLerper.gameObject, 0.25f);
							
							Transform tempLerper2;
							tempLerper2 = ((GameObject)Instantiate(tempTransform.gameObject, nope, Quaternion.Euler( new Vector3(0,0,0) ) )).transform;
							tempLerper2.parent = tempTransform.transform.parent;
							tempLerper2.localScale = new Vector3(1.3f, 1.3f, 1.3f);
							tempLerper2.localPosition = nope;
							LeanTween.scale(tempLerper2.gameObject, new Vector3(1.6f,1.6f,1.6f), 0.25f).setEase(LeanTweenType.easeInCirc);
							Destroy (tempLerper2.gameObject, 0.25f);
							
							equipArrows[0].enabled = false;
							equipArrows[1].enabled = false;
							DB.updateStats( DB.party[selectedPlayer] );
							sounds[1].Play();
							whichItemSelected = oldItem;
							if (oldItem != -1) { updateEquipArrows( oldItem ); }
							var extreme = new Vector3(9999, 9999, 9999 );
							heldIcon.position = extreme;
							setItemSelected ( oldItem );
							setPortraitPower ( DB.party[selectedPlayer], selectedPlayer );
							setPortraitGear ( DB.party[selectedPlayer], selectedPlayer );
						}
					} else if (draggingMode == true && whichItem == -1) {
						sounds[0].Play();
						DB.currentInventory[ int.Parse( tempTransform.name) ] = whichItemSelected;
						DB.itemDB[whichItemSelected].slot = int.Parse( tempTransform.name );
						Vector3 yep1;
						Vector3 nope1;
						yep1 = select.localPosition;
						nope1 = tempTransform.localPosition;
						Transform tempLerper3;
						tempLerper3 = (Transform)Instantiate(select, yep1, Quaternion.Euler( new Vector3(0,0,0) ) );
						tempLerper3.parent = tempTransform.transform.parent;
						tempLerper3.localScale = new Vector3(1.3f, 1.3f, 1.3f);
						LeanTween.move(tempLerper3.gameObject, nope1, 0.25f).setEase(LeanTweenType.easeOutQuad);
						Destroy (tempLerper3.gameObject, 0.25f);
						equipArrows[0].enabled = false;
						equipArrows[1].enabled = false;
						var extreme1 = new Vector3(9999, 9999, 9999 );
						heldIcon.position = extreme1;
						setItemSelected ( oldItem );
						setPortraitPower ( DB.party[selectedPlayer], selectedPlayer );
						setPortraitGear ( DB.party[selectedPlayer], selectedPlayer );
					}
				}
			}
			
			if (activeMenu == 2) {
				tempRay = cameraLens.ScreenPointToRay (tapPosition);
				if (Physics.Raycast(tempRay, out tempHit, 100, partyMask)) {
					tempTransform = tempHit.transform;
					if (tempTransform.name == "p1") selectedPlayer = 0;
					else if (tempTransform.name == "p2") selectedPlayer = 1;
					else if (tempTransform.name == "p3") selectedPlayer = 2;
					else if (tempTransform.name == "p4") selectedPlayer = 3;
					partySelect.localPosition = tempTransform.localPosition;
					partySelectAnim.Stop();
					partySelectAnim.Play();
					for (int i = 0; i < 4; i++) {
						var modelPosition = portraitModels[i].localPosition;
						modelPosition.z = -1.02f;
						portraitModels[i].localPosition = modelPosition;
					}
					var selectedPosition = portraitModels[selectedPlayer].localPosition;
					selectedPosition.z = -1;
					portraitModels[selectedPlayer].localPosition = selectedPosition;
					
					float alpha = 0.25f;
					if (whichItemSelected != -1) alpha = 1;
					var tempColor = new Color(1, 1, 1, alpha);
					if (DB.itemDB[ whichItemSelected ].itemType == "weapon") {
						if (DB.partyDB[ DB.party[selectedPlayer] ].class1 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[0].GetComponent<Renderer>().material.color = tempColor;
						redSquares[1].GetComponent<Renderer>().material.color = tempColor;
						redSquares[2].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class2 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[3].GetComponent<Renderer>().material.color = tempColor;
						redSquares[4].GetComponent<Renderer>().material.color = tempColor;
						redSquares[5].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class3 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[6].GetComponent<Renderer>().material.color = tempColor;
						redSquares[7].GetComponent<Renderer>().material.color = tempColor;
					} else if (DB.itemDB[ whichItemSelected ].itemType == "ring") {
						if (DB.partyDB[ DB.party[selectedPlayer] ].class1 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[0].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class2 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[1].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class3 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[2].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class4 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[3].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class5 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[4].GetComponent<Renderer>().material.color = tempColor;
						redSquares[5].GetComponent<Renderer>().material.color = tempColor;
						redSquares[6].GetComponent<Renderer>().material.color = tempColor;
						redSquares[7].GetComponent<Renderer>().material.color = tempColor;
					} else if (DB.itemDB[ whichItemSelected ].itemType == "armor") {
						if (DB.partyDB[ DB.party[selectedPlayer] ].class1 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[0].GetComponent<Renderer>().material.color = tempColor;
						redSquares[1].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class2 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[2].GetComponent<Renderer>().material.color = tempColor;
						redSquares[3].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class3 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[4].GetComponent<Renderer>().material.color = tempColor;
						redSquares[5].GetComponent<Renderer>().material.color = tempColor;
						if (DB.partyDB[ DB.party[selectedPlayer] ].class4 == true) tempColor.a = 1; else tempColor.a = 0.25f;
						redSquares[6].GetComponent<Renderer>().material.color = tempColor;
						redSquares[7].GetComponent<Renderer>().material.color = tempColor;
					}
					
					setItemSelected ( whichItemSelected );
					setPlayerStats ( DB.party[selectedPlayer] );
					
					updateEquipArrows(whichItemSelected);
				}
				tempRay = cameraLens.ScreenPointToRay (tapPosition);
				if (Physics.Raycast(tempRay, out tempHit, 100, upgradeMask)) {
					avoidDoubleTap = true;
					if (DB.itemDB[ whichItemSelected ].itemType == "weapon" && DB.partyDB[ DB.party[selectedPlayer] ].gear[0] != whichItemSelected) {
						sounds[0].Play();
						yield return new WaitForSeconds(0.12f);
						oldItem = DB.partyDB[ DB.party[selectedPlayer] ].gear[0];
						DB.partyDB[ DB.party[selectedPlayer] ].gear[0] = whichItemSelected;
						DB.updateStats ( DB.party[selectedPlayer] );
						sounds[1].Play();
						whichItemSelected = oldItem;
						var extreme = new Vector3(9999, 9999, 9999 );
						heldIcon.position = extreme;
						setItemSelected ( oldItem );
						if (oldItem != -1) {
							updateEquipArrows (oldItem);
						}
					} else if (DB.itemDB[ whichItemSelected ].itemType == "ring" && DB.partyDB[ DB.party[selectedPlayer] ].gear[2] != whichItemSelected) {
						sounds[0].Play();
						yield return new WaitForSeconds(0.12f);
						var oldItem3 = DB.partyDB[ DB.party[selectedPlayer] ].gear[2];
						DB.partyDB[ DB.party[selectedPlayer] ].gear[2] = whichItemSelected;
						DB.updateStats ( DB.party[selectedPlayer] );
						sounds[1].Play();
						whichItemSelected = oldItem3;
						var extreme3 = new Vector3(9999, 9999, 9999 );
						heldIcon.position = extreme3;
						setItemSelected ( oldItem3 );
						if (oldItem3 != -1) {
							updateEquipArrows (oldItem3);
						}
					} else if (DB.itemDB[ whichItemSelected ].itemType == "armor" && DB.partyDB[ DB.party[selectedPlayer] ].gear[1] != whichItemSelected) {
						sounds[0].Play();
						yield return new WaitForSeconds(0.12f);
						var oldItem4 = DB.partyDB[ DB.party[selectedPlayer] ].gear[1];
						DB.partyDB[ DB.party[selectedPlayer] ].gear[1] = whichItemSelected;
						DB.updateStats ( DB.party[selectedPlayer] );
						sounds[1].Play();
						whichItemSelected = oldItem4;
						var extreme4 = new Vector3(9999, 9999, 9999 );
						heldIcon.position = extreme4;
						setItemSelected ( oldItem4 );
						if (oldItem4 != -1) {
							updateEquipArrows (oldItem4);
						}
					}
					avoidDoubleTap = false;
				}
			}
		}
	}
	if (touchReleaseCheck == 0) touchState = 0;
	
	// keyboard
	if (Input.GetKeyDown(KeyCode.Escape)) {
		avoidDoubleTap = true;
		sounds[3].Play();
		wiperAnim.Play("enter");
		yield return new WaitForSeconds(0.22f);
		avoidDoubleTap = false;
		activeMenu = 0;
		resetMenus();
		var tempFloat1 = 0;
		var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
		cameraTransform.position = tempPosition;
	}
}

/// <summary>
/// The skills screen hits cancelMask for the back button and the slot taps. Selecting a portrait
/// moves the close-up to it and refreshes the skill icons.
/// </summary>
public IEnumerator skillsInput () {
	int oldItem = 0;
	touchReleaseCheck = 0;
	totalTouches = Mathf.Clamp( Input.touchCount, 0, 5 );
	bool fakeTap = false;
	if ((Input.GetMouseButton(0) && totalTouches == 0) || (Input.GetMouseButtonUp(0) && totalTouches == 0)) {
		fakeTap = true;
		totalTouches = 1;
		theFingerId = 0;
		tapPosition = Input.mousePosition;
		if (Input.GetMouseButtonUp(0)) touchReleaseCheck = 0; else touchReleaseCheck = 1;
	}
	if (totalTouches > 0) {
		if (fakeTap == false) {
			touch = Input.GetTouch(0);
			touchReleaseCheck = 1;
			tapPosition = touch.position;
		}
		if (touchState == 0) {
			touchState = -1;
			contactPosition = tapPosition;
			tempRay = cameraLens.ScreenPointToRay (tapPosition);
			if (Physics.Raycast(tempRay, out tempHit, 100, cancelMask)) {
				tempTransform = tempHit.transform;
				if (tempTransform.name == "back") {
					if (avoidDoubleTap == false) {
						avoidDoubleTap = true;
						sounds[4].Play();
						wiperAnim.Play("enter");
						yield return new WaitForSeconds(0.22f);
						avoidDoubleTap = false;
						activeMenu = 0;
						resetMenus();
						var tempFloat1 = 0;
						var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
						cameraTransform.position = tempPosition;
					}
				} else if (tempTransform.name == "empty") {}
				else {
					var whichItem = DB.currentInventory[ int.Parse(tempTransform.name) ];
					if (whichItem != -1) {
						if (draggingMode == false) {
							sounds[0].Play();
							pickedUpSlot = -1;
							setItemSelected (whichItem);
							select.localPosition = tempTransform.localPosition;
							whichItemSelected = whichItem;
							draggingMode = false;
							updateEquipArrows(whichItem);
							select.GetComponent<Animation>().Stop();
							select.GetComponent<Animation>().Play();
						} else {
							oldItem = DB.currentInventory [ int.Parse( tempTransform.name) ];
							DB.currentInventory[ int.Parse( tempTransform.name) ] = whichItemSelected;
							DB.itemDB[whichItemSelected].slot = int.Parse( tempTransform.name );
							Vector3 yepWin;
							Vector3 nope;
							yepWin = select.localPosition;
							nope = tempTransform.localPosition;
							nope.z = 0;
							Transform tempLerper;
							tempLerper = (Transform)Instantiate(select, yepWin, Quaternion.Euler( new Vector3(0,0,0) ) );
							tempLerper.localPosition = yepWin;
							tempLerper.parent = tempTransform.transform.parent;
							tempLerper.localScale = new Vector3(1.3f, 1.3f, 1.3f);
							LeanTween.move(tempLerper.gameObject, nope, 0.25f).setEase(LeanTweenType.easeOutQuad);
							Destroy (tempLerper.gameObject, 0.25f);
							
							Transform tempLerper2;
							tempLerper2 = ((GameObject)Instantiate(tempTransform.gameObject, nope, Quaternion.Euler( new Vector3(0,0,0) ) )).transform;
							tempLerper2.parent = tempTransform.transform.parent;
							tempLerper2.localScale = new Vector3(1.3f, 1.3f, 1.3f);
							tempLerper2.localPosition = nope;
							LeanTween.scale(tempLerper2.gameObject, new Vector3(1.6f,1.6f,1.6f), 0.25f).setEase(LeanTweenType.easeInCirc);
							Destroy (tempLerper2.gameObject, 0.25f);
							
							equipArrows[0].enabled = false;
							equipArrows[1].enabled = false;
							DB.updateStats( DB.party[selectedPlayer] );
							sounds[1].Play();
							whichItemSelected = oldItem;
							if (oldItem != -1) { updateEquipArrows( oldItem ); }
							var extreme = new Vector3(9999, 9999, 9999 );
							heldIcon.position = extreme;
							setItemSelected ( oldItem );
							setPortraitPower ( DB.party[selectedPlayer], selectedPlayer );
							setPortraitGear ( DB.party[selectedPlayer], selectedPlayer );
						}
					} else if (draggingMode == true && whichItem == -1) {
						sounds[0].Play();
						DB.currentInventory[ int.Parse( tempTransform.name) ] = whichItemSelected;
						DB.itemDB[whichItemSelected].slot = int.Parse( tempTransform.name );
						Vector3 yep1;
						Vector3 nope1;
						yep1 = select.localPosition;
						nope1 = tempTransform.localPosition;
						Transform tempLerper3;
						tempLerper3 = (Transform)Instantiate(select, yep1, Quaternion.Euler( new Vector3(0,0,0) ) );
						tempLerper3.parent = tempTransform.transform.parent;
						tempLerper3.localScale = new Vector3(1.3f, 1.3f, 1.3f);
						LeanTween.move(tempLerper3.gameObject, nope1, 0.25f).setEase(LeanTweenType.easeOutQuad);
						Destroy (tempLerper3.gameObject, 0.25f);
						equipArrows[0].enabled = false;
						equipArrows[1].enabled = false;
						var extreme1 = new Vector3(9999, 9999, 9999 );
						heldIcon.position = extreme1;
						setItemSelected ( oldItem );
						setPortraitPower ( DB.party[selectedPlayer], selectedPlayer );
						setPortraitGear ( DB.party[selectedPlayer], selectedPlayer );
					}
				}
			}
			
			if (activeMenu == 3) {
				tempRay = cameraLens.ScreenPointToRay (tapPosition);
				if (Physics.Raycast(tempRay, out tempHit, 100, partyMask)) {
					tempTransform = tempHit.transform;
					if (tempTransform.name == "p1") selectedPlayer = 0;
					else if (tempTransform.name == "p2") selectedPlayer = 1;
					else if (tempTransform.name == "p3") selectedPlayer = 2;
					else if (tempTransform.name == "p4") selectedPlayer = 3;
					partySelect.localPosition = tempTransform.localPosition;
					partySelectAnim.Stop();
					partySelectAnim.Play();
					for (int i = 0; i < 4; i++) {
						var modelPosition = portraitModels[i].localPosition;
						modelPosition.z = -1.02f;
						portraitModels[i].localPosition = modelPosition;
					}
					var selectedPosition = portraitModels[selectedPlayer].localPosition;
					selectedPosition.z = -1;
					portraitModels[selectedPlayer].localPosition = selectedPosition;
					// The close-up jumps to the tapped portrait and is then set to world z = -0.95
					// so it draws in front of the portraits at -1.
					closeupGroup.localPosition = tempTransform.localPosition;
					var closeupPosition = closeupGroup.position;
					closeupPosition.z = -0.95f;
					closeupGroup.position = closeupPosition;
					setPlayerSkills (DB.party[selectedPlayer]);
				}
			}
		}
	}
	if (touchReleaseCheck == 0) touchState = 0;
	
	// keyboard
	if (Input.GetKeyDown(KeyCode.Escape)) {
		avoidDoubleTap = true;
		sounds[3].Play();
		wiperAnim.Play("enter");
		yield return new WaitForSeconds(0.22f);
		avoidDoubleTap = false;
		activeMenu = 0;
		resetMenus();
		var tempFloat1 = 0;
		var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
		cameraTransform.position = tempPosition;
	}
}

/// <summary>
/// On the tavern screen, a portrait tap opens the hire screen for that tavern slot.
/// </summary>
public IEnumerator tavernInput () {
	int oldItem = 0;
	touchReleaseCheck = 0;
	totalTouches = Mathf.Clamp( Input.touchCount, 0, 5 );
	bool fakeTap = false;
	if ((Input.GetMouseButton(0) && totalTouches == 0) || (Input.GetMouseButtonUp(0) && totalTouches == 0)) {
		fakeTap = true;
		totalTouches = 1;
		theFingerId = 0;
		tapPosition = Input.mousePosition;
		if (Input.GetMouseButtonUp(0)) touchReleaseCheck = 0; else touchReleaseCheck = 1;
	}
	if (totalTouches > 0) {
		if (fakeTap == false) {
			touch = Input.GetTouch(0);
			touchReleaseCheck = 1;
			tapPosition = touch.position;
		}
		if (touchState == 0) {
			touchState = -1;
			contactPosition = tapPosition;
			tempRay = cameraLens.ScreenPointToRay (tapPosition);
			if (Physics.Raycast(tempRay, out tempHit, 100, cancelMask)) {
				tempTransform = tempHit.transform;
				if (tempTransform.name == "back") {
					if (avoidDoubleTap == false) {
						avoidDoubleTap = true;
						sounds[4].Play();
						wiperAnim.Play("enter");
						yield return new WaitForSeconds(0.22f);
						avoidDoubleTap = false;
						activeMenu = 0;
						resetMenus();
						var tempFloat1 = 0;
						var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
						cameraTransform.position = tempPosition;
					}
				} else if (tempTransform.name == "empty") {}
				else {
					var whichItem = DB.currentInventory[ int.Parse(tempTransform.name) ];
					if (whichItem != -1) {
						if (draggingMode == false) {
							sounds[0].Play();
							pickedUpSlot = -1;
							setItemSelected (whichItem);
							select.localPosition = tempTransform.localPosition;
							whichItemSelected = whichItem;
							draggingMode = false;
							updateEquipArrows(whichItem);
							select.GetComponent<Animation>().Stop();
							select.GetComponent<Animation>().Play();
						} else {
							oldItem = DB.currentInventory [ int.Parse( tempTransform.name) ];
							DB.currentInventory[ int.Parse( tempTransform.name) ] = whichItemSelected;
							DB.itemDB[whichItemSelected].slot = int.Parse( tempTransform.name );
							Vector3 yepWin;
							Vector3 nope;
							yepWin = select.localPosition;
							nope = tempTransform.localPosition;
							nope.z = 0;
							Transform tempLerper;
							tempLerper = (Transform)Instantiate(select, yepWin, Quaternion.Euler( new Vector3(0,0,0) ) );
							tempLerper.localPosition = yepWin;
							tempLerper.parent = tempTransform.transform.parent;
							tempLerper.localScale = new Vector3(1.3f, 1.3f, 1.3f);
							LeanTween.move(tempLerper.gameObject, nope, 0.25f).setEase(LeanTweenType.easeOutQuad);
							Destroy (tempLerper.gameObject, 0.25f);
							
							Transform tempLerper2;
							tempLerper2 = ((GameObject)Instantiate(tempTransform.gameObject, nope, Quaternion.Euler( new Vector3(0,0,0) ) )).transform;
							tempLerper2.parent = tempTransform.transform.parent;
							tempLerper2.localScale = new Vector3(1.3f, 1.3f, 1.3f);
							tempLerper2.localPosition = nope;
							LeanTween.scale(tempLerper2.gameObject, new Vector3(1.6f,1.6f,1.6f), 0.25f).setEase(LeanTweenType.easeInCirc);
							Destroy (tempLerper2.gameObject, 0.25f);
							
							equipArrows[0].enabled = false;
							equipArrows[1].enabled = false;
							DB.updateStats( DB.party[selectedPlayer] );
							sounds[1].Play();
							whichItemSelected = oldItem;
							if (oldItem != -1) { updateEquipArrows( oldItem ); }
							var extreme = new Vector3(9999, 9999, 9999 );
							heldIcon.position = extreme;
							setItemSelected ( oldItem );
							setPortraitPower ( DB.party[selectedPlayer], selectedPlayer );
							setPortraitGear ( DB.party[selectedPlayer], selectedPlayer );
						}
					} else if (draggingMode == true && whichItem == -1) {
						sounds[0].Play();
						DB.currentInventory[ int.Parse( tempTransform.name) ] = whichItemSelected;
						DB.itemDB[whichItemSelected].slot = int.Parse( tempTransform.name );
						Vector3 yep1;
						Vector3 nope1;
						yep1 = select.localPosition;
						nope1 = tempTransform.localPosition;
						Transform tempLerper3;
						tempLerper3 = (Transform)Instantiate(select, yep1, Quaternion.Euler( new Vector3(0,0,0) ) );
						tempLerper3.parent = tempTransform.transform.parent;
						tempLerper3.localScale = new Vector3(1.3f, 1.3f, 1.3f);
						LeanTween.move(tempLerper3.gameObject, nope1, 0.25f).setEase(LeanTweenType.easeOutQuad);
						Destroy (tempLerper3.gameObject, 0.25f);
						equipArrows[0].enabled = false;
						equipArrows[1].enabled = false;
						var extreme1 = new Vector3(9999, 9999, 9999 );
						heldIcon.position = extreme1;
						setItemSelected ( oldItem );
						setPortraitPower ( DB.party[selectedPlayer], selectedPlayer );
						setPortraitGear ( DB.party[selectedPlayer], selectedPlayer );
					}
				}
			}
			
			if (activeMenu == 4) {
				tempRay = cameraLens.ScreenPointToRay (tapPosition);
				if (Physics.Raycast(tempRay, out tempHit, 100, partyMask)) {
					tempTransform = tempHit.transform;
					// Tavern portraits use their own names, so p1 to p4 do not select anything
					// here.
					if ( tempTransform.name == "portraitbutton12a") selectedPlayer = 0;
					else if ( tempTransform.name == "portraitbutton12b") selectedPlayer = 1;
					else if ( tempTransform.name == "portraitbutton12c") selectedPlayer = 2;
					else if ( tempTransform.name == "portraitbutton12d") selectedPlayer = 3;
					
					// Resetting to -1 clears any earlier profile preview before the new guest is
					// shown.
					fakeGotoProfile = -1;
					for (int i = 0; i < 4; i++) {
						// The four covers are raised to y = 2 to uncover the portraits.
						var coverPosition = portraitCovers[i].localPosition;
						coverPosition.y = 2;
						portraitCovers[i].localPosition = coverPosition;
					}

					setPlayerHire (selectedPlayer);
					setGuestProfile (DB.tavernSlot[selectedPlayer]);
					setExpLines (DB.party[ selectedPlayer ]);
					
					// Speed is set back to 1 because the same clip may have been played in reverse
					// to close.
					hireButtonAnim["hireButtonPress"].speed = 1;
					hireButtonAnim.Play("hireButtonPress");
					var tempFloat1 = 0;
					var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
					hireScreen.position = tempPosition;
				}
			}
		}
	}
	if (touchReleaseCheck == 0) touchState = 0;
	
	// keyboard
	if (Input.GetKeyDown(KeyCode.Escape)) {
		avoidDoubleTap = true;
		sounds[3].Play();
		wiperAnim.Play("enter");
		yield return new WaitForSeconds(0.22f);
		avoidDoubleTap = false;
		activeMenu = 0;
		resetMenus();
		var tempFloat1 = 0;
		var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
		cameraTransform.position = tempPosition;
	}
}

/// <summary>
/// The map screen: the back button leaves, the north and south names step through maps 0 to 6, and
/// any other okayMask hit enters the chosen level.
/// </summary>
public IEnumerator mapInput () {
	touchReleaseCheck = 0;
	totalTouches = Mathf.Clamp( Input.touchCount, 0, 5 );
	bool fakeTap = false;
	if ((Input.GetMouseButton(0) && totalTouches == 0) || (Input.GetMouseButtonUp(0) && totalTouches == 0)) {
		fakeTap = true;
		totalTouches = 1;
		theFingerId = 0;
		tapPosition = Input.mousePosition;
		if (Input.GetMouseButtonUp(0)) touchReleaseCheck = 0; else touchReleaseCheck = 1;
	}
	if (totalTouches > 0) {
		if (fakeTap == false) {
			touch = Input.GetTouch(0);
			touchReleaseCheck = 1;
			tapPosition = touch.position;
		}
		if (touchState == 0) {
			touchState = -1;
			contactPosition = tapPosition;
			tempRay = cameraLens.ScreenPointToRay (tapPosition);
			if (Physics.Raycast(tempRay, out tempHit, 100, exitMask)) {
				tempTransform = tempHit.transform;
				if (tempTransform.name == "backbutton") {
					if (avoidDoubleTap == false) {
						avoidDoubleTap = true;
						sounds[4].Play();
						wiperAnim.Play("enter");
						yield return new WaitForSeconds(0.22f);
						avoidDoubleTap = false;
						activeMenu = 0;
						resetMenus();
						var tempFloat1 = 0;
						var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
						cameraTransform.position = tempPosition;
					}
				}
			}
			
			
			tempRay = cameraLens.ScreenPointToRay (tapPosition);
			if (Physics.Raycast(tempRay, out tempHit, 100, okayMask)) {
				tempTransform = tempHit.transform;
				if (tempTransform.name == "northname") {
					// Map indices stop at 0 and 6, so taps at either end do nothing.
					if (DB.currentMap < 6) selectMap(DB.currentMap + 1);
				} else if (tempTransform.name == "southname") {
					if (DB.currentMap > 0) selectMap(DB.currentMap - 1);
				} else {
					activeMenu = 5;
					enterLevel();
				}
			}
		}
	}
	if (touchReleaseCheck == 0) touchState = 0;
	
	// keyboard
	if (Input.GetKeyDown(KeyCode.Escape)) {
		avoidDoubleTap = true;
		sounds[3].Play();
		wiperAnim.Play("enter");
		yield return new WaitForSeconds(0.22f);
		avoidDoubleTap = false;
		activeMenu = 0;
		resetMenus();
		var tempFloat1 = 0;
		var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
		cameraTransform.position = tempPosition;
	}
}

/// <summary>
/// The keep screen has no Escape handling, so only the back button leaves it.
/// </summary>
public IEnumerator keepInput () {
	touchReleaseCheck = 0;
	totalTouches = Mathf.Clamp( Input.touchCount, 0, 5 );
	bool fakeTap = false;
	if ((Input.GetMouseButton(0) && totalTouches == 0) || (Input.GetMouseButtonUp(0) && totalTouches == 0)) {
		fakeTap = true;
		totalTouches = 1;
		theFingerId = 0;
		tapPosition = Input.mousePosition;
		if (Input.GetMouseButtonUp(0)) touchReleaseCheck = 0; else touchReleaseCheck = 1;
	}
	if (totalTouches > 0) {
		if (fakeTap == false) {
			touch = Input.GetTouch(0);
			touchReleaseCheck = 1;
			tapPosition = touch.position;
		}
		if (touchState == 0) {
			touchState = -1;
			contactPosition = tapPosition;
			tempRay = cameraLens.ScreenPointToRay (tapPosition);
			if (Physics.Raycast(tempRay, out tempHit, 100, cancelMask)) {
				tempTransform = tempHit.transform;
				if (tempTransform.name == "back") {
					if (avoidDoubleTap == false) {
						avoidDoubleTap = true;
						sounds[4].Play();
						wiperAnim.Play("enter");
						yield return new WaitForSeconds(0.22f);
						avoidDoubleTap = false;
						activeMenu = 0;
						resetMenus();
						var tempFloat1 = 0;
						var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
						cameraTransform.position = tempPosition;
					}
				}
			}
			
			tempRay = cameraLens.ScreenPointToRay (tapPosition);
			if (Physics.Raycast(tempRay, out tempHit, 100, itemMask)) {
				tempTransform = tempHit.transform;
				// intHolder stays 0 when the hit name is none of p1 to p12. A stray collider on
				// itemMask would therefore toggle the first character's lock.
				int intHolder = 0;
				if (tempTransform.name == "p1") intHolder = 0;
				if (tempTransform.name == "p2") intHolder = 1;
				if (tempTransform.name == "p3") intHolder = 2;
				if (tempTransform.name == "p4") intHolder = 3;
				if (tempTransform.name == "p5") intHolder = 4;
				if (tempTransform.name == "p6") intHolder = 5;
				if (tempTransform.name == "p7") intHolder = 6;
				if (tempTransform.name == "p8") intHolder = 7;
				if (tempTransform.name == "p9") intHolder = 8;
				if (tempTransform.name == "p10") intHolder = 9;
				if (tempTransform.name == "p11") intHolder = 10;
				if (tempTransform.name == "p12") intHolder = 11;
				
				// Each tap on a keep icon cycles its lock from -1 to -2, then to the current map,
				// then back to -1. A lock held for a different map matches no branch, so the tap
				// changes nothing until currentMap equals that lock again.
				if (DB.partyDB[intHolder].levelLock == -1) {
					DB.partyDB[intHolder].levelLock = -2;
					LeanTween.moveLocal(keepIcons[intHolder].gameObject, new Vector3(-0.6f,0.45f,0.1f), 0.25f).setEase(LeanTweenType.easeOutQuad);
					// The pitch climbs 1.0, 1.1, 1.2 across the three steps, so each state has its
					// own sound.
					sounds[1].pitch = 1;
					sounds[1].Play();
				}
				else if (DB.partyDB[intHolder].levelLock == -2) {
					// The lock stores the map index, so the icon position only means something
					// relative to currentMap.
					DB.partyDB[intHolder].levelLock = DB.currentMap;
					LeanTween.moveLocal(keepIcons[intHolder].gameObject, new Vector3(0.6f,0.4f,0.1f), 0.25f).setEase(LeanTweenType.easeOutQuad);
					sounds[1].pitch = 1.1f;
					sounds[1].Play();
				}
				else if (DB.partyDB[intHolder].levelLock == DB.currentMap) {
					DB.partyDB[intHolder].levelLock = -1;
					LeanTween.moveLocal(keepIcons[intHolder].gameObject, new Vector3(0,0,0.1f), 0.25f).setEase(LeanTweenType.easeOutQuad);
					sounds[1].pitch = 1.2f;
					sounds[1].Play();
				}
			}
		}
	}
	if (touchReleaseCheck == 0) touchState = 0;
}

/// <summary>
/// The load screen behaves in two ways. After a quit (freshBoot false) it offers back, load, new
/// game and delete. On a real boot (freshBoot true) it offers only new game and party selection.
/// </summary>
public IEnumerator loadInput () {
	touchReleaseCheck = 0;
	totalTouches = Mathf.Clamp( Input.touchCount, 0, 5 );
	bool fakeTap = false;
	if ((Input.GetMouseButton(0) && totalTouches == 0) || (Input.GetMouseButtonUp(0) && totalTouches == 0)) {
		fakeTap = true;
		totalTouches = 1;
		theFingerId = 0;
		tapPosition = Input.mousePosition;
		if (Input.GetMouseButtonUp(0)) touchReleaseCheck = 0; else touchReleaseCheck = 1;
	}
	if (totalTouches > 0) {
		if (fakeTap == false) {
			touch = Input.GetTouch(0);
			touchReleaseCheck = 1;
			tapPosition = touch.position;
		}
		// first check the existing saveslots
		if (DB.freshBoot == false) {
			if (touchState == 0) {
				touchState = -1;
				contactPosition = tapPosition;
				tempRay = cameraLens.ScreenPointToRay (tapPosition);
				if (Physics.Raycast(tempRay, out tempHit, 100, cancelMask)) {
					tempTransform = tempHit.transform;
					if (tempTransform.name == "back") {
						// Back is blocked during the tutorial.
						if (avoidDoubleTap == false && DB.tutorial == false) {
							avoidDoubleTap = true;
							sounds[4].Play();
							wiperAnim.Play("enter");
							yield return new WaitForSeconds(0.22f);
							avoidDoubleTap = false;
							var tempFloat1 = 0;
							var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
							cameraTransform.position = tempPosition;
							// Returning restores the slot that was quit, saves it, reloads it, and
							// copies it to slot 4 again. freshBoot is set back to false.
							DB.whichSaveSlot = saveWeJustQuit;
							DB.save();
							DB.load();
							DB.whichSaveSlot = 4;
							DB.save();
							DB.freshBoot = false;
							updateLoadScreen();
							fadeOutLoadScreen.reset();
							fadeOutLoadScreen.transitionTime = 0.2f;
							fadeOutLoadScreen.enabled = true;
						}
					}
				}
				
				tempRay = cameraLens.ScreenPointToRay (tapPosition);
				if (Physics.Raycast(tempRay, out tempHit, 100, hitMask)) {
					tempTransform = tempHit.transform;
					
					bool wasNewGameAsked = false;
					int saveSlotSelected = -1;
					// Each length check comes before its Substring, because Substring throws on
					// names shorter than the prefix.
					if (tempTransform.name.Length >= 10) {
						if ( tempTransform.name.Substring(0, 10) == "newGame1btn") {
							wasNewGameAsked = true;
							saveSlotSelected = 0;
						}
						else if ( tempTransform.name.Substring(0, 10) == "newGame2btn") {
							wasNewGameAsked = true;
							saveSlotSelected = 1;
						}
						else if ( tempTransform.name.Substring(0, 10) == "newGame3btn") {
							wasNewGameAsked = true;
							saveSlotSelected = 2;
						}
					}
					if (tempTransform.name.Length >= 7) {
						if ( tempTransform.name.Substring(0, 7) == "delete1" && DB.tutorial == false) {
							// ask if the player is sure to delete
							saveSlotSelected = 0;
							// The delete prompt locks input for 2 s while the warning opens.
							// saveSlotSelected is local to this call, so btnDelete on a later
							// press reads -1, not this slot.
							avoidDoubleTap = true;
							var tempFloat1 = 999;
							var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
							warningScreen.position = tempPosition;
							warningScreenAnim.Stop();
							warningScreenAnim["openWarningScreen"].speed = 1;
							warningScreenAnim.Play("openWarningScreen");
							sounds[3].pitch = 1;
							sounds[3].Play ();
							// During this wait, new coroutines still start each frame but see
							// avoidDoubleTap set.
							yield return new WaitForSeconds(2);
							avoidDoubleTap = false;
						}
						else if ( tempTransform.name.Substring(0, 7) == "delete2" && DB.tutorial == false) {
							// ask if the player is sure to delete
							saveSlotSelected = 1;
							avoidDoubleTap = true;
							var tempFloat1 = 999;
							var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
							warningScreen.position = tempPosition;
							warningScreenAnim.Stop();
							warningScreenAnim["openWarningScreen"].speed = 1;
							warningScreenAnim.Play("openWarningScreen");
							sounds[3].pitch = 1;
							sounds[3].Play ();
							yield return new WaitForSeconds(2);
							avoidDoubleTap = false;
						}
						else if ( tempTransform.name.Substring(0, 7) == "delete3" && DB.tutorial == false) {
							// ask if the player is sure to delete
							saveSlotSelected = 2;
							avoidDoubleTap = true;
							var tempFloat1 = 999;
							var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
							warningScreen.position = tempPosition;
							warningScreenAnim.Stop();
							warningScreenAnim["openWarningScreen"].speed = 1;
							warningScreenAnim.Play("openWarningScreen");
							sounds[3].pitch = 1;
							sounds[3].Play ();
							yield return new WaitForSeconds(2);
							avoidDoubleTap = false;
						}
					}
					
					// delete
					if (tempTransform.name.Length >= 9) {
						if (tempTransform.name.Substring(0, 9) == "btnDelete") {
							avoidDoubleTap = true;
							// To delete, the slot is loaded with DB.select set to 1, the map and
							// character icons are reset, and the result is saved back over the
							// same slot. DB.select is cleared before the save.
							DB.freshBoot = true;
							DB.select = 1;
							DB.whichSaveSlot = saveSlotSelected;
							DB.load();
							DB.resetMap();
							DB.resetCharIcon();
							DB.select = 0;
							DB.save();
							fadeOutLoadScreen.myRenderer.enabled = false;
							fadeOutLoadScreen.reset();
							fadeOutLoadScreen.transitionTime = 0.2f;
							fadeOutLoadScreen.enabled = true;
							yield return new WaitForSeconds(1);
							avoidDoubleTap = false;
						}
					}
					
					// okay, not delete
					if (tempTransform.name.Length >= 14) {
						if ( tempTransform.name.Substring(0, 14) == "newGame1btnyes" || tempTransform.name.Substring(0, 14) == "newGame2btnyes" 
						|| tempTransform.name.Substring(0, 14) == "newGame3btnyes" ) {
							avoidDoubleTap = true;
							sounds[3].pitch = 1.33f;
							sounds[3].Play();
							saveSlotRenderers[0].material.color = new Color(0.25f,0.25f,0.25f);
							saveSlotRenderers[1].material.color = new Color(0.25f,0.25f,0.25f);
							saveSlotRenderers[2].material.color = new Color(0.25f,0.25f,0.25f);
							var tempFloat1 = 999;
							var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
							warningScreen.position = tempPosition;
							warningScreenAnim.Stop();
							yield return new WaitForSeconds(0.33f);
							// Scaling the fade object to 5000 fills the screen before the main
							// menu fades in.
							LeanTween.scale(fadeOutLoadScreen.myRenderer.gameObject, new Vector3(5000,5000,5000), 0.5f).setEase(LeanTweenType.easeInQuad);
							sounds[3].pitch = 0.8f;
							sounds[3].Play ();
							yield return new WaitForSeconds(0.75f);
							avoidDoubleTap = false;
							fadeOutLoadScreen.enabled = true;
							fadeOutLoadScreen.transitionTime = 0.5f;
							fadeOutLoadScreen.activateAfterDelay();
							fadeInMainMenu.enabled = true;
							fadeInMainMenu.idleTime = 0.75f;
							fadeInMainMenu.transitionTime = 0.5f;
							fadeInMainMenu.activateAfterDelay();
							// An intro value of 1 runs the intro sequence. -100 is used when the
							// tutorial is active.
							if (DB.tutorial == false) intro = 1; else intro = -100;
							// After confirmation only slot 1's labels are updated here, even when
							// another slot was chosen.
							saveSlotSelected = DB.whichSaveSlot;
							newGame1.enabled = false;
							save1Name.enabled = true;
							save1Time.enabled = true;
							save1NameText.text = "Player " + (saveSlotSelected + 1);
							save1TimeText.text = "0m0s";
						}
					}
					if (tempTransform.name.Length >= 14) {
						if ( tempTransform.name.Substring(0, 14) == "newGame1btnnoo" || tempTransform.name.Substring(0, 14) == "newGame2btnnoo"
						|| tempTransform.name.Substring(0, 14) == "newGame3btnnoo" ) {
							avoidDoubleTap = true;
							sounds[3].pitch = 0.8f;
							sounds[3].Play();
							var tempFloat1 = 999;
							var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
							warningScreen.position = tempPosition;
							warningScreenAnim.Stop();
							avoidDoubleTap = false;
						}
					}
					
					// Choosing a new-game slot lights that slot, briefly flashes the warning, and
					// then moves it back out to 999. The confirmation itself arrives as a separate
					// yes or no press.
					if (wasNewGameAsked == true) {
						avoidDoubleTap = true;
						DB.whichSaveSlot = saveSlotSelected;
						saveSlotRenderers[ DB.whichSaveSlot ].material.color = new Color(1,1,1);
						
						sounds[3].pitch = 1.1f;
						sounds[3].Play ();
						var duH = 0;
						var twaht = new Vector3(duH, duH, duH);
						warningScreen.position = twaht;
						warningScreenAnim.Play("openWarningScreen");
						yield return new WaitForSeconds(0.5f);
						sounds[0].pitch = 1;
						sounds[0].Play ();
						yield return new WaitForSeconds(0.125f);
						duH = 999;
						twaht = new Vector3(duH, duH, duH);
						warningScreen.position = twaht;
						avoidDoubleTap = false;
					} else {
						// Any other hit that set a slot loads that slot, mirrors it into slot 4,
						// returns to the main menu, and sets whichSaveSlot to 0 after the mirror
						// save.
						if (saveSlotSelected != -1) {
							avoidDoubleTap = true;
							DB.whichSaveSlot = saveSlotSelected;
							DB.load();
							DB.freshBoot = false;
							updateLoadScreen();
							sounds[3].Play ();
							LeanTween.scale(fadeOutLoadScreen.myRenderer.gameObject, new Vector3(5000,5000,5000), 0.75f).setEase(LeanTweenType.easeInQuad);
							yield return new WaitForSeconds(0.5f);
							avoidDoubleTap = false;
							activeMenu = 0;
							resetMenus();
							// The live game is copied to slot 4 as well, so slot 4 always holds
							// the last state entered.
							DB.whichSaveSlot = 4;
							DB.save();
							DB.whichSaveSlot = 0;
							fadeOutLoadScreen.enabled = true;
							fadeOutLoadScreen.transitionTime = 0.5f;
							fadeOutLoadScreen.activateAfterDelay();
							fadeInMainMenu.enabled = true;
							fadeInMainMenu.idleTime = 0.5f;
							fadeInMainMenu.transitionTime = 0.5f;
							fadeInMainMenu.activateAfterDelay();
						}
					}
				}
			}
		} else {
			if (touchState == 0) {
				touchState = -1;
				contactPosition = tapPosition;
				tempRay = cameraLens.ScreenPointToRay (tapPosition);
				if (Physics.Raycast(tempRay, out tempHit, 100, hitMask)) {
					
					tempTransform = tempHit.transform;
					
					bool wasNewGameAsked = false;
					int saveSlotSelected = -1;
					if (tempTransform.name.Length >= 10) {
						if ( tempTransform.name.Substring(0, 10) == "newGame1btn") {
							wasNewGameAsked = true;
							saveSlotSelected = 0;
						}
						else if ( tempTransform.name.Substring(0, 10) == "newGame2btn") {
							wasNewGameAsked = true;
							saveSlotSelected = 1;
						}
						else if ( tempTransform.name.Substring(0, 10) == "newGame3btn") {
							wasNewGameAsked = true;
							saveSlotSelected = 2;
						}
					}
					
					// On a real boot the prompt uses sounds[2]. After a quit, sounds[3] is used
					// instead.
					if (wasNewGameAsked == true) {
						avoidDoubleTap = true;
						DB.whichSaveSlot = saveSlotSelected;
						saveSlotRenderers[ DB.whichSaveSlot ].material.color = new Color(1,1,1);
						
						sounds[2].pitch = 1.1f;
						sounds[2].Play ();
						var duH = 0;
						var twaht = new Vector3(duH, duH, duH);
						warningScreen.position = twaht;
						warningScreenAnim.Play("openWarningScreen");
						yield return new WaitForSeconds(0.5f);
						sounds[0].pitch = 1;
						sounds[0].Play ();
						yield return new WaitForSeconds(0.125f);
						duH = 999;
						twaht = new Vector3(duH, duH, duH);
						warningScreen.position = twaht;
						avoidDoubleTap = false;
					} else if (tempTransform.name.Length >= 14) {
						if ( tempTransform.name.Substring(0, 14) == "newGame1btnyes" || tempTransform.name.Substring(0, 14) == "newGame2btnyes" 
							|| tempTransform.name.Substring(0, 14) == "newGame3btnyes" ) {
							avoidDoubleTap = true;
							sounds[3].pitch = 1.33f;
							sounds[3].Play();
							saveSlotRenderers[0].material.color = new Color(0.25f,0.25f,0.25f);
							saveSlotRenderers[1].material.color = new Color(0.25f,0.25f,0.25f);
							saveSlotRenderers[2].material.color = new Color(0.25f,0.25f,0.25f);
							var tempFloat1 = 999;
							var tempPosition = new Vector3(tempFloat1, tempFloat1, tempFloat1);
							warningScreen.position = tempPosition;
							warningScreenAnim.Stop();
							yield return new WaitForSeconds(0.33f);
							LeanTween.scale(fadeOutLoadScreen.myRenderer.gameObject, new Vector3(5000,5000,5000), 0.5f).setEase(LeanTweenType.easeInQuad);
							sounds[3].pitch = 0.8f;
							sounds[3].Play ();
							yield return new WaitForSeconds(0.75f);
							avoidDoubleTap = false;
							fadeOutLoadScreen.enabled = true;
							fadeOutLoadScreen.transitionTime = 0.5f;
							fadeOutLoadScreen.activateAfterDelay();
							fadeInMainMenu.enabled = true;
							fadeInMainMenu.idleTime = 0.75f;
							fadeInMainMenu.transitionTime = 0.5f;
							fadeInMainMenu.activateAfterDelay();
							if (DB.tutorial == false) intro = 1; else intro = -100;
							saveSlotSelected = DB.whichSaveSlot;
							// Only the chosen slot's labels switch from "new game" to a player
							// name with zero play time.
							if (saveSlotSelected == 0) {
								newGame1.enabled = false;
								save1Name.enabled = true;
								save1Time.enabled = true;
								save1NameText.text = "Player " + (saveSlotSelected + 1);
								save1TimeText.text = "0m0s";
							} else if (saveSlotSelected == 1) {
								newGame2.enabled = false;
								save2Name.enabled = true;
								save2Time.enabled = true;
								save2NameText.text = "Player " + (saveSlotSelected + 1);
								save2TimeText.text = "0m0s";
							} else if (saveSlotSelected == 2) {
								newGame3.enabled = false;
								save3Name.enabled = true;
								save3Time.enabled = true;
								save3NameText.text = "Player " + (saveSlotSelected + 1);
								save3TimeText.text = "0m0s";
							}
						}
					} else if (tempTransform.name.Length >= 14) {
						if ( tempTransform.name.Substring(0, 14) == "newGame1btnnoo" || tempTransform.name.Substring(0, 14) == "newGame2btnnoo"
							|| tempTransform.name.Substring(0, 14) == "newGame3btnnoo" ) {
							
							avoidDoubleTap = true;
							sounds[3].pitch = 0.8f;
							sounds[3].Play();
							var duH = 999;
							var twaht = new Vector3(duH, duH, duH);
							warningScreen.position = twaht;
							warningScreenAnim.Stop();
							avoidDoubleTap = false;
						}
					}
					// This cast runs on the same press as the slot checks, so one tap may hit both
					// a slot and a portrait.
					tempRay = cameraLens.ScreenPointToRay (tapPosition);
					if (Physics.Raycast(tempRay, out tempHit, 100, partyMask)) {
						tempTransform = tempHit.transform;
						if ( tempTransform.name == "p1") selectedPlayer = 0;
						else if ( tempTransform.name == "p2") selectedPlayer = 1;
						else if ( tempTransform.name == "p3") selectedPlayer = 2;
						else if ( tempTransform.name == "p4") selectedPlayer = 3;
						partySelect.localPosition = tempTransform.localPosition;
						partySelectAnim.Play();
						for (int i = 0; i < 4; i++) {
							var modelPosition = portraitModels[i].localPosition;
							modelPosition.z = -1.02f;
							portraitModels[i].localPosition = modelPosition;
						}
						var selectedPosition = portraitModels[selectedPlayer].localPosition;
						selectedPosition.z = -1;
						portraitModels[selectedPlayer].localPosition = selectedPosition;
					}
				}
			}
		}
	}
	if (touchReleaseCheck == 0) touchState = 0;
}

/// <summary>
/// Tutorial pages advance one per new press, because touchState must return to 0 between presses.
/// Each chain ends by moving the text to y = 10 and handing control back to the screen that opened
/// it: 0-1 returns to main, 2-3 to skills, 4-7 to inventory, 8-10 to merchant, 11-12 to keep, 13 to
/// main and 14-16 to the map.
/// </summary>
public void tutorialInput () {
	touchReleaseCheck = 0;
	totalTouches = Mathf.Clamp( Input.touchCount, 0, 5 );
	fakeTap = false;
	if ((Input.GetMouseButton(0) && totalTouches == 0) || (Input.GetMouseButtonUp(0) && totalTouches == 0)) {
		fakeTap = true;
		totalTouches = 1;
		theFingerId = 0;
		tapPosition = Input.mousePosition;
		if (Input.GetMouseButtonUp(0)) touchReleaseCheck = 0; else touchReleaseCheck = 1;
	}
	if (totalTouches > 0) {
		if (fakeTap == false) {
			touch = Input.GetTouch(0);
			touchReleaseCheck = 1;
			tapPosition = touch.position;
		}
		if (touchState == 0) {
			touchState = -1;
			// The page index and the string index stay one apart inside a chain: page n shows
			// tutorialStrings[n + 1] on the next tap. The opening string is set by whoever puts
			// activeMenu to 9.
			if (whichTutorial == 0) {
				tutorialTextText.text = tutorialStrings[1];
				sounds[3].Play ();
				whichTutorial = 1;
			} else if (whichTutorial == 1) {
				sounds[3].Play ();
				// A y of 10 parks the tutorial text off screen. 0.7 is the on-screen height the
				// openers use.
				var newY = 10;
				var tempLocation = tutorialText.localPosition;
				tempLocation.y = newY;
				tutorialText.localPosition = tempLocation;
				tutorialTextBG.enabled = false;
				activeMenu = 0;
			} else if (whichTutorial == 2) {
				tutorialTextText.text = tutorialStrings[3];
				sounds[3].Play ();
				whichTutorial = 3;
			} else if (whichTutorial == 3) {
				sounds[3].Play ();
				var newY = 10;
				var tempLocation = tutorialText.localPosition;
				tempLocation.y = newY;
				tutorialText.localPosition = tempLocation;
				tutorialTextBG.enabled = false;
				activeMenu = 3;
			} else if (whichTutorial == 4) {
				tutorialTextText.text = tutorialStrings[5];
				sounds[3].Play ();
				whichTutorial = 5;
			} else if (whichTutorial == 5) {
				tutorialTextText.text = tutorialStrings[6];
				sounds[3].Play ();
				whichTutorial = 6;
			} else if (whichTutorial == 6) {
				tutorialTextText.text = tutorialStrings[7];
				sounds[3].Play ();
				whichTutorial = 7;
			} else if (whichTutorial == 7) {
				sounds[3].Play ();
				var newY = 10;
				var tempLocation = tutorialText.localPosition;
				tempLocation.y = newY;
				tutorialText.localPosition = tempLocation;
				tutorialTextBG.enabled = false;
				activeMenu = 1;
			} else if (whichTutorial == 8) {
				tutorialTextText.text = tutorialStrings[9];
				sounds[3].Play ();
				whichTutorial = 9;
			} else if (whichTutorial == 9) {
				tutorialTextText.text = tutorialStrings[10];
				sounds[3].Play ();
				whichTutorial = 10;
			} else if (whichTutorial == 10) {
				sounds[3].Play ();
				var newY = 10;
				var tempLocation = tutorialText.localPosition;
				tempLocation.y = newY;
				tutorialText.localPosition = tempLocation;
				tutorialTextBG.enabled = false;
				activeMenu = 2;
			} else if (whichTutorial == 11) {
				tutorialTextText.text = tutorialStrings[12];
				sounds[3].Play ();
				whichTutorial = 12;
			} else if (whichTutorial == 12) {
				sounds[3].Play ();
				var newY = 10;
				var tempLocation = tutorialText.localPosition;
				tempLocation.y = newY;
				tutorialText.localPosition = tempLocation;
				tutorialTextBG.enabled = false;
				activeMenu = 8;
			} else if (whichTutorial == 13) {
				sounds[3].Play ();
				var newY = 10;
				var tempLocation = tutorialText.localPosition;
				tempLocation.y = newY;
				tutorialText.localPosition = tempLocation;
				tutorialTextBG.enabled = false;
				activeMenu = 0;
			} else if (whichTutorial == 14) {
				tutorialTextText.text = tutorialStrings[15];
				sounds[3].Play ();
				whichTutorial = 15;
			} else if (whichTutorial == 15) {
				tutorialTextText.text = tutorialStrings[16];
				sounds[3].Play ();
				whichTutorial = 16;
			} else if (whichTutorial == 16) {
				sounds[3].Play ();
				var newY = 10;
				var tempLocation = tutorialText.localPosition;
				tempLocation.y = newY;
				tutorialText.localPosition = tempLocation;
				tutorialTextBG.enabled = false;
				activeMenu = 5;
			}
		}
	}
	if (touchReleaseCheck == 0) touchState = 0;
}



private int intro = 1;
public Transform narrator;
public Animation narratorAnim;
public Renderer speechBalloon;
public Transform[] corners;
public TextPrint speechText;
public Transform speechTextTransform;
public string[] dialogStrings;
public Renderer[] narratorRenderer;

public TextMesh upgradeWindowText;
public Renderer upgradeWindowIcon;
public Transform upgradeWindow;
public Animation upgradeWindowAnim;
public Transform vendorWindow;
public Animation vendorWindowAnim;
public Renderer vendorWindowIcon;
public TextMesh vendorWindowName;
public TextMesh vendorWindowPrice;
public TextMesh vendorWindowText;
public TextMesh vendorWindowText2;
private float musicTime;
public AudioSource BGMusic;
}
