/*
 * Drives an allied pet that walks toward a movement goal, picks nearby enemies by itself, closes
 * on a melee slot around its target and strikes it. Initialize must run first, after myOwner is
 * set, because it caches the transform, animation, shared MotherBrain and attack state that
 * RemoteUpdate reads. chooseSlot, attack and clearTarget share the target fields with
 * RemoteUpdate.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] public class PetScript : MonoBehaviour {

public PartyMember myOwner;
public Transform myTarget;
public EnemyScript myTargetEnemyScript;
public Transform myTransform;
public Animation myAnimation;
public MotherBrain motherBrain;
public int meleeSlot;
public float moveSpeed = 3.5f;
/// <summary>
/// Set to 40% of the owner's power; attack truncates it to int, so owner power 27 gives 10.8 and
/// deals 10.
/// </summary>
public float power;
public Vector3 movementTarget;
public Vector3 movementVector;
AnimationState attackState;
/// <summary>
/// Counts down between enemy scans and is reset to 0.5 s after each scan.
/// </summary>
float autoTargetTimer = 0.5f;


public virtual void Initialize () {
	
	myTransform = transform;
	
	myAnimation = animation;
	
	motherBrain = myOwner.motherBrain;
	
	attackState = myAnimation["attack"];
	
	power = myOwner.power*0.4f;
}


public virtual void RemoteUpdate () {
	
	// Keeps the goal in the play area: with edge 10, a goal at x 10.6 is pulled back to 10, while
	// 10.4 is left alone.
	if ( movementTarget.x > motherBrain.edge + 0.5f ){
		movementTarget.x = motherBrain.edge;
	}
	
	if ( myTransform.position.y != 0 ){
		Vector3 newPos = myTransform.position;
		newPos.y = 0;
		myTransform.position = newPos;
	}
	
	if ( myTargetEnemyScript && myTargetEnemyScript.health <= 0 ){
		
		clearTarget();
		movementTarget = myTransform.position;
	}
	
	// A dead owner sends the pet toward x = -20 and drops its target.
	if ( myOwner.health <= 0 ){
		
		movementTarget = new Vector3(-20, 0, 0);
		
		myTarget = null;
		
		myTargetEnemyScript = null;
	}
	
	
	// Movement and targeting run only while the attack animation has no weight, so a strike in
	// progress is not interrupted.
	if ( attackState.weight == 0 ){
		
		if ( myTarget == null ){
			
			if ( Vector3.Distance(myTransform.position, movementTarget) > 0.4f ){
				
				
				// Faces left or right by mirroring scale x; an equal x keeps the current facing.
				if ( movementTarget.x < myTransform.position.x ){
					if ( myTransform.localScale.x != -1 ){
						Vector3 newScale = myTransform.localScale;
						newScale.x = -1;
						myTransform.localScale = newScale;
					}
				}
				
				if ( movementTarget.x > myTransform.position.x ){
					if ( myTransform.localScale.x != 1 ){
						Vector3 newScale = myTransform.localScale;
						newScale.x = 1;
						myTransform.localScale = newScale;
					}
				}
				
				movementVector = (movementTarget - myTransform.position).normalized;
				
				myTransform.position += movementVector * Time.deltaTime * moveSpeed;
				
				myAnimation.Play("run");
			}
			else{
				myAnimation.CrossFade("idle", 0.1f);
			}
			
			
			autoTargetTimer -= Time.deltaTime;
			
			if ( autoTargetTimer <= 0 ){
				
				autoTargetTimer = 0.50f;
				
				// Takes the first enemy within 1.5 units that has fewer than 4 attackers, health
				// left, a visible renderer and no invincibility; a null entry ends the scan, and
				// so does setting i to Length after a match.
				for ( var i = 0; i < motherBrain.enemyScripts.Length; i++ ){
					
					if ( motherBrain.enemyScripts[i] != null ){
						
						if ( 
               Vector3.Distance 
               (motherBrain.enemyScripts[i].myTransform.position, 
                myTransform.position) < 1.5f &&
							
							motherBrain.enemyScripts[i].attackers < 4 && 
               
							motherBrain.enemyScripts[i].health > 0 && 
               
							!(motherBrain.enemyScripts[i].myRenderer.enabled == false) && 
							
							!(motherBrain.enemyScripts[i].invincible == true) ){
							
							myTargetEnemyScript = motherBrain.enemyScripts[i];
							
							myTarget = myTargetEnemyScript.myTransform;
	
							chooseSlot();
							
							i = motherBrain.enemyScripts.Length;
							
						}
					}//-enemy is not null
					
					else{ i = motherBrain.enemyScripts.Length; }
					
				}//-looping thru enemy array
			}
			
		}
		//if we have a target...
		else if ( myTarget != null ){
			
			// The goal follows the enemy's position plus the chosen slot's offset, so a moving
			// enemy is tracked.
			movementTarget = myTarget.position + myTargetEnemyScript.meleePositions[meleeSlot];
			
			
			if ( movementTarget.x < myTransform.position.x ){
				if ( myTransform.localScale.x != -1 ){
					Vector3 newScale = myTransform.localScale;
					newScale.x = -1;
					myTransform.localScale = newScale;
				}
			}
			
			if ( movementTarget.x > myTransform.position.x ){
				if ( myTransform.localScale.x != 1 ){
					Vector3 newScale = myTransform.localScale;
					newScale.x = 1;
					myTransform.localScale = newScale;
				}
			}
			
			
			
			if ( Vector3.Distance(myTransform.position, movementTarget) > 0.2f ){
				
				movementVector = (movementTarget - myTransform.position).normalized;
				
				myTransform.position += movementVector * Time.deltaTime * moveSpeed;
				
				myAnimation.Play("run");
			}
			else{
				StartCoroutine(attack());
			}
		}
	
	
	}
}


/// <summary>
/// An enemy to the pet's right gives free slot 0, then free slot 1, else 2; otherwise free slot 1,
/// then free slot 0, else 4.
/// </summary>
public virtual void chooseSlot () {
	
	
	if ( myTarget.position.x > myTransform.position.x && myTargetEnemyScript.meleeOccupants[0] == null ){
		
		meleeSlot = 0;
		
	}else if ( myTarget.position.x > myTransform.position.x && myTargetEnemyScript.meleeOccupants[1] == null ){
		
		meleeSlot = 1;
		
	}else if ( myTarget.position.x > myTransform.position.x ){
		
		meleeSlot = 2;
		
	}else if ( myTargetEnemyScript.meleeOccupants[1] == null ){
		
		meleeSlot = 1;
		
	}else if ( myTargetEnemyScript.meleeOccupants[0] == null ){
		
		meleeSlot = 0;

	}else{ meleeSlot = 4; }
	
	
}


public virtual IEnumerator attack () {
	
	if ( myTarget.position.x < myTransform.position.x ){
		if ( myTransform.localScale.x != -1 ){
			Vector3 newScale = myTransform.localScale;
			newScale.x = -1;
			myTransform.localScale = newScale;
		}
	}
	
	if ( myTarget.position.x > myTransform.position.x ){
		if ( myTransform.localScale.x != 1 ){
			Vector3 newScale = myTransform.localScale;
			newScale.x = 1;
			myTransform.localScale = newScale;
		}
	}
	
	
	myAnimation.Play("attack");
	
	chooseSlot();
	
	// Damage lands 0.26 s after the swing starts, and only if the target still exists then.
	yield return new WaitForSeconds(0.26f);
	
	if ( myTarget && myTargetEnemyScript ){
		
		myOwner.myEffects[2].activate(myTarget.position + new Vector3(0, 0, -0.1f), null);
		
		// Int Random.Range excludes the upper bound, so sound 4, 5 or 6 plays.
		var soundIndex = Random.Range(4, 7);
		
		myOwner.mySounds[soundIndex].pitch = Random.Range(0.9f, 1.1f);
		
		myOwner.mySounds[soundIndex].Play();
		
		// Passive 3 at 1 adds debuff 18; at -1 the single hit becomes an area hit.
		if ( myOwner.passives[3] == 1 ){ 
			myTargetEnemyScript.debuffs[18] = motherBrain.debuffDurations[18]; 
		}
		
		if ( myOwner.passives[3] != -1 ){
			myTargetEnemyScript.takeDamage((int)power, Vector3.zero, myOwner);
		}
		else{
		
			for ( var i = 0; i < motherBrain.enemyScripts.Length; i++ ){
				
				if ( motherBrain.enemyScripts[i] != null ){
					
					// The area box is centred on the pet, not the target: 1.8 units in x and 1.25
					// in z, each widened by the enemy's aoeRadiusBonus.
					if ( Mathf.Abs(motherBrain.enemyScripts[i].myTransform.position.x - myTransform.position.x) < 1.8f + motherBrain.enemyScripts[i].aoeRadiusBonus ){
						
						if ( Mathf.Abs(motherBrain.enemyScripts[i].myTransform.position.z - myTransform.position.z) < 1.25f + motherBrain.enemyScripts[i].aoeRadiusBonus ){
							
							if ( motherBrain.enemyScripts[i].health > 0 && motherBrain.enemyScripts[i].myRenderer.enabled == true ){
								
								motherBrain.enemyScripts[i].takeDamage((int)power, Vector3.zero, myOwner);
							}
						}
					}
				}//-enemy is not null
				
				else{ i = motherBrain.enemyScripts.Length; }
				
			}//-looping thru enemy array
		}
	}
}


public virtual void clearTarget () {
	
	myTarget = null;
	
	myTargetEnemyScript = null;
	
	myAnimation.CrossFade("idle", 0.1f);
}
}
