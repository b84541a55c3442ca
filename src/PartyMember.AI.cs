/*
 * Drives one party member's behaviour each frame. It applies passive regeneration first. It then
 * either locks the hero while a special waits for its target, sends it fleeing, holds it stunned,
 * or runs a state machine keyed on AIState: 0 idles and scans for enemies, 1 walks to
 * movementTarget, 2 engages myTarget, 3 pounces and 5 is locked; the branches also depend on
 * AIType. All branches read and write shared fields such as myTarget, myTargetEnemyScript,
 * actionTimer and movementTarget, and they take arena bounds, buff magnitudes and the enemy list
 * from motherBrain. findMovementTarget supplies the clamped slot position for the close-range
 * branch, while handleCooldowns and clearIconFlash count down three special cooldowns and flash
 * the leader's action bar icon when one becomes ready.
 */
using UnityEngine;
using System.Collections;

public partial class PartyMember : MonoBehaviour
{
    /// <summary>
    /// Every step scales by Time.deltaTime, so the method is written to run once per frame.
    /// movementTarget survives between calls only while AIState is 1, because both the early return
    /// and the final step reset it to the current position in every other state.
    /// </summary>
    public virtual void AI()
    {
        int i;
        // Regeneration runs before any state check, so it still applies while fleeing, stunned or
        // locked for a special. It never applies to a dead hero or when passiveRegen is zero or
        // negative.
        if (!(passiveRegen <= 0) && !(health <= 0))
        {
            // A bonusHealing of zero counts as no multiplier rather than as zero healing. For
            // example, passiveRegen 2, a 0.02 s frame and bonusHealing 1.5 add 2 × 0.02 × 1.5 =
            // 0.06 health.
            if (bonusHealing != 0)
            {
                health += passiveRegen * Time.deltaTime * bonusHealing;
            }
            else
            {
                health += passiveRegen * Time.deltaTime;
            }
            // Overheal is clipped, so health never stays above maxHealth after regeneration.
            if (!(health <= maxHealth))
            {
                health = maxHealth;
            }
            updateHealthBar(0);
        }
        // If awaiting special target selection (player targeting), lock movement
        if (specialAwaitingTarget > -1 && myTarget != null)
        {
            // Setting AIState to 5 makes the state machine below stop early, so the hero neither
            // moves nor auto-attacks while the special waits for its target.
            AIState = 5;
            // Face the target
            if (!(myTarget.position.x >= myTransform.position.x))
            {
                // A localScale.x of -1 mirrors the sprite to face negative x. Each flip is
                // followed by updateHealthBar(1), a pattern repeated wherever the hero turns.
                if (myTransform.localScale.x != -1)
                {
                    Vector3 flippedScale = myTransform.localScale;
                    flippedScale.x = -1;
                    myTransform.localScale = flippedScale;
                    updateHealthBar(1);
                }
            }
            else if (!(myTarget.position.x < myTransform.position.x))
            {
                if (myTransform.localScale.x != 1)
                {
                    Vector3 flippedScale = myTransform.localScale;
                    flippedScale.x = 1;
                    myTransform.localScale = flippedScale;
                    updateHealthBar(1);
                }
            }
            // performSpecial receives the pending slot index. This block runs on every call for as
            // long as specialAwaitingTarget stays above -1 and myTarget is set.
            StartCoroutine_Auto(performSpecial(specialAwaitingTarget));
        }
        // Flee: run off-screen
        if (flee && AIState == 0 || (flee && AIState == 1 || flee && AIState == 2))
        {
            // Fleeing can start only from states 0, 1 and 2, so a pounce (3) or a locked special
            // (5) is not interrupted. The hero becomes invincible, faces negative x and is moved
            // directly, bypassing movementTarget.
            invincible = true;
            if (myTransform.localScale.x != -1)
            {
                Vector3 flippedScale = myTransform.localScale;
                flippedScale.x = -1;
                myTransform.localScale = flippedScale;
                updateHealthBar(1);
            }
            myAnimation.Play("run");
            run.speed = moveSpeed * runAnimMod * 2;
            // Flee speed is 1.5 × moveSpeed; for example, moveSpeed 2 over a 0.02 s frame moves
            // the hero 0.06 units toward negative x. The run animation meanwhile plays at double
            // its normal rate.
            float fleeX = myTransform.position.x - Time.deltaTime * moveSpeed * 1.5f;
            Vector3 fleePosition = myTransform.position;
            fleePosition.x = fleeX;
            myTransform.position = fleePosition;
        }
        else if (!(buffs[25] <= 0) && AIState != 3)
        {
            // While buffs[25] is positive, the hero only plays the stun animation and skips the
            // whole state machine. State 3 is the exception, so an ongoing pounce still completes.
            myAnimation.Play("stun");
        }
        else
        {
            // Locked (5) and dead heroes stop here. movementTarget is pinned to the current
            // position unless the hero is in state 1, matching the reset at the end of the method.
            if (AIState == 5 || !(health > 0))
            {
                if (AIState != 1)
                {
                    movementTarget = myTransform.position;
                }
                return;
            }
            if (AIState == 0)
            {
                // Fades back to idle once a basic attack animation is at least 80% through, or at
                // once if no basic attack is fully weighted.
                if (!(basicAction.normalizedTime < 0.8f) && basicAction.weight == 1)
                {
                    myAnimation.CrossFade("idle", 0.2f);
                }
                else if (basicAction.weight != 1)
                {
                    myAnimation.CrossFade("idle", 0.2f);
                }
                // Close-range heroes (AIType 3) auto-acquire only outside the tutorial and only
                // when they have no target; the AIType 2 scan below does the same without the
                // tutorial check.
                if (AIType == 3 && !motherBrain.DB.tutorial && myTarget == null
                    && myTargetEnemyScript == null)
                {
                    // autoAttackTimer throttles the scan: once it reaches zero it is reset to 0.5
                    // s, so enemies are searched at most twice a second. No scan runs while a
                    // basic attack is fully weighted or a command is pending.
                    autoAttackTimer -= Time.deltaTime;
                    if (!(autoAttackTimer > 0) && basicAction.weight != 1 && !commandPending)
                    {
                        autoAttackTimer = 0.5f;
                        // The scan stops at the first null slot, so enemyScripts is read as a
                        // packed array with live entries before any nulls. Setting i to Length
                        // ends the loop, both on a null and after the first match.
                        for (i = 0; i < motherBrain.enemyScripts.Length; i++)
                        {
                            if (motherBrain.enemyScripts[i] != null)
                            {
                                // An enemy qualifies when it is closer than 1.5 units, has fewer
                                // than 4 attackers, is alive, is visible and is not invincible.
                                // The first qualifying entry in array order wins, not the nearest
                                // one.
                                if (!(Vector3.Distance(motherBrain.enemyScripts[i].myTransform.position, myTransform.position) >= 1.5f)
                                    && motherBrain.enemyScripts[i].attackers < 4 && !(motherBrain.enemyScripts[i].health <= 0)
                                    && motherBrain.enemyScripts[i].myRenderer.enabled && !motherBrain.enemyScripts[i].invincible)
                                {
                                    myTargetEnemyScript = motherBrain.enemyScripts[i];
                                    myTarget = myTargetEnemyScript.myTransform;
                                    // requestPosition is handed preferBack and this hero, and the
                                    // returned index becomes meleeSlot. findMovementTarget later
                                    // uses that index to pick the offset it adds to the enemy
                                    // position.
                                    meleeSlot = myTargetEnemyScript.requestPosition(preferBack, this);
                                    AIState = 2;
                                    // Setting actionTimer to 100 makes it meet any
                                    // primaryActionCooldown below 100 at once, so the first action
                                    // after acquiring a target is not delayed.
                                    actionTimer = 100f;
                                    i = motherBrain.enemyScripts.Length;
                                }
                            }
                            else
                            {
                                i = motherBrain.enemyScripts.Length;
                            }
                        }
                    }
                }
                else if (AIType == 2 && myTarget == null
                    && myTargetEnemyScript == null)
                {
                    autoAttackTimer -= Time.deltaTime;
                    if (!(autoAttackTimer > 0) && basicAction.weight != 1 && !commandPending)
                    {
                        autoAttackTimer = 0.5f;
                        for (i = 0; i < motherBrain.enemyScripts.Length; i++)
                        {
                            if (motherBrain.enemyScripts[i] != null)
                            {
                                // Ranged heroes use a wider 1.8 unit radius, ignore the attacker
                                // count and request no melee slot.
                                if (!(Vector3.Distance(motherBrain.enemyScripts[i].myTransform.position, myTransform.position) >= 1.8f)
                                    && !(motherBrain.enemyScripts[i].health <= 0)
                                    && motherBrain.enemyScripts[i].myRenderer.enabled && !motherBrain.enemyScripts[i].invincible)
                                {
                                    myTargetEnemyScript = motherBrain.enemyScripts[i];
                                    myTarget = myTargetEnemyScript.myTransform;
                                    AIState = 2;
                                    actionTimer = 100f;
                                    i = motherBrain.enemyScripts.Length;
                                }
                            }
                            else
                            {
                                i = motherBrain.enemyScripts.Length;
                            }
                        }
                    }
                }
                // While motherBrain.partyFormUp is set, idle heroes are turned to face positive x.
                if (motherBrain.partyFormUp && myTransform.localScale.x != 1)
                {
                    Vector3 flippedScale = myTransform.localScale;
                    flippedScale.x = 1;
                    myTransform.localScale = flippedScale;
                    updateHealthBar(1);
                }
            }
            else if (motherBrain.levelComplete && AIState == 1
                && !(Vector3.Distance(myTransform.position, movementTarget) <= 0.04f))
            {
                // After the level is complete, state 1 walks at plain moveSpeed, with no buff or
                // teleport handling, and snaps exactly onto movementTarget once within 0.04 units.
                // The next call then reaches the arrival branch, which returns the hero to state 0
                // because the level is complete.
                moveVector = movementTarget - myTransform.position;
                moveVector = moveVector.normalized;
                myTransform.position = myTransform.position + moveVector * moveSpeed * Time.deltaTime;
                myAnimation.CrossFade("run", 0.15f);
                run.speed = moveSpeed * runAnimMod;
                if (!(moveVector.x >= 0))
                {
                    if (myTransform.localScale.x != -1)
                    {
                        Vector3 flippedScale = myTransform.localScale;
                        flippedScale.x = -1;
                        myTransform.localScale = flippedScale;
                        updateHealthBar(1);
                    }
                }
                else if (!(moveVector.x < 0))
                {
                    if (myTransform.localScale.x != 1)
                    {
                        Vector3 flippedScale = myTransform.localScale;
                        flippedScale.x = 1;
                        myTransform.localScale = flippedScale;
                        updateHealthBar(1);
                    }
                }
                if (!(Vector3.Distance(myTransform.position, movementTarget) > 0.04f))
                {
                    myTransform.position = movementTarget;
                }
            }
            else if (AIState == 1 && !(Vector3.Distance(myTransform.position, movementTarget) <= 0.07f))
            {
                moveVector = movementTarget - myTransform.position;
                moveVector = moveVector.normalized;
                // A mage with passives[2] teleports instead of walking. The position jumps only
                // once the teleport animation reaches normalizedTime 1. Until then the hero stays
                // in place while the animation plays.
                if (characterClass == CharClass.MAGE && passives[2] != 0)
                {
                    // While the teleport animation is not yet fully weighted, its sound, animation
                    // and two effects are started again at the current position.
                    if (teleport.weight != 1)
                    {
                        mySounds[2].Play();
                        myAnimation.Play("teleport");
                        myEffects[13].activate(myTransform.position, null);
                        myEffects[14].activate(myTransform.position, null);
                    }
                    if (!(moveVector.x >= 0))
                    {
                        if (myTransform.localScale.x != -1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = -1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                    else if (!(moveVector.x < 0))
                    {
                        if (myTransform.localScale.x != 1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = 1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                    if (!(teleport.normalizedTime < 1))
                    {
                        activateColors();
                        myRenderer.material.color = new Color(1f, 1f, 1f);
                        colorSpeed = 2f;
                        myTransform.position = movementTarget;
                        myEffects[15].activate(myTransform.position, null);
                    }
                }
                else if (buffs[16] > 0 || buffs[24] > 0 || !(buffs[17] <= 0))
                {
                    // buffs[16], [24] and [17] all scale movement and the run animation by
                    // buffMagnitudes[16]; for example, moveSpeed 2, magnitude 1.5 and a 0.02 s
                    // frame give 0.06 units. This branch is tested first, so buffs[22] applies
                    // only when none of these three is active.
                    myTransform.position = myTransform.position + moveVector * moveSpeed * Time.deltaTime * motherBrain.buffMagnitudes[16];
                    myAnimation.CrossFade("run", 0.15f);
                    run.speed = moveSpeed * runAnimMod * motherBrain.buffMagnitudes[16];
                    if (!(moveVector.x >= 0))
                    {
                        if (myTransform.localScale.x != -1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = -1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                    else if (!(moveVector.x < 0))
                    {
                        if (myTransform.localScale.x != 1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = 1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                }
                else if (!(buffs[22] <= 0))
                {
                    myTransform.position = myTransform.position + moveVector * moveSpeed * Time.deltaTime * motherBrain.buffMagnitudes[22];
                    myAnimation.CrossFade("run", 0.15f);
                    run.speed = moveSpeed * runAnimMod * motherBrain.buffMagnitudes[22];
                    if (!(moveVector.x >= 0))
                    {
                        if (myTransform.localScale.x != -1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = -1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                    else if (!(moveVector.x < 0))
                    {
                        if (myTransform.localScale.x != 1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = 1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                }
                else
                {
                    myTransform.position = myTransform.position + moveVector * moveSpeed * Time.deltaTime;
                    myAnimation.CrossFade("run", 0.15f);
                    run.speed = moveSpeed * runAnimMod;
                    if (!(moveVector.x >= 0))
                    {
                        if (myTransform.localScale.x != -1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = -1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                    else if (!(moveVector.x < 0))
                    {
                        if (myTransform.localScale.x != 1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = 1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                }
            }
            else if (AIState == 1)
            {
                // On arrival within 0.07 units, the hero plays select and leaves state 1. Ranged
                // and support heroes with a target re-engage in state 2 unless the level is
                // complete; every other case, close-range heroes included, returns to state 0,
                // where the auto-acquire scan can pick a new enemy.
                myAnimation.CrossFade("idle", 0.15f);
                myAnimation.Play("select");
                if (AIType == 1 && myTarget != null
                    || (AIType == 2 && myTarget != null))
                {
                    if (!motherBrain.levelComplete)
                    {
                        AIState = 2;
                    }
                    else
                    {
                        AIState = 0;
                    }
                }
                else
                {
                    AIState = 0;
                }
            }
            else if (AIType == 3 && AIState == 2 && myTarget != null && myTargetEnemyScript != null
                || (AIType == 2 && AIState == 2 && myTarget != null && myTargetEnemyScript != null
                || (AIType == 1 && AIState == 2 && myTarget != null)))
            {
                // Support types (AIType 1) need no enemy script because their target can be an
                // ally. A cleric heals and a bard casts its buff once actionTimer reaches
                // primaryActionCooldown. The cast coroutines are expected to reset actionTimer.
                if (AIType == 1)
                {
                    // Support heroes charge actionTimer every frame, faster under buffs[22], and
                    // turn toward their target. Their facing does not change when both x positions
                    // are equal.
                    if (!(buffs[22] <= 0))
                    {
                        actionTimer += Time.deltaTime * motherBrain.buffMagnitudes[22];
                    }
                    else
                    {
                        actionTimer += Time.deltaTime;
                    }
                    if (!(myTarget.position.x >= myTransform.position.x))
                    {
                        if (myTransform.localScale.x != -1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = -1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                    else if (!(myTarget.position.x <= myTransform.position.x))
                    {
                        if (myTransform.localScale.x != 1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = 1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                    // Only clerics and bards cast from this branch; any other class with AIType 1
                    // just keeps charging actionTimer and facing its target.
                    if (!(actionTimer < primaryActionCooldown) && characterClass == CharClass.CLERIC)
                    {
                        StartCoroutine_Auto(castHeal(myTarget));
                    }
                    else if (!(actionTimer < primaryActionCooldown) && characterClass == CharClass.BARD)
                    {
                        StartCoroutine_Auto(castBardBuff(myTarget));
                    }
                    // Returns to idle once the basic attack animation is 90% through.
                    if (!(basicAction.normalizedTime < 0.9f))
                    {
                        myAnimation.CrossFade("idle", 0.15f);
                    }
                }
                else if (AIType == 2 && !(myTargetEnemyScript.health <= 0))
                {
                    if (!(buffs[22] <= 0))
                    {
                        actionTimer += Time.deltaTime * motherBrain.buffMagnitudes[22];
                    }
                    else
                    {
                        actionTimer += Time.deltaTime;
                    }
                    if (!(myTarget.position.x >= myTransform.position.x))
                    {
                        if (myTransform.localScale.x != -1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = -1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                    else if (!(myTarget.position.x <= myTransform.position.x))
                    {
                        if (myTransform.localScale.x != 1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = 1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                    // A ranged hero fires once actionTimer reaches primaryActionCooldown: a
                    // necromancer shoots an arrow, and every other class casts a fireball.
                    if (!(actionTimer < primaryActionCooldown))
                    {
                        if (characterClass == CharClass.NECROMANCER)
                        {
                            StartCoroutine_Auto(shootArrow(myTarget));
                            // A necromancer shares its target with its pet, but only if the pet is idle,
                            // so the pet's own choice isn't overridden.
                            if (petScript != null && petScript.myTarget == null)
                            {
                                petScript.myTarget = myTarget;
                                petScript.myTargetEnemyScript = myTargetEnemyScript;
                            }
                        }
                        else
                        {
                            StartCoroutine_Auto(castFireball(myTarget));
                        }
                    }
                    if (!(basicAction.normalizedTime < 0.9f))
                    {
                        myAnimation.CrossFade("idle", 0.15f);
                    }
                }
                else if (AIType == 2 && !(myTargetEnemyScript.health > 0))
                {
                    // A dead target is dropped and the hero goes back to state 0, where the scan
                    // can choose a new target on its next 0.5 s tick.
                    myTarget = null;
                    myTargetEnemyScript = null;
                    AIState = 0;
                    myAnimation.CrossFade("idle", 0.2f);
                }
                else if (AIType == 3 && !(myTargetEnemyScript.health <= 0))
                {
                    // Close-range attack speed uses the first active buff in this order: buffs[17]
                    // with its magnitude, buffs[16] with a fixed 1.15, then buffs[22] with its
                    // magnitude. For example, with only buffs[16] active, a 0.02 s frame adds
                    // 0.023.
                    if (!(buffs[17] <= 0))
                    {
                        actionTimer += Time.deltaTime * motherBrain.buffMagnitudes[17];
                    }
                    else if (!(buffs[16] <= 0))
                    {
                        actionTimer += Time.deltaTime * 1.15f;
                    }
                    else if (!(buffs[22] <= 0))
                    {
                        actionTimer += Time.deltaTime * motherBrain.buffMagnitudes[22];
                    }
                    else
                    {
                        actionTimer += Time.deltaTime;
                    }
                    // Facing uses the opposite comparison order from the other branches, so when
                    // both x positions are equal the hero turns to face positive x.
                    if (!(myTransform.position.x <= myTarget.position.x))
                    {
                        if (myTransform.localScale.x != -1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = -1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                    else if (!(myTransform.position.x > myTarget.position.x))
                    {
                        if (myTransform.localScale.x != 1)
                        {
                            Vector3 flippedScale = myTransform.localScale;
                            flippedScale.x = 1;
                            myTransform.localScale = flippedScale;
                            updateHealthBar(1);
                        }
                    }
                    // holdAtSlot stops movement toward the slot when the targeted enemy is a melee
                    // enemy aimed at this hero and is already close. Both tests require the enemy
                    // to have a target script.
                    bool holdAtSlot = false;
                    if (myTargetEnemyScript.myTargetScript != null)
                    {
                        // idealEnemyPos is the enemy's own target position plus that target's
                        // meleePositions offset for the enemy's slot. The hero holds when the
                        // enemy is within 0.25 units of that spot.
                        Vector3 idealEnemyPos = myTargetEnemyScript.myTarget.position + myTargetEnemyScript.myTargetScript.meleePositions[myTargetEnemyScript.meleeSlot];
                        float distFromTarget = Vector3.Distance(myTarget.position, myTransform.position);
                        if (myTargetEnemyScript.isMelee && myTargetEnemyScript.myTargetScript == this
                            && !(Vector3.Distance(myTargetEnemyScript.myTransform.position, idealEnemyPos) > 0.25f))
                        {
                            holdAtSlot = true;
                        }
                        else if (myTargetEnemyScript.isMelee && myTargetEnemyScript.myTargetScript == this
                            && !(distFromTarget >= Vector3.Distance(myTransform.position, myTransform.position + meleePositions[myTargetEnemyScript.meleeSlot])))
                        {
                            // The hero also holds when its distance to the target is at most the
                            // length of its own meleePositions offset for the enemy's slot; for
                            // example, an offset of (0.8, 0, 0) holds within 0.8 units.
                            holdAtSlot = true;
                        }
                    }
                    // movementTarget is recomputed every frame from the target's current position,
                    // so the hero follows a moving enemy.
                    findMovementTarget();
                    // Move toward movementTarget only if we're far enough away
                    if (!(Vector3.Distance(myTransform.position, movementTarget) <= 0.07f)
                        && basicAction.weight != 1 && !holdAtSlot && specialAction.weight != 1)
                    {
                        // Movement happens only when the hero is farther than 0.07 units, is not
                        // holding, and neither the basic attack nor the special animation is fully
                        // weighted, so walking never replaces a running attack.
                        moveVector = movementTarget - myTransform.position;
                        moveVector = moveVector.normalized;
                        // The buffs[11] charge ignores moveSpeed and moves at a fixed 9 units per
                        // second, for example 0.18 units in a 0.02 s frame.
                        if (!(buffs[11] <= 0))
                        {
                            myTransform.position = myTransform.position + moveVector * 9f * Time.deltaTime;
                            myAnimation.CrossFade("charge", 0.05f);
                            // Each time more than 0.06 s has accumulated, the next of effects 7, 8
                            // and 9 is spawned in rotation. The counter is forced back into that
                            // range first, because internalIntCounter may hold other values.
                            if (!(internalTimeCounter <= 0.06f))
                            {
                                if (internalIntCounter < 7 || internalIntCounter > 9)
                                {
                                    internalIntCounter = 7;
                                }
                                internalTimeCounter = 0;
                                myEffects[internalIntCounter].activate(myTransform.position, null);
                                internalIntCounter++;
                                if (internalIntCounter > 9)
                                {
                                    internalIntCounter = 7;
                                }
                            }
                            else
                            {
                                internalTimeCounter += Time.deltaTime;
                            }
                        }
                        else if (buffs[16] > 0 || buffs[24] > 0 || !(buffs[17] <= 0))
                        {
                            myTransform.position = myTransform.position + moveVector * moveSpeed * Time.deltaTime * motherBrain.buffMagnitudes[16];
                            myAnimation.CrossFade("run", 0.1f);
                            // A negative run speed plays the run animation backwards when the hero
                            // moves against its facing, for example facing positive x (scale 1)
                            // while moveVector.x is negative.
                            if (myTransform.localScale.x == 1 && !(moveVector.x >= 0))
                            {
                                run.speed = -moveSpeed * runAnimMod * motherBrain.buffMagnitudes[16];
                            }
                            else if (myTransform.localScale.x == -1 && !(moveVector.x <= 0))
                            {
                                run.speed = -moveSpeed * runAnimMod * motherBrain.buffMagnitudes[16];
                            }
                            else
                            {
                                run.speed = moveSpeed * runAnimMod * motherBrain.buffMagnitudes[16];
                            }
                        }
                        else if (!(buffs[22] <= 0))
                        {
                            myTransform.position = myTransform.position + moveVector * moveSpeed * Time.deltaTime * motherBrain.buffMagnitudes[22];
                            myAnimation.CrossFade("run", 0.1f);
                            if (myTransform.localScale.x == 1 && !(moveVector.x >= 0))
                            {
                                run.speed = -moveSpeed * runAnimMod * motherBrain.buffMagnitudes[22];
                            }
                            else if (myTransform.localScale.x == -1 && !(moveVector.x <= 0))
                            {
                                run.speed = -moveSpeed * runAnimMod * motherBrain.buffMagnitudes[22];
                            }
                            else
                            {
                                run.speed = moveSpeed * runAnimMod * motherBrain.buffMagnitudes[22];
                            }
                        }
                        else
                        {
                            myTransform.position = myTransform.position + moveVector * moveSpeed * Time.deltaTime;
                            myAnimation.CrossFade("run", 0.1f);
                            if (myTransform.localScale.x == 1 && !(moveVector.x >= 0))
                            {
                                run.speed = -moveSpeed * runAnimMod;
                            }
                            else if (myTransform.localScale.x == -1 && !(moveVector.x <= 0))
                            {
                                run.speed = -moveSpeed * runAnimMod;
                            }
                            else
                            {
                                run.speed = moveSpeed * runAnimMod;
                            }
                        }
                    }
                    else if (!(actionTimer < primaryActionCooldown) && !(basicAction.weight <= 0)
                        && !(Vector3.Distance(myTransform.position, movementTarget) <= 0.75f))
                    {
                        // This is reached only when the hero is not moving. If the action is ready
                        // but a basic attack is still weighted and the slot is more than 0.75
                        // units away, the hero idles instead of attacking again.
                        myAnimation.CrossFade("idle", 0.3f);
                    }
                    else if (!(actionTimer < primaryActionCooldown))
                    {
                        // Otherwise a ready action starts processAction from wherever the hero
                        // stands.
                        StartCoroutine_Auto(processAction());
                    }
                    else if (!(run.weight <= 0))
                    {
                        // A hero left running while not moving and not ready fades to idle.
                        myAnimation.CrossFade("idle", 0.3f);
                    }
                    // Either attack animation past 85% fades to idle, whichever branch above ran.
                    if (basicAction.normalizedTime >= 0.85f || specialAction.normalizedTime >= 0.85f)
                    {
                        myAnimation.CrossFade("idle", 0.15f);
                    }
                }
                else if (AIType == 3 && !(myTargetEnemyScript.health > 0))
                {
                    // A dead close-range target is dropped and movementTarget is pinned, so the
                    // hero stops where it is.
                    myTarget = null;
                    myTargetEnemyScript = null;
                    AIState = 0;
                    movementTarget = myTransform.position;
                }
            }
            else if (AIState == 2 && myTarget == null
                || AIState == 2 && myTargetEnemyScript == null)
            {
                // State 2 without a target transform, or without an enemy script, resets to state
                // 0 with an immediate idle. This catches support heroes whose target vanished, and
                // close-range or ranged heroes missing only the enemy script.
                myTarget = null;
                myTargetEnemyScript = null;
                AIState = 0;
                myAnimation.Play("idle");
            }
            else if (AIState == 3)
            {
                // The hero moves toward pounceDestination at pounceSpeed while pounceTimer is
                // positive, and pounceAttack starts on the frame the timer reaches zero. Once the
                // timer is at zero, this branch does nothing further.
                moveVector = pounceDestination - myTransform.position;
                moveVector = moveVector.normalized;
                if (!(pounceTimer <= 0))
                {
                    myTransform.position = myTransform.position + moveVector * pounceSpeed * Time.deltaTime;
                    pounceTimer -= Time.deltaTime;
                    if (!(pounceTimer > 0))
                    {
                        StartCoroutine_Auto(pounceAttack());
                    }
                }
            }
        }
        if (AIState != 1)
        {
            movementTarget = myTransform.position;
        }
    }

    /// <summary>
    /// Computes the close-range destination: the target's position plus the target enemy's
    /// meleePositions offset for meleeSlot, clamped into the arena. It reads myTarget,
    /// myTargetEnemyScript and meleeSlot without null checks, so it needs all three set, as they
    /// are in the AIType 3 branch that calls it.
    /// </summary>
    public virtual void findMovementTarget()
    {
        movementTarget = myTarget.position + myTargetEnemyScript.meleePositions[meleeSlot];
        // z is clamped between motherBrain.floor and motherBrain.cieling. The floor check comes
        // last, so the floor wins if the two bounds cross.
        if (!(movementTarget.z <= motherBrain.cieling))
        {
            movementTarget.z = motherBrain.cieling;
        }
        // x is kept 0.3 units inside a symmetric edge; for example, edge 5 limits x to [-4.7,
        // 4.7], so a slot position at 5.2 becomes 4.7.
        if (!(movementTarget.x <= motherBrain.edge - 0.3f))
        {
            movementTarget.x = motherBrain.edge - 0.3f;
        }
        if (!(movementTarget.x >= -motherBrain.edge + 0.3f))
        {
            movementTarget.x = -motherBrain.edge + 0.3f;
        }
        if (!(movementTarget.z >= motherBrain.floor))
        {
            movementTarget.z = motherBrain.floor;
        }
    }

    /// <summary>
    /// Counts down the three special cooldown slots, faster by buffMagnitudes[18] while buffs[18]
    /// is active. Slots already at zero are skipped, so the ready notification fires only on the
    /// frame a slot crosses zero.
    /// </summary>
    public virtual void handleCooldowns()
    {
        int i = 0;
        for (i = 0; i < 3; i++)
        {
            if (!(remainingCooldowns[i] <= 0))
            {
                if (!(buffs[18] <= 0))
                {
                    remainingCooldowns[i] = remainingCooldowns[i] - Time.deltaTime * motherBrain.buffMagnitudes[18];
                }
                else
                {
                    remainingCooldowns[i] = remainingCooldowns[i] - Time.deltaTime;
                }
                // A slot that overshoots is clamped to 0; for example, 0.01 s remaining minus a
                // 0.02 s frame gives -0.01, which is stored as 0.
                if (!(remainingCooldowns[i] > 0))
                {
                    remainingCooldowns[i] = 0;
                    // Slot i plays action bar animation tap1, tap2 or tap3 and flashes its icon.
                    // This happens only for the leader, and not while specials are disabled or the
                    // UI is frozen; the cooldown still reaches zero either way.
                    if (!motherBrain.disableSpecials
                        && motherBrain.leaderScript == this
                        && !motherBrain.freezeUI)
                    {
                        if (i == 0)
                        {
                            motherBrain.actionBarAnimation.Play("tap1");
                        }
                        else if (i == 1)
                        {
                            motherBrain.actionBarAnimation.Play("tap2");
                        }
                        else if (i == 2)
                        {
                            motherBrain.actionBarAnimation.Play("tap3");
                        }
                        // flashIcon[i] is cleared 0.25 s later by clearIconFlash, which runs as
                        // its own coroutine so this loop keeps going.
                        motherBrain.flashIcon[i] = true;
                        StartCoroutine_Auto(clearIconFlash(i));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears a slot's icon flash after a 0.25 s wait. If specials were disabled during the wait,
    /// the flag is left as it is.
    /// </summary>
    public virtual IEnumerator clearIconFlash(int slot)
    {
        yield return new WaitForSeconds(0.25f);
        if (!motherBrain.disableSpecials)
        {
            motherBrain.flashIcon[slot] = false;
        }
        yield break;
    }
}
