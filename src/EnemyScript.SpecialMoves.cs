/*
 * Runs an enemy's special moves. Most moves are Unity coroutines that play an animation or sound,
 * wait with WaitForSeconds, activate entries of myEffects and damage the four slots of
 * motherBrain.playerScripts. They share state with the rest of the class: AIState is often set to
 * -100 while a move runs and set back to 0 (or to 3 or 4) when it ends, and the specialMoves
 * timers are rerolled or forced to set each move's cooldown. The field i is a loop counter shared
 * by every method here. flash and activateColors start a tint, and shaderAnimation steps each
 * flagged colour channel back toward 0.25 on each call.
 */
using UnityEngine;
using System.Collections;

public partial class EnemyScript : MonoBehaviour {
	
	/// <summary>
	/// Rerolls the slot 5 cooldown at once, so the timer runs during the wind-up. Reaction follows
	/// 0.55 s of waits. stunTarget must index a non-null player, because no check is made. Damage
	/// is 75% of power with no knockback, truncated by the int cast: power 13 gives 9.75, which
	/// becomes 9.
	/// </summary>
	public virtual System.Collections.IEnumerator stunBolt(int stunTarget) {
		specialMoves[5].timer = Random.Range(specialMoves[5].cooldownMin, specialMoves[5].cooldownMax);
		
		flash();
		
		
			// The enemy faces -1 when it stands at or right of the target and +1 otherwise; a tie
			// on x gives -1. updateHealthBar(1) runs only when the scale actually flips.
			if (myTransform.position.x >= motherBrain.playerScripts[stunTarget].myTransform.position.x) {
			if (myTransform.localScale.x != -1)  {
				myTransform.localScale = new Vector3(-1, myTransform.localScale.y, myTransform.localScale.z);
				updateHealthBar(1);
			}
		}
		else {
			if (myTransform.localScale.x != 1) {
				myTransform.localScale = new Vector3(1, myTransform.localScale.y, myTransform.localScale.z);
				updateHealthBar(1);
			}
		}
		
		actionTimer = 0;
		// Stopping first makes Play restart the clip from its first frame even if "attack" is
		// already playing.
		myAnimation.Stop("attack");
		myAnimation.Play("attack");
		
		yield return new WaitForSeconds(0.2f);
		//summon an attack effect
		activateColors();
		colorSpeed = 1;
		// The dark tint rises back to 0.25 through shaderAnimation at colorSpeed 1. From 0.1 that
		// takes 0.15 s at a time scale of 1.
		myRenderer.material.color = new Color(0.1f, 0.1f, 0.1f);
		
		mySounds[0].Play();
		yield return new WaitForSeconds(0.35f);
		mySounds[2].Play();
		
		//activate effect
		myEffects[2].myTransform.localScale = new Vector3(1, 1, 1);
		// Effects 2 and 3 are set back to scale 1 here because discharge enlarges them to 1.4.
		myEffects[3].myTransform.localScale = new Vector3(1, 1, 1);
		myEffects[2].activate(motherBrain.playerScripts[stunTarget].myTransform.position, null);
		myEffects[3].activate(motherBrain.playerScripts[stunTarget].myTransform.position, null);
		// The target also gets buffs[25] set to 5. Slot 2 is then held to at least 6 seconds of
		// cooldown, so a timer at 2 becomes 6 and a timer at 8 stays.
		motherBrain.playerScripts[stunTarget].takeDamage((int)(power*0.75f), new Vector3(0,0,0), this);
		
		//apply debuff:
		motherBrain.playerScripts[stunTarget].buffs[25] = 5;
		
		//give special move 2 at least 6 seconds of cooldown:
		if (specialMoves[2].timer < 6) specialMoves[2].timer = 6;
		
		//return to state neutral:
		AIState = 0;
	}
	
