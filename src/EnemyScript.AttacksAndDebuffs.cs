/*
 * Runs one enemy's attacks, heals, stun, taunt targeting and debuff ticking, all against the four
 * slots of motherBrain.playerScripts. Most attacks are coroutines that follow the same pattern.
 * Each restarts the "attack" clip, zeroes actionTimer and waits. It then checks again that the
 * enemy and its target are still in the expected state before it deals damage or spawns effects.
 * Several of them hand control back to the rest of the AI by writing AIState or by rerolling
 * specialMoves timers. Loops use the class field i as their counter, so they share it with other
 * members.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

public partial class EnemyScript : MonoBehaviour
{
    /// <summary>
    /// Heavy punch. The 0.5 s tail always runs, hit or not, and ends with acquireRandomTarget and
    /// AIState 4.
    /// </summary>
    public virtual IEnumerator omegaPunch()
    {
        flash();
        mySounds[9].Play();
        myAnimation.Stop("attack");
        myAnimation.Play("attack");
        actionTimer = 0;
        yield return new WaitForSeconds(meleeOffset);
        // The recheck after the wind-up cancels the hit if the target is gone, AIState changed,
        // this enemy died, or the attack state in basicAction was blended down or paused during
        // the wait.
        if ((myTarget && myTargetScript && AIState == 0 && (health > 0) && basicAction.weight == 1 && basicAction.speed != 0))
        {
            mySounds[10].Play();
            motherBrain.cameraShaker.Play("shake");
            Vector3 direction = (myTarget.position - myTransform.position).normalized;
            // Knockback is 33 times a normal hit's impactForce; damage is double power.
            myTargetScript.takeDamage(power*2, (direction*impactForce)*33, this);
            // A target that was fighting back loses its lock on this enemy. Its melee slot is
            // released first, while meleeSlot still names it, and then its AI is reset to state 0.
            if ((myTargetScript.myTarget == myTransform))
            {
                purgePosition(myTargetScript.meleeSlot);
                myTargetScript.myTarget = null;
                myTargetScript.myTargetEnemyScript = null;
                myTargetScript.AIState = 0;
            }
            myEffects[4].activate(myTarget.position + new Vector3(0, 0, -0.05f), (Transform) null);
            // Only a landed punch rerolls the specialMoves[1] cooldown, within its min and max.
            specialMoves[1].timer = UnityEngine.Random.Range(specialMoves[1].cooldownMin, specialMoves[1].cooldownMax);
        }
        yield return new WaitForSeconds((float) 0.5);
        acquireRandomTarget();
        AIState = 4;
    }
    public virtual IEnumerator enragedMeleeAttack()
    {
        myAnimation.Stop("attack");
        myAnimation.Play("attack");
        actionTimer = 0;
        yield return new WaitForSeconds(meleeOffset);
        // Needs AIState 3, where the other attacks need 0, so the hit only lands if the enemy is
        // still in that state after meleeOffset.
        if ((myTarget && AIState == 3 && (health > 0) && basicAction.weight == 1 && basicAction.speed != 0))
        {
            // Integer Random.Range excludes the upper bound, so the sound index runs from 0 to
            // totalMeleeSounds - 1. The pitch is jittered so repeated hits differ.
            int randomMeleeSound = UnityEngine.Random.Range(0, totalMeleeSounds);
            mySounds[randomMeleeSound].pitch = UnityEngine.Random.Range(0.9f, 1.1f);
            mySounds[randomMeleeSound].Play();
            Vector3 direction = (myTarget.position - myTransform.position).normalized;
            myTargetScript.takeDamage(power*3, direction*impactForce, this);
            myEffects[0].activate(myTarget.position + new Vector3(0, 0, -0.05f), (Transform) null);
        }
    }
    public virtual IEnumerator rangedAttack()
    {
        myAnimation.Stop("attack");
        myAnimation.Play("attack");
        actionTimer = 0;
        yield return new WaitForSeconds(meleeOffset);
        // The projectile starts half a unit in front of the enemy. With localScale.x = -1 (facing
        // right), the offset is -(-1)*0.5 = +0.5 on x, and myTarget is passed along as the
        // effect's target.
        if ((myTarget && AIState == 0 && (health > 0) && basicAction.weight == 1 && basicAction.speed != 0)) myEffects[0].activate(myTransform.position + new Vector3((-myTransform.localScale.x)*0.5f, 0, 0), myTarget);
    }
    public virtual IEnumerator castHeal()
    {
        // Mana is spent before the wait, so it is lost even when the heal is cancelled by the
        // recheck below.
        mana--;
        myAnimation.Stop("attack");
        myAnimation.Play("attack");
        actionTimer = 0;
        colorSpeed = 1.5f;
        activateColors();
        myRenderer.material.color = new Color(0.8f, 0.8f, 0.8f);
        yield return new WaitForSeconds(meleeOffset);
        // Skips the heal if the heal target died or left, or if this caster died or left state 0
        // during the wind-up.
        if ((myHealTarget && AIState == 0 && (myHealTarget.health > 0) && basicAction.weight == 1 && health > 0 && basicAction.speed != 0))
        {
            myHealTarget.heal(power, this);
            myEffects[0].activate(myHealTarget.myTransform.position, myHealTarget.myTransform);
            mySounds[0].Play();
        }
    }
    /// <summary>
    /// Applies a heal to this enemy, scaled by the healer's debuffs[14] and then by this enemy's
    /// debuffs[17]. Each scaling truncates to int. For example, 10 at magnitude 0.5 gives 5, and 5
    /// at 0.5 gives 2.
    /// </summary>
    public virtual void heal(int healAmount, EnemyScript whoHealedMe)
    {
        colorSpeed = 0.7f;
        activateColors();
        Color healColor = myRenderer.material.color;
        healColor.g = 0.5f;
        myRenderer.material.color = healColor;
        if ((whoHealedMe.debuffs[14] > 0)) healAmount = (int) (healAmount*motherBrain.debuffMagnitudes[14]);
        if ((debuffs[17] > 0)) healAmount = (int) (healAmount*motherBrain.debuffMagnitudes[17]);
        // A dead enemy (health 0 or below) gains nothing, so a heal never revives. The result is
        // then capped at maxHealth.
        if ((health > 0)) health += healAmount;
        if (health > maxHealth) health = maxHealth;
        // Shows the health bar for 2.6 s, playing the show animation only if the bar was hidden.
        healthTimer = 2.6f;
        if (!healthVisible)
        {
            healthVisible = true;
            myAnimation.Play("showHealth");
        }
        updateHealthBar(0);
    }
    /// <summary>
    /// Ticks every active debuff timer down by Time.deltaTime, so it expects one call per frame.
    /// The damage-over-time indexes drain health at their own magnitude per second.
    /// </summary>
    public virtual void handleDebuffs()
    {
        // The grey (0.25, 0.25, 0.25) means no debuff tint. Any other debuffColor is reapplied
        // each call unless ignoreDebuffColor is set.
        if (debuffColor != new Color(0.25f, 0.25f, 0.25f) && !ignoreDebuffColor)
        {
            activateColors();
            myRenderer.material.color = debuffColor;
        }
        // Only timers above 0 are touched, so an expired debuff costs nothing and its expiry below
        // fires once.
        for (i = 0; i < Extensions.get_length((System.Array) debuffs); i++) if ((debuffs[i] > 0))
        {
            debuffs[i] = debuffs[i] - Time.deltaTime;
            if (i == 0)
            {
                // Damage over time is clamped to 0.1, so it can bring health low but never kill.
                health -= Time.deltaTime*poisonMagnitude;
                if (health <= 0) health = 0.1f;
                updateHealthBar(0);
                // Keeps the health bar up for at least 2.2 s while the drain lasts. A longer timer
                // left by a heal is not shortened.
                if (healthTimer < 2.2f) healthTimer = 2.2f;
                if (!healthVisible)
                {
                    healthVisible = true;
                    myAnimation.Play("showHealth");
                }
            }
            else if (i == 8)
            {
                health -= Time.deltaTime*meteorDotMagnitude;
                if (health <= 0) health = 0.1f;
                updateHealthBar(0);
                if (healthTimer < 2.2f) healthTimer = 2.2f;
                if (!healthVisible)
                {
                    healthVisible = true;
                    myAnimation.Play("showHealth");
                }
            }
            else if (i == 9)
            {
                health -= Time.deltaTime*conflagDotMagnitude;
                if (health <= 0) health = 0.1f;
                updateHealthBar(0);
                if (healthTimer < 2.2f) healthTimer = 2.2f;
                if (!healthVisible)
                {
                    healthVisible = true;
                    myAnimation.Play("showHealth");
                }
            }
            else if (i == 12)
            {
                health -= Time.deltaTime*baelDotMagnitude;
                if (health <= 0) health = 0.1f;
                updateHealthBar(0);
                if (healthTimer < 2.2f) healthTimer = 2.2f;
                if (!healthVisible)
                {
                    healthVisible = true;
                    myAnimation.Play("showHealth");
                }
            }
            else if (i == 15)
            {
                health -= Time.deltaTime*plagueDotMagnitude;
                if (health <= 0) health = 0.1f;
                updateHealthBar(0);
                if (healthTimer < 2.2f) healthTimer = 2.2f;
                if (!healthVisible)
                {
                    healthVisible = true;
                    myAnimation.Play("showHealth");
                }
            }
            else if (i == 16)
            {
                health -= Time.deltaTime*rangerDotMagnitude;
                if (health <= 0) health = 0.1f;
                updateHealthBar(0);
                if (healthTimer < 2.2f) healthTimer = 2.2f;
                if (!healthVisible)
                {
                    healthVisible = true;
                    myAnimation.Play("showHealth");
                }
            }
            // The tint resets to neutral grey only when the debuff that set the colour runs out.
            // Expiry of an older debuff leaves the current tint alone.
            if (debuffs[i] <= 0)
                if (i == mostRecentDebuff)
                {
                    debuffColor = new Color(0.25f, 0.25f, 0.25f);
                    colorSpeed = 0.3f;
                }
        }
    }
    /// <summary>
    /// Rerolls its own cooldown at once, turns toward the chosen player, and then lands after 0.2 s
    /// + 0.35 s.
    /// </summary>
    public virtual IEnumerator stun(int stunTarget)
    {
        specialMoves[5].timer = UnityEngine.Random.Range(specialMoves[5].cooldownMin, specialMoves[5].cooldownMax);
        flash();
        // Facing follows the convention that scale.x = -1 faces right. A player to the right gives
        // -1, and one at or left of this enemy gives 1. The health bar is updated only when the
        // scale actually flips.
        if ((motherBrain.playerScripts[stunTarget].myTransform.position.x > myTransform.position.x && myTransform.localScale.x != -1))
        {
            int facing = -1;
            Vector3 scale = myTransform.localScale;
            scale.x = facing;
            myTransform.localScale = scale;
            updateHealthBar(1);
        }
        if ((motherBrain.playerScripts[stunTarget].myTransform.position.x <= myTransform.position.x && myTransform.localScale.x != 1))
        {
            int facing = 1;
            Vector3 scale = myTransform.localScale;
            scale.x = facing;
            myTransform.localScale = scale;
            updateHealthBar(1);
        }
        actionTimer = 0;
        myAnimation.Stop("attack");
        myAnimation.Play("attack");
        yield return new WaitForSeconds(0.2f);
        activateColors();
        colorSpeed = 1.0f;
        myRenderer.material.color = new Color(0.1f, 0.1f, 0.1f);
        mySounds[0].Play();
        yield return new WaitForSeconds((float) 0.35);
        mySounds[2].Play();
        myEffects[2].myTransform.localScale = new Vector3(1, 1, 1);
        myEffects[3].myTransform.localScale = new Vector3(1, 1, 1);
        myEffects[2].activate(motherBrain.playerScripts[stunTarget].myTransform.position,(Transform) null);
        myEffects[3].activate(motherBrain.playerScripts[stunTarget].myTransform.position, (Transform) null);
        // The damage is truncated, so power 10 gives (int)7.5 = 7, and the zero force vector means
        // no knockback.
        motherBrain.playerScripts[stunTarget].takeDamage((int) (power*0.75f),new Vector3(0, 0,0), this);
        // Sets buffs[25] on the player to 5.
        motherBrain.playerScripts[stunTarget].buffs[25] = 5;
        // Holds specialMoves[2] off for at least 6 more seconds, without shortening a longer
        // timer.
        if (specialMoves[2].timer < 6) specialMoves[2].timer = 6;
        AIState = 0;
    }
    /// <summary>
    /// Removes every attacker's hold on this enemy. It empties all 6 melee slots and zeroes
    /// attackers. Each of the 4 players aiming at it loses its target, and each pet aiming at it
    /// has clearTarget called.
    /// </summary>
    public virtual void clearAllAttackers()
    {
        if ((double) myAnimation["hitReact"].speed != 1) myAnimation["hitReact"].speed = (float) 1;
        for (i = 0; i < 6; i++) meleeOccupants[i] = ((PartyMember) null);
        attackers = 0;
        for (i = 0; i < 4; i++)
        {
            if (motherBrain.playerScripts[i] && motherBrain.playerScripts[i].myTarget == myTransform)
            {
                motherBrain.playerScripts[i].myTarget = ((Transform) null);
                motherBrain.playerScripts[i].myTargetEnemyScript = ((EnemyScript) null);
            }
            if ((motherBrain.playerScripts[i] && motherBrain.playerScripts[i].petScript && motherBrain.playerScripts[i].petScript.myTarget == myTransform)) motherBrain.playerScripts[i].petScript.clearTarget();
        }
    }
    /// <summary>
    /// Same as clearAllAttackers, except that only players with AIType 3 drop this enemy as their
    /// target. Pets are cleared whatever their owner's type.
    /// </summary>
    public virtual void clearAllMeleeAttackers()
    {
        if ((double) myAnimation["hitReact"].speed != 1) myAnimation["hitReact"].speed = (float) 1;
        for (i = 0; i < 6; i++) meleeOccupants[i] = ((PartyMember) null);
        attackers = 0;
        for (i = 0; i < 4; i++)
        {
            if (motherBrain.playerScripts[i] && motherBrain.playerScripts[i].AIType == 3 && motherBrain.playerScripts[i].myTarget == myTransform)
            {
                motherBrain.playerScripts[i].myTarget = ((Transform) null);
                motherBrain.playerScripts[i].myTargetEnemyScript = ((EnemyScript) null);
            }
            if ((motherBrain.playerScripts[i] && motherBrain.playerScripts[i].petScript && motherBrain.playerScripts[i].petScript.myTarget == myTransform)) motherBrain.playerScripts[i].petScript.clearTarget();
        }
    }
    public virtual void muteSoundEffects()
    {
        // Only mutes. Nothing here turns the volume back up when sound is enabled again.
        if (!motherBrain.DB.soundEnabled)
        {
            for (i = 0; i < Extensions.get_length((System.Array) mySounds); i++) mySounds[i].volume = (float) 0;
        }
    }
    /// <summary>
    /// Taunt targeting. It finds the first living player, then scans forward for a living player
    /// with strictly higher defense, so ties keep the lower slot.
    /// </summary>
    public virtual void targetHighestArmorPlayer()
    {
        int newTarget = 0;
        int highestDef = -1;
        for (newTarget = 0; newTarget < 4; newTarget++) if (motherBrain.playerScripts[newTarget] && motherBrain.playerScripts[newTarget].health > 0)
        {
            highestDef = newTarget;
            // Setting the counter to 4 ends the loop after the first living player is found.
            newTarget = 4;
        }
        for (newTarget = highestDef; newTarget < 4; newTarget++) if (motherBrain.playerScripts[newTarget] && motherBrain.playerScripts[newTarget].defense > motherBrain.playerScripts[highestDef].defense && motherBrain.playerScripts[newTarget].health > 0) highestDef = newTarget;
        // A melee enemy that has a target switches only if it is tauntable, the new player is a
        // different one with fewer than 4 attackers, and AIState is not -100. The old slot is
        // purged before a new one is requested.
        if ((myTargetScript && isMelee))
        {
            if ((tauntable && myTargetScript != motherBrain.playerScripts[highestDef] && motherBrain.playerScripts[highestDef].attackers < 4 && AIState != -100))
            {
                myTargetScript.purgePosition(meleeSlot);
                myTargetScript = motherBrain.playerScripts[highestDef];
                myTarget = myTargetScript.myTransform;
                meleeSlot = myTargetScript.requestPosition(0, this);
                AIState = 0;
            }
        }
        else if (myTargetScript == ((PartyMember) null) && isMelee && tauntable && motherBrain.playerScripts[highestDef].attackers < 4 && AIState != -100)
        {
            myTargetScript = motherBrain.playerScripts[highestDef];
            myTarget = myTargetScript.myTransform;
            meleeSlot = myTargetScript.requestPosition(0, this);
            AIState = 0;
        }
    }
    /// <summary>
    /// Taunt or roar lasting about 2.1 s, after which control returns to state 0 with a crossfade
    /// to idle.
    /// </summary>
    public virtual IEnumerator laugh()
    {
        mySounds[6].Play();
        myAnimation.Play("laugh");
        flash();
        myEffects[4].activate(myTransform.position + new Vector3(0, 0, -0.05f), (Transform) null);
        motherBrain.cameraShaker.Play("shake");
        yield return new WaitForSeconds(0.6f);
        // Setting cooldownMin equal to cooldownMax makes every later roll of this cooldown return
        // the maximum.
        specialMoves[3].timer = 0;
        specialMoves[3].cooldownMin = specialMoves[3].cooldownMax;
        specialMoves[0].timer = UnityEngine.Random.Range(specialMoves[0].cooldownMin, specialMoves[0].cooldownMax);
        yield return new WaitForSeconds(1.5f);
        AIState = 0;
        myAnimation.CrossFade("idle", 0.2f);
    }
    /// <summary>
    /// Target choice: among living players within 2.5 units, the one with the highest defense wins,
    /// and the first found wins ties. If none is in range, one random slot from 0 to 3 is tried
    /// once. If that slot is empty or dead, nothing fires and AIState is left as it was.
    /// </summary>
    public virtual IEnumerator chargedShot()
    {
        myTarget = null;
        myTargetScript = null;
        for (i = 0; i < 4; i++) if (motherBrain.playerScripts[i] && motherBrain.playerScripts[i].health > 0)
        {
            // This branch runs only once a target is held, and it replaces that target only with a
            // better-defended player who is also in range.
            if (myTargetScript && myTargetScript.defense < motherBrain.playerScripts[i].defense)
            {
                if (Vector3.Distance(motherBrain.playerScripts[i].myTransform.position, myTransform.position) < 2.5f)
                {
                    myTarget = motherBrain.playerScripts[i].myTransform;
                    myTargetScript = motherBrain.playerScripts[i];
                }
            }
            else if (myTarget == null && Vector3.Distance(motherBrain.playerScripts[i].myTransform.position, myTransform.position) < 2.5f)
            {
                myTarget = motherBrain.playerScripts[i].myTransform;
                myTargetScript = motherBrain.playerScripts[i];
            }
        }
        if (myTarget == null)
        {
            randomValue = UnityEngine.Random.Range(0, 4);
            if (motherBrain.playerScripts[randomValue] && motherBrain.playerScripts[randomValue].health > 0)
            {
                myTarget = motherBrain.playerScripts[randomValue].myTransform;
                myTargetScript = motherBrain.playerScripts[randomValue];
            }
        }
        if (myTarget)
        {
            // Faces the target with the same scale.x convention as stun, updating the health bar
            // only on a flip.
            if (myTransform.position.x < myTarget.position.x && myTransform.localScale.x != -1)
            {
                Vector3 scale = myTransform.localScale;
                scale.x = -1;
                myTransform.localScale = scale;
                updateHealthBar(1);
            }
            else if (myTransform.position.x >= myTarget.position.x && myTransform.localScale.x != 1)
            {
                Vector3 scale = myTransform.localScale;
                scale.x = 1;
                myTransform.localScale = scale;
                updateHealthBar(1);
            }
            actionTimer = 0;
            myAnimation.Play("attack");
            yield return new WaitForSeconds(0.2f);
            activateColors();
            colorSpeed = 1.0f;
            myRenderer.material.color = new Color(0.1f, 0.1f, 0.1f);
            mySounds[0].Play();
            yield return new WaitForSeconds(0.35f);
            // The projectile spawns one unit in front of the facing side, at x offset -scale.x,
            // and homes on myTarget.
            myEffects[0].activate(myTransform.position + new Vector3(myTransform.localScale.x*-1, 0, 0), myTarget);
        }
    }
    /// <summary>
    /// Strikes a random point in the arena bounds. x is drawn within plus or minus motherBrain.edge
    /// and z between floor and cieling. The impact lands 0.27 s after the marker appears.
    /// </summary>
    public virtual IEnumerator summonStrike()
    {
        mySounds[3].Play();
        yield return new WaitForSeconds(0.35f);
        myEffects[5].activate(new Vector3(UnityEngine.Random.Range(-motherBrain.edge, motherBrain.edge), 0, UnityEngine.Random.Range(motherBrain.floor, motherBrain.cieling)), (Transform) null);
        yield return new WaitForSeconds(0.27f);
        // Stopping before playing restarts the shake even if one is already running.
        motherBrain.cameraShaker.Stop("shake");
        motherBrain.cameraShaker.Play("shake");
        myEffects[6].activate(myEffects[5].myTransform.position, (Transform) null);
        myEffects[7].activate(myEffects[5].myTransform.position, (Transform) null);
        // Every living player within 1.9 units of the impact takes power damage and is pushed
        // straight away from it at ten times the unit direction.
        for (i = 0; i < 4; i++) if (motherBrain.playerScripts[i] && motherBrain.playerScripts[i].health > 0 && Vector3.Distance(myEffects[6].myTransform.position, motherBrain.playerScripts[i].myTransform.position) <= 1.9f)
        {
            Vector3 pushVector = (motherBrain.playerScripts[i].myTransform.position - myEffects[6].myTransform.position).normalized;
            motherBrain.playerScripts[i].takeDamage(power, pushVector*10, this);
        }
    }
    /// <summary>
    /// Second copy of the strike, using sound 5 and effects 8 to 10 so it can overlap the first
    /// without reusing its effect objects.
    /// </summary>
    public virtual IEnumerator summonSecondStrike()
    {
        mySounds[5].Play();
        yield return new WaitForSeconds(0.35f);
        myEffects[8].activate(new Vector3(UnityEngine.Random.Range(-motherBrain.edge, motherBrain.edge), 0, UnityEngine.Random.Range(motherBrain.floor, motherBrain.cieling)), (Transform) null);
        yield return new WaitForSeconds(0.27f);
        motherBrain.cameraShaker.Stop("shake");
        motherBrain.cameraShaker.Play("shake");
        myEffects[9].activate(myEffects[8].myTransform.position, (Transform) null);
        myEffects[10].activate(myEffects[8].myTransform.position, (Transform) null);
        // Same 1.9-unit blast radius and push as summonStrike, measured from effect 9.
        for (i = 0; i < 4; i++) if (motherBrain.playerScripts[i] && motherBrain.playerScripts[i].health > 0 && Vector3.Distance(myEffects[9].myTransform.position, motherBrain.playerScripts[i].myTransform.position) <= 1.9f)
        {
            Vector3 pushVector = (motherBrain.playerScripts[i].myTransform.position - myEffects[9].myTransform.position).normalized;
            motherBrain.playerScripts[i].takeDamage(power, pushVector*10, this);
        }
    }
}
