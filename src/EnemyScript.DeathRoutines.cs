/*
 * Runs enemy and boss death sequences as generator coroutines that yield WaitForSeconds. Each
 * routine class holds the dying EnemyScript and gives every GetEnumerator call a new enumerator.
 * That enumerator's MoveNext switches on _state: the default case does the immediate teardown,
 * each Yield(n, wait) stores the next state and hands the wait back to the coroutine runner, and
 * YieldDefault(1) ends the run. The routines read and write shared state on owner and
 * owner.motherBrain, such as the reused counter owner.i, melee slots, layers and activeEnemies.
 * The Die, OozeBossSplit, SpiderBossDeath and LichBossDeath enumerators each lower activeEnemies
 * exactly once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class EnemyScript : MonoBehaviour
{
	internal sealed partial class DieRoutine : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// The enemy this death sequence acts on. It is handed unchanged to every enumerator this
		/// routine creates.
		/// </summary>
		internal EnemyScript owner;

		public DieRoutine(EnemyScript self_)
		{
			owner = self_;
		}

		/// <summary>
		/// Each call starts a new enumerator at state 0, so iterating the routine a second time
		/// replays the whole death from the start.
		/// </summary>
		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new DieEnumerator(owner);
		}

		internal sealed partial class DieEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			/// <summary>
			/// Locals of the generator body lifted into fields so their values last between
			/// MoveNext calls. Each numbered pair is written in its own state.
			/// </summary>
			internal int raisedY1, loweredY1, raisedY2, loweredY2, raisedY3, loweredY3, raisedY4, loweredY4, raisedY5, loweredY5, raisedY6, loweredY6, raisedY7, loweredY7, parkedX;

			internal Vector3 raisedPosition1, loweredPosition1, raisedPosition2, loweredPosition2, raisedPosition3, loweredPosition3, raisedPosition4, loweredPosition4, raisedPosition5, loweredPosition5, raisedPosition6, loweredPosition6, raisedPosition7, loweredPosition7, parkedPosition;

			internal EnemyScript owner;

			public DieEnumerator(EnemyScript self_)
			{
				owner = self_;
			}

			/// <summary>
			/// Timeline: teardown, then a 2 s wait. After that y alternates between 100 and 0 every
			/// 0.06 s for seven cycles, then x is set to 10. States 2 to 15 take 14 × 0.06 = 0.84
			/// s, so the last step runs about 2.84 s after death.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
					// _state starts at 0. No case matches 0, so the first MoveNext lands here and
					// runs the immediate teardown.
					default:
						// Kills only count toward the score in arena mode. The score refresh runs
						// right after the increment, so the shown total already includes this
						// kill.
						if (owner.motherBrain.arenaMode)
						{
							owner.motherBrain.totalKills = owner.motherBrain.totalKills + 1;
							owner.motherBrain.updateScore();
						}
						// owner.i is a field shared with other EnemyScript code, so it must be
						// reset before it is used as this loop's counter.
						owner.i = 0;
						while (owner.i < owner.debuffs.Length)
						{
							owner.debuffs[owner.i] = 0f;
							owner.i++;
						}
						// Frees all six melee slots by index, so meleeOccupants must have at least
						// six entries or this throws.
						owner.meleeOccupants[0] = null;
						owner.meleeOccupants[1] = null;
						owner.meleeOccupants[2] = null;
						owner.meleeOccupants[3] = null;
						owner.meleeOccupants[4] = null;
						owner.meleeOccupants[5] = null;
						owner.attackers = 0;
						owner.myTransform.gameObject.layer = 11;
						owner.myAnimation.Stop();
						owner.myAnimation.Play("hideHealth");
						owner.myAnimation.Play("death");
						owner.motherBrain.activeEnemies--;
						// Only melee enemies give back their slot on the target. The boss routines
						// below call purgePosition whenever a target exists.
						if (owner.myTargetScript != null && owner.isMelee)
						{
							owner.myTargetScript.purgePosition(owner.meleeSlot);
						}
						// The target references are cleared only after purgePosition, because
						// purgePosition needs myTargetScript.
						owner.myTargetScript = null;
						owner.myTarget = null;
						// Jumps to state 2, not 1, because state 1 is the terminal state that only
						// returns false.
						return Yield(2, new WaitForSeconds(2f));
					case 1:
						return false;
					case 2:
						// Each raise copies the current position and changes only y, so x and z
						// are kept.
						raisedY1 = 100;
						raisedPosition1 = owner.myTransform.position;
						raisedPosition1.y = raisedY1;
						owner.myTransform.position = raisedPosition1;
						return Yield(3, new WaitForSeconds(0.06f));
					case 3:
						loweredY1 = 0;
						loweredPosition1 = owner.myTransform.position;
						loweredPosition1.y = loweredY1;
						owner.myTransform.position = loweredPosition1;
						return Yield(4, new WaitForSeconds(0.06f));
					case 4:
						raisedY2 = 100;
						raisedPosition2 = owner.myTransform.position;
						raisedPosition2.y = raisedY2;
						owner.myTransform.position = raisedPosition2;
						return Yield(5, new WaitForSeconds(0.06f));
					case 5:
						loweredY2 = 0;
						loweredPosition2 = owner.myTransform.position;
						loweredPosition2.y = loweredY2;
						owner.myTransform.position = loweredPosition2;
						return Yield(6, new WaitForSeconds(0.06f));
					case 6:
						raisedY3 = 100;
						raisedPosition3 = owner.myTransform.position;
						raisedPosition3.y = raisedY3;
						owner.myTransform.position = raisedPosition3;
						return Yield(7, new WaitForSeconds(0.06f));
					case 7:
						loweredY3 = 0;
						loweredPosition3 = owner.myTransform.position;
						loweredPosition3.y = loweredY3;
						owner.myTransform.position = loweredPosition3;
						return Yield(8, new WaitForSeconds(0.06f));
					case 8:
						raisedY4 = 100;
						raisedPosition4 = owner.myTransform.position;
						raisedPosition4.y = raisedY4;
						owner.myTransform.position = raisedPosition4;
						return Yield(9, new WaitForSeconds(0.06f));
					case 9:
						loweredY4 = 0;
						loweredPosition4 = owner.myTransform.position;
						loweredPosition4.y = loweredY4;
						owner.myTransform.position = loweredPosition4;
						return Yield(10, new WaitForSeconds(0.06f));
					case 10:
						raisedY5 = 100;
						raisedPosition5 = owner.myTransform.position;
						raisedPosition5.y = raisedY5;
						owner.myTransform.position = raisedPosition5;
						return Yield(11, new WaitForSeconds(0.06f));
					case 11:
						loweredY5 = 0;
						loweredPosition5 = owner.myTransform.position;
						loweredPosition5.y = loweredY5;
						owner.myTransform.position = loweredPosition5;
						return Yield(12, new WaitForSeconds(0.06f));
					case 12:
						raisedY6 = 100;
						raisedPosition6 = owner.myTransform.position;
						raisedPosition6.y = raisedY6;
						owner.myTransform.position = raisedPosition6;
						return Yield(13, new WaitForSeconds(0.06f));
					case 13:
						loweredY6 = 0;
						loweredPosition6 = owner.myTransform.position;
						loweredPosition6.y = loweredY6;
						owner.myTransform.position = loweredPosition6;
						return Yield(14, new WaitForSeconds(0.06f));
					case 14:
						raisedY7 = 100;
						raisedPosition7 = owner.myTransform.position;
						raisedPosition7.y = raisedY7;
						owner.myTransform.position = raisedPosition7;
						return Yield(15, new WaitForSeconds(0.06f));
					case 15:
						loweredY7 = 0;
						loweredPosition7 = owner.myTransform.position;
						loweredPosition7.y = loweredY7;
						owner.myTransform.position = loweredPosition7;
						return Yield(16, new WaitForSeconds(0.06f));
					case 16:
						// Only x changes here, so y stays at 0 from state 15.
						parkedX = 10;
						parkedPosition = owner.myTransform.position;
						parkedPosition.x = parkedX;
						owner.myTransform.position = parkedPosition;
						// Setting state 1 means any later MoveNext call falls into case 1 and also
						// returns false.
						YieldDefault(1);
						return false;
				}
			}
		}
	}

	/// <summary>
	/// Splits the ooze boss: a 1.3 s death lead-in, then up to six enemies in
	/// motherBrain.enemyScripts slots 6 to 11 are placed on the boss and thrown outward.
	/// </summary>
	[Serializable]
	internal sealed class OozeBossSplitRoutine : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal EnemyScript owner;

		public OozeBossSplitRoutine(EnemyScript self_)
		{
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new OozeBossSplitEnumerator(owner);
		}

		[Serializable]
		internal sealed class OozeBossSplitEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal EnemyScript owner;

			public OozeBossSplitEnumerator(EnemyScript self_)
			{
				owner = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						// Set before the 1.3 s wait so the boss takes no hits during the split
						// animation. This routine never sets it back to false on the boss itself.
						owner.invincible = true;
						owner.mySounds[6].Play();
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.flash();
						owner.i = 0;
						while (owner.i < owner.debuffs.Length)
						{
							owner.debuffs[owner.i] = 0f;
							owner.i++;
						}
						// Grey debuff tint and colour speed are applied here. Other code reads
						// them.
						owner.debuffColor = new Color(0.25f, 0.25f, 0.25f);
						owner.colorSpeed = 0.3f;
						owner.meleeOccupants[0] = null;
						owner.meleeOccupants[1] = null;
						owner.meleeOccupants[2] = null;
						owner.meleeOccupants[3] = null;
						owner.meleeOccupants[4] = null;
						owner.meleeOccupants[5] = null;
						owner.attackers = 0;
						owner.myTransform.gameObject.layer = 11;
						owner.myAnimation.Stop();
						owner.myAnimation.Play("hideHealth");
						owner.myAnimation.Play("death");
						if (owner.myTargetScript != null)
							owner.myTargetScript.purgePosition(owner.meleeSlot);
						// One wait separates teardown from the split. The spawns in state 2 start
						// at the boss's position at that moment.
						return Yield(2, new WaitForSeconds(1.3f));
					case 1:
						return false;
					case 2:
						// Done here as well as in the default case, so attackers that joined
						// during the 1.3 s wait are cleared too.
						owner.clearAllAttackers();
						owner.myEffects[2].activate(owner.myTransform.position, null);
						owner.mySounds[5].Play();
						owner.AIState = 2;
						// Lowered only after the wait, unlike DieEnumerator, which lowers it at
						// once.
						owner.motherBrain.activeEnemies--;
						// Covers indexes 6 to 11, six entries. enemyScripts must hold at least 12.
						owner.i = 6;
						while (owner.i < 12)
						{
							// Only entries with health above 0 are launched. The others stay where
							// they are.
							if (owner.motherBrain.enemyScripts[owner.i].health > 0)
							{
								owner.motherBrain.enemyScripts[owner.i].myTransform.position = owner.myTransform.position;
								owner.motherBrain.enemyScripts[owner.i].AIState = 1;
								owner.motherBrain.enemyScripts[owner.i].myAnimation.Play("knockdown");
								// Random.Range(0, 2) with ints returns 0 or 1, a coin flip. The z
								// target lies either between 1.5 and cieling or between floor and
								// -0.5, so it is never inside the band from -0.5 to 1.5.
								if (UnityEngine.Random.Range(0, 2) == 0)
								{
									owner.motherBrain.enemyScripts[owner.i].bombVector.z = UnityEngine.Random.Range(1.5f, owner.motherBrain.cieling);
								}
								else
								{
									owner.motherBrain.enemyScripts[owner.i].bombVector.z = UnityEngine.Random.Range(owner.motherBrain.floor, -0.5f);
								}
								if (UnityEngine.Random.Range(0, 2) == 0)
								{
									// The same coin flip for x keeps targets at least 1.2 from
									// centre on either side, within ±edge.
									owner.motherBrain.enemyScripts[owner.i].bombVector.x = UnityEngine.Random.Range(1.2f, owner.motherBrain.edge);
								}
								else
								{
									owner.motherBrain.enemyScripts[owner.i].bombVector.x = UnityEngine.Random.Range(-owner.motherBrain.edge, -1.2f);
								}
								// Dividing the distance by 0.4 makes every flight take 0.4 s at
								// any distance. For example, a target 2 units away gives a speed
								// of 5 per second.
								owner.motherBrain.enemyScripts[owner.i].bombFlightSpeed = UnityEngine.Vector3.Distance(owner.motherBrain.enemyScripts[owner.i].myTransform.position, owner.motherBrain.enemyScripts[owner.i].bombVector) / 0.4f;
								// bombVector.y is left as it was. Only x and z were picked.
								owner.motherBrain.enemyScripts[owner.i].specialMoves[0].timer = 0;
								owner.motherBrain.enemyScripts[owner.i].invincible = false;
								owner.motherBrain.enemyScripts[owner.i].myRenderer.enabled = true;
								// Layer 10 is set on the spawns, while the dying boss was moved to
								// layer 11 above.
								owner.motherBrain.enemyScripts[owner.i].myTransform.gameObject.layer = 10;
							}
							owner.i++;
						}
						// The boss is hidden but not moved, unlike the other routines, which set x
						// to 10.
						owner.myRenderer.enabled = false;
						YieldDefault(1);
						return false;
				}
			}
		}
	}

	/// <summary>
	/// Spider boss death: flashes every 0.2 s, with camera shakes and screen flashes between them,
	/// then effects, parking at x 10, and finally the enemy count is lowered.
	/// </summary>
	[Serializable]
	internal sealed class SpiderBossDeathRoutine : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal EnemyScript owner;

		public SpiderBossDeathRoutine(EnemyScript self_)
		{
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new SpiderBossDeathEnumerator(owner);
		}

		[Serializable]
		internal sealed class SpiderBossDeathEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int parkedX;

			internal Vector3 parkedPosition;

			internal EnemyScript owner;

			public SpiderBossDeathEnumerator(EnemyScript self_)
			{
				owner = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						// Sound 11 plays through the whole sequence until state 12 stops it. Sound
						// 10 adds bursts at states 5, 9 and 12.
						owner.mySounds[9].Play();
						owner.mySounds[11].Play();
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.flash();
						owner.i = 0;
						while (owner.i < owner.debuffs.Length)
						{
							owner.debuffs[owner.i] = 0f;
							owner.i++;
						}
						owner.meleeOccupants[0] = null;
						owner.meleeOccupants[1] = null;
						owner.meleeOccupants[2] = null;
						owner.meleeOccupants[3] = null;
						owner.meleeOccupants[4] = null;
						owner.meleeOccupants[5] = null;
						owner.attackers = 0;
						owner.myTransform.gameObject.layer = 11;
						owner.myAnimation.Stop();
						owner.myAnimation.Play("hideHealth");
						owner.myAnimation.Play("death");
						if (owner.myTargetScript != null)
							owner.myTargetScript.purgePosition(owner.meleeSlot);
						// State 12 runs at 0.2 + 10 × 0.2 = 2.2 s, and state 13 at 2.4 s.
						return Yield(2, new WaitForSeconds(0.2f));
					case 1:
						return false;
					case 2:
						owner.flash();
						return Yield(3, new WaitForSeconds(0.2f));
					case 3:
						owner.flash();
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						return Yield(4, new WaitForSeconds(0.2f));
					case 4:
						owner.flash();
						return Yield(5, new WaitForSeconds(0.2f));
					case 5:
						owner.flash();
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						owner.mySounds[10].Play();
						return Yield(6, new WaitForSeconds(0.2f));
					case 6:
						owner.flash();
						return Yield(7, new WaitForSeconds(0.2f));
					case 7:
						owner.flash();
						return Yield(8, new WaitForSeconds(0.2f));
					case 8:
						owner.flash();
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						return Yield(9, new WaitForSeconds(0.2f));
					case 9:
						owner.flash();
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						owner.mySounds[10].Play();
						return Yield(10, new WaitForSeconds(0.2f));
					case 10:
						owner.flash();
						return Yield(11, new WaitForSeconds(0.2f));
					case 11:
						owner.flash();
						return Yield(12, new WaitForSeconds(0.2f));
					case 12:
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						owner.mySounds[11].Stop();
						owner.mySounds[10].Play();
						owner.myEffects[1].activate(owner.myTransform.position, null);
						owner.myEffects[2].activate(owner.myTransform.position, null);
						owner.mySounds[5].Play();
						owner.mySounds[7].Play();
						// The boss is parked at x 10 with y and z kept, once the effects have been
						// spawned at its old position.
						parkedX = 10;
						parkedPosition = owner.myTransform.position;
						parkedPosition.x = parkedX;
						owner.myTransform.position = parkedPosition;
						return Yield(13, new WaitForSeconds(0.2f));
					case 13:
						// Lowered 0.2 s after parking, as the last step, so the boss still counts
						// as active during the whole show.
						owner.motherBrain.activeEnemies--;
						YieldDefault(1);
						return false;
				}
			}
		}
	}

	/// <summary>
	/// Lich boss death: the same flash and shake pattern as the spider boss but longer, with 23
	/// steps of 0.2 s and then a 0.3 s end step.
	/// </summary>
	[Serializable]
	internal sealed class LichBossDeathRoutine : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal EnemyScript owner;

		public LichBossDeathRoutine(EnemyScript self_)
		{
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new LichBossDeathEnumerator(owner);
		}

		[Serializable]
		internal sealed class LichBossDeathEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int parkedX;

			internal Vector3 parkedPosition;

			internal EnemyScript owner;

			public LichBossDeathEnumerator(EnemyScript self_)
			{
				owner = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						// Sound 8's pitch is reset to 1 before it is replayed at states 5, 9, 12,
						// 16 and 20.
						owner.mySounds[8].pitch = 1f;
						owner.mySounds[7].Play();
						// Sound 9 plays until state 23 stops it.
						owner.mySounds[9].Play();
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.flash();
						owner.i = 0;
						while (owner.i < owner.debuffs.Length)
						{
							owner.debuffs[owner.i] = 0f;
							owner.i++;
						}
						owner.meleeOccupants[0] = null;
						owner.meleeOccupants[1] = null;
						owner.meleeOccupants[2] = null;
						owner.meleeOccupants[3] = null;
						owner.meleeOccupants[4] = null;
						owner.meleeOccupants[5] = null;
						owner.attackers = 0;
						owner.myTransform.gameObject.layer = 11;
						owner.myAnimation.Stop();
						owner.myAnimation.Play("hideHealth");
						owner.myAnimation.Play("death");
						if (owner.myTargetScript != null)
							owner.myTargetScript.purgePosition(owner.meleeSlot);
						// State 23 runs at 0.2 + 21 × 0.2 = 4.4 s, and state 24 at 4.7 s.
						return Yield(2, new WaitForSeconds(0.2f));
					case 1:
						return false;
					case 2:
						owner.flash();
						return Yield(3, new WaitForSeconds(0.2f));
					case 3:
						owner.flash();
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						return Yield(4, new WaitForSeconds(0.2f));
					case 4:
						owner.flash();
						return Yield(5, new WaitForSeconds(0.2f));
					case 5:
						owner.flash();
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						owner.mySounds[8].Play();
						return Yield(6, new WaitForSeconds(0.2f));
					case 6:
						owner.flash();
						return Yield(7, new WaitForSeconds(0.2f));
					case 7:
						owner.flash();
						return Yield(8, new WaitForSeconds(0.2f));
					case 8:
						owner.flash();
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						return Yield(9, new WaitForSeconds(0.2f));
					case 9:
						owner.flash();
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						owner.mySounds[8].Play();
						return Yield(10, new WaitForSeconds(0.2f));
					case 10:
						owner.flash();
						return Yield(11, new WaitForSeconds(0.2f));
					case 11:
						owner.flash();
						return Yield(12, new WaitForSeconds(0.2f));
					case 12:
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						owner.mySounds[8].Play();
						return Yield(13, new WaitForSeconds(0.2f));
					case 13:
						owner.flash();
						return Yield(14, new WaitForSeconds(0.2f));
					case 14:
						owner.flash();
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						return Yield(15, new WaitForSeconds(0.2f));
					case 15:
						owner.flash();
						return Yield(16, new WaitForSeconds(0.2f));
					case 16:
						owner.flash();
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						owner.mySounds[8].Play();
						return Yield(17, new WaitForSeconds(0.2f));
					case 17:
						owner.flash();
						return Yield(18, new WaitForSeconds(0.2f));
					case 18:
						owner.flash();
						return Yield(19, new WaitForSeconds(0.2f));
					case 19:
						owner.flash();
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						return Yield(20, new WaitForSeconds(0.2f));
					case 20:
						owner.flash();
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						owner.mySounds[8].Play();
						return Yield(21, new WaitForSeconds(0.2f));
					case 21:
						owner.flash();
						return Yield(22, new WaitForSeconds(0.2f));
					case 22:
						owner.flash();
						return Yield(23, new WaitForSeconds(0.2f));
					case 23:
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						owner.mySounds[9].Stop();
						// Four effects start at the boss's current position before it is moved, so
						// they appear where it died.
						owner.myEffects[11].activate(owner.myTransform.position, null);
						owner.myEffects[12].activate(owner.myTransform.position, null);
						owner.myEffects[6].activate(owner.myTransform.position, null);
						owner.myEffects[7].activate(owner.myTransform.position, null);
						owner.mySounds[10].Play();
						owner.mySounds[6].Play();
						// Parking changes only x, to 10. y and z are kept.
						parkedX = 10;
						parkedPosition = owner.myTransform.position;
						parkedPosition.x = parkedX;
						owner.myTransform.position = parkedPosition;
						return Yield(24, new WaitForSeconds(0.3f));
					case 24:
						// The enemy count is lowered only at the very end, 0.3 s after parking.
						owner.motherBrain.activeEnemies--;
						YieldDefault(1);
						return false;
				}
			}
		}
	}

	[Serializable]
	internal sealed partial class GoblinBossDeathRoutine : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// The goblin boss being killed, passed to each new GoblinBossDeathEnumerator.
		/// </summary>
		internal EnemyScript owner;

		public GoblinBossDeathRoutine(EnemyScript self_)
		{
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new GoblinBossDeathEnumerator(owner);
		}

		[Serializable]
		internal sealed partial class GoblinBossDeathEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			/// <summary>
			/// Declared like the parking fields in the spider and lich enumerators: an x value and
			/// the position built from it.
			/// </summary>
			internal int parkedX;

			internal Vector3 parkedPosition;

			/// <summary>
			/// The dying goblin boss, set by the constructor.
			/// </summary>
			internal EnemyScript owner;

			public GoblinBossDeathEnumerator(EnemyScript self_)
			{
				owner = self_;
			}
		}
	}
}
