/*
 * Runs battles through BattleTests' helpers and checks the party's specials, the necromancer's
 * pet, the scripted tutorial and its skip, the arena's scoring, the bosses' moves and deaths, and
 * the congrats scene after the final level. Hero waits for the battle to be under way, Party
 * builds a two-hero battle around one class, and Special plays a bar button as a player would,
 * adding a drag when a target is still needed. Many tests end by checking the captured output
 * holds no error.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.BattleTests;

namespace Tests
{
	/// <summary>The battle's second part: specials, the pet, the tutorial, the arena, the bosses and the congrats scene.</summary>
	public class SpecialsTests
	{
		/// <summary>A battle with hero HERO (a partyDB index) first in the party, its abilities set; the hero, once it has walked in and an enemy is on the screen.</summary>
		static PartyMember Hero(Game game, int hero, params int[] abilities)
		{
			game.DB.partyDB[hero].abilities = abilities;
			MotherBrain mb = Brain;
			// Commands wait until the first living enemy is past x 5 and the lead hero's AIState
			// reads 0.
			Assert.True(Until(() => Alive.Length > 0 && Alive[0].transform.position.x < 5f && mb.playerScripts[0].AIState == 0));
			return mb.playerScripts[0];
		}

		static Game Party(int hero, int[] abilities, int level = 1)
		{
			// The second hero is the next partyDB index modulo 10, so hero 9 pairs with hero 0, on
			// map 0, level 0.
			return Battle(0, 0, db => { db.party = new[] { hero, (hero + 1) % 10, -1, -1 }; db.partyDB[hero].abilities = abilities; db.partyDB[hero].level = level; });
		}

		/// <summary>Selects the hero, taps the bar's button, and gives a target when the special waits for one.</summary>
		static void Special(Game game, PartyMember p, int slot)
		{
			MotherBrain mb = Brain;
			// A tap while specials are disabled, time is scaled or a command is pending would be
			// lost, so all three must clear first.
			Assert.True(Until(() => !mb.disableSpecials && Time.timeScale == 1f && !p.commandPending));
			// Bar slots are named backdrop1 to backdrop3, one above the slot index.
			game.Run("tap " + p.name, "wait 0.2", "tap backdrop" + (slot + 1), "wait 0.8");
			// No target after the button means the special waits for a drag: dragType 2 takes the
			// second hero, any other value the first living enemy.
			if (Alive.Length > 0 && p.myTarget == null)
				game.Run("drag " + p.name + " " + (p.dragType == 2 ? mb.playerScripts[1].name : Alive[0].name), "wait 1");
		}

		[Fact]
		public void EverySpecialOfEveryClassRunsFromTheBarAndStartsItsCooldown()
		{
			// Classes 1 to 10 are partyDB indices 0 to 9; the two sets give slot 1 abilities 2 and
			// 3 and slot 2 abilities 4 and 5.
			foreach (int cls in Enumerable.Range(1, 10))
				foreach (int[] abilities in new[] { new[] { 1, 2, 4 }, new[] { 1, 3, 5 } })
					using (Game game = Party(cls - 1, abilities))
					{
						MotherBrain mb = Brain;
						PartyMember p = Hero(game, cls - 1, abilities);
						for (int slot = 0; slot < 3; slot++)
						{
							Special(game, p, slot);
							Assert.True(p.remainingCooldowns[slot] > 0f, "class " + cls + " ability " + abilities[slot]);
							// A started special moves its cooldown shade below 0 inside its own
							// backdrop.
							Assert.True(mb.shades[slot].localPosition.y < 0f && mb.shades[slot].parent == mb.actionBar.Find("backdrop" + (slot + 1)));
						}
						game.Run("wait 2");
						Assert.DoesNotContain("error", game.Text);
					}
		}

		[Fact]
		public void ATargetedSpecialWaitsForItsTarget()
		{
			using (Game game = Party(2, new[] { 1, 3, 0 }))
			{
				PartyMember rogue = Hero(game, 2, 1, 3, 0);
				game.Run("tap " + rogue.name, "wait 0.2", "tap backdrop2", "wait 1");
				// Before the drag the rogue's third effect waits at z 50; once a target is given
				// it leaves that depth.
				Assert.Equal(50f, rogue.myEffects[2].transform.position.z);
				game.Run("drag " + rogue.name + " " + Alive[0].name, "wait 0.1");
				Assert.NotEqual(50f, rogue.myEffects[2].transform.position.z);
			}
		}

		[Fact]
		public void TheFightersShieldWallHoldsAfterItsCast()
		{
			using (Game game = Party(1, new[] { 1, 0, 0 }))
			{
				PartyMember fighter = Hero(game, 1, 1, 0, 0);
				Special(game, fighter, 0);
				// buffs[0] above 3 shows the shield wall still holds after the cast.
				Assert.True(fighter.buffs[0] > 3f);
			}
		}

		[Fact]
		public void AChargedAttackEndsItsActionAndItsGuardAgainstHitReactions()
		{
			foreach (var (cls, slot) in new[] { (3, 0), (8, 2) })
				using (Game game = Party(cls - 1, new[] { 1, 0, 4 }))
				{
					PartyMember p = Hero(game, cls - 1, 1, 0, 4);
					Special(game, p, slot);
					// The charge must end within 4 s, buffs[1] at 0 or below and midAction
					// cleared; half a second later noHitReact must be off too.
					Assert.True(Until(() => p.buffs[1] <= 0f && !p.midAction, 4f), "class " + cls);
					Assert.True(p.remainingCooldowns[slot] > 0f);
					game.Run("wait 0.5");
					Assert.False(p.noHitReact, "class " + cls);
				}
		}

		[Fact]
		public void ASpecialOnCooldownOrOfADeadHeroDoesNotStart()
		{
			using (Game game = Party(0, new[] { 1, 0, 0 }))
			{
				PartyMember cleric = Hero(game, 0, 1, 0, 0);
				Special(game, cleric, 0);
				// browniePoints marks a special having run: it must not change while slot 0 is on
				// cooldown, nor, with the cooldown cleared, while the cleric is at 0 health, and
				// that cooldown stays 0.
				int points = cleric.browniePoints;
				game.Run("tap backdrop1", "wait 0.3");
				Assert.Equal(points, cleric.browniePoints);
				cleric.remainingCooldowns[0] = 0f;
				cleric.health = 0f;
				game.Run("tap backdrop1", "wait 0.3");
				Assert.Equal(points, cleric.browniePoints);
				Assert.Equal(0f, cleric.remainingCooldowns[0]);
			}
		}

		[Fact]
		public void TheNecromancersPetFollowsOrdersAndHitsAtFourTenthsOfItsPower()
		{
			using (Game game = Party(8, new[] { 1, 0, 0 }, 25))
			{
				// At level 25 the dog's power is 0.4 of the necromancer's; dragging the
				// necromancer onto an enemy points the dog at it.
				PartyMember necro = Hero(game, 8, 1, 0, 0);
				PetScript dog = necro.petScript;
				Assert.Equal("Dog(Clone)", dog.name);
				Assert.Equal(necro.power * 0.4f, dog.power);
				EnemyScript enemy = Alive[0];
				game.Run("drag " + necro.name + " " + enemy.name);
				Assert.Same(enemy, dog.myTargetEnemyScript);
				// With the necromancer at 0 power and the enemy at 1000 health, the first drop
				// must be the dog's power cut to a whole number, e.g. 9.6 takes 9.
				necro.power = 0f;
				enemy.maxHealth = 1000;
				enemy.health = 1000f;
				Assert.True(Until(() => enemy.health < 1000f));
				Assert.Equal(1000f - (int)dog.power, enemy.health);
			}
		}

		static Game Tutorial()
		{
			// Map 2, level 0 with heroes 1 and 0, both at 400 max health and hero 0 at 60 power.
			return Battle(2, 0, db => { db.tutorial = true; db.party = new[] { 1, 0, -1, -1 }; db.partyDB[0].maxHealth = db.partyDB[1].maxHealth = 400; db.partyDB[0].power = 60; });
		}

		/// <summary>The tutorial's gates and what opens each (walk to the arrows, kill the dummy, select, heal, the scripted fight, the special); taps alone open none.</summary>
		[Fact]
		public void TheTutorialsGatesOpenInTurnAndItsEndReturnsToTheMenu()
		{
			using (Game game = Tutorial())
			{
				MotherBrain mb = Brain;
				// Each key is a tutorialState the dialog cannot pass, mapped to the moves, split
				// on ';', that open it.
				var gates = new System.Collections.Generic.Dictionary<int, string>
				{
					{ 7, "drag Shepherd(Clone) TutorialArrow(Clone)" },
					{ 11, "drag Shepherd(Clone) TutorialArrow(Clone)#1;drag Esther(Clone) TutorialArrow(Clone)#2;wait 4;drag Shepherd(Clone) TutorialArrow(Clone)#1;drag Esther(Clone) TutorialArrow(Clone)#2" },
					{ 14, "drag Shepherd(Clone) dummy(Clone)" }, { 19, "tap Shepherd(Clone)" }, { 22, "drag Esther(Clone) Shepherd(Clone)" },
					{ 28, "tap Dialog" }, { 31, "drag Shepherd(Clone) Beast2(Clone);wait 3" }, { 37, "tap Esther(Clone)" }, { 40, "tap backdrop1" },
				};
				Transform hand = GameObject.Find("TutorialHand(Clone)").transform;
				TextMesh dialog = GameObject.Find("Dialog").GetComponent<TextMesh>();
				// Each pass ends on the state the game reached, so the loop follows the tutorial
				// until state 47.
				for (int state = 1; state < 47; state = mb.tutorialState)
				{
					if (gates.ContainsKey(state))
					{
						// At a gate a dialog tap must not advance the state; the pointing hand
						// shows (y not -20) at every gate except 11 and 28.
						game.Run("tap Dialog", "wait 0.5");
						Assert.Equal(state, mb.tutorialState);
						Assert.Equal(state != 11 && state != 28, hand.position.y != -20f);
						foreach (string c in gates[state].Split(';')) game.Run(c);
					}
					// Between gates the dialog is tapped every 0.2 s until the state changes,
					// within 40 s; it must advance by one, except 40, which goes to 42.
					Assert.True(Until(() => { game.Run("wait 0.2"); if (mb.tutorialState == state) game.Run("tap Dialog"); return mb.tutorialState != state; }, 40f), "state " + state);
					Assert.Equal(state == 40 ? 42 : state + 1, mb.tutorialState);
				}
				// The run ends on tutorialStrings[34], then scene 2 loads and the tutorial flag is
				// cleared.
				Assert.Equal(mb.tutorialStrings[34], dialog.text);
				Assert.True(game.WaitForLevel(2, 10f) > 0);
				Assert.False(game.DB.tutorial);
				Assert.DoesNotContain("error", game.Text);
			}
		}

		[Fact]
		public void QSkipsTheTutorialToItsEnd()
		{
			using (Game game = Tutorial())
			{
				// Q after 4 s plus one dialog tap jumps to state 47 and the same return to scene
				// 2.
				game.Run("wait 4", "key q", "tap Dialog");
				Assert.Equal(47, Brain.tutorialState);
				Assert.True(game.WaitForLevel(2, 10f) > 0);
				Assert.False(game.DB.tutorial);
			}
		}

		[Fact]
		public void TheArenaScoresKillsGrowsItsEnemiesAndPaysFromTheTableTheKillsReach()
		{
			using (Game game = Battle(0, 2))
			{
				MotherBrain mb = Brain;
				int[] health = mb.enemyScripts.Select(e => e.maxHealth).ToArray();
				// The first 11 waves keep the starting max health; the one after 11 kills has 1.1
				// times it, truncated, e.g. 250 becomes 275.
				for (int kills = 1; kills <= 11; kills++)
				{
					Assert.True(Until(() => Alive.Length > 0));
					Assert.Equal(health, mb.enemyScripts.Select(e => e.maxHealth));
					KillAll(mb.playerScripts[1]);
					Assert.Equal(kills, mb.totalKills);
				}
				Assert.True(Until(() => Alive.Length > 0));
				Assert.Equal(health.Select(h => (int)(h * 1.1f)), mb.enemyScripts.Select(e => e.maxHealth));
				Assert.Equal("Score: 11", mb.scoreText.text);
				// The first free bag slot is noted before the party dies; after the return to
				// scene 2 it must hold a prize from loot table 1, and the 11 kills become the
				// level's high score.
				int free = System.Array.IndexOf(game.DB.inventory, -1);
				foreach (PartyMember p in mb.playerScripts) { p.wardChance = 0; p.takeDamage(1000, Vector3.zero, mb.enemyScripts[0]); }
				Assert.True(game.WaitForLevel(2, 30f) > 0);
				Assert.Equal(11, game.DB.levelDB[0].whichLevel[2].highScore);
				Assert.Contains(game.DB.inventory[free], game.DB.lootTables[1].tableContents);
			}
		}

		/// <summary>Each boss level: the boss's moves (adds summoned, the spider's web hitting its hero, the ooze's rage, its souls parked), then its death through its own
		/// sequence; the ooze's souls, thrown out, walk back to its centre and it re-forms.</summary>
		[Fact]
		public void BossesUseTheirMovesAndDieThroughTheirOwnSequences()
		{
			// Each tuple is a boss level and the length of its death sequence in seconds.
			foreach (var (map, level, seconds) in new[] { (0, 1, 2.2f), (1, 1, 2.2f), (3, 5, 1.3f), (3, 11, 4.4f) })
				using (Game game = Battle(map, level))
				{
					MotherBrain mb = Brain;
					EnemyScript boss = mb.enemyScripts[0];
					// wardChance 101 is set on every hero while the boss is watched; the web's
					// hero later gets 0 so its hit can land.
					foreach (PartyMember p in mb.playerScripts) p.wardChance = 101;
					// On map 3, level 5 the boss must reach AIState 3; elsewhere an add must
					// appear in enemy slot 6 or 12, and the living adds in slots 6 to 11 are kept.
					Assert.True(Until(() => map == 3 && level == 5 ? boss.AIState == 3 : mb.enemyScripts[6].health > 0 || mb.enemyScripts[12].health > 0, 30f));
					EnemyScript[] minions = mb.enemyScripts.Skip(6).Take(6).Where(e => e.health > 0).ToArray();
					Assert.True(Until(() => !boss.invincible && boss.AIState >= 0));
					if (boss.AIType == 4)
					{
						// For AIType 4 the web must attach to a hero, whose health must have
						// dropped by the time the web switches off.
						EffectScript web = boss.myEffects[6];
						Assert.True(Until(() => web.enabled && web.myParent != null, 30f));
						PartyMember hero = web.myParent.GetComponent<PartyMember>();
						float last = hero.health;
						bool hit = false;
						hero.wardChance = 0;
						Until(() => { hit |= !web.enabled && hero.health < last; last = hero.health; return !web.enabled; });
						Assert.True(hit);
					}
					if (boss.oozeBoss)
					{
						// The ooze's adds are its souls, parked at x 12 and invincible; their
						// health is raised so the fight leaves them standing.
						Assert.True(minions.All(e => e.transform.position.x == 12f && e.invincible));
						foreach (EnemyScript e in minions) e.health = 10000f;
					}
					boss.takeDamage(100000, Vector3.zero, mb.playerScripts[1]);
					Assert.True(boss.health <= 0f);
					// At 0.9 of the sequence the boss is not yet at x 10 and the souls are still
					// invincible; by 1.15 of it, e.g. 2.53 s for 2.2 s, a boss other than the ooze
					// is at x 10.
					game.Runner.Wait(seconds * 0.9f);
					Assert.True(boss.transform.position.x != 10f && (!boss.oozeBoss || minions.All(e => e.invincible)), "map " + map);
					game.Runner.Wait(seconds * 0.25f);
					if (boss.oozeBoss)
					{
						// The ooze instead hides with its four souls thrown out, hittable and off
						// x 12, and within 25 s shows again with each soul at AIState 100 and
						// hidden.
						Assert.True(!boss.myRenderer.enabled && boss.transform.position.x != 10f && minions.Length == 4 && minions.All(e => e.gameObject.layer == 10 && !e.invincible && e.transform.position.x != 12f));
						Assert.True(Until(() => boss.myRenderer.enabled && minions.All(e => e.AIState == 100 && !e.myRenderer.enabled), 25f));
					}
					else
						Assert.True(10f == boss.transform.position.x, map + " " + boss.transform.position.x);
					Assert.DoesNotContain("error", game.Text);
				}
		}

		[Fact]
		public void TheSpidersLeapLandsWhenTheHeroItLeapsAtFallsInTheAir()
		{
			using (Game game = Battle(1, 1, db => db.party = new[] { 1, -1, -1, -1 }))
			{
				EnemyScript spider = Brain.enemyScripts[0];
				PartyMember hero = Brain.playerScripts[0];
				hero.wardChance = 101;
				// Once the spider reaches AIState 3 its hero is killed, and the spider must reach
				// AIState 4 within a second.
				Assert.True(Until(() => spider.AIState == 3, 60f));
				hero.wardChance = 0;
				hero.takeDamage(100000, Vector3.zero, spider);
				Assert.True(Until(() => spider.AIState == 4, 1f));
				Assert.DoesNotContain("error", game.Text);
			}
		}

		[Fact]
		public void TheFirstClearOfTheFinalLevelShowsTheCongratsWithThePartysWeapons()
		{
			using (Game game = Battle(3, 11))
			{
				// finalBossKill 1 marks the first clear; after the win scene 5 loads and the flag
				// is back to 0.
				game.DB.finalBossKill = 1;
				Assert.True(Until(() => { KillAll(Brain.playerScripts[0]); return Brain.levelComplete; }, 30f));
				Assert.True(game.WaitForLevel(5, 30f) > 0);
				Assert.Equal(0, game.DB.finalBossKill);
				PartyMember[] party = ((Congrats)GameObject.Find("congrats").GetComponent("Congrats")).playerScripts;
				// The congrats party appears in this order, each weapon under a parent named
				// weapon, the second hero's shield under shield, all running, before scene 2
				// returns 10 to 12 s later.
				Assert.Equal(new[] { "Esther(Clone)", "Shepherd(Clone)", "Wren(Clone)", "Orrin(Clone)" }, party.Select(p => p.name));
				Assert.All(party, p => Assert.Equal("weapon", p.myWeapon.parent.name));
				Assert.Equal("shield", party[1].myOffhand.parent.name);
				Assert.All(party, p => Assert.True(p.myAnimation.IsPlaying("run")));
				Assert.InRange(game.WaitForLevel(2, 20f), 10f, 12f);
				Assert.DoesNotContain("error", game.Text);
			}
		}
	}
}
