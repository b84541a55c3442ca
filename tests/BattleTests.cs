/*
 * Xunit tests that load the battle scene through Battle, then drive it by stepping frames with
 * Until and by scripted taps, drags, keys and waits passed to Game.Run. Each test checks the state
 * of MotherBrain, its party and enemy scripts, and the save Database. Battle fills in the save
 * fields before Engine.LoadNow(3), so the scene reads them as it loads, and the optional callback
 * can change the Database in that same window. Brain and Alive look the scene up again on each
 * access, so they show the current frame. Each Game is disposed through using.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The battle (scene 3) as the host builds it, entered with a loaded save's Database.</summary>
	public class BattleTests
	{
		/// <summary>
		/// Map and level default to 0 and the party to members 0 to 3. The save callback runs after
		/// these defaults, so it can override any of them or edit the level and party tables.
		/// </summary>
		internal static Game Battle(int map = 0, int level = 0, System.Action<Database> save = null)
		{
			Game game = new Game();
			game.DB.freshBoot = false;
			game.DB.currentMap = map;
			game.DB.whichLevel = level;
			game.DB.party = new[] { 0, 1, 2, 3 };
			if (save != null) save(game.DB);
			Engine.LoadNow(3);
			return game;
		}

		/// <summary>
		/// Finds the object by its name and the component by its type name as a string. If the
		/// object is missing, GetComponent is called on null and throws.
		/// </summary>
		internal static MotherBrain Brain { get { return (MotherBrain)GameObject.Find("**MOTHERBRAIN").GetComponent("MotherBrain"); } }

		/// <summary>
		/// Keeps the order of enemyScripts, so Alive[0] is the living enemy with the lowest index.
		/// ToArray makes it a snapshot that later deaths do not change.
		/// </summary>
		internal static EnemyScript[] Alive { get { return Brain.enemyScripts.Where(e => e.health > 0).ToArray(); } }

		/// <summary>Runs frames until the condition holds; false past the limit.</summary>
		internal static bool Until(System.Func<bool> done, float limit = 20f)
		{
			for (int i = 0; i < limit * 60 && !done(); i++) Engine.Step();
			return done();
		}

		/// <summary>
		/// Joins every member's AI state, target and movement target into one string, so comparing
		/// two snapshots shows whether any order changed.
		/// </summary>
		static string Orders(MotherBrain mb)
		{
			return string.Join(";", mb.playerScripts.Select(p => p.AIState + "," + p.myTarget + "," + p.movementTarget));
		}

		[Fact]
		public void PartyWalksInThenTakesTapsAndDrags()
		{
			using (Game game = Battle())
			{
				MotherBrain mb = Brain;
				PartyMember esther = mb.playerScripts[0], shepherd = mb.playerScripts[1];
				Assert.True(Until(() => mb.playerScripts.All(p => p.AIState == 0)));
				Assert.True(Vector3.Distance(esther.myTransform.position, new Vector3(-0.0996f, 0f, 0.5978f)) < 0.1f);
				string before = Orders(mb);
				// Tapping the ground and dragging from the ground onto a hero must neither pick a
				// leader nor change any order.
				game.Run("tap ground", "drag ground Esther(Clone)");
				Assert.Null(mb.leaderScript);
				Assert.Equal(before, Orders(mb));
				game.Run("tap Shepherd(Clone)", "wait 0.2");
				Assert.Same(shepherd, mb.leaderScript);
				// Choosing a leader moves that hero's class icon under actionButton1: icon 5 for
				// Shepherd, and icon 0 after Esther is tapped.
				Assert.Same(mb.actionButton1, mb.classIcons[5].parent);
				game.Run("tap Esther(Clone)", "wait 0.2");
				Assert.Same(mb.actionButton1, mb.classIcons[0].parent);
				// Health is lowered first so that a heal from Esther's drag shows as a rise above
				// 10.
				shepherd.health = 10f;
				game.Run("drag Esther(Clone) Shepherd(Clone)", "wait 1.5");
				Assert.Same(shepherd.myTransform, esther.myTarget);
				Assert.True(shepherd.health > 10f);
				game.Run("drag Shepherd(Clone) ground", "wait 1.5");
				Assert.True(shepherd.myTransform.position.magnitude < 0.3f);
				Assert.True(Until(() => Alive.Length > 0));
				game.Run("drag Shepherd(Clone) Goblin1(Clone)");
				Assert.Same(Alive[0], shepherd.myTargetEnemyScript);
				// Passes either when every enemy is dead or when the first living one has taken
				// damage.
				Assert.True(Until(() => Alive.Length == 0 || Alive[0].health < Alive[0].maxHealth));
				Assert.DoesNotContain("error", game.Text);
			}
		}

		[Fact]
		public void InputReachesOnlyWhatIsOnTheScreenAndHashNPicksTheNthOfAName()
		{
			using (Game game = Battle())
			{
				MotherBrain mb = Brain;
				game.Run("tap okay");
				// A target that is not on screen gives this message and leaves the time scale
				// unchanged.
				Assert.Contains("okay is not on the screen", game.Text);
				Assert.Equal(1f, Time.timeScale);
				Assert.True(Until(() => Alive.Length == 2 && Alive.All(e => e.transform.position.x < 5f)));
				// The #2 suffix picks the second object with that name, which is expected to be
				// enemyScripts[1].
				game.Run("drag Shepherd(Clone) Goblin1(Clone)#2");
				Assert.Same(mb.enemyScripts[1], mb.playerScripts[1].myTargetEnemyScript);
			}
		}

		/// <summary>
		/// Alive is read once before the loop, so the enemies killed here do not disturb the loop.
		/// Each one takes 1000 damage, credited to by.
		/// </summary>
		internal static void KillAll(PartyMember by)
		{
			foreach (EnemyScript e in Alive) e.takeDamage(1000, Vector3.zero, by);
		}

		[Fact]
		public void WavesSpawnFightAndEndWhenAllAreDead()
		{
			using (Game game = Battle())
			{
				MotherBrain mb = Brain;
				Assert.True(Until(() => mb.activeEnemies == 2));
				Assert.Equal(new[] { mb.enemyScripts[0], mb.enemyScripts[1] }, Alive);
				Assert.True(Until(() => mb.playerScripts.Any(p => p.health < p.maxHealth)));
				KillAll(mb.playerScripts[1]);
				Assert.Equal(0, mb.activeEnemies);
				// A dead enemy ends on layer 11, while a spawned one is on layer 10, as the spawn
				// test asserts.
				Assert.Equal(11, mb.enemyScripts[0].gameObject.layer);
				Assert.True(Until(() => Alive.Length == 2));
				Assert.Equal(new[] { "Goblin1(Clone)", "Goblin2(Clone)" }, Alive.Select(e => e.name));
				EnemyScript archer = mb.enemyScripts[6];
				// A z of 50 is where a hidden effect is left, as the projectile test asserts, so
				// this waits until the archer's first effect is both moved and shown.
				Assert.True(Until(() => archer.myEffects[0].transform.position.z != 50f && archer.myEffects[0].enabled));
			}
		}

		[Fact]
		public void AHealingEnemyMendsAHurtAllyAndHarmsNoOne()
		{
			using (Game game = Battle(3, 2))
			{
				MotherBrain mb = Brain;
				Assert.True(Until(() => mb.activeEnemies == 3));
				// AIType 5 marks the healer in these tests, so the wounded enemy is chosen from
				// the others.
				EnemyScript hurt = Alive.First(e => e.AIType != 5);
				hurt.health = 1f;
				Assert.True(Until(() => hurt.health > 1f, 30f));
				game.Run("wait 3");
				Assert.DoesNotContain("error:", game.Text);
			}
		}

		[Fact]
		public void ATauntedHealerStillShowsItsHealOnTheAllyItHeals()
		{
			// Member 1 gets the ability list {1, 0, 4}, and the first wave is delayed 6 seconds so
			// the party can settle and be given orders before enemies arrive.
			using (Game game = Battle(3, 2, db => { db.partyDB[1].abilities = new[] { 1, 0, 4 }; db.levelDB[3].whichLevel[2].waves[0].initialDelay = 6f; }))
			{
				MotherBrain mb = Brain;
				Assert.True(Until(() => mb.playerScripts.All(p => p.AIState == 0)));
				game.Run("tap Shepherd(Clone)", "wait 0.2");
				EnemyScript healer = null;
				Assert.True(Until(() => (healer = Alive.FirstOrDefault(e => e.AIType == 5)) != null && healer.AIState == 0));
				healer.health = 1000;
				// With Shepherd as leader, this tap must make the healer target Shepherd.
				game.Run("tap backdrop3", "wait 0.8");
				Assert.Same(mb.playerScripts[1].transform, healer.myTarget);
				EffectScript glow = healer.myEffects[0];
				// The glow must turn off and then come back within 3 seconds, and it must stay
				// attached to an enemy rather than to the hero.
				Assert.True(Until(() => !glow.enabled) && Until(() => glow.enabled, 3f));
				Assert.NotNull(glow.myParent.GetComponent<EnemyScript>());
			}
		}

		[Fact]
		public void AProjectileWithNoFollowupEffectHitsAndHides()
		{
			using (Game game = Battle())
			{
				PartyMember mage = Brain.playerScripts[3];
				EffectScript bolt = mage.myEffects[0];
				// A value of -1 leaves the bolt with no follow-up effect.
				bolt.followupEffect = -1;
				Assert.True(Until(() => Alive.Length > 0 && Alive[0].transform.position.x < 5f && mage.AIState == 0));
				game.Run("drag Orrin(Clone) " + Alive[0].name);
				Assert.True(Until(() => bolt.enabled, 5f));
				Assert.True(Until(() => !bolt.enabled, 5f));
				// After it hits, the bolt is hidden at z = 50.
				Assert.Equal(50f, bolt.transform.position.z);
				Assert.DoesNotContain("error", game.Text);
			}
		}

		[Fact]
		public void TheSpitterHoldsAMeleeSlotAndSpitsAtAnotherHero()
		{
			// The first wave of map 3, level 2 holds only enemy type 1.
			using (Game game = Battle(3, 2, db => db.levelDB[3].whichLevel[2].waves[0].enemies = new[] { 1 }))
			{
				EnemyScript spitter = Brain.enemyScripts[0];
				EffectScript spit = spitter.myEffects[1];
				// Wards are set to zero so that no spit can be stopped and the health drop is
				// certain.
				foreach (PartyMember p in Brain.playerScripts) p.wardChance = 0;
				Assert.True(Until(() => spit.enabled && spit.myParent != null, 30f));
				PartyMember hit = spit.myParent.GetComponent<PartyMember>();
				float health = hit.health;
				// The hero hit by the spit is not the spitter's melee target, yet the spitter
				// still holds a melee slot on that target.
				Assert.NotSame(spitter.myTargetScript, hit);
				Assert.Contains(spitter, spitter.myTargetScript.meleeOccupants);
				Assert.True(Until(() => !spit.enabled, 2f) && hit.health < health);
				Assert.DoesNotContain("error", game.Text);
			}
		}

		[Fact]
		public void VictoryRewardsTheSurvivorsAndReturnsToTheMenu()
		{
			using (Game game = Battle())
			{
				Database db = game.DB;
				MotherBrain mb = Brain;
				db.partyDB[0].XP = 45;
				int gold = db.gold;
				// Kills every living enemy on each frame until the brain reports the level
				// complete, crediting member 0.
				Assert.True(Until(() => { KillAll(mb.playerScripts[0]); return mb.levelComplete; }, 30f));
				Assert.True(db.levelDB[0].whichLevel[0].complete);
				Assert.Equal(-1, db.merchant[0]);
				// WaitForLevel gives a positive result once scene 2 loads. LoadedLevel is compared
				// only in that case; otherwise null makes the assertion fail.
				Assert.Equal(2, game.WaitForLevel(2, 30f) > 0 ? Engine.LoadedLevel : null);
				Assert.True(db.gold >= gold + 17);
				Assert.NotEqual(-1, db.inventory[3]);
				Assert.Equal(2, db.partyDB[0].level);
				// Worked: 45 starting XP plus a 25 reward is 70, and 50 of it is spent reaching
				// level 2 (calculateNextLevelXP(1) is 50), which leaves 20.
				Assert.Equal(45 + 25 - 50, db.partyDB[0].XP);
				Assert.NotEqual(-1, db.merchant[0]);
				Assert.Contains("[scene 4]", game.Text);
				Assert.DoesNotContain("error", game.Text);
			}
		}

		[Fact]
		public void DefeatGivesNothingAndReturnsToTheMenu()
		{
			using (Game game = Battle())
			{
				MotherBrain mb = Brain;
				int gold = game.DB.gold;
				Assert.True(Until(() => Alive.Length > 0));
				foreach (PartyMember p in mb.playerScripts)
				{
					p.wardChance = 0;
					// Each hero has its wards cleared and takes 1000 damage from the first living
					// enemy, so the whole party falls.
					p.takeDamage(1000, Vector3.zero, Alive[0]);
				}
				Assert.True(game.WaitForLevel(2, 10f) > 0);
				Assert.Equal(gold, game.DB.gold);
				Assert.False(game.DB.levelDB[0].whichLevel[0].complete);
				Assert.Equal(0, game.DB.partyDB[0].XP);
			}
		}

		[Fact]
		public void PauseResumesWithOkayAndFleesWithCancel()
		{
			using (Game game = Battle())
			{
				game.Run("wait 1", "tap pause");
				Assert.Equal(0f, Time.timeScale);
				game.Run("tap okay");
				Assert.Equal(1f, Time.timeScale);
				game.Run("key escape");
				Assert.Equal(0f, Time.timeScale);
				game.Run("tap cancel");
				Assert.True(Brain.playerScripts.All(p => p.flee));
				Assert.True(game.WaitForLevel(2, 5f) > 0);
				Assert.Equal(100, game.DB.gold);
				Assert.False(game.DB.levelDB[0].whichLevel[0].complete);
			}
		}

		[Fact]
		public void EscapePressedAgainWhilePausedFlees()
		{
			using (Game game = Battle())
			{
				// A second escape while paused resumes time and sends the whole party fleeing.
				game.Run("wait 1", "key escape", "key escape");
				Assert.Equal(1f, Time.timeScale);
				Assert.True(Brain.playerScripts.All(p => p.flee));
				Assert.True(game.WaitForLevel(2, 5f) > 0);
			}
		}

		[Fact]
		public void DamageOnBothSidesTakesDefenceBuffsAndDebuffs()
		{
			using (Game game = Battle())
			{
				MotherBrain mb = Brain;
				PartyMember hero = mb.playerScripts[2];
				EnemyScript enemy = mb.enemyScripts[0];
				// Spawning first gives the enemy full health, which is 30 here, as the later
				// assertions show.
				enemy.spawn();
				hero.defense = 5f;
				hero.health = 30f;
				hero.takeDamage(25, Vector3.zero, enemy);
				// With defence 5, a hit of 25 costs 20 health and a hit of 6 costs 3.
				Assert.Equal(30f - 20f, hero.health);
				hero.takeDamage(6, Vector3.zero, enemy);
				Assert.Equal(10f - 3f, hero.health);
				hero.health = 30f;
				hero.buffs[0] = 1f;
				enemy.debuffs[7] = 1f;
				// With hero buff 0 and enemy debuff 7 set, a hit of 45 costs only 10, and the
				// hero's hit of 10 leaves the enemy untouched.
				hero.takeDamage(45, Vector3.zero, enemy);
				Assert.Equal(30f - 10f, hero.health);
				enemy.takeDamage(10, Vector3.zero, hero);
				Assert.Equal(30f, enemy.health);
				hero.buffs[15] = 1f;
				enemy.debuffs[2] = 1f;
				// Adding hero buff 15 and enemy debuff 2 makes the same hit of 10 cost the enemy
				// 16.
				enemy.takeDamage(10, Vector3.zero, hero);
				Assert.Equal(30f - 10f - 1f - 5f, enemy.health);
				hero.buffs[0] = hero.buffs[15] = enemy.debuffs[7] = 0f;
				hero.buffs[5] = 1f;
				hero.health = 30f;
				// Buff 5 alone absorbs a hit of 2 entirely.
				hero.takeDamage(2, Vector3.zero, enemy);
				Assert.Equal(30f, hero.health);
			}
		}

		[Fact]
		public void WardsStopHitsAndCritsDouble()
		{
			using (Game game = Battle())
			{
				PartyMember hero = Brain.playerScripts[1];
				// A ward chance of 100 stops the hit completely. calculateCrit gives a multiplier
				// of 1 with the default chance and 2 at a chance of 99.
				hero.wardChance = 100;
				hero.takeDamage(25, Vector3.zero, Brain.enemyScripts[0]);
				Assert.Equal(hero.maxHealth, hero.health);
				Assert.Equal(1, hero.calculateCrit());
				hero.critChance = 99;
				Assert.Equal(2, hero.calculateCrit());
			}
		}

		[Fact]
		public void OnlyADeadParkedEnemySpawnsAndAFullFieldWaits()
		{
			using (Game game = Battle())
			{
				MotherBrain mb = Brain;
				EnemyScript enemy = mb.enemyScripts[0];
				Assert.True(enemy.spawn());
				Assert.Equal(10, enemy.gameObject.layer);
				Assert.Equal(enemy.maxHealth, enemy.health);
				// Spawning fails while the enemy is alive. It also fails once its health is
				// zeroed, because it is still on layer 10 and not parked.
				Assert.False(enemy.spawn());
				enemy.health = 0f;
				Assert.False(enemy.spawn());
				// A full field (one active enemy of one allowed) keeps the wave from advancing for
				// 5 seconds.
				mb.maxEnemies = 1;
				mb.activeEnemies = 1;
				game.Run("wait 5");
				Assert.Equal(0, mb.wavePosition);
			}
		}

		[Fact]
		public void XPIsSharedAmongSurvivorsAndLevelsCompound()
		{
			using (Game game = Battle())
			{
				MotherBrain mb = Brain;
				// The XP needed grows by 5 with each level, from 50 at level 1.
				Assert.Equal(50, mb.calculateNextLevelXP(1));
				Assert.Equal(55, mb.calculateNextLevelXP(2));
				Assert.Equal(60, mb.calculateNextLevelXP(3));
				// Two members are dead and member 1 has 10 brownie points. The completion sequence
				// is then started directly, and 12 seconds are allowed for it to finish.
				mb.playerScripts[2].health = mb.playerScripts[3].health = 0f;
				mb.playerScripts[1].browniePoints = 10;
				game.Run("wait 1");
				mb.StartCoroutine(mb.levelCompleteSequence());
				game.Run("wait 12");
				// Dead members get no XP, and member 1 ends with more than member 0.
				Assert.Equal(new[] { 46, 50, 0, 0 }, game.DB.partyDB.Take(4).Select(p => p.XP));
			}
		}
	}
}
