/*
 * Registers the battle's placeholder objects with Resources inside one Engine.Build call. The
 * spark and bolt effects go first, because Enemy loads them back through Resources.Load. Next,
 * database.json supplies one hero per partyDB entry, the item models, and each level's battlefield
 * textures and music. EnemySets then yields the enemies, followed by a dummy, the dog and the
 * tutorial pieces. Model builds the shared shape (bones, renderers, clips), and Hero and Enemy add
 * a layer box, their script and fixed-size arrays.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Host
{
	/// <summary>The battle's placeholders: heroes (Allies/NAME), enemies (Enemies/SETn), effects, weapons, textures and music.</summary>
	public static class BattlePrefabs
	{
		/// <summary>
		/// Enemy builds every enemy on DeadLayer; only the dummy is moved to EnemyLayer.
		/// </summary>
		public const int GroundLayer = 8, PartyLayer = 9, EnemyLayer = 10, DeadLayer = 11, BarLayer = 12, OkayLayer = 13, CancelLayer = 14;

		/// <summary>Per class 1 to 10: AIType (1 support, 2 ranged, 3 melee), dragType (2 onto allies, 3 onto enemies), its own clips.</summary>
		public static readonly (int ai, int drag, string clips)[] Classes =
		{
			(1, 2, "cast specialCast"), (3, 3, "attack shieldRush shieldWall"), (3, 3, "attack sneakAttack hide"),
			(2, 3, "cast teleport specialCast"), (2, 3, "cast specialCast"), (1, 2, "cast specialCast"),
			(3, 3, "attack reckless specialShot"), (3, 3, "attack leap cleave"), (2, 3, "attack specialShot"),
			(3, 3, "attack shieldRush charge"),
		};

		/// <summary>Enemy sets: per type n (Enemies/SETn) its AIType, spawningStyle, maxHealth and specialDeath
		/// (1 goblin boss, 2 spider, 3 ooze split, 4 lich); a type with a special death is a boss.
		/// The ooze's second type, its souls (AIType 7), waits hidden (style 8) until the boss splits, then walks back to re-form it.</summary>
		public static readonly Dictionary<string, (int ai, int style, int health, int death)[]> EnemySets = new Dictionary<string, (int, int, int, int)[]>
		{
			{ "Goblin", new[] { (1, 1, 40, 0), (2, 3, 40, 0), (5, 3, 40, 0) } }, { "Beast", new[] { (6, 1, 40, 0), (1, 3, 40, 0), (5, 3, 40, 0) } },
			{ "GoblinBoss", new[] { (3, 1, 400, 1), (1, 1, 40, 0), (2, 3, 40, 0) } }, { "Spider", new[] { (4, 1, 400, 2), (1, 1, 40, 0), (2, 3, 40, 0) } },
			{ "Ooze", new[] { (8, 1, 400, 3), (7, 8, 40, 0), (2, 3, 40, 0) } }, { "Lich", new[] { (9, 9, 400, 4), (1, 1, 40, 0), (2, 3, 40, 0) } },
		};

		/// <summary>
		/// Every hero and enemy gets its shared list after idle and run; enemies also get paralyzed
		/// and fear before it.
		/// </summary>
		const string HeroClips = "select hitReact showHealth hideHealth powerUp stun enrage intimidate throw death";
		const string EnemyClips = "hitReact showHealth hideHealth attack spawn death knockdown charge discharge enrage laugh pounce spit stand stomp summon throw vanish yell";

		public static void Register()
		{
			Engine.Build(() =>
			{
				Effect("Effects/spark", false);
				Effect("Effects/bolt", true);
				// The whole file is read and parsed once, and the document is disposed when the
				// block ends.
				using (JsonDocument data = JsonDocument.Parse(File.ReadAllText(Scenes.DataPath("database.json"))))
				{
					JsonElement root = data.RootElement;
					foreach (JsonElement p in root.GetProperty("partyDB").EnumerateArray())
						Hero(p.GetProperty("playerName").GetString(), p.GetProperty("characterClass").GetInt32());
					IEnumerable<string> models = root.GetProperty("itemDB").EnumerateArray().Select(i => i.GetProperty("ingameModel").GetString());
					// The three shields join the item models, "none" is dropped, and Distinct
					// leaves one registration per path. Each path becomes a Model with no bones
					// and only a cast clip.
					foreach (string path in models.Concat(new[] { "Weapons/shield1", "Weapons/shield2", "Weapons/pallyShield" }).Where(m => m != "none").Distinct())
						Resources.Register(path, Model(path, "", "cast"));
					foreach (JsonElement map in root.GetProperty("levelDB").EnumerateArray())
						foreach (JsonElement level in map.GetProperty("whichLevel").EnumerateArray())
						{
							// Each level registers its battlefield texture plus the Lo variant.
							// Music is optional and is registered under its own name.
							Textures("Battlefields/" + level.GetProperty("whichMap").GetString());
							JsonElement music;
							if (level.TryGetProperty("music", out music)) Resources.Register(music.GetString(), new AudioClip(music.GetString()));
						}
				}
				foreach (var set in EnemySets)
					for (int n = 1; n <= set.Value.Length; n++) Resources.Register("Enemies/" + set.Key + n, Enemy(set.Key + n, set.Value[n - 1]));
				// Unlike the set enemies, the dummy has AIType 0. It gets 40 health in place of 0
				// and moves to EnemyLayer.
				GameObject dummy = Enemy("dummy", (0, 1, 40, 0));
				dummy.layer = EnemyLayer;
				dummy.GetComponent<EnemyScript>().health = 40f;
				Resources.Register("dummy", dummy);
				Dog();
				Tutorial();
				Textures("DynamicTextures/Interface");
			});
		}

		static void Textures(string path)
		{
			Resources.Register(path, new Texture(path));
			Resources.Register(path + "Lo", new Texture(path + "Lo"));
		}

		/// <summary>A model: empty bones (paths, each with its parents; the eyes' blink bone open), a renderer on "geometry", and an Animation with the clips (idle and run loop).</summary>
		static GameObject Model(string name, string bones, string clips)
		{
			GameObject go = new GameObject(name);
			// Each bone path is walked part by part, and Find reuses parts already made, so
			// "life/bar_greenLeft" and "life/bar_redLeft" share one life node.
			foreach (string path in bones.Split(' ').Where(b => b != ""))
			{
				Transform t = go.transform;
				foreach (string part in path.Split('/'))
					t = t.Find(part) ?? Scenes.Obj(part, t, Vector3.zero).transform;
				// StartsWith also matches geometry2, so the necromancer's second geometry gets a
				// renderer too.
				if (t.name.StartsWith("geometry")) t.gameObject.AddComponent<Renderer>();
				if (t.name == "blink") t.localScale = new Vector3(1f, 0f, 1f);
			}
			Animation anim = go.AddComponent<Animation>();
			foreach (string clip in clips.Split(' ').Where(c => c != ""))
				anim.AddClip(clip, clip == "teleport" || clip == "powerUp" ? 0.5f : 0.6f).wrapMode = " idle run paralyzed fear loop ".Contains(" " + clip + " ") ? WrapMode.Loop : WrapMode.Once;
			return go;
		}

		static BoxCollider Box(GameObject go, int layer)
		{
			go.layer = layer;
			BoxCollider box = go.AddComponent<BoxCollider>();
			// The box spans y 0 to 1 and is 0.6 wide on x and z, standing on the model's origin.
			box.center = new Vector3(0f, 0.5f, 0f);
			box.size = new Vector3(0.6f, 1f, 0.6f);
			return box;
		}

		static Vector3[] MeleePositions()
		{
			// Six slots: two at x -0.7 and 0.7, and four at x ±0.6 with z ±0.35.
			return new[] { new Vector3(-0.7f, 0f, 0f), new Vector3(0.7f, 0f, 0f), new Vector3(-0.6f, 0f, 0.35f), new Vector3(-0.6f, 0f, -0.35f), new Vector3(0.6f, 0f, 0.35f), new Vector3(0.6f, 0f, -0.35f) };
		}

		static void Hero(string name, int cls)
		{
			// cls is 1-based, so class 1 reads Classes[0]; values outside 1 to 10 fail the index.
			var c = Classes[cls - 1];
			// Every hero has geometry, a weapon under arm_l, a blink under head and four life
			// bars. The necromancer adds geometry2, the fighter and paladin a shield, and the
			// ranger weapon2 under arm_r.
			string bones = "geometry arm_l/weapon head/blink life/bar_greenLeft life/bar_redLeft life/bar_greenRight life/bar_redRight" +
				(cls == CharClass.NECROMANCER ? " geometry2" : "") + (cls == CharClass.FIGHTER || cls == CharClass.PALADIN ? " shield" : "") +
				(cls == CharClass.RANGER ? " arm_r/weapon2" : "");
			GameObject go = Model(name, bones, "idle run " + HeroClips + " " + c.clips);
			Box(go, PartyLayer);
			PartyMember pm = go.AddComponent<PartyMember>();
			pm.characterClass = cls;
			pm.AIType = c.ai;
			pm.dragType = c.drag;
			pm.myTextureName = name;
			pm.buffs = new float[31];
			pm.passives = new int[4];
			pm.abilities = new int[3];
			pm.cooldowns = new float[3];
			pm.remainingCooldowns = new float[3];
			pm.meleePositions = MeleePositions();
			pm.meleeOccupants = new EnemyScript[6];
			// Of the 21 names, indexes 18 to 20 are always the bolt, and index 0 is the bolt for a
			// ranged class (AI 2). All others are the spark.
			pm.myEffectNames = Enumerable.Range(0, 21).Select(i => i == 0 && c.ai == 2 || i >= 18 ? "Effects/bolt" : "Effects/spark").ToArray();
			pm.myEffectPrereqs = new int[21];
			pm.myEffects = new EffectScript[21];
			// Fourteen child AudioSources, named sound0 to sound13.
			pm.mySounds = Sounds(go, 14);
			Resources.Register("Allies/" + name, go);
		}

		static AudioSource[] Sounds(GameObject go, int count)
		{
			return Enumerable.Range(0, count).Select(i => Scenes.Obj("sound" + i, go.transform, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>()).ToArray();
		}

		static GameObject Enemy(string name, (int ai, int style, int health, int death) t)
		{
			int aiType = t.ai;
			GameObject go = Model(name, "geometry life/bar_greenLeft life/bar_redLeft life/bar_greenRight life/bar_redRight", "idle run paralyzed fear " + EnemyClips);
			go.transform.localPosition = new Vector3(10f, 0f, 0f);
			Box(go, DeadLayer);
			EnemyScript es = go.AddComponent<EnemyScript>();
			es.AIType = aiType;
			// Only AI types 2 and 5 count as not melee.
			es.isMelee = aiType != 2 && aiType != 5;
			es.spawningStyle = t.style;
			// Enemies are built with 0 health; maxHealth keeps the set's value.
			es.health = 0f;
			es.maxHealth = t.health;
			es.specialDeath = t.death;
			// Any special death makes the type both a boss and immune to death; only death 3 marks
			// the ooze boss.
			es.likeABoss = es.immuneToDeath = t.death > 0;
			es.oozeBoss = t.death == 3;
			es.power = 6;
			es.debuffs = new float[19];
			// Six placeholder moves, each with timer 4 and a cooldown range of 4 to 6.
			es.specialMoves = Enumerable.Range(0, 6).Select(i => new SpecialMove { moveName = "move" + i, timer = 4f, cooldownMin = 4f, cooldownMax = 6f }).ToArray();
			// Since only AI 2 and 5 are not melee and 5 is excluded, slot 0 is the bolt only for
			// AI 2. Slot 1 is the bolt for AI 6 and slot 6 for AI 4; every other slot is the
			// spark. The cast relies on Effect having registered both paths earlier in the build.
			es.myEffectsPrefabs = Enumerable.Range(0, 13).Select(i => ((GameObject)Resources.Load(i == 0 && !es.isMelee && aiType != 5 || i == 1 && aiType == 6 || i == 6 && aiType == 4 ? "Effects/bolt" : "Effects/spark")).transform).ToArray();
			es.myEffects = new EffectScript[13];
			es.mySounds = Sounds(go, 12);
			es.meleePositions = MeleePositions();
			es.meleeOccupants = new PartyMember[6];
			return go;
		}

		/// <summary>Allies/Dog, the necromancer's pet.</summary>
		static void Dog()
		{
			GameObject go = Model("Dog", "geometry", "idle run attack");
			go.AddComponent<PetScript>();
			Resources.Register("Allies/Dog", go);
		}

		/// <summary>The tutorial's window (the two speakers' icons and the dialogue), its arrow, and the tapping hand.</summary>
		static void Tutorial()
		{
			GameObject window = new GameObject("TutorialWindow");
			window.transform.localPosition = new Vector3(0f, 2f, 3.3f);
			foreach (string icon in new[] { "lucille", "shepherd" }) Scenes.Obj(icon, window.transform, Vector3.zero, typeof(Renderer));
			Scenes.Obj("Dialog", window.transform, Vector3.zero, typeof(TextMesh), typeof(TextPrint));
			Resources.Register("TutorialWindow", window);
			Resources.Register("TutorialArrow", new GameObject("TutorialArrow"));
			GameObject hand = Model("TutorialHand", "", "tap release");
			hand.transform.localPosition = new Vector3(0f, -20f, 0f);
			hand.AddComponent<HandScript>();
			Resources.Register("TutorialHand", hand);
		}

		/// <summary>An effect: EffectScript with its "effect" clip, an opacity control and geometry; a projectile flies to its target and follows up with effect 1.</summary>
		static void Effect(string path, bool projectile)
		{
			GameObject go = Model(path, "opacity geometry", "effect");
			EffectScript fx = go.AddComponent<EffectScript>();
			fx.projectile = projectile;
			fx.moveSpeed = 8f;
			// A projectile follows up with effect 1 and hides after 3 s. Any other effect has no
			// follow-up (-1) and hides after 0.6 s.
			fx.followupEffect = projectile ? 1 : -1;
			fx.hideTime = projectile ? 3f : 0.6f;
			fx.canCrit = true;
			Resources.Register(path, go);
		}
	}
}
