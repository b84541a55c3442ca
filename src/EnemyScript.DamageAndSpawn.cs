/*
 * Applies hits to an enemy, previews hit damage, slides it under knockback, draws its floating
 * health bar, hands out melee slots around it, respawns it and runs its own melee strike.
 * takeDamage scales the hit, lowers health, redraws the bar through updateHealthBar and sets
 * healthTimer, which healthAnimation then counts down each frame. On a lethal hit it starts a
 * death coroutine; otherwise it may retarget through requestPosition and purgePosition. Those two
 * share attackers and meleeOccupants and must be called in pairs. The slideVector set by hits is
 * used by animateSliding, and spawn acts only on a dead enemy parked at x 10.
 */
using System;
using UnityEngine;
using System.Collections;
public partial class EnemyScript : MonoBehaviour
{
	/// <summary>
	/// Does nothing while invincible, not even the hit reaction. Every percentage bonus multiplies
	/// baseDamage, so the bonuses add up rather than compound: a base of 100 with buff 15
	/// (passives[0] == 1, magnitude 0.25) and buff 4 (magnitude 0.1) gives 100 + 100*0.4 = 140,
	/// then 140 + 100*0.1 = 150.
	/// </summary>
	public virtual void takeDamage(int damageAmount, Vector3 impactForce, PartyMember whoHitMe) {
		if(!invincible) {
			// Stopping first restarts the hit reaction even if it is already playing.
			myAnimation.Stop("hitReact");
			myAnimation.Play("hitReact");
			colorSpeed = 2.0f;
			activateColors();
			// Color is a struct, so the copy is changed on its red channel only and must be
			// written back to the material.
			Color hitColor = myRenderer.material.color;
			hitColor.r = 0.6f;
			myRenderer.material.color = hitColor;
			baseDamage = damageAmount;
			// This flat bonus is added before the percentage bonuses, and it is not itself scaled
			// by them because they use baseDamage.
			if(whoHitMe.buffs[14] > 0) {
				// Each step casts to int and truncates, so fractions are lost at every step: 10 +
				// 2.5*1.3 = 13.25 becomes 13.
				damageAmount = (int)(damageAmount + whoHitMe.bardBuffPower * whoHitMe.bardCoefficient);
			}
			// passives[0] shifts buff 15's magnitude by +0.15 when 1 and by -0.2 when -1.
			if(whoHitMe.buffs[15] > 0) {
				if(whoHitMe.passives[0] == 1) {
					damageAmount = (int)(damageAmount + baseDamage * (motherBrain.buffMagnitudes[15] + 0.15f));
				}
				else if(whoHitMe.passives[0] == -1) {
					damageAmount = (int)(damageAmount + baseDamage * (motherBrain.buffMagnitudes[15] - 0.2f));
				}
				else {
					damageAmount = (int)(damageAmount + baseDamage * motherBrain.buffMagnitudes[15]);
				}
			}
			if(whoHitMe.buffs[4] > 0) {
				damageAmount = (int)(damageAmount + baseDamage * motherBrain.buffMagnitudes[4]);
			}
			if(whoHitMe.buffs[21] > 0) {
				damageAmount = (int)(damageAmount + baseDamage * motherBrain.buffMagnitudes[21]);
			}
			if(whoHitMe.buffs[27] > 0) {
				damageAmount = (int)(damageAmount + baseDamage * motherBrain.buffMagnitudes[27]);
			}
			if(debuffs[13] > 0) {
				damageAmount = (int)(damageAmount + baseDamage * motherBrain.debuffMagnitudes[13]);
			}
			if(debuffs[2] > 0) {
				damageAmount = (int)(damageAmount + baseDamage * motherBrain.debuffMagnitudes[2]);
			}
			if(debuffs[6] > 0) {
				damageAmount = (int)(damageAmount + baseDamage * motherBrain.debuffMagnitudes[6]);
			}
			if(whoHitMe.buffs[13] > 0) {
				damageAmount = (int)(damageAmount + baseDamage * motherBrain.buffMagnitudes[13]);
			}
			// Life drain uses the fully boosted amount, taken before health is lowered, so it also
			// counts damage beyond the enemy's remaining health.
			if(whoHitMe.lifeDraining != 0) {
				whoHitMe.drainLife(damageAmount * whoHitMe.lifeDraining);
			}
			// A ranger with passives[1] == -1 under buff 15 drains a further 75%: a 120-point hit
			// gives 90.
			if(whoHitMe.characterClass == CharClass.RANGER && whoHitMe.passives[1] == -1 && whoHitMe.buffs[15] > 0) {
				whoHitMe.drainLife(damageAmount * 0.75f);
			}
			// The attacker is told the final amount before it is taken off health.
			whoHitMe.returnDamageValue(damageAmount);
			health -= damageAmount;
			// At 2.6 s the bar stays shown; healthAnimation begins draining the red lag segment
			// once the timer drops below 2.2, which is 0.4 s after the hit.
			healthTimer = 2.6f;
			if(!healthVisible) {
				healthVisible = true;
				myAnimation.Play("showHealth");
			}
			// Flip 0 keeps the red segment where it was, so the lost chunk shows as red until
			// healthAnimation shrinks it.
			updateHealthBar(0);
			// The death branch is skipped while the object is on layer 11, even when health is at
			// or below zero.
			if(health <= 0 && myTransform.gameObject.layer != 11) {
				// For an ordinary death the enemy is turned to face scale x 1 when pushed toward
				// +x and -1 otherwise, and the bar is redrawn with flip 1 because it mirrors with
				// the scale. The corpse then slides at three times the impact force.
				if(specialDeath == 0) {
					if(impactForce.x > 0) {
						if(myTransform.localScale.x != 1) {
							myTransform.localScale = new Vector3(1,myTransform.localScale.y,myTransform.localScale.z);
							updateHealthBar(1);
						}
					}
					else if(impactForce.x <= 0) {
						if(myTransform.localScale.x != -1) {
							myTransform.localScale = new Vector3(-1,myTransform.localScale.y,myTransform.localScale.z);
							updateHealthBar(1);
						}
					}
					slideVector = impactForce * 3;
				}
				// A ranger with any nonzero passives[2] gets adrenalineRush on each kill; a kill
				// is worth 20 browniePoints.
				if(whoHitMe.characterClass == CharClass.RANGER && whoHitMe.passives[2] != 0) {
					whoHitMe.adrenalineRush();
				}
				whoHitMe.browniePoints += 20;
				if(specialDeath == 1) {
					StartCoroutine(goblinBossDeath());
				}
				else if(specialDeath == 2) {
					StartCoroutine(spiderBossDeath());
				}
				else if(specialDeath == 3) {
					StartCoroutine(oozeBossSplit());
				}
				else if(specialDeath == 4) {
					StartCoroutine(lichBossDeath());
				}
				else if(specialDeath == 5) {
					// Before this enemy dies, 1500 is taken from both max and current health of
					// enemyScripts[0].
					motherBrain.enemyScripts[0].maxHealth -= 1500;
					motherBrain.enemyScripts[0].health -= 1500;
					StartCoroutine(die());
				}
				else {
					StartCoroutine(die());
				}
			}
			else {
				// Non-lethal hits give rangers 2 browniePoints and every other class 4.
				if(whoHitMe.characterClass == CharClass.RANGER) {
					whoHitMe.browniePoints += 2;
				}else{
					whoHitMe.browniePoints += 4;
				}
				// While debuffs[3] is active, non-lethal hits cause no knockback.
				if(debuffs[3] <= 0) {
					slideVector = impactForce;
				}
				if(myTargetScript && isMelee) {
					// Taunt: a tauntable melee enemy switches to the hitter only if the hitter has
					// higher defense than the current target, AIType 3, fewer than 4 attackers,
					// and AIState is not -100. The old slot is purged first so the old target's
					// attacker count stays correct, and then a new slot is requested.
					if(tauntable && myTargetScript.defense < whoHitMe.defense && whoHitMe.AIType == 3 && myTargetScript != whoHitMe && whoHitMe.attackers < 4 && AIState != -100) {
						myTargetScript.purgePosition(meleeSlot);
						myTargetScript = whoHitMe;
						myTarget = whoHitMe.myTransform;
						meleeSlot = myTargetScript.requestPosition(0,this);
						AIState = 0;
					}
				}
				else if(myTargetScript == null && isMelee && tauntable && whoHitMe.attackers < 4 && AIState != -100) {
					myTargetScript = whoHitMe;
					myTarget = whoHitMe.myTransform;
					meleeSlot = myTargetScript.requestPosition(0,this);
					AIState = 0;
				}
			}
		}
	}
	/// <summary>
	/// Runs the same bonus chain as takeDamage without applying anything, but buff 14 differs:
	/// rangers get half of bardBuffPower and others get all of it, with no bardCoefficient. For
	/// example, ranger, base 100, bardBuffPower 10 gives 105. It still overwrites the baseDamage
	/// field.
	/// </summary>
	public virtual int hypotheticalDamage(int damageAmount, PartyMember whoHitMe) {
		baseDamage = damageAmount;
		if(whoHitMe.buffs[14] > 0) {
			if(whoHitMe.characterClass == CharClass.RANGER)
				damageAmount = (int)(damageAmount + whoHitMe.bardBuffPower * 0.5f);
			else
				damageAmount += whoHitMe.bardBuffPower;
		}
		if(whoHitMe.buffs[15] > 0) {
			if(whoHitMe.passives[0] == 1) {
				damageAmount = (int)(damageAmount + baseDamage * (motherBrain.buffMagnitudes[15] + 0.15f));
			}
			else if(whoHitMe.passives[0] == -1) {
				damageAmount = (int)(damageAmount + baseDamage * (motherBrain.buffMagnitudes[15] - 0.2f));
			}
			else {
				damageAmount = (int)(damageAmount + baseDamage * motherBrain.buffMagnitudes[15]);
			}
		}
		if(whoHitMe.buffs[4] > 0) {
			damageAmount = (int)(damageAmount + baseDamage * motherBrain.buffMagnitudes[4]);
		}
		if(whoHitMe.buffs[21] > 0) {
			damageAmount = (int)(damageAmount + baseDamage * motherBrain.buffMagnitudes[21]);
		}
		if(whoHitMe.buffs[27] > 0) {
			damageAmount = (int)(damageAmount + baseDamage * motherBrain.buffMagnitudes[27]);
		}
		if(debuffs[13] > 0) {
			damageAmount = (int)(damageAmount + baseDamage * motherBrain.debuffMagnitudes[13]);
		}
		if(debuffs[2] > 0) {
			damageAmount = (int)(damageAmount + baseDamage * motherBrain.debuffMagnitudes[2]);
		}
		if(debuffs[6] > 0) {
			damageAmount = (int)(damageAmount + baseDamage * motherBrain.debuffMagnitudes[6]);
		}
		if(whoHitMe.buffs[13] > 0) {
			damageAmount = (int)(damageAmount + baseDamage * motherBrain.buffMagnitudes[13]);
		}
		return damageAmount;
	}
	/// <summary>
	/// Each of these returns the enumerator of a routine object; it runs only when passed to
	/// StartCoroutine.
	/// </summary>
	public virtual IEnumerator die() { return new DieRoutine(this).GetEnumerator(); }
	public virtual IEnumerator oozeBossSplit() { return new OozeBossSplitRoutine(this).GetEnumerator(); }
	public virtual IEnumerator goblinBossDeath() { return new GoblinBossDeathRoutine(this).GetEnumerator(); }
	public virtual IEnumerator lichBossDeath() { return new LichBossDeathRoutine(this).GetEnumerator(); }
	public virtual IEnumerator spiderBossDeath() { return new SpiderBossDeathRoutine(this).GetEnumerator(); }
	/// <summary>
	/// The bar spans 0.72 units between ends at ±0.36. When facing +x, end A is pinned at 0.36 and
	/// green B sits at 0.36 - health/maxHealth*0.72, so 50 of 100 health puts it at 0. Facing -x
	/// mirrors this with B pinned at -0.36. Flip 1 first copies the red lag end across from the
	/// opposite side, so the lag survives a turn.
	/// </summary>
	public virtual void updateHealthBar(int flip) {
		if(myTransform.localScale.x > 0) {
			greenHealthA.localPosition = new Vector3(0.36f,greenHealthA.localPosition.y,greenHealthA.localPosition.z);
			if(flip == 1) {
				redHealthB.localPosition = new Vector3(-redHealthA.localPosition.x,redHealthB.localPosition.y,redHealthB.localPosition.z);
			}
			redHealthA.localPosition = new Vector3(0.36f,redHealthA.localPosition.y,redHealthA.localPosition.z);
			greenHealthB.localPosition = new Vector3(greenHealthA.localPosition.x - health/maxHealth*0.72f,greenHealthB.localPosition.y,greenHealthB.localPosition.z);
			// The red lag end may never pass the green end, so healing pulls red along with green.
			if(redHealthB.localPosition.x > greenHealthB.localPosition.x) {
				redHealthB.localPosition = new Vector3(greenHealthB.localPosition.x,redHealthB.localPosition.y,redHealthB.localPosition.z);
			}
		}
		else {
			greenHealthB.localPosition = new Vector3(-0.36f,greenHealthB.localPosition.y,greenHealthB.localPosition.z);
			if(flip == 1) {
				redHealthA.localPosition = new Vector3(-redHealthB.localPosition.x,redHealthA.localPosition.y,redHealthA.localPosition.z);
			}
			redHealthB.localPosition = new Vector3(-0.36f,redHealthB.localPosition.y,redHealthB.localPosition.z);
			greenHealthA.localPosition = new Vector3(greenHealthB.localPosition.x + health/maxHealth*0.72f,greenHealthA.localPosition.y,greenHealthA.localPosition.z);
			if(redHealthA.localPosition.x < greenHealthA.localPosition.x) {
				redHealthA.localPosition = new Vector3(greenHealthA.localPosition.x,redHealthA.localPosition.y,redHealthA.localPosition.z);
			}
		}
	}
	/// <summary>
	/// Uses Time.deltaTime, so it is meant to run once per frame. The timer counts down to zero,
	/// and then the bar is hidden once, since healthVisible guards the hide animation. While the
	/// timer is between 0 and 2.2, the red end moves toward the green end at one unit per second.
	/// </summary>
	public virtual void healthAnimation() {
		if(healthTimer > 0)
			healthTimer -= Time.deltaTime;
		else if(healthTimer <= 0 && healthVisible) {
			healthVisible = false;
			myAnimation.Play("hideHealth");
		}
		// For example, red at -0.2 and green at 0 close up in 0.2 s.
		if(healthTimer > 0 && healthTimer < 2.2f) {
			if(myTransform.localScale.x > 0) {
				if(redHealthB.localPosition.x < greenHealthB.localPosition.x) {
					redHealthB.localPosition = new Vector3(redHealthB.localPosition.x + Time.deltaTime,redHealthB.localPosition.y,redHealthB.localPosition.z);
					return;
				}
			}
			else if(myTransform.localScale.x < 0) {
				if(redHealthA.localPosition.x > greenHealthA.localPosition.x) {
					redHealthA.localPosition = new Vector3(redHealthA.localPosition.x - Time.deltaTime,redHealthA.localPosition.y,redHealthA.localPosition.z);
				}
			}
		}
	}
	/// <summary>
	/// Knockback components pushing past the arena are zeroed: x beyond edge - 1.2 on either side,
	/// z above cieling or below floor + 0.5.
	/// </summary>
	public virtual void animateSliding() {
		if(myTransform.position.x >= motherBrain.edge - 1.2f && slideVector.x > 0)
			slideVector.x = 0;
		else if(myTransform.position.x <= -(motherBrain.edge - 1.2f) && slideVector.x < 0)
			slideVector.x = 0;
		if(myTransform.position.z >= motherBrain.cieling && slideVector.z > 0)
			slideVector.z = 0;
		else if(myTransform.position.z <= motherBrain.floor + 0.5f && slideVector.z < 0)
			slideVector.z = 0;
		// Under debuffs[4], a non-boss moves at weight 1 with no friction, so it keeps sliding
		// until a bound zeroes the component.
		if(debuffs[4] > 0 && !likeABoss) {
			myTransform.position += slideVector * Time.deltaTime * 1f;
		}
		else if(Mathf.Abs(slideVector.x) > 0 || Mathf.Abs(slideVector.z) > 0) {
			myTransform.position += slideVector * Time.deltaTime * myWeight;
			// The Lerp decays speed by deltaTime*frictionConstant each frame: with
			// frictionConstant 5 at 60 fps, about 92% remains per frame.
			slideVector = Vector3.Lerp(slideVector,new Vector3(0,0,0),Time.deltaTime * frictionConstant);
		}
		// Tiny leftovers are snapped to zero so the slide branch stops running.
		if(Mathf.Abs(slideVector.x) <= 0.005f)
			slideVector.x = 0;
		if(Mathf.Abs(slideVector.z) <= 0.005f)
			slideVector.z = 0;
	}
	/// <summary>
	/// Slots 0 and 1 are the inner spots on the low-x and high-x sides; 2/3 and 4/5 are outer pairs
	/// on those sides. When a side's inner spot is already taken, its occupant is moved to 2 (or 4)
	/// with its meleeSlot rewritten, and the newcomer gets 3 (or 5). attackers is raised first, and
	/// the method returns 0 when no case matches, for example a fifth attacker.
	/// </summary>
	public virtual int requestPosition(int preferBack, PartyMember whosAsking) {
		attackers += 1;
		if(attackers == 1) {
			// For the first attacker, the current target or a front request takes the side it
			// stands on; a back request takes slot 1 when scale x is exactly 1, otherwise slot 0.
			if(myTargetScript == whosAsking || preferBack == 0) {
				if(whosAsking.myTransform.position.x < myTransform.position.x) {
					meleeOccupants[0] = whosAsking;
					return 0;
				}
				else {
					meleeOccupants[1] = whosAsking;
					return 1;
				}
			}
			else if(preferBack == 1) {
				if(myTransform.localScale.x == 1) {
					meleeOccupants[1] = whosAsking;
					return 1;
				}
				else {
					meleeOccupants[0] = whosAsking;
					return 0;
				}
			}
		}
		else if(attackers == 2) {
			// A second attacker asking for the back takes whichever inner slot is free; otherwise
			// it takes its own side, pushing an inner occupant outward.
			if(preferBack == 1 && meleeOccupants[0] != null) {
				meleeOccupants[1] = whosAsking;
				return 1;
			}
			else if(preferBack == 1 && meleeOccupants[1] != null) {
				meleeOccupants[0] = whosAsking;
				return 0;
			}
			else if(whosAsking.myTransform.position.x < myTransform.position.x && meleeOccupants[0] == null) {
				meleeOccupants[0] = whosAsking;
				return 0;
			}
			else if(whosAsking.myTransform.position.x >= myTransform.position.x && meleeOccupants[1] == null) {
				meleeOccupants[1] = whosAsking;
				return 1;
			}
			else if(whosAsking.myTransform.position.x < myTransform.position.x && meleeOccupants[0] != null) {
				meleeOccupants[2] = meleeOccupants[0];
				meleeOccupants[0] = null;
				meleeOccupants[2].meleeSlot = 2;
				meleeOccupants[3] = whosAsking;
				return 3;
			}
			else if(whosAsking.myTransform.position.x >= myTransform.position.x && meleeOccupants[1] != null) {
				meleeOccupants[4] = meleeOccupants[1];
				meleeOccupants[1] = null;
				meleeOccupants[4].meleeSlot = 4;
				meleeOccupants[5] = whosAsking;
				return 5;
			}
		}
		else if(attackers == 3) {
			// If one side already holds an outer pair, the third attacker gets the other side's
			// inner slot.
			if(meleeOccupants[2] != null && meleeOccupants[3] != null) {
				meleeOccupants[1] = whosAsking;
				return 1;
			}
			else if(meleeOccupants[4] != null && meleeOccupants[5] != null) {
				meleeOccupants[0] = whosAsking;
				return 0;
			}
			else if(myTransform.localScale.x > 0 && preferBack == 1) {
				meleeOccupants[4] = meleeOccupants[1];
				meleeOccupants[1] = null;
				meleeOccupants[4].meleeSlot = 4;
				meleeOccupants[5] = whosAsking;
				return 5;
			}
			else if(myTransform.localScale.x < 0 && preferBack == 1) {
				meleeOccupants[2] = meleeOccupants[0];
				meleeOccupants[0] = null;
				meleeOccupants[2].meleeSlot = 2;
				meleeOccupants[3] = whosAsking;
				return 3;
			}
			else if(whosAsking.myTransform.position.x < myTransform.position.x) {
				meleeOccupants[2] = meleeOccupants[0];
				meleeOccupants[0] = null;
				meleeOccupants[2].meleeSlot = 2;
				meleeOccupants[3] = whosAsking;
				return 3;
			}
			else if(whosAsking.myTransform.position.x >= myTransform.position.x) {
				meleeOccupants[4] = meleeOccupants[1];
				meleeOccupants[1] = null;
				meleeOccupants[4].meleeSlot = 4;
				meleeOccupants[5] = whosAsking;
				return 5;
			}
		}
		else if(attackers == 4) {
			// A fourth attacker doubles up whichever side still has only an inner occupant,
			// checking side 0 first.
			if(meleeOccupants[0] != null) {
				meleeOccupants[2] = meleeOccupants[0];
				meleeOccupants[0] = null;
				meleeOccupants[2].meleeSlot = 2;
				meleeOccupants[3] = whosAsking;
				return 3;
			}
			else if(meleeOccupants[1] != null) {
				meleeOccupants[4] = meleeOccupants[1];
				meleeOccupants[1] = null;
				meleeOccupants[4].meleeSlot = 4;
				meleeOccupants[5] = whosAsking;
				return 5;
			}
		}
		return 0;
	}
	/// <summary>
	/// Frees a slot, lowers attackers and collapses lone outer occupants inward: if 2 and 3 are
	/// held and 3 is purged, the occupant of 2 moves to 0 with its meleeSlot set to 0.
	/// </summary>
	public virtual void purgePosition(int whichSlot) {
		attackers -= 1;
		meleeOccupants[whichSlot] = null;
		if(meleeOccupants[2] != null && meleeOccupants[3] == null) {
			meleeOccupants[0] = meleeOccupants[2];
			meleeOccupants[0].meleeSlot = 0;
			meleeOccupants[2] = null;
		}
		else if(meleeOccupants[3] != null && meleeOccupants[2] == null) {
			meleeOccupants[0] = meleeOccupants[3];
			meleeOccupants[0].meleeSlot = 0;
			meleeOccupants[3] = null;
		}
		if(meleeOccupants[4] != null && meleeOccupants[5] == null) {
			meleeOccupants[1] = meleeOccupants[4];
			meleeOccupants[1].meleeSlot = 1;
			meleeOccupants[4] = null;
		}
		else if(meleeOccupants[5] != null && meleeOccupants[4] == null) {
			meleeOccupants[1] = meleeOccupants[5];
			meleeOccupants[1].meleeSlot = 1;
			meleeOccupants[5] = null;
		}
	}
	/// <summary>
	/// Returns true only for a dead enemy at exactly x 10. It clears all debuffs, sets mana to 25,
	/// tints the enemy grey, then places it by spawningStyle. Every style sets layer 10 and full
	/// health.
	/// </summary>
	public virtual bool spawn() {
		if(health <= 0) {
			int randWhichSide = 0;
			if(myTransform.position.x == 10) {
				mana = 25;
				// The loop counter is the field i, not a local.
				for (i = 0; i <= debuffs.Length - 1; i++) debuffs[i] = 0;
				debuffColor = new Color(0.25f,0.25f,0.25f);
				activateColors();
				myRenderer.material.color = new Color(0.25f,0.25f,0.25f);
				// Styles 1, 4 and 7 enter from beyond the right edge, the left edge, or the right
				// edge at z 0, and pick a target at once.
				if(spawningStyle == 1) {
					myTransform.position = new Vector3(motherBrain.edge + 1.0f,0,UnityEngine.Random.Range(motherBrain.floor,motherBrain.cieling));
					myTransform.localScale = new Vector3(1,myTransform.localScale.y,myTransform.localScale.z);
					transform.gameObject.layer = 10;
					health = maxHealth;
					acquireRandomTarget();
					actionTimer = 0;
				}
				else if(spawningStyle == 2) {
					// Styles 2, 3 and 6 appear inside the arena, 0.7 from the edges, play the
					// spawn animation with AIState -1, and face away from the side they land on.
					myAnimation.Play("spawn");
					myTransform.position = new Vector3(
					UnityEngine.Random.Range(-motherBrain.edge + 0.7f,motherBrain.edge - 0.7f),0,
					UnityEngine.Random.Range(motherBrain.floor,motherBrain.cieling));
					if(myTransform.position.x > 0) {
						myTransform.localScale = new Vector3(1,myTransform.localScale.y,myTransform.localScale.z);
					}else{
						myTransform.localScale = new Vector3(-1,myTransform.localScale.y,myTransform.localScale.z);
					}
					transform.gameObject.layer = 10;
					health = maxHealth;
					actionTimer = 0;
					AIState = -1;
				}else if(spawningStyle == 3) {
					activateColors();
					myRenderer.material.color = new Color(0,0,0);
					colorSpeed = 1.5f;
					myAnimation.Play("spawn");
					myTransform.position = new Vector3(
					UnityEngine.Random.Range(-motherBrain.edge + 0.7f,motherBrain.edge - 0.7f),0,
					UnityEngine.Random.Range(motherBrain.floor + 0.9f,motherBrain.cieling - 0.8f));
					if(myTransform.position.x > 0) {
						myTransform.localScale = new Vector3(1,myTransform.localScale.y,myTransform.localScale.z);
					}else{
						myTransform.localScale = new Vector3(-1,myTransform.localScale.y,myTransform.localScale.z);
					}
					transform.gameObject.layer = 10;
					health = maxHealth;
					// Styles 3 and 6 also keep 0.9 off the floor and 0.8 off the cieling, and
					// start actionTimer at 100 rather than 0.
					actionTimer = 100;
					AIState = -1;
				}else if(spawningStyle == 4) {
					myTransform.position = new Vector3(-motherBrain.edge - 1.0f,0,UnityEngine.Random.Range(motherBrain.floor,motherBrain.cieling));
					myTransform.localScale = new Vector3(1,myTransform.localScale.y,myTransform.localScale.z);
					transform.gameObject.layer = 10;
					health = maxHealth;
					acquireRandomTarget();
					actionTimer = 0;
				}else if(spawningStyle == 5) {
					// The integer Range(0, 2) yields 0 or 1, choosing the right or the left edge.
					randWhichSide = UnityEngine.Random.Range(0,2);
					if(randWhichSide == 0) {
						myTransform.position = new Vector3(motherBrain.edge + 1.0f,0,UnityEngine.Random.Range(motherBrain.floor,motherBrain.cieling));
						acquireRandomTarget();
					}
					else if(randWhichSide == 1) {
						myTransform.position = new Vector3(-motherBrain.edge - 1.0f,0,UnityEngine.Random.Range(motherBrain.floor,motherBrain.cieling));
						acquireRandomTarget();
					}
					else {
						activateColors();
						myRenderer.material.color = new Color(0,0,0);
						colorSpeed = 1.5f;
						myAnimation.Play("spawn");
						myTransform.position = new Vector3(
						UnityEngine.Random.Range(-motherBrain.edge + 0.7f,motherBrain.edge - 0.7f),0,
						UnityEngine.Random.Range(motherBrain.floor,motherBrain.cieling));
						if(myTransform.position.x > 0) {
							myTransform.localScale = new Vector3(1,myTransform.localScale.y,myTransform.localScale.z);
						}else{
							myTransform.localScale = new Vector3(-1,myTransform.localScale.y,myTransform.localScale.z);
						}
						AIState = -1;
					}
					transform.gameObject.layer = 10;
					health = maxHealth;
					actionTimer = 0;
				}else if(spawningStyle == 6) {
					activateColors();
					myRenderer.material.color = new Color(0,0,0);
					colorSpeed = 1.5f;
					myAnimation.Play("spawn");
					myTransform.position = new Vector3(
					UnityEngine.Random.Range(-motherBrain.edge + 0.7f,motherBrain.edge - 0.7f),0,
					UnityEngine.Random.Range(motherBrain.floor + 0.9f,motherBrain.cieling - 0.8f));
					if(myTransform.position.x > 0) {
						myTransform.localScale = new Vector3(1,myTransform.localScale.y,myTransform.localScale.z);
					}else{
						myTransform.localScale = new Vector3(-1,myTransform.localScale.y,myTransform.localScale.z);
					}
					transform.gameObject.layer = 10;
					health = maxHealth;
					actionTimer = 100;
					AIState = -1;
					myEffects[3].activate(myTransform.position,null);
					mySounds[2].Play();
				}else if(spawningStyle == 7) {
					myTransform.position = new Vector3(motherBrain.edge + 1.5f,0,0);
					myTransform.localScale = new Vector3(1,myTransform.localScale.y,myTransform.localScale.z);
					transform.gameObject.layer = 10;
					health = maxHealth;
					acquireRandomTarget();
					actionTimer = 0;
				}else if(spawningStyle == 8) {
					// Style 8 parks at x 12 with AIState -1 and turns invincible.
					myTransform.position = new Vector3(12,0,0);
					transform.gameObject.layer = 10;
					health = maxHealth;
					AIState = -1;
					invincible = true;
				}else if(spawningStyle == 9) { //lich
					// Style 9 plays its effects at the fixed point (1.2, 0, 0.3);
					// completeLichSpawn moves the enemy there 0.3 s later.
					mySounds[2].Play();
					myEffects[2].activate(new Vector3(1.2f,0,0.3f),null);
					myEffects[3].activate(new Vector3(1.2f,0,0.3f),null);
					StartCoroutine(completeLichSpawn());
					transform.gameObject.layer = 10;
					health = maxHealth;
					actionTimer = 3.0f;
				}
				// Redrawn with flip 0 to show the restored full health.
				updateHealthBar(0);
				return true;
			}
		}
		return false;

	}
	/// <summary>
	/// Only after the 0.3 s delay does the enemy reach its spawn point and switch to AIState 0.
	/// </summary>
	public virtual IEnumerator completeLichSpawn() {
		yield return new WaitForSeconds(0.3f);
		myTransform.position = new Vector3(1.2f,0,0.3f);
		activateColors();
		myRenderer.material.color = new Color(0,0,0);
		colorSpeed = 1.5f;
		myAnimation.Play("idle");
		AIState = 0;
	}
	/// <summary>
	/// The current melee slot is released first, so the old target's attacker count stays correct.
	/// One random player index from 0 to 3 is tried, with no retry. A melee enemy needs that player
	/// alive with fewer than 4 attackers; a ranged one needs only a living player. On failure
	/// AIState becomes 1 with the current position as movementTarget.
	/// </summary>
	public virtual void acquireRandomTarget() {
		if(myTargetScript && isMelee)
			myTargetScript.purgePosition(meleeSlot);
		myTarget = null;
		myTargetScript = null;
		int randWhichPlayer = UnityEngine.Random.Range(0,4);
		if(isMelee) {
			if(motherBrain.playerScripts[randWhichPlayer]) {
				if(motherBrain.playerScripts[randWhichPlayer].attackers < 4 && motherBrain.playerScripts[randWhichPlayer].health > 0) {
					myTargetScript = motherBrain.playerScripts[randWhichPlayer];
					myTarget = myTargetScript.myTransform;
					meleeSlot = myTargetScript.requestPosition(0,this);
					AIState = 0;
					// The idle animation is forced only when the base action's weight is exactly
					// 1.
					if(basicAction.weight == 1)
						myAnimation.Play("idle");
				}
			}
		}
		else if(motherBrain.playerScripts[randWhichPlayer]) {
			if(motherBrain.playerScripts[randWhichPlayer].health > 0) {
				myTargetScript = motherBrain.playerScripts[randWhichPlayer];
				myTarget = myTargetScript.myTransform;
				AIState = 0;
				myAnimation.Play("idle");
			}
		}
		if(myTarget == null) {
			AIState = 1;
			movementTarget = myTransform.position;
		}
	}
	/// <summary>
	/// The hit lands meleeOffset seconds after the swing starts, and only if the target still
	/// exists, the enemy is alive, AIState is 0, and basicAction has full weight and nonzero speed.
	/// The target must also be within 1.8 + aoeRadiusBonus. The sound index is drawn from 0 up to
	/// but not including totalMeleeSounds.
	/// </summary>
	public virtual IEnumerator meleeAttack() {
		myAnimation.Stop("attack");
		myAnimation.Play("attack");
		actionTimer = 0;
		yield return new WaitForSeconds(meleeOffset);
		if(myTarget && myTargetScript && AIState == 0 && health > 0 && basicAction.weight == 1 && basicAction.speed != 0) {
			if(Vector3.Distance(myTransform.position,myTarget.position) <= 1.8f + aoeRadiusBonus) {
				int randomMeleeSound = UnityEngine.Random.Range(0,totalMeleeSounds);
				mySounds[randomMeleeSound].pitch = UnityEngine.Random.Range(0.9f,1.1f);
				mySounds[randomMeleeSound].Play();
				// Knockback points from this enemy toward the target with length impactForce.
				Vector3 direction = (myTarget.position - myTransform.position).normalized;
				myTargetScript.takeDamage(power,direction * impactForce,this);
				// The hit effect is placed 0.05 in front of the target on z.
				if(myTarget)
					myEffects[0].activate(myTarget.position + new Vector3(0,0,-0.05f),null);
			}
		}
	}
}
