/*
 * Coroutines that play out the timed stages of this enemy's special moves. Each one waits with
 * WaitForSeconds between steps, fires pooled effects from myEffects, and plays sounds and camera
 * shakes. They also write AIState, invincible and the specialMoves timers, which other members of
 * the class read. Most of them hand control back by setting AIState to 0, but triggerHunt2 sets 3
 * and triggerRun sets 4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class EnemyScript : MonoBehaviour {
    /// <summary>
    /// Picks a random point inside the arena (x within ±edge, z between floor and cieling) and
    /// marks it with effect 7. After 0.8 s it detonates effect 5 at the marker's position.
    /// </summary>
    IEnumerator triggerPitchwork2() {
        myEffects[7].activate(new Vector3(Random.Range(-motherBrain.edge, motherBrain.edge), 0, Random.Range(motherBrain.floor, motherBrain.cieling)), null);
        yield return new WaitForSeconds(0.8f);

        // Calling Stop before Play restarts the shake from its start, even if a shake is already
        // running.
        motherBrain.cameraShaker.Stop("shake");
        motherBrain.cameraShaker.Play("shake");
        mySounds[6].Play();
        myEffects[5].activate(myEffects[7].myTransform.position, null);
        // Uses the class field i as the loop counter, so the counter is shared with every other
        // member that uses i.
        for (i = 0; i < 4; i++) {
            if (motherBrain.playerScripts[i]) {
                // Skips a player who is dead or more than 1.9 units from the blast. Knockback is
                // the unit vector from the blast to the player times 10, so a player 1 unit along
                // +x is pushed by (10, 0, 0).
                if (motherBrain.playerScripts[i].health <= 0 || Vector3.Distance(myEffects[5].myTransform.position, motherBrain.playerScripts[i].myTransform.position) > 1.9f) continue;
                var knockBackVector = (motherBrain.playerScripts[i].myTransform.position - myEffects[5].myTransform.position).normalized;
                motherBrain.playerScripts[i].takeDamage(power, knockBackVector * 10, this);
            }
        }
    }
    /// <summary>
    /// Same sequence as triggerPitchwork2, but with marker effect 8 and blast effect 6.
    /// </summary>
    IEnumerator triggerPitchwork1() {
        myEffects[8].activate(new Vector3(Random.Range(-motherBrain.edge, motherBrain.edge), 0, Random.Range(motherBrain.floor, motherBrain.cieling)), null);
        yield return new WaitForSeconds(0.8f);

        motherBrain.cameraShaker.Stop("shake");
        motherBrain.cameraShaker.Play("shake");
        mySounds[6].Play();
        myEffects[6].activate(myEffects[8].myTransform.position, null);
        for (i = 0; i < 4; i++) {
            if (motherBrain.playerScripts[i]) {
                if (motherBrain.playerScripts[i].health <= 0 || Vector3.Distance(myEffects[6].myTransform.position, motherBrain.playerScripts[i].myTransform.position) > 1.9f) continue;
                var knockBackVector = (motherBrain.playerScripts[i].myTransform.position - myEffects[6].myTransform.position).normalized;
                motherBrain.playerScripts[i].takeDamage(power, knockBackVector * 10, this);
            }
        }
    }
    IEnumerator triggerStomp2() {
        // Invincible only during the 0.67 s windup. AIState -100 stays set until the move
        // finishes.
        invincible = true;
        AIState = -100;
        myAnimation.Play("stomp");
        yield return new WaitForSeconds(0.67f);

        invincible = false;
        motherBrain.cameraShaker.Play("shake");
        mySounds[6].Play();
        myEffects[5].activate(myTransform.position, null);

        yield return new WaitForSeconds(0.63f);

        specialMoves[3].timer = 0;
        // Pinning cooldownMin to cooldownMax means a later Random.Range over this move's cooldown
        // always yields the maximum.
        specialMoves[3].cooldownMin = specialMoves[3].cooldownMax;

        specialMoves[0].timer = Random.Range(specialMoves[0].cooldownMin, specialMoves[0].cooldownMax);
        AIState = 0;
        myAnimation.CrossFade("idle", 0.2f);
    }
    IEnumerator triggerHunt2() {
        myAnimation.Play("enrage");
        yield return new WaitForSeconds(0.26f);

        motherBrain.cameraShaker.Play("shake");
        // Sets move 2's timer to a fixed 10 instead of rolling it from its cooldown range.
        specialMoves[2].timer = 10;
        mySounds[9].Play();
        myEffects[3].activate(myTransform.position + new Vector3(0, 0, -0.05f), null);

        debuffColor = new Color(0.9f, 0.25f, 0.25f);

        yield return new WaitForSeconds(0.7f);

        // The enemy enters state 3 about 0.96 s after the coroutine starts.
        AIState = 3;
    }
    IEnumerator triggerSpit2(int whichPlayerScript) {
        AIState = -100;
        // Faces the target by flipping localScale.x: -1 when the target is to the right, 1 when it
        // is to the left, and no change when the x values are equal. updateHealthBar(1) is called
        // only when the facing actually changes.
        if (myTransform.position.x < motherBrain.playerScripts[whichPlayerScript].myTransform.position.x) {
            if (myTransform.localScale.x != -1) {
                var scale = myTransform.localScale;
                scale.x = -1;
                myTransform.localScale = scale;
                updateHealthBar(1);
            }
        } else if (myTransform.position.x > motherBrain.playerScripts[whichPlayerScript].myTransform.position.x) {
            if (myTransform.localScale.x != 1) {
                var scale = myTransform.localScale;
                scale.x = 1;
                myTransform.localScale = scale;
                updateHealthBar(1);
            }
        }
        myAnimation.Play("spit");
        yield return new WaitForSeconds(meleeOffset);

        // The shot starts 0.3 units in front of the enemy, because localScale.x * -0.3 gives +0.3
        // when facing right (scale -1). Effect 1 is used when effect 3 sits at z 50, otherwise
        // effect 4, and the target's transform is passed to it.
        if (myEffects[3].myTransform.position.z == 50) myEffects[1].activate(myTransform.position + new Vector3(myTransform.localScale.x * -0.3f, 0, 0), motherBrain.playerScripts[whichPlayerScript].myTransform);
        else myEffects[4].activate(myTransform.position + new Vector3(myTransform.localScale.x * -0.3f, 0, 0), motherBrain.playerScripts[whichPlayerScript].myTransform);
        yield return new WaitForSeconds(0.7f);

        AIState = 0;
        specialMoves[0].timer = Random.Range(specialMoves[0].cooldownMin, specialMoves[0].cooldownMax);
    }
    IEnumerator triggerHit2() {
        myAnimation.Stop("attack");
        myAnimation.Play("attack");
        yield return new WaitForSeconds(meleeOffset);

        mySounds[1].Play();
        // The effects are activated at the old position, before the teleport below moves the
        // enemy.
        myEffects[1].activate(myTransform.position, null);
        myEffects[2].activate(myTransform.position, null);
        // The teleport point is inset from the arena bounds: 0.7 on each x edge, 0.9 above the
        // floor and 0.8 below the ceiling.
        myTransform.position = new Vector3(Random.Range(-motherBrain.edge + 0.7f, motherBrain.edge - 0.7f), 0, Random.Range(motherBrain.floor + 0.9f, motherBrain.cieling - 0.8f));
        colorSpeed = 2;
        activateColors();
        // The material is set to white after activateColors, so the white color is what ends up on
        // the material.
        myRenderer.material.color = new Color(1, 1, 1);
        specialMoves[0].timer = Random.Range(specialMoves[0].cooldownMin, specialMoves[0].cooldownMax);
    }
    IEnumerator triggerWeb2() {
        // The cooldown is rolled before the windup, not after the web fires.
        specialMoves[2].timer = Random.Range(specialMoves[2].cooldownMin, specialMoves[2].cooldownMax);
        yield return new WaitForSeconds(0.4f);

        // The web is skipped if webTarget is null when the 0.4 s wait ends.
        if (webTarget) myEffects[6].activate(myTransform.position, webTarget.myTransform);
        yield return new WaitForSeconds(0.76f);

        AIState = 0;
    }
    IEnumerator triggerBox2() {
        yield return new WaitForSeconds(0.1f);

        mySounds[6].Play();
        motherBrain.cameraShaker.Play("shake");
        myEffects[3].activate(myTransform.position + new Vector3(0, 0.5f, 0), null);

        yield return new WaitForSeconds(0.1f);

        myEffects[4].activate(myTransform.position + new Vector3(0, 0.5f, 0), null);

        yield return new WaitForSeconds(1.13f);

        // If the enemy has died during the 1.33 s sequence, nothing spawns and AIState is left
        // unchanged.
        if (health > 0) {
            var spawned = motherBrain.enemyScripts[6].spawn();
            // activeEnemies counts only the spawns that report success.
            if (spawned == true) motherBrain.activeEnemies++;
            spawned = motherBrain.enemyScripts[12].spawn();
            if (spawned == true) motherBrain.activeEnemies++;
            AIState = 0;
            myAnimation.Play("idle");
            specialMoves[0].timer = Random.Range(specialMoves[0].cooldownMin, specialMoves[0].cooldownMax);
        }
    }
    IEnumerator triggerSpiderAdds() {
        specialMoves[1].timer = Random.Range(specialMoves[1].cooldownMin, specialMoves[1].cooldownMax);
        yield return new WaitForSeconds(0.1f);

        mySounds[9].Play();
        motherBrain.cameraShaker.Play("shake");
        myEffects[3].activate(myTransform.position + new Vector3(0, 0.5f, 0), null);

        yield return new WaitForSeconds(0.1f);

        myEffects[4].activate(myTransform.position + new Vector3(0, 0.5f, 0), null);

        yield return new WaitForSeconds(0.95f);

        // Unlike triggerBox2, this spawns four adds and does not reroll move 0's timer.
        if (health > 0) {
            var spawned = motherBrain.enemyScripts[6].spawn();
            if (spawned == true) motherBrain.activeEnemies++;
            spawned = motherBrain.enemyScripts[7].spawn();
            if (spawned == true) motherBrain.activeEnemies++;
            spawned = motherBrain.enemyScripts[12].spawn();
            if (spawned == true) motherBrain.activeEnemies++;
            spawned = motherBrain.enemyScripts[13].spawn();
            if (spawned == true) motherBrain.activeEnemies++;
            AIState = 0;
            myAnimation.Play("idle");
        }
    }
    IEnumerator triggerRun() {
        mySounds[7].Play();
        yield return new WaitForSeconds(0.95f);

        // After the 0.95 s cue the enemy starts running at speed 2.8, becomes invincible and moves
        // to layer 11. It also gives up its melee slot and drops all targets and attackers.
        specialMoves[2].timer = 0;
        run.speed = 2.8f;
        myAnimation.Play("run");
        AIState = 4;
        invincible = true;
        gameObject.layer = 11;
        // The slot is released while myTargetScript still refers to the target, before that
        // reference is nulled.
        if (myTargetScript) myTargetScript.purgePosition(meleeSlot);
        myTargetScript = null;
        myTarget = null;
        clearAllAttackers();
    }
    IEnumerator triggerBomb() {
        mySounds[8].Play();
        yield return new WaitForSeconds(0.3f);

        // The bomb leaves 0.6 units in front of the enemy, using the same facing sign as the spit
        // shot.
        myEffects[5].activate(myTransform.position + new Vector3(myTransform.localScale.x * -0.6f, 0, 0), null);

        specialMoves[1].timer = 102.6f;
        // Flight speed is chosen so the bomb reaches bombVector in 0.9 s; for example, a distance
        // of 4.5 units gives 5 units per second.
        bombFlightSpeed = Vector3.Distance(myEffects[5].myTransform.position, bombVector) / 0.9f;
        bombLaunchPoint = myEffects[5].myTransform.position;

        yield return new WaitForSeconds(0.65f);

        // The enemy returns to idle only if it is still alive after the throw.
        if (health > 0) {
            AIState = 0;
            myAnimation.Play("idle");
        }
    }
}
