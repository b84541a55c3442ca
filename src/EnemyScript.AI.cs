/*
 * Runs one tick of enemy behaviour, using Time.deltaTime so that movement and every countdown
 * scale with frame length. Status effects held in the debuffs array are checked first, in a fixed
 * priority order, and override normal behaviour unless likeABoss is set. Otherwise the code
 * dispatches on AIType and then on AIState, a small state machine per enemy kind. Long actions are
 * handed to coroutines, usually after AIState is set to -100, and the specialMoves entries carry
 * each move's countdown and its cooldown range. Arena bounds (edge, floor, cieling), the
 * four-entry playerScripts array and the shared effects all come from motherBrain.
 */
using System;



using UnityEngine;

using Random = UnityEngine.Random;



#region Class EnemyScript

public partial class EnemyScript : MonoBehaviour
{
#region Method AI
/// <summary>
/// Works only through side effects on the transform, the animation states, AIState and the timers.
/// Facing follows one rule everywhere: localScale.x of -1 faces +x and 1 faces -x. Each flip is
/// followed by updateHealthBar(1), and the != guards mean that call happens only on the frame the
/// scale actually changes.
/// </summary>
public virtual void AI ()
	{
		// Undoes the freeze applied by the debuffs[11] branch below. It runs once that slot has
		// expired, only for enemies that are not likeABoss, and only while basicAction is still at
		// speed 0. The run state is not restored here; the movement branches set run.speed
		// themselves on each frame they run.
		if( debuffs[11] <= 0 && !likeABoss && basicAction.speed == 0 )
		{
			basicAction.speed = 1;
			fearLoop.speed = 1;
			paralyzeLoop.speed = 1;
			idle.speed = 1;
		}
		
		// The status checks form one else-if chain, so only the first active slot acts, in the
		// order 13, 11, 1, 3, 5. Each of them resets AIState 100 to 0, so an enemy parked in 100
		// (as AIType 7 does below) comes back into the normal cycle once the effect ends.
		if( debuffs[13] > 0 && !likeABoss )
		{
			
			if( AIState == 100 )
				AIState = 0;
			// Parking actionTimer at 100 means that, for any primaryActionCooldown under 100, the
			// attack checks pass on the first frame normal behaviour resumes.
			actionTimer = 100;
			myAnimation.Play( "vanish" );
			fearTimer -= Time.deltaTime;
			// A new flee point is chosen when the countdown expires or the enemy gets within 0.1
			// of the old one. For example, with edge 3, floor 0 and cieling 2, x is drawn from
			// -2.3 to 2.3 and z from 0.9 to 1.2, with a fresh countdown of 0.4 to 1 second.
			if( fearTimer <= 0 || Vector3.Distance( myTransform.position, fearLocation ) < 0.1f )
			{
				fearLocation = new Vector3( Random.Range( -motherBrain.edge + 0.7f, motherBrain.edge - 0.7f ), 0, Random.Range( motherBrain.floor + 0.9f, motherBrain.cieling - 0.8f ) );
				fearTimer = Random.Range( 0.4f, 1 );
			}
			// The enemy faces the flee point it is moving toward, using the same scale convention
			// as every other branch.
			if( myTransform.position.x < fearLocation.x )
				if( myTransform.localScale.x != -1 )
				{
					myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
					updateHealthBar( 1 );
				}
			if( myTransform.position.x >= fearLocation.x )
				if( myTransform.localScale.x != 1 )
				{
					myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
					updateHealthBar( 1 );
				}
			moveVector = fearLocation - myTransform.position;
			moveVector = moveVector.normalized;
			// This branch moves at a fixed 1.2 units per second that ignores moveSpeed. At 60 fps
			// that is 0.02 units per frame.
			myTransform.position += moveVector * 1.2f * Time.deltaTime;
		}
		else if( debuffs[11] > 0 && !likeABoss )
		{
			if( AIState == 100 )
				AIState = 0;
			if( run )
				run.speed = 0;
			basicAction.speed = 0;
			fearLoop.speed = 0;
			paralyzeLoop.speed = 0;
			idle.speed = 0;
		}
		else if( debuffs[ 1 ] > 0 && !likeABoss )
		{
			if( AIState == 100 )
				AIState = 0;
			// Holds the paralysed pose only. There is no movement and no countdown in this branch.
			myAnimation.Play( "paralyzed" );
		}
		else if( debuffs[3] > 0 && !likeABoss )
		{
			if( AIState == 100 )
				AIState = 0;
			// While more time remains in slot 3 than standingAnimLength, the knockdown pose is
			// shown. In the final standingAnimLength seconds the stand-up clip plays instead. For
			// example, with a 0.5 s stand clip and 2 s of knockdown, about 1.5 s are spent down.
			if( debuffs[ 3 ] > standingAnimLength )
				myAnimation.Play( "knockdown" );
			else
			{
				actionTimer = 100;
				myAnimation.Play( "stand" );
			}
		}
		else if( debuffs[5] > 0 && !likeABoss )
		{
			if( AIState == 100 )
				AIState = 0;
			// Fear uses the same random flee-point logic as slot 13 but plays the fear clip and
			// moves faster.
			actionTimer = 100;
			myAnimation.Play( "fear" );
			fearTimer -= Time.deltaTime;
			if( fearTimer <= 0 || Vector3.Distance( myTransform.position, fearLocation ) < 0.1f )
			{
				fearLocation = new Vector3( Random.Range( -motherBrain.edge + 0.7f, motherBrain.edge - 0.7f ), 0, Random.Range( motherBrain.floor + 0.9f, motherBrain.cieling - 0.8f ) );
				fearTimer = Random.Range( 0.4f, 1 );
			}
			if( myTransform.position.x < fearLocation.x )
				if( myTransform.localScale.x != -1 )
				{
					myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
					updateHealthBar( 1 );
				}
			if( myTransform.position.x >= fearLocation.x )
				if( myTransform.localScale.x != 1 )
				{
					myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
					updateHealthBar( 1 );
				}
			moveVector = fearLocation - myTransform.position;
			moveVector = moveVector.normalized;
			// Flee speed is 2.5 times moveSpeed. For example, moveSpeed 1.6 gives 4 units per
			// second, about 0.067 units per frame at 60 fps.
			myTransform.position += moveVector * moveSpeed * Time.deltaTime * 2.5f;
		}
		else if( AIType == 1 )
		{
			// In this state the enemy only waits for the current basic action to reach 80% of its
			// clip before blending back to idle. Nothing here changes AIState.
			if( AIState == -2 )
			{
				if( basicAction.normalizedTime >= 0.8f )
					myAnimation.CrossFade( "idle", 0.1f );
			}
			else if( AIState == -1 )
			{
				// The nested ifs bind the first else to the tutorial test and the second else to
				// the normalizedTime test. In effect, a finished spawn clip picks a target, and an
				// unfinished clip whose weight has dropped to 0 also picks one. Without spawnAnim
				// the enemy stays in -1.
				if( spawnAnim != null )
					if( spawnAnim.normalizedTime >= 1 )
						if( motherBrain.DB.tutorial == false )
							acquireRandomTarget();
						else
						{
							// In the tutorial the target is always playerScripts[1] in melee slot
							// 0, and AIState goes straight to 0 without going through
							// acquireRandomTarget.
							myTargetScript = motherBrain.playerScripts[1];
							myTarget = myTargetScript.myTransform;
							meleeSlot = myTargetScript.requestPosition( 0, this );
							AIState = 0;
						}
					else
					if( spawnAnim.weight == 0 )
						acquireRandomTarget();
			}
			else if( AIState == 1 )
			{
				// A new wander point is drawn only while the enemy stands outside ±edge. Inside
				// the arena it keeps walking to the existing movementTarget.
				if( myTransform.position.x > motherBrain.edge || myTransform.position.x < -motherBrain.edge )
					movementTarget = new Vector3( Random.Range( -motherBrain.edge, motherBrain.edge ), 0, Random.Range( motherBrain.floor, motherBrain.cieling ) );
				// 0.07 is the arrival tolerance. Within it the enemy idles instead of stepping,
				// which avoids overshooting jitter around the point.
				if( Vector3.Distance( myTransform.position, movementTarget ) > 0.07f )
				{
					if( myTransform.position.x < movementTarget.x )
						if( myTransform.localScale.x != -1 )
						{
							myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					if( myTransform.position.x >= movementTarget.x )
						if( myTransform.localScale.x != 1 )
						{
							myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					moveVector = movementTarget - myTransform.position;
					moveVector = moveVector.normalized;
					// Slot 10 takes precedence over slot 16, and each scales both the step and the
					// run clip speed by its magnitude. For example, moveSpeed 2 with magnitude 0.5
					// moves 1 unit per second, and the run clip plays at half of runSpeedScale
					// times 2.
					if( debuffs[10] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[10];
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
					}
					else if( debuffs[16] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[16];
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
					}
					else
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime;
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale;
					}
				}
				else
					myAnimation.CrossFade( "idle", 0.1f );
				// A target is requested on every wander frame whether or not the point was
				// reached. The wander state therefore lasts only until acquireRandomTarget
				// supplies one.
				acquireRandomTarget();
			}
			else if( AIState == 0 && myTargetScript != null && myTargetScript.health > 0 )
			{
				// actionTimer only accumulates while a living target exists. It is compared with
				// primaryActionCooldown before each melee attack.
				actionTimer += Time.deltaTime;
				if( myTransform.position.x < myTarget.position.x )
					if( myTransform.localScale.x != -1 )
					{
						myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				if( myTransform.position.x >= myTarget.position.x )
					if( myTransform.localScale.x != 1 )
					{
						myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
					
				// The approach point is the target's position plus the offset of the slot this
				// enemy holds in the target's meleePositions. It is then clamped into the arena.
				// For example, a target at x 2.8 with slot offset +0.6 and edge 3 gives x 3.
				movementTarget = myTarget.position + myTargetScript.meleePositions[ meleeSlot ];
				if( movementTarget.z > motherBrain.cieling )
					movementTarget.z = motherBrain.cieling;
				if( movementTarget.x > motherBrain.edge )
					movementTarget.x = motherBrain.edge;
				if( movementTarget.x < -motherBrain.edge )
					movementTarget.x = -motherBrain.edge;
				if( movementTarget.z < motherBrain.floor )
					movementTarget.z = motherBrain.floor;
				ignoreMovement = false;
				// Movement is skipped in two cases. In the first, the target has its own enemy
				// target, has AIType 3, is aiming at this enemy, and is within 0.25 of its own
				// approach point. In the second, the target has no enemy target, is fully running
				// (run weight 1), and this enemy is already closer to it than its own slot offset
				// is long. For example, at 0.5 from the target with a 0.8 offset, the enemy holds
				// its ground.
				if( myTargetScript.myTargetEnemyScript != null )
				{
					tempMovementTarget = myTargetScript.myTarget.position + myTargetScript.myTargetEnemyScript.meleePositions[ myTargetScript.meleeSlot ];
					if( myTargetScript.AIType == 3 && myTargetScript.myTargetEnemyScript == this && Vector3.Distance( myTargetScript.myTransform.position, tempMovementTarget ) <= 0.25f )
						ignoreMovement = true;
				}
				else if( Vector3.Distance( myTarget.position, myTransform.position ) < Vector3.Distance( myTarget.position, myTarget.position + meleePositions[ meleeSlot ] ) && myTargetScript.run.weight == 1 )
					ignoreMovement = true;
				// The enemy steps toward the point only when it is more than 0.07 away, no basic
				// action is fully weighted, and movement is not suppressed. Otherwise it attacks
				// once the cooldown has elapsed and the target is not invincible, or it fades from
				// run back to idle.
				if( Vector3.Distance( myTransform.position, movementTarget ) > 0.07f && basicAction.weight != 1 && !ignoreMovement )
				{
					moveVector = movementTarget - myTransform.position;
					moveVector = moveVector.normalized;
					if( debuffs[10] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[10];
						// While the paralyse or fear loop still carries weight, run is started
						// with Play so it replaces them at once instead of blending in over 0.1 s.
						if( paralyzeLoop.weight > 0 || fearLoop.weight > 0 )
							myAnimation.Play( "run" );
						else
							myAnimation.CrossFade( "run", 0.1f );
						// When canBackpeddle is set and the step points away from the facing side,
						// the run clip plays in reverse. The enemy keeps facing the target while
						// it backs toward its slot.
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
						else
							run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
					}
					else if( debuffs[16] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[16];
						if( paralyzeLoop.weight > 0 || fearLoop.weight > 0 )
							myAnimation.Play( "run" );
						else
							myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
						else
							run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
					}
					else
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime;
						if( paralyzeLoop.weight > 0 || fearLoop.weight > 0 )
							myAnimation.Play( "run" );
						else
							myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale;
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale;
						else
							run.speed = moveSpeed * runSpeedScale;
					}
				}
				else if( actionTimer >= primaryActionCooldown && !myTargetScript.invincible )
					StartCoroutine_Auto( meleeAttack() );
				else if( run.weight > 0 )
				{
					// This fade is slower (0.3 s) than the others, so arriving or stopping does
					// not snap out of the run cycle.
					myAnimation.CrossFade( "idle", 0.3f );
				}
				// Once a basic action is 85% through, it blends to idle. This runs after the move
				// or attack choice, on every frame in this state.
				if( basicAction.normalizedTime >= 0.85f )
					myAnimation.CrossFade( "idle", 0.15f );
			}
			else if( (AIState == 0 && myTargetScript != null && myTargetScript.health <= 0) || (AIState == 0 && myTargetScript == null) )
				acquireRandomTarget();
		}
		else if( AIType == 2 )
		{
			// Ranged enemies leave the spawn wait only when spawningStyle is 3 and a spawn clip
			// exists. The else pairs with the normalizedTime test, as in the melee version.
			if( AIState == -1 )
			{
				if( spawningStyle == 3 && spawnAnim != null )
					if( spawnAnim.normalizedTime >= 1 )
						acquireRandomTarget();
					else
					if( spawnAnim.weight == 0 )
						acquireRandomTarget();
			}
			else if( AIState == 1 )
			{
				// Ranged enemies do not wander. They idle and ask for a target on each frame.
				myAnimation.CrossFade( "idle", 0.1f );
				acquireRandomTarget();
			}
			else if( AIState == 0 && myTargetScript != null && myTargetScript.health > 0 )
			{
				actionTimer += Time.deltaTime;
				// A chaotic enemy re-rolls its target each time the cooldown is ready, before it
				// aims. Because the new target may be null, the aiming below is guarded.
				if( chaotic && actionTimer >= primaryActionCooldown )
					acquireRandomTarget();
				if( myTarget != null )
				{
					if( myTransform.position.x < myTarget.position.x )
						if( myTransform.localScale.x != -1 )
						{
							myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					if( myTransform.position.x >= myTarget.position.x )
						if( myTransform.localScale.x != 1 )
						{
							myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					// The ranged attack uses the same cooldown gate as melee but has no approach
					// step and no invincibility check on the target.
					if( actionTimer >= primaryActionCooldown )
						StartCoroutine_Auto( rangedAttack() );
				}
				// This uses a later threshold than the melee branches (95% against 85%), so the
				// ranged action clip plays almost to its end before blending out.
				if( basicAction.normalizedTime >= 0.95f )
					myAnimation.CrossFade( "idle", 0.1f );
			}
			else if( (AIState == 0 && myTargetScript != null && myTargetScript.health <= 0) || (AIState == 0 && myTargetScript == null) )
				acquireRandomTarget();
		}
		else if( AIType == 3 )
		{
			if( specialMoves[ 1 ].timer > 90 )
				specialMoves[1].timer -= Time.deltaTime;
			// Above 101.7, effect 5 travels each frame along the unit vector from bombLaunchPoint
			// toward bombVector at bombFlightSpeed.
			if( specialMoves[1].timer > 101.7f )
			{
				tempMovementTarget = bombVector - bombLaunchPoint;
				tempMovementTarget = tempMovementTarget.normalized;
				myEffects[5].myTransform.position += tempMovementTarget * bombFlightSpeed * Time.deltaTime;
			}
			else if( specialMoves[1].timer <= 99.3f && specialMoves[1].timer > 90 )
			{
				// The explosion happens on the first frame the timer is at or below 99.3 while
				// still above 90. Because the timer is then re-rolled into its cooldown range, the
				// blast fires once per throw.
				motherBrain.cameraShaker.Play( "shake" );
				bombVector = myEffects[5].myTransform.position;
				myEffects[1].activate( bombVector, null );
				myEffects[2].activate( bombVector, null );
				mySounds[5].Play();
				// i is a field, not a local, so this loop and the others below share the same
				// counter. playerScripts is indexed 0 to 3 with null checks for empty seats.
				for( i = 0; i < 4; i++ )
					if( motherBrain.playerScripts[i] != null && motherBrain.playerScripts[i].health > 0 && Vector3.Distance( bombVector, motherBrain.playerScripts[i].myTransform.position ) <= 1.25f )
					{
						Vector3 pushVector = ( motherBrain.playerScripts[i].myTransform.position - bombVector ).normalized;
						// Every living player within 1.25 of the blast takes 1.5 times power
						// (truncated to int), pushed 4 units along the direction away from the
						// blast. For example, power 15 gives 22 damage.
						motherBrain.playerScripts[i].takeDamage( (int)( power * 1.5f ), pushVector * 4, this );
					}
				specialMoves[1].timer = Random.Range( specialMoves[1].cooldownMin, specialMoves[1].cooldownMax );
			}
			// Move countdowns only run while the enemy is in its ordinary state. Each check below
			// also requires AIState to still be 0, so the first move to fire on a frame blocks the
			// rest, in the order summon, bomb, charge.
			if( AIState == 0 )
			{
				specialMoves[0].timer -= Time.deltaTime;
				if( specialMoves[1].timer < 90 )
					specialMoves[1].timer -= Time.deltaTime;
				specialMoves[2].timer -= Time.deltaTime;
				// summon adds
				if( specialMoves[0].timer <= 0 && basicAction.weight != 1 && AIState == 0 )
					AIState = 2;
				// throw bomb
				if( specialMoves[1].timer <= 0 && basicAction.weight != 1 && AIState == 0 )
				{
					// Random.Range with int arguments returns 0 to 3. If the drawn seat is empty,
					// dead or the current target, the timer stays expired and another seat is
					// drawn next frame.
					randomValue = Random.Range( 0, 4 );
					if( motherBrain.playerScripts[randomValue] != null && motherBrain.playerScripts[randomValue].health > 0 && motherBrain.playerScripts[randomValue] != myTargetScript )
					{
						bombVector = motherBrain.playerScripts[randomValue].myTransform.position;
						AIState = 5;
					}
				}
				// flame charge
				if( specialMoves[2].timer <= 0 && basicAction.weight != 1 && AIState == 0 )
					AIState = 3;
			}
			// This wander step is the same as the melee enemy's, including the target request on
			// every frame.
			if( AIState == 1 )
			{
				// pick a random spot
				if( myTransform.position.x > motherBrain.edge || myTransform.position.x < -motherBrain.edge )
					movementTarget = new Vector3( Random.Range( -motherBrain.edge, motherBrain.edge ), 0, Random.Range( motherBrain.floor, motherBrain.cieling ) );
				if( Vector3.Distance( myTransform.position, movementTarget ) > 0.07f )
				{
					if( myTransform.position.x < movementTarget.x )
						if( myTransform.localScale.x != -1 )
						{
							myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					if( myTransform.position.x >= movementTarget.x )
						if( myTransform.localScale.x != 1 )
						{
							myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					moveVector = movementTarget - myTransform.position;
					moveVector = moveVector.normalized;
					if( debuffs[10] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[10];
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
					}
					else if( debuffs[16] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[16];
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
					}
					else
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime;
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale;
					}
				}
				else
					myAnimation.CrossFade( "idle", 0.1f );
				acquireRandomTarget();
			}
			else if( AIState == 0 && myTargetScript != null && myTargetScript.health > 0 )
			{
				// This approach-and-attack block works like the melee type's, except run is always
				// cross-faded and never snapped in with Play.
				actionTimer += Time.deltaTime;
				// check flip
				if( myTransform.position.x < myTarget.position.x )
					if( myTransform.localScale.x != -1 )
					{
						myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				if( myTransform.position.x >= myTarget.position.x )
					if( myTransform.localScale.x != 1 )
					{
						myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
					
				movementTarget = myTarget.position + myTargetScript.meleePositions[ meleeSlot ];
				if( movementTarget.z > motherBrain.cieling )
					movementTarget.z = motherBrain.cieling;
				if( movementTarget.x > motherBrain.edge )
					movementTarget.x = motherBrain.edge;
				if( movementTarget.x < -motherBrain.edge )
					movementTarget.x = -motherBrain.edge;
				if( movementTarget.z < motherBrain.floor )
					movementTarget.z = motherBrain.floor;
				ignoreMovement = false;
				if( myTargetScript.myTargetEnemyScript != null )
				{
					tempMovementTarget = myTargetScript.myTarget.position + myTargetScript.myTargetEnemyScript.meleePositions[ myTargetScript.meleeSlot ];
					if( myTargetScript.AIType == 3 && myTargetScript.myTargetEnemyScript == this && Vector3.Distance( myTargetScript.myTransform.position, tempMovementTarget ) <= 0.25f )
						ignoreMovement = true;
				}
				else if( Vector3.Distance( myTarget.position, myTransform.position ) < Vector3.Distance( myTarget.position, myTarget.position + meleePositions[ meleeSlot ] ) && myTargetScript.run.weight == 1 )
					ignoreMovement = true;
				if( Vector3.Distance( myTransform.position, movementTarget ) > 0.07f && basicAction.weight != 1 && !ignoreMovement )
				{
					moveVector = movementTarget - myTransform.position;
					moveVector = moveVector.normalized;
					if( debuffs[10] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[10];
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
						else
							run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
					}
					else if( debuffs[16] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[16];
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
						else
							run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
					}
					else
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime;
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale;
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale;
						else
							run.speed = moveSpeed * runSpeedScale;
					}
				}
				else if( actionTimer >= primaryActionCooldown && !myTargetScript.invincible )
					StartCoroutine_Auto( meleeAttack() );
				else if( run.weight > 0 )
				{
					myAnimation.CrossFade( "idle", 0.3f );
				}
				if( basicAction.normalizedTime >= 0.85f )
					myAnimation.CrossFade( "idle", 0.15f );
			}
			else if( (AIState == 0 && myTargetScript != null && myTargetScript.health <= 0) || (myTargetScript == null && AIState == 0) )
				acquireRandomTarget();
			else if( AIState == 2 )
			{
				// Setting -100 before the coroutine starts keeps this method from starting it
				// again: no branch here acts on -100 apart from the bomb-timer code above.
				myAnimation.Play( "summon" );
				AIState = -100;
				StartCoroutine_Auto( summonGoblinAdds() );
			}
// flame charge
			else if( AIState == 3 )
			{
				// The charge clip starts and enterChargeMode runs as a coroutine. The rush itself
				// is driven by AIState 4 below.
				myAnimation.Play( "charge" );
				AIState = -100;
				StartCoroutine_Auto( enterChargeMode() );
			}
// throw bomb
			else if( AIState == 5 )
			{
				// The enemy turns toward the chosen player's position stored in bombVector before
				// the throw coroutine starts.
				myAnimation.Play( "throw" );
				AIState = -100;
				if( myTransform.position.x < bombVector.x )
					if( myTransform.localScale.x != -1 )
					{
						myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				if( myTransform.position.x >= bombVector.x )
					if( myTransform.localScale.x != 1 )
					{
						myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				StartCoroutine_Auto( throwBomb() );
			}
// charge flame
			else if( AIState == 4 )
			{
				// During the charge the enemy runs at 5 units per second in the direction it
				// faces, ignoring moveSpeed and debuffs.
				if( myTransform.localScale.x == 1 )
					myTransform.position = new Vector3( myTransform.position.x - Time.deltaTime * 5, myTransform.position.y, myTransform.position.z );
				else if( myTransform.localScale.x == -1 )
					myTransform.position = new Vector3( myTransform.position.x + Time.deltaTime * 5, myTransform.position.y, myTransform.position.z );
				// Once it is 1.3 past either edge in its running direction, it counts one pass in
				// specialMoves[2].timer, turns round, and re-enters at a random depth. For
				// example, with edge 3 it turns at x below -4.3 while moving left.
				if( ( myTransform.position.x < -motherBrain.edge - 1.3f && myTransform.localScale.x == 1 ) || ( myTransform.position.x > motherBrain.edge + 1.3f && myTransform.localScale.x == -1 ) )
				{
					specialMoves[2].timer++;
					myTransform.localScale = new Vector3( myTransform.localScale.x * -1, myTransform.localScale.y, myTransform.localScale.z );
					updateHealthBar( 1 );
					myTransform.position = new Vector3( myTransform.position.x, myTransform.position.y, Random.Range( motherBrain.floor, motherBrain.cieling ) );
				}
				// The charge ends only when the pass count has reached 4 and the enemy is back
				// inside edge minus 0.5. That keeps it from stopping off screen. The timer then
				// goes back to being a cooldown.
				if( myTransform.position.x > -motherBrain.edge + 0.5f && myTransform.position.x < motherBrain.edge - 0.5f && specialMoves[2].timer >= 4 )
				{
					acquireRandomTarget();
					AIState = 0;
					myAnimation.Play( "idle" );
					invincible = false;
					gameObject.layer = 10;
					specialMoves[2].timer = Random.Range( specialMoves[2].cooldownMin, specialMoves[2].cooldownMax );
				}
				// Contact damage is dealt in ticks every 0.16 s instead of every frame, so the
				// damage per second does not depend on frame rate.
				stampedeCounter += Time.deltaTime;
				if( stampedeCounter >= 0.16f )
				{
					stampedeCounter = 0;
					for( i = 0; i < 4; i++ )
						if( motherBrain.playerScripts[i] != null && motherBrain.playerScripts[i].health > 0 && Vector3.Distance( myTransform.position, motherBrain.playerScripts[i].myTransform.position ) <= 1.2f )
						{
							Vector3 pushVector = ( motherBrain.playerScripts[i].myTransform.position - myTransform.position ).normalized;
							// Each tick deals power times 0.2, truncated. For example, power 15
							// gives 3, while any power below 5 gives 0, though the push of 5 units
							// still applies.
							motherBrain.playerScripts[i].takeDamage( (int)( power * 0.2f ), pushVector * 5, this );
							// The hit sound is drawn from the first totalMeleeSounds entries of
							// mySounds, with a pitch varied by ±10%.
							int soundIndex = Random.Range( 0, totalMeleeSounds );
							mySounds[ soundIndex ].pitch = Random.Range( 0.9f, 1.1f );
							mySounds[ soundIndex ].Play();
						}
				}
			}
		}
		else if( AIType == 4 )
		{
			// The three countdowns run only in AIState 0. The else-if chain lets at most one move
			// fire per frame, with priority pounce, then summon, then web.
			if( AIState == 0 )
			{
				specialMoves[0].timer -= Time.deltaTime;
				specialMoves[1].timer -= Time.deltaTime;
				specialMoves[2].timer -= Time.deltaTime;
				if( specialMoves[0].timer <= 0 && basicAction.weight != 1 && AIState == 0 )
				{
					// A fresh random target is taken for the pounce. If none is returned, the
					// timer stays expired and this is retried next frame.
					acquireRandomTarget();
					if( myTargetScript != null )
					{
						bombLaunchPoint = myTargetScript.myTransform.position;
						invincible = true;
						tauntable = false;
						AIState = 5;
						myAnimation.Play( "pounce" );
						// The pounce lands on the target's position as it was at this moment,
						// stored in bombLaunchPoint. The enemy is invincible and cannot be taunted
						// until it lands, and specialMoves[0].timer now times the 0.166 s windup.
						specialMoves[0].timer = 0.166f;
					}
				}
				else if( specialMoves[1].timer <= 0 && basicAction.weight != 1 && AIState == 0 )
					AIState = 2;
				else if( specialMoves[2].timer <= 0 && basicAction.weight != 1 && AIState == 0 )
				{
					// A web target must be alive, not the current target, not commandPending, not
					// invincible, and not in AIState 3 or 5. A failed draw simply retries next
					// frame.
					randomValue = Random.Range( 0, 4 );
					if( motherBrain.playerScripts[randomValue] != null && motherBrain.playerScripts[randomValue].health > 0 && motherBrain.playerScripts[randomValue] != myTargetScript && !motherBrain.playerScripts[randomValue].commandPending && !motherBrain.playerScripts[randomValue].invincible && motherBrain.playerScripts[randomValue].AIState != 3 && motherBrain.playerScripts[randomValue].AIState != 5 )
					{
						webTarget = motherBrain.playerScripts[randomValue];
						AIState = 6;
					}
				}
			}
			// This wander step is the same as the other types'.
			if( AIState == 1 )
			{
				// pick a random spot
				if( myTransform.position.x > motherBrain.edge || myTransform.position.x < -motherBrain.edge )
					movementTarget = new Vector3( Random.Range( -motherBrain.edge, motherBrain.edge ), 0, Random.Range( motherBrain.floor, motherBrain.cieling ) );
				if( Vector3.Distance( myTransform.position, movementTarget ) > 0.07f )
				{
					if( myTransform.position.x < movementTarget.x )
						if( myTransform.localScale.x != -1 )
						{
							myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					if( myTransform.position.x >= movementTarget.x )
						if( myTransform.localScale.x != 1 )
						{
							myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					moveVector = movementTarget - myTransform.position;
					moveVector = moveVector.normalized;
					if( debuffs[10] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[10];
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
					}
					else if( debuffs[16] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[16];
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
					}
					else
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime;
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale;
					}
				}
				else
					myAnimation.CrossFade( "idle", 0.1f );
				acquireRandomTarget();
			}
			// melee
			else if( AIState == 0 && myTargetScript != null && myTargetScript.health > 0 )
			{
				// This approach-and-attack logic matches the boss melee block above.
				actionTimer += Time.deltaTime;
				// check flip
				if( myTransform.position.x < myTarget.position.x )
					if( myTransform.localScale.x != -1 )
					{
						myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				if( myTransform.position.x >= myTarget.position.x )
					if( myTransform.localScale.x != 1 )
					{
						myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
					
				movementTarget = myTarget.position + myTargetScript.meleePositions[ meleeSlot ];
				if( movementTarget.z > motherBrain.cieling )
					movementTarget.z = motherBrain.cieling;
				if( movementTarget.x > motherBrain.edge )
					movementTarget.x = motherBrain.edge;
				if( movementTarget.x < -motherBrain.edge )
					movementTarget.x = -motherBrain.edge;
				if( movementTarget.z < motherBrain.floor )
					movementTarget.z = motherBrain.floor;
				ignoreMovement = false;
				if( myTargetScript.myTargetEnemyScript != null )
				{
					tempMovementTarget = myTargetScript.myTarget.position + myTargetScript.myTargetEnemyScript.meleePositions[ myTargetScript.meleeSlot ];
					if( myTargetScript.AIType == 3 && myTargetScript.myTargetEnemyScript == this && Vector3.Distance( myTargetScript.myTransform.position, tempMovementTarget ) <= 0.25f )
						ignoreMovement = true;
				}
				else if( Vector3.Distance( myTarget.position, myTransform.position ) < Vector3.Distance( myTarget.position, myTarget.position + meleePositions[ meleeSlot ] ) && myTargetScript.run.weight == 1 )
					ignoreMovement = true;
				if( Vector3.Distance( myTransform.position, movementTarget ) > 0.07f && basicAction.weight != 1 && !ignoreMovement )
				{
					moveVector = movementTarget - myTransform.position;
					moveVector = moveVector.normalized;
					if( debuffs[10] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[10];
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
						else
							run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
					}
					else if( debuffs[16] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[16];
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
						else
							run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
					}
					else
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime;
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale;
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale;
						else
							run.speed = moveSpeed * runSpeedScale;
					}
				}
				else if( actionTimer >= primaryActionCooldown && !myTargetScript.invincible )
					StartCoroutine_Auto( meleeAttack() );
				else if( run.weight > 0 )
				{
					myAnimation.CrossFade( "idle", 0.3f );
				}
				if( basicAction.normalizedTime >= 0.85f )
					myAnimation.CrossFade( "idle", 0.15f );
			}
			else if( (AIState == 0 && myTargetScript != null && myTargetScript.health <= 0) || (myTargetScript == null && AIState == 0) )
				acquireRandomTarget();
			else if( AIState == 2 )
			{
				// The summon uses the yell clip and parks AIState at -100 while summonSpiderAdds
				// runs.
				myAnimation.Play( "yell" );
				AIState = -100;
				StartCoroutine_Auto( summonSpiderAdds() );
			}
			// leap
			else if( AIState == 3 )
			{
				// In the leap, specialMoves[0].timer counts the remaining flight time. Each frame
				// moves the enemy by bombFlightSpeed along bombVector, which is now a unit
				// direction rather than a position.
				specialMoves[0].timer -= Time.deltaTime;
				if( specialMoves[0].timer > 0 )
				{
					if( myTransform.position.x < myTarget.position.x )
						if( myTransform.localScale.x != -1 )
						{
							myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					if( myTransform.position.x >= myTarget.position.x )
						if( myTransform.localScale.x != 1 )
						{
							myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					myTransform.position += bombVector * bombFlightSpeed * Time.deltaTime;
				}
				else
				{
					// Landing checks whether any living player is within 1.2. If one is, i is
					// reset and every living player within 1.3 is damaged. The inner loop leaves i
					// at 4, which also ends the outer loop, so the blast is applied once.
					for( i = 0; i < 4; i++ )
						if( motherBrain.playerScripts[i] != null && motherBrain.playerScripts[i].health > 0 && Vector3.Distance( motherBrain.playerScripts[i].myTransform.position, myTransform.position ) < 1.2f )
						{
							i = 0;
							for( ; i < 4; i++ )
								if( motherBrain.playerScripts[i] != null && motherBrain.playerScripts[i].health > 0 && Vector3.Distance( myTransform.position, motherBrain.playerScripts[i].myTransform.position ) <= 1.3f )
								{
									Vector3 pushVector = ( motherBrain.playerScripts[i].myTransform.position - myTransform.position ).normalized;
									// Landing damage is 1.5 times power, with a push of 8. For
									// example, power 20 deals 30.
									motherBrain.playerScripts[i].takeDamage( (int)( power * 1.5f ), pushVector * 8, this );
								}
						}
					// The landing effects play whether or not anyone was hit. Invincibility and
					// tauntability are restored at touchdown.
					motherBrain.cameraShaker.Play( "shake" );
					myEffects[5].activate( myTransform.position, null );
					mySounds[6].Play();
					AIState = 4;
					invincible = false;
					tauntable = true;
					// About 0.1667 s of recovery follows in AIState 4 before the enemy acts again.
					specialMoves[0].timer = 0.1667f;
				}
			}
			else if( AIState == 4 )
			{
				specialMoves[0].timer -= Time.deltaTime;
				if( specialMoves[0].timer <= 0 )
				{
					// After recovery the pounce cooldown is re-rolled. If no target is found,
					// AIState stays 4 and the freshly rolled cooldown must run down before another
					// try.
					specialMoves[0].timer = Random.Range( specialMoves[0].cooldownMin, specialMoves[0].cooldownMax );
					acquireRandomTarget();
					if( myTarget != null )
						AIState = 0;
				}
			}
			// pounce
			else if( AIState == 5 )
			{
				specialMoves[0].timer -= Time.deltaTime;
				if( specialMoves[0].timer <= 0 )
				{
					AIState = 3;
					specialMoves[0].timer = 0.633f;
					// The speed is chosen so the flight covers the full distance in exactly 0.633
					// s. For example, 1.9 units away gives about 3 units per second.
					bombFlightSpeed = Vector3.Distance( myTransform.position, bombLaunchPoint ) / specialMoves[0].timer;
					bombVector = ( bombLaunchPoint - myTransform.position ).normalized;
					// Melee attackers are released as the leap starts. Their slots around this
					// enemy are about to move with it.
					clearAllMeleeAttackers();
				}
			}
			// spin web
			else if( AIState == 6 )
			{
				// The enemy turns toward the web target chosen in AIState 0 before the yell, the
				// sound and the webShot coroutine.
				if( myTransform.position.x < webTarget.myTransform.position.x )
					if( myTransform.localScale.x != -1 )
					{
						myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				if( myTransform.position.x >= webTarget.myTransform.position.x )
					if( myTransform.localScale.x != 1 )
					{
						myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				myAnimation.Play( "yell" );
				mySounds[9].Play();
				AIState = -100;
				StartCoroutine_Auto( webShot() );
			}
		}
		else if( AIType == 5 )
		{
			// The healer's teleport and heal-target countdowns run only in AIState 0. Unlike the
			// other types, both checks can fire on the same frame.
			if( AIState == 0 )
			{
				specialMoves[0].timer -= Time.deltaTime;
				specialMoves[1].timer -= Time.deltaTime;
				if( specialMoves[1].timer <= 0 && basicAction.weight != 1 )
					acquireHealTarget();
				if( specialMoves[0].timer <= 0 && basicAction.weight != 1 )
					StartCoroutine_Auto( teleport() );
			}
			// The healer leaves the spawn wait only after its spawn clip has finished, and then
			// looks for someone to heal.
			if( AIState == -1 )
			{
				if( spawnAnim != null )
					if( spawnAnim.normalizedTime >= 1 )
					{
						myAnimation.Play( "idle" );
						acquireHealTarget();
					}
			}
			else if( AIState == 1 )
			{
				myAnimation.CrossFade( "idle", 0.1f );
				acquireHealTarget();
			}
			else if( AIState == 0 && myHealTarget != null && myHealTarget.health > 0 )
			{
				// The healer is gated on myHealTarget being alive, but it turns toward myTarget.
				// Nothing is cast while myTarget is null.
				actionTimer += Time.deltaTime;
				if( myTarget != null )
				{
					// check flip
					if( myTransform.position.x < myTarget.position.x )
						if( myTransform.localScale.x != -1 )
						{
							myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					if( myTransform.position.x >= myTarget.position.x )
						if( myTransform.localScale.x != 1 )
						{
							myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					// A heal needs both the cooldown and some mana remaining. Otherwise the healer
					// simply waits facing its target.
					if( actionTimer >= primaryActionCooldown && mana > 0 )
						StartCoroutine_Auto( castHeal() );
				}
				if( basicAction.normalizedTime >= 0.95f )
					myAnimation.CrossFade( "idle", 0.1f );
			}
			else if( (AIState == 0 && myHealTarget != null && myHealTarget.health <= 0) || (myHealTarget == null && AIState == 0) )
				acquireHealTarget();
		}
		else if( AIType == 6 )
		{
			// The spit countdown aims at a random living seat other than the current target. A
			// failed draw leaves the timer expired and retries next frame.
			if( AIState == 0 )
			{
				specialMoves[0].timer -= Time.deltaTime;
				if( specialMoves[0].timer <= 0 && basicAction.weight != 1 && AIState == 0 )
				{
					randomValue = Random.Range( 0, 4 );
					if( motherBrain.playerScripts[randomValue] != null && motherBrain.playerScripts[randomValue].health > 0 && motherBrain.playerScripts[randomValue] != myTargetScript )
						StartCoroutine_Auto( spitAttack( randomValue ) );
				}
			}
			// This wander step is the same as the other types'.
			if( AIState == 1 )
			{
				// pick a random spot
				if( myTransform.position.x > motherBrain.edge || myTransform.position.x < -motherBrain.edge )
					movementTarget = new Vector3( Random.Range( -motherBrain.edge, motherBrain.edge ), 0, Random.Range( motherBrain.floor, motherBrain.cieling ) );
				if( Vector3.Distance( myTransform.position, movementTarget ) > 0.07f )
				{
					if( myTransform.position.x < movementTarget.x )
						if( myTransform.localScale.x != -1 )
						{
							myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					if( myTransform.position.x >= movementTarget.x )
						if( myTransform.localScale.x != 1 )
						{
							myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					moveVector = movementTarget - myTransform.position;
					moveVector = moveVector.normalized;
					if( debuffs[10] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[10];
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
					}
					else if( debuffs[16] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[16];
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
					}
					else
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime;
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale;
					}
				}
				else
					myAnimation.CrossFade( "idle", 0.1f );
				acquireRandomTarget();
			}
			else if( AIState == 0 && myTargetScript != null && myTargetScript.health > 0 )
			{
				// This approach-and-attack logic matches the boss melee block.
				actionTimer += Time.deltaTime;
// check flip
				if( myTransform.position.x < myTarget.position.x )
					if( myTransform.localScale.x != -1 )
					{
						myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				if( myTransform.position.x >= myTarget.position.x )
					if( myTransform.localScale.x != 1 )
					{
						myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
					
				movementTarget = myTarget.position + myTargetScript.meleePositions[ meleeSlot ];
				if( movementTarget.z > motherBrain.cieling )
					movementTarget.z = motherBrain.cieling;
				if( movementTarget.x > motherBrain.edge )
					movementTarget.x = motherBrain.edge;
				if( movementTarget.x < -motherBrain.edge )
					movementTarget.x = -motherBrain.edge;
				if( movementTarget.z < motherBrain.floor )
					movementTarget.z = motherBrain.floor;
				ignoreMovement = false;
				if( myTargetScript.myTargetEnemyScript != null )
				{
					tempMovementTarget = myTargetScript.myTarget.position + myTargetScript.myTargetEnemyScript.meleePositions[ myTargetScript.meleeSlot ];
					if( myTargetScript.AIType == 3 && myTargetScript.myTargetEnemyScript == this && Vector3.Distance( myTargetScript.myTransform.position, tempMovementTarget ) <= 0.25f )
						ignoreMovement = true;
				}
				else if( Vector3.Distance( myTarget.position, myTransform.position ) < Vector3.Distance( myTarget.position, myTarget.position + meleePositions[ meleeSlot ] ) && myTargetScript.run.weight == 1 )
					ignoreMovement = true;
				if( Vector3.Distance( myTransform.position, movementTarget ) > 0.07f && basicAction.weight != 1 && !ignoreMovement )
				{
					moveVector = movementTarget - myTransform.position;
					moveVector = moveVector.normalized;
					if( debuffs[10] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[10];
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
						else
							run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
					}
					else if( debuffs[16] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[16];
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
						else
							run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
					}
					else
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime;
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale;
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale;
						else
							run.speed = moveSpeed * runSpeedScale;
					}
				}
				else if( actionTimer >= primaryActionCooldown && !myTargetScript.invincible )
					StartCoroutine_Auto( meleeAttack() );
				else if( run.weight > 0 )
				{
					myAnimation.CrossFade( "idle", 0.3f );
				}
				if( basicAction.normalizedTime >= 0.85f )
					myAnimation.CrossFade( "idle", 0.15f );
			}
			else if( (AIState == 0 && myTargetScript != null && myTargetScript.health <= 0) || (AIState == 0 && myTargetScript == null) )
				acquireRandomTarget();
		}
		else if( AIType == 7 )
		{
			if( AIState == 1 )
			{
				// Here specialMoves[0].timer counts up from the start of the entrance. cooldownMin
				// marks when the stand clip plays and cooldownMax marks when AIState 0 begins.
				specialMoves[0].timer += Time.deltaTime;
				// The enemy glides to bombVector at bombFlightSpeed and stops within 0.1 to avoid
				// overshoot.
				if( Vector3.Distance( myTransform.position, bombVector ) > 0.1f )
				{
					moveVector = ( bombVector - myTransform.position ).normalized;
					myTransform.position += moveVector * bombFlightSpeed * Time.deltaTime;
				}
				// This type faces the arena centre (x = 0) rather than a target.
				if( myTransform.position.x < 0 )
					if( myTransform.localScale.x != -1 )
					{
						myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				if( myTransform.position.x >= 0 )
					if( myTransform.localScale.x != 1 )
					{
						myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				if( specialMoves[0].timer >= specialMoves[0].cooldownMin )
					myAnimation.Play( "stand" );
				if( specialMoves[0].timer >= specialMoves[0].cooldownMax )
					AIState = 0;
			}
			else if( AIState == 0 )
			{
				// In AIState 0 the enemy walks toward the fixed point (0, 0, 0.5).
				movementTarget = new Vector3( 0, 0, 0.5f );
				moveVector = ( movementTarget - myTransform.position ).normalized;
				if( myTransform.position.x < 0 )
					if( myTransform.localScale.x != -1 )
					{
						myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				if( myTransform.position.x >= 0 )
					if( myTransform.localScale.x != 1 )
					{
						myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				// Arrival uses a looser 0.6 radius. Once inside it, the enemy idles and sets
				// AIState 100, which no branch of this type handles. It therefore stays put until
				// a status-effect branch resets 100 to 0.
				if( Vector3.Distance( myTransform.position, movementTarget ) > 0.6f )
				{
					moveVector = movementTarget - myTransform.position;
					moveVector = moveVector.normalized;
					if( debuffs[10] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[10];
						if( paralyzeLoop.weight > 0 || fearLoop.weight > 0 )
							myAnimation.Play( "run" );
						else
							myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
						else
							run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
					}
					else if( debuffs[16] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[16];
						if( paralyzeLoop.weight > 0 || fearLoop.weight > 0 )
							myAnimation.Play( "run" );
						else
							myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
						else
							run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
					}
					else
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime;
						if( paralyzeLoop.weight > 0 || fearLoop.weight > 0 )
							myAnimation.Play( "run" );
						else
							myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale;
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale;
						else
							run.speed = moveSpeed * runSpeedScale;
					}
				}
				else
				{
					myAnimation.CrossFade( "idle", 0.3f );
					AIState = 100;
				}
			}
		}
		else if( AIType == 8 )
		{
			// specialMoves[3].cooldownMin serves as a count of boulders left to drop. While it is
			// positive, one drops every 0.6 s regardless of AIState.
			if( specialMoves[3].cooldownMin > 0 )
			{
				specialMoves[3].timer -= Time.deltaTime;
				if( specialMoves[3].timer <= 0 )
				{
					specialMoves[3].timer = 0.6f;
					specialMoves[3].cooldownMin--;
					// Which boulder routine runs depends on whether effect 7's z is exactly 50.
					if( myEffects[7].myTransform.position.z == 50 )
						StartCoroutine_Auto( dropBoulder1() );
					else
						StartCoroutine_Auto( dropBoulder2() );
				}
			}
			if( AIState == 0 )
			{
				// The enrage countdown is checked before the earthquake countdown, so when both
				// are ready, the enemy enrages.
				specialMoves[2].timer -= Time.deltaTime;
				specialMoves[0].timer -= Time.deltaTime;
				if( specialMoves[2].timer <= 0 && basicAction.weight != 1 )
				{
					StartCoroutine_Auto( enrage() );
					AIState = 2;
				}
				else if( specialMoves[0].timer <= 0 && basicAction.weight != 1 )
					StartCoroutine_Auto( earthquake() );
			}
			if( AIState == 3 )
			{
				// In AIState 3, specialMoves[2].timer counts the remaining rage time. When it runs
				// out, the timer becomes a cooldown again and the enemy returns to AIState 0 with
				// a grey debuffColor.
				specialMoves[2].timer -= Time.deltaTime;
				if( specialMoves[2].timer <= 0 )
				{
					specialMoves[2].timer = Random.Range( specialMoves[2].cooldownMin, specialMoves[2].cooldownMax );
					AIState = 0;
					debuffColor = new Color( 0.25f, 0.25f, 0.25f );
				}
			}
			// AIState 4 without a target falls back to wandering, so the fast rush in state 4 is
			// never started toward nothing.
			if( AIState == 1 || (AIState == 4 && myTarget == null) )
			{
				// pick a random spot
				if( myTransform.position.x > motherBrain.edge || myTransform.position.x < -motherBrain.edge )
					movementTarget = new Vector3( Random.Range( -motherBrain.edge, motherBrain.edge ), 0, Random.Range( motherBrain.floor, motherBrain.cieling ) );
				if( Vector3.Distance( myTransform.position, movementTarget ) > 0.07f )
				{
					if( myTransform.position.x < movementTarget.x )
						if( myTransform.localScale.x != -1 )
						{
							myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					if( myTransform.position.x >= movementTarget.x )
						if( myTransform.localScale.x != 1 )
						{
							myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
							updateHealthBar( 1 );
						}
					moveVector = movementTarget - myTransform.position;
					moveVector = moveVector.normalized;
					if( debuffs[10] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[10];
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
					}
					else if( debuffs[16] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[16];
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
					}
					else
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime;
						myAnimation.CrossFade( "run", 0.1f );
						run.speed = moveSpeed * runSpeedScale;
					}
				}
				else
					myAnimation.CrossFade( "idle", 0.1f );
				acquireRandomTarget();
			}
			// melee
			else if( (AIState == 0 && myTargetScript != null && myTargetScript.health > 0) || (AIState == 3 && myTargetScript != null && myTargetScript.health > 0 || AIState == 4 && myTargetScript != null && myTargetScript.health > 0) )
			{
				// The omega-punch countdown runs only while the enemy is engaged in this block.
				specialMoves[1].timer -= Time.deltaTime;
				actionTimer += Time.deltaTime;
				if( myTransform.position.x < myTarget.position.x )
					if( myTransform.localScale.x != -1 )
					{
						myTransform.localScale = new Vector3( -1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				if( myTransform.position.x >= myTarget.position.x )
					if( myTransform.localScale.x != 1 )
					{
						myTransform.localScale = new Vector3( 1, myTransform.localScale.y, myTransform.localScale.z );
						updateHealthBar( 1 );
					}
				movementTarget = myTarget.position + myTargetScript.meleePositions[ meleeSlot ];
				if( movementTarget.z > motherBrain.cieling )
					movementTarget.z = motherBrain.cieling;
				if( movementTarget.x > motherBrain.edge )
					movementTarget.x = motherBrain.edge;
				if( movementTarget.x < -motherBrain.edge )
					movementTarget.x = -motherBrain.edge;
				if( movementTarget.z < motherBrain.floor )
					movementTarget.z = motherBrain.floor;
				ignoreMovement = false;
				if( myTargetScript.myTargetEnemyScript != null )
				{
					tempMovementTarget = myTargetScript.myTarget.position + myTargetScript.myTargetEnemyScript.meleePositions[ myTargetScript.meleeSlot ];
					if( myTargetScript.AIType == 3 && myTargetScript.myTargetEnemyScript == this && Vector3.Distance( myTargetScript.myTransform.position, tempMovementTarget ) <= 0.25f )
						ignoreMovement = true;
				}
				else if( Vector3.Distance( myTarget.position, myTransform.position ) < Vector3.Distance( myTarget.position, myTarget.position + meleePositions[ meleeSlot ] ) && myTargetScript.run.weight == 1 )
					ignoreMovement = true;
				if( Vector3.Distance( myTransform.position, movementTarget ) > 0.07f && basicAction.weight != 1 && !ignoreMovement )
				{
					moveVector = movementTarget - myTransform.position;
					moveVector = moveVector.normalized;
					// The rush in AIState 4 moves at 4 times moveSpeed, and it is checked before
					// the debuff slots, so slows do not affect it. In AIState 3, the slow 0.2
					// times walk with a 0.3 times clip applies only when neither slow slot is
					// active.
					if( AIState == 4 )
					{
						myTransform.position += moveVector * moveSpeed * 4 * Time.deltaTime;
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * 4;
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * 4;
						else
							run.speed = moveSpeed * runSpeedScale * 4;
					}
					else if( debuffs[10] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[10];
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
						else
							run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[10];
					}
					else if( debuffs[16] > 0 )
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime * motherBrain.debuffMagnitudes[16];
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
						else
							run.speed = moveSpeed * runSpeedScale * motherBrain.debuffMagnitudes[16];
					}
					else if( AIState == 3 )
					{
						myTransform.position += moveVector * moveSpeed * .2f * Time.deltaTime;
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * .3f;
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale * .3f;
						else
							run.speed = moveSpeed * runSpeedScale * .3f;
					}
					else
					{
						myTransform.position += moveVector * moveSpeed * Time.deltaTime;
						myAnimation.CrossFade( "run", 0.1f );
						if( myTransform.localScale.x == 1 && moveVector.x > 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale;
						else if( myTransform.localScale.x == -1 && moveVector.x < 0 && canBackpeddle )
							run.speed = -moveSpeed * runSpeedScale;
						else
							run.speed = moveSpeed * runSpeedScale;
					}
				}
				else if( AIState == 4 && actionTimer >= primaryActionCooldown && !myTargetScript.invincible )
				{
					// On arrival, the rush ends with an ordinary attack and a return to AIState 0.
					// In state 0 the punch takes precedence over a normal attack when its
					// countdown is done. State 3 uses the enraged attack.
					AIState = 0;
					StartCoroutine_Auto( meleeAttack() );
				}
				else if( AIState == 0 && specialMoves[1].timer <= 0 && actionTimer >= primaryActionCooldown && !myTargetScript.invincible )
					StartCoroutine_Auto( omegaPunch() );
				else if( AIState == 0 && actionTimer >= primaryActionCooldown && !myTargetScript.invincible )
					StartCoroutine_Auto( meleeAttack() );
				else if( AIState == 3 && actionTimer >= primaryActionCooldown && !myTargetScript.invincible )
					StartCoroutine_Auto( enragedMeleeAttack() );
				else if( run.weight > 0 )
				{
					myAnimation.CrossFade( "idle", 0.3f );
				}
				if( basicAction.normalizedTime >= 0.85f )
					myAnimation.CrossFade( "idle", 0.15f );
			}
			else if( (AIState == 0 && myTargetScript != null && myTargetScript.health <= 0) || (AIState == 3 && myTargetScript != null && myTargetScript.health <= 0 || AIState == 4 && myTargetScript != null && myTargetScript.health <= 0 || myTargetScript == null && AIState == 0) )
				acquireRandomTarget();
		}
		else if( AIType == 9 )
		{
			// specialMoves[3].cooldownMin counts meteors left to drop, one every 0.7 s. The odd
			// counts 1 to 11 use dropMeteor1 and every other count uses dropMeteor2. For example,
			// a count of 4 gives dropMeteor2 and then 3 gives dropMeteor1.
			if( specialMoves[3].cooldownMin > 0 )
			{
				specialMoves[3].timer -= Time.deltaTime;
				if( specialMoves[3].timer <= 0 )
				{
					specialMoves[3].timer = 0.7f;
					if( specialMoves[3].cooldownMin == 1 || specialMoves[3].cooldownMin == 3 || specialMoves[3].cooldownMin == 5 || specialMoves[3].cooldownMin == 7 || specialMoves[3].cooldownMin == 9 || specialMoves[3].cooldownMin == 11 )
						StartCoroutine_Auto( dropMeteor1() );
					else
						StartCoroutine_Auto( dropMeteor2() );
					specialMoves[3].cooldownMin--;
				}
			}
			// Four countdowns run in AIState 0, and the else-if chain fires at most one move per
			// frame. The meteor storm is checked first and is skipped while the enemy is
			// invincible.
			if( AIState == 0 )
			{
				specialMoves[0].timer -= Time.deltaTime;
				specialMoves[1].timer -= Time.deltaTime;
				specialMoves[2].timer -= Time.deltaTime;
				specialMoves[5].timer -= Time.deltaTime;
				if( specialMoves[0].timer <= 0 && basicAction.weight != 1 && !invincible )
				{
					AIState = -100;
					StartCoroutine_Auto( meteorStorm() );
				}
				else if( specialMoves[2].timer <= 0 && basicAction.weight != 1 )
				{
					// The charge-up sets invincibility and a white flash, starts at pitch 0.85,
					// and loads specialMoves[4] as the pulse counter for AIState 1.
					ignoreDebuffColor = true;
					mySounds[8].pitch = 0.85f;
					mySounds[8].Play();
					myAnimation.Play( "charge" );
					invincible = true;
					myEffects[3].activate( myTransform.position + new Vector3( 0, 0, -0.05f ), null );// ground "eyes"
					motherBrain.cameraShaker.Play( "shake" );
					AIState = 1;
					myRenderer.material.color = new Color( 1, 1, 1 );// white
					activateColors();
					colorSpeed = 2;
					specialMoves[2].timer = Random.Range( specialMoves[2].cooldownMin, specialMoves[2].cooldownMax );
					specialMoves[4].timer = 0.35f;
					// The pulse count is taken from cooldownMax. For example, with 5 the sound
					// rises to pitch 1.10 over five pulses 0.35 s apart, and the discharge follows
					// after about 1.75 s.
					specialMoves[4].cooldownMin = specialMoves[4].cooldownMax;
				}
				else if( specialMoves[1].timer <= 0 && basicAction.weight != 1 )
				{
					// The enemy leaves the arena by moving to x = 15. It stays invincible there,
					// attackers are cleared, and its adds are summoned while it is away.
					myEffects[11].activate( myTransform.position, null );
					myEffects[12].activate( myTransform.position, null );
					mySounds[6].Play();
					mySounds[10].Play();
					motherBrain.fullScreenFlash.activate( new Vector3( 0, 4.2f, -7 ), null );
					myTransform.position = new Vector3( 15, myTransform.position.y, myTransform.position.z );
					invincible = true;
					clearAllAttackers();
					AIState = 2;
					// cooldownMin is used here as the length of the absence. When the enemy
					// returns, cooldownMax becomes the next countdown.
					specialMoves[1].timer = specialMoves[1].cooldownMin;
					summonSkeletonAdds();
				}
				else if( specialMoves[5].timer <= 0 && basicAction.weight != 1 )
				{
					// The stun bolt is aimed at a random living seat that is not the current
					// target, not commandPending, not invincible and not in AIState 3. A failed
					// draw retries next frame.
					randomValue = Random.Range( 0, 4 );
					if( motherBrain.playerScripts[randomValue] != null && motherBrain.playerScripts[randomValue].health > 0 && motherBrain.playerScripts[randomValue] != myTargetScript && !motherBrain.playerScripts[randomValue].commandPending && !motherBrain.playerScripts[randomValue].invincible && motherBrain.playerScripts[randomValue].AIState != 3 && motherBrain.playerScripts[randomValue].AIState != 3 )
					{
						AIState = -100;
						StartCoroutine_Auto( stunBolt( randomValue ) );
					}
				}
			}
			// This block runs only if no special move changed AIState above, so a special move and
			// a chaos bolt never start on the same frame.
			if( AIState == 0 )
			{
				actionTimer += Time.deltaTime;
				if( actionTimer >= primaryActionCooldown )
					StartCoroutine_Auto( chaosBolt() );
				if( basicAction.normalizedTime >= 0.85f )
					myAnimation.CrossFade( "idle", 0.2f );
			}
			else if( AIState == 1 )
			{
				// Each 0.35 s pulse raises the pitch by 0.05 and flashes white. Once the count
				// reaches 0, discharge is started on each call while AIState stays 1.
				specialMoves[4].timer -= Time.deltaTime;
				if( specialMoves[4].cooldownMin > 0 )
				{
					if( specialMoves[4].timer <= 0 )
					{
						mySounds[8].pitch += 0.05f;
						specialMoves[4].timer = 0.35f;
						mySounds[8].Play();
						specialMoves[4].cooldownMin--;
						myRenderer.material.color = new Color( 1, 1, 1 );
						activateColors();
						colorSpeed = 2;
					}
				}
				else
					StartCoroutine_Auto( discharge() );
			}
			else if( AIState == 2 )
			{
				specialMoves[1].timer -= Time.deltaTime;
				// The enemy returns when the absence timer runs out or when it is the only active
				// enemy left. It drops invincibility, reloads the timer with cooldownMax and plays
				// its return effects at (1.2, 0, 0.3).
				if( specialMoves[1].timer <= 0 || motherBrain.activeEnemies == 1 )
				{
					invincible = false;
					specialMoves[1].timer = specialMoves[1].cooldownMax;
					AIState = 0;
					mySounds[2].Play();
					myEffects[2].activate( new Vector3( 1.2f, 0, 0.3f ), null );
					myEffects[3].activate( new Vector3( 1.2f, 0, 0.3f ), null );
					StartCoroutine_Auto( completeLichSpawn() );
				}
			}
		}
	}
#endregion
}
#endregion