	/// <summary>
	/// The enlarged 1.4 scale stays on effects 2 and 3 until stunBolt resets it. During the blast
	/// the enemy is vulnerable and locked at AIState -100. After 0.7 s it crossfades to idle and
	/// goes back to state 0.
	/// </summary>
	public virtual System.Collections.IEnumerator discharge() {
		if (myEffects[2].myTransform.localScale.x != 1.4f) {
			myEffects[2].myTransform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
			myEffects[3].myTransform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
		}
		ignoreDebuffColor = false;
		//prevent attacks and stop
		AIState = -100;
		myAnimation.Play("discharge");
		invincible = false;
		//play sound
		mySounds[2].Play();
		//summon effect
		myEffects[2].activate(myTransform.position + new Vector3(0, 0, -0.1f), null);
		myEffects[3].activate(myTransform.position + new Vector3(0, 0, -0.1f), null);
		//hurt players
		for (i = 0; i < 4; ++i) {
			// A slot is skipped when it is empty, its player is dead, or it is farther than 2.3
			// units; a player at exactly 2.3 is still hit.
			if (motherBrain.playerScripts[i] == null || motherBrain.playerScripts[i].health <= 0 || Vector3.Distance(myTransform.position, motherBrain.playerScripts[i].myTransform.position) > 2.3f) continue;

			// bombVector is a shared field that throwBomb reads as a landing point. Here it is
			// overwritten with a unit direction pointing away from the enemy.
			bombVector = (motherBrain.playerScripts[i].myTransform.position - myTransform.position).normalized;

			// Damage is 4.5 times power, so power 10 deals 45, and the knockback is the direction
			// scaled to length 10.
			motherBrain.playerScripts[i].takeDamage((int)(power*4.5f), bombVector*10, this);
		}
		//wait
		yield return new WaitForSeconds(0.7f);
		//return to normal
		myAnimation.CrossFade("idle");
		AIState = 0;
	}
	/// <summary>
	/// This move does not set AIState itself. It deals no damage directly: it resets cooldowns and
	/// returns to state 0 after 2.1 s in total.
	/// </summary>
	public virtual System.Collections.IEnumerator meteorStorm() {
		mySounds[6].Play();
		myAnimation.Play("laugh");
		flash();
		myEffects[4].activate(myTransform.position + new Vector3(0, 0, -0.05f), null);
		
		//shake the screen:
		motherBrain.cameraShaker.Play("shake");
		
		yield return new WaitForSeconds(0.6f);
		
		specialMoves[3].timer = 0 ;
		// Slot 3's timer is zeroed and its minimum is raised to its maximum. From then on a roll
		// between the two always gives cooldownMax.
		specialMoves[3].cooldownMin =  specialMoves[3].cooldownMax ;
		specialMoves[0].timer = Random.Range(specialMoves[0].cooldownMin, specialMoves[0].cooldownMax);
		
		yield return new WaitForSeconds(1.5f);
		AIState = 0;
		myAnimation.CrossFade("idle", 0.2f);
	}
	/// <summary>
	/// Targets the living player within 2.5 units who has the lowest defense. The first player in
	/// range becomes the candidate, and a later one replaces it when its defense is lower or equal,
	/// so ties go to the higher slot. Example: slot 0 (defense 5, 1 unit away), slot 1 (defense 3,
	/// 3 units away, skipped for distance) and slot 2 (defense 5, 2 units away) end on slot 2.
	/// </summary>
	public virtual System.Collections.IEnumerator chaosBolt() {
		myTarget = null; myTargetScript = null;
		for (i = 0; i < 4; ++i) {
			//skip dead targets;
			if (motherBrain.playerScripts[i] == null || motherBrain.playerScripts[i].health <= 0) continue;
			
			//if there's a valid target already, find a lower rank to look at instead
			if (myTargetScript != null) {
				if (myTargetScript.defense < motherBrain.playerScripts[i].defense) continue;
				if (Vector3.Distance(motherBrain.playerScripts[i].myTransform.position, myTransform.position) >= 2.5f) continue;
				
				myTarget = motherBrain.playerScripts[i].myTransform;
				myTargetScript = motherBrain.playerScripts[i];
			}
			//otherwise, find a target at all:
			else if (myTarget == null) {
				if (Vector3.Distance(motherBrain.playerScripts[i].myTransform.position, myTransform.position) >= 2.5f) continue;
				
				myTarget = motherBrain.playerScripts[i].myTransform;
				myTargetScript = motherBrain.playerScripts[i];
			}
		}
				
		//if all else fails, look at a random player:
		if (myTarget == null) {
			// The integer Random.Range excludes its maximum, so only slots 0 to 3 are picked. Only
			// one roll is made: if it lands on an empty or dead slot, no target is set and no bolt
			// is fired.
			randomValue = Random.Range(0, 4);
			
			//skip dead targets;
			if (motherBrain.playerScripts[randomValue] == null || motherBrain.playerScripts[randomValue].health <= 0) {
				//do nothing
			}
			else {
				myTarget = motherBrain.playerScripts[randomValue].myTransform;
				myTargetScript = motherBrain.playerScripts[randomValue];
			}
		}
		
		// Unity's implicit bool is false for a null or destroyed object.
		if (myTarget) {
			if (myTransform.position.x >= myTarget.position.x) {
				if (myTransform.localScale.x != -1)  {
					myTransform.localScale = new Vector3(-1, myTransform.localScale.y, myTransform.localScale.z);
					updateHealthBar(1);
				}
			}
			else {
				if (myTransform.localScale.x != 1) {
					myTransform.localScale = new Vector3(1, myTransform.localScale.y, myTransform.localScale.z);
					updateHealthBar(1);
				}
			}
			
			actionTimer = 0;
			myAnimation.Play("attack");
			
			yield return new WaitForSeconds(0.2f);
			//summon an attack effect
			activateColors();
			colorSpeed = 1;
			myRenderer.material.color = new Color(0.1f, 0.1f, 0.1f);
			
			mySounds[0].Play();
			yield return new WaitForSeconds(0.35f);
			
			// The bolt starts one unit along -localScale.x: at x+1 when the scale is -1, at x-1
			// when it is +1. It is given myTarget as its target.
			myEffects[0].activate(myTransform.position + new Vector3(myTransform.localScale.x*-1, 0, 0), myTarget);
		}
	}
	/// <summary>
	/// The impact lands 0.62 s after the sound, at a random point with y 0, x in [-edge, edge] and
	/// z in [floor, cieling]. Stopping the shake before playing it restarts the shake animation
	/// even if it is mid-play.
	/// </summary>
	public virtual System.Collections.IEnumerator dropMeteor1() {
		mySounds[3].Play();
		yield return new WaitForSeconds(0.35f);

		myEffects[5].activate(new Vector3(Random.Range(-motherBrain.edge, motherBrain.edge), 0, Random.Range(motherBrain.floor, motherBrain.cieling)), null);
		
		yield return new WaitForSeconds(0.27f);
			motherBrain.cameraShaker.Stop("shake");
			motherBrain.cameraShaker.Play("shake");
		myEffects[6].activate(myEffects[5].myTransform.position, null);
		myEffects[7].activate(myEffects[5].myTransform.position, null);
		
		for (i = 0; i < 4; ++i) {
			if (motherBrain.playerScripts[i] == null || motherBrain.playerScripts[i].health <= 0) continue;
			// Distance is measured from effect 6, which is activated at effect 5's position. Each
			// living player within 1.9 units takes full power and knockback 10 away from that
			// point.
			if (Vector3.Distance(myEffects[6].myTransform.position, motherBrain.playerScripts[i].myTransform.position) > 1.9f) continue;
			
			Vector3 pushVector = (motherBrain.playerScripts[i].myTransform.position - myEffects[6].myTransform.position).normalized;
			
			motherBrain.playerScripts[i].takeDamage(power, pushVector*10, this);
		}
	}
	/// <summary>
	/// Follows the same sequence as dropMeteor1 but uses sound 5 and effect slots 8 to 10, so none
	/// of its effect objects are shared with dropMeteor1.
	/// </summary>
	public virtual System.Collections.IEnumerator dropMeteor2() {
		mySounds[5].Play();
		yield return new WaitForSeconds(0.35f);

		myEffects[8].activate(new Vector3(Random.Range(-motherBrain.edge, motherBrain.edge), 0, Random.Range(motherBrain.floor, motherBrain.cieling)), null);
		
		yield return new WaitForSeconds(0.27f);
		motherBrain.cameraShaker.Stop("shake");
		motherBrain.cameraShaker.Play("shake");
		
		myEffects[9].activate(myEffects[8].myTransform.position, null);
		myEffects[10].activate(myEffects[8].myTransform.position, null);
		
		for (i = 0; i < 4; ++i) {
			if (motherBrain.playerScripts[i] == null || motherBrain.playerScripts[i].health <= 0) continue;
			if (Vector3.Distance(myEffects[9].myTransform.position, motherBrain.playerScripts[i].myTransform.position) > 1.9f) continue;
			
			Vector3 pushVector = (motherBrain.playerScripts[i].myTransform.position - myEffects[9].myTransform.position).normalized;
			
			motherBrain.playerScripts[i].takeDamage(power, pushVector*10, this);
		}
	}
	
