/*
 * Builds the battle scene in code. It reads the current level from the object named **DATABASE and
 * makes a camera under a focus and a shaker. It adds the action bar with three backdrops and a
 * pause button, the pause screen's okay and cancel boxes, and a wide ground box. All of these go
 * to a new MotherBrain along with layer masks, animations and fixed-size arrays. Blanks(mb) runs
 * once the arrays are sized. Last, a dynamicbackgroundhandler gets the camera, bar, pause button
 * and marker transforms.
 */
using System.Linq;
using UnityEngine;
using static Host.BattlePrefabs;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>Scene 3, the battle: the level comes from the Database; the camera looks down on the ground (x right, z up the screen).</summary>
		static void Battle()
		{
			Database db = (Database)GameObject.Find("**DATABASE").GetComponent("Database");
			// currentMap picks an entry of levelDB and whichLevel picks the level inside it; that
			// level's totalEnemyTypes later sizes enemyScripts.
			Level level = db.levelDB[db.currentMap].whichLevel[db.whichLevel];

			// The chain is *CameraFocus, then cameraShaker, then Main Camera, so the shake clips
			// played on the shaker move the camera while the focus stays put.
			Transform shaker = Obj("cameraShaker", Obj("*CameraFocus", null, Vector3.zero).transform, Vector3.zero).transform;
			Camera cam = Obj("Main Camera", shaker, new Vector3(0f, 10f, 1f), typeof(Camera)).GetComponent<Camera>();
			// Turning the camera 90 degrees about x, 10 above the ground, makes it look straight
			// down the y axis.
			cam.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
			cam.orthographicSize = 3.75f;
			// The bar's holder is mirrored, so that the layout moves the bar to the left edge and the pause button to the right.
			Transform holder = Obj("actionBar", cam.transform, new Vector3(0f, -3.2f, 2f)).transform;
			holder.localScale = new Vector3(-1f, 1f, 1f);
			Transform bar = Obj("actionBar", holder, Vector3.zero).transform;
			// Each backdrop sits 0.7 further along the bar's negative x: backdrop1 at 0, backdrop2
			// at -0.7, backdrop3 at -1.4. The mirrored holder flips these offsets, as it does the
			// pause button's -6.
			Transform[] buttons = Enumerable.Range(1, 3).Select(i => Obj("backdrop" + i, bar, new Vector3(-0.7f * (i - 1), 0f, 0f)).transform).ToArray();
			Transform pause = Obj("pause", holder, new Vector3(-6f, 0f, 0f)).transform;
			// Putting the three backdrops and the pause button on BarLayer is what lets
			// actionBarMask pick them out.
			foreach (Transform t in buttons.Concat(new[] { pause })) t.gameObject.layer = BarLayer;
			Transform pauseScreen = Obj("pauseScreen", cam.transform, new Vector3(0f, 10f, 1.5f)).transform;
			Button("okay", pauseScreen, -1f, OkayLayer);
			Button("cancel", pauseScreen, 1f, CancelLayer);
			// With no parent, Button ignores x and places the box at y -0.05. With a height of
			// 0.1, its top face lies at y 0, and it spans 40 by 40 on x and z.
			Button("ground", null, 0f, GroundLayer).size = new Vector3(40f, 0.1f, 40f);
			Obj("AimingHelper", null, Vector3.zero);

			MotherBrain mb = Add<MotherBrain>("**MOTHERBRAIN");
			mb.cameraLens = cam;
			mb.cameraShaker = Clips(shaker.gameObject.AddComponent<Animation>(), "shake powerUpShake");
			mb.actionBar = bar;
			mb.actionBarAnimation = Clips(bar.gameObject.AddComponent<Animation>(), "tap1 tap2 tap3 show hide");
			mb.actionButton1 = buttons[0];
			mb.actionButton2 = buttons[1];
			mb.actionButton3 = buttons[2];
			mb.pauseScreen = pauseScreen;
			// Each mask is a single bit for its layer; for example, GroundLayer 8 gives 256.
			mb.partyMask = 1 << PartyLayer;
			mb.enemyMask = 1 << EnemyLayer;
			mb.groundMask = 1 << GroundLayer;
			mb.actionBarMask = 1 << BarLayer;
			mb.okayMask = 1 << OkayLayer;
			mb.cancelMask = 1 << CancelLayer;
			mb.disableInput = mb.disableSpecials = false;
			mb.powerUpAnimation = Clips(Obj("powerUpEffect", null, new Vector3(20f, 0f, 0f), typeof(Animation)).GetComponent<Animation>(), "effect");
			mb.powerUpEffect = mb.powerUpAnimation.transform;
			mb.selectionCircleAnim = Clips(Obj("selectionCircle", null, new Vector3(10f, 0f, 0f), typeof(Animation)).GetComponent<Animation>(), "show");
			mb.selectionCircle = mb.selectionCircleAnim.transform;
			// The flash's Animation and the EffectScript share one GameObject, and the field keeps
			// the EffectScript.
			mb.fullScreenFlash = Clips(Obj("fullScreenFlash", cam.transform, Vector3.zero, typeof(Animation)).GetComponent<Animation>(), "effect").gameObject.AddComponent<EffectScript>();
			// Ten slots for drawn lines, the same count as the touch arrays below. Slot i holds
			// one line's Animation, line, dot, tip and renderer.
			mb.drawnLine = new Transform[10];
			mb.drawnDot = new Transform[10];
			mb.drawnTip = new Transform[10];
			mb.lineRenderer = new Renderer[10];
			mb.lineAnim = new Animation[10];
			for (int i = 0; i < 10; i++)
			{
				GameObject line = Obj("line" + i, null, new Vector3(0f, 0f, 20f), typeof(Animation));
				mb.lineAnim[i] = Clips(line.GetComponent<Animation>(), "idle pulse hide");
				mb.drawnLine[i] = Obj("drawnLine", line.transform, Vector3.zero, typeof(Renderer)).transform;
				mb.lineRenderer[i] = mb.drawnLine[i].renderer;
				mb.drawnDot[i] = Obj("drawnDot", line.transform, Vector3.zero).transform;
				mb.drawnTip[i] = Obj("drawnTip", line.transform, Vector3.zero).transform;
			}
			mb.touchReleaseCheck = new int[10];
			mb.touchState = new int[10];
			mb.touchContactPosition = new Vector2[10];
			// These four entries start at -1, unlike the other new arrays, which start at zero or
			// null.
			mb.finalBrowniePoints = new[] { -1, -1, -1, -1 };
			mb.levelUpTextTimer = new float[4];
			mb.levelUpText = new Transform[4];
			mb.levelUpTextAnim = new Animation[4];
			mb.darkBar = new Transform[4];
			mb.lightBar = new Transform[4];
			mb.XPBars = new Transform[4];
			mb.XPBarAnim = new Animation[4];
			mb.XPTextAnim = new Animation[4];
			mb.XPTextText = new TextMesh[8];
			mb.shades = new Transform[3];
			mb.currentIcons = new Transform[3];
			mb.flashers = new Transform[3];
			mb.flashIcon = new bool[3];
			mb.killCountTextText = new TextMesh[2];
			mb.goldTextText = new TextMesh[2];
			mb.lootTextText = new TextMesh[2];
			mb.audioPool = new AudioSource[6];
			mb.classIcons = new Transform[51];
			mb.tutorialStrings = Enumerable.Range(0, 35).Select(i => "tutorial " + i).ToArray();
			// All 31 buffs last 5 s except buff 0 at 10 s. The 19 debuffs each last 4 s with
			// magnitude 0.5.
			mb.buffDurations = Enumerable.Repeat(5f, 31).ToArray();
			mb.buffDurations[0] = 10f;    // Shield Wall: its passive moves it 5 s either way
			mb.buffMagnitudes = Enumerable.Range(0, 31).Select(BuffMagnitude).ToArray();
			mb.debuffDurations = Enumerable.Repeat(4f, 19).ToArray();
			mb.debuffMagnitudes = Enumerable.Repeat(0.5f, 19).ToArray();
			Blanks(mb);
			// These two loops touch every element of flashers and shades, so they come after
			// Blanks(mb).
			foreach (Transform t in mb.flashers) t.parent = bar;
			for (int i = 0; i < 3; i++) mb.shades[i].SetParentLocal(buttons[i]);
			// Set after Blanks: these start empty and are filled by the code.
			mb.leader = null;
			mb.currentIcons = new Transform[3];
			mb.leaderCandidate = new Transform[10];
			mb.targetCandidate = new Transform[10];
			mb.playerScripts = new PartyMember[4];
			// Six slots per enemy type; for example, 3 types give 18.
			mb.enemyScripts = new EnemyScript[6 * level.totalEnemyTypes];

			dynamicbackgroundhandler layout = Obj("background", null, Vector3.zero, typeof(dynamicbackgroundhandler)).GetComponent<dynamicbackgroundhandler>();
			layout.myTransform = layout.transform;
			layout.motherBrain = mb;
			layout.theCamera = cam;
			layout.actionBar = bar;
			layout.pauseButton = pause;
			layout.leftSideMarker = Obj("leftSideMarker", layout.transform, new Vector3(-20f, 0f, 0f)).transform;
			layout.cielingMarker = Obj("cielingMarker", layout.transform, Vector3.zero).transform;
			layout.floorMarker = Obj("floorMarker", null, Vector3.zero).transform;
			layout.edgeMarker = Obj("edgeMarker", null, Vector3.zero).transform;
			layout.cielingFinder = Obj("cielingFinder", null, Vector3.zero).transform;
			layout.cielingHelper = Obj("cielingHelper", null, new Vector3(0f, 0f, 4.3f)).transform;
		}

		/// <summary>Buffs that cut damage taken are below 1, bonuses added to a hit are fractions, the rest multiply.</summary>
		static float BuffMagnitude(int i)
		{
			// Indexes 0, 2, 5 and 20 give 0.5, and indexes 7, 12, 15, 21 and 27 give 0.3. Every
			// other index gives 1.5, so BuffMagnitude(12) is 0.3 and BuffMagnitude(3) is 1.5.
			return new[] { 0, 2, 5, 20 }.Contains(i) ? 0.5f : new[] { 7, 12, 15, 21, 27 }.Contains(i) ? 0.3f : 1.5f;
		}

		/// <summary>
		/// Makes a collider object at local x on the given layer and returns the collider so the
		/// caller can resize it.
		/// </summary>
		static BoxCollider Button(string name, Transform parent, float x, int layer)
		{
			GameObject go = Obj(name, parent, new Vector3(x, 0f, 0f), typeof(BoxCollider));
			go.layer = layer;
			if (parent == null) go.transform.localPosition = new Vector3(0f, -0.05f, 0f);
			return go.GetComponent<BoxCollider>();
		}

		static Animation Clips(Animation anim, string clips)
		{
			// Splits the list on single spaces and adds each name with 0.5, in order. Returns the
			// same Animation so the caller can assign it in one expression.
			foreach (string clip in clips.Split(' ')) anim.AddClip(clip, 0.5f);
			return anim;
		}
	}
}
