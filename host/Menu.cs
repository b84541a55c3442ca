/*
 * Builds the menu scene in code. The camera starts on the main screen at x -20, and a MenuBrain
 * receives layer masks, placeholder strings and the camera's overlays. It then gets each screen's
 * objects, with the screen roots side by side along x. Buttons, icon grids, party rows and sliding
 * windows come from small helpers, and Set fills fields whose names are built as strings through
 * reflection. After the screens and party models, every TextPrint field still null gets a printer,
 * a few arrays are sized, Blanks(m) runs, and the map arrays are sized from levelDB.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The layers that the menu's six masks test.</summary>
		public const int ItemLayer = 8, PartyLayer = 9, UpgradeLayer = 10, CancelLayer = 11, OkayLayer = 12, ExitLayer = 13;

		/// <summary>Scene 2, the menu: its screens side by side along x (main -20, armory 0, merchant -40,
		/// academy -60, tavern -80, keep -100, map 20, load screen 40, intro 60), the camera moving between them.</summary>
		static void Menu()
		{
			// Starting at x -20 puts the main screen's root straight ahead of the camera.
			Camera cam = MainCamera(new Vector3(-20f, 0f, -10f));
			Transform eye = cam.transform;
			Database db = (Database)GameObject.Find("**DATABASE").GetComponent("Database");
			MenuBrain m = Add<MenuBrain>("menu");
			m.cameraLens = cam;
			m.cameraTransform = eye;
			// One bit per layer, matching the layers the helpers put each button on; for example,
			// ItemLayer 8 gives 256.
			m.itemMask = 1 << ItemLayer;
			m.partyMask = 1 << PartyLayer;
			m.upgradeMask = 1 << UpgradeLayer;
			m.cancelMask = 1 << CancelLayer;
			m.okayMask = 1 << OkayLayer;
			m.exitMask = 1 << ExitLayer;
			m.sounds = new AudioSource[8];
			m.tutorialStrings = Enumerable.Range(0, 17).Select(i => "Tutorial page " + i).ToArray();
			m.dialogStrings = Enumerable.Range(0, 6).Select(i => "Narrator line " + i).ToArray();

			// Over every screen, on the camera: the wiper, the tutorial text and the two fades.
			m.wiperAnim = Clips(Obj("wiper", eye, new Vector3(0f, 0f, 1f)), "enter", "exit");
			// Parented to the camera, these overlays follow it from screen to screen; the tutorial
			// text waits 10 above the view.
			m.tutorialText = Obj("tutorialText", eye, new Vector3(0f, 10f, 5f), typeof(TextMesh)).transform;
			m.tutorialTextText = m.tutorialText.GetComponent<TextMesh>();
			m.tutorialTextBG = Obj("tutorialBG", m.tutorialText, Vector3.zero, typeof(Renderer)).renderer;
			m.tutorialTextBG.enabled = false;
			// The fade out starts hidden and transparent with 0.1 idle; the fade in starts shown
			// and opaque black.
			m.fadeOutLoadScreen = Fade("fadeOutLoadScreen", eye, true, 0.1f);
			m.fadeInMainMenu = Fade("fadeInMainMenu", eye, false, 0f);

			Transform main = Root("MainScreen", -20f);
			string[] hub = { "armory", "merchant", "academy", "tavern", "battle", "keep" };
			for (int i = 0; i < hub.Length; i++)
				Button(hub[i], main, -4.5f + 3f * (i % 4), 2f - 3f * (i / 4), OkayLayer, typeof(Animation));
			Button("home", main, 4.5f, -1f, OkayLayer);

			Transform armory = Root("ArmoryScreen", 0f);
			m.portraitButtons = Row("armoryPortrait", armory);
			m.inventoryIcons = new Renderer[24];
			// Indexes 0 to 19 hold 20 inventory icons in rows of five. Indexes 20 to 23 hold four
			// gear icons in one column, and first = 20 numbers them gearIcon20 to gearIcon23 to
			// match.
			Grid("inventoryIcon", armory, 0, 20, 5, 0.9f, 3.9f).CopyTo(m.inventoryIcons, 0);
			Grid("gearIcon", armory, 20, 4, 1, -0.6f, 2.55f).CopyTo(m.inventoryIcons, 20);
			m.upgradeButton = Button("upgradeButton", armory, -3f, 5f, UpgradeLayer).transform;
			m.upgradeWindow = Window("upgrade", armory, out m.upgradeWindowAnim);
			Exit("armoryExit", armory);

			Transform store = Root("MerchantScreen", -40f);
			m.inventoryIcons2 = new Renderer[28];
			Grid("storeIcon", store, 0, 20, 5, 0.9f, 3.9f).CopyTo(m.inventoryIcons2, 0);
			// Likewise, indexes 0 to 19 hold 20 store icons, and 20 to 27 hold 8 stock icons in
			// two columns starting at x -2.4.
			Grid("stockIcon", store, 20, 8, 2, -2.4f, 3.9f).CopyTo(m.inventoryIcons2, 20);
			// This party button's box is enlarged to 1.5 by 3.
			Button("merchantParty", store, -5f, 2f, PartyLayer).GetComponent<BoxCollider>().size = new Vector3(1.5f, 3f, 1f);
			m.vendorButton = Button("vendorButton", store, -2f, 5f, UpgradeLayer).transform;
			m.vendorButtonAnim = Clips(m.vendorButton.gameObject, "sell", "buy");
			m.vendorWindow = Window("vendor", store, out m.vendorWindowAnim);
			Exit("merchantExit", store);

			Transform academy = Root("AcademyScreen", -60f);
			m.portraitButtons2 = Row("academyPortrait", academy);
			m.skillIcons = Grid("skillIcon", academy, 0, 12, 4, 0.9f, 2.55f);
			Exit("academyExit", academy);

			Transform tavern = Root("TavernScreen", -80f);
			GameObject hire = Obj("tavernButtons", tavern, new Vector3(0f, -3f, 0f));
			m.hireButtonAnim = Clips(hire, "idle", "right", "hire");
			string[] tavernButtons = { "leftArrow", "hireButton", "rightArrow" };
			// The left arrow, hire button and right arrow sit at x -3, 0 and 3 under one parent,
			// whose Animation holds the idle, right and hire clips.
			for (int i = 0; i < 3; i++) Button(tavernButtons[i], hire.transform, -3f + 3f * i, 0f, PartyLayer);
			m.hireScreen = Window("hire", tavern, out m.hireScreenAnim);
			Exit("tavernExit", tavern);

			Transform keep = Root("KeepScreen", -100f);
			// first = 1 names these PartyButton1 to PartyButton4, while the array stays 0-based.
			m.portraitButtons3 = Row("PartyButton", keep, 1);
			m.keepIcons = Grid("keepIcon", keep, 0, 12, 4, 0.9f, 2.55f);
			// Each keep icon also carries a TextMesh, so keepLevels[i] belongs to keepIcons[i].
			m.keepLevels = m.keepIcons.Select(r => r.gameObject.AddComponent<TextMesh>()).ToArray();
			Exit("keepExit", keep);

			Transform map = Root("MapScreen", 20f);
			m.mapGeo = Obj("mapGeo", map, Vector3.zero).transform;
			m.mapAnim = Clips(m.mapGeo.gameObject, "exitLeft", "exitRight", "enterLeft", "enterRight");
			m.battleButton = Obj("battleButton", map, new Vector3(0f, 8f, 0f)).transform;
			// The tappable sword is on UpgradeLayer under the battle button, which waits at y 8.
			// Its lit overlay starts hidden.
			m.litSword = Obj("litSword", Button("sword", m.battleButton, 4.5f, -2.5f, UpgradeLayer).transform, Vector3.zero, typeof(Renderer)).renderer;
			m.litSword.enabled = false;
			// The map's exit is on the right at x 5.5 instead of the default -5.5.
			Exit("mapExit", map, 5.5f);

			Transform load = Root("LoadScreen", 40f);
			m.saveSlotRenderers = new Renderer[3];
			m.deleteRenderers = new Renderer[3];
			for (int i = 1; i <= 3; i++)
			{
				// Slot i sits at y 4.5 - 2i (2.5, 0.5 and -1.5), with its delete button at x 3 on
				// the same row; the arrays use i - 1.
				GameObject slot = Button("menu_saveslot" + i, load, -1f, 4.5f - 2f * i, ExitLayer);
				slot.GetComponent<BoxCollider>().size = new Vector3(3.6f, 1.5f, 1f);
				m.saveSlotRenderers[i - 1] = slot.renderer;
				m.deleteRenderers[i - 1] = Button("delete" + i, load, 3f, 4.5f - 2f * i, ExitLayer).renderer;
				// Set reaches fields by composed names such as newGame2, save2Name, save2NameText
				// and name2Transform. MenuBrain needs a public field for each one; for an unknown
				// name GetField returns null and the call throws.
				Set(m, "newGame" + i, Obj("newGame" + i, slot.transform, Vector3.zero, typeof(Renderer)).renderer);
				foreach (string part in new[] { "Name", "Time" })
				{
					GameObject text = Obj("save" + i + part, slot.transform, new Vector3(0f, part == "Name" ? 0.3f : -0.3f, 0f), typeof(Renderer), typeof(TextMesh));
					Set(m, "save" + i + part, text.renderer);
					Set(m, "save" + i + part + "Text", text.GetComponent<TextMesh>());
					if (part == "Name") Set(m, "name" + i + "Transform", text.transform);
				}
			}
			m.musicRenderer = Button("music", load, -4.5f, -4f, ExitLayer).renderer;
			m.soundRenderer = Button("sound", load, -3f, -4f, ExitLayer).renderer;
			m.warningScreen = Window("warning", load, out m.warningScreenAnim);

			Transform intro = Root("IntroScreen", 60f);
			m.narrator = Obj("narrator", intro, new Vector3(-4f, -1f, 0f)).transform;
			m.narratorAnim = Clips(m.narrator.gameObject, "run", "idle", "select");
			m.narratorRenderer = new[] { "body", "head" }.Select(n => Obj(n, m.narrator, Vector3.zero, typeof(Renderer)).renderer).ToArray();
			// Both narrator renderers start black.
			foreach (Renderer r in m.narratorRenderer) r.material.color = new Color(0f, 0f, 0f);
			m.speechBalloon = Obj("speechBalloon", intro, new Vector3(-1f, 2f, 0f), typeof(Renderer)).renderer;
			m.speechBalloon.enabled = false;
			m.corners = Enumerable.Range(0, 4).Select(i => Obj("corner" + i, m.speechBalloon.transform, Vector3.zero).transform).ToArray();
			m.speechText = Printer("speechText", intro);
			m.speechTextTransform = m.speechText.transform;

			// The party's models: a portrait row, and close-ups whose bones hold the weapons; both blink.
			m.closeupGroup = Obj("closeupGroup", null, Vector3.zero).transform;
			// One portrait and one close-up per partyDB entry, all parked at y 5.
			m.portraitModels = new Transform[db.partyDB.Length];
			m.characterSheetModels = new Transform[db.partyDB.Length];
			for (int i = 0; i < db.partyDB.Length; i++)
			{
				m.portraitModels[i] = Obj("portraitModel" + i, null, new Vector3(0f, 5f, 0f)).transform;
				Transform model = m.characterSheetModels[i] = Obj("characterSheetModel" + i, m.closeupGroup, new Vector3(0f, 5f, 0f)).transform;
				// The bone names match the battle heroes': weapon under arm_l, weapon2 under
				// arm_r, and shield.
				Obj("weapon", Obj("arm_l", model, Vector3.zero).transform, Vector3.zero);
				Obj("weapon2", Obj("arm_r", model, Vector3.zero).transform, Vector3.zero);
				Obj("shield", model, Vector3.zero);
				foreach (Transform hero in new[] { m.portraitModels[i], model })
				{
					// Both models get a head with a blink bone flattened on y, and a Blinker on
					// the model itself.
					Obj("blink", Obj("head", hero, Vector3.zero).transform, Vector3.zero).transform.localScale = new Vector3(1f, 0f, 1f);
					hero.gameObject.AddComponent<Blinker>();
				}
			}

			m.select = Obj("select", null, new Vector3(0f, 5f, 0f)).transform;
			m.selectAnim = m.select.gameObject.AddComponent<Animation>();
			m.heldIcon = Obj("heldIcon", null, new Vector3(0f, 5f, 0f), typeof(Renderer)).transform;
			m.heldIconRenderer = m.heldIcon.renderer;
			m.merchantArrowsRoot = Obj("merchantArrows", null, Vector3.zero).transform;
			// x cycles every four through -3.2, -1.95, -0.7 and 0.55, and y is 5 for all, so
			// arrows i and i + 4 start at the same spot.
			m.merchantArrows = Enumerable.Range(0, 8).Select(i => Obj("merchantArrow" + i, m.merchantArrowsRoot, new Vector3(-3.2f + 1.25f * (i % 4), 5f, 0f)).transform).ToArray();

			// The rest are blank: text in TextPrints, and placeholders at the lengths the code indexes.
			foreach (FieldInfo f in typeof(MenuBrain).GetFields().Where(f => f.FieldType == typeof(TextPrint) && f.GetValue(m) == null))
				f.SetValue(m, Printer(f.Name, m.transform));
			m.recruitGearIcons = new Renderer[4];
			m.portraitCovers = new Transform[4];
			m.litLines = new Renderer[6];
			m.litSticks = new Transform[5];
			m.skillGreyouts = new Transform[10];
			m.characterSheetWeapons = new GameObject[2];
			m.redSquares = new Transform[20];
			m.equipArrows = new Renderer[4];
			// Runs after the arrays above are sized, and BGMusic is first read only after it.
			Blanks(m);
			m.BGMusic.clip = new AudioClip("menuMusic");
			// The map's icons and sticks are made from the levels, one per stage and one per chained stage.
			m.mapIcons = new Transform[db.levelDB.Max(levels => levels.whichLevel.Length)];
			// mapIcons is as long as the map with the most levels, and mapJunk as long as the map
			// with the most chained levels (prereq not -1). For example, maps of 5 and 7 levels,
			// with 4 and 6 chained, give 7 icons and 6 sticks.
			m.mapJunk = new Transform[db.levelDB.Max(levels => levels.whichLevel.Count(l => l.prereq != -1))];
		}

		static Transform Root(string name, float x) { return Obj(name, null, new Vector3(x, 0f, 0f)).transform; }

		/// <summary>A tappable object: a renderer and a unit box on a mask's layer.</summary>
		static GameObject Button(string name, Transform parent, float x, float y, int layer, params Type[] more)
		{
			// Every button gets a Renderer and a BoxCollider plus any extra component types, at z
			// 0 in its parent.
			GameObject go = Obj(name, parent, new Vector3(x, y, 0f), new[] { typeof(Renderer), typeof(BoxCollider) }.Concat(more).ToArray());
			go.layer = layer;
			return go;
		}

		/// <summary>
		/// Exits go at y -4, on the left by default.
		/// </summary>
		static void Exit(string name, Transform screen, float x = -5.5f) { Button(name, screen, x, -4f, ExitLayer, typeof(Animation)); }

		/// <summary>Icons on the item layer in rows of cols, 1.35 apart; the menu gives them their boxes on waking.</summary>
		static Renderer[] Grid(string prefix, Transform parent, int first, int count, int cols, float x, float y)
		{
			return Enumerable.Range(0, count).Select(i =>
			{
				// Icon i goes to column i % cols and row i / cols, 1.35 apart, with rows going
				// down. For example, with cols 5, i = 7 lands at (x + 2.7, y - 1.35).
				GameObject go = Obj(prefix + (first + i), parent, new Vector3(x + 1.35f * (i % cols), y - 1.35f * (i / cols), 0f), typeof(Renderer));
				go.layer = ItemLayer;
				return go.renderer;
			}).ToArray();
		}

		/// <summary>The four party buttons across the top left.</summary>
		static Transform[] Row(string prefix, Transform screen, int first = 0)
		{
			// Four buttons 1.2 apart at y 4: x -6, -4.8, -3.6 and -2.4.
			return Enumerable.Range(0, 4).Select(i => Button(prefix + (first + i), screen, -6f + 1.2f * i, 4f, PartyLayer).transform).ToArray();
		}

		/// <summary>A dialog kept above the view at y 7 and shown at y 0, with its okay and cancel buttons.</summary>
		static Transform Window(string name, Transform screen, out Animation anim)
		{
			GameObject w = Obj(name + "Window", screen, new Vector3(0f, 7f, 0f));
			anim = Clips(w, "enter", "okay", "cancel");
			// Okay sits at x -5 and cancel at -3.5, both 1.5 below the window's centre.
			Button(name + "Okay", w.transform, -5f, -1.5f, OkayLayer);
			Button(name + "Cancel", w.transform, -3.5f, -1.5f, CancelLayer);
			return w.transform;
		}

		static Animation Clips(GameObject go, params string[] names)
		{
			Animation a = go.AddComponent<Animation>();
			// enter and exit get 0.22; every other clip gets 0.4.
			foreach (string n in names) a.AddClip(n, n == "enter" || n == "exit" ? 0.22f : 0.4f);
			return a;
		}

		static TextPrint Printer(string name, Transform parent)
		{
			return Obj(name, parent, Vector3.zero, typeof(TextMesh), typeof(TextPrint)).GetComponent<TextPrint>();
		}

		/// <summary>A fade over the view: out of the load screen (to black, then idle) or into the main menu (from black).</summary>
		static TitleAnimation Fade(string name, Transform eye, bool toBlack, float idle)
		{
			TitleAnimation f = Add<TitleAnimation>(name, eye);
			f.myRenderer = f.gameObject.AddComponent<Renderer>();
			// With fadeType true, the renderer starts off at alpha 0; with false, it starts on at
			// alpha 1. Either way the component itself starts disabled.
			f.myRenderer.enabled = !toBlack;
			f.myRenderer.material.color = new Color(0f, 0f, 0f, toBlack ? 0f : 1f);
			f.fadeType = toBlack;
			f.startingAlpha = toBlack ? 0f : 1f;
			f.idleTime = idle;
			f.enabled = false;
			return f;
		}

		/// <summary>
		/// Used where a field's name is composed at run time, as for the save slots.
		/// </summary>
		static void Set(object o, string field, object value) { o.GetType().GetField(field).SetValue(o, value); }
	}
}