	/// <summary>
	/// A marker effect (7) appears at a random point, and the hit lands there 0.8 s later. This
	/// move shares effect slots 5 and 7 with dropMeteor1, so running both at once reuses the same
	/// effect objects.
	/// </summary>
	public virtual System.Collections.IEnumerator dropBoulder1() {
		myEffects[7].activate(new Vector3(Random.Range(-motherBrain.edge, motherBrain.edge), 0, Random.Range(motherBrain.floor, motherBrain.cieling)), null);
		yield return new WaitForSeconds(0.8f);
		
		motherBrain.cameraShaker.Stop("shake");
		motherBrain.cameraShaker.Play("shake");
		mySounds[6].Play();
		myEffects[5].activate(myEffects[7].myTransform.position, null);
		
		for (i = 0; i < 4; ++i) {
			if (motherBrain.playerScripts[i] == null || motherBrain.playerScripts[i].health <= 0) continue;
			if (Vector3.Distance(myEffects[5].myTransform.position, motherBrain.playerScripts[i].myTransform.position) > 1.9f) continue;
			
			Vector3 pushVector = (motherBrain.playerScripts[i].myTransform.position - myEffects[5].myTransform.position).normalized;
			
			motherBrain.playerScripts[i].takeDamage(power, pushVector*10, this);
		}
	}
	/// <summary>
	/// Same as dropBoulder1 with effect 8 as the marker and effect 6 as the impact, which is also
	/// the one measured for range.
	/// </summary>
	public virtual System.Collections.IEnumerator dropBoulder2() {
		myEffects[8].activate(new Vector3(Random.Range(-motherBrain.edge, motherBrain.edge), 0, Random.Range(motherBrain.floor, motherBrain.cieling)), null);
		yield return new WaitForSeconds(0.8f);
		
		motherBrain.cameraShaker.Stop("shake");
		motherBrain.cameraShaker.Play("shake");
		mySounds[6].Play();
		myEffects[6].activate(myEffects[8].myTransform.position, null);
		
		for (i = 0; i < 4; ++i) {
			if (motherBrain.playerScripts[i] == null || motherBrain.playerScripts[i].health <= 0) continue;
			if (Vector3.Distance(myEffects[6].myTransform.position, motherBrain.playerScripts[i].myTransform.position) > 1.9f) continue;
			
			Vector3 pushVector = (motherBrain.playerScripts[i].myTransform.position - myEffects[6].myTransform.position).normalized;
			
			motherBrain.playerScripts[i].takeDamage(power, pushVector*10, this);
		}
	}
	/// <summary>
	/// The enemy is invincible and locked at AIState -100 only during the 0.67 s stomp wind-up. It
	/// becomes hittable on impact. This coroutine activates effect 5 but applies no damage itself.
	/// The cooldown handling after 0.63 s matches meteorStorm.
	/// </summary>
	public virtual System.Collections.IEnumerator earthquake() {
		invincible = true;
		AIState = -100;
		myAnimation.Play("stomp");
		yield return new WaitForSeconds(0.67f);
		invincible = false;
		motherBrain.cameraShaker.Play("shake");
		mySounds[6].Play();
		myEffects[5].activate(myTransform.position, null);
		
		yield return new WaitForSeconds(0.63f);
		
		specialMoves[3].timer = 0 ;
		specialMoves[3].cooldownMin =  specialMoves[3].cooldownMax ;
		specialMoves[0].timer = Random.Range(specialMoves[0].cooldownMin, specialMoves[0].cooldownMax);
		AIState = 0;
		myAnimation.CrossFade("idle", 0.2f);
	}
	
