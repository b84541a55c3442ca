/*
 * Runs the town menus. The integer activeMenu picks which input handler Update runs each frame,
 * and a handler changes screens by moving the camera along x and setting activeMenu. Awake finds
 * the Database object, chooses the first screen (load screen, a tutorial page or the main menu),
 * adds colliders so icons can be hit by raycasts, and applies the music and sound settings. All
 * handlers share the private touch fields, so one press acts once until it is released, and a
 * mouse button is handled as a single touch. Tutorial pages form chains in whichTutorial that end
 * by returning to the screen that opened them.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class MenuBrain : MonoBehaviour {

public Database DB;

public Transform merchantArrowsRoot;
/// <summary>
/// Holds at least eight arrows: indices 0 to 3 mark party members for whom an item is better, and
/// indices 4 to 7 mark those for whom it is worse.
/// </summary>
public Transform[] merchantArrows;

public Transform tutorialText;
public TextMesh tutorialTextText;
public Renderer tutorialTextBG;
/// <summary>
/// Index into tutorialStrings of the page now shown; tutorialInput reads it to choose the next page
/// or to close the panel.
/// </summary>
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

/// <summary>
/// Awake replaces this default with a value based on screen width, so the threshold scales with
/// resolution.
/// </summary>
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
	// One thirtieth of the screen width, for example 960 pixels wide gives 32.
	draggingThreshold = Screen.width / 30.0f;
	// Looks the object up by name, so a scene without an object of that name stops Awake here.
	DB = GameObject.Find("**DATABASE").GetComponent<Database>();
	
	// On a fresh boot the load screen opens first. The first run on a device saves the current
	// database into slot 4, and a pref value of 2 marks that this was done so it happens only
	// once; the home path later reloads slot 4.
	if (DB.freshBoot == true) {
		activeMenu = 6;
		updateLoadScreen();
		if (PlayerPrefs.GetInt("cleansave") != 2) {
			PlayerPrefs.SetInt("cleansave", 2);
			DB.whichSaveSlot = 4;
			DB.save();
		}
	} else {
		// When the scene is entered without a fresh boot, the main menu fades in and one tutorial
		// page may open over it.
		fadeInMainMenu.enabled = true;
		// The opening tutorial forces map 0 and starts at page 0; tutorialInput shows page 1 and
		// then returns to the main menu.
		if (DB.tutorial == true) {
			DB.currentMap = 0;
			whichTutorial = 0;
			// A local y of 0.7 brings the panel into view; tutorialInput later moves it to 10 to
			// hide it.
			var newY = 0.7f;
			var tutorialPosition = tutorialText.localPosition;
			tutorialPosition.y = newY;
			tutorialText.localPosition = tutorialPosition;
			tutorialTextBG.enabled = true;
			tutorialTextText.text = tutorialStrings[0];
			activeMenu = 9;
		} else if (DB.level5reminder == 1) {
			// The reminder opens only if at least one of the four party slots holds a character of
			// level 5 or above. A slot value of -1 is empty and skipped. Clearing the flag stops
			// it from showing again.
			bool armyIsFiveOrHigher = false;
			for (int i = 0; i < 4; i++) {
				if (DB.party[i] != -1) {
					if (DB.partyDB[DB.party[i]].level >= 5) {
						armyIsFiveOrHigher = true;
					}
				}
			}
			if (armyIsFiveOrHigher) {
				DB.level5reminder = 0;
				whichTutorial = 13;
				var newY = 0.7f;
				var tutorialPosition = tutorialText.localPosition;
				tutorialPosition.y = newY;
				tutorialText.localPosition = tutorialPosition;
				tutorialTextBG.enabled = true;
				tutorialTextText.text = tutorialStrings[13];
				activeMenu = 9;
			}
		}
		// Cleared before the save below, so the opening tutorial appears only on the first entry
		// that has the flag set.
		DB.tutorial = false;
		// The local map index is copied from the database. mapInput reads and steps it, and
		// writes it back to DB.currentMap when a battle starts.
		currentMap = DB.currentMap;
		DB.save();
	}
	
	BoxCollider iconCollider;
	// Adds box colliders so the raycasts in the input handlers can hit the icons. Each loop count
	// (24, 28, 12, 12) must not exceed the length of its array. Keep icons get a smaller 1.1 box.
	for (int i = 0; i < 24; i++) {
		iconCollider = inventoryIcons[i].gameObject.AddComponent<BoxCollider>();
		iconCollider.size = new Vector3(1.3f, 1.3f, 0.1f);
	}
	for (int i = 0; i < 28; i++) {
		iconCollider = inventoryIcons2[i].gameObject.AddComponent<BoxCollider>();
		iconCollider.size = new Vector3(1.3f, 1.3f, 0.1f);
	}
	for (int i = 0; i < 12; i++) {
		iconCollider = skillIcons[i].gameObject.AddComponent<BoxCollider>();
		iconCollider.size = new Vector3(1.3f, 1.3f, 0.1f);
	}
	for (int i = 0; i < 12; i++) {
		iconCollider = keepIcons[i].gameObject.AddComponent<BoxCollider>();
		iconCollider.size = new Vector3(1.1f, 1.1f, 0.1f);
	}
	
	// Layer 1 with additive blending lets the select animation play on top of the narrator's other
	// animations instead of replacing them.
	narratorAnim["select"].layer = 1;
	narratorAnim["select"].blendMode = AnimationBlendMode.Additive;
	
	muteSoundEffects();
	if (DB.musicEnabled == true) {
		BGMusic.Play();
	} else {
		// An alpha of 0.3 dims the music icon to show that music is off; the sound icon below uses
		// the same value.
		var offAlpha = 0.3f;
		var musicColor = musicRenderer.material.color;
		musicColor.a = offAlpha;
		musicRenderer.material.color = musicColor;
	}
	if (DB.soundEnabled == false) {
		var offAlpha = 0.3f;
		var soundColor = soundRenderer.material.color;
		soundColor.a = offAlpha;
		soundRenderer.material.color = soundColor;
	}
}

/// <summary>
/// Sets every effect source to volume 0 or 1 from DB.soundEnabled. It is called from Awake after
/// the database is found.
/// </summary>
public void muteSoundEffects () {
	if (DB.soundEnabled == false) {
		for (int i = 0; i < sounds.Length; i++) sounds[i].volume = 0;
	} else if (DB.soundEnabled == true) {
		for (int i = 0; i < sounds.Length; i++) sounds[i].volume = 1;
	}
}

/// <summary>
/// Coroutine handlers are started again on every frame. While one copy waits in WaitForSeconds,
/// later frames start more copies. touchState and avoidDoubleTap stop a single tap from being
/// handled twice. A value outside 0 to 9 runs no handler.
/// </summary>
public void Update () {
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
	
	// Lowers the volume by one unit per second, so music at full volume fades to silence in about
	// one second.
	if (audioFade == true) BGMusic.volume -= Time.deltaTime;
	// Counts play time on every frame on every screen, including the load screen.
	DB.timePlayed += Time.deltaTime;
}

/// <summary>
/// For each occupied party slot whose class may use the item, raises the up arrow (index i) if the
/// item has more power than the equipped piece, or if it is armor and no armor is worn. It raises
/// the down arrow (index i+4) if the item has less power. Equal power raises neither. gear[0] is
/// compared for weapons and gear[1] for armor. usableBy is indexed by class minus one, so class
/// numbers start at 1. Only y is set to 0 here.
/// </summary>
public void updateEquipArrows (int whichItem) {
	for (int i = 0; i < 4; i++) {
		if (DB.party[i] == -1) {
			continue;
		} else {
			if (DB.itemDB[whichItem].usableBy[ DB.partyDB[DB.party[i]].characterClass - 1 ] == false) {
				continue;
			} else {
					//show arrows if the gear is better
					if (DB.itemDB[whichItem].itemType == "armor" && DB.partyDB[DB.party[i]].gear[1] == -1) {
						var arrowY = 0;
						var arrowPosition = merchantArrows[i].position;
						arrowPosition.y = arrowY;
						merchantArrows[i].position = arrowPosition;
					}
					else if ( (DB.itemDB[whichItem].itemType == "weapon" && DB.itemDB[whichItem].power > DB.itemDB[ DB.partyDB[ DB.party[i] ].gear[0] ].power) 
						|| (DB.itemDB[whichItem].itemType == "armor" && DB.itemDB[whichItem].power > DB.itemDB[ DB.partyDB[ DB.party[i] ].gear[1] ].power) ) {
						var arrowY = 0;
						var arrowPosition = merchantArrows[i].position;
						arrowPosition.y = arrowY;
						merchantArrows[i].position = arrowPosition;
					//if the gear is worse
					} else if ( (DB.itemDB[whichItem].itemType == "weapon" && DB.itemDB[whichItem].power < DB.itemDB[ DB.partyDB[ DB.party[i] ].gear[0] ].power)
						|| (DB.itemDB[whichItem].itemType == "armor" && DB.itemDB[whichItem].power < DB.itemDB[ DB.partyDB[ DB.party[i] ].gear[1] ].power) ) {
						var arrowY = 0;
						var arrowPosition = merchantArrows[i + 4].position;
						arrowPosition.y = arrowY;
						merchantArrows[i+4].position = arrowPosition;
					}
			}
		}
	}
}

/// <summary>
/// Casts a ray from a new tap against okayMask, plays the button feedback, covers the screen with
/// the wiper, and then uses the name of the hit object to choose the next screen and camera x.
/// </summary>
public IEnumerator mainInput () {
	touchReleaseCheck = 0;
	totalTouches = Mathf.Clamp( Input.touchCount, 0, 5 );
	fakeTap = false;
	// A held or just-released left mouse button counts as one touch when no real touch exists. On
	// the release frame touchReleaseCheck stays 0, so touchState is reset at the end of this
	// method.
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
		// touchState 0 means ready. Setting it to -1 at once means a held finger or button cannot
		// fire again on later frames, even while this coroutine waits.
		if (touchState == 0) {
			touchState = -1;
			contactPosition = tapPosition;
			tempRay = cameraLens.ScreenPointToRay (tapPosition);
			// avoidDoubleTap ignores taps that arrive while an earlier copy of this coroutine is
			// still inside its 0.28-second wait.
			if ( Physics.Raycast(tempRay, out tempHit, 100, okayMask) && avoidDoubleTap == false) {
				tempTransform = tempHit.transform;
				// The home object is the only target hit here whose Animation is not replayed.
				if (tempTransform.name != "home") {
					tempAnimation = (Animation)tempTransform.GetComponent(typeof(Animation));
					tempAnimation.Stop();
					tempAnimation.Play();
				}
				avoidDoubleTap = true;
				sounds[3].Play ();
				// A 0.06 s pause lets the press sound and animation start. The wiper then closes
				// for 0.22 s, so the camera jump below happens while the screen is covered.
				yield return new WaitForSeconds(0.06f);
				wiperAnim.Play("enter");
				yield return new WaitForSeconds(0.22f);
				avoidDoubleTap = false;
				
				// Camera x per screen: armory 0, merchant -40, academy -60, tavern -80, map 20,
				// keep -100, load screen 40. For the armory and merchant the arrow root is moved
				// with the camera.
				if (tempTransform.name == "armory") {
					activeMenu = 1;
					var cameraX = 0;
					var cameraPosition = new Vector3(cameraX, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = cameraPosition;
					var arrowsX = 0;
					var arrowsPosition = new Vector3(arrowsX, merchantArrowsRoot.position.y, merchantArrowsRoot.position.z);
					merchantArrowsRoot.position = arrowsPosition;
					resetMenus();
					// A first-visit flag of 1 opens a tutorial chain once and is then cleared.
					// activeMenu 9 sends input to tutorialInput, whose last page sets activeMenu
					// back to this screen. For the armory, pages 4 to 7 end on menu 1.
					if (DB.armoryFirstVisit == 1) {
						DB.armoryFirstVisit = 0;
						activeMenu = 9;
						whichTutorial = 4;
						var newY = 0.7f;
						var tutorialPosition = tutorialText.localPosition;
						tutorialPosition.y = newY;
						tutorialText.localPosition = tutorialPosition;
						tutorialTextText.text = tutorialStrings[4];
						tutorialTextBG.enabled = true;
					}
				} else if (tempTransform.name == "merchant") {
					activeMenu = 2;
					var cameraX = -40;
					var cameraPosition = new Vector3(cameraX, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = cameraPosition;
					var arrowsX = -40;
					var arrowsPosition = new Vector3(arrowsX, merchantArrowsRoot.position.y, merchantArrowsRoot.position.z);
					merchantArrowsRoot.position = arrowsPosition;
					resetMenus();
					if (DB.merchantFirstVisit == 1) {
						DB.merchantFirstVisit = 0;
						activeMenu = 9;
						whichTutorial = 8;
						var newY = 0.7f;
						var tutorialPosition = tutorialText.localPosition;
						tutorialPosition.y = newY;
						tutorialText.localPosition = tutorialPosition;
						tutorialTextText.text = tutorialStrings[8];
						tutorialTextBG.enabled = true;
					}
				} else if (tempTransform.name == "academy") {
					activeMenu = 3;
					var cameraX = -60;
					var cameraPosition = new Vector3(cameraX, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = cameraPosition;
					resetMenus();
					if (DB.academyFirstVisit == 1) {
						DB.academyFirstVisit = 0;
						activeMenu = 9;
						whichTutorial = 2;
						var newY = 0.7f;
						var tutorialPosition = tutorialText.localPosition;
						tutorialPosition.y = newY;
						tutorialText.localPosition = tutorialPosition;
						tutorialTextText.text = tutorialStrings[2];
						tutorialTextBG.enabled = true;
					}
				} else if (tempTransform.name == "tavern") {
					unlockPlayableCharacters();
					activeMenu = 4;
					var cameraX = -80;
					var cameraPosition = new Vector3(cameraX, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = cameraPosition;
					resetMenus();
				} else if (tempTransform.name == "battle") {
					// The battle button is moved to y 8 before the camera moves to the map screen
					// at x 20.
					var target = 8;
					var targetPosition = new Vector3(battleButton.position.x, target, battleButton.position.z);
					battleButton.position = targetPosition;
					activeMenu = 5;
					target = 20;
					targetPosition = new Vector3(target, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = targetPosition;
					resetMenus();
				} else if (tempTransform.name == "keep") {
					activeMenu = 8;
					var cameraX = -100;
					var cameraPosition = new Vector3(cameraX, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = cameraPosition;
					resetMenus();
					if (DB.keepFirstVisit == 1) {
						DB.keepFirstVisit = 0;
						activeMenu = 9;
						whichTutorial = 11;
						var newY = 0.7f;
						var tutorialPosition = tutorialText.localPosition;
						tutorialPosition.y = newY;
						tutorialText.localPosition = tutorialPosition;
						tutorialTextText.text = tutorialStrings[11];
						tutorialTextBG.enabled = true;
					}
				} else if (tempTransform.name == "home") {
					// The order matters here. The current slot is saved and remembered in
					// saveWeJustQuit before slot 4 is loaded over the in-memory data.
					// whichSaveSlot is then set to 0 and freshBoot to true, the load-screen fade
					// is turned off, and the three slot renderers are dimmed to grey.
					activeMenu = 6;
					currentMap = 0;
					var cameraX = 40;
					var cameraPosition = new Vector3(cameraX, cameraTransform.position.y, cameraTransform.position.z);
					cameraTransform.position = cameraPosition;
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
				}
				// Opens the wiper again after the new screen is set up.
				wiperAnim.Play("exit");
			}
		}
	}
	// Re-arms input only on a frame with no press, or on the mouse-release frame. A touch that
	// stays down keeps touchState at -1.
	if (touchReleaseCheck == 0) touchState = 0;
	
	// Escape repeats the home branch without a raycast or the 0.06 s pause. Any change to the
	// return-home steps has to be made in both places.
	if (Input.GetKeyDown(KeyCode.Escape)) {
		avoidDoubleTap = true;
		sounds[3].Play();
		wiperAnim.Play("enter");
		yield return new WaitForSeconds(0.22f);
		avoidDoubleTap = false;
		activeMenu = 6;
		currentMap = 0;
		var cameraX = 40;
		var cameraPosition = new Vector3(cameraX, cameraTransform.position.y, cameraTransform.position.z);
		cameraTransform.position = cameraPosition;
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

/// <summary>
/// Touch and raycast state shared by every input handler. These fields are instance fields, so
/// overlapping coroutine copies read and write the same values.
/// </summary>
private int theFingerId;
private Touch touch;
private Vector2 tapPosition;
private Vector2 contactPosition;
private int touchState;
private Ray tempRay;
private RaycastHit tempHit;
private GameObject mapElement;
private Transform tempTransform;
private Transform mapStick;
private Renderer tempRenderer;
private Animation tempAnimation;
private int whichSlotSelected;
private int oldSlot;
private int whichSlotToDrop = -1;
private int tempValue = -1;
private int totalTouches;
private bool avoidDoubleTap;
private bool fakeTap;
/// <summary>
/// Slot number that was active when the player last returned to the load screen.
/// </summary>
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
/// Called directly by Update, not as a coroutine. Each new tap either shows the next page and
/// advances whichTutorial, or hides the panel and sets activeMenu. Chains: 0 to 1 ends on main; 2
/// to 3 on academy; 4 to 7 on armory; 8 to 10 on merchant; 11 to 12 on keep; 13 on main; 14 to 16
/// on map.
/// </summary>
public void tutorialInput () {
	touchReleaseCheck = 0;
	totalTouches = Mathf.Clamp( Input.touchCount, 0, 5 );
	fakeTap = false;
	// Uses the same rule as mainInput for turning the mouse into a touch and re-arming on release.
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
			if (whichTutorial == 0) {
				tutorialTextText.text = tutorialStrings[1];
				sounds[3].Play ();
				whichTutorial = 1;
			} else if (whichTutorial == 1) {
				sounds[3].Play ();
				// A y of 10 moves the panel out of view. Hiding the background and setting
				// activeMenu hands input back to the screen's own handler on the next frame.
				var newY = 10;
				var tutorialPosition = tutorialText.localPosition;
				tutorialPosition.y = newY;
				tutorialText.localPosition = tutorialPosition;
				tutorialTextBG.enabled = false;
				activeMenu = 0;
			} else if (whichTutorial == 2) {
				tutorialTextText.text = tutorialStrings[3];
				sounds[3].Play ();
				whichTutorial = 3;
			} else if (whichTutorial == 3) {
				sounds[3].Play ();
				var newY = 10;
				var tutorialPosition = tutorialText.localPosition;
				tutorialPosition.y = newY;
				tutorialText.localPosition = tutorialPosition;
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
				var tutorialPosition = tutorialText.localPosition;
				tutorialPosition.y = newY;
				tutorialText.localPosition = tutorialPosition;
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
				var tutorialPosition = tutorialText.localPosition;
				tutorialPosition.y = newY;
				tutorialText.localPosition = tutorialPosition;
				tutorialTextBG.enabled = false;
				activeMenu = 2;
			} else if (whichTutorial == 11) {
				tutorialTextText.text = tutorialStrings[12];
				sounds[3].Play ();
				whichTutorial = 12;
			} else if (whichTutorial == 12) {
				sounds[3].Play ();
				var newY = 10;
				var tutorialPosition = tutorialText.localPosition;
				tutorialPosition.y = newY;
				tutorialText.localPosition = tutorialPosition;
				tutorialTextBG.enabled = false;
				activeMenu = 8;
			} else if (whichTutorial == 13) {
				sounds[3].Play ();
				var newY = 10;
				var tutorialPosition = tutorialText.localPosition;
				tutorialPosition.y = newY;
				tutorialText.localPosition = tutorialPosition;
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
				var tutorialPosition = tutorialText.localPosition;
				tutorialPosition.y = newY;
				tutorialText.localPosition = tutorialPosition;
				tutorialTextBG.enabled = false;
				activeMenu = 5;
			}
		}
	}
	// Re-arms on release, so each tap advances exactly one page.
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
