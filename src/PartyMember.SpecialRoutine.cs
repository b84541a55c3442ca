/*
 * Turns one chosen special ability of a PartyMember into a timed sequence of steps, paced by
 * WaitForSeconds, that Unity can run as a coroutine. PartyMember.performSpecial(int) wraps the
 * ability slot and the member in a SpecialRoutine, and each GetEnumerator call on it hands out a
 * fresh SpecialEnumerator. That enumerator builds the inner performSpecial iterator on its first
 * MoveNext and passes on each WaitForSeconds it yields, so every pause comes from the inner
 * iterator. The inner iterator branches on owner.characterClass and then on
 * owner.abilities[whichSpecial]. It works by changing shared state: the owner's buffs, flags, tint
 * and transform, the party and enemy lists held by owner.motherBrain, the battle-wide flags
 * disableSpecials and dimBackground, and the global Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityScript.Lang;
using Boo.Lang;

public partial class PartyMember : MonoBehaviour
{
	internal sealed partial class SpecialRoutine : GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// Index into owner.abilities that picks which ability this routine runs; it is copied into
		/// every enumerator the routine hands out.
		/// </summary>
		internal int whichSpecial;

		/// <summary>
		/// The PartyMember whose state, effects and sounds the sequence drives; every enumerator
		/// made from this routine shares this same instance.
		/// </summary>
		internal PartyMember owner;

		/// <summary>
		/// Only stores the two values; nothing runs until an enumerator from GetEnumerator is
		/// advanced.
		/// </summary>
		public SpecialRoutine(int whichSpecial, PartyMember self_)
		{
			this.whichSpecial = whichSpecial;
			owner = self_;
		}

		/// <summary>
		/// Each call returns a new enumerator with its own inner iterator, so iterating the same
		/// routine again starts the ability over from its first step instead of resuming a finished
		/// run.
		/// </summary>
		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new SpecialEnumerator(whichSpecial, owner);
		}

		internal sealed partial class SpecialEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Read by performSpecial only in its branch tests, so the ability is fixed for the
			/// life of this enumerator.
			/// </summary>
			internal int whichSpecial;

			internal PartyMember owner;

			/// <summary>
			/// Takes the same two values as the routine; the inner iterator is not built here but
			/// on the first MoveNext.
			/// </summary>
			public SpecialEnumerator(int whichSpecial, PartyMember self_)
			{
				this.whichSpecial = whichSpecial;
				owner = self_;
			}

			/// <summary>
			/// Holds the real step sequence; it stays null until the first MoveNext and then keeps
			/// its place between calls. NonSerialized keeps this field out of serialization of the
			/// enumerator.
			/// </summary>
			[NonSerialized]
			private IEnumerator<WaitForSeconds> specialSteps;

			/// <summary>
			/// Each call advances the inner iterator by one step. While that step exists, Yield
			/// publishes its WaitForSeconds as this enumerator's current value and the call returns
			/// true. Once the inner iterator is exhausted, YieldDefault clears the current value
			/// and the call returns false. specialSteps is never reset, so later calls reach the
			/// exhausted iterator again and keep returning false.
			/// </summary>
			public override bool MoveNext()
			{
				if (specialSteps == null)
				{
					specialSteps = performSpecial();
				}
				if (specialSteps.MoveNext())
				{
					return Yield(2, specialSteps.Current);
				}
				YieldDefault(1);
				return false;
			}

			/// <summary>
			/// Runs one special ability for the current characterClass and abilities[whichSpecial] choice,
			/// using timed pauses. WaitForSeconds counts scaled time, so every pause made while
			/// Time.timeScale is lowered lasts longer in real time. For example, 0.06 s at
			/// timeScale 0.1 lasts 0.6 s of real time. Any flag set true here (noHitReact,
			/// disableSpecials, dimBackground, invincible, commandPending) is cleared later in the
			/// same branch. If the sequence is cut off between those two points, the flag stays
			/// set.
			/// </summary>
			private IEnumerator<WaitForSeconds> performSpecial()
			{
				// Dispatch has two levels: characterClass picks the block, then the value in
				// owner.abilities[whichSpecial], 1 to 5 in every block, picks the branch. Any
				// other value, or a class that no block tests, matches nothing, so the iterator
				// ends on its first step without yielding and leaves the owner unchanged.
				if (owner.characterClass == CharClass.CLERIC)
				{
					// Most branches share one shape: raise flags, start animation, sound and
					// effects, apply the result, pause, then lower the flags and call
					// returnToNormal. Everything before the first yield runs inside the same
					// MoveNext call that starts the sequence.
					if (owner.abilities[whichSpecial] == 1)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("specialCast");
						// Stop before Play restarts the weapon's cast animation from the
						// beginning, even if it is already playing.
						owner.myWeaponAnimation.Stop();
						owner.myWeaponAnimation.Play("cast");
						owner.mySounds[2].Play();
						owner.myEffects[4].activate(owner.myTransform.position, null);
						// Every living party member is healed. Empty slots and members at zero
						// health or below are skipped, but the loop does not stop at an empty
						// slot, so members after a gap are still reached. Effect slot i is reused
						// for member i, so myEffects needs at least as many entries as
						// playerScripts.
						for (int i = 0; i < owner.motherBrain.playerScripts.Length; i++)
						{
							if (owner.motherBrain.playerScripts[i] && !(owner.motherBrain.playerScripts[i].health <= 0))
							{
								// The heal is power times motherBrain.buffMagnitudes[3], a quarter
								// larger when passives[3] is -1, cut down to a whole number by the
								// int cast. Example: power 80 with a magnitude of 1.0 heals 100
								// with the boost and 80 without.
								if (owner.passives[3] == -1)
								{
									owner.motherBrain.playerScripts[i].heal((int)(1.25f * owner.power * owner.motherBrain.buffMagnitudes[3]), owner);
								}
								else
								{
									owner.motherBrain.playerScripts[i].heal((int)(owner.power * owner.motherBrain.buffMagnitudes[3]), owner);
								}
								owner.myEffects[i].activate(owner.motherBrain.playerScripts[i].myTransform.position, owner.motherBrain.playerScripts[i].myTransform);
							}
						}
						owner.colorSpeed = 1.1f;
						owner.activateColors();
						owner.myRenderer.material.color = new Color(1f, 1f, 1f);
						// The flag reset, returnToNormal and the tutorial step below run only when
						// the coroutine is advanced past this one-second pause.
						yield return new WaitForSeconds(1f);
						owner.noHitReact = false;
						owner.returnToNormal();
						// In tutorial mode this cast moves motherBrain.tutorialState to 41, but
						// only after the pause, so a cast that is cut short does not move it.
						if (owner.motherBrain.DB.tutorial)
						{
							owner.motherBrain.tutorialState = 41;
						}
					}
					else if (owner.abilities[whichSpecial] == 2)
					{
						// commandPending goes true here and back to false a few lines later in the
						// same step with no yield in between, so code running on other frames
						// never sees it true from this branch.
						owner.commandPending = true;
						owner.noHitReact = true;
						owner.mySounds[0].Play();
						owner.myAnimation.Play("specialCast");
						owner.myWeaponAnimation.Stop();
						owner.myWeaponAnimation.Play("cast");
						// With a target, the buff goes onto the PartyMember component of myTarget,
						// so myTarget must carry that component here; without a target the owner
						// buffs itself. Both paths overwrite the duration with the full
						// buffDurations[2], so recasting refreshes the buff rather than stacking
						// it, and both reset colorPulseTimer and set buffColor and mostRecentBuff.
						if ((bool)owner.myTarget)
						{
							owner.tempAllyScript = (PartyMember)owner.myTarget.GetComponent(typeof(PartyMember));
							owner.tempAllyScript.buffs[2] = owner.motherBrain.buffDurations[2];
							owner.tempAllyScript.colorPulseTimer = 0;
							owner.tempAllyScript.buffColor = new Color(0.34f, 0.34f, 0.75f);
							owner.tempAllyScript.mostRecentBuff = 2;
							owner.myEffects[5].activate(owner.tempAllyScript.myTransform.position, owner.tempAllyScript.myTransform);
						}
						else
						{
							owner.buffs[2] = owner.motherBrain.buffDurations[2];
							owner.colorPulseTimer = 0;
							owner.buffColor = new Color(0.34f, 0.34f, 0.75f);
							owner.mostRecentBuff = 2;
							owner.myEffects[5].activate(owner.myTransform.position, owner.myTransform);
						}
						owner.commandPending = false;
						owner.colorSpeed = 1.1f;
						owner.activateColors();
						owner.myRenderer.material.color = new Color(1f, 1f, 1f);
						yield return new WaitForSeconds(0.5f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 3)
					{
						// Same shape as the previous branch, with buff slot 4, effect slot 6,
						// sound 3 and a brown tint.
						owner.commandPending = true;
						owner.noHitReact = true;
						owner.myAnimation.Play("specialCast");
						owner.myWeaponAnimation.Stop();
						owner.myWeaponAnimation.Play("cast");
						owner.mySounds[3].Play();
						if ((bool)owner.myTarget)
						{
							owner.tempAllyScript = (PartyMember)owner.myTarget.GetComponent(typeof(PartyMember));
							owner.tempAllyScript.buffs[4] = owner.motherBrain.buffDurations[4];
							owner.tempAllyScript.colorPulseTimer = 0;
							owner.tempAllyScript.buffColor = new Color(0.62f, 0.41f, 0.25f);
							owner.tempAllyScript.mostRecentBuff = 4;
							owner.myEffects[6].activate(owner.tempAllyScript.myTransform.position, owner.tempAllyScript.myTransform);
						}
						else
						{
							owner.buffs[4] = owner.motherBrain.buffDurations[4];
							owner.colorPulseTimer = 0;
							owner.buffColor = new Color(0.62f, 0.41f, 0.25f);
							owner.mostRecentBuff = 4;
							owner.myEffects[6].activate(owner.myTransform.position, owner.myTransform);
						}
						owner.commandPending = false;
						owner.colorSpeed = 1.1f;
						owner.activateColors();
						owner.myRenderer.material.color = new Color(1f, 1f, 1f);
						yield return new WaitForSeconds(0.5f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 4)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("specialCast");
						owner.myWeaponAnimation.Stop();
						owner.mySounds[5].Play();
						owner.myWeaponAnimation.Play("cast");
						// Buff slot 5 is added only while passives[2] is non-zero; slot 6 is
						// always given, with its full duration.
						if (owner.passives[2] != 0)
						{
							owner.buffs[5] = owner.motherBrain.buffDurations[5];
						}
						owner.buffs[6] = owner.motherBrain.buffDurations[6];
						owner.myEffects[7].activate(owner.myTransform.position, owner.myTransform);
						owner.colorPulseTimer = 0;
						owner.buffColor = new Color(0.62f, 0.41f, 0.25f);
						owner.mostRecentBuff = 6;
						yield return new WaitForSeconds(1f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 5)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("specialCast");
						owner.myWeaponAnimation.Stop();
						owner.mySounds[5].Play();
						owner.myWeaponAnimation.Play("cast");
						if (owner.passives[2] != 0)
						{
							owner.buffs[5] = owner.motherBrain.buffDurations[5];
						}
						owner.buffs[7] = owner.motherBrain.buffDurations[7];
						owner.myEffects[7].activate(owner.myTransform.position, owner.myTransform);
						// Apart from the buff slot, this differs from the previous branch only in
						// also resetting auraTimer to 0.
						owner.auraTimer = 0;
						owner.colorPulseTimer = 0;
						owner.buffColor = new Color(0.62f, 0.41f, 0.25f);
						owner.mostRecentBuff = 7;
						yield return new WaitForSeconds(1f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
				}
				else if (owner.characterClass == CharClass.FIGHTER)
				{
					if (owner.abilities[whichSpecial] == 1)
					{
						// disableSpecials lives on motherBrain, so while it is true it applies to
						// the whole battle, not just this member; it is cleared after the 0.7 s
						// pause.
						owner.motherBrain.disableSpecials = true;
						owner.noHitReact = true;
						owner.mySounds[7].Play();
						owner.myAnimation.Play("shieldWall");
						owner.myEffects[1].activate(owner.myTransform.position, owner.myTransform);
						// The base duration comes from buffDurations[0]; passives[3] of 1 adds 5,
						// -1 takes off 5, and any other value leaves it. Example: a base of 10
						// gives 15, 5 or 10.
						owner.buffs[0] = owner.motherBrain.buffDurations[0];
						if (owner.passives[3] == 1)
						{
							owner.buffs[0] = owner.buffs[0] + 5f;
						}
						else if (owner.passives[3] == -1)
						{
							owner.buffs[0] = owner.buffs[0] - 5f;
						}
						owner.colorPulseTimer = 0;
						owner.buffColor = new Color(0.34f, 0.34f, 0.75f);
						owner.mostRecentBuff = 0;
						yield return new WaitForSeconds(0.7f);
						owner.noHitReact = false;
						owner.motherBrain.disableSpecials = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 2)
					{
						// Three sweeps over the same box around the owner, with the owner mirrored
						// between them. commandPending, disableSpecials and noHitReact are all
						// raised before the first sweep.
						owner.commandPending = true;
						owner.motherBrain.disableSpecials = true;
						owner.noHitReact = true;
						owner.myAnimation.Play("cleave");
						owner.mySounds[5].Play();
						owner.myEffects[4].activate(owner.myTransform.position + new Vector3(0f, 0.05f, -0.15f), null);
						owner.myEffects[5].activate(owner.myTransform.position + new Vector3(0f, 0.2f, -0.45f), null);
						// The first hits land 0.04 s after the animation, sound and effects start.
						yield return new WaitForSeconds(0.04f);
						// Enemies are read in list order and the loop stops at the first empty
						// slot, so enemies stored after a gap are never reached. An enemy is hit
						// when it is alive, its renderer is on, and it lies strictly within 1.5 in
						// x and 1 in z of the owner, both widened by its own aoeRadiusBonus.
						// Example: dx 1.6 and dz 0.4 with a bonus of 0.2 hit, since 1.6 < 1.7 and
						// 0.4 < 1.2; with no bonus the same enemy is missed.
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myTransform.position.x) >= 1.5f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myTransform.position.z) >= 1f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myTransform.position).normalized;
								// bardCoefficient drops to 0.7 only around the takeDamage call and
								// goes back to 1 right after, so anything reading it during that
								// call sees 0.7 while code running later sees 1.
								owner.bardCoefficient = 0.7f;
								// Damage is power times buffMagnitudes[10] times calculateCrit,
								// truncated to an int; knockback is half of impactForce along the
								// direction from the owner to the enemy.
								owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * owner.motherBrain.buffMagnitudes[10] * owner.calculateCrit()), hitDirection * owner.impactForce * 0.5f, owner);
								owner.bardCoefficient = 1f;
							}
						}
						yield return new WaitForSeconds(0.168f);
						// Negating localScale.x mirrors the owner between sweeps, and
						// updateHealthBar(1) follows each flip. The two flips across the three
						// sweeps leave the owner facing the way it started.
						var flippedScale = owner.myTransform.localScale;
						flippedScale.x = -owner.myTransform.localScale.x;
						owner.myTransform.localScale = flippedScale;
						owner.updateHealthBar(1);
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myTransform.position.x) >= 1.5f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myTransform.position.z) >= 1f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myTransform.position).normalized;
								owner.bardCoefficient = 0.7f;
								owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * owner.motherBrain.buffMagnitudes[10] * owner.calculateCrit()), hitDirection * owner.impactForce * 0.5f, owner);
								owner.bardCoefficient = 1f;
							}
						}
						yield return new WaitForSeconds(0.19f);
						flippedScale = owner.myTransform.localScale;
						flippedScale.x = -owner.myTransform.localScale.x;
						owner.myTransform.localScale = flippedScale;
						owner.updateHealthBar(1);
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myTransform.position.x) >= 1.5f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myTransform.position.z) >= 1f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myTransform.position).normalized;
								owner.bardCoefficient = 0.7f;
								// The last sweep pushes three times as hard as the first two: 1.5
								// of impactForce instead of 0.5.
								owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * owner.motherBrain.buffMagnitudes[10] * owner.calculateCrit()), hitDirection * owner.impactForce * 1.5f, owner);
								owner.bardCoefficient = 1f;
							}
						}
						// commandPending is cleared before the final 0.34 s pause, while
						// noHitReact and disableSpecials stay set until after it.
						owner.commandPending = false;
						yield return new WaitForSeconds(0.34f);
						owner.noHitReact = false;
						owner.returnToNormal();
						owner.motherBrain.disableSpecials = false;
					}
					else if (owner.abilities[whichSpecial] == 3)
					{
						owner.mySounds[8].Play();
						owner.motherBrain.disableSpecials = true;
						owner.noHitReact = true;
						owner.myAnimation.Play("intimidate");
						owner.myEffects[10].activate(owner.myTransform.position, null);
						// cameraShaker is shared through motherBrain; elsewhere Stop comes before
						// Play so that a shake already running starts over.
						owner.motherBrain.cameraShaker.Play("shake");
						owner.activateColors();
						owner.myRenderer.material.color = new Color(1f, 1f, 1f);
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							// Uses the same strict 1.5 by 1 box as the sweeps, and also skips
							// enemies whose likeABoss is set.
							if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myTransform.position.x) >= 1.5f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myTransform.position.z) >= 1f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(owner.motherBrain.enemyScripts[i].health <= 0) && !owner.motherBrain.enemyScripts[i].likeABoss && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								// Each enemy in range gets debuffs[5] with its full duration and a
								// random fearLocation kept inside the arena: x within edge minus
								// 0.7 on either side, z between floor plus 0.9 and cieling minus
								// 0.8. Example: an edge of 5 gives x between -4.3 and 4.3.
								// fearTimer is a random value from 0.6 to 1.
								owner.motherBrain.enemyScripts[i].debuffs[5] = owner.motherBrain.debuffDurations[5];
								owner.motherBrain.enemyScripts[i].debuffColor = new Color(0.34f, 0.16f, 0.57f);
								owner.motherBrain.enemyScripts[i].mostRecentDebuff = 5;
								owner.motherBrain.enemyScripts[i].fearLocation = new Vector3(UnityEngine.Random.Range(-owner.motherBrain.edge + 0.7f, owner.motherBrain.edge - 0.7f), 0f, UnityEngine.Random.Range(owner.motherBrain.floor + 0.9f, owner.motherBrain.cieling - 0.8f));
								owner.motherBrain.enemyScripts[i].fearTimer = UnityEngine.Random.Range(0.6f, 1f);
							}
						}
						// After 0.12 s the shake is stopped and started again so that a second
						// shake plays from its start together with effect 11, before the remaining
						// 0.58 s.
						yield return new WaitForSeconds(0.12f);
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.myEffects[11].activate(owner.myTransform.position, null);
						yield return new WaitForSeconds(0.58f);
						owner.noHitReact = false;
						owner.motherBrain.disableSpecials = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 4)
					{
						owner.mySounds[8].Play();
						owner.motherBrain.disableSpecials = true;
						owner.noHitReact = true;
						owner.myAnimation.Play("intimidate");
						owner.myEffects[2].activate(owner.myTransform.position, null);
						owner.motherBrain.cameraShaker.Play("shake");
						owner.activateColors();
						owner.myRenderer.material.color = new Color(1f, 1f, 1f);
						// With passives[2] non-zero, the owner's first two cooldown slots are
						// reset to 0.
						if (owner.passives[2] != 0)
						{
							owner.remainingCooldowns[0] = 0;
							owner.remainingCooldowns[1] = 0;
						}
						// Unlike the box-based loops, this one does not stop at an empty slot; it
						// checks every entry and skips empty ones, dead ones and those already
						// targeting the owner.
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							// A melee enemy is pulled only while owner.attackers is below 4,
							// tested afresh for each enemy. It gives up its slot on its old target
							// if it has one, takes the slot returned by owner.requestPosition(0,
							// enemy), and switches to the owner. Ranged enemies are switched with
							// no limit. Melee enemies found once the limit is reached are left
							// alone.
							if (owner.motherBrain.enemyScripts[i] && !(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myTarget != owner.myTransform)
							{
								if (owner.motherBrain.enemyScripts[i].isMelee && owner.attackers < 4)
								{
									if (owner.motherBrain.enemyScripts[i].myTargetScript)
									{
										owner.motherBrain.enemyScripts[i].myTargetScript.purgePosition(owner.motherBrain.enemyScripts[i].meleeSlot);
									}
									owner.motherBrain.enemyScripts[i].meleeSlot = owner.requestPosition(0, owner.motherBrain.enemyScripts[i]);
									owner.motherBrain.enemyScripts[i].myTarget = owner.myTransform;
									owner.motherBrain.enemyScripts[i].myTargetScript = owner;
									// Each pulled enemy is reset to idle and given a red tint at
									// colorSpeed 0.8.
									owner.motherBrain.enemyScripts[i].myAnimation.Play("idle");
									owner.motherBrain.enemyScripts[i].activateColors();
									owner.motherBrain.enemyScripts[i].myRenderer.material.color = new Color(0.7f, 0.25f, 0.25f);
									owner.motherBrain.enemyScripts[i].colorSpeed = 0.8f;
								}
								else if (!owner.motherBrain.enemyScripts[i].isMelee)
								{
									owner.motherBrain.enemyScripts[i].myTarget = owner.myTransform;
									owner.motherBrain.enemyScripts[i].myTargetScript = owner;
									owner.motherBrain.enemyScripts[i].myAnimation.Play("idle");
									owner.motherBrain.enemyScripts[i].activateColors();
									owner.motherBrain.enemyScripts[i].myRenderer.material.color = new Color(0.7f, 0.25f, 0.25f);
									owner.motherBrain.enemyScripts[i].colorSpeed = 0.8f;
								}
							}
						}
						yield return new WaitForSeconds(0.12f);
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						owner.myEffects[3].activate(owner.myTransform.position, null);
						yield return new WaitForSeconds(0.58f);
						owner.noHitReact = false;
						owner.motherBrain.disableSpecials = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 5)
					{
						// No pause: the buff, returnToNormal and the internalTimeCounter value all
						// apply on the first MoveNext, and the iterator then ends.
						owner.buffs[11] = owner.motherBrain.buffDurations[11];
						owner.returnToNormal();
						owner.internalTimeCounter = 1f;
					}
				}
				else if (owner.characterClass == CharClass.ROGUE)
				{
					// This and the next branch are self-buffs with no pause; each finishes on the
					// first step.
					if (owner.abilities[whichSpecial] == 1)
					{
						owner.buffs[1] = owner.motherBrain.buffDurations[1];
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 2)
					{
						owner.buffs[8] = owner.motherBrain.buffDurations[8];
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 3)
					{
						// With a target, specialAwaitingTarget is set to -1 and effect slot 2 is
						// sent toward myTarget. Without one, 1 is stored in specialAwaitingTarget
						// and the branch ends with no effect and no pause.
						if ((bool)owner.myTarget)
						{
							owner.specialAwaitingTarget = -1;
							owner.mySounds[7].Play();
							owner.myAnimation.Play("throw");
							// The launch point sits 0.35 from the owner on the side given by the
							// sign of localScale.x. Example: a localScale.x of -1 puts it 0.35 to
							// the left.
							owner.myEffects[2].activate(owner.myTransform.position + new Vector3(owner.myTransform.localScale.x * 0.35f, 0f, 0f), owner.myTarget);
							yield return new WaitForSeconds(0.5f);
							owner.returnToNormal();
						}
						else
						{
							owner.specialAwaitingTarget = 1;
							owner.returnToNormal();
						}
					}
					else if (owner.abilities[whichSpecial] == 4)
					{
						// Same as the previous branch but with effect slot 5; without a target the
						// value stored is 2 instead of 1.
						if ((bool)owner.myTarget)
						{
							owner.specialAwaitingTarget = -1;
							owner.mySounds[7].Play();
							owner.myAnimation.Play("throw");
							owner.myEffects[5].activate(owner.myTransform.position + new Vector3(owner.myTransform.localScale.x * 0.35f, 0f, 0f), owner.myTarget);
							yield return new WaitForSeconds(0.5f);
							owner.returnToNormal();
						}
						else
						{
							owner.specialAwaitingTarget = 2;
							owner.returnToNormal();
						}
					}
					else if (owner.abilities[whichSpecial] == 5)
					{
						if ((bool)owner.myTarget)
						{
							owner.commandPending = true;
							owner.specialAwaitingTarget = -1;
							owner.mySounds[9].Play();
							owner.buffs[9] = owner.motherBrain.buffDurations[9];
							owner.myEffects[7].activate(owner.myTransform.position, null);
							owner.myEffects[8].activate(owner.myTransform.position, null);
							owner.myAnimation.Play("hide");
							// invincible covers only the 0.5 s pause and is cleared before the
							// target is checked again.
							owner.invincible = true;
							yield return new WaitForSeconds(0.5f);
							owner.invincible = false;
							// The target is checked again after the pause because it can die or
							// vanish during it; if so, the owner only goes idle with the black
							// tint before returnToNormal.
							if (owner.myTargetEnemyScript && owner.myTarget && !(owner.myTargetEnemyScript.health <= 0))
							{
								// The owner moves past the enemy only when that enemy is targeting
								// the owner: coming from the left it lands 1 beyond the target's
								// x, coming from the right 1 short of it. Example: an owner at x 0
								// and a target at x 2 puts the owner at x 3.
								if (owner.myTargetEnemyScript.myTarget == owner.myTransform && !(owner.myTransform.position.x >= owner.myTarget.position.x))
								{
									var behindPosition = owner.myTransform.position;
									behindPosition.x = owner.myTarget.position.x + 1;
									owner.myTransform.position = behindPosition;
								}
								else if (owner.myTargetEnemyScript.myTarget == owner.myTransform && !(owner.myTransform.position.x < owner.myTarget.position.x))
								{
									var behindPosition = owner.myTransform.position;
									behindPosition.x = owner.myTarget.position.x - 1;
									owner.myTransform.position = behindPosition;
								}
								// The owner gives up its current slot on the target, asks for a
								// new one using preferBack, and is then placed straight onto the
								// movementTarget that findMovementTarget computes. The x shift
								// above only lasts insofar as findMovementTarget uses it.
								owner.myTargetEnemyScript.purgePosition(owner.meleeSlot);
								owner.meleeSlot = owner.myTargetEnemyScript.requestPosition(owner.preferBack, owner);
								owner.findMovementTarget();
								owner.myTransform.position = owner.movementTarget;
								// Faces the target: -1 when the target is to the left, 1 when it
								// is to the right, no change when x is equal. updateHealthBar(1)
								// runs only when the facing actually changes.
								if (!(owner.myTarget.position.x >= owner.myTransform.position.x) && owner.myTransform.localScale.x != -1)
								{
									var localScale = owner.myTransform.localScale;
									localScale.x = -1f;
									owner.myTransform.localScale = localScale;
									owner.updateHealthBar(1);
								}
								else if (!(owner.myTarget.position.x <= owner.myTransform.position.x) && owner.myTransform.localScale.x != 1)
								{
									var localScale = owner.myTransform.localScale;
									localScale.x = 1f;
									owner.myTransform.localScale = localScale;
									owner.updateHealthBar(1);
								}
								owner.activateColors();
								owner.myRenderer.material.color = new Color(0f, 0f, 0f);
								owner.colorSpeed = 1.3f;
								// actionTimer is set to 100 only on this path, where the target
								// was still valid after the pause.
								owner.actionTimer = 100;
							}
							else
							{
								owner.myAnimation.Play("idle");
								owner.activateColors();
								owner.myRenderer.material.color = new Color(0f, 0f, 0f);
								owner.colorSpeed = 1.3f;
							}
							owner.returnToNormal();
						}
						else
						{
							owner.specialAwaitingTarget = 2;
							owner.returnToNormal();
						}
					}
				}
				else if (owner.characterClass == CharClass.MAGE)
				{
					if (owner.abilities[whichSpecial] == 1)
					{
						if ((bool)owner.myTarget)
						{
							// impactPosition is copied before any pause, so the effect lands where
							// the target stood when the cast began, even if the target moves
							// during the 0.35 s wind-up.
							var impactPosition = owner.myTarget.position;
							owner.motherBrain.disableSpecials = true;
							owner.motherBrain.dimBackground = true;
							owner.specialAwaitingTarget = -1;
							owner.noHitReact = true;
							owner.myAnimation.Play("specialCast");
							owner.myWeaponAnimation.Stop();
							owner.myWeaponAnimation.Play("cast");
							owner.mySounds[4].Play();
							yield return new WaitForSeconds(0.35f);
							owner.myEffects[2].activate(impactPosition, null);
							yield return new WaitForSeconds(0.27f);
							owner.motherBrain.cameraShaker.Stop();
							owner.motherBrain.cameraShaker.Play("shake");
							owner.myEffects[3].activate(owner.myEffects[2].myTransform.position, null);
							owner.myEffects[4].activate(owner.myEffects[2].myTransform.position, null);
							// Hits are measured from myEffects[2]'s transform, not from the owner,
							// using the strict 1.5 by 1 box widened by aoeRadiusBonus. Damage is
							// twice power times crit, with double knockback.
							for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
							{
								if (!owner.motherBrain.enemyScripts[i])
								{
									break;
								}
								if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myEffects[2].myTransform.position.x) >= 1.5f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myEffects[2].myTransform.position.z) >= 1f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
								{
									var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myEffects[2].myTransform.position).normalized;
									owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * 2 * owner.calculateCrit()), hitDirection * owner.impactForce * 2f, owner);
									// passives[3] selects an extra. With -1, debuffs[3] is raised
									// to at least 3 and never shortened (an existing 4 stays 4, 1
									// becomes 3). With 1, debuffs[8] gets its full duration and
									// meteorDotMagnitude is debuffMagnitudes[8] times power times
									// 2 times calculateDamageMultiplier for that enemy. Any other
									// value adds nothing.
									if (owner.passives[3] == -1)
									{
										if (!(owner.motherBrain.enemyScripts[i].debuffs[3] > 3f))
										{
											owner.motherBrain.enemyScripts[i].debuffs[3] = 3f;
										}
									}
									else if (owner.passives[3] == 1)
									{
										owner.motherBrain.enemyScripts[i].debuffs[8] = owner.motherBrain.debuffDurations[8];
										owner.motherBrain.enemyScripts[i].meteorDotMagnitude = owner.motherBrain.debuffMagnitudes[8] * owner.power * 2 * owner.calculateDamageMultiplier(owner.motherBrain.enemyScripts[i]);
										owner.motherBrain.enemyScripts[i].debuffColor = new Color(0.6f, 0.22f, 0.22f);
										owner.motherBrain.enemyScripts[i].mostRecentDebuff = 8;
									}
								}
							}
							// disableSpecials is released inside the slow-motion window, before
							// the time scale is put back.
							yield return new WaitForSeconds(0.14f);
							// Time.timeScale is global, so the slowdown affects the whole game
							// until the line that sets it back to 1; if the coroutine is not
							// advanced past that point, time stays slow.
							Time.timeScale = 0.1f;
							owner.motherBrain.disableSpecials = false;
							yield return new WaitForSeconds(0.06f);
							Time.timeScale = 1f;
							yield return new WaitForSeconds(0.1f);
							owner.motherBrain.dimBackground = false;
							yield return new WaitForSeconds(0.4f);
							owner.noHitReact = false;
							owner.returnToNormal();
						}
						else
						{
							// No target: stores 0 in specialAwaitingTarget and ends without
							// acting.
							owner.specialAwaitingTarget = 0;
							owner.returnToNormal();
						}
					}
					else if (owner.abilities[whichSpecial] == 2)
					{
						owner.noHitReact = true;
						owner.mySounds[5].Play();
						owner.myAnimation.Play("specialCast");
						owner.myWeaponAnimation.Stop();
						owner.myWeaponAnimation.Play("cast");
						yield return new WaitForSeconds(0.2f);
						// Both effects are placed at fixed world positions, not near the owner or
						// a target.
						owner.myEffects[10].activate(new Vector3(0f, 4.2f, -7f), null);
						owner.myEffects[11].activate(new Vector3(0f, 4f, -6f), null);
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							// Every living enemy with its renderer on and x below 10 is hit,
							// whatever its distance from the owner, and pushed along +x by
							// impactForce. Damage is power times crit, and debuff slot 10 gets its
							// full duration.
							if (!(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled && !(owner.motherBrain.enemyScripts[i].myTransform.position.x >= 10))
							{
								owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * owner.calculateCrit()), new Vector3(1f, 0f, 0f) * owner.impactForce, owner);
								owner.motherBrain.enemyScripts[i].debuffs[10] = owner.motherBrain.debuffDurations[10];
								owner.motherBrain.enemyScripts[i].debuffColor = new Color(0.2f, 0.2f, 0.8f);
								owner.motherBrain.enemyScripts[i].mostRecentDebuff = 10;
							}
						}
						yield return new WaitForSeconds(0.6f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 3)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("specialCast");
						owner.myWeaponAnimation.Stop();
						owner.myWeaponAnimation.Play("cast");
						yield return new WaitForSeconds(0.2f);
						owner.mySounds[7].Play();
						owner.myEffects[10].activate(new Vector3(0f, 4.2f, -7f), null);
						owner.myEffects[12].activate(new Vector3(0f, 4.4f, -6f), null);
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled && !(owner.motherBrain.enemyScripts[i].myTransform.position.x >= 10))
							{
								// Reaches the same enemies as the previous branch but only sets
								// debuff slot 11, with no damage, no tint and no mostRecentDebuff
								// change.
								owner.motherBrain.enemyScripts[i].debuffs[11] = owner.motherBrain.debuffDurations[11];
							}
						}
						yield return new WaitForSeconds(0.6f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 4)
					{
						if ((bool)owner.myTarget)
						{
							owner.motherBrain.disableSpecials = true;
							owner.specialAwaitingTarget = -1;
							owner.motherBrain.dimBackground = true;
							owner.noHitReact = true;
							owner.myAnimation.Play("specialCast");
							owner.myWeaponAnimation.Stop();
							owner.myWeaponAnimation.Play("cast");
							yield return new WaitForSeconds(0.2f);
							// The target is checked again after the 0.2 s wind-up; if it is gone,
							// the branch still runs its pauses and releases every flag but deals
							// no damage.
							if (owner.myTarget && owner.myTargetEnemyScript)
							{
								owner.mySounds[6].Play();
								owner.myEffects[8].activate(owner.myTarget.position, null);
								owner.myEffects[9].activate(owner.myTarget.position, null);
								owner.motherBrain.cameraShaker.Stop();
								owner.motherBrain.cameraShaker.Play("shake");
								owner.myEffects[7].activate(owner.myTarget.position, owner.myTarget);
								var hitDirection = (owner.myTarget.position - owner.myTransform.position).normalized;
								owner.myTargetEnemyScript.takeDamage((int)(owner.power * owner.calculateCrit()), hitDirection * owner.impactForce, owner);
								// Debuff slots 5 and 9 both get the slot-9 duration from
								// debuffDurations, and mostRecentDebuff is set to 5.
								// conflagDotMagnitude is power times debuffMagnitudes[9] times the
								// damage multiplier for this target.
								owner.myTargetEnemyScript.debuffs[5] = owner.motherBrain.debuffDurations[9];
								owner.myTargetEnemyScript.debuffs[9] = owner.motherBrain.debuffDurations[9];
								owner.myTargetEnemyScript.debuffColor = new Color(0.6f, 0.15f, 0.15f);
								owner.myTargetEnemyScript.conflagDotMagnitude = owner.power * owner.motherBrain.debuffMagnitudes[9] * owner.calculateDamageMultiplier(owner.myTargetEnemyScript);
								owner.myTargetEnemyScript.mostRecentDebuff = 5;
							}
							yield return new WaitForSeconds(0.09f);
							// At a time scale of 0.2, the 0.06 s pause lasts 0.3 s of real time.
							Time.timeScale = 0.2f;
							yield return new WaitForSeconds(0.06f);
							Time.timeScale = 1f;
							owner.motherBrain.disableSpecials = false;
							yield return new WaitForSeconds(0.3f);
							owner.motherBrain.dimBackground = false;
							yield return new WaitForSeconds(0.2f);
							owner.noHitReact = false;
							owner.returnToNormal();
						}
						else
						{
							owner.specialAwaitingTarget = 2;
							owner.returnToNormal();
						}
					}
					else if (owner.abilities[whichSpecial] == 5)
					{
						owner.noHitReact = true;
						owner.motherBrain.disableSpecials = true;
						owner.motherBrain.dimBackground = true;
						owner.myAnimation.Play("specialCast");
						owner.myWeaponAnimation.Stop();
						owner.myWeaponAnimation.Play("cast");
						yield return new WaitForSeconds(0.12f);
						owner.activateColors();
						owner.myRenderer.material.color = new Color(0f, 0f, 0f);
						// colorSpeed stays 0 through the 0.26 s charge and is set to 2 when the
						// blast fires.
						owner.colorSpeed = 0;
						owner.mySounds[3].Play();
						owner.myEffects[16].activate(owner.myTransform.position, null);
						yield return new WaitForSeconds(0.26f);
						owner.colorSpeed = 2f;
						owner.motherBrain.cameraShaker.Stop();
						owner.motherBrain.cameraShaker.Play("shake");
						owner.myEffects[17].activate(owner.myTransform.position, null);
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							// A wider box than the other blasts, 2 in x and 1.5 in z plus
							// aoeRadiusBonus, centred on the owner. Damage is three times power
							// times crit, with double knockback.
							if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myTransform.position.x) >= 2f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myTransform.position.z) >= 1.5f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myTransform.position).normalized;
								owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * 3 * owner.calculateCrit()), hitDirection * owner.impactForce * 2f, owner);
								// debuffs[3] is raised to at least 1.7. debuffs[4] is set to 0.2
								// only when that raise happens, so an enemy already above 1.7
								// keeps its own debuffs[4].
								if (!(owner.motherBrain.enemyScripts[i].debuffs[3] > 1.7f))
								{
									owner.motherBrain.enemyScripts[i].debuffs[3] = 1.7f;
									owner.motherBrain.enemyScripts[i].debuffs[4] = 0.2f;
								}
							}
						}
						yield return new WaitForSeconds(0.15f);
						// At a time scale of 0.1, the 0.02 s pause lasts 0.2 s of real time.
						Time.timeScale = 0.1f;
						yield return new WaitForSeconds(0.02f);
						Time.timeScale = 1f;
						owner.motherBrain.disableSpecials = false;
						yield return new WaitForSeconds(0.3f);
						owner.motherBrain.dimBackground = false;
						yield return new WaitForSeconds(0.2f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
				}
				else if (owner.characterClass == CharClass.RATMAN)
				{
					if (owner.abilities[whichSpecial] == 1)
					{
						// Needs both myTarget and its enemy script; if either is missing, 0 is
						// stored in specialAwaitingTarget and the branch ends.
						if (!owner.myTarget || !owner.myTargetEnemyScript)
						{
							owner.specialAwaitingTarget = 0;
							owner.returnToNormal();
						}
						else
						{
							owner.specialAwaitingTarget = -1;
							owner.noHitReact = true;
							owner.myAnimation.Play("specialCast");
							owner.myWeaponAnimation.Stop();
							owner.myWeaponAnimation.Play("cast");
							yield return new WaitForSeconds(0.2f);
							owner.mySounds[4].Play();
							// The target is checked after the wind-up and again after the 0.6 s
							// travel pause. If it is gone at either point there is no damage and
							// no heal, but noHitReact is still lowered and returnToNormal still
							// runs.
							if (owner.myTarget && owner.myTargetEnemyScript)
							{
								owner.myEffects[4].activate(owner.myTarget.position, owner.myTarget);
								yield return new WaitForSeconds(0.6f);
								if (owner.myTarget && owner.myTargetEnemyScript)
								{
									var damageMultiplier = 1f;
									float hypotheticalHeal = 0;
									// damageMultiplier becomes 1.4 when passives[2] is non-zero
									// and the target has a positive debuffs[1], debuffs[5] or
									// debuffs[13].
									if (owner.passives[2] != 0 && (owner.myTargetEnemyScript.debuffs[1] > 0 || owner.myTargetEnemyScript.debuffs[5] > 0 || !(owner.myTargetEnemyScript.debuffs[13] <= 0)))
									{
										damageMultiplier = 1.4f;
									}
									var hitDirection = (owner.myTarget.position - owner.myTransform.position).normalized;
									// With passives[3] at 1, the hit is raised by a further 1.4,
									// and hypotheticalHeal comes from hypotheticalDamage of the
									// unraised amount. Example: power 100 with a multiplier of 1.4
									// deals (int)(1.4 * 100 * 1.4 * 2) = 392, and
									// hypotheticalDamage is asked about 280.
									if (owner.passives[3] == 1)
									{
										owner.myTargetEnemyScript.takeDamage((int)(damageMultiplier * owner.power * 1.4f * 2), hitDirection * owner.impactForce, owner);
										hypotheticalHeal = owner.myTargetEnemyScript.hypotheticalDamage((int)(damageMultiplier * owner.power * 2), owner);
									}
									else
									{
										owner.myTargetEnemyScript.takeDamage((int)(damageMultiplier * owner.power * 2), hitDirection * owner.impactForce, owner);
									}
									owner.motherBrain.dimBackground = false;
									owner.motherBrain.cameraShaker.Stop();
									owner.motherBrain.cameraShaker.Play("shake");
									// Keeps debuffs[1] at no less than 0.9 without shortening a
									// longer one.
									if (!(owner.myTargetEnemyScript.debuffs[1] > 0.9f))
									{
										owner.myTargetEnemyScript.debuffs[1] = 0.9f;
									}
									// Picks the living party member with the lowest health
									// fraction, starting from the owner. A member replaces the
									// current pick only when its fraction is strictly lower, so a
									// tie keeps the earlier pick. Example: owner 0.8, ally A 0.5
									// and ally B 0.6 end on A.
									owner.tempAllyScript = owner;
									for (int i = 0; i < owner.motherBrain.playerScripts.Length; i++)
									{
										if (owner.motherBrain.playerScripts[i] && !(owner.tempAllyScript.health / owner.tempAllyScript.maxHealth <= owner.motherBrain.playerScripts[i].health / owner.motherBrain.playerScripts[i].maxHealth) && !(owner.motherBrain.playerScripts[i].health <= 0))
										{
											owner.tempAllyScript = owner.motherBrain.playerScripts[i];
										}
									}
									// The heal effect starts just in front of the target and is
									// given the chosen ally's transform.
									owner.myEffects[5].activate(owner.myTarget.position + new Vector3(0f, 0.05f, -0.1f), owner.tempAllyScript.myTransform);
									// healAmount is written after activate has been called: 1.4
									// times owner.returnedDamage when passives[3] is -1,
									// hypotheticalHeal when it is 1, and returnedDamage otherwise.
									// returnedDamage is read as it stands after the takeDamage
									// call above.
									if (owner.passives[3] == -1)
									{
										owner.myEffects[5].healAmount = owner.returnedDamage * 1.4f;
									}
									else if (owner.passives[3] == 1)
									{
										owner.myEffects[5].healAmount = hypotheticalHeal;
									}
									else
									{
										owner.myEffects[5].healAmount = owner.returnedDamage;
									}
									yield return new WaitForSeconds(0.1f);
								}
							}
							owner.noHitReact = false;
							owner.returnToNormal();
						}
					}
					else if (owner.abilities[whichSpecial] == 2)
					{
						if ((bool)owner.myTarget)
						{
							// plaguePosition is copied before the wind-up, so the effects and the
							// hit box stay where the target stood when the cast began.
							var plaguePosition = owner.myTarget.position;
							owner.specialAwaitingTarget = -1;
							owner.motherBrain.disableSpecials = true;
							owner.motherBrain.dimBackground = true;
							owner.noHitReact = true;
							owner.myAnimation.Play("specialCast");
							owner.myWeaponAnimation.Stop();
							owner.myWeaponAnimation.Play("cast");
							yield return new WaitForSeconds(0.2f);
							owner.mySounds[6].Play();
							owner.myEffects[9].activate(plaguePosition, null);
							owner.myEffects[10].activate(plaguePosition, null);
							owner.motherBrain.cameraShaker.Play("shake");
							for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
							{
								if (!owner.motherBrain.enemyScripts[i])
								{
									break;
								}
								if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - plaguePosition.x) >= 1.5f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - plaguePosition.z) >= 1f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
								{
									// Each enemy in the box gets debuff slot 15, with
									// plagueDotMagnitude equal to power times
									// debuffMagnitudes[15]. It then takes a 1-point hit with no
									// push, after the debuff fields are set.
									owner.motherBrain.enemyScripts[i].debuffs[15] = owner.motherBrain.debuffDurations[15];
									owner.motherBrain.enemyScripts[i].debuffColor = new Color(0.25f, 0.55f, 0.3f);
									owner.motherBrain.enemyScripts[i].plagueDotMagnitude = owner.power * owner.motherBrain.debuffMagnitudes[15];
									owner.motherBrain.enemyScripts[i].mostRecentDebuff = 15;
									owner.motherBrain.enemyScripts[i].takeDamage(1, new Vector3(0f, 0f, 0f), owner);
								}
							}
							yield return new WaitForSeconds(0.3f);
							owner.motherBrain.dimBackground = false;
							owner.motherBrain.disableSpecials = false;
							yield return new WaitForSeconds(0.35f);
							owner.noHitReact = false;
							owner.returnToNormal();
						}
						else
						{
							owner.specialAwaitingTarget = 1;
							owner.returnToNormal();
						}
					}
					else if (owner.abilities[whichSpecial] == 3)
					{
						if ((bool)owner.myTarget)
						{
							owner.specialAwaitingTarget = -1;
							owner.noHitReact = true;
							owner.myAnimation.Play("specialCast");
							owner.myWeaponAnimation.Stop();
							owner.myWeaponAnimation.Play("cast");
							yield return new WaitForSeconds(0.2f);
							if (owner.myTarget && owner.myTargetEnemyScript)
							{
								owner.mySounds[7].Play();
								owner.myEffects[11].activate(owner.myTarget.position, owner.myTarget);
								// Debuff slot 14 with its full duration, then a 1-point hit with
								// no push.
								owner.myTargetEnemyScript.debuffs[14] = owner.motherBrain.debuffDurations[14];
								owner.myTargetEnemyScript.debuffColor = new Color(0.55f, 0.21f, 0.55f);
								owner.myTargetEnemyScript.mostRecentDebuff = 14;
								owner.myTargetEnemyScript.takeDamage(1, new Vector3(0f, 0f, 0f), owner);
								yield return new WaitForSeconds(0.7f);
							}
							owner.noHitReact = false;
							owner.returnToNormal();
						}
						else
						{
							owner.specialAwaitingTarget = 1;
							owner.returnToNormal();
						}
					}
					else if (owner.abilities[whichSpecial] == 4)
					{
						owner.motherBrain.disableSpecials = true;
						owner.motherBrain.dimBackground = true;
						owner.noHitReact = true;
						owner.myAnimation.Play("specialCast");
						owner.mySounds[5].Play();
						owner.motherBrain.cameraShaker.Play("shake");
						owner.activateColors();
						owner.colorSpeed = 0.8f;
						owner.myRenderer.material.color = new Color(0f, 0f, 0f);
						yield return new WaitForSeconds(0.25f);
						owner.myEffects[7].activate(owner.myTransform.position, null);
						owner.myEffects[8].activate(owner.myTransform.position, null);
						yield return new WaitForSeconds(0.17f);
						owner.motherBrain.cameraShaker.Stop("shake");
						owner.motherBrain.cameraShaker.Play("shake");
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							// Three rings, tested in order with else-if so each enemy gets at most
							// one outcome. Inside 1.4 by 1, with no aoeRadiusBonus: a chance of a
							// 10000000-point hit, otherwise debuffs[1] becomes 8. Inside 2.1 by
							// 1.6: debuffs[1] becomes 6. Any other living enemy without likeABoss,
							// even one whose renderer is off, gets debuffs[5] of 4 and a random
							// fearLocation.
							if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myTransform.position.x) >= 1.4f) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myTransform.position.z) >= 1f) && !(owner.motherBrain.enemyScripts[i].health <= 0) && !owner.motherBrain.enemyScripts[i].likeABoss && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								// Random.Range with int bounds leaves out the upper bound, so the
								// roll runs from 1 to 100 and 25 or less is a 25 % chance. An
								// enemy with immuneToDeath set gets the debuffs[1] outcome
								// whatever it rolls.
								if (UnityEngine.Random.Range(1, 101) <= 25 && !owner.motherBrain.enemyScripts[i].immuneToDeath)
								{
									owner.motherBrain.enemyScripts[i].takeDamage(10000000, new Vector3(0f, 0f, 0f), owner);
								}
								else
								{
									owner.motherBrain.enemyScripts[i].debuffs[1] = 8;
									owner.motherBrain.enemyScripts[i].debuffColor = new Color(0.34f, 0.16f, 0.57f);
									owner.motherBrain.enemyScripts[i].mostRecentDebuff = 1;
								}
							}
							else if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myTransform.position.x) >= 2.1f) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myTransform.position.z) >= 1.6f) && !(owner.motherBrain.enemyScripts[i].health <= 0) && !owner.motherBrain.enemyScripts[i].likeABoss && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								owner.motherBrain.enemyScripts[i].debuffs[1] = 6;
								owner.motherBrain.enemyScripts[i].debuffColor = new Color(0.34f, 0.16f, 0.57f);
								owner.motherBrain.enemyScripts[i].mostRecentDebuff = 1;
							}
							else if (!(owner.motherBrain.enemyScripts[i].health <= 0) && !owner.motherBrain.enemyScripts[i].likeABoss)
							{
								owner.motherBrain.enemyScripts[i].debuffs[5] = 4;
								owner.motherBrain.enemyScripts[i].debuffColor = new Color(0.34f, 0.16f, 0.57f);
								owner.motherBrain.enemyScripts[i].mostRecentDebuff = 5;
								owner.motherBrain.enemyScripts[i].fearLocation = new Vector3(UnityEngine.Random.Range(-owner.motherBrain.edge + 0.7f, owner.motherBrain.edge - 0.7f), 0f, UnityEngine.Random.Range(owner.motherBrain.floor + 0.9f, owner.motherBrain.cieling - 0.8f));
								owner.motherBrain.enemyScripts[i].fearTimer = UnityEngine.Random.Range(0.6f, 1f);
							}
						}
						yield return new WaitForSeconds(0.55f);
						owner.motherBrain.dimBackground = false;
						owner.motherBrain.disableSpecials = false;
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 5)
					{
						if ((bool)owner.myTarget)
						{
							owner.specialAwaitingTarget = -1;
							owner.noHitReact = true;
							owner.myAnimation.Play("specialCast");
							owner.myWeaponAnimation.Stop();
							owner.myWeaponAnimation.Play("cast");
							yield return new WaitForSeconds(0.2f);
							if (owner.myTarget && owner.myTargetEnemyScript)
							{
								owner.mySounds[2].Play();
								owner.myEffects[2].activate(owner.myTarget.position, null);
								// Against an enemy whose likeABoss is set, only the first effect
								// plays and no debuff is applied; the 0.6 s pause still runs.
								if (!owner.myTargetEnemyScript.likeABoss)
								{
									owner.myEffects[3].activate(owner.myTarget.position, owner.myTarget);
									owner.myTargetEnemyScript.debuffs[13] = owner.motherBrain.debuffDurations[13];
								}
								yield return new WaitForSeconds(0.6f);
							}
							owner.noHitReact = false;
							owner.returnToNormal();
						}
						else
						{
							owner.specialAwaitingTarget = 2;
							owner.returnToNormal();
						}
					}
				}
				else if (owner.characterClass == CharClass.BARD)
				{
					if (owner.abilities[whichSpecial] == 1)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("cast");
						owner.mySounds[5].Play();
						// passives[3] of -1 turns this into a heal for the whole party. Otherwise
						// it heals the PartyMember on myTarget, or the owner when there is no
						// target.
						if (owner.passives[3] == -1)
						{
							for (int i = 0; i < owner.motherBrain.playerScripts.Length; i++)
							{
								if (owner.motherBrain.playerScripts[i] && !(owner.motherBrain.playerScripts[i].health <= 0))
								{
									if (owner.passives[1] == 1)
									{
										// The heal is 300 plus twice power, a quarter more when
										// passives[1] is 1. Example: power 50 heals 400, or 500
										// with the bonus.
										owner.motherBrain.playerScripts[i].heal((int)((300f + owner.power * 2f) * 1.25f), owner);
									}
									else
									{
										owner.motherBrain.playerScripts[i].heal((int)(300f + owner.power * 2f), owner);
									}
									// Effect slot i + 1 serves member i, so myEffects must reach
									// one past the last party slot.
									owner.myEffects[i + 1].activate(owner.motherBrain.playerScripts[i].myTransform.position, owner.motherBrain.playerScripts[i].myTransform);
								}
							}
						}
						else if ((bool)owner.myTarget)
						{
							// If myTarget has no PartyMember component, or that member is dead,
							// nothing is healed, but effect slot 1 still plays on the target.
							owner.tempAllyScript = (PartyMember)owner.myTarget.GetComponent(typeof(PartyMember));
							if ((bool)owner.tempAllyScript && !(owner.tempAllyScript.health <= 0))
							{
								if (owner.passives[1] == 1)
								{
									owner.tempAllyScript.heal((int)((300f + owner.power * 2f) * 1.25f), owner);
								}
								else
								{
									owner.tempAllyScript.heal((int)(300f + owner.power * 2f), owner);
								}
							}
							owner.myEffects[1].activate(owner.myTarget.position, owner.myTarget);
						}
						else if (!(owner.health <= 0))
						{
							// The self-heal path uses the base amount only, without the
							// passives[1] bonus.
							owner.heal((int)(300f + owner.power * 2f), owner);
							owner.myEffects[1].activate(owner.myTransform.position, owner.myTransform);
						}
						owner.colorSpeed = 1.1f;
						owner.activateColors();
						owner.myRenderer.material.color = new Color(1f, 1f, 1f);
						yield return new WaitForSeconds(0.7f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 2)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("cast");
						owner.mySounds[1].Play();
						owner.myEffects[8].activate(owner.myTransform.position, null);
						for (int i = 0; i < owner.motherBrain.playerScripts.Length; i++)
						{
							if (owner.motherBrain.playerScripts[i] && !(owner.motherBrain.playerScripts[i].health <= 0))
							{
								// Every living member, owner included, gets buff slot 19 and a
								// bardHotMagnitude of 0.8 times power, a quarter more when
								// passives[1] is 1. Example: power 100 gives 80, or 100 with the
								// bonus. colorPulseTimer starts at 0.5 here, not 0 as in the
								// self-buffs.
								owner.motherBrain.playerScripts[i].buffs[19] = owner.motherBrain.buffDurations[19];
								owner.motherBrain.playerScripts[i].colorPulseTimer = 0.5f;
								owner.motherBrain.playerScripts[i].buffColor = new Color(0.25f, 0.45f, 0.25f);
								owner.motherBrain.playerScripts[i].mostRecentBuff = 19;
								owner.motherBrain.playerScripts[i].colorSpeed = 2f;
								owner.motherBrain.playerScripts[i].myRenderer.material.color = new Color(1f, 1f, 1f);
								owner.motherBrain.playerScripts[i].activateColors();
								if (owner.passives[1] == 1)
								{
									owner.motherBrain.playerScripts[i].bardHotMagnitude = owner.power * 0.8f * 1.25f;
								}
								else
								{
									owner.motherBrain.playerScripts[i].bardHotMagnitude = owner.power * 0.8f;
								}
							}
						}
						yield return new WaitForSeconds(0.7f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 3)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("cast");
						owner.mySounds[2].Play();
						owner.myEffects[5].activate(owner.myTransform.position, null);
						for (int i = 0; i < owner.motherBrain.playerScripts.Length; i++)
						{
							if (owner.motherBrain.playerScripts[i] && !(owner.motherBrain.playerScripts[i].health <= 0))
							{
								// The duration is written first and then extended by 5 when
								// passives[1] is -1, so the extension counts from a fresh full
								// duration, not from what was left.
								owner.motherBrain.playerScripts[i].buffs[20] = owner.motherBrain.buffDurations[20];
								if (owner.passives[1] == -1)
								{
									owner.motherBrain.playerScripts[i].buffs[20] = owner.motherBrain.playerScripts[i].buffs[20] + 5;
								}
								owner.motherBrain.playerScripts[i].colorPulseTimer = 0.5f;
								owner.motherBrain.playerScripts[i].buffColor = new Color(0.3f, 0.3f, 0.45f);
								owner.motherBrain.playerScripts[i].mostRecentBuff = 20;
								owner.motherBrain.playerScripts[i].colorSpeed = 2f;
								owner.motherBrain.playerScripts[i].myRenderer.material.color = new Color(1f, 1f, 1f);
								owner.motherBrain.playerScripts[i].activateColors();
							}
						}
						yield return new WaitForSeconds(0.7f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 4)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("cast");
						owner.mySounds[3].Play();
						owner.myEffects[6].activate(owner.myTransform.position, null);
						for (int i = 0; i < owner.motherBrain.playerScripts.Length; i++)
						{
							if (owner.motherBrain.playerScripts[i] && !(owner.motherBrain.playerScripts[i].health <= 0))
							{
								// Same as the previous branch, with buff slot 21 and a red tint.
								owner.motherBrain.playerScripts[i].buffs[21] = owner.motherBrain.buffDurations[21];
								if (owner.passives[1] == -1)
								{
									owner.motherBrain.playerScripts[i].buffs[21] = owner.motherBrain.playerScripts[i].buffs[21] + 5;
								}
								owner.motherBrain.playerScripts[i].colorPulseTimer = 0.5f;
								owner.motherBrain.playerScripts[i].buffColor = new Color(0.45f, 0.3f, 0.3f);
								owner.motherBrain.playerScripts[i].mostRecentBuff = 21;
								owner.motherBrain.playerScripts[i].colorSpeed = 2f;
								owner.motherBrain.playerScripts[i].myRenderer.material.color = new Color(1f, 1f, 1f);
								owner.motherBrain.playerScripts[i].activateColors();
							}
						}
						yield return new WaitForSeconds(0.7f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 5)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("cast");
						owner.mySounds[4].Play();
						owner.myEffects[7].activate(owner.myTransform.position, null);
						for (int i = 0; i < owner.motherBrain.playerScripts.Length; i++)
						{
							// Every living member except the owner has its first three cooldown
							// slots reset to 0; the owner's own cooldowns are untouched.
							if (owner.motherBrain.playerScripts[i] && !(owner.motherBrain.playerScripts[i].health <= 0) && owner.motherBrain.playerScripts[i] != owner)
							{
								owner.motherBrain.playerScripts[i].remainingCooldowns[0] = 0;
								owner.motherBrain.playerScripts[i].remainingCooldowns[1] = 0;
								owner.motherBrain.playerScripts[i].remainingCooldowns[2] = 0;
								owner.motherBrain.playerScripts[i].myRenderer.material.color = new Color(1f, 1f, 1f);
								owner.motherBrain.playerScripts[i].activateColors();
								owner.motherBrain.playerScripts[i].colorSpeed = 1.5f;
							}
						}
						yield return new WaitForSeconds(0.7f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
				}
				else if (owner.characterClass == CharClass.RANGER)
				{
					if (owner.abilities[whichSpecial] == 1)
					{
						owner.noHitReact = true;
						owner.mySounds[5].Play();
						owner.myAnimation.Play("enrage");
						owner.myEffects[2].activate(owner.myTransform.position + new Vector3(0f, 0.15f, -0.3f), null);
						// Self-buff in slot 15 with a 0.83 s pause; the next branch differs only
						// in using slot 17 and effect 4.
						owner.buffs[15] = owner.motherBrain.buffDurations[15];
						owner.colorPulseTimer = 0;
						owner.buffColor = new Color(0.76f, 0.34f, 0.34f);
						owner.mostRecentBuff = 15;
						yield return new WaitForSeconds(0.83f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 2)
					{
						owner.noHitReact = true;
						owner.mySounds[5].Play();
						owner.myAnimation.Play("enrage");
						owner.myEffects[4].activate(owner.myTransform.position + new Vector3(0f, 0.15f, -0.3f), null);
						owner.buffs[17] = owner.motherBrain.buffDurations[17];
						owner.colorPulseTimer = 0;
						owner.buffColor = new Color(0.76f, 0.34f, 0.34f);
						owner.mostRecentBuff = 17;
						yield return new WaitForSeconds(0.83f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 3)
					{
						// Four sweeps 0.15 s apart over the strict 1.5 by 1 box. Each deals 0.75
						// times power times crit, with bardCoefficient held at 0.75 during the
						// call. basicAction.speed stays 1.8 for the whole sequence and goes back
						// to 1 at the end.
						owner.commandPending = true;
						owner.motherBrain.disableSpecials = true;
						owner.noHitReact = true;
						owner.basicAction.speed = 1.8f;
						owner.myAnimation.Play("attack");
						owner.mySounds[8].Play();
						owner.motherBrain.cameraShaker.Stop();
						owner.motherBrain.cameraShaker.Play("shake");
						owner.myEffects[7].activate(owner.myTransform.position, null);
						yield return new WaitForSeconds(0.04f);
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myTransform.position.x) >= 1.5f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myTransform.position.z) >= 1f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myTransform.position).normalized;
								owner.bardCoefficient = 0.75f;
								owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * 0.75f * owner.calculateCrit()), hitDirection * owner.impactForce, owner);
								owner.bardCoefficient = 1f;
							}
						}
						yield return new WaitForSeconds(0.15f);
						// Mirrors the owner between the first and second sweeps; a second flip
						// before the fourth sweep restores the original facing.
						var flippedScale = owner.myTransform.localScale;
						flippedScale.x = -owner.myTransform.localScale.x;
						owner.myTransform.localScale = flippedScale;
						owner.updateHealthBar(1);
						owner.motherBrain.cameraShaker.Stop();
						owner.motherBrain.cameraShaker.Play("shake");
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myTransform.position.x) >= 1.5f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myTransform.position.z) >= 1f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myTransform.position).normalized;
								owner.bardCoefficient = 0.75f;
								owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * 0.75f * owner.calculateCrit()), hitDirection * owner.impactForce, owner);
								owner.bardCoefficient = 1f;
							}
						}
						yield return new WaitForSeconds(0.15f);
						// Stop then Play restarts the attack animation from the beginning for the
						// third sweep.
						owner.myAnimation.Stop("attack");
						owner.myAnimation.Play("attack");
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myTransform.position.x) >= 1.5f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myTransform.position.z) >= 1f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myTransform.position).normalized;
								owner.bardCoefficient = 0.75f;
								owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * 0.75f * owner.calculateCrit()), hitDirection * owner.impactForce, owner);
								owner.bardCoefficient = 1f;
							}
						}
						yield return new WaitForSeconds(0.15f);
						flippedScale = owner.myTransform.localScale;
						flippedScale.x = -owner.myTransform.localScale.x;
						owner.myTransform.localScale = flippedScale;
						owner.updateHealthBar(1);
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myTransform.position.x) >= 1.5f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myTransform.position.z) >= 1f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myTransform.position).normalized;
								owner.bardCoefficient = 0.75f;
								owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * 0.75f * owner.calculateCrit()), hitDirection * owner.impactForce, owner);
								owner.bardCoefficient = 1f;
								// Only the fourth sweep also raises debuffs[3] to at least 1.7,
								// and it sets debuffs[4] to 0.2 only when that raise happens.
								if (!(owner.motherBrain.enemyScripts[i].debuffs[3] > 1.7f))
								{
									owner.motherBrain.enemyScripts[i].debuffs[3] = 1.7f;
									owner.motherBrain.enemyScripts[i].debuffs[4] = 0.2f;
								}
							}
						}
						owner.commandPending = false;
						yield return new WaitForSeconds(0.34f);
						owner.basicAction.speed = 1f;
						owner.noHitReact = false;
						owner.returnToNormal();
						owner.motherBrain.disableSpecials = false;
					}
					else if (owner.abilities[whichSpecial] == 4)
					{
						// buffs[1] gets a fixed 500 instead of a value from buffDurations.
						owner.buffs[1] = 500;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 5)
					{
						// No pause: the leap is handed to the owner's own state by setting AIState
						// to 3, pounceDestination, pounceSpeed and a pounceTimer of 0.5, and the
						// iterator then ends. invincible, commandPending, noHitReact,
						// disableSpecials and dimBackground stay set on this path, and
						// returnToNormal is not called.
						if ((bool)owner.myTarget)
						{
							owner.motherBrain.disableSpecials = true;
							owner.motherBrain.dimBackground = true;
							owner.noHitReact = true;
							owner.specialAwaitingTarget = -1;
							owner.AIState = 3;
							owner.myAnimation.Play("leap");
							owner.pounceDestination = owner.myTarget.position;
							// Speed is the distance divided by 0.46666, so the leap covers the gap
							// in about that many seconds. Example: a gap of 2.8 units gives about
							// 6 units per second.
							owner.pounceSpeed = Vector3.Distance(owner.myTransform.position, owner.pounceDestination) / 0.46666f;
							owner.pounceTimer = 0.5f;
							owner.invincible = true;
							owner.commandPending = true;
						}
						else
						{
							owner.specialAwaitingTarget = 2;
							owner.returnToNormal();
						}
					}
				}
				else if (owner.characterClass == 8)
				{
					if (owner.abilities[whichSpecial] == 1)
					{
						// The first scan asks whether any living enemy with its renderer on and x
						// below 10 exists, stopping at the first empty slot. If none does, the
						// branch only calls returnToNormal.
						var enemyInReach = false;
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (owner.motherBrain.enemyScripts[i] && !(owner.motherBrain.enemyScripts[i].health <= 0) && !(owner.motherBrain.enemyScripts[i].myTransform.position.x >= 10) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								enemyInReach = true;
								break;
							}
							if (owner.motherBrain.enemyScripts[i] == null)
							{
								break;
							}
						}
						if (enemyInReach)
						{
							// Time.timeScale stays at 0.1 from here to the end of the branch, so
							// each pause in the strike loop lasts ten times longer in real time.
							// The 0.0115 s and 0.024 s of one strike come to about 0.355 s of real
							// time.
							owner.invincible = true;
							owner.motherBrain.dimBackground = true;
							owner.motherBrain.disableSpecials = true;
							owner.basicAction.speed = 20f;
							Time.timeScale = 0.1f;
							// startPosition is saved so that the owner can be put back after
							// jumping from enemy to enemy.
							var strikes = 0;
							var startPosition = owner.myTransform.position;
							// One pass of the inner loop strikes every eligible enemy once, so
							// strikes can go past 3 within a pass; the while condition is checked
							// only between passes. Example: five eligible enemies give strikes 0
							// to 4 in the first pass, and the loop then ends. A single enemy that
							// survives is struck once per pass, three times in all.
							while (strikes < 3 && enemyInReach)
							{
								for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
								{
									if (!owner.motherBrain.enemyScripts[i])
									{
										break;
									}
									if (!(owner.motherBrain.enemyScripts[i].health <= 0 || !owner.motherBrain.enemyScripts[i].myRenderer.enabled || owner.motherBrain.enemyScripts[i].myTransform.position.x >= 10))
									{
										// Effect slot 1 plays on even strike counts (0, 2 and 4)
										// and effect slot 2 on the others.
										if (strikes == 0 || strikes == 2 || strikes == 4)
										{
											owner.myEffects[1].activate(owner.myTransform.position, null);
										}
										else
										{
											owner.myEffects[2].activate(owner.myTransform.position, null);
										}
										owner.mySounds[5].Play();
										// && binds tighter than ||. An enemy with x above 2 always
										// gets meleePositions[0], one at -2 or below always gets
										// meleePositions[1], and between those Random.Range(0, 2),
										// which returns 0 or 1, decides like a coin flip.
										if (UnityEngine.Random.Range(0, 2) == 0 && owner.motherBrain.enemyScripts[i].myTransform.position.x > -2 || !(owner.motherBrain.enemyScripts[i].myTransform.position.x <= 2))
										{
											owner.myTransform.position = owner.motherBrain.enemyScripts[i].myTransform.position + owner.motherBrain.enemyScripts[i].meleePositions[0];
										}
										else
										{
											owner.myTransform.position = owner.motherBrain.enemyScripts[i].myTransform.position + owner.motherBrain.enemyScripts[i].meleePositions[1];
										}
										// Faces the enemy: -1 when it is to the left, 1 otherwise,
										// with the health bar updated only when the facing
										// actually changes.
										if (!(owner.motherBrain.enemyScripts[i].myTransform.position.x >= owner.myTransform.position.x) && owner.myTransform.localScale.x != -1)
										{
											var localScale = owner.myTransform.localScale;
											localScale.x = -1f;
											owner.myTransform.localScale = localScale;
											owner.updateHealthBar(1);
										}
										else if (!(owner.motherBrain.enemyScripts[i].myTransform.position.x < owner.myTransform.position.x) && owner.myTransform.localScale.x != 1)
										{
											var localScale = owner.myTransform.localScale;
											localScale.x = 1f;
											owner.myTransform.localScale = localScale;
											owner.updateHealthBar(1);
										}
										// Each jump sets an alpha of 0 on the material color,
										// colorSpeed 4 and alphaAnim, before the attack animation
										// restarts.
										owner.myRenderer.material.color = new Color(1f, 1f, 1f, 0f);
										owner.colorSpeed = 4f;
										owner.activateColors();
										owner.alphaAnim = true;
										owner.myAnimation.Stop("attack");
										owner.myAnimation.Play("attack");
										owner.myAnimation.Play("select");
										yield return new WaitForSeconds(0.0115f);
										// Damage is 1.5 times power times crit, multiplied again
										// by 1.5 (2.25 in all) when passives[3] is -1. passives[3]
										// of 1 also sets debuffs[10] to a fixed 6.
										if (owner.passives[3] == -1)
										{
											var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myTransform.position).normalized;
											owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * 1.5f * 1.5f * owner.calculateCrit()), hitDirection * owner.impactForce, owner);
										}
										else
										{
											var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myTransform.position).normalized;
											owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * 1.5f * owner.calculateCrit()), hitDirection * owner.impactForce, owner);
										}
										if (owner.passives[3] == 1)
										{
											owner.motherBrain.enemyScripts[i].debuffs[10] = 6f;
										}
										owner.myEffects[3].activate(owner.motherBrain.enemyScripts[i].myTransform.position + new Vector3(0f, 0f, -0.05f), null);
										owner.mySounds[6].Play();
										strikes++;
										yield return new WaitForSeconds(0.024f);
									}
									// When motherBrain.activeEnemies is 0 or below, strikes is
									// forced to 3 so the while loop stops after the current pass.
									if (owner.motherBrain.activeEnemies <= 0)
									{
										strikes = 3;
									}
								}
								// A second scan, with the same test as the first, decides whether
								// another pass runs.
								enemyInReach = false;
								for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
								{
									if (owner.motherBrain.enemyScripts[i] && !(owner.motherBrain.enemyScripts[i].health <= 0) && !(owner.motherBrain.enemyScripts[i].myTransform.position.x >= 10) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
									{
										enemyInReach = true;
										break;
									}
									if (owner.motherBrain.enemyScripts[i] == null)
									{
										break;
									}
								}
							}
							owner.myEffects[1].activate(owner.myTransform.position, null);
							owner.mySounds[5].Play();
							// The owner goes back to startPosition, and movementTarget is set to
							// match it.
							owner.myTransform.position = startPosition;
							owner.movementTarget = owner.myTransform.position;
							owner.myRenderer.material.color = new Color(1f, 1f, 1f, 0f);
							owner.colorSpeed = 4f;
							owner.activateColors();
							owner.alphaAnim = true;
							owner.myAnimation.Play("powerUp");
							yield return new WaitForSeconds(0.03f);
							Time.timeScale = 1f;
							owner.motherBrain.dimBackground = false;
							owner.motherBrain.disableSpecials = false;
							owner.invincible = false;
							owner.returnToNormal();
						}
						else
						{
							owner.returnToNormal();
						}
					}
					else if (owner.abilities[whichSpecial] == 2)
					{
						// Buff slot 23 is applied at once. At a time scale of 0.1, the 0.07 s
						// pause lasts 0.7 s of real time, after which time, tint and the battle
						// flags are all restored in one step.
						owner.motherBrain.disableSpecials = true;
						owner.motherBrain.dimBackground = true;
						owner.noHitReact = true;
						owner.mySounds[7].Play();
						owner.myRenderer.material.color = new Color(0f, 0f, 0f);
						owner.myEffects[4].activate(owner.myTransform.position, null);
						owner.buffs[23] = owner.motherBrain.buffDurations[23];
						Time.timeScale = 0.1f;
						owner.motherBrain.cameraShaker.Stop("powerUpShake");
						owner.motherBrain.cameraShaker.Play("powerUpShake");
						yield return new WaitForSeconds(0.07f);
						Time.timeScale = 1f;
						owner.activateColors();
						owner.motherBrain.disableSpecials = false;
						owner.motherBrain.dimBackground = false;
						owner.colorPulseTimer = 0;
						owner.buffColor = new Color(0.34f, 0.34f, 0.75f);
						owner.mostRecentBuff = 23;
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 3)
					{
						owner.noHitReact = true;
						owner.motherBrain.disableSpecials = true;
						owner.motherBrain.dimBackground = true;
						// The pauses before the blast add up to 0.4 s: 0.2 to the sound, 0.08 to
						// the three effects and 0.12 to the hit.
						owner.basicAction.speed = 1f;
						owner.myAnimation.Stop("attack");
						owner.myAnimation.Play("attack");
						owner.activateColors();
						owner.myRenderer.material.color = new Color(1f, 1f, 1f);
						owner.colorSpeed = 2f;
						yield return new WaitForSeconds(0.2f);
						owner.mySounds[8].Play();
						yield return new WaitForSeconds(0.08f);
						owner.myEffects[5].activate(owner.myTransform.position, null);
						owner.myEffects[6].activate(owner.myTransform.position, null);
						owner.myEffects[7].activate(owner.myTransform.position, null);
						yield return new WaitForSeconds(0.12f);
						owner.colorSpeed = 2f;
						owner.motherBrain.cameraShaker.Stop();
						owner.motherBrain.cameraShaker.Play("shake");
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							// Uses the wide 2 by 1.5 box, with 1.5 times power and triple
							// knockback. debuffs[3] is raised to at least 3, with debuffs[4] set
							// to 0.2 only when that raise happens.
							if (!(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.x - owner.myTransform.position.x) >= 2f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(owner.motherBrain.enemyScripts[i].myTransform.position.z - owner.myTransform.position.z) >= 1.5f + owner.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myTransform.position).normalized;
								owner.motherBrain.enemyScripts[i].takeDamage((int)(owner.power * 1.5f * owner.calculateCrit()), hitDirection * owner.impactForce * 3f, owner);
								if (!(owner.motherBrain.enemyScripts[i].debuffs[3] > 3f))
								{
									owner.motherBrain.enemyScripts[i].debuffs[3] = 3f;
									owner.motherBrain.enemyScripts[i].debuffs[4] = 0.2f;
								}
							}
						}
						yield return new WaitForSeconds(0.05f);
						// At a time scale of 0.05, the 0.008 s pause lasts 0.16 s of real time.
						Time.timeScale = 0.05f;
						yield return new WaitForSeconds(0.008f);
						Time.timeScale = 1f;
						yield return new WaitForSeconds(0.3f);
						owner.motherBrain.dimBackground = false;
						yield return new WaitForSeconds(0.2f);
						// disableSpecials is held 0.2 s longer than dimBackground.
						owner.motherBrain.disableSpecials = false;
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 4)
					{
						// Self-buff with no pause; the branch finishes on the first step.
						owner.buffs[1] = owner.motherBrain.buffDurations[1];
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 5)
					{
						// Same pattern as ability 2, with buff slot 24, sound 9, effect slot 8 and
						// a grey tint.
						owner.motherBrain.disableSpecials = true;
						owner.motherBrain.dimBackground = true;
						owner.noHitReact = true;
						owner.mySounds[9].Play();
						owner.myRenderer.material.color = new Color(0f, 0f, 0f);
						owner.myEffects[8].activate(owner.myTransform.position, null);
						owner.buffs[24] = owner.motherBrain.buffDurations[24];
						Time.timeScale = 0.1f;
						owner.motherBrain.cameraShaker.Stop("powerUpShake");
						owner.motherBrain.cameraShaker.Play("powerUpShake");
						yield return new WaitForSeconds(0.07f);
						Time.timeScale = 1f;
						owner.activateColors();
						owner.motherBrain.disableSpecials = false;
						owner.motherBrain.dimBackground = false;
						owner.colorPulseTimer = 0;
						owner.buffColor = new Color(0.54f, 0.54f, 0.54f);
						owner.mostRecentBuff = 24;
						owner.noHitReact = false;
						owner.returnToNormal();
					}
				}
				else if (owner.characterClass == CharClass.NECROMANCER)
				{
					if (owner.abilities[whichSpecial] == 1)
					{
						// The targeted shots share one pattern. With a target: clear
						// specialAwaitingTarget, play the shot, launch an effect from 0.4 in front
						// of the owner and 0.1 toward -z, and pause 0.4 s. Without one: store a
						// value in specialAwaitingTarget (0 here, 1 for the next two branches, 2
						// for the fifth). They all end through returnToNormalFromShot instead of
						// returnToNormal.
						if ((bool)owner.myTarget)
						{
							owner.specialAwaitingTarget = -1;
							owner.myAnimation.Play("specialShot");
							owner.mySounds[11].Play();
							owner.myEffects[5].activate(owner.myTransform.position + new Vector3(owner.myTransform.localScale.x * 0.4f, 0f, -0.1f), owner.myTarget);
							yield return new WaitForSeconds(0.4f);
							owner.returnToNormalFromShot();
						}
						else
						{
							owner.specialAwaitingTarget = 0;
							owner.returnToNormalFromShot();
						}
					}
					else if (owner.abilities[whichSpecial] == 2)
					{
						if ((bool)owner.myTarget)
						{
							owner.specialAwaitingTarget = -1;
							owner.myAnimation.Play("specialShot");
							owner.mySounds[11].Play();
							owner.myEffects[8].activate(owner.myTransform.position + new Vector3(owner.myTransform.localScale.x * 0.4f, 0f, -0.1f), owner.myTarget);
							yield return new WaitForSeconds(0.4f);
							owner.returnToNormalFromShot();
						}
						else
						{
							owner.specialAwaitingTarget = 1;
							owner.returnToNormalFromShot();
						}
					}
					else if (owner.abilities[whichSpecial] == 3)
					{
						if ((bool)owner.myTarget)
						{
							owner.specialAwaitingTarget = -1;
							owner.myAnimation.Play("specialShot");
							owner.mySounds[11].Play();
							owner.myEffects[3].activate(owner.myTransform.position + new Vector3(owner.myTransform.localScale.x * 0.4f, 0f, -0.1f), owner.myTarget);
							yield return new WaitForSeconds(0.4f);
							owner.returnToNormalFromShot();
						}
						else
						{
							owner.specialAwaitingTarget = 1;
							owner.returnToNormalFromShot();
						}
					}
					else if (owner.abilities[whichSpecial] == 4)
					{
						// Fires one shot at each living enemy with its renderer on, in list order
						// up to the first empty slot; there is no x limit here. Time.timeScale is
						// 0.1 throughout, so each 0.01 s pause lasts 0.1 s of real time.
						owner.invincible = true;
						owner.motherBrain.dimBackground = true;
						owner.motherBrain.disableSpecials = true;
						owner.specialAction.speed = 30f;
						Time.timeScale = 0.1f;
						var shotFired = false;
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								shotFired = true;
								owner.myAnimation.Stop("specialShot");
								owner.myAnimation.Play("specialShot");
								owner.mySounds[11].Play();
								// Faces the enemy: 1 when the owner is to its left, -1 when to its
								// right, and no change when x is equal.
								if (owner.myTransform.position.x < owner.motherBrain.enemyScripts[i].myTransform.position.x && owner.myTransform.localScale.x != 1)
								{
									var localScale = owner.myTransform.localScale;
									localScale.x = 1f;
									owner.myTransform.localScale = localScale;
									owner.updateHealthBar(1);
								}
								else if (owner.myTransform.position.x > owner.motherBrain.enemyScripts[i].myTransform.position.x && owner.myTransform.localScale.x != -1)
								{
									var localScale = owner.myTransform.localScale;
									localScale.x = -1f;
									owner.myTransform.localScale = localScale;
									owner.updateHealthBar(1);
								}
								// The effect slot comes from owner.whichVolley, which is raised
								// after each shot and wraps from 21 back to 18, giving 18, 19, 20,
								// 18 and so on. The counter lives on the owner, so the cycle
								// carries over from one cast to the next.
								owner.myEffects[owner.whichVolley].activate(owner.myTransform.position + new Vector3(owner.myTransform.localScale.x * 0.4f, 0f, -0.1f), owner.motherBrain.enemyScripts[i].myTransform);
								owner.whichVolley++;
								if (owner.whichVolley == 21)
								{
									owner.whichVolley = 18;
								}
								yield return new WaitForSeconds(0.01f);
							}
						}
						// The closing 0.06 s pause runs only if at least one shot was fired; with
						// no eligible enemies the whole branch finishes on the first step.
						if (shotFired)
						{
							yield return new WaitForSeconds(0.06f);
						}
						owner.specialAction.speed = 1f;
						Time.timeScale = 1f;
						owner.invincible = false;
						owner.motherBrain.dimBackground = false;
						owner.motherBrain.disableSpecials = false;
						owner.returnToNormalFromShot();
					}
					else if (owner.abilities[whichSpecial] == 5)
					{
						if ((bool)owner.myTarget)
						{
							owner.specialAwaitingTarget = -1;
							owner.myAnimation.Play("specialShot");
							owner.mySounds[11].Play();
							owner.myEffects[7].activate(owner.myTransform.position + new Vector3(owner.myTransform.localScale.x * 0.4f, 0f, -0.1f), owner.myTarget);
							yield return new WaitForSeconds(0.4f);
							owner.returnToNormalFromShot();
						}
						else
						{
							owner.specialAwaitingTarget = 2;
							owner.returnToNormalFromShot();
						}
					}
				}
				else if (owner.characterClass == CharClass.PALADIN)
				{
					if (owner.abilities[whichSpecial] == 1)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("specialCast");
						// Picks the living member with the lowest health fraction among slots 0 to
						// 3, so playerScripts needs at least four entries. A null or dead current
						// pick is replaced outright by the next slot; otherwise a living slot
						// replaces it only with a strictly lower fraction. Example: slots holding
						// dead, 0.9, 0.4 and 0.7 end on slot 2.
						var weakest = 0;
						for (int i = 0; i < 4; i++)
						{
							if (owner.motherBrain.playerScripts[weakest] == null || !(owner.motherBrain.playerScripts[weakest].health > 0))
							{
								weakest = i;
							}
							else if ((bool)owner.motherBrain.playerScripts[i] && (bool)owner.motherBrain.playerScripts[weakest] && !(owner.motherBrain.playerScripts[i].health / owner.motherBrain.playerScripts[i].maxHealth >= owner.motherBrain.playerScripts[weakest].health / owner.motherBrain.playerScripts[weakest].maxHealth) && !(owner.motherBrain.playerScripts[i].health <= 0))
							{
								weakest = i;
							}
						}
						// The heal is 250 plus four times power, a fifth more when passives[1] is
						// -1. Example: power 50 heals 450, or 540 with the bonus.
						if (owner.passives[1] == -1)
						{
							owner.motherBrain.playerScripts[weakest].heal((int)((250f + owner.power * 4f) * 1.2f), owner);
						}
						else
						{
							owner.motherBrain.playerScripts[weakest].heal((int)(250f + owner.power * 4f), owner);
						}
						// passives[3] of 1 adds buff slot 26 to the healed member and -1 adds slot
						// 27; other values add neither.
						if (owner.passives[3] == 1)
						{
							owner.motherBrain.playerScripts[weakest].buffs[26] = owner.motherBrain.buffDurations[26];
							owner.motherBrain.playerScripts[weakest].colorPulseTimer = 0;
							owner.motherBrain.playerScripts[weakest].buffColor = new Color(0.34f, 0.34f, 0.75f);
							owner.motherBrain.playerScripts[weakest].mostRecentBuff = 26;
						}
						else if (owner.passives[3] == -1)
						{
							owner.motherBrain.playerScripts[weakest].buffs[27] = owner.motherBrain.buffDurations[27];
							owner.motherBrain.playerScripts[weakest].colorPulseTimer = 0;
							owner.motherBrain.playerScripts[weakest].buffColor = new Color(0.75f, 0.34f, 0.34f);
							owner.motherBrain.playerScripts[weakest].mostRecentBuff = 27;
						}
						owner.mySounds[5].Play();
						owner.myEffects[1].activate(owner.motherBrain.playerScripts[weakest].myTransform.position, owner.motherBrain.playerScripts[weakest].myTransform);
						owner.colorSpeed = 1.1f;
						owner.activateColors();
						owner.myRenderer.material.color = new Color(1f, 1f, 1f);
						yield return new WaitForSeconds(0.6f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 2)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("specialCast");
						// Self-buff in slot 29 with a 0.6 s pause; the next branch is the same but
						// uses slot 28.
						owner.buffs[29] = owner.motherBrain.buffDurations[29];
						owner.colorPulseTimer = 0;
						owner.buffColor = new Color(0.5f, 0.5f, 0.25f);
						owner.mostRecentBuff = 29;
						owner.mySounds[10].Play();
						owner.myEffects[14].activate(owner.myTransform.position, owner.myTransform);
						yield return new WaitForSeconds(0.6f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 3)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("specialCast");
						owner.buffs[28] = owner.motherBrain.buffDurations[28];
						owner.colorPulseTimer = 0;
						owner.buffColor = new Color(0.5f, 0.5f, 0.25f);
						owner.mostRecentBuff = 28;
						owner.myEffects[7].activate(owner.myTransform.position, owner.myTransform);
						owner.mySounds[7].Play();
						yield return new WaitForSeconds(0.6f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 4)
					{
						owner.noHitReact = true;
						owner.myAnimation.Play("specialCast");
						for (int i = 0; i < owner.motherBrain.playerScripts.Length; i++)
						{
							// Every other living member gets the owner as myProtector and buff
							// slot 30; effect slot i + 8 serves member i.
							if (owner.motherBrain.playerScripts[i] && !(owner.motherBrain.playerScripts[i].health <= 0) && owner.motherBrain.playerScripts[i] != owner)
							{
								owner.motherBrain.playerScripts[i].myProtector = owner;
								owner.motherBrain.playerScripts[i].buffs[30] = owner.motherBrain.buffDurations[30];
								owner.motherBrain.playerScripts[i].colorPulseTimer = 0.5f;
								owner.motherBrain.playerScripts[i].buffColor = new Color(0.5f, 0.5f, 0.3f);
								owner.motherBrain.playerScripts[i].mostRecentBuff = 30;
								owner.motherBrain.playerScripts[i].colorSpeed = 2f;
								owner.motherBrain.playerScripts[i].myRenderer.material.color = new Color(1f, 1f, 1f);
								owner.motherBrain.playerScripts[i].activateColors();
								owner.myEffects[i + 8].activate(owner.motherBrain.playerScripts[i].myTransform.position, owner.motherBrain.playerScripts[i].myTransform);
							}
						}
						owner.mySounds[8].Play();
						owner.colorSpeed = 1.1f;
						owner.activateColors();
						owner.myRenderer.material.color = new Color(1f, 1f, 1f);
						yield return new WaitForSeconds(0.6f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
					else if (owner.abilities[whichSpecial] == 5)
					{
						owner.motherBrain.cameraShaker.Stop();
						owner.motherBrain.cameraShaker.Play("shake");
						owner.noHitReact = true;
						owner.myAnimation.Play("specialCast");
						owner.motherBrain.disableSpecials = true;
						owner.motherBrain.dimBackground = true;
						yield return new WaitForSeconds(0.12f);
						owner.myEffects[2].activate(owner.myTransform.position, null);
						owner.mySounds[6].Play();
						// At a time scale of 0.1, the 0.01 s pause lasts 0.1 s of real time; the
						// heals and the blast run straight after time is restored.
						Time.timeScale = 0.1f;
						yield return new WaitForSeconds(0.01f);
						Time.timeScale = 1f;
						owner.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						for (int i = 0; i < owner.motherBrain.playerScripts.Length; i++)
						{
							if (owner.motherBrain.playerScripts[i] && !(owner.motherBrain.playerScripts[i].health <= 0))
							{
								// Same heal formula as ability 1, applied to every living member,
								// with effect slot i + 3 serving member i.
								if (owner.passives[1] == -1)
								{
									owner.motherBrain.playerScripts[i].heal((int)((250f + owner.power * 4f) * 1.2f), owner);
								}
								else
								{
									owner.motherBrain.playerScripts[i].heal((int)(250f + owner.power * 4f), owner);
								}
								owner.myEffects[i + 3].activate(owner.motherBrain.playerScripts[i].myTransform.position, owner.motherBrain.playerScripts[i].myTransform);
							}
						}
						owner.motherBrain.cameraShaker.Stop();
						owner.motherBrain.cameraShaker.Play("shake");
						for (int i = 0; i < owner.motherBrain.enemyScripts.Length; i++)
						{
							if (!owner.motherBrain.enemyScripts[i])
							{
								break;
							}
							// Every living enemy with its renderer on and x below 10 takes a
							// 1-point hit with triple knockback, and debuffs[3] is raised to at
							// least 3.5, with debuffs[4] set to 0.2 when that raise happens.
							if (!(owner.motherBrain.enemyScripts[i].health <= 0) && owner.motherBrain.enemyScripts[i].myRenderer.enabled && !(owner.motherBrain.enemyScripts[i].myTransform.position.x >= 10))
							{
								// tauntable is saved, forced to false for the takeDamage call and
								// the debuff update, then put back, so each enemy keeps its own
								// setting after the blast.
								var wasTauntable = owner.motherBrain.enemyScripts[i].tauntable;
								var hitDirection = (owner.motherBrain.enemyScripts[i].myTransform.position - owner.myTransform.position).normalized;
								owner.motherBrain.enemyScripts[i].tauntable = false;
								owner.motherBrain.enemyScripts[i].takeDamage(1, hitDirection * owner.impactForce * 3f, owner);
								if (!(owner.motherBrain.enemyScripts[i].debuffs[3] > 3.5f))
								{
									owner.motherBrain.enemyScripts[i].debuffs[3] = 3.5f;
									owner.motherBrain.enemyScripts[i].debuffs[4] = 0.2f;
								}
								owner.motherBrain.enemyScripts[i].tauntable = wasTauntable;
							}
						}
						yield return new WaitForSeconds(0.3f);
						owner.motherBrain.disableSpecials = false;
						owner.motherBrain.dimBackground = false;
						yield return new WaitForSeconds(0.3f);
						owner.noHitReact = false;
						owner.returnToNormal();
					}
				}
			}
		}
	}
	/// <summary>
	/// Wraps the chosen slot and this member in a new SpecialRoutine and returns a fresh enumerator
	/// from it, typed as the non-generic IEnumerator. Each call starts a new, separate sequence,
	/// and nothing runs until that enumerator is advanced.
	/// </summary>
	public virtual IEnumerator performSpecial(int whichSpecial) { return new SpecialRoutine(whichSpecial, this).GetEnumerator(); }
}