	/// <summary>
	/// Slot 2's timer is forced to 10. The reddish debuffColor is stored for code outside this
	/// file. The move ends by setting AIState to 3 rather than 0.
	/// </summary>
	public virtual System.Collections.IEnumerator enrage() {
		myAnimation.Play("enrage");
		
		yield return new WaitForSeconds(0.26f);
		//shake the screen:
		motherBrain.cameraShaker.Play("shake");
		
		specialMoves[2].timer = 10;
		
		
		mySounds[9].Play();
		
		myEffects[3].activate(myTransform.position + new Vector3(0, 0, -0.05f), null);
		
		debuffColor = new Color(0.9f, 0.25f, 0.25f);
		
		yield return new WaitForSeconds(0.7f);
		AIState = 3;
	}
	/// <summary>
	/// Counts down slots 1 and 2 by Time.deltaTime, so the timers are in seconds only if this runs
	/// once per frame. When a timer fires, it resets to cooldownMax and drops any overshoot. With
	/// cooldownMax 1, puddleDamage runs about once a second while activeEnemies is above 0.
	/// </summary>
	public virtual void residualEffects() {
		//poison puddle cooldown
		specialMoves[1].timer = specialMoves[1].timer - Time.deltaTime;
		
		if (specialMoves[1].timer <= 0 && motherBrain.activeEnemies > 0) {
			puddleDamage();
			specialMoves[1].timer = specialMoves[1].cooldownMax;
		}
		
		//soul reunion cooldown:
		specialMoves[2].timer = specialMoves[2].timer - Time.deltaTime;
		
		// Slot 2 keeps counting down while the enemy is visible. Once the renderer is disabled,
		// the revive check can therefore run on the very first call.
		if (specialMoves[2].timer <= 0 && !myRenderer.enabled) {
			specialMoves[2].timer = specialMoves[2].cooldownMax;
			
			//check for dead enemies:
			bool soulsAreAfk = true;
			// Slots 6 to 11 must hold non-null scripts. A slot counts as done when its AIState is
			// 100 or its health is 0 or less; any other slot blocks the revive.
			for (i = 6; i < 12; ++i) {
				if (motherBrain.enemyScripts[i].AIState != 100 && motherBrain.enemyScripts[i].health > 0) soulsAreAfk = false;
			}
			
			if (soulsAreAfk && motherBrain.activeEnemies > 0) {
				// The revive restores full health, places the enemy at the origin with z 0.5,
				// shows it, moves it to layer 10 and picks a random target. Slots 6 to 11 are then
				// hidden, made invincible and moved to layer 11.
				++motherBrain.activeEnemies;
				health = maxHealth;
				myTransform.position = new Vector3(0, 0, 0.5f);
				myRenderer.enabled = true;
				myTransform.gameObject.layer = 10;
				AIState = 0;
				
				acquireRandomTarget();
				
				myEffects[2].activate(myTransform.position, null);
				mySounds[5].Play();
				
				for (i = 6; i < 12; ++i) {
					motherBrain.enemyScripts[i].clearAllAttackers();
					motherBrain.enemyScripts[i].invincible = true;
					motherBrain.enemyScripts[i].myRenderer.enabled = false;
					motherBrain.enemyScripts[i].myTransform.gameObject.layer = 11;
				}
				
				//deal damage to any nearby players:
				for (i = 0; i < 4; ++i) {
					if (motherBrain.playerScripts[i] == null || motherBrain.playerScripts[i].health <= 0) continue;
					// Players within 2.4 units of the revive point take full power with knockback
					// 10. Invincibility is cleared only after this loop.
					if (Vector3.Distance(myTransform.position, motherBrain.playerScripts[i].myTransform.position) > 2.4f) continue;

					Vector3 pushVector = (motherBrain.playerScripts[i].myTransform.position - myTransform.position).normalized;

					motherBrain.playerScripts[i].takeDamage(power, pushVector*10, this);
				}
				
				invincible = false;
			}
		}
	}
	
