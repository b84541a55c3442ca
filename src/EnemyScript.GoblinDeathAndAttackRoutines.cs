/*
 * EnemyScript's timed actions run as small state machines that Unity resumes as coroutines,
 * waiting on the WaitForSeconds returned at each step. Every MoveNext call runs one step, and
 * Yield stores the next state and the delay before it. All five attack and heal routines work the
 * same way: state 0 restarts the "attack" clip, zeroes actionTimer and waits meleeOffset. State 2
 * then checks the owner and target again before it deals damage, heals or fires, and state 1 ends
 * the sequence. The goblin boss death is a longer chain of flashes and shakes. The routines share
 * state only through the owner's fields.
 */
using UnityEngine;
using System.Collections;

public partial class EnemyScript : MonoBehaviour {
	internal sealed partial class GoblinBossDeathRoutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
		internal sealed partial class GoblinBossDeathEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
			/// <summary>
			/// States 0 and 2 to 12 each wait 0.2 s, which is twelve waits, so state 13 runs about
			/// 2.4 s after the death starts.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
				case 1:
					// State 1 is the finished state, and any further MoveNext calls return false
					// without touching the owner.
					return false;
				case 2:
					owner.flash();
					return Yield(3, new WaitForSeconds(0.2f));
				case 3:
					owner.flash();
					// Stop before Play restarts the shake from its beginning even if an earlier
					// shake is still running.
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
					// This state, states 9 and 12, and the entry state add the full-screen flash,
					// so those pulses are stronger than the flash-only ones.
					owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
					owner.mySounds[7].Play();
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
					owner.mySounds[7].Play();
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
					// Sound 8, started in the entry state, is stopped here as the final burst
					// plays.
					owner.mySounds[8].Stop();
					owner.myEffects[1].activate(owner.myTransform.position, null);
					owner.myEffects[2].activate(owner.myTransform.position, null);
					owner.mySounds[6].Play();
					// Moves the body to x = 10 but keeps its y and z, after the two death effects
					// were spawned at the old position.
					parkedX = 10;
					parkedPosition = owner.myTransform.position;
					parkedPosition.x = parkedX;
					owner.myTransform.position = parkedPosition;
					return Yield(13, new WaitForSeconds(0.2f));
				case 13:
					// The enemy count drops only after the last 0.2 s wait, so motherBrain counts
					// the boss as active for the whole sequence.
					owner.motherBrain.activeEnemies--;
					YieldDefault(1);
					return false;
				case 0:
				default:
					owner.mySounds[5].Play();
					owner.mySounds[8].Play();
					owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
					owner.motherBrain.cameraShaker.Stop("shake");
					owner.motherBrain.cameraShaker.Play("shake");
					owner.flash();
					// The loop counter is the owner's field i, not a local, so after this step
					// owner.i equals debuffs.Length.
					for (owner.i = 0; owner.i < owner.debuffs.Length; owner.i++) {
						owner.debuffs[owner.i] = 0;
					}
					// Six melee slots are cleared by index, so meleeOccupants must have at least
					// six entries.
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
					// Frees the melee slot this enemy held on its target; the check covers an
					// enemy that dies with no target.
					if (owner.myTargetScript != null) {
						owner.myTargetScript.purgePosition(owner.meleeSlot);
					}
					return Yield(2, new WaitForSeconds(0.2f));
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class CompleteLichSpawnRoutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
		internal EnemyScript owner;

		public CompleteLichSpawnRoutine(EnemyScript self_)
			: base() {
			owner = self_;
		}

