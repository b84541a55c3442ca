using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityScript.Lang;
using Boo.Lang;

public partial class PartyMember : MonoBehaviour
{
	internal sealed partial class dv : GenericGenerator<WaitForSeconds>
	{
		internal int zu;

		internal PartyMember zv;

		public dv(int whichSpecial, PartyMember self_)
		{
			zu = whichSpecial;
			zv = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new dw(zu, zv);
		}

		internal sealed partial class dw : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			internal int zw;

			internal PartyMember zx;

			public dw(int whichSpecial, PartyMember self_)
			{
				zw = whichSpecial;
				zx = self_;
			}

			[NonSerialized]
			private IEnumerator<WaitForSeconds> specialSteps;

			/// <summary>
			/// Drives the ability sequence one step per call. The inner iterator is created on the
			/// first call only, so each pause it yields reaches the caller unchanged. Once it runs
			/// out, the default value is stored and false ends the outer enumeration.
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
			/// Runs one special ability for the current characterClass and abilities[zw] choice,
			/// using timed pauses. WaitForSeconds counts scaled time, so every pause made while
			/// Time.timeScale is lowered lasts longer in real time. For example, 0.06 s at
			/// timeScale 0.1 lasts 0.6 s of real time. Any flag set true here (noHitReact,
			/// disableSpecials, dimBackground, invincible, commandPending) is cleared later in the
			/// same branch. If the sequence is cut off between those two points, the flag stays
			/// set.
			/// </summary>
			private IEnumerator<WaitForSeconds> performSpecial()
			{
				if (zx.characterClass == 1)
				{
					if (zx.abilities[zw] == 1)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("specialCast");
						zx.myWeaponAnimation.Stop();
						zx.myWeaponAnimation.Play("cast");
						zx.mySounds[2].Play();
						zx.myEffects[4].activate(zx.myTransform.position, null);
						// Heals every living party member. The effect index follows the member's
						// slot, so slots 0–3 use effects 0–3.
						for (int i = 0; i < zx.motherBrain.playerScripts.Length; i++)
						{
							if (zx.motherBrain.playerScripts[i] && !(zx.motherBrain.playerScripts[i].health <= 0))
							{
								if (zx.passives[3] == -1)
								{
									// With passives[3] = -1, the heal is 1.25 × power ×
									// buffMagnitudes[3], truncated to an int.
									zx.motherBrain.playerScripts[i].heal((int)(1.25f * zx.power * zx.motherBrain.buffMagnitudes[3]), zx);
								}
								else
								{
									zx.motherBrain.playerScripts[i].heal((int)(zx.power * zx.motherBrain.buffMagnitudes[3]), zx);
								}
								zx.myEffects[i].activate(zx.motherBrain.playerScripts[i].myTransform.position, zx.motherBrain.playerScripts[i].myTransform);
							}
						}
						zx.colorSpeed = 1.1f;
						zx.activateColors();
						zx.myRenderer.material.color = new Color(1f, 1f, 1f);
						yield return new WaitForSeconds(1f);
						zx.noHitReact = false;
						zx.returnToNormal();
						// During the tutorial, casting this ability moves the tutorial on to state
						// 41.
						if (zx.motherBrain.DB.tutorial)
						{
							zx.motherBrain.tutorialState = 41;
						}
					}
					else if (zx.abilities[zw] == 2)
					{
						zx.commandPending = true;
						zx.noHitReact = true;
						zx.mySounds[0].Play();
						zx.myAnimation.Play("specialCast");
						zx.myWeaponAnimation.Stop();
						zx.myWeaponAnimation.Play("cast");
						// The buff goes to the selected ally when one is set, and to this
						// character otherwise.
						if ((bool)zx.myTarget)
						{
							// myTarget is assumed to carry a PartyMember here, because its fields
							// are written with no null check.
							zx.tempAllyScript = (PartyMember)zx.myTarget.GetComponent(typeof(PartyMember));
							zx.tempAllyScript.buffs[2] = zx.motherBrain.buffDurations[2];
							zx.tempAllyScript.colorPulseTimer = 0;
							zx.tempAllyScript.buffColor = new Color(0.34f, 0.34f, 0.75f);
							zx.tempAllyScript.mostRecentBuff = 2;
							zx.myEffects[5].activate(zx.tempAllyScript.myTransform.position, zx.tempAllyScript.myTransform);
						}
						else
						{
							zx.buffs[2] = zx.motherBrain.buffDurations[2];
							zx.colorPulseTimer = 0;
							zx.buffColor = new Color(0.34f, 0.34f, 0.75f);
							zx.mostRecentBuff = 2;
							zx.myEffects[5].activate(zx.myTransform.position, zx.myTransform);
						}
						zx.commandPending = false;
						zx.colorSpeed = 1.1f;
						zx.activateColors();
						zx.myRenderer.material.color = new Color(1f, 1f, 1f);
						yield return new WaitForSeconds(0.5f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 3)
					{
						zx.commandPending = true;
						zx.noHitReact = true;
						zx.myAnimation.Play("specialCast");
						zx.myWeaponAnimation.Stop();
						zx.myWeaponAnimation.Play("cast");
						zx.mySounds[3].Play();
						if ((bool)zx.myTarget)
						{
							zx.tempAllyScript = (PartyMember)zx.myTarget.GetComponent(typeof(PartyMember));
							zx.tempAllyScript.buffs[4] = zx.motherBrain.buffDurations[4];
							zx.tempAllyScript.colorPulseTimer = 0;
							zx.tempAllyScript.buffColor = new Color(0.62f, 0.41f, 0.25f);
							zx.tempAllyScript.mostRecentBuff = 4;
							zx.myEffects[6].activate(zx.tempAllyScript.myTransform.position, zx.tempAllyScript.myTransform);
						}
						else
						{
							zx.buffs[4] = zx.motherBrain.buffDurations[4];
							zx.colorPulseTimer = 0;
							zx.buffColor = new Color(0.62f, 0.41f, 0.25f);
							zx.mostRecentBuff = 4;
							zx.myEffects[6].activate(zx.myTransform.position, zx.myTransform);
						}
						zx.commandPending = false;
						zx.colorSpeed = 1.1f;
						zx.activateColors();
						zx.myRenderer.material.color = new Color(1f, 1f, 1f);
						yield return new WaitForSeconds(0.5f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 4)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("specialCast");
						zx.myWeaponAnimation.Stop();
						zx.mySounds[5].Play();
						zx.myWeaponAnimation.Play("cast");
						// Buff 5 is added only when this passive is set. Buff 6 is always applied.
						if (zx.passives[2] != 0)
						{
							zx.buffs[5] = zx.motherBrain.buffDurations[5];
						}
						zx.buffs[6] = zx.motherBrain.buffDurations[6];
						zx.myEffects[7].activate(zx.myTransform.position, zx.myTransform);
						zx.colorPulseTimer = 0;
						zx.buffColor = new Color(0.62f, 0.41f, 0.25f);
						zx.mostRecentBuff = 6;
						yield return new WaitForSeconds(1f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 5)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("specialCast");
						zx.myWeaponAnimation.Stop();
						zx.mySounds[5].Play();
						zx.myWeaponAnimation.Play("cast");
						if (zx.passives[2] != 0)
						{
							zx.buffs[5] = zx.motherBrain.buffDurations[5];
						}
						zx.buffs[7] = zx.motherBrain.buffDurations[7];
						zx.myEffects[7].activate(zx.myTransform.position, zx.myTransform);
						// Resetting auraTimer starts the aura's timing over from zero.
						zx.auraTimer = 0;
						zx.colorPulseTimer = 0;
						zx.buffColor = new Color(0.62f, 0.41f, 0.25f);
						zx.mostRecentBuff = 7;
						yield return new WaitForSeconds(1f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
				}
				else if (zx.characterClass == 2)
				{
					if (zx.abilities[zw] == 1)
					{
						// Blocks other specials for the 0.7 s of the animation and re-enables them
						// before returnToNormal.
						zx.motherBrain.disableSpecials = true;
						zx.noHitReact = true;
						zx.mySounds[7].Play();
						zx.myAnimation.Play("shieldWall");
						zx.myEffects[1].activate(zx.myTransform.position, zx.myTransform);
						zx.buffs[0] = zx.motherBrain.buffDurations[0];
						if (zx.passives[3] == 1)
						{
							// passives[3] moves the shield duration up or down by 5 s from the
							// base buffDurations[0].
							zx.buffs[0] = zx.buffs[0] + 5f;
						}
						else if (zx.passives[3] == -1)
						{
							zx.buffs[0] = zx.buffs[0] - 5f;
						}
						zx.colorPulseTimer = 0;
						zx.buffColor = new Color(0.34f, 0.34f, 0.75f);
						zx.mostRecentBuff = 0;
						yield return new WaitForSeconds(0.7f);
						zx.noHitReact = false;
						zx.motherBrain.disableSpecials = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 2)
					{
						zx.commandPending = true;
						zx.motherBrain.disableSpecials = true;
						zx.noHitReact = true;
						zx.myAnimation.Play("cleave");
						zx.mySounds[5].Play();
						zx.myEffects[4].activate(zx.myTransform.position + new Vector3(0f, 0.05f, -0.15f), null);
						zx.myEffects[5].activate(zx.myTransform.position + new Vector3(0f, 0.2f, -0.45f), null);
						yield return new WaitForSeconds(0.04f);
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							// The enemy list is read as packed from the front. The first empty
							// slot ends the scan, so enemies after a gap are never reached.
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							// The hit area is a box, not a circle: within 1.5 in x and 1 in z,
							// both widened by the enemy's aoeRadiusBonus. Dead enemies and enemies
							// whose renderer is hidden are skipped.
							if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myTransform.position.x) >= 1.5f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myTransform.position.z) >= 1f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myTransform.position).normalized;
								// bardCoefficient is lowered only for the length of this
								// takeDamage call and then reset to 1. Anything reading it outside
								// a hit sees 1.
								zx.bardCoefficient = 0.7f;
								// The damage is truncated to an int. For example, power 37 ×
								// magnitude 1.2 × crit 1.5 = 66.6, which becomes 66.
								zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * zx.motherBrain.buffMagnitudes[10] * zx.calculateCrit()), hitDirection * zx.impactForce * 0.5f, zx);
								zx.bardCoefficient = 1f;
							}
						}
						yield return new WaitForSeconds(0.168f);
						// Mirroring localScale.x turns the character around between sweeps. The
						// health bar is updated afterwards so it stays upright.
						var flippedScale = zx.myTransform.localScale;
						flippedScale.x = -zx.myTransform.localScale.x;
						zx.myTransform.localScale = flippedScale;
						zx.updateHealthBar(1);
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myTransform.position.x) >= 1.5f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myTransform.position.z) >= 1f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myTransform.position).normalized;
								zx.bardCoefficient = 0.7f;
								zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * zx.motherBrain.buffMagnitudes[10] * zx.calculateCrit()), hitDirection * zx.impactForce * 0.5f, zx);
								zx.bardCoefficient = 1f;
							}
						}
						yield return new WaitForSeconds(0.19f);
						flippedScale = zx.myTransform.localScale;
						flippedScale.x = -zx.myTransform.localScale.x;
						zx.myTransform.localScale = flippedScale;
						zx.updateHealthBar(1);
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myTransform.position.x) >= 1.5f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myTransform.position.z) >= 1f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myTransform.position).normalized;
								zx.bardCoefficient = 0.7f;
								// The last sweep pushes with 1.5 × impactForce, three times the
								// force of the first two sweeps.
								zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * zx.motherBrain.buffMagnitudes[10] * zx.calculateCrit()), hitDirection * zx.impactForce * 1.5f, zx);
								zx.bardCoefficient = 1f;
							}
						}
						zx.commandPending = false;
						yield return new WaitForSeconds(0.34f);
						zx.noHitReact = false;
						zx.returnToNormal();
						zx.motherBrain.disableSpecials = false;
					}
					else if (zx.abilities[zw] == 3)
					{
						zx.mySounds[8].Play();
						zx.motherBrain.disableSpecials = true;
						zx.noHitReact = true;
						zx.myAnimation.Play("intimidate");
						zx.myEffects[10].activate(zx.myTransform.position, null);
						zx.motherBrain.cameraShaker.Play("shake");
						zx.activateColors();
						zx.myRenderer.material.color = new Color(1f, 1f, 1f);
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							// Enemies flagged likeABoss are exempt from this fear.
							if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myTransform.position.x) >= 1.5f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myTransform.position.z) >= 1f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(zx.motherBrain.enemyScripts[i].health <= 0) && !zx.motherBrain.enemyScripts[i].likeABoss && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								zx.motherBrain.enemyScripts[i].debuffs[5] = zx.motherBrain.debuffDurations[5];
								zx.motherBrain.enemyScripts[i].debuffColor = new Color(0.34f, 0.16f, 0.57f);
								zx.motherBrain.enemyScripts[i].mostRecentDebuff = 5;
								// The flee point is random but inset from the arena bounds: 0.7
								// from each side edge, 0.9 above floor and 0.8 below cieling.
								zx.motherBrain.enemyScripts[i].fearLocation = new Vector3(UnityEngine.Random.Range(-zx.motherBrain.edge + 0.7f, zx.motherBrain.edge - 0.7f), 0f, UnityEngine.Random.Range(zx.motherBrain.floor + 0.9f, zx.motherBrain.cieling - 0.8f));
								// fearTimer is random in 0.6–1 so that feared enemies do not all
								// react on the same frame.
								zx.motherBrain.enemyScripts[i].fearTimer = UnityEngine.Random.Range(0.6f, 1f);
							}
						}
						yield return new WaitForSeconds(0.12f);
						// Stopping before playing restarts the shake from its first frame instead
						// of leaving the running clip playing.
						zx.motherBrain.cameraShaker.Stop("shake");
						zx.motherBrain.cameraShaker.Play("shake");
						zx.myEffects[11].activate(zx.myTransform.position, null);
						yield return new WaitForSeconds(0.58f);
						zx.noHitReact = false;
						zx.motherBrain.disableSpecials = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 4)
					{
						zx.mySounds[8].Play();
						zx.motherBrain.disableSpecials = true;
						zx.noHitReact = true;
						zx.myAnimation.Play("intimidate");
						zx.myEffects[2].activate(zx.myTransform.position, null);
						zx.motherBrain.cameraShaker.Play("shake");
						zx.activateColors();
						zx.myRenderer.material.color = new Color(1f, 1f, 1f);
						// With this passive, the taunt also resets the first two cooldowns.
						if (zx.passives[2] != 0)
						{
							zx.remainingCooldowns[0] = 0;
							zx.remainingCooldowns[1] = 0;
						}
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							// Only living enemies not already aimed at this character are pulled.
							// Each one's old melee slot is released before a new one is requested.
							if (zx.motherBrain.enemyScripts[i] && !(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myTarget != zx.myTransform)
							{
								// A melee enemy is pulled only while attackers is below 4. Once
								// that limit is reached, melee enemies keep their current target,
								// while ranged enemies are still pulled.
								if (zx.motherBrain.enemyScripts[i].isMelee && zx.attackers < 4)
								{
									if (zx.motherBrain.enemyScripts[i].myTargetScript)
									{
										// Releases the slot on the old target first so that
										// target's melee positions do not stay reserved.
										zx.motherBrain.enemyScripts[i].myTargetScript.purgePosition(zx.motherBrain.enemyScripts[i].meleeSlot);
									}
									zx.motherBrain.enemyScripts[i].meleeSlot = zx.requestPosition(0, zx.motherBrain.enemyScripts[i]);
									zx.motherBrain.enemyScripts[i].myTarget = zx.myTransform;
									zx.motherBrain.enemyScripts[i].myTargetScript = zx;
									zx.motherBrain.enemyScripts[i].myAnimation.Play("idle");
									zx.motherBrain.enemyScripts[i].activateColors();
									zx.motherBrain.enemyScripts[i].myRenderer.material.color = new Color(0.7f, 0.25f, 0.25f);
									zx.motherBrain.enemyScripts[i].colorSpeed = 0.8f;
								}
								else if (!zx.motherBrain.enemyScripts[i].isMelee)
								{
									zx.motherBrain.enemyScripts[i].myTarget = zx.myTransform;
									zx.motherBrain.enemyScripts[i].myTargetScript = zx;
									zx.motherBrain.enemyScripts[i].myAnimation.Play("idle");
									zx.motherBrain.enemyScripts[i].activateColors();
									zx.motherBrain.enemyScripts[i].myRenderer.material.color = new Color(0.7f, 0.25f, 0.25f);
									zx.motherBrain.enemyScripts[i].colorSpeed = 0.8f;
								}
							}
						}
						yield return new WaitForSeconds(0.12f);
						zx.motherBrain.cameraShaker.Stop("shake");
						zx.motherBrain.cameraShaker.Play("shake");
						zx.myEffects[3].activate(zx.myTransform.position, null);
						yield return new WaitForSeconds(0.58f);
						zx.noHitReact = false;
						zx.motherBrain.disableSpecials = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 5)
					{
						// Sets the buff and returns right away, with no animation or pause.
						zx.buffs[11] = zx.motherBrain.buffDurations[11];
						zx.returnToNormal();
						zx.internalTimeCounter = 1f;
					}
				}
				else if (zx.characterClass == 3)
				{
					if (zx.abilities[zw] == 1)
					{
						zx.buffs[1] = zx.motherBrain.buffDurations[1];
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 2)
					{
						zx.buffs[8] = zx.motherBrain.buffDurations[8];
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 3)
					{
						if ((bool)zx.myTarget)
						{
							zx.specialAwaitingTarget = -1;
							zx.mySounds[7].Play();
							zx.myAnimation.Play("throw");
							// The projectile starts 0.35 in front of the character on the side it
							// faces.
							zx.myEffects[2].activate(zx.myTransform.position + new Vector3(zx.myTransform.localScale.x * 0.35f, 0f, 0f), zx.myTarget);
							yield return new WaitForSeconds(0.5f);
							zx.returnToNormal();
						}
						else
						{
							// With no target, the ability is not spent. specialAwaitingTarget
							// records which target to wait for, and -1 clears it once the ability
							// is cast.
							zx.specialAwaitingTarget = 1;
							zx.returnToNormal();
						}
					}
					else if (zx.abilities[zw] == 4)
					{
						if ((bool)zx.myTarget)
						{
							zx.specialAwaitingTarget = -1;
							zx.mySounds[7].Play();
							zx.myAnimation.Play("throw");
							zx.myEffects[5].activate(zx.myTransform.position + new Vector3(zx.myTransform.localScale.x * 0.35f, 0f, 0f), zx.myTarget);
							yield return new WaitForSeconds(0.5f);
							zx.returnToNormal();
						}
						else
						{
							zx.specialAwaitingTarget = 2;
							zx.returnToNormal();
						}
					}
					else if (zx.abilities[zw] == 5)
					{
						if ((bool)zx.myTarget)
						{
							zx.commandPending = true;
							zx.specialAwaitingTarget = -1;
							zx.mySounds[9].Play();
							zx.buffs[9] = zx.motherBrain.buffDurations[9];
							zx.myEffects[7].activate(zx.myTransform.position, null);
							zx.myEffects[8].activate(zx.myTransform.position, null);
							zx.myAnimation.Play("hide");
							// Invincible only during the 0.5 s vanish.
							zx.invincible = true;
							yield return new WaitForSeconds(0.5f);
							zx.invincible = false;
							// The target is rechecked after the vanish because it may have died
							// meanwhile.
							if (zx.myTargetEnemyScript && zx.myTarget && !(zx.myTargetEnemyScript.health <= 0))
							{
								// If the target is attacking this character, the character steps 1
								// unit to the target's far side first. The melee slot is then
								// released and requested again, and the character snaps to the new
								// movement target.
								if (zx.myTargetEnemyScript.myTarget == zx.myTransform && !(zx.myTransform.position.x >= zx.myTarget.position.x))
								{
									var behindPosition = zx.myTransform.position;
									behindPosition.x = zx.myTarget.position.x + 1;
									zx.myTransform.position = behindPosition;
								}
								else if (zx.myTargetEnemyScript.myTarget == zx.myTransform && !(zx.myTransform.position.x < zx.myTarget.position.x))
								{
									var behindPosition = zx.myTransform.position;
									behindPosition.x = zx.myTarget.position.x - 1;
									zx.myTransform.position = behindPosition;
								}
								zx.myTargetEnemyScript.purgePosition(zx.meleeSlot);
								zx.meleeSlot = zx.myTargetEnemyScript.requestPosition(zx.preferBack, zx);
								zx.findMovementTarget();
								zx.myTransform.position = zx.movementTarget;
								// Turns to face the target after the move. The health bar is
								// updated only when the scale actually changes.
								if (!(zx.myTarget.position.x >= zx.myTransform.position.x) && zx.myTransform.localScale.x != -1)
								{
									var localScale = zx.myTransform.localScale;
									localScale.x = -1f;
									zx.myTransform.localScale = localScale;
									zx.updateHealthBar(1);
								}
								else if (!(zx.myTarget.position.x <= zx.myTransform.position.x) && zx.myTransform.localScale.x != 1)
								{
									var localScale = zx.myTransform.localScale;
									localScale.x = 1f;
									zx.myTransform.localScale = localScale;
									zx.updateHealthBar(1);
								}
								zx.activateColors();
								zx.myRenderer.material.color = new Color(0f, 0f, 0f);
								zx.colorSpeed = 1.3f;
								// The large actionTimer value gives this character an immediate
								// action after reappearing.
								zx.actionTimer = 100;
							}
							else
							{
								zx.myAnimation.Play("idle");
								zx.activateColors();
								zx.myRenderer.material.color = new Color(0f, 0f, 0f);
								zx.colorSpeed = 1.3f;
							}
							zx.returnToNormal();
						}
						else
						{
							zx.specialAwaitingTarget = 2;
							zx.returnToNormal();
						}
					}
				}
				else if (zx.characterClass == 4)
				{
					if (zx.abilities[zw] == 1)
					{
						if ((bool)zx.myTarget)
						{
							// The impact point is captured before the pauses, so the blast lands
							// where the target stood at cast time even if the target moves or
							// dies.
							var impactPosition = zx.myTarget.position;
							zx.motherBrain.disableSpecials = true;
							zx.motherBrain.dimBackground = true;
							zx.specialAwaitingTarget = -1;
							zx.noHitReact = true;
							zx.myAnimation.Play("specialCast");
							zx.myWeaponAnimation.Stop();
							zx.myWeaponAnimation.Play("cast");
							zx.mySounds[4].Play();
							yield return new WaitForSeconds(0.35f);
							zx.myEffects[2].activate(impactPosition, null);
							yield return new WaitForSeconds(0.27f);
							zx.motherBrain.cameraShaker.Stop();
							zx.motherBrain.cameraShaker.Play("shake");
							// The follow-up effects and the damage box are centred on effect 2's
							// transform, so they follow wherever that effect ended up, not the
							// caster.
							zx.myEffects[3].activate(zx.myEffects[2].myTransform.position, null);
							zx.myEffects[4].activate(zx.myEffects[2].myTransform.position, null);
							for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
							{
								if (!zx.motherBrain.enemyScripts[i])
								{
									break;
								}
								if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myEffects[2].myTransform.position.x) >= 1.5f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myEffects[2].myTransform.position.z) >= 1f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
								{
									var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myEffects[2].myTransform.position).normalized;
									zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * 2 * zx.calculateCrit()), hitDirection * zx.impactForce * 2f, zx);
									if (zx.passives[3] == -1)
									{
										// The stun is only ever extended to 3 s, never shortened,
										// so a longer stun already running is kept.
										if (!(zx.motherBrain.enemyScripts[i].debuffs[3] > 3f))
										{
											zx.motherBrain.enemyScripts[i].debuffs[3] = 3f;
										}
									}
									else if (zx.passives[3] == 1)
									{
										zx.motherBrain.enemyScripts[i].debuffs[8] = zx.motherBrain.debuffDurations[8];
										// The damage-over-time strength is fixed now from power
										// and this enemy's damage multiplier. Later changes to
										// power do not alter a burn that is already running.
										zx.motherBrain.enemyScripts[i].meteorDotMagnitude = zx.motherBrain.debuffMagnitudes[8] * zx.power * 2 * zx.calculateDamageMultiplier(zx.motherBrain.enemyScripts[i]);
										zx.motherBrain.enemyScripts[i].debuffColor = new Color(0.6f, 0.22f, 0.22f);
										zx.motherBrain.enemyScripts[i].mostRecentDebuff = 8;
									}
								}
							}
							yield return new WaitForSeconds(0.14f);
							// A hit-stop: the 0.06 s pause lasts about 0.6 s of real time at
							// timeScale 0.1. Specials are re-enabled during it.
							Time.timeScale = 0.1f;
							zx.motherBrain.disableSpecials = false;
							yield return new WaitForSeconds(0.06f);
							Time.timeScale = 1f;
							yield return new WaitForSeconds(0.1f);
							zx.motherBrain.dimBackground = false;
							yield return new WaitForSeconds(0.4f);
							zx.noHitReact = false;
							zx.returnToNormal();
						}
						else
						{
							zx.specialAwaitingTarget = 0;
							zx.returnToNormal();
						}
					}
					else if (zx.abilities[zw] == 2)
					{
						zx.noHitReact = true;
						zx.mySounds[5].Play();
						zx.myAnimation.Play("specialCast");
						zx.myWeaponAnimation.Stop();
						zx.myWeaponAnimation.Play("cast");
						yield return new WaitForSeconds(0.2f);
						zx.myEffects[10].activate(new Vector3(0f, 4.2f, -7f), null);
						zx.myEffects[11].activate(new Vector3(0f, 4f, -6f), null);
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							// Hits every living, visible enemy with x below 10, with no range
							// check. Enemies at x ≥ 10 are treated as out of reach.
							if (!(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled && !(zx.motherBrain.enemyScripts[i].myTransform.position.x >= 10))
							{
								// The knockback always points along +x, whatever side the enemy is
								// on.
								zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * zx.calculateCrit()), new Vector3(1f, 0f, 0f) * zx.impactForce, zx);
								zx.motherBrain.enemyScripts[i].debuffs[10] = zx.motherBrain.debuffDurations[10];
								zx.motherBrain.enemyScripts[i].debuffColor = new Color(0.2f, 0.2f, 0.8f);
								zx.motherBrain.enemyScripts[i].mostRecentDebuff = 10;
							}
						}
						yield return new WaitForSeconds(0.6f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 3)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("specialCast");
						zx.myWeaponAnimation.Stop();
						zx.myWeaponAnimation.Play("cast");
						yield return new WaitForSeconds(0.2f);
						zx.mySounds[7].Play();
						zx.myEffects[10].activate(new Vector3(0f, 4.2f, -7f), null);
						zx.myEffects[12].activate(new Vector3(0f, 4.4f, -6f), null);
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled && !(zx.motherBrain.enemyScripts[i].myTransform.position.x >= 10))
							{
								zx.motherBrain.enemyScripts[i].debuffs[11] = zx.motherBrain.debuffDurations[11];
							}
						}
						yield return new WaitForSeconds(0.6f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 4)
					{
						if ((bool)zx.myTarget)
						{
							zx.motherBrain.disableSpecials = true;
							zx.specialAwaitingTarget = -1;
							zx.motherBrain.dimBackground = true;
							zx.noHitReact = true;
							zx.myAnimation.Play("specialCast");
							zx.myWeaponAnimation.Stop();
							zx.myWeaponAnimation.Play("cast");
							yield return new WaitForSeconds(0.2f);
							// The target is checked again after the pause because it may have died
							// or been cleared while the cast played.
							if (zx.myTarget && zx.myTargetEnemyScript)
							{
								zx.mySounds[6].Play();
								zx.myEffects[8].activate(zx.myTarget.position, null);
								zx.myEffects[9].activate(zx.myTarget.position, null);
								zx.motherBrain.cameraShaker.Stop();
								zx.motherBrain.cameraShaker.Play("shake");
								zx.myEffects[7].activate(zx.myTarget.position, zx.myTarget);
								var hitDirection = (zx.myTarget.position - zx.myTransform.position).normalized;
								zx.myTargetEnemyScript.takeDamage((int)(zx.power * zx.calculateCrit()), hitDirection * zx.impactForce, zx);
								zx.myTargetEnemyScript.debuffs[5] = zx.motherBrain.debuffDurations[9];
								zx.myTargetEnemyScript.debuffs[9] = zx.motherBrain.debuffDurations[9];
								zx.myTargetEnemyScript.debuffColor = new Color(0.6f, 0.15f, 0.15f);
								zx.myTargetEnemyScript.conflagDotMagnitude = zx.power * zx.motherBrain.debuffMagnitudes[9] * zx.calculateDamageMultiplier(zx.myTargetEnemyScript);
								zx.myTargetEnemyScript.mostRecentDebuff = 5;
							}
							yield return new WaitForSeconds(0.09f);
							Time.timeScale = 0.2f;
							yield return new WaitForSeconds(0.06f);
							Time.timeScale = 1f;
							zx.motherBrain.disableSpecials = false;
							yield return new WaitForSeconds(0.3f);
							zx.motherBrain.dimBackground = false;
							yield return new WaitForSeconds(0.2f);
							zx.noHitReact = false;
							zx.returnToNormal();
						}
						else
						{
							zx.specialAwaitingTarget = 2;
							zx.returnToNormal();
						}
					}
					else if (zx.abilities[zw] == 5)
					{
						zx.noHitReact = true;
						zx.motherBrain.disableSpecials = true;
						zx.motherBrain.dimBackground = true;
						zx.myAnimation.Play("specialCast");
						zx.myWeaponAnimation.Stop();
						zx.myWeaponAnimation.Play("cast");
						yield return new WaitForSeconds(0.12f);
						zx.activateColors();
						zx.myRenderer.material.color = new Color(0f, 0f, 0f);
						// A colorSpeed of 0 holds the black tint until it is raised to 2 after the
						// charge pause.
						zx.colorSpeed = 0;
						zx.mySounds[3].Play();
						zx.myEffects[16].activate(zx.myTransform.position, null);
						yield return new WaitForSeconds(0.26f);
						zx.colorSpeed = 2f;
						zx.motherBrain.cameraShaker.Stop();
						zx.motherBrain.cameraShaker.Play("shake");
						zx.myEffects[17].activate(zx.myTransform.position, null);
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myTransform.position.x) >= 2f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myTransform.position.z) >= 1.5f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myTransform.position).normalized;
								zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * 3 * zx.calculateCrit()), hitDirection * zx.impactForce * 2f, zx);
								// The stun is only raised to 1.7 s, never shortened. debuffs[4] is
								// set only when the stun is set here.
								if (!(zx.motherBrain.enemyScripts[i].debuffs[3] > 1.7f))
								{
									zx.motherBrain.enemyScripts[i].debuffs[3] = 1.7f;
									zx.motherBrain.enemyScripts[i].debuffs[4] = 0.2f;
								}
							}
						}
						yield return new WaitForSeconds(0.15f);
						Time.timeScale = 0.1f;
						// The 0.02 s pause lasts about 0.2 s of real time at timeScale 0.1.
						yield return new WaitForSeconds(0.02f);
						Time.timeScale = 1f;
						zx.motherBrain.disableSpecials = false;
						yield return new WaitForSeconds(0.3f);
						zx.motherBrain.dimBackground = false;
						yield return new WaitForSeconds(0.2f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
				}
				else if (zx.characterClass == 5)
				{
					if (zx.abilities[zw] == 1)
					{
						// Without both a target transform and its enemy script, the cast is held
						// as awaiting a target instead of being spent.
						if (!zx.myTarget || !zx.myTargetEnemyScript)
						{
							zx.specialAwaitingTarget = 0;
							zx.returnToNormal();
						}
						else
						{
							zx.specialAwaitingTarget = -1;
							zx.noHitReact = true;
							zx.myAnimation.Play("specialCast");
							zx.myWeaponAnimation.Stop();
							zx.myWeaponAnimation.Play("cast");
							yield return new WaitForSeconds(0.2f);
							zx.mySounds[4].Play();
							// Both checks are repeated after each pause because the target may be
							// gone by then.
							if (zx.myTarget && zx.myTargetEnemyScript)
							{
								zx.myEffects[4].activate(zx.myTarget.position, zx.myTarget);
								yield return new WaitForSeconds(0.6f);
								if (zx.myTarget && zx.myTargetEnemyScript)
								{
									var damageMultiplier = 1f;
									float hypotheticalHeal = 0;
									// Damage is multiplied by 1.4 when the passive is set and the
									// target carries debuffs 1, 5 or 13.
									if (zx.passives[2] != 0 && (zx.myTargetEnemyScript.debuffs[1] > 0 || zx.myTargetEnemyScript.debuffs[5] > 0 || !(zx.myTargetEnemyScript.debuffs[13] <= 0)))
									{
										damageMultiplier = 1.4f;
									}
									var hitDirection = (zx.myTarget.position - zx.myTransform.position).normalized;
									if (zx.passives[3] == 1)
									{
										// With this passive, the hit deals 1.4 × the base amount.
										// The heal below is worked out from the base amount
										// without that bonus. For example, power 50 gives 140
										// damage, while the heal is computed from 100.
										zx.myTargetEnemyScript.takeDamage((int)(damageMultiplier * zx.power * 1.4f * 2), hitDirection * zx.impactForce, zx);
										hypotheticalHeal = zx.myTargetEnemyScript.hypotheticalDamage((int)(damageMultiplier * zx.power * 2), zx);
									}
									else
									{
										zx.myTargetEnemyScript.takeDamage((int)(damageMultiplier * zx.power * 2), hitDirection * zx.impactForce, zx);
									}
									zx.motherBrain.dimBackground = false;
									zx.motherBrain.cameraShaker.Stop();
									zx.motherBrain.cameraShaker.Play("shake");
									// Keeps any longer debuff 1 already running and only raises a
									// shorter one to 0.9 s.
									if (!(zx.myTargetEnemyScript.debuffs[1] > 0.9f))
									{
										zx.myTargetEnemyScript.debuffs[1] = 0.9f;
									}
									// Picks the heal recipient: it starts with this character and
									// switches to any living party member with a lower health
									// fraction.
									zx.tempAllyScript = zx;
									for (int i = 0; i < zx.motherBrain.playerScripts.Length; i++)
									{
										if (zx.motherBrain.playerScripts[i] && !(zx.tempAllyScript.health / zx.tempAllyScript.maxHealth <= zx.motherBrain.playerScripts[i].health / zx.motherBrain.playerScripts[i].maxHealth) && !(zx.motherBrain.playerScripts[i].health <= 0))
										{
											zx.tempAllyScript = zx.motherBrain.playerScripts[i];
										}
									}
									zx.myEffects[5].activate(zx.myTarget.position + new Vector3(0f, 0.05f, -0.1f), zx.tempAllyScript.myTransform);
									// How much the heal carries depends on passives[3]: 1.4 ×
									// returnedDamage, the precomputed hypothetical value, or
									// returnedDamage unchanged. returnedDamage is read after the
									// takeDamage call above.
									if (zx.passives[3] == -1)
									{
										zx.myEffects[5].healAmount = zx.returnedDamage * 1.4f;
									}
									else if (zx.passives[3] == 1)
									{
										zx.myEffects[5].healAmount = hypotheticalHeal;
									}
									else
									{
										zx.myEffects[5].healAmount = zx.returnedDamage;
									}
									yield return new WaitForSeconds(0.1f);
								}
							}
							zx.noHitReact = false;
							zx.returnToNormal();
						}
					}
					else if (zx.abilities[zw] == 2)
					{
						if ((bool)zx.myTarget)
						{
							var plaguePosition = zx.myTarget.position;
							zx.specialAwaitingTarget = -1;
							zx.motherBrain.disableSpecials = true;
							zx.motherBrain.dimBackground = true;
							zx.noHitReact = true;
							zx.myAnimation.Play("specialCast");
							zx.myWeaponAnimation.Stop();
							zx.myWeaponAnimation.Play("cast");
							yield return new WaitForSeconds(0.2f);
							zx.mySounds[6].Play();
							zx.myEffects[9].activate(plaguePosition, null);
							zx.myEffects[10].activate(plaguePosition, null);
							zx.motherBrain.cameraShaker.Play("shake");
							for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
							{
								if (!zx.motherBrain.enemyScripts[i])
								{
									break;
								}
								if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - plaguePosition.x) >= 1.5f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - plaguePosition.z) >= 1f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
								{
									zx.motherBrain.enemyScripts[i].debuffs[15] = zx.motherBrain.debuffDurations[15];
									zx.motherBrain.enemyScripts[i].debuffColor = new Color(0.25f, 0.55f, 0.3f);
									// The plague's strength is fixed at cast time from power ×
									// debuffMagnitudes[15].
									zx.motherBrain.enemyScripts[i].plagueDotMagnitude = zx.power * zx.motherBrain.debuffMagnitudes[15];
									zx.motherBrain.enemyScripts[i].mostRecentDebuff = 15;
									// A nominal 1 damage with no push, applied after the plague is
									// set, so the debuff lands together with a registered hit.
									zx.motherBrain.enemyScripts[i].takeDamage(1, new Vector3(0f, 0f, 0f), zx);
								}
							}
							yield return new WaitForSeconds(0.3f);
							zx.motherBrain.dimBackground = false;
							zx.motherBrain.disableSpecials = false;
							yield return new WaitForSeconds(0.35f);
							zx.noHitReact = false;
							zx.returnToNormal();
						}
						else
						{
							zx.specialAwaitingTarget = 1;
							zx.returnToNormal();
						}
					}
					else if (zx.abilities[zw] == 3)
					{
						if ((bool)zx.myTarget)
						{
							zx.specialAwaitingTarget = -1;
							zx.noHitReact = true;
							zx.myAnimation.Play("specialCast");
							zx.myWeaponAnimation.Stop();
							zx.myWeaponAnimation.Play("cast");
							yield return new WaitForSeconds(0.2f);
							if (zx.myTarget && zx.myTargetEnemyScript)
							{
								zx.mySounds[7].Play();
								zx.myEffects[11].activate(zx.myTarget.position, zx.myTarget);
								zx.myTargetEnemyScript.debuffs[14] = zx.motherBrain.debuffDurations[14];
								zx.myTargetEnemyScript.debuffColor = new Color(0.55f, 0.21f, 0.55f);
								zx.myTargetEnemyScript.mostRecentDebuff = 14;
								zx.myTargetEnemyScript.takeDamage(1, new Vector3(0f, 0f, 0f), zx);
								yield return new WaitForSeconds(0.7f);
							}
							zx.noHitReact = false;
							zx.returnToNormal();
						}
						else
						{
							zx.specialAwaitingTarget = 1;
							zx.returnToNormal();
						}
					}
					else if (zx.abilities[zw] == 4)
					{
						zx.motherBrain.disableSpecials = true;
						zx.motherBrain.dimBackground = true;
						zx.noHitReact = true;
						zx.myAnimation.Play("specialCast");
						zx.mySounds[5].Play();
						zx.motherBrain.cameraShaker.Play("shake");
						zx.activateColors();
						zx.colorSpeed = 0.8f;
						zx.myRenderer.material.color = new Color(0f, 0f, 0f);
						yield return new WaitForSeconds(0.25f);
						zx.myEffects[7].activate(zx.myTransform.position, null);
						zx.myEffects[8].activate(zx.myTransform.position, null);
						yield return new WaitForSeconds(0.17f);
						zx.motherBrain.cameraShaker.Stop("shake");
						zx.motherBrain.cameraShaker.Play("shake");
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							// The ring layout goes from the centre outwards. The inner box (1.4 ×
							// 1) may kill outright or apply an 8 s debuff. The outer box (2.1 ×
							// 1.6) applies 6 s. Any other living non-boss enemy is feared for 4 s.
							// These boxes ignore aoeRadiusBonus.
							if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myTransform.position.x) >= 1.4f) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myTransform.position.z) >= 1f) && !(zx.motherBrain.enemyScripts[i].health <= 0) && !zx.motherBrain.enemyScripts[i].likeABoss && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								// Random.Range with ints excludes the upper bound, so this draws
								// 1–100 and the test passes 25% of the time. Enemies flagged
								// immuneToDeath never take the lethal hit.
								if (UnityEngine.Random.Range(1, 101) <= 25 && !zx.motherBrain.enemyScripts[i].immuneToDeath)
								{
									// An amount far beyond any plausible health, used to kill
									// outright.
									zx.motherBrain.enemyScripts[i].takeDamage(10000000, new Vector3(0f, 0f, 0f), zx);
								}
								else
								{
									zx.motherBrain.enemyScripts[i].debuffs[1] = 8;
									zx.motherBrain.enemyScripts[i].debuffColor = new Color(0.34f, 0.16f, 0.57f);
									zx.motherBrain.enemyScripts[i].mostRecentDebuff = 1;
								}
							}
							else if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myTransform.position.x) >= 2.1f) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myTransform.position.z) >= 1.6f) && !(zx.motherBrain.enemyScripts[i].health <= 0) && !zx.motherBrain.enemyScripts[i].likeABoss && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								zx.motherBrain.enemyScripts[i].debuffs[1] = 6;
								zx.motherBrain.enemyScripts[i].debuffColor = new Color(0.34f, 0.16f, 0.57f);
								zx.motherBrain.enemyScripts[i].mostRecentDebuff = 1;
							}
							else if (!(zx.motherBrain.enemyScripts[i].health <= 0) && !zx.motherBrain.enemyScripts[i].likeABoss)
							{
								zx.motherBrain.enemyScripts[i].debuffs[5] = 4;
								zx.motherBrain.enemyScripts[i].debuffColor = new Color(0.34f, 0.16f, 0.57f);
								zx.motherBrain.enemyScripts[i].mostRecentDebuff = 5;
								zx.motherBrain.enemyScripts[i].fearLocation = new Vector3(UnityEngine.Random.Range(-zx.motherBrain.edge + 0.7f, zx.motherBrain.edge - 0.7f), 0f, UnityEngine.Random.Range(zx.motherBrain.floor + 0.9f, zx.motherBrain.cieling - 0.8f));
								zx.motherBrain.enemyScripts[i].fearTimer = UnityEngine.Random.Range(0.6f, 1f);
							}
						}
						yield return new WaitForSeconds(0.55f);
						zx.motherBrain.dimBackground = false;
						zx.motherBrain.disableSpecials = false;
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 5)
					{
						if ((bool)zx.myTarget)
						{
							zx.specialAwaitingTarget = -1;
							zx.noHitReact = true;
							zx.myAnimation.Play("specialCast");
							zx.myWeaponAnimation.Stop();
							zx.myWeaponAnimation.Play("cast");
							yield return new WaitForSeconds(0.2f);
							if (zx.myTarget && zx.myTargetEnemyScript)
							{
								zx.mySounds[2].Play();
								zx.myEffects[2].activate(zx.myTarget.position, null);
								// Enemies flagged likeABoss still see the first effect but do not
								// get debuff 13.
								if (!zx.myTargetEnemyScript.likeABoss)
								{
									zx.myEffects[3].activate(zx.myTarget.position, zx.myTarget);
									zx.myTargetEnemyScript.debuffs[13] = zx.motherBrain.debuffDurations[13];
								}
								yield return new WaitForSeconds(0.6f);
							}
							zx.noHitReact = false;
							zx.returnToNormal();
						}
						else
						{
							zx.specialAwaitingTarget = 2;
							zx.returnToNormal();
						}
					}
				}
				else if (zx.characterClass == 6)
				{
					if (zx.abilities[zw] == 1)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("cast");
						zx.mySounds[5].Play();
						// With passives[3] = -1, the heal hits the whole party. Otherwise it goes
						// to the selected ally, or to this character when no ally is selected.
						if (zx.passives[3] == -1)
						{
							for (int i = 0; i < zx.motherBrain.playerScripts.Length; i++)
							{
								if (zx.motherBrain.playerScripts[i] && !(zx.motherBrain.playerScripts[i].health <= 0))
								{
									if (zx.passives[1] == 1)
									{
										// The heal is 300 + 2 × power, × 1.25 with passives[1] =
										// 1. For example, power 40 gives 380, or 475 with the
										// passive. The self-heal does not get the 1.25 bonus.
										zx.motherBrain.playerScripts[i].heal((int)((300f + zx.power * 2f) * 1.25f), zx);
									}
									else
									{
										zx.motherBrain.playerScripts[i].heal((int)(300f + zx.power * 2f), zx);
									}
									zx.myEffects[i + 1].activate(zx.motherBrain.playerScripts[i].myTransform.position, zx.motherBrain.playerScripts[i].myTransform);
								}
							}
						}
						else if ((bool)zx.myTarget)
						{
							zx.tempAllyScript = (PartyMember)zx.myTarget.GetComponent(typeof(PartyMember));
							if ((bool)zx.tempAllyScript && !(zx.tempAllyScript.health <= 0))
							{
								if (zx.passives[1] == 1)
								{
									zx.tempAllyScript.heal((int)((300f + zx.power * 2f) * 1.25f), zx);
								}
								else
								{
									zx.tempAllyScript.heal((int)(300f + zx.power * 2f), zx);
								}
							}
							// The effect is placed on the selected target even when the heal was
							// skipped because that ally is dead.
							zx.myEffects[1].activate(zx.myTarget.position, zx.myTarget);
						}
						else if (!(zx.health <= 0))
						{
							zx.heal((int)(300f + zx.power * 2f), zx);
							zx.myEffects[1].activate(zx.myTransform.position, zx.myTransform);
						}
						zx.colorSpeed = 1.1f;
						zx.activateColors();
						zx.myRenderer.material.color = new Color(1f, 1f, 1f);
						yield return new WaitForSeconds(0.7f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 2)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("cast");
						zx.mySounds[1].Play();
						zx.myEffects[8].activate(zx.myTransform.position, null);
						for (int i = 0; i < zx.motherBrain.playerScripts.Length; i++)
						{
							if (zx.motherBrain.playerScripts[i] && !(zx.motherBrain.playerScripts[i].health <= 0))
							{
								zx.motherBrain.playerScripts[i].buffs[19] = zx.motherBrain.buffDurations[19];
								zx.motherBrain.playerScripts[i].colorPulseTimer = 0.5f;
								zx.motherBrain.playerScripts[i].buffColor = new Color(0.25f, 0.45f, 0.25f);
								zx.motherBrain.playerScripts[i].mostRecentBuff = 19;
								zx.motherBrain.playerScripts[i].colorSpeed = 2f;
								zx.motherBrain.playerScripts[i].myRenderer.material.color = new Color(1f, 1f, 1f);
								zx.motherBrain.playerScripts[i].activateColors();
								if (zx.passives[1] == 1)
								{
									// The heal-over-time strength is fixed at cast time: 0.8 ×
									// power, or 1.0 × power with passives[1] = 1.
									zx.motherBrain.playerScripts[i].bardHotMagnitude = zx.power * 0.8f * 1.25f;
								}
								else
								{
									zx.motherBrain.playerScripts[i].bardHotMagnitude = zx.power * 0.8f;
								}
							}
						}
						yield return new WaitForSeconds(0.7f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 3)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("cast");
						zx.mySounds[2].Play();
						zx.myEffects[5].activate(zx.myTransform.position, null);
						for (int i = 0; i < zx.motherBrain.playerScripts.Length; i++)
						{
							if (zx.motherBrain.playerScripts[i] && !(zx.motherBrain.playerScripts[i].health <= 0))
							{
								zx.motherBrain.playerScripts[i].buffs[20] = zx.motherBrain.buffDurations[20];
								// With passives[1] = -1, this buff lasts 5 s longer than the base
								// duration.
								if (zx.passives[1] == -1)
								{
									zx.motherBrain.playerScripts[i].buffs[20] = zx.motherBrain.playerScripts[i].buffs[20] + 5;
								}
								zx.motherBrain.playerScripts[i].colorPulseTimer = 0.5f;
								zx.motherBrain.playerScripts[i].buffColor = new Color(0.3f, 0.3f, 0.45f);
								zx.motherBrain.playerScripts[i].mostRecentBuff = 20;
								zx.motherBrain.playerScripts[i].colorSpeed = 2f;
								zx.motherBrain.playerScripts[i].myRenderer.material.color = new Color(1f, 1f, 1f);
								zx.motherBrain.playerScripts[i].activateColors();
							}
						}
						yield return new WaitForSeconds(0.7f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 4)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("cast");
						zx.mySounds[3].Play();
						zx.myEffects[6].activate(zx.myTransform.position, null);
						for (int i = 0; i < zx.motherBrain.playerScripts.Length; i++)
						{
							if (zx.motherBrain.playerScripts[i] && !(zx.motherBrain.playerScripts[i].health <= 0))
							{
								zx.motherBrain.playerScripts[i].buffs[21] = zx.motherBrain.buffDurations[21];
								if (zx.passives[1] == -1)
								{
									zx.motherBrain.playerScripts[i].buffs[21] = zx.motherBrain.playerScripts[i].buffs[21] + 5;
								}
								zx.motherBrain.playerScripts[i].colorPulseTimer = 0.5f;
								zx.motherBrain.playerScripts[i].buffColor = new Color(0.45f, 0.3f, 0.3f);
								zx.motherBrain.playerScripts[i].mostRecentBuff = 21;
								zx.motherBrain.playerScripts[i].colorSpeed = 2f;
								zx.motherBrain.playerScripts[i].myRenderer.material.color = new Color(1f, 1f, 1f);
								zx.motherBrain.playerScripts[i].activateColors();
							}
						}
						yield return new WaitForSeconds(0.7f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 5)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("cast");
						zx.mySounds[4].Play();
						zx.myEffects[7].activate(zx.myTransform.position, null);
						for (int i = 0; i < zx.motherBrain.playerScripts.Length; i++)
						{
							// Resets the first three cooldowns for every living ally other than
							// this character.
							if (zx.motherBrain.playerScripts[i] && !(zx.motherBrain.playerScripts[i].health <= 0) && zx.motherBrain.playerScripts[i] != zx)
							{
								zx.motherBrain.playerScripts[i].remainingCooldowns[0] = 0;
								zx.motherBrain.playerScripts[i].remainingCooldowns[1] = 0;
								zx.motherBrain.playerScripts[i].remainingCooldowns[2] = 0;
								zx.motherBrain.playerScripts[i].myRenderer.material.color = new Color(1f, 1f, 1f);
								zx.motherBrain.playerScripts[i].activateColors();
								zx.motherBrain.playerScripts[i].colorSpeed = 1.5f;
							}
						}
						yield return new WaitForSeconds(0.7f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
				}
				else if (zx.characterClass == 7)
				{
					if (zx.abilities[zw] == 1)
					{
						zx.noHitReact = true;
						zx.mySounds[5].Play();
						zx.myAnimation.Play("enrage");
						zx.myEffects[2].activate(zx.myTransform.position + new Vector3(0f, 0.15f, -0.3f), null);
						zx.buffs[15] = zx.motherBrain.buffDurations[15];
						zx.colorPulseTimer = 0;
						zx.buffColor = new Color(0.76f, 0.34f, 0.34f);
						zx.mostRecentBuff = 15;
						yield return new WaitForSeconds(0.83f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 2)
					{
						zx.noHitReact = true;
						zx.mySounds[5].Play();
						zx.myAnimation.Play("enrage");
						zx.myEffects[4].activate(zx.myTransform.position + new Vector3(0f, 0.15f, -0.3f), null);
						zx.buffs[17] = zx.motherBrain.buffDurations[17];
						zx.colorPulseTimer = 0;
						zx.buffColor = new Color(0.76f, 0.34f, 0.34f);
						zx.mostRecentBuff = 17;
						yield return new WaitForSeconds(0.83f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 3)
					{
						zx.commandPending = true;
						zx.motherBrain.disableSpecials = true;
						zx.noHitReact = true;
						// Speeds up the attack animation for the spin and sets it back to 1 after
						// the last pause.
						zx.basicAction.speed = 1.8f;
						zx.myAnimation.Play("attack");
						zx.mySounds[8].Play();
						zx.motherBrain.cameraShaker.Stop();
						zx.motherBrain.cameraShaker.Play("shake");
						zx.myEffects[7].activate(zx.myTransform.position, null);
						yield return new WaitForSeconds(0.04f);
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myTransform.position.x) >= 1.5f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myTransform.position.z) >= 1f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myTransform.position).normalized;
								zx.bardCoefficient = 0.75f;
								zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * 0.75f * zx.calculateCrit()), hitDirection * zx.impactForce, zx);
								zx.bardCoefficient = 1f;
							}
						}
						yield return new WaitForSeconds(0.15f);
						var flippedScale = zx.myTransform.localScale;
						flippedScale.x = -zx.myTransform.localScale.x;
						zx.myTransform.localScale = flippedScale;
						zx.updateHealthBar(1);
						zx.motherBrain.cameraShaker.Stop();
						zx.motherBrain.cameraShaker.Play("shake");
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myTransform.position.x) >= 1.5f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myTransform.position.z) >= 1f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myTransform.position).normalized;
								zx.bardCoefficient = 0.75f;
								zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * 0.75f * zx.calculateCrit()), hitDirection * zx.impactForce, zx);
								zx.bardCoefficient = 1f;
							}
						}
						yield return new WaitForSeconds(0.15f);
						// Stopping before playing restarts the attack clip for the second pair of
						// hits.
						zx.myAnimation.Stop("attack");
						zx.myAnimation.Play("attack");
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myTransform.position.x) >= 1.5f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myTransform.position.z) >= 1f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myTransform.position).normalized;
								zx.bardCoefficient = 0.75f;
								zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * 0.75f * zx.calculateCrit()), hitDirection * zx.impactForce, zx);
								zx.bardCoefficient = 1f;
							}
						}
						yield return new WaitForSeconds(0.15f);
						flippedScale = zx.myTransform.localScale;
						flippedScale.x = -zx.myTransform.localScale.x;
						zx.myTransform.localScale = flippedScale;
						zx.updateHealthBar(1);
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myTransform.position.x) >= 1.5f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myTransform.position.z) >= 1f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myTransform.position).normalized;
								zx.bardCoefficient = 0.75f;
								zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * 0.75f * zx.calculateCrit()), hitDirection * zx.impactForce, zx);
								zx.bardCoefficient = 1f;
								// Only the final hit applies the stun, and it never shortens a
								// longer one already running.
								if (!(zx.motherBrain.enemyScripts[i].debuffs[3] > 1.7f))
								{
									zx.motherBrain.enemyScripts[i].debuffs[3] = 1.7f;
									zx.motherBrain.enemyScripts[i].debuffs[4] = 0.2f;
								}
							}
						}
						zx.commandPending = false;
						yield return new WaitForSeconds(0.34f);
						zx.basicAction.speed = 1f;
						zx.noHitReact = false;
						zx.returnToNormal();
						zx.motherBrain.disableSpecials = false;
					}
					else if (zx.abilities[zw] == 4)
					{
						// This sets a fixed 500, not the duration table value used by the other
						// branches.
						zx.buffs[1] = 500;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 5)
					{
						if ((bool)zx.myTarget)
						{
							zx.motherBrain.disableSpecials = true;
							zx.motherBrain.dimBackground = true;
							zx.noHitReact = true;
							zx.specialAwaitingTarget = -1;
							zx.AIState = 3;
							zx.myAnimation.Play("leap");
							// The destination is fixed at the moment of casting and does not
							// follow the target afterwards.
							zx.pounceDestination = zx.myTarget.position;
							// The speed is chosen so the leap covers the distance in about 0.467
							// s, just before pounceTimer's 0.5 s runs out. For example, a 2.8 unit
							// jump gives 6 units/s. This branch yields nothing; the leap is
							// handled by AIState 3 elsewhere, and the flags set here are cleared
							// there.
							zx.pounceSpeed = Vector3.Distance(zx.myTransform.position, zx.pounceDestination) / 0.46666f;
							zx.pounceTimer = 0.5f;
							zx.invincible = true;
							zx.commandPending = true;
						}
						else
						{
							zx.specialAwaitingTarget = 2;
							zx.returnToNormal();
						}
					}
				}
				else if (zx.characterClass == 8)
				{
					if (zx.abilities[zw] == 1)
					{
						// Checks for at least one living, visible enemy with x below 10 before
						// starting. Otherwise the flurry is skipped without setting any of its
						// flags.
						var enemyInReach = false;
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (zx.motherBrain.enemyScripts[i] && !(zx.motherBrain.enemyScripts[i].health <= 0) && !(zx.motherBrain.enemyScripts[i].myTransform.position.x >= 10) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								enemyInReach = true;
								break;
							}
							if (zx.motherBrain.enemyScripts[i] == null)
							{
								break;
							}
						}
						if (enemyInReach)
						{
							zx.invincible = true;
							zx.motherBrain.dimBackground = true;
							zx.motherBrain.disableSpecials = true;
							zx.basicAction.speed = 20f;
							// The whole flurry runs at a tenth of normal speed. Each 0.0115 s
							// pause below lasts about 0.115 s of real time, and each 0.024 s gap
							// lasts about 0.24 s.
							Time.timeScale = 0.1f;
							var strikes = 0;
							var startPosition = zx.myTransform.position;
							// Repeats passes over the enemies until three strikes have landed or
							// nothing is left in reach. One pass can strike several enemies, so
							// strikes can pass 3 before this condition is checked again.
							while (strikes < 3 && enemyInReach)
							{
								for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
								{
									if (!zx.motherBrain.enemyScripts[i])
									{
										break;
									}
									if (!(zx.motherBrain.enemyScripts[i].health <= 0 || !zx.motherBrain.enemyScripts[i].myRenderer.enabled || zx.motherBrain.enemyScripts[i].myTransform.position.x >= 10))
									{
										// Strikes with even counts use effect 1 and odd counts use
										// effect 2, so the effects alternate.
										if (strikes == 0 || strikes == 2 || strikes == 4)
										{
											zx.myEffects[1].activate(zx.myTransform.position, null);
										}
										else
										{
											zx.myEffects[2].activate(zx.myTransform.position, null);
										}
										zx.mySounds[5].Play();
										// Random.Range(0, 2) returns 0 or 1. So an enemy left of x
										// = -2 uses meleePositions[1], one right of x = 2 always
										// uses meleePositions[0], and one in between picks at
										// random.
										if (UnityEngine.Random.Range(0, 2) == 0 && zx.motherBrain.enemyScripts[i].myTransform.position.x > -2 || !(zx.motherBrain.enemyScripts[i].myTransform.position.x <= 2))
										{
											zx.myTransform.position = zx.motherBrain.enemyScripts[i].myTransform.position + zx.motherBrain.enemyScripts[i].meleePositions[0];
										}
										else
										{
											zx.myTransform.position = zx.motherBrain.enemyScripts[i].myTransform.position + zx.motherBrain.enemyScripts[i].meleePositions[1];
										}
										if (!(zx.motherBrain.enemyScripts[i].myTransform.position.x >= zx.myTransform.position.x) && zx.myTransform.localScale.x != -1)
										{
											var localScale = zx.myTransform.localScale;
											localScale.x = -1f;
											zx.myTransform.localScale = localScale;
											zx.updateHealthBar(1);
										}
										else if (!(zx.motherBrain.enemyScripts[i].myTransform.position.x < zx.myTransform.position.x) && zx.myTransform.localScale.x != 1)
										{
											var localScale = zx.myTransform.localScale;
											localScale.x = 1f;
											zx.myTransform.localScale = localScale;
											zx.updateHealthBar(1);
										}
										// Clearing alpha while activateColors and alphaAnim run
										// makes the teleport show as a fade back in.
										zx.myRenderer.material.color = new Color(1f, 1f, 1f, 0f);
										zx.colorSpeed = 4f;
										zx.activateColors();
										zx.alphaAnim = true;
										zx.myAnimation.Stop("attack");
										zx.myAnimation.Play("attack");
										zx.myAnimation.Play("select");
										yield return new WaitForSeconds(0.0115f);
										if (zx.passives[3] == -1)
										{
											var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myTransform.position).normalized;
											// With this passive, strikes deal 1.5 × 1.5 = 2.25 ×
											// power before crit. Otherwise they deal 1.5 ×.
											zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * 1.5f * 1.5f * zx.calculateCrit()), hitDirection * zx.impactForce, zx);
										}
										else
										{
											var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myTransform.position).normalized;
											zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * 1.5f * zx.calculateCrit()), hitDirection * zx.impactForce, zx);
										}
										if (zx.passives[3] == 1)
										{
											zx.motherBrain.enemyScripts[i].debuffs[10] = 6f;
										}
										zx.myEffects[3].activate(zx.motherBrain.enemyScripts[i].myTransform.position + new Vector3(0f, 0f, -0.05f), null);
										zx.mySounds[6].Play();
										strikes++;
										yield return new WaitForSeconds(0.024f);
									}
									// When no enemies are active, strikes is forced to 3 so the
									// outer loop ends after this pass.
									if (zx.motherBrain.activeEnemies <= 0)
									{
										strikes = 3;
									}
								}
								// Checks reach again after every pass, because earlier strikes may
								// have killed every enemy the flurry could still hit.
								enemyInReach = false;
								for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
								{
									if (zx.motherBrain.enemyScripts[i] && !(zx.motherBrain.enemyScripts[i].health <= 0) && !(zx.motherBrain.enemyScripts[i].myTransform.position.x >= 10) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
									{
										enemyInReach = true;
										break;
									}
									if (zx.motherBrain.enemyScripts[i] == null)
									{
										break;
									}
								}
							}
							zx.myEffects[1].activate(zx.myTransform.position, null);
							zx.mySounds[5].Play();
							// Returns to the spot held before the flurry and resets movementTarget
							// to it, so the character does not walk back to the last enemy it
							// struck.
							zx.myTransform.position = startPosition;
							zx.movementTarget = zx.myTransform.position;
							zx.myRenderer.material.color = new Color(1f, 1f, 1f, 0f);
							zx.colorSpeed = 4f;
							zx.activateColors();
							zx.alphaAnim = true;
							zx.myAnimation.Play("powerUp");
							yield return new WaitForSeconds(0.03f);
							// Normal time is restored only after the 0.03 s pause, which lasts
							// about 0.3 s of real time.
							Time.timeScale = 1f;
							zx.motherBrain.dimBackground = false;
							zx.motherBrain.disableSpecials = false;
							zx.invincible = false;
							zx.returnToNormal();
						}
						else
						{
							zx.returnToNormal();
						}
					}
					else if (zx.abilities[zw] == 2)
					{
						zx.motherBrain.disableSpecials = true;
						zx.motherBrain.dimBackground = true;
						zx.noHitReact = true;
						zx.mySounds[7].Play();
						// The black tint is set before slowing time. activateColors runs only
						// after time returns to normal, so it fades back from black.
						zx.myRenderer.material.color = new Color(0f, 0f, 0f);
						zx.myEffects[4].activate(zx.myTransform.position, null);
						zx.buffs[23] = zx.motherBrain.buffDurations[23];
						// The 0.07 s pause lasts about 0.7 s of real time at timeScale 0.1.
						Time.timeScale = 0.1f;
						zx.motherBrain.cameraShaker.Stop("powerUpShake");
						zx.motherBrain.cameraShaker.Play("powerUpShake");
						yield return new WaitForSeconds(0.07f);
						Time.timeScale = 1f;
						zx.activateColors();
						zx.motherBrain.disableSpecials = false;
						zx.motherBrain.dimBackground = false;
						zx.colorPulseTimer = 0;
						zx.buffColor = new Color(0.34f, 0.34f, 0.75f);
						zx.mostRecentBuff = 23;
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 3)
					{
						zx.noHitReact = true;
						zx.motherBrain.disableSpecials = true;
						zx.motherBrain.dimBackground = true;
						zx.basicAction.speed = 1f;
						zx.myAnimation.Stop("attack");
						zx.myAnimation.Play("attack");
						zx.activateColors();
						zx.myRenderer.material.color = new Color(1f, 1f, 1f);
						zx.colorSpeed = 2f;
						yield return new WaitForSeconds(0.2f);
						zx.mySounds[8].Play();
						yield return new WaitForSeconds(0.08f);
						zx.myEffects[5].activate(zx.myTransform.position, null);
						zx.myEffects[6].activate(zx.myTransform.position, null);
						zx.myEffects[7].activate(zx.myTransform.position, null);
						yield return new WaitForSeconds(0.12f);
						zx.colorSpeed = 2f;
						zx.motherBrain.cameraShaker.Stop();
						zx.motherBrain.cameraShaker.Play("shake");
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.x - zx.myTransform.position.x) >= 2f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(Mathf.Abs(zx.motherBrain.enemyScripts[i].myTransform.position.z - zx.myTransform.position.z) >= 1.5f + zx.motherBrain.enemyScripts[i].aoeRadiusBonus) && !(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myTransform.position).normalized;
								zx.motherBrain.enemyScripts[i].takeDamage((int)(zx.power * 1.5f * zx.calculateCrit()), hitDirection * zx.impactForce * 3f, zx);
								// The stun is only raised to 3 s, never shortened.
								if (!(zx.motherBrain.enemyScripts[i].debuffs[3] > 3f))
								{
									zx.motherBrain.enemyScripts[i].debuffs[3] = 3f;
									zx.motherBrain.enemyScripts[i].debuffs[4] = 0.2f;
								}
							}
						}
						yield return new WaitForSeconds(0.05f);
						// A very short hit-stop: the 0.008 s pause lasts about 0.16 s of real time
						// at timeScale 0.05.
						Time.timeScale = 0.05f;
						yield return new WaitForSeconds(0.008f);
						Time.timeScale = 1f;
						yield return new WaitForSeconds(0.3f);
						zx.motherBrain.dimBackground = false;
						yield return new WaitForSeconds(0.2f);
						zx.motherBrain.disableSpecials = false;
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 4)
					{
						zx.buffs[1] = zx.motherBrain.buffDurations[1];
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 5)
					{
						zx.motherBrain.disableSpecials = true;
						zx.motherBrain.dimBackground = true;
						zx.noHitReact = true;
						zx.mySounds[9].Play();
						zx.myRenderer.material.color = new Color(0f, 0f, 0f);
						zx.myEffects[8].activate(zx.myTransform.position, null);
						zx.buffs[24] = zx.motherBrain.buffDurations[24];
						Time.timeScale = 0.1f;
						zx.motherBrain.cameraShaker.Stop("powerUpShake");
						zx.motherBrain.cameraShaker.Play("powerUpShake");
						yield return new WaitForSeconds(0.07f);
						Time.timeScale = 1f;
						zx.activateColors();
						zx.motherBrain.disableSpecials = false;
						zx.motherBrain.dimBackground = false;
						zx.colorPulseTimer = 0;
						zx.buffColor = new Color(0.54f, 0.54f, 0.54f);
						zx.mostRecentBuff = 24;
						zx.noHitReact = false;
						zx.returnToNormal();
					}
				}
				else if (zx.characterClass == 9)
				{
					if (zx.abilities[zw] == 1)
					{
						if ((bool)zx.myTarget)
						{
							zx.specialAwaitingTarget = -1;
							zx.myAnimation.Play("specialShot");
							zx.mySounds[11].Play();
							// Shots start 0.4 in front of the character on the side it faces,
							// because localScale.x is ±1.
							zx.myEffects[5].activate(zx.myTransform.position + new Vector3(zx.myTransform.localScale.x * 0.4f, 0f, -0.1f), zx.myTarget);
							yield return new WaitForSeconds(0.4f);
							zx.returnToNormalFromShot();
						}
						else
						{
							zx.specialAwaitingTarget = 0;
							zx.returnToNormalFromShot();
						}
					}
					else if (zx.abilities[zw] == 2)
					{
						if ((bool)zx.myTarget)
						{
							zx.specialAwaitingTarget = -1;
							zx.myAnimation.Play("specialShot");
							zx.mySounds[11].Play();
							zx.myEffects[8].activate(zx.myTransform.position + new Vector3(zx.myTransform.localScale.x * 0.4f, 0f, -0.1f), zx.myTarget);
							yield return new WaitForSeconds(0.4f);
							zx.returnToNormalFromShot();
						}
						else
						{
							zx.specialAwaitingTarget = 1;
							zx.returnToNormalFromShot();
						}
					}
					else if (zx.abilities[zw] == 3)
					{
						if ((bool)zx.myTarget)
						{
							zx.specialAwaitingTarget = -1;
							zx.myAnimation.Play("specialShot");
							zx.mySounds[11].Play();
							zx.myEffects[3].activate(zx.myTransform.position + new Vector3(zx.myTransform.localScale.x * 0.4f, 0f, -0.1f), zx.myTarget);
							yield return new WaitForSeconds(0.4f);
							zx.returnToNormalFromShot();
						}
						else
						{
							zx.specialAwaitingTarget = 1;
							zx.returnToNormalFromShot();
						}
					}
					else if (zx.abilities[zw] == 4)
					{
						zx.invincible = true;
						zx.motherBrain.dimBackground = true;
						zx.motherBrain.disableSpecials = true;
						zx.specialAction.speed = 30f;
						// At timeScale 0.1, each 0.01 s pause between shots lasts about 0.1 s of
						// real time. specialAction.speed 30 keeps the shot animation ahead of the
						// slowed time.
						Time.timeScale = 0.1f;
						var shotFired = false;
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled)
							{
								shotFired = true;
								zx.myAnimation.Stop("specialShot");
								zx.myAnimation.Play("specialShot");
								zx.mySounds[11].Play();
								// Turns the character to face each enemy before firing. The health
								// bar is updated after every flip.
								if (zx.myTransform.position.x < zx.motherBrain.enemyScripts[i].myTransform.position.x && zx.myTransform.localScale.x != 1)
								{
									var localScale = zx.myTransform.localScale;
									localScale.x = 1f;
									zx.myTransform.localScale = localScale;
									zx.updateHealthBar(1);
								}
								else if (zx.myTransform.position.x > zx.motherBrain.enemyScripts[i].myTransform.position.x && zx.myTransform.localScale.x != -1)
								{
									var localScale = zx.myTransform.localScale;
									localScale.x = -1f;
									zx.myTransform.localScale = localScale;
									zx.updateHealthBar(1);
								}
								// whichVolley cycles through effects 18, 19 and 20, so three shots
								// in flight never reuse the same effect object.
								zx.myEffects[zx.whichVolley].activate(zx.myTransform.position + new Vector3(zx.myTransform.localScale.x * 0.4f, 0f, -0.1f), zx.motherBrain.enemyScripts[i].myTransform);
								zx.whichVolley++;
								if (zx.whichVolley == 21)
								{
									zx.whichVolley = 18;
								}
								yield return new WaitForSeconds(0.01f);
							}
						}
						// The closing pause happens only if a shot was fired. With no living,
						// visible enemy, everything is restored at once.
						if (shotFired)
						{
							yield return new WaitForSeconds(0.06f);
						}
						zx.specialAction.speed = 1f;
						Time.timeScale = 1f;
						zx.invincible = false;
						zx.motherBrain.dimBackground = false;
						zx.motherBrain.disableSpecials = false;
						zx.returnToNormalFromShot();
					}
					else if (zx.abilities[zw] == 5)
					{
						if ((bool)zx.myTarget)
						{
							zx.specialAwaitingTarget = -1;
							zx.myAnimation.Play("specialShot");
							zx.mySounds[11].Play();
							zx.myEffects[7].activate(zx.myTransform.position + new Vector3(zx.myTransform.localScale.x * 0.4f, 0f, -0.1f), zx.myTarget);
							yield return new WaitForSeconds(0.4f);
							zx.returnToNormalFromShot();
						}
						else
						{
							zx.specialAwaitingTarget = 2;
							zx.returnToNormalFromShot();
						}
					}
				}
				else if (zx.characterClass == 10)
				{
					if (zx.abilities[zw] == 1)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("specialCast");
						var weakest = 0;
						// Scans a fixed four slots. Whenever the current pick is missing or dead,
						// the next index replaces it, so a living member is found even if slot 0
						// is empty. Otherwise a living member with a lower health fraction takes
						// over.
						for (int i = 0; i < 4; i++)
						{
							if (zx.motherBrain.playerScripts[weakest] == null || !(zx.motherBrain.playerScripts[weakest].health > 0))
							{
								weakest = i;
							}
							else if ((bool)zx.motherBrain.playerScripts[i] && (bool)zx.motherBrain.playerScripts[weakest] && !(zx.motherBrain.playerScripts[i].health / zx.motherBrain.playerScripts[i].maxHealth >= zx.motherBrain.playerScripts[weakest].health / zx.motherBrain.playerScripts[weakest].maxHealth) && !(zx.motherBrain.playerScripts[i].health <= 0))
							{
								weakest = i;
							}
						}
						if (zx.passives[1] == -1)
						{
							// The heal is 250 + 4 × power, scaled by 1.2 with this passive. For
							// example, power 30 gives 370, or 444 with the passive.
							zx.motherBrain.playerScripts[weakest].heal((int)((250f + zx.power * 4f) * 1.2f), zx);
						}
						else
						{
							zx.motherBrain.playerScripts[weakest].heal((int)(250f + zx.power * 4f), zx);
						}
						if (zx.passives[3] == 1)
						{
							zx.motherBrain.playerScripts[weakest].buffs[26] = zx.motherBrain.buffDurations[26];
							zx.motherBrain.playerScripts[weakest].colorPulseTimer = 0;
							zx.motherBrain.playerScripts[weakest].buffColor = new Color(0.34f, 0.34f, 0.75f);
							zx.motherBrain.playerScripts[weakest].mostRecentBuff = 26;
						}
						else if (zx.passives[3] == -1)
						{
							zx.motherBrain.playerScripts[weakest].buffs[27] = zx.motherBrain.buffDurations[27];
							zx.motherBrain.playerScripts[weakest].colorPulseTimer = 0;
							zx.motherBrain.playerScripts[weakest].buffColor = new Color(0.75f, 0.34f, 0.34f);
							zx.motherBrain.playerScripts[weakest].mostRecentBuff = 27;
						}
						zx.mySounds[5].Play();
						zx.myEffects[1].activate(zx.motherBrain.playerScripts[weakest].myTransform.position, zx.motherBrain.playerScripts[weakest].myTransform);
						zx.colorSpeed = 1.1f;
						zx.activateColors();
						zx.myRenderer.material.color = new Color(1f, 1f, 1f);
						yield return new WaitForSeconds(0.6f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 2)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("specialCast");
						zx.buffs[29] = zx.motherBrain.buffDurations[29];
						zx.colorPulseTimer = 0;
						zx.buffColor = new Color(0.5f, 0.5f, 0.25f);
						zx.mostRecentBuff = 29;
						zx.mySounds[10].Play();
						zx.myEffects[14].activate(zx.myTransform.position, zx.myTransform);
						yield return new WaitForSeconds(0.6f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 3)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("specialCast");
						zx.buffs[28] = zx.motherBrain.buffDurations[28];
						zx.colorPulseTimer = 0;
						zx.buffColor = new Color(0.5f, 0.5f, 0.25f);
						zx.mostRecentBuff = 28;
						zx.myEffects[7].activate(zx.myTransform.position, zx.myTransform);
						zx.mySounds[7].Play();
						yield return new WaitForSeconds(0.6f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 4)
					{
						zx.noHitReact = true;
						zx.myAnimation.Play("specialCast");
						for (int i = 0; i < zx.motherBrain.playerScripts.Length; i++)
						{
							// Every living ally other than this character gets this protector link
							// and the buff.
							if (zx.motherBrain.playerScripts[i] && !(zx.motherBrain.playerScripts[i].health <= 0) && zx.motherBrain.playerScripts[i] != zx)
							{
								zx.motherBrain.playerScripts[i].myProtector = zx;
								zx.motherBrain.playerScripts[i].buffs[30] = zx.motherBrain.buffDurations[30];
								zx.motherBrain.playerScripts[i].colorPulseTimer = 0.5f;
								zx.motherBrain.playerScripts[i].buffColor = new Color(0.5f, 0.5f, 0.3f);
								zx.motherBrain.playerScripts[i].mostRecentBuff = 30;
								zx.motherBrain.playerScripts[i].colorSpeed = 2f;
								zx.motherBrain.playerScripts[i].myRenderer.material.color = new Color(1f, 1f, 1f);
								zx.motherBrain.playerScripts[i].activateColors();
								// The effect slots used here are offset by 8 per party index, so
								// members 0–3 use effects 8–11.
								zx.myEffects[i + 8].activate(zx.motherBrain.playerScripts[i].myTransform.position, zx.motherBrain.playerScripts[i].myTransform);
							}
						}
						zx.mySounds[8].Play();
						zx.colorSpeed = 1.1f;
						zx.activateColors();
						zx.myRenderer.material.color = new Color(1f, 1f, 1f);
						yield return new WaitForSeconds(0.6f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
					else if (zx.abilities[zw] == 5)
					{
						zx.motherBrain.cameraShaker.Stop();
						zx.motherBrain.cameraShaker.Play("shake");
						zx.noHitReact = true;
						zx.myAnimation.Play("specialCast");
						zx.motherBrain.disableSpecials = true;
						zx.motherBrain.dimBackground = true;
						yield return new WaitForSeconds(0.12f);
						zx.myEffects[2].activate(zx.myTransform.position, null);
						zx.mySounds[6].Play();
						// The 0.01 s pause lasts about 0.1 s of real time at timeScale 0.1.
						Time.timeScale = 0.1f;
						yield return new WaitForSeconds(0.01f);
						Time.timeScale = 1f;
						// The flash is placed at a fixed world position, not relative to the
						// caster.
						zx.motherBrain.fullScreenFlash.activate(new Vector3(0f, 4.2f, -7f), null);
						for (int i = 0; i < zx.motherBrain.playerScripts.Length; i++)
						{
							if (zx.motherBrain.playerScripts[i] && !(zx.motherBrain.playerScripts[i].health <= 0))
							{
								if (zx.passives[1] == -1)
								{
									zx.motherBrain.playerScripts[i].heal((int)((250f + zx.power * 4f) * 1.2f), zx);
								}
								else
								{
									zx.motherBrain.playerScripts[i].heal((int)(250f + zx.power * 4f), zx);
								}
								// The per-member heal effects start at index 3, one for each party
								// slot.
								zx.myEffects[i + 3].activate(zx.motherBrain.playerScripts[i].myTransform.position, zx.motherBrain.playerScripts[i].myTransform);
							}
						}
						zx.motherBrain.cameraShaker.Stop();
						zx.motherBrain.cameraShaker.Play("shake");
						for (int i = 0; i < zx.motherBrain.enemyScripts.Length; i++)
						{
							if (!zx.motherBrain.enemyScripts[i])
							{
								break;
							}
							if (!(zx.motherBrain.enemyScripts[i].health <= 0) && zx.motherBrain.enemyScripts[i].myRenderer.enabled && !(zx.motherBrain.enemyScripts[i].myTransform.position.x >= 10))
							{
								// tauntable is switched off only for this 1-damage knock, so the
								// hit does not redirect the enemy. It is restored afterwards.
								var wasTauntable = zx.motherBrain.enemyScripts[i].tauntable;
								var hitDirection = (zx.motherBrain.enemyScripts[i].myTransform.position - zx.myTransform.position).normalized;
								zx.motherBrain.enemyScripts[i].tauntable = false;
								zx.motherBrain.enemyScripts[i].takeDamage(1, hitDirection * zx.impactForce * 3f, zx);
								// The stun is only raised to 3.5 s, never shortened.
								if (!(zx.motherBrain.enemyScripts[i].debuffs[3] > 3.5f))
								{
									zx.motherBrain.enemyScripts[i].debuffs[3] = 3.5f;
									zx.motherBrain.enemyScripts[i].debuffs[4] = 0.2f;
								}
								zx.motherBrain.enemyScripts[i].tauntable = wasTauntable;
							}
						}
						yield return new WaitForSeconds(0.3f);
						zx.motherBrain.disableSpecials = false;
						zx.motherBrain.dimBackground = false;
						yield return new WaitForSeconds(0.3f);
						zx.noHitReact = false;
						zx.returnToNormal();
					}
				}
			}
		}
	}
	public virtual IEnumerator performSpecial(int whichSpecial) { return new dv(whichSpecial, this).GetEnumerator(); }
}