	/// <summary>
	/// Locks AIState at -100 for meleeOffset plus 0.7 s, then returns to state 0 and rerolls slot
	/// 0. The projectile goes to effect 1 when effect 3 sits at exactly z 50, and to effect 4
	/// otherwise. It starts 0.3 units along -localScale.x and is aimed at the chosen player's
	/// transform.
	/// </summary>
	public virtual System.Collections.IEnumerator spitAttack(int whichPlayerScript) {
		//prevent attacks:
		AIState = -100;
		
		if (myTransform.position.x >= motherBrain.playerScripts[whichPlayerScript].myTransform.position.x) {
			if (myTransform.localScale.x != -1)  {
				myTransform.localScale = new Vector3(-1, myTransform.localScale.y, myTransform.localScale.z);
				updateHealthBar(1);
			}
		}
		else {
			if (myTransform.localScale.x != 1) {
				myTransform.localScale = new Vector3(1, myTransform.localScale.y, myTransform.localScale.z);
				updateHealthBar(1);
			}
		}

		//anim start
		myAnimation.Play("spit");
		
		yield return new WaitForSeconds(meleeOffset);

		//summon an attack effect
		if (myEffects[3].myTransform.position.z == 50) myEffects[1].activate(myTransform.position + new Vector3(myTransform.localScale.x*-0.3f, 0, 0), motherBrain.playerScripts[whichPlayerScript].myTransform);
		else myEffects[4].activate(myTransform.position + new Vector3(myTransform.localScale.x*-0.3f, 0, 0), motherBrain.playerScripts[whichPlayerScript].myTransform);
		
		yield return new WaitForSeconds(0.7f);
		AIState = 0;
		
		specialMoves[0].timer = Random.Range(specialMoves[0].cooldownMin, specialMoves[0].cooldownMax);
	}
	/// <summary>
	/// Each living player is tested against two zones, one around effect 3 and one around effect 5.
	/// A player inside both zones is hit twice. Each hit deals 30% of power, truncated, with no
	/// knockback: power 10 gives 3.
	/// </summary>
	public virtual void puddleDamage() {
		// A zone spans less than 1.63 units of x from the effect and less than 0.85 units of z
		// from a centre 0.82 below the effect's z. With the effect at z 2.0, the band is z 0.33 to
		// 2.03, with both ends excluded.
		for (i = 0; i < 4; ++i) {
			//living players only
			if (motherBrain.playerScripts[i] != null && motherBrain.playerScripts[i].health > 0) {
				//within x odistance
				if (Mathf.Abs(motherBrain.playerScripts[i].myTransform.position.x - myEffects[3].myTransform.position.x) < 1.63f) {
					//within y odistance
					if (Mathf.Abs(motherBrain.playerScripts[i].myTransform.position.z - (myEffects[3].myTransform.position.z - 0.82f)) < 0.85f) {
						//deal damage:
						motherBrain.playerScripts[i].takeDamage((int)(power*0.3f), new Vector3(0,0,0), this);
					}
				}
			}
			//same junk for the poison left behind
			if (motherBrain.playerScripts[i] != null && motherBrain.playerScripts[i].health > 0) {
				//within x odistance
				if (Mathf.Abs(motherBrain.playerScripts[i].myTransform.position.x - myEffects[5].myTransform.position.x) < 1.63f) {
					//within y odistance
					if (Mathf.Abs(motherBrain.playerScripts[i].myTransform.position.z - (myEffects[5].myTransform.position.z - 0.82f)) < 0.85f) {
						//deal damage:
						motherBrain.playerScripts[i].takeDamage((int)(power*0.3f), new Vector3(0,0,0), this);
					}
				}
			}
		}
	}
	/// <summary>
	/// Effects 1 and 2 play at the old position, and then the enemy jumps to a random point inset
	/// from the arena edges. The white tint fades to 0.25 at colorSpeed 2, which takes 0.375 s.
	/// AIState is not changed here.
	/// </summary>
	public virtual System.Collections.IEnumerator teleport() {
		//anim start
		myAnimation.Stop("attack");
		myAnimation.Play("attack");

		
		yield return new WaitForSeconds(meleeOffset);
		mySounds[1].Play();
		//summon an attack effect
		myEffects[1].activate(myTransform.position, null);
		myEffects[2].activate(myTransform.position, null);
		
		//find new location
		myTransform.position = new Vector3(Random.Range(-motherBrain.edge+0.7f, motherBrain.edge-0.7f), 0, Random.Range(motherBrain.floor+0.9f, motherBrain.cieling-0.8f));
		
		colorSpeed = 2;
		activateColors();
		myRenderer.material.color = new Color(1, 1, 1);
		specialMoves[0].timer = Random.Range(specialMoves[0].cooldownMin, specialMoves[0].cooldownMax);
	}
	/// <summary>
	/// Scans enemyScripts until the first null entry, which ends the loop by pushing i past the
	/// end. The first living enemy becomes the candidate, and a later one replaces it only with a
	/// strictly lower health/maxHealth ratio, so ties keep the earlier slot. Example: slot 0 at
	/// 50/100 and slots 1 and 2 at 30/100 pick slot 1. With no living entry, nothing is changed.
	/// </summary>
	public virtual void acquireHealTarget() { //finds lowest percent max hp enemy slot
		int newHealTarget = -1;
		
		for (i = 0; i < motherBrain.enemyScripts.Length; ++i) {
			if (motherBrain.enemyScripts[i] != null) {
				if (motherBrain.enemyScripts[i].health > 0 && newHealTarget == -1) newHealTarget = i;
				else if (newHealTarget != -1) {
					if (motherBrain.enemyScripts[i].health > 0) {
						if ((motherBrain.enemyScripts[i].health/motherBrain.enemyScripts[i].maxHealth) < (motherBrain.enemyScripts[newHealTarget].health/motherBrain.enemyScripts[newHealTarget].maxHealth)) newHealTarget = i;
					}
				}
			}
			else i = motherBrain.enemyScripts.Length;
		}
		
				if (newHealTarget != -1) {
			myHealTarget = motherBrain.enemyScripts[newHealTarget];
			myTarget = myHealTarget.myTransform;
			AIState = 0;
		}
	}
	