		/// <summary>
		/// A new enumerator is built on each call, so every run starts again at state 0 with the
		/// same owner.
		/// </summary>
		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new CompleteLichSpawnEnumerator(owner);
		}

		[System.Serializable]
		internal sealed class CompleteLichSpawnEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
			internal EnemyScript owner;

			public CompleteLichSpawnEnumerator(EnemyScript self_)
				: base() {
				owner = self_;
			}

			/// <summary>
			/// Waits 0.3 s, then places the lich at a fixed point, starts its colour change from
			/// black at colorSpeed 1.5, plays idle and hands control back to AI state 0.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					owner.myTransform.position = new Vector3(1.2f, 0f, 0.3f);
					owner.activateColors();
					// Black is set after activateColors is called, so it is the colour the lich
					// starts from.
					owner.myRenderer.material.color = new Color(0f, 0f, 0f);
					owner.colorSpeed = 1.5f;
					owner.myAnimation.Play("idle");
					owner.AIState = 0;
					YieldDefault(1);
					return false;
				case 0:
				default:
					return Yield(2, new WaitForSeconds(0.3f));
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class MeleeAttackRoutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
		internal EnemyScript owner;

		public MeleeAttackRoutine(EnemyScript self_)
			: base() {
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new MeleeAttackEnumerator(owner);
		}

		[System.Serializable]
		internal sealed class MeleeAttackEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
			internal int soundIndex;
			internal Vector3 direction;
			internal EnemyScript owner;

			public MeleeAttackEnumerator(EnemyScript self_)
				: base() {
				owner = self_;
			}

			/// <summary>
			/// The wait of meleeOffset makes the hit land partway through the swing, and state 2
			/// checks the conditions again because the target may have moved or died meanwhile.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					// The hit lands only if the target and its script still exist, the enemy is in
					// AI state 0 and alive, and basicAction has weight 1 and nonzero speed. The
					// target must also be within 1.8 + aoeRadiusBonus. With a bonus of 0.5, a
					// target 2.2 away is hit and one 2.4 away is not. A failed check skips the
					// hit, but the routine still ends normally.
					if ((bool)owner.myTarget && (bool)owner.myTargetScript && owner.AIState == 0 && owner.health > 0 && owner.basicAction.weight == 1 && owner.basicAction.speed != 0f && !(Vector3.Distance(owner.myTransform.position, owner.myTarget.position) > 1.8f + owner.aoeRadiusBonus)) {
						// The integer Random.Range excludes its upper bound, so the first
						// totalMeleeSounds entries of mySounds must be melee sounds.
						soundIndex = Random.Range(0, owner.totalMeleeSounds);
						owner.mySounds[soundIndex].pitch = Random.Range(0.9f, 1.1f);
						owner.mySounds[soundIndex].Play();
						direction = (owner.myTarget.position - owner.myTransform.position).normalized;
						owner.myTargetScript.takeDamage(owner.power, direction * owner.impactForce, owner);
						// The target is checked again after takeDamage in case the hit removed it,
						// since the effect reads its position.
						if ((bool)owner.myTarget) {
							// The -0.05 z offset places the hit effect just off the target along
							// negative z.
							owner.myEffects[0].activate(owner.myTarget.position + new Vector3(0f, 0f, -0.05f), null);
						}
					}
					YieldDefault(1);
					return false;
				case 0:
				default:
					owner.myAnimation.Stop("attack");
					owner.myAnimation.Play("attack");
					owner.actionTimer = 0;
					return Yield(2, new WaitForSeconds(owner.meleeOffset));
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class OmegaPunchRoutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
		internal EnemyScript owner;

		public OmegaPunchRoutine(EnemyScript self_)
			: base() {
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new OmegaPunchEnumerator(owner);
		}

		[System.Serializable]
		internal sealed class OmegaPunchEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
			internal Vector3 direction;
			internal EnemyScript owner;

			public OmegaPunchEnumerator(EnemyScript self_)
				: base() {
				owner = self_;
			}

			/// <summary>
			/// The punch does double power, so power 10 deals 20, and its knockback is 33 times
			/// impactForce. Unlike the normal melee attack it has no distance check. State 3 runs
			/// 0.5 s later even if the punch did not land.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					if ((bool)owner.myTarget && (bool)owner.myTargetScript && owner.AIState == 0 && owner.health > 0 && owner.basicAction.weight == 1 && owner.basicAction.speed != 0f) {
						owner.mySounds[10].Play();
						owner.motherBrain.cameraShaker.Play("shake");
						direction = (owner.myTarget.position - owner.myTransform.position).normalized;
						owner.myTargetScript.takeDamage(owner.power * 2, direction * owner.impactForce * 33f, owner);
						// If the target was fighting this enemy, its melee slot is freed and its
						// target and AI state are reset, so it must choose again.
						if (owner.myTargetScript.myTarget == owner.myTransform) {
							owner.purgePosition(owner.myTargetScript.meleeSlot);
							owner.myTargetScript.myTarget = null;
							owner.myTargetScript.myTargetEnemyScript = null;
							owner.myTargetScript.AIState = 0;
						}
						owner.myEffects[4].activate(owner.myTarget.position + new Vector3(0f, 0f, -0.05f), null);
						// The special move's cooldown is rolled between its min and max only when
						// the punch actually lands.
						owner.specialMoves[1].timer = Random.Range(owner.specialMoves[1].cooldownMin, owner.specialMoves[1].cooldownMax);
					}
					return Yield(3, new WaitForSeconds(0.5f));
				case 3:
					// After the punch the enemy picks a random new target and switches to AI state
					// 4.
					owner.acquireRandomTarget();
					owner.AIState = 4;
					YieldDefault(1);
					return false;
				case 0:
				default:
					owner.flash();
					owner.mySounds[9].Play();
					owner.myAnimation.Stop("attack");
					owner.myAnimation.Play("attack");
					owner.actionTimer = 0;
					return Yield(2, new WaitForSeconds(owner.meleeOffset));
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class EnragedMeleeAttackRoutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
		internal EnemyScript owner;

		public EnragedMeleeAttackRoutine(EnemyScript self_)
			: base() {
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new EnragedMeleeAttackEnumerator(owner);
		}

		[System.Serializable]
		internal sealed class EnragedMeleeAttackEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
			internal int soundIndex;
			internal Vector3 direction;
			internal EnemyScript owner;

			public EnragedMeleeAttackEnumerator(EnemyScript self_)
				: base() {
				owner = self_;
			}

			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					// The enraged hit needs AI state 3 instead of 0, does not check myTargetScript
					// or distance, and deals three times power.
					if ((bool)owner.myTarget && owner.AIState == 3 && owner.health > 0 && owner.basicAction.weight == 1 && owner.basicAction.speed != 0f) {
						soundIndex = Random.Range(0, owner.totalMeleeSounds);
						owner.mySounds[soundIndex].pitch = Random.Range(0.9f, 1.1f);
						owner.mySounds[soundIndex].Play();
						direction = (owner.myTarget.position - owner.myTransform.position).normalized;
						owner.myTargetScript.takeDamage(owner.power * 3, direction * owner.impactForce, owner);
						owner.myEffects[0].activate(owner.myTarget.position + new Vector3(0f, 0f, -0.05f), null);
					}
					YieldDefault(1);
					return false;
				case 0:
				default:
					owner.myAnimation.Stop("attack");
					owner.myAnimation.Play("attack");
					owner.actionTimer = 0;
					return Yield(2, new WaitForSeconds(owner.meleeOffset));
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class RangedAttackRoutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
		internal EnemyScript owner;

		public RangedAttackRoutine(EnemyScript self_)
			: base() {
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new RangedAttackEnumerator(owner);
		}

		[System.Serializable]
		internal sealed class RangedAttackEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
			internal EnemyScript owner;

			public RangedAttackEnumerator(EnemyScript self_)
				: base() {
				owner = self_;
			}

			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					if ((bool)owner.myTarget && owner.AIState == 0 && owner.health > 0 && owner.basicAction.weight == 1 && owner.basicAction.speed != 0f) {
						// The projectile effect starts half of localScale.x to the left of the
						// enemy; localScale.x 2 gives an offset of -1. The target transform goes
						// to the effect as well.
						owner.myEffects[0].activate(owner.myTransform.position + new Vector3(-owner.myTransform.localScale.x * 0.5f, 0f, 0f), owner.myTarget);
					}
					YieldDefault(1);
					return false;
				case 0:
				default:
					owner.myAnimation.Stop("attack");
					owner.myAnimation.Play("attack");
					owner.actionTimer = 0;
					return Yield(2, new WaitForSeconds(owner.meleeOffset));
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class CastHealRoutine : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
		internal EnemyScript owner;

		public CastHealRoutine(EnemyScript self_)
			: base() {
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() {
			return new CastHealEnumerator(owner);
		}

		[System.Serializable]
		internal sealed class CastHealEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
			internal EnemyScript owner;

			public CastHealEnumerator(EnemyScript self_)
				: base() {
				owner = self_;
			}

			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					// Heal succeeds only if both the healer and the heal target are alive, checked
					// after the cast delay. The effect is placed on myHealTarget.
					if ((bool)owner.myHealTarget && owner.AIState == 0 && owner.myHealTarget.health > 0 && owner.basicAction.weight == 1 && owner.health > 0 && owner.basicAction.speed != 0f) {
						// The amount healed is the caster's power.
						owner.myHealTarget.heal(owner.power, owner);
						owner.myEffects[0].activate(owner.myHealTarget.myTransform.position, owner.myHealTarget.myTransform);
						owner.mySounds[0].Play();
					}
					YieldDefault(1);
					return false;
				case 0:
				default:
					// Mana is spent before the delayed checks, so a heal that is cancelled in
					// state 2 still costs one point.
					owner.mana--;
					owner.myAnimation.Stop("attack");
					owner.myAnimation.Play("attack");
					owner.actionTimer = 0;
					owner.colorSpeed = 1.5f;
					owner.activateColors();
					// The caster is tinted light grey while it casts, with colorSpeed set to 1.5.
					owner.myRenderer.material.color = new Color(0.8f, 0.8f, 0.8f);
					return Yield(2, new WaitForSeconds(owner.meleeOffset));
				}
			}
		}
	}
}
