/*
 * Runs a party member's combat actions as Unity coroutines. processAction plays one basic attack,
 * pounceAttack resolves an area hit around the member, and processSpecialAction runs a special
 * chosen by characterClass and slot. The three share instance state: midAction marks a running
 * action, AIState routes which finisher runs, buffs and passives pick damage and effects, and
 * meleeOffset and basicAction time the swing. Several specials only grant entries in buffs, and a
 * later processAction call reads those entries to pick a buffed opening and then spends the buff
 * in its finisher. Many hits set Time.timeScale and motherBrain.dimBackground for a moment and put
 * them back after a wait, and every area hit scans motherBrain.enemyScripts with a distance test
 * on x and z.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang;

public partial class PartyMember : MonoBehaviour
{
	
	/// <summary>
	/// Plays one attack in two stages. The first if/else picks an opening animation and wait from
	/// the active buffs. Then one if/else chain runs at most one finisher. The chain's order sets
	/// priority: the multi-hit finisher first, then buffs[11], the ranger's buffs[1], other
	/// buffs[1], buffs[9], buffs[8], and last the plain hit. A buff that is checked earlier is
	/// spent first when several are active.
	/// </summary>
	public virtual IEnumerator processAction()
	{
		bool plainSwing;
		int i;
		midAction = true;
		// actionTimer restarts at every swing. The paladin splash below subtracts 0.3 from it
		// after this reset.
		actionTimer = 0;
		// plainSwing stays true only for a plain or hasted swing. Every buffed opening clears it,
		// and the branches below use it to tell a buffed hit from a plain one.
		plainSwing = true;
		// noHitReact stays set through the finisher. Only the finisher branches that spend these
		// buffs clear it again.
		if (((buffs[1]) > 0) || ((buffs[11]) > 0))
		{
			noHitReact = true;
		}
		
		// buffs[11] is tested before buffs[1], 8 and 9, so a shield rush wins the opening when
		// several buffs are active.
		if (((buffs[11]) > 0))
		{
			myAnimation.Play("shieldRush");
			yield return new WaitForSeconds(0.066f);
			plainSwing = false;
		}
		else
		{
			// buffs 1, 8 and 9 share one opening per class. Only the class-8 path sets AIState to
			// 3. Every later finisher except the multi-hit one and its fallback requires AIState
			// 2.
			if (((buffs[1]) > 0) || ((buffs[8]) > 0) || ((buffs[9]) > 0))
			{
				if (((characterClass) == CharClass.RANGER))
				{
					myAnimation.Play("reckless");
					yield return new WaitForSeconds(0.366f);
					plainSwing = false;
				}
				else
				{
					if (((characterClass) == 8))
					{
						myAnimation.Play("attack");
						yield return new WaitForSeconds(meleeOffset);
						plainSwing = false;
						// AIState 3 is the state that the multi-hit finisher and its fallback
						// below require. It also keeps this swing out of the finishers that test
						// for AIState 2.
						AIState = 3;
					}
					else
					{
						myAnimation.Play("sneakAttack");
						yield return new WaitForSeconds(0.366f);
						plainSwing = false;
					}
					
				}
				
			}
			else
			{
				// Haste scales both the clip speed and the wait by buffMagnitudes[17]. For
				// example, a meleeOffset of 0.4 with a magnitude of 2 waits 0.2 s.
				if (((buffs[17]) > 0))
				{
					// Stopping before playing makes the attack clip start again from its beginning
					// instead of carrying on from where it was.
					myAnimation.Stop("attack");
					myAnimation.Play("attack");
					// The speed is written only when it differs. Either way the clip ends up at
					// the haste magnitude.
					if ((basicAction.speed) != (motherBrain.buffMagnitudes[17]))
					{
						basicAction.speed = motherBrain.buffMagnitudes[17];
					}
					
					yield return new WaitForSeconds((meleeOffset) / (motherBrain.buffMagnitudes[17]));
				}
				else
				{
					myAnimation.Stop("attack");
					myAnimation.Play("attack");
					// Without haste the clip speed goes back to 1, so a speed left over from an
					// earlier hasted swing does not carry into this one.
					if ((basicAction.speed) != (1))
					{
						basicAction.speed = 1;
					}
					
					yield return new WaitForSeconds(meleeOffset);
				}
				
			}
			
		}
		
		// A ranger stays midAction through its second, delayed half-hit further down. Buffed
		// openings also stay midAction until their finisher ends.
		if (((characterClass) != CharClass.RANGER) && plainSwing)
		{
			midAction = false;
		}
		
		
		// With no target the direction stays zero, so every knockback vector built from it below
		// is zero as well.
		Vector3 targetDirection = new Vector3();
		if (myTarget != null)
		{
			targetDirection = (myTarget.position - myTransform.position).normalized;
		}
		
		// Multi-hit finisher for class 8. buffs[1] is spent at once, so a second call cannot enter
		// here. WaitForSeconds counts scaled time, so at a timeScale of 0.05 each 0.008 s wait
		// lasts about 0.16 s of real time.
		if (((buffs[1]) > 0) && !plainSwing && myTarget && myTargetEnemyScript && ((AIState) == 3) && ((characterClass) == 8) && ((health) > 0))
		{
			buffs[1] = 0;
			Time.timeScale = 0.05f;
			mySounds[10].Play();
			basicAction.speed = 40;
			basicAction.wrapMode = WrapMode.Loop;
			motherBrain.dimBackground = true;
			myEffects[9].activate(myTarget.position + new Vector3(0, 0.1f, -0.2f), null);
			motherBrain.cameraShaker.Stop();
			motherBrain.cameraShaker.Play("powerUpShake");
			i = 0;
			// Seven hits of 0.3 × power × crit. At power 100 and a crit of 1, each hit does 30,
			// and the final blow below adds 140. The target is checked again on each pass because
			// frames go by between hits. Once it is gone, the remaining passes do nothing and do
			// not wait.
			for (i = 0; i < 7; i++)
			{
				if (myTargetEnemyScript)
				{
					// bardCoefficient is 0.3 only for the length of this call and returns to 1
					// right after it.
					bardCoefficient = 0.3f;
					myTargetEnemyScript.takeDamage((int)((power) * (0.3f) * (calculateCrit())), (targetDirection) * (0.1f), this);
					bardCoefficient = 1;
					myTargetEnemyScript.myAnimation["hitReact"].speed = 20;
					mySounds[UnityEngine.Random.Range(0, 5)].Play();
					if ((((i) == 2) || ((i) == 4)) || ((i) == 6))
					{
						motherBrain.cameraShaker.Stop();
						motherBrain.cameraShaker.Play("powerUpShake");
					}
					
					// Putting the looping clip, which runs at speed 40, back to 0.1 of its length
					// makes every hit replay the start of the swing.
					basicAction.normalizedTime = 0.1f;
					yield return new WaitForSeconds(0.008f);
				}
				
			}
			
			// The final blow runs at clip speed 7 and holds on the last frame with ClampForever.
			// Time.timeScale stays at 0.05 until after this damage is dealt.
			myAnimation.Stop("attack");
			myAnimation.Play("attack");
			basicAction.speed = 7;
			basicAction.wrapMode = WrapMode.ClampForever;
			yield return new WaitForSeconds(0.03f);
			if (myTarget)
			{
				myEffects[10].activate(myTarget.position + new Vector3(0, 0.1f, -0.2f), null);
			}
			
			motherBrain.cameraShaker.Stop();
			motherBrain.cameraShaker.Play("shake");
			basicAction.speed = 1;
			if (myTargetEnemyScript)
			{
				myTargetEnemyScript.takeDamage((int)((power) * (1.4f) * (calculateCrit())), (targetDirection) * (impactForce) * (3), this);
			}
			
			mySounds[6].Play();
			Time.timeScale = 1;
			if (myTargetEnemyScript)
			{
				myTargetEnemyScript.myAnimation["hitReact"].speed = 1;
			}
			
			motherBrain.dimBackground = false;
			noHitReact = false;
			// debuffs[3] is raised to 1.7 only when it is not already above that, so a longer
			// value is kept. debuffs[4] is written together with it in the same case.
			if (myTargetEnemyScript && !((myTargetEnemyScript.debuffs[3]) > 1.7f))
			{
				myTargetEnemyScript.debuffs[3] = 1.7f;
				myTargetEnemyScript.debuffs[4] = 0.2f;
			}
			
			// AIState goes back to 2 so that later swings use the ordinary finishers.
			AIState = 2;
		}
		else
		{
			// The class-8 opening ran with health above zero, but the target or its script is
			// gone. AIState and noHitReact are reset, and buffs[1] is not spent.
			if (((buffs[1]) > 0) && !plainSwing && ((AIState) == 3) && ((characterClass) == 8) && !((health) <= 0))
			{
				AIState = 2;
				noHitReact = false;
			}
			else
			{
				// Shield-rush finisher. It deals power × buffMagnitudes[11] × crit and writes the
				// full debuffDurations[3] every time, with no check against a longer value already
				// in place. At a timeScale of 0.1, the 0.07 s wait lasts about 0.7 s of real time.
				if (myTarget && myTargetEnemyScript && ((AIState) == 2) && ((buffs[11]) > 0) && !plainSwing && ((health) > 0))
				{
					Time.timeScale = 0.1f;
					motherBrain.dimBackground = true;
					mySounds[6].Play();
					myTargetEnemyScript.takeDamage((int)((power) * (motherBrain.buffMagnitudes[11]) * (calculateCrit())), (targetDirection) * (impactForce) * (1.6f), this);
					myTargetEnemyScript.debuffs[3] = motherBrain.debuffDurations[3];
					myTargetEnemyScript.debuffs[4] = 0.3f;
					motherBrain.cameraShaker.Stop();
					motherBrain.cameraShaker.Play("powerUpShake");
					myEffects[6].activate(myTarget.position + new Vector3(0, 0, -0.05f), null);
					buffs[11] = 0;
					// When passives[2] is set, a landed shield rush also clears cooldown slots 0
					// and 1.
					if (((passives[2]) != 0))
					{
						remainingCooldowns[0] = 0;
						remainingCooldowns[1] = 0;
					}
					
					yield return new WaitForSeconds(0.07f);
					motherBrain.dimBackground = false;
					Time.timeScale = 1;
					noHitReact = false;
				}
				else
				{
					if (myTarget && myTargetEnemyScript && ((AIState) == 2) && ((buffs[1]) > 0) && !plainSwing && ((characterClass) == CharClass.RANGER) && ((health) > 0))
					{
						// Ranger reckless strike. It always costs the caster a quarter of its
						// current health, for example 25 out of 100, with knockback pushed back
						// toward the caster. The damage to the enemy depends on passives[3]: 4 ×
						// power plus a long slow, 6 × power (5 × 1.2), or 5 × power.
						Time.timeScale = 0.1f;
						motherBrain.dimBackground = true;
						if (((passives[3]) == 1))
						{
							// The cast truncates, so a health of 7 costs 1 point instead of 1.75.
							takeDamage((int)((health) * (0.25f)), (targetDirection) * (impactForce) * (-2), myTargetEnemyScript);
							myTargetEnemyScript.takeDamage((int)((4) * (power) * (calculateCrit())), (targetDirection) * (impactForce) * (3), this);
							myTargetEnemyScript.debuffs[3] = 3.5f;
							myTargetEnemyScript.debuffs[4] = 0.15f;
						}
						else
						{
							if (((passives[3]) == -1))
							{
								takeDamage((int)((health) * (0.25f)), (targetDirection) * (impactForce) * (-2), myTargetEnemyScript);
								myTargetEnemyScript.takeDamage((int)((5) * (power) * (1.2f) * (calculateCrit())), (targetDirection) * (impactForce) * (3), this);
							}
							else
							{
								takeDamage((int)((health) * (0.25f)), (targetDirection) * (impactForce) * (-2), myTargetEnemyScript);
								myTargetEnemyScript.takeDamage((int)((5) * (power) * (calculateCrit())), (targetDirection) * (impactForce) * (3), this);
							}
							
						}
						
						mySounds[6].Play();
						myEffects[3].activate(myTransform.position, null);
						motherBrain.cameraShaker.Stop();
						motherBrain.cameraShaker.Play("powerUpShake");
						// buffs[1] is spent only after the damage and effects. The 0.04 s wait at
						// a timeScale of 0.1 lasts about 0.4 s of real time.
						buffs[1] = 0;
						yield return new WaitForSeconds(0.04f);
						motherBrain.dimBackground = false;
						Time.timeScale = 1;
						noHitReact = false;
					}
					else
					{
						// buffs[1] finisher for the remaining cases. At power 50,
						// buffMagnitudes[1] of 3 and a crit of 1, it deals 150, or 210 when
						// passives[3] is 1.
						if (myTarget && myTargetEnemyScript && ((AIState) == 2) && ((buffs[1]) > 0) && !plainSwing && ((health) > 0))
						{
							mySounds[8].Play();
							Time.timeScale = 0.1f;
							motherBrain.dimBackground = true;
							if (((passives[3]) == 1))
							{
								myTargetEnemyScript.takeDamage((int)((power) * (motherBrain.buffMagnitudes[1]) * (1.4f) * (calculateCrit())), (targetDirection) * (impactForce) * (2), this);
							}
							else
							{
								myTargetEnemyScript.takeDamage((int)((power) * (motherBrain.buffMagnitudes[1]) * (calculateCrit())), (targetDirection) * (impactForce) * (2), this);
							}
							
							motherBrain.cameraShaker.Stop();
							motherBrain.cameraShaker.Play("powerUpShake");
							myEffects[1].activate(myTarget.position + new Vector3(0, 0, -0.05f), null);
							buffs[1] = 0;
							yield return new WaitForSeconds(0.07f);
							motherBrain.dimBackground = false;
							Time.timeScale = 1;
							noHitReact = false;
						}
						else
						{
							// Same shape as the buffs[1] finisher but reads buffMagnitudes[9].
							// When buffs[1] and buffs[9] are both active, buffs[1] is spent first
							// and buffs[9] waits for a later swing.
							if (myTarget && myTargetEnemyScript && ((AIState) == 2) && ((buffs[9]) > 0) && !plainSwing && ((health) > 0))
							{
								mySounds[8].Play();
								Time.timeScale = 0.1f;
								motherBrain.dimBackground = true;
								if (((passives[3]) == 1))
								{
									myTargetEnemyScript.takeDamage((int)((power) * (motherBrain.buffMagnitudes[9]) * (1.4f) * (calculateCrit())), (targetDirection) * (impactForce) * (2), this);
								}
								else
								{
									myTargetEnemyScript.takeDamage((int)((power) * (motherBrain.buffMagnitudes[9]) * (calculateCrit())), (targetDirection) * (impactForce) * (2), this);
								}
								
								motherBrain.cameraShaker.Stop();
								motherBrain.cameraShaker.Play("powerUpShake");
								myEffects[1].activate(myTarget.position + new Vector3(0, 0, -0.05f), null);
								buffs[9] = 0;
								yield return new WaitForSeconds(0.07f);
								motherBrain.dimBackground = false;
								Time.timeScale = 1;
								noHitReact = false;
							}
							else
							{
								// buffs[8] finisher. It deals normal power × crit, then writes the
								// full debuffDurations[2], the debuff colour and mostRecentDebuff
								// 2. It leaves timeScale untouched. Sound 5 plays 0.2 s after the
								// hit.
								if (myTarget && myTargetEnemyScript && ((AIState) == 2) && ((buffs[8]) > 0) && !plainSwing && ((health) > 0))
								{
									mySounds[1].pitch = UnityEngine.Random.Range(0.85f, 1.15f);
									mySounds[1].Play();
									myTargetEnemyScript.takeDamage((int)((power) * (calculateCrit())), (targetDirection) * (impactForce) * (2), this);
									myTargetEnemyScript.debuffs[2] = motherBrain.debuffDurations[2];
									myTargetEnemyScript.debuffColor = new Color(0.4f, 0.26f, 0.07f);
									myTargetEnemyScript.mostRecentDebuff = 2;
									// This effect gets the target's Transform instead of null,
									// unlike most other activate calls here.
									myEffects[9].activate(myTarget.position + new Vector3(0, 0, -0.02f), myTarget);
									buffs[8] = 0;
									yield return new WaitForSeconds(0.2f);
									mySounds[5].Play();
								}
								else
								{
									// Plain hit. The attack clip must still be at full weight and
									// must have reached 0.8 × meleeOffset of its length. With
									// meleeOffset 0.5 and a clip 1 s long, normalizedTime must be
									// at least 0.4. A swing that fails this test deals nothing.
									if (myTarget && myTargetEnemyScript && ((AIState) == 2) && ((basicAction.weight) == 1) && ((basicAction.normalizedTime) >= ((0.8f) * (meleeOffset) / (basicAction.length))) && plainSwing && ((health) > 0))
									{
										if (((characterClass) == CharClass.RANGER))
										{
											bardCoefficient = 0.5f;
											if (((critChance) > 0))
											{
												// Range(0, 100) returns 0 to 99 and the test uses
												// <=, so a critChance of 10 crits on 11 of 100
												// rolls. A ranger hits at half power and a crit
												// restores full power. Other classes hit at full
												// power and a crit doubles it.
												if (UnityEngine.Random.Range(0, 100) <= critChance)
												{
													myTargetEnemyScript.takeDamage((int)(power), (targetDirection) * (impactForce), this);
												}
												else
												{
													myTargetEnemyScript.takeDamage((int)((power) * (0.5f)), (targetDirection) * (impactForce), this);
												}
												
											}
											else
											{
												myTargetEnemyScript.takeDamage((int)((power) * (0.5f)), (targetDirection) * (impactForce), this);
											}
											
											bardCoefficient = 1;
										}
										else
										{
											if (((critChance) > 0))
											{
												if (UnityEngine.Random.Range(0, 100) <= critChance)
												{
													myTargetEnemyScript.takeDamage((int)((power) * (2)), (targetDirection) * (impactForce), this);
												}
												else
												{
													myTargetEnemyScript.takeDamage((int)(power), (targetDirection) * (impactForce), this);
												}
												
											}
											else
											{
												myTargetEnemyScript.takeDamage((int)(power), (targetDirection) * (impactForce), this);
											}
											
										}
										
										// plainSwing is always true here, so comparing with
										// likeABoss limits the proc to targets where likeABoss is
										// false. Range(1, 101) returns 1 to 100, so <= 5 gives a
										// 5% chance.
										if (((characterClass) == CharClass.ROGUE) && ((passives[2]) != 0) && ((UnityEngine.Random.Range(1, 101)) <= 5) && ((myTargetEnemyScript.likeABoss) != plainSwing))
										{
											// debuffs[1] is refreshed only when it is 3 or lower.
											// The effect plays whenever the proc fires, even if
											// the debuff was not changed.
											if (!((myTargetEnemyScript.debuffs[1]) > 3f))
											{
												myTargetEnemyScript.debuffs[1] = 3f;
												myTargetEnemyScript.debuffColor = new Color(0.26f, 0.18f, 0.34f);
												myTargetEnemyScript.mostRecentDebuff = 1;
											}
											
											myEffects[6].activate(myTarget.position + new Vector3(0, 0, -0.05f), myTarget);
										}
										
										// Class 8 with passives[0] set to 1 gets the same 5% proc.
										// It writes debuffs[3] = 3 and debuffs[4] = 0.15 unless
										// debuffs[3] is already above 3.
										if (((characterClass) == 8) && ((passives[0]) == 1) && ((UnityEngine.Random.Range(1, 101)) <= 5) && ((myTargetEnemyScript.likeABoss) != plainSwing))
										{
											if (!((myTargetEnemyScript.debuffs[3]) > 3f))
											{
												myTargetEnemyScript.debuffs[3] = 3;
												myTargetEnemyScript.debuffs[4] = 0.15f;
											}
											
										}
										
										// A fighter applies debuff 6 or debuff 7 depending on the
										// sign of passives[1]. When the value is 0, neither is
										// applied.
										if (((characterClass) == CharClass.FIGHTER))
										{
											if (((passives[1]) == -1))
											{
												myTargetEnemyScript.debuffs[6] = motherBrain.debuffDurations[6];
											}
											else
											{
												if (((passives[1]) == 1))
												{
													myTargetEnemyScript.debuffs[7] = motherBrain.debuffDurations[7];
												}
												
											}
											
										}
										
										myEffects[0].activate(myTarget.position + new Vector3(0, 0, -0.05f), null);
										// i is reused as scratch. Integer Range excludes its
										// maximum, so the index runs from 0 to totalMeleeSounds −
										// 1.
										i = UnityEngine.Random.Range(0, totalMeleeSounds);
										mySounds[i].pitch = UnityEngine.Random.Range(0.95f, 1.05f);
										mySounds[i].Play();
										if (((characterClass) == CharClass.RANGER))
										{
											if (((buffs[17]) > 0))
											{
												// Ranger second strike. It waits one more swing,
												// scaled by haste like the first wait, and only then
												// clears midAction.
												yield return new WaitForSeconds((meleeOffset) / (motherBrain.buffMagnitudes[17]));
											}
											else
											{
												yield return new WaitForSeconds(meleeOffset);
											}
											
											midAction = false;
											// The second half-hit checks the target, AIState and
											// weight again after the wait, but it does not check
											// the clip position. It reuses the direction computed
											// before the wait.
											if (myTarget && myTargetEnemyScript && ((AIState) == 2) && ((basicAction.weight) == 1))
											{
												bardCoefficient = 0.5f;
												if (((critChance) > 0))
												{
													if (UnityEngine.Random.Range(0, 100) <= critChance)
													{
														myTargetEnemyScript.takeDamage((int)(power), (targetDirection) * (impactForce), this);
													}
													else
													{
														myTargetEnemyScript.takeDamage((int)((power) * (0.5f)), (targetDirection) * (impactForce), this);
													}
													
												}
												else
												{
													myTargetEnemyScript.takeDamage((int)((power) * (0.5f)), (targetDirection) * (impactForce), this);
												}
												
												bardCoefficient = 1;
												myEffects[1].activate(myTarget.position + new Vector3(0, 0, -0.05f), null);
												mySounds[0].pitch = UnityEngine.Random.Range(0.85f, 1.15f);
												mySounds[0].Play();
											}
											
										}
										
										// A paladin with buffs[29] splashes around the target. The
										// area is a box of 2 in x and 1.5 in z, each widened by
										// the enemy's aoeRadiusBonus. Each living, visible enemy
										// in it takes 1.25 × power. Subtracting 0.3 s from
										// actionTimer shortens the wait before the next attack.
										if (((characterClass) == CharClass.PALADIN) && !((buffs[29]) <= 0))
										{
											if (myTarget)
											{
												actionTimer = (actionTimer) - 0.3f;
												myEffects[12].activate(myTarget.position, null);
												myEffects[13].activate(myTarget.position, null);
												mySounds[9].pitch = UnityEngine.Random.Range(0.95f, 1.05f);
												mySounds[9].Play();
												i = 0;
												for (i = 0; i < motherBrain.enemyScripts.Length; i++)
												{
													if (motherBrain.enemyScripts[i])
													{
														// The splash is centred on the main target, not on
														// the caster. A zero aoeRadiusBonus gives the plain
														// 2 × 1.5 box.
														if (!((Mathf.Abs((motherBrain.enemyScripts[i].myTransform.position.x) - (myTarget.position.x))) >= (2 + (motherBrain.enemyScripts[i].aoeRadiusBonus))))
														{
															if (!((Mathf.Abs((motherBrain.enemyScripts[i].myTransform.position.z) - (myTarget.position.z))) >= (1.5f + (motherBrain.enemyScripts[i].aoeRadiusBonus))))
															{
																if (!((motherBrain.enemyScripts[i].health) <= 0) && motherBrain.enemyScripts[i].myRenderer.enabled)
																{
																	// The main target itself gets no push. Other enemies
																	// are pushed away from the target. This overwrites
																	// targetDirection for the rest of the call.
																	if ((motherBrain.enemyScripts[i].myTransform) == (myTarget))
																	{
																		targetDirection = new Vector3(0, 0, 0);
																	}
																	else
																	{
																		targetDirection = (motherBrain.enemyScripts[i].myTransform.position - myTarget.position).normalized;
																	}
																	
																	motherBrain.enemyScripts[i].takeDamage((int)((power) * (1.25f)), (targetDirection) * (impactForce) * (3), this);
																}
																
															}
															
														}
														
													}
													
												}
											}
											
										}
										
									}
									
								}
								
							}
							
						}
						
					}
					
				}
				
			}
			
		}
		
		// A buffed opening's finisher has run by here.
		midAction = false;
	}
	
	/// <summary>
	/// Area hit around the member's own position. It uses a box of 1.6 in x and 1.2 in z, each
	/// widened by aoeRadiusBonus. Each living, visible enemy in it takes 2.5 × power × crit,
	/// changed by passives[3] in the same way as the ranger reckless strike. After that comes a
	/// timed tail that clears motherBrain flags this method never sets and ends with
	/// returnToNormalFromPounce.
	/// </summary>
	public virtual IEnumerator pounceAttack()
	{
		int i;
		Vector3 targetDirection;
		// invincible and commandPending are cleared before any damage is dealt, not at the end of
		// the sequence.
		invincible = false;
		commandPending = false;
		myEffects[5].activate(myTransform.position, null);
		myEffects[6].activate(myTransform.position, null);
		mySounds[7].Play();
		motherBrain.cameraShaker.Stop();
		motherBrain.cameraShaker.Play("shake");
		i = 0;
		for (i = 0; i < motherBrain.enemyScripts.Length; i++)
		{
			if (motherBrain.enemyScripts[i])
			{
				if (!((Mathf.Abs((motherBrain.enemyScripts[i].myTransform.position.x) - (myTransform.position.x))) >= (1.6f + (motherBrain.enemyScripts[i].aoeRadiusBonus))))
				{
					if (!((Mathf.Abs((motherBrain.enemyScripts[i].myTransform.position.z) - (myTransform.position.z))) >= (1.2f + (motherBrain.enemyScripts[i].aoeRadiusBonus))))
					{
						if (!((motherBrain.enemyScripts[i].health) <= 0) && motherBrain.enemyScripts[i].myRenderer.enabled)
						{
							targetDirection = (motherBrain.enemyScripts[i].myTransform.position - myTransform.position).normalized;
							if (((passives[3]) == 1))
							{
								motherBrain.enemyScripts[i].takeDamage((int)(2.5f * (power) * (calculateCrit())), (targetDirection) * (impactForce) * (2), this);
								motherBrain.enemyScripts[i].debuffs[3] = 3.5f;
								motherBrain.enemyScripts[i].debuffs[4] = 0.15f;
							}
							else
							{
								if (((passives[3]) == -1))
								{
									motherBrain.enemyScripts[i].takeDamage((int)(2.5f * (power) * (1.2f) * (calculateCrit())), (targetDirection) * (impactForce) * (2), this);
								}
								else
								{
									motherBrain.enemyScripts[i].takeDamage((int)(2.5f * (power) * (calculateCrit())), (targetDirection) * (impactForce) * (2), this);
								}
								
							}
							
						}
						
					}
					
				}
				
			}
			else
			{
				// Setting the counter to Length stops the scan at the first empty slot, so any
				// enemies stored after a null entry are not hit.
				i = motherBrain.enemyScripts.Length;
			}
			
		}
		
		yield return new WaitForSeconds(0.14f);
		// The 0.06 s at a timeScale of 0.1 lasts about 0.6 s of real time. Specials are re-enabled
		// only after timeScale is back to 1.
		Time.timeScale = 0.1f;
		yield return new WaitForSeconds(0.06f);
		Time.timeScale = 1;
		motherBrain.disableSpecials = false;
		yield return new WaitForSeconds(0.1f);
		motherBrain.dimBackground = false;
		yield return new WaitForSeconds(0.52f);
		// noHitReact is cleared about 0.72 s after the slow motion ends, just before the pounce
		// state is handed back.
		noHitReact = false;
		returnToNormalFromPounce();
	}
	
	// Members that only processSpecialAction uses. A projectile is fired from the shooter's
	// position plus the given offset, toward the target if there is one.
	public EffectScript projectile1;
	public EffectScript rangedProjectile1;
	public EffectScript wizardFire;
	public RangedWeapon rangedWeapon;
	public float rangeOffset;
	public float rangedDamageCoefficient;
	/// <summary>
	/// The facing comes from the sign of the x scale. A scale of zero counts as facing left.
	/// </summary>
	public bool facingRight { get { return myTransform.localScale.x > 0; } }
	/// <summary>
	/// The offset is added to the shooter's position, and the target is passed straight to
	/// activate. A null target is allowed by every call in this file.
	/// </summary>
	public virtual void projectile(EffectScript whichProjectile, PartyMember shooter, Transform target, Vector3 offset) { whichProjectile.activate(shooter.myTransform.position + offset, target); }
	/// <summary>
	/// Holds the weaponForce value. The class-1 line strike uses it as the x length of its
	/// direction when there is no target.
	/// </summary>
	[Serializable]
	public class RangedWeapon { public float weaponForce; }
	
	/// <summary>
	/// Runs the special in specialSlot for characterClass 0, 1 or 2. Any other class does nothing.
	/// In class 0 every slot from 3 up takes the haste branch, and in class 1 every slot from 5 up
	/// takes the last branch. Each path raises midAction, waits out its animation, then sets
	/// AIState to 1 and clears midAction. Buff slots only write buffs, and later processAction
	/// calls read them.
	/// </summary>
	public virtual IEnumerator processSpecialAction(int specialSlot)
	{
		Vector3 targetDirection = new Vector3();
		int hitCtr;
		Vector3 attackDirection;
		float blinkOffset;
		int lineCtr;
		Vector3 impactDirection;
		bool foundMax;
		int a;
		Vector3 effectChoice;
		int lastFiveCtr;
		Vector3 randomShift;
		Vector3 random;
		bool hitAMember;
		int b;
		Vector3 hitVector = new Vector3();
		float gizmoX;
		float gizmoZ;
		if (((characterClass) == 0))
		{
			if (((specialSlot) == 0))
			{
				midAction = true;
				myAnimation.Play("powerUp");
				mySounds[0].Play();
				myEffects[2].activate(myTransform.position, null);
				yield return new WaitForSeconds(0.7f);
				// buffs[1] is granted only after the 0.7 s power-up wait, so a swing started
				// during that wait still sees the old value.
				buffs[1] = 30;
				AIState = 1;
				midAction = false;
			}
			else
			{
				if (((specialSlot) == 1))
				{
					midAction = true;
					myAnimation.Stop("attack");
					myAnimation.Play("attack");
					basicAction.speed = 1;
					mySounds[2].Play();
					yield return new WaitForSeconds(0.393f);
					// The direction points at the target (zero with none), and the other two are
					// offset from it by -1 in x and ±0.5 in z.
					targetDirection = new Vector3();
					if (myTarget)
					{
						targetDirection = (myTarget.position - myTransform.position).normalized;
					}
					// The first shot is offset 5 units along the aim direction. All three shots
					// are fired with a null target.
					projectile(projectile1, this, null, (targetDirection) * (5));
					mySounds[1].pitch = UnityEngine.Random.Range(0.85f, 1.15f);
					mySounds[1].Play();
					yield return new WaitForSeconds(0.167f);
					projectile(projectile1, this, null, new Vector3(((targetDirection.x) - 1), 0, ((targetDirection.z) - 0.5f)));
					yield return new WaitForSeconds(0.167f);
					projectile(projectile1, this, null, new Vector3(((targetDirection.x) - 1), 0, ((targetDirection.z) + 0.5f)));
					yield return new WaitForSeconds(0.107f);
					// Both paths grant buffs[9] for its full duration. passives[3] equal to 1 also
					// grants buffs[1].
					if (((passives[3]) == 1))
					{
						buffs[1] = motherBrain.buffDurations[1];
						buffs[9] = motherBrain.buffDurations[9];
					}
					else
					{
						buffs[9] = motherBrain.buffDurations[9];
					}
					
					AIState = 1;
					midAction = false;
				}
				else
				{
					// Area hit around the caster in a 1.6 × 1.2 box, widened by aoeRadiusBonus. It
					// deals 1.75 × power × crit, changed by passives[3] as in pounceAttack, and
					// stops at the first null enemy slot.
					if (((specialSlot) == 2))
					{
						midAction = true;
						myAnimation.Stop("attack");
						myAnimation.Play("attack");
						basicAction.speed = 1;
						mySounds[3].Play();
						yield return new WaitForSeconds(0.3f);
						hitCtr = 0;
						for (hitCtr = 0; hitCtr < motherBrain.enemyScripts.Length; hitCtr++)
						{
							if (motherBrain.enemyScripts[hitCtr])
							{
								if (!((Mathf.Abs((motherBrain.enemyScripts[hitCtr].myTransform.position.x) - (myTransform.position.x))) >= (1.6 + (motherBrain.enemyScripts[hitCtr].aoeRadiusBonus))))
								{
									if (!((Mathf.Abs((motherBrain.enemyScripts[hitCtr].myTransform.position.z) - (myTransform.position.z))) >= (1.2 + (motherBrain.enemyScripts[hitCtr].aoeRadiusBonus))))
									{
										if (!((motherBrain.enemyScripts[hitCtr].health) <= 0) && motherBrain.enemyScripts[hitCtr].myRenderer.enabled)
										{
											attackDirection = ((motherBrain.enemyScripts[hitCtr].myTransform.position - myTransform.position).normalized) * (0.015f);
											// Scaling by 0.015 is undone when the vector is
											// normalized. The result is a unit vector × 4, so the
											// knockback length becomes 8 × impactForce.
											targetDirection = ((attackDirection.normalized) * (2)) * (2);
											if (((passives[3]) == 1))
											{
												motherBrain.enemyScripts[hitCtr].takeDamage((int)((1.75f) * (power) * (calculateCrit())), (targetDirection) * (impactForce) * (2), this);
												motherBrain.enemyScripts[hitCtr].debuffs[3] = 3.5f;
												motherBrain.enemyScripts[hitCtr].debuffs[4] = 0.15f;
											}
											else
											{
												if (((passives[3]) == -1))
												{
													motherBrain.enemyScripts[hitCtr].takeDamage((int)((1.75f) * (power) * (1.2f) * (calculateCrit())), (targetDirection) * (impactForce) * (2), this);
												}
												else
												{
													motherBrain.enemyScripts[hitCtr].takeDamage((int)((1.75f) * (power) * (calculateCrit())), (targetDirection) * (impactForce) * (2), this);
												}
												
											}
											
											myEffects[0].activate(motherBrain.enemyScripts[hitCtr].myTransform.position + new Vector3(0, 0, -0.05f), null);
											mySounds[UnityEngine.Random.Range(0, totalMeleeSounds)].Play();
										}
										
									}
									
								}
								
							}
							else
							{
								hitCtr = motherBrain.enemyScripts.Length;
							}
							
						}
						
						yield return new WaitForSeconds(0.083f);
						AIState = 1;
						midAction = false;
					}
					else
					{
						// Haste: buffs[17] lasts 45 and the melee and range offsets are halved.
						// processAction divides meleeOffset by buffMagnitudes[17] as well, so 0.8
						// becomes 0.4 here and waits 0.2 at a magnitude of 2. A second cast halves
						// the offsets again.
						midAction = true;
						myAnimation.Play("powerUp");
						mySounds[8].Play();
						myEffects[7].activate(myTransform.position, null);
						yield return new WaitForSeconds(0.7f);
						buffs[17] = 45;
						meleeOffset = (meleeOffset) / (2);
						rangeOffset = (rangeOffset) / (2);
						AIState = 1;
						midAction = false;
					}
					
				}
				
			}
			
		}
		else
		{
			if (((characterClass) == 1))
			{
				if (((specialSlot) == 0))
				{
					midAction = true;
					myAnimation.Play("powerUp");
					mySounds[0].Play();
					myEffects[2].activate(myTransform.position, null);
					yield return new WaitForSeconds(0.7f);
					// buffs[11] is the shield-rush buff. processAction's opening and finisher read
					// it.
					buffs[11] = 60;
					AIState = 1;
					midAction = false;
				}
				else
				{
					if (((specialSlot) == 1))
					{
						midAction = true;
						myAnimation.Stop("attack");
						myAnimation.Play("attack");
						basicAction.speed = 1;
						// With no target, the direction lies along x at ±weaponForce according to
						// the x scale. That direction is used only to bend each knockback below.
						targetDirection = new Vector3();
						if (myTarget)
						{
							targetDirection = (myTarget.position - myTransform.position).normalized;
						}
						else
						{
							if (((facingRight) == true))
							{
								targetDirection = new Vector3(rangedWeapon.weaponForce, 0, 0);
							}
							else
							{
								targetDirection = new Vector3((-1) * (rangedWeapon.weaponForce), 0, 0);
							}
							
						}
						
						hitCtr = 0;
						lineCtr = 0;
						impactDirection = new Vector3();
						for (hitCtr = 0; hitCtr < motherBrain.enemyScripts.Length; hitCtr++)
						{
							if (motherBrain.enemyScripts[hitCtr])
							{
								// Line strike: enemies within 7 in x on either side of the caster
								// and within 0.5 in z. aoeRadiusBonus does not widen this test.
								if (((Mathf.Abs((motherBrain.enemyScripts[hitCtr].myTransform.position.x) - (myTransform.position.x)))) < 7)
								{
									if (((Mathf.Abs((motherBrain.enemyScripts[hitCtr].myTransform.position.z) - (myTransform.position.z)))) <= 0.5f)
									{
										if (!((motherBrain.enemyScripts[hitCtr].health) <= 0) && motherBrain.enemyScripts[hitCtr].myRenderer.enabled)
										{
											impactDirection = (motherBrain.enemyScripts[hitCtr].myTransform.position - myTransform.position).normalized;
											// The knockback z is moved 0.5 toward the aim
											// direction when that brings it closer. Aim z 0.8 with
											// impact z 0.1 gives |0.7| > |0.2|, so impact z
											// becomes 0.6. The knockback is then scaled by 4.
											if (((Mathf.Abs((targetDirection.z) - (impactDirection.z)))) > ((Mathf.Abs((targetDirection.z) - ((impactDirection.z) + 0.5f)))))
											{
												impactDirection.z = impactDirection.z + 0.5f;
											}
											else
											{
												if (((Mathf.Abs((targetDirection.z) - (impactDirection.z)))) > ((Mathf.Abs((targetDirection.z) - ((impactDirection.z) - 0.5f)))))
												{
													impactDirection.z = impactDirection.z - 0.5f;
												}
												
											}
											
											myEffects[1].activate(motherBrain.enemyScripts[hitCtr].myTransform.position + new Vector3(0, 0, -0.05f), null);
											myEffects[3].activate(motherBrain.enemyScripts[hitCtr].myTransform.position + new Vector3(0, 0, 0.05f), null);
											myEffects[2].activate(motherBrain.enemyScripts[hitCtr].myTransform.position + new Vector3(0, 0, 0.25f), null);
											mySounds[UnityEngine.Random.Range(0, totalMeleeSounds)].Play();
											if (((passives[3]) == 1))
											{
												motherBrain.enemyScripts[hitCtr].takeDamage((int)((4) * (power) * (1.4f) * (calculateCrit())), (impactDirection) * (impactForce) * (4), this);
											}
											else
											{
												motherBrain.enemyScripts[hitCtr].takeDamage((int)((4) * (power) * (calculateCrit())), (impactDirection) * (impactForce) * (4), this);
											}
											
										}
										else
										{
											motherBrain.enemyScripts[hitCtr].myEffects[1].activate(myTransform.position + new Vector3(0, 0, -0.05f), null);
											motherBrain.enemyScripts[hitCtr].myEffects[3].activate(myTransform.position + new Vector3(0, 0, 0.05f), null);
											motherBrain.enemyScripts[hitCtr].myEffects[2].activate(myTransform.position + new Vector3(0, 0, 0.25f), null);
											if (((UnityEngine.Random.Range(0, 100)) <= motherBrain.enemyScripts[hitCtr].avoidChance))
											{
												motherBrain.enemyScripts[hitCtr].mySounds[UnityEngine.Random.Range(0, 8)].Play();
											}
											else
											{
												mySounds[UnityEngine.Random.Range(0, totalMeleeSounds)].Play();
											}
											
										}
										
									}
									
								}
								
							}
							else
							{
								hitCtr = motherBrain.enemyScripts.Length;
							}
							
						}
						
						yield return new WaitForSeconds(0.153f);
						AIState = 1;
						midAction = false;
					}
					else
					{
						if (((specialSlot) == 2))
						{
							// Grants buffs[9] and buffs[18] and turns off
							// motherBrain.charSwitchAuthorized. Nothing in this file turns it back
							// on.
							midAction = true;
							myAnimation.Play("powerUp");
							mySounds[10].Play();
							myEffects[9].activate(myTransform.position + new Vector3(0, 0, -0.1f), null);
							yield return new WaitForSeconds(0.7f);
							buffs[9] = 45;
							buffs[18] = 4;
							motherBrain.charSwitchAuthorized = false;
							AIState = 1;
							midAction = false;
						}
						else
						{
							if (((specialSlot) == 3))
							{
								midAction = true;
								myAnimation.Play("powerUp");
								mySounds[8].Play();
								myEffects[7].activate(myTransform.position, null);
								yield return new WaitForSeconds(0.7f);
								buffs[19] = 45;
								meleeOffset = (meleeOffset) / (2);
								rangeOffset = (rangeOffset) / (2);
								// Besides haste, the clip speed is set to 2 and
								// rangedDamageCoefficient is quartered, for example 1 to 0.25.
								// buffs[19] also caps the last class-1 special at a flat 25 damage
								// per enemy.
								basicAction.speed = 2;
								rangedDamageCoefficient = (rangedDamageCoefficient) * (0.25f);
								AIState = 1;
								midAction = false;
							}
							else
							{
								if (((specialSlot) == 4))
								{
									midAction = true;
									myAnimation.Play("powerUp");
									mySounds[14].Play();
									myEffects[13].activate(myTransform.position, null);
									yield return new WaitForSeconds(0.7f);
									AIState = 1;
									// buffs[20] makes the last class-1 special apply debuffs[9] to
									// every enemy it hits.
									buffs[20] = 45;
									midAction = false;
								}
								else
								{
									midAction = true;
									myAnimation.Stop("attack");
									myAnimation.Play("attack");
									basicAction.speed = 1;
									// Checks whether any other party member has more health than
									// the caster. If none does, the special only waits 0.2 s and
									// deals no damage.
									foundMax = false;
									a = 0;
									for (a = 0; a < motherBrain.playerScripts.Length; a++)
									{
										if ((motherBrain.playerScripts[a]) != (this))
										{
											if (((motherBrain.playerScripts[a].health) > (health)))
											{
												foundMax = true;
											}
											
										}
										
									}
									
									if (foundMax)
									{
										a = 0;
										// Only the first member with more health is used, because
										// a is pushed to Length after it. Enemies are hit in a 1.6
										// × 1.2 box around that member. Knockback still points
										// away from the caster.
										for (a = 0; a < motherBrain.playerScripts.Length; a++)
										{
											if ((motherBrain.playerScripts[a]) != (this))
											{
												if (((motherBrain.playerScripts[a].health) > (health)))
												{
													hitCtr = 0;
													effectChoice = new Vector3();
													lineCtr = 16;
													lastFiveCtr = 0;
													randomShift = new Vector3(0, 0, 0);
													hitAMember = false;
													b = 0;
													for (b = 0; b < motherBrain.enemyScripts.Length; b++)
													{
														if (motherBrain.enemyScripts[b])
														{
															hitVector[0] = 0;
															hitVector[1] = 0;
															hitVector[2] = 0;
															if (!((Mathf.Abs((motherBrain.enemyScripts[b].myTransform.position.x) - (motherBrain.playerScripts[a].myTransform.position.x))) >= (1.6 + (motherBrain.enemyScripts[b].aoeRadiusBonus))))
															{
																if (!((Mathf.Abs((motherBrain.enemyScripts[b].myTransform.position.z) - (motherBrain.playerScripts[a].myTransform.position.z))) >= (1.2 + (motherBrain.enemyScripts[b].aoeRadiusBonus))))
																{
																	if (!((motherBrain.enemyScripts[b].health) <= 0) && motherBrain.enemyScripts[b].myRenderer.enabled)
																	{
																		targetDirection = (motherBrain.enemyScripts[b].myTransform.position - myTransform.position).normalized;
																		if (((buffs[19]) > 0))
																		{
																			// While buffs[19] is active, each enemy takes a flat
																			// 25 in place of 8 × power.
																			motherBrain.enemyScripts[b].takeDamage((int)(25), (targetDirection) * (impactForce), this);
																		}
																		else
																		{
																			motherBrain.enemyScripts[b].takeDamage((int)((8) * (power)), (targetDirection) * (impactForce), this);
																		}
																		
																		if (((buffs[20]) > 0))
																		{
																			motherBrain.enemyScripts[b].debuffs[9] = 2.5f;
																			motherBrain.enemyScripts[b].debuffColor = new Color(0.27f, 0.24f, 0.73f);
																			motherBrain.enemyScripts[b].mostRecentDebuff = 9;
																		}
																		
																		hitAMember = true;
																		hitVector[2] = (motherBrain.enemyScripts[b].myTransform.position.z) - 0.05f;
																		randomShift = new Vector3((motherBrain.enemyScripts[b].myTransform.position.x) + (UnityEngine.Random.Range(-0.4f, 0.4f)), (motherBrain.enemyScripts[b].myTransform.position.y) + (UnityEngine.Random.Range(0.5f, 0.7f)), 0);
																		myEffects[8].activate(randomShift, motherBrain.enemyScripts[b].myTransform);
																		mySounds[UnityEngine.Random.Range(0, 8)].Play();
																	}
																	else
																	{
																		randomShift[2] = 1000;
																	}
																	
																}
																else
																{
																	randomShift[2] = 1000;
																}
																
															}
															else
															{
																randomShift[2] = 1000;
															}
															
															if (((hitVector[2]) != 0))
															{
																gizmoX = hitVector[0];
																gizmoZ = hitVector[2];
															}
															
														}
														else
														{
															b = motherBrain.enemyScripts.Length;
														}
														
													}
													
													// midAction stays set through 0.16 s, then 3 s more
													// if any enemy was hit, then the final 0.2 s.
													yield return new WaitForSeconds(0.16f);
													a = motherBrain.playerScripts.Length;
													if (hitAMember)
													{
														yield return new WaitForSeconds(3f);
													}
													
												}
												
											}
											
										}
										
									}
									
									yield return new WaitForSeconds(0.2f);
									AIState = 1;
									midAction = false;
								}
								
							}
							
						}
						
					}
					
				}
				
			}
			else
			{
				if (((characterClass) == 2))
				{
					if (((specialSlot) == 0))
					{
						midAction = true;
						myAnimation.Play("powerUp");
						mySounds[0].Play();
						myEffects[2].activate(myTransform.position, null);
						yield return new WaitForSeconds(0.7f);
						buffs[8] = 30;
						AIState = 1;
						midAction = false;
					}
					else
					{
						if (((specialSlot) == 1))
						{
							midAction = true;
							myAnimation.Stop("attack");
							myAnimation.Play("attack");
							basicAction.speed = 1;
							// wizardFire is pointed at rangedProjectile1 before use.
							// updateMagnitude and logCaster below change that shared projectile.
							wizardFire = rangedProjectile1;
							hitCtr = 0;
							effectChoice = new Vector3();
							lineCtr = 20;
							lastFiveCtr = 0;
							random = new Vector3(0, 0, 0);
							hitAMember = false;
							b = 0;
							for (b = 0; b < motherBrain.enemyScripts.Length; b++)
							{
								if (motherBrain.enemyScripts[b])
								{
									hitVector[0] = 0;
									hitVector[1] = 0;
									hitVector[2] = 0;
									// Box of 3 in x and 1.2 in z around the caster. Every living,
									// visible enemy inside takes a quarter of power, pushed 1.4
									// times harder while buffs[11] is active.
									if (!((Mathf.Abs((motherBrain.enemyScripts[b].myTransform.position.x) - (myTransform.position.x))) >= (3 + (motherBrain.enemyScripts[b].aoeRadiusBonus))))
									{
										if (!((Mathf.Abs((motherBrain.enemyScripts[b].myTransform.position.z) - (myTransform.position.z))) >= (1.2 + (motherBrain.enemyScripts[b].aoeRadiusBonus))))
										{
											if (!((motherBrain.enemyScripts[b].health) <= 0) && motherBrain.enemyScripts[b].myRenderer.enabled)
											{
												targetDirection = (motherBrain.enemyScripts[b].myTransform.position - myTransform.position).normalized;
												if (((buffs[11]) > 0))
												{
													motherBrain.enemyScripts[b].takeDamage((int)((power) * (0.25f)), (targetDirection) * (impactForce) * (1.4f), this);
												}
												else
												{
													motherBrain.enemyScripts[b].takeDamage((int)((power) * (0.25f)), (targetDirection) * (impactForce), this);
												}
												
												hitAMember = true;
												hitVector[2] = (motherBrain.enemyScripts[b].myTransform.position.z) - 0.05f;
												random = new Vector3((motherBrain.enemyScripts[b].myTransform.position.x) + (UnityEngine.Random.Range(-0.4f, 0.4f)), (motherBrain.enemyScripts[b].myTransform.position.y) + (UnityEngine.Random.Range(0.5f, 0.7f)), 0);
												myEffects[4].activate(random, motherBrain.enemyScripts[b].myTransform);
												mySounds[UnityEngine.Random.Range(0, 4)].Play();
											}
											else
											{
												random[2] = 1000;
											}
											
										}
										else
										{
											random[2] = 1000;
										}
										
									}
									else
									{
										random[2] = 1000;
									}
									
									if (((hitVector[2]) != 0))
									{
										gizmoX = hitVector[0];
										gizmoZ = hitVector[2];
									}
									
								}
								else
								{
									b = motherBrain.enemyScripts.Length;
								}
								
							}
							
							yield return new WaitForSeconds(0.16f);
							wizardFire.updateMagnitude(0.25f);
							if (((characterClass) == 2))
							{
								wizardFire.logCaster("critE");
							}
							
							// The projectile is offset along the direction to the last enemy hit.
							// When nothing was hit, the offset is zero, because targetDirection
							// starts as a zero vector and only the hit loop sets it.
							projectile(wizardFire, this, null, (targetDirection) * (1));
							// Integer Range excludes its maximum, so the sound index runs from 4
							// to 10.
							int soundIndex = UnityEngine.Random.Range(4, 11);
							mySounds[soundIndex].pitch = UnityEngine.Random.Range(0.85f, 1.15f);
							mySounds[soundIndex].Play();
							if (hitAMember)
							{
								yield return new WaitForSeconds(3f);
							}
							
							// Casting this special clears buffs[8], which slot 0 grants. The buff
							// is then gone before any swing can spend it.
							buffs[8] = 0;
							yield return new WaitForSeconds(0.04f);
							AIState = 1;
							midAction = false;
						}
						else
						{
							if (((specialSlot) == 2))
							{
								midAction = true;
								myAnimation.Play("powerUp");
								mySounds[13].Play();
								myEffects[12].activate(myTransform.position, null);
								yield return new WaitForSeconds(0.7f);
								buffs[9] = 45;
								AIState = 1;
								midAction = false;
							}
							else
							{
								if (((specialSlot) == 3))
								{
									midAction = true;
									myAnimation.Play("powerUp");
									mySounds[8].Play();
									myEffects[7].activate(myTransform.position, null);
									yield return new WaitForSeconds(0.7f);
									// Grants buffs[21], which doubles the slot-4 damage from 1.5 ×
									// to 3 × power, and halves the melee and range offsets like
									// the other haste specials.
									buffs[21] = 45;
									meleeOffset = (meleeOffset) / (2);
									rangeOffset = (rangeOffset) / (2);
									AIState = 1;
									midAction = false;
								}
								else
								{
									if (((specialSlot) == 4))
									{
										midAction = true;
										myAnimation.Stop("attack");
										myAnimation.Play("attack");
										mySounds[9].Play();
										// A slow clip speed of 0.33 is kept for the whole special.
										// Nothing here sets it back.
										basicAction.speed = 0.33f;
										hitCtr = 0;
										effectChoice = new Vector3();
										lineCtr = 17;
										lastFiveCtr = 0;
										random = new Vector3(0, 0, 0);
										hitAMember = false;
										b = 0;
										for (b = 0; b < motherBrain.enemyScripts.Length; b++)
										{
											if (motherBrain.enemyScripts[b])
											{
												hitVector[0] = 0;
												hitVector[1] = 0;
												hitVector[2] = 0;
												// Long box of 7 in x and 1.2 in z around the caster.
												// Each enemy hit also gets the full
												// debuffDurations[8].
												if (!((Mathf.Abs((motherBrain.enemyScripts[b].myTransform.position.x) - (myTransform.position.x))) >= (7 + (motherBrain.enemyScripts[b].aoeRadiusBonus))))
												{
													if (!((Mathf.Abs((motherBrain.enemyScripts[b].myTransform.position.z) - (myTransform.position.z))) >= (1.2f + (motherBrain.enemyScripts[b].aoeRadiusBonus))))
													{
														if (!((motherBrain.enemyScripts[b].health) <= 0) && motherBrain.enemyScripts[b].myRenderer.enabled)
														{
															targetDirection = (motherBrain.enemyScripts[b].myTransform.position - myTransform.position).normalized;
															if (((buffs[21]) > 0))
															{
																motherBrain.enemyScripts[b].takeDamage((int)((power) * (3)), (targetDirection) * (impactForce), this);
															}
															else
															{
																motherBrain.enemyScripts[b].takeDamage((int)((power) * (1.5f)), (targetDirection) * (impactForce), this);
															}
															
															motherBrain.enemyScripts[b].debuffs[8] = motherBrain.debuffDurations[8];
															hitAMember = true;
															hitVector[2] = (motherBrain.enemyScripts[b].myTransform.position.z) - 0.05f;
															random = new Vector3((motherBrain.enemyScripts[b].myTransform.position.x) + (UnityEngine.Random.Range(-0.4f, 0.4f)), (motherBrain.enemyScripts[b].myTransform.position.y) + (UnityEngine.Random.Range(0.5f, 0.7f)), 0);
															myEffects[10].activate(random, motherBrain.enemyScripts[b].myTransform);
															int soundIndex = UnityEngine.Random.Range(0, 4);
															mySounds[soundIndex].pitch = UnityEngine.Random.Range(1.5f, 1.6f);
															mySounds[soundIndex].Play();
														}
														else
														{
															random[2] = 1000;
														}
														
													}
													else
													{
														random[2] = 1000;
													}
													
												}
												else
												{
													random[2] = 1000;
												}
												
												if (((hitVector[2]) != 0))
												{
													gizmoX = hitVector[0];
													gizmoZ = hitVector[2];
												}
												
											}
											else
											{
												b = motherBrain.enemyScripts.Length;
											}
											
										}
										
										// As with the other area specials, a hit adds 3 s before
										// the final 0.2 s, and midAction stays set the whole time.
										yield return new WaitForSeconds(0.16f);
										if (hitAMember)
										{
											yield return new WaitForSeconds(3f);
										}
										
										yield return new WaitForSeconds(0.2f);
										AIState = 1;
										midAction = false;
									}
									
								}
								
							}
							
						}
						
					}
					
				}
				
			}
			
		}
		
	}
	
}