	/// <summary>
	/// Rerolls slot 2 before the wind-up. The web fires only if webTarget is set, but AIState still
	/// returns to 0 after 1.16 s either way.
	/// </summary>
	public virtual System.Collections.IEnumerator webShot() {
		specialMoves[2].timer = Random.Range(specialMoves[2].cooldownMin, specialMoves[2].cooldownMax);
		
		yield return new WaitForSeconds(0.4f);
		
		if (webTarget) myEffects[6].activate(myTransform.position, webTarget.myTransform);
		
		yield return new WaitForSeconds(0.76f);
		
		AIState = 0;
	}
	/// <summary>
	/// Spawns slots 6, 7, 12 and 13 at once. Each spawn that returns true adds one to
	/// activeEnemies, and goodSpawn is simply true. No effect, sound or state change follows.
	/// </summary>
	public virtual void summonSkeletonAdds() {
		//add skeletons:
		bool goodSpawn = true;
		
		bool spawnResult = motherBrain.enemyScripts[6].spawn();
		if (spawnResult == goodSpawn) ++motherBrain.activeEnemies;
		
		spawnResult = motherBrain.enemyScripts[7].spawn();
		if (spawnResult == goodSpawn) ++motherBrain.activeEnemies;
		
		spawnResult = motherBrain.enemyScripts[12].spawn();
		if (spawnResult == goodSpawn) ++motherBrain.activeEnemies;
		
		spawnResult = motherBrain.enemyScripts[13].spawn();
		if (spawnResult == goodSpawn) ++motherBrain.activeEnemies;
	}
	/// <summary>
	/// The adds appear 1.33 s after the start. If the enemy has died by then, nothing spawns and
	/// AIState, the animation and the slot 0 cooldown are left untouched.
	/// </summary>
	public virtual System.Collections.IEnumerator summonGoblinAdds() {
		bool goodSpawn = true;
				
		yield return new WaitForSeconds(0.1f);
		mySounds[6].Play();
		motherBrain.cameraShaker.Play("shake");
		myEffects[3].activate(myTransform.position + new Vector3(0, 0.5f, 0), null);
		
		yield return new WaitForSeconds(0.1f);
		myEffects[4].activate(myTransform.position + new Vector3(0, 0.5f, 0), null);
		
		yield return new WaitForSeconds(1.13f);
		
		//add goblins:
		if (health > 0) {
			bool spawnResult = motherBrain.enemyScripts[6].spawn();
			if (spawnResult == goodSpawn) ++motherBrain.activeEnemies;
			
			spawnResult = motherBrain.enemyScripts[12].spawn();
			if (spawnResult == goodSpawn) ++motherBrain.activeEnemies;
			
			AIState = 0;
			myAnimation.Play("idle");
			specialMoves[0].timer = Random.Range(specialMoves[0].cooldownMin, specialMoves[0].cooldownMax);
		}
	}
	/// <summary>
	/// Rerolls slot 1 at the start. After 1.15 s, and only if the enemy is still alive, it spawns
	/// the same four slots as summonSkeletonAdds. Unlike the goblin version, it leaves slot 0's
	/// timer alone.
	/// </summary>
	public virtual System.Collections.IEnumerator summonSpiderAdds() {
		bool goodSpawn = true;
		
		specialMoves[1].timer = Random.Range(specialMoves[1].cooldownMin, specialMoves[1].cooldownMax);
				
		yield return new WaitForSeconds(0.1f);
		mySounds[9].Play();
		motherBrain.cameraShaker.Play("shake");
		myEffects[3].activate(myTransform.position + new Vector3(0, 0.5f, 0), null);
		
		yield return new WaitForSeconds(0.1f);
		myEffects[4].activate(myTransform.position + new Vector3(0, 0.5f, 0), null);
		
		yield return new WaitForSeconds(0.95f);
		
		//add spiders:
		if (health > 0) {
			bool spawnResult = motherBrain.enemyScripts[6].spawn();
			if (spawnResult == goodSpawn) ++motherBrain.activeEnemies;
			
			spawnResult = motherBrain.enemyScripts[7].spawn();
			if (spawnResult == goodSpawn) ++motherBrain.activeEnemies;
			
			spawnResult = motherBrain.enemyScripts[12].spawn();
			if (spawnResult == goodSpawn) ++motherBrain.activeEnemies;
			
			spawnResult = motherBrain.enemyScripts[13].spawn();
			if (spawnResult == goodSpawn) ++motherBrain.activeEnemies;
			
			AIState = 0;
			myAnimation.Play("idle");
		}
	}
	
	/// <summary>
	/// After 0.95 s the enemy switches to a faster run in AIState 4, becomes invincible and moves
	/// to layer 11. It releases its melee slot on the current target before nulling the target
	/// references, because purgePosition needs myTargetScript to still be set.
	/// </summary>
	public virtual System.Collections.IEnumerator enterChargeMode() {
		mySounds[7].Play();
		
		yield return new WaitForSeconds(0.95f);
		
		specialMoves[2].timer = 0;
		run.speed = 2.8f;
		myAnimation.Play("run");
		AIState = 4;
		invincible = true;
		gameObject.layer = 11;
		if (myTargetScript) myTargetScript.purgePosition(meleeSlot);
		myTargetScript = null;
		myTarget = null;
		clearAllAttackers();
	}
	/// <summary>
	/// bombVector is read as the landing point. Flight speed is the launch-to-landing distance
	/// divided by 0.9, so the bomb always takes 0.9 s: a 3.6-unit throw moves at 4 units per
	/// second. Slot 1's timer is set to a fixed 102.6, and the return to idle needs the enemy alive
	/// after 0.65 s.
	/// </summary>
	public virtual System.Collections.IEnumerator throwBomb() {
		mySounds[8].Play();
		yield return new WaitForSeconds(0.3f);
		
		myEffects[5].activate(myTransform.position + new Vector3(myTransform.localScale.x*-0.6f, 0, 0), null);
		specialMoves[1].timer = 102.6f;
		
		//calculate some math:
		bombFlightSpeed = (Vector3.Distance((myEffects[5].myTransform.position), bombVector)) / 0.9f;
		bombLaunchPoint = myEffects[5].myTransform.position;
		
		yield return new WaitForSeconds(0.65f);
		if (health > 0) {
			AIState = 0;
			myAnimation.Play("idle");
		}
	}
	
	/// <summary>
	/// A mid-grey tint fades down to 0.25 at colorSpeed 1.1, which takes about 0.27 s.
	/// </summary>
	public virtual void flash() {
		colorSpeed = 1.1f;
		activateColors();
		
		myRenderer.material.color = new Color(0.55f, 0.55f, 0.55f);
	}
	
	/// <summary>
	/// Each flagged channel moves toward 0.25 by deltaTime times colorSpeed divided by timeScale.
	/// It is clamped to 0.25 when it crosses, and its flag is cleared; a channel already at 0.25
	/// just clears its flag. Alpha is kept.
	/// </summary>
	public virtual void shaderAnimation() {
		//do da math. fun stuff.
		
		//red channel
		if (redAnim) {
			if (myRenderer.material.color.r > 0.25f) {
				// Dividing by timeScale cancels the scaling of deltaTime: at time scale 0.5 the
				// step is the same as at 1, so the fade follows real time.
				myRenderer.material.color = new Color(myRenderer.material.color.r - Time.deltaTime*colorSpeed*(1/Time.timeScale), myRenderer.material.color.g, myRenderer.material.color.b, myRenderer.material.color.a);
				
				if (myRenderer.material.color.r < 0.25f) {
					myRenderer.material.color = new Color(0.25f, myRenderer.material.color.g, myRenderer.material.color.b, myRenderer.material.color.a);
					redAnim = false;
				}
			}
			else if (myRenderer.material.color.r < 0.25f) {
				myRenderer.material.color = new Color(myRenderer.material.color.r + Time.deltaTime*colorSpeed*(1/Time.timeScale), myRenderer.material.color.g, myRenderer.material.color.b, myRenderer.material.color.a);
				
				if (myRenderer.material.color.r > 0.25f) {
					myRenderer.material.color = new Color(0.25f, myRenderer.material.color.g, myRenderer.material.color.b, myRenderer.material.color.a);
					redAnim = false;
				}
			}
			else redAnim = false;
		}
		
		//green channel
		if (greenAnim) {
			if (myRenderer.material.color.g > 0.25f) {
				myRenderer.material.color = new Color(myRenderer.material.color.r, myRenderer.material.color.g - Time.deltaTime*colorSpeed*(1/Time.timeScale), myRenderer.material.color.b, myRenderer.material.color.a);
				
				if (myRenderer.material.color.g < 0.25f) {
					myRenderer.material.color = new Color(myRenderer.material.color.r, 0.25f, myRenderer.material.color.b, myRenderer.material.color.a);
					greenAnim = false;
				}
			}
			else if (myRenderer.material.color.g < 0.25f) {
				myRenderer.material.color = new Color(myRenderer.material.color.r, myRenderer.material.color.g + Time.deltaTime*colorSpeed*(1/Time.timeScale), myRenderer.material.color.b, myRenderer.material.color.a);
				
				if (myRenderer.material.color.g > 0.25f) {
					myRenderer.material.color = new Color(myRenderer.material.color.r, 0.25f, myRenderer.material.color.b, myRenderer.material.color.a);
					greenAnim = false;
				}
			}
			else greenAnim = false;
		}
		//blue channel
		if (blueAnim) {
			if (myRenderer.material.color.b > 0.25f) {
				myRenderer.material.color = new Color(myRenderer.material.color.r, myRenderer.material.color.g, myRenderer.material.color.b - Time.deltaTime*colorSpeed*(1/Time.timeScale), myRenderer.material.color.a);
				
				if (myRenderer.material.color.b < 0.25f) {
					myRenderer.material.color = new Color(myRenderer.material.color.r, myRenderer.material.color.g, 0.25f, myRenderer.material.color.a);
					blueAnim = false;
				}
			}
			else if (myRenderer.material.color.b < 0.25f) {
				myRenderer.material.color = new Color(myRenderer.material.color.r, myRenderer.material.color.g, myRenderer.material.color.b + Time.deltaTime*colorSpeed*(1/Time.timeScale), myRenderer.material.color.a);
				
				if (myRenderer.material.color.b > 0.25f) {
					myRenderer.material.color = new Color(myRenderer.material.color.r, myRenderer.material.color.g, 0.25f, myRenderer.material.color.a);
					blueAnim = false;
				}
			}
			else blueAnim = false;
		}
	}
	
	/// <summary>
	/// Only sets the three flags. The starting colour must be set on the material separately, as
	/// flash and the attack moves do.
	/// </summary>
	public virtual void activateColors() {
	  redAnim = true;
	  blueAnim = true;
	  greenAnim = true;
	}
}
