/*
 * Keeps track of which enemies stand in melee slots around a party member, and runs that member's
 * per-frame knockback sliding, buff timers and heal-over-time ticks. It also resets the AI state
 * after actions, works out damage and crit multipliers, and drives the death and heal-cast
 * coroutines. Enemies call requestPosition when they close in and purgePosition when they leave.
 * Both methods share the attackers count and the six-entry meleeOccupants array, and they rewrite
 * an occupant's meleeSlot whenever they move it, so that enemy's later purge clears the right
 * index. Health changes from heals, drains and HOT ticks are capped at maxHealth and followed by
 * updateHealthBar(0). Much of the behaviour is set by motherBrain's buff tables and level state.
 */
using UnityEngine;
using System.Collections;

public partial class PartyMember : MonoBehaviour {
  
  /// <summary>
  /// Increments attackers before choosing, so the branch taken depends on how many enemies will be
  /// engaged once this one is added. Slots 0 and 1 are the single spots on the lower-x and higher-x
  /// side. When a second enemy comes to a filled side, the first moves to 2 (left) or 4 (right) and
  /// the newcomer takes 3 or 5. The returned index is the asker's slot; moved enemies get their new
  /// meleeSlot written here.
  /// </summary>
  public virtual int requestPosition(int preferBack, EnemyScript whosAsking) {  // Param is optional. Defaults to 1. This code only deals with melee units. 0 = front, 1 = back
    attackers++;
    int finalSlotNumber;
    
    // Only the asker's x against this unit's x decides the side. Example: this unit at x=2 and the
    // enemy at x=0.5 gives slot 0.
    if (attackers == 1) {
      if (whosAsking.myTransform.position.x < myTransform.position.x) {
        meleeOccupants[0] = whosAsking;
        finalSlotNumber = 0;
      }
      else {
        meleeOccupants[1] = whosAsking;
        finalSlotNumber = 1;
      }
    }
    else if (attackers == 2) {
      // With preferBack 1, the asker takes whichever near slot is still free, whatever its
      // position.
      if ((preferBack == 1) && (meleeOccupants[0])) {
        meleeOccupants[1] = whosAsking;
        finalSlotNumber = 1;
      }
      else if ((preferBack == 1) && (meleeOccupants[1])) {
        meleeOccupants[0] = whosAsking;
        finalSlotNumber = 0;
      }
      else if ((whosAsking.myTransform.position.x < myTransform.position.x) && (!meleeOccupants[0])) {
        meleeOccupants[0] = whosAsking;
        finalSlotNumber = 0;
      }
      else if ((whosAsking.myTransform.position.x >= myTransform.position.x) && (!meleeOccupants[1])) {
        meleeOccupants[1] = whosAsking;
        finalSlotNumber = 1;
      }
      else if ((whosAsking.myTransform.position.x < myTransform.position.x) && (meleeOccupants[0])) {    // Must shift in order to appropriately add the new enemy
        meleeOccupants[2] = meleeOccupants[0];
        meleeOccupants[0] = null;
        meleeOccupants[2].meleeSlot = 2;
        meleeOccupants[3] = whosAsking;
        finalSlotNumber = 3;
      }
      else if ((whosAsking.myTransform.position.x >= myTransform.position.x) && (meleeOccupants[1])) {  // Must shift in order to appropriately add the new enemy
        meleeOccupants[4] = meleeOccupants[1];
        meleeOccupants[1] = null;
        meleeOccupants[4].meleeSlot = 4;
        meleeOccupants[5] = whosAsking;
        finalSlotNumber = 5;
      }
      else finalSlotNumber = 0;
    }
    else if (attackers == 3) {
      // A full left pair means the only open spot is near slot 1, and the same holds in reverse on
      // the next check.
      if ((meleeOccupants[2]) && (meleeOccupants[3])) {
        meleeOccupants[1] = whosAsking;
        finalSlotNumber = 1;
      }
      else if ((meleeOccupants[4]) && (meleeOccupants[5])) {
        meleeOccupants[0] = whosAsking;
        finalSlotNumber = 0;
      }
      else if ((myTransform.localScale.x > 0) && (preferBack == 1)) { // Must shift in order to appropriately add the new enemy
        meleeOccupants[4] = meleeOccupants[1];
        meleeOccupants[1] = null;
        meleeOccupants[4].meleeSlot = 4;
        meleeOccupants[5] = whosAsking;
        finalSlotNumber = 5;
      }
      else if ((myTransform.localScale.x < 0) && (preferBack == 1)) { // Must shift in order to appropriately add the new enemy
        meleeOccupants[2] = meleeOccupants[0];
        meleeOccupants[0] = null;
        meleeOccupants[2].meleeSlot = 2;
        meleeOccupants[3] = whosAsking;
        finalSlotNumber = 3;
      }
      else if (whosAsking.myTransform.position.x < myTransform.position.x) {  // Must shift in order to appropriately add the new enemy
        meleeOccupants[2] = meleeOccupants[0];
        meleeOccupants[0] = null;
        meleeOccupants[2].meleeSlot = 2;
        meleeOccupants[3] = whosAsking;
        finalSlotNumber = 3;
      }
      else if (whosAsking.myTransform.position.x >= myTransform.position.x) { // Must shift in order to appropriately add the new enemy
        meleeOccupants[4] = meleeOccupants[1];
        meleeOccupants[1] = null;
        meleeOccupants[4].meleeSlot = 4;
        meleeOccupants[5] = whosAsking;
        finalSlotNumber = 5;
      }
      else finalSlotNumber = 0;
    }
    else if (attackers == 4) {
      // Fourth attacker: whichever near slot still holds a single enemy is split into a pair, and
      // slot 0 is checked first.
      if (meleeOccupants[0]) {
        meleeOccupants[2] = meleeOccupants[0];
        meleeOccupants[0] = null;
        meleeOccupants[2].meleeSlot = 2;
        meleeOccupants[3] = whosAsking;
        finalSlotNumber = 3;
      }
      else if (meleeOccupants[1]) {
        meleeOccupants[4] = meleeOccupants[1];
        meleeOccupants[1] = null;
        meleeOccupants[4].meleeSlot = 4;
        meleeOccupants[5] = whosAsking;
        finalSlotNumber = 5;
      }
      else finalSlotNumber = 0;
    }
    else {
      // Fifth and later attackers are counted in attackers but never placed in the array.
      finalSlotNumber = 0;
    }
  
    return finalSlotNumber;
  }
  
  /// <summary>
  /// Decrements attackers and clears the slot, then folds any pair that has lost one member back
  /// into its near slot. Example: enemies in 2 and 3, and 3 leaves; the one in 2 moves to 0 and its
  /// meleeSlot becomes 0.
  /// </summary>
  public virtual void purgePosition(int whichSlot) {
    attackers--;
    meleeOccupants[whichSlot] = null;

    // When a pair is full or empty nothing moves. The right side is checked separately below, so
    // both sides can fold in one call.
    if ((meleeOccupants[2]) && (!meleeOccupants[3])) {
      meleeOccupants[0] = meleeOccupants[2];
      meleeOccupants[0].meleeSlot = 0;
      meleeOccupants[2] = null;
    }
    else if ((meleeOccupants[3]) && (!meleeOccupants[2])) {
      meleeOccupants[0] = meleeOccupants[3];
      meleeOccupants[0].meleeSlot = 0;
      meleeOccupants[3] = null;
    }
    if ((meleeOccupants[4]) && (!meleeOccupants[5])) {
      meleeOccupants[1] = meleeOccupants[4];
      meleeOccupants[1].meleeSlot = 1;
      meleeOccupants[4] = null;
    }
    else if ((meleeOccupants[5]) && (!meleeOccupants[4])) {
      meleeOccupants[1] = meleeOccupants[5];
      meleeOccupants[1].meleeSlot = 1;
      meleeOccupants[5] = null;
    }
  }
  
  /// <summary>
  /// Per-frame knockback. Each axis is clamped first: x to ±(edge − 1.2) and z to between floor +
  /// .5 and cieling. Only a velocity component still pushing outward is zeroed, so a push back
  /// inward keeps working.
  /// </summary>
  public virtual void animateSliding() {
    if ((myTransform.position.x >= motherBrain.edge - 1.2f) && (slideVector.x > 0)) {
      slideVector.x = 0;
      myTransform.position = new Vector3(motherBrain.edge - 1.2f, myTransform.position.y, myTransform.position.z);
    }
    else if ((myTransform.position.x <= -(motherBrain.edge - 1.2f)) && (slideVector.x < 0)) {
      slideVector.x = 0;
      myTransform.position = new Vector3(-(motherBrain.edge - 1.2f), myTransform.position.y, myTransform.position.z);
    }
    
    if ((myTransform.position.z >= motherBrain.cieling) && (slideVector.z > 0)) {
      slideVector.z = 0;
      myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, motherBrain.cieling);
    }
    else if ((myTransform.position.z <= motherBrain.floor + .5f) && (slideVector.z < 0)) {
      slideVector.z = 0;
      myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, motherBrain.floor + .5f);
    }
    
    if ((Mathf.Abs(slideVector.x) > 0) || (Mathf.Abs(slideVector.z) > 0)) {
      // Displacement scales with myWeight. The Lerp toward zero keeps (1 −
      // deltaTime·frictionConstant) of the velocity each frame. Example: deltaTime .02 and
      // frictionConstant 5 keep 90%.
      myTransform.position += slideVector * Time.deltaTime * myWeight;
      slideVector = Vector3.Lerp(slideVector, new Vector3(0, 0, 0), (Time.deltaTime * frictionConstant));
    }
    
    // The decay only approaches zero, so tiny components are snapped to 0 to end the slide and
    // skip the move branch.
    if (Mathf.Abs(slideVector.x) <= 0.005f) slideVector.x = 0;
    if (Mathf.Abs(slideVector.z) <= 0.005f) slideVector.z = 0;
  }
  
  public virtual void handleBuffs() {
    // While buffColor differs from the neutral grey (.25, .25, .25), the tint is reapplied every
    // .35 s. Otherwise the timer keeps counting down.
    if ((colorPulseTimer <= 0) && (buffColor != new Color(.25f, .25f, .25f))) {
      colorPulseTimer = .35f;
      colorSpeed = .6f;
      activateColors();
      myRenderer.material.color = buffColor;
    }
    else colorPulseTimer -= Time.deltaTime;
  
    // Every running buff timer loses deltaTime. Indices 12, 19 and 24 also heal each frame while
    // the unit is alive.
    for (int i = 0; i < buffs.Length; i++) {
      if (buffs[i] > 0) {
        buffs[i] -= Time.deltaTime;
      
        // This section handles HOT effects
        if ((i == 12) && (health > 0)) {
          // A bonusHealing of 0 means no multiplier, not zero healing. A nonzero value scales the
          // per-second magnitude. Example: directHealHotMagnitude 8 and bonusHealing 1.5 give 12
          // health per second.
          if (bonusHealing != 0) health += Time.deltaTime * directHealHotMagnitude * bonusHealing;
          else health += Time.deltaTime * directHealHotMagnitude;
          if (health > maxHealth) health = maxHealth;
          updateHealthBar(0);
          
          // The health bar stays visible for at least 2.2 s after each tick. showHealth plays only
          // when the bar goes from hidden to shown.
          if (healthTimer < 2.2f) healthTimer = 2.2f;
          if (!healthVisible) {
            healthVisible = true;
            myAnimation.Play("showHealth");
          }
        }
        else if ((i == 19) && (health > 0)) {
          if (bonusHealing != 0) health += Time.deltaTime * bardHotMagnitude * bonusHealing;
          else health += Time.deltaTime * bardHotMagnitude;
          if (health > maxHealth) health = maxHealth;
          updateHealthBar(0);
          
          if (healthTimer < 2.2f) healthTimer = 2.2f;
          if (!healthVisible) {
            healthVisible = true;
            myAnimation.Play("showHealth");
          }
        }
        else if ((i == 24) && (health > 0)) {
          // This is to show the very faint healing effect that shaman Zakari has.
          if (bonusHealing != 0) health += Time.deltaTime * (maxHealth * .05f) * bonusHealing;
          else health += Time.deltaTime * (maxHealth * .05f);
          // Heals 5% of maxHealth per second. Example: maxHealth 200 gives 10 per second.
          if (health > maxHealth) health = maxHealth;
          updateHealthBar(0);
          
          if (healthTimer < 2.2f) healthTimer = 2.2f;
          if (!healthVisible) {
            healthVisible = true;
            myAnimation.Play("showHealth");
          }
        }
        
        // The tint is reset only when the buff that runs out is mostRecentBuff, so an older buff
        // ending leaves the current colour in place.
        if (buffs[i] <= 0 && i == mostRecentBuff) {
          buffColor = new Color(.25f, .25f, .25f);
        }
      }
    }
  }

  /// <summary>
  /// Clears commandPending and then picks the next state. Having a target gives state 2 with
  /// actionTimer set to 100. Being more than .07 from movementTarget gives state 1. Otherwise the
  /// unit goes idle in state 0. Nothing changes once the level is complete or while AIState is 3.
  /// </summary>
  public virtual void returnToNormal() {
    commandPending = false;
    if ((motherBrain.levelComplete == false) && (AIState != 3)) { // Seems like this case has occurred more than once now. If the Juggernaut wakes up after it is victory-locked or defeat-locked, it can cause a major game freeze.
      if (myTarget != null) {
        AIState = 2;
        actionTimer = 100;
      }
      else if (Vector3.Distance(myTransform.position, movementTarget) > .07f) {
        AIState = 1;
      }
      else {
        AIState = 0;
        myAnimation.CrossFade("idle", .15f);
      }
    }
  }
  
  /// <summary>
  /// Same choice as returnToNormal, but actionTimer is left unchanged when it resumes state 2.
  /// </summary>
  public virtual void returnToNormalFromShot() {
    commandPending = false;
    if ((motherBrain.levelComplete == false) && (AIState != 3)) {
      if (myTarget != null) {
        AIState = 2;
      }
      else if (Vector3.Distance(myTransform.position, movementTarget) > .07f) {
        AIState = 1;
      }
      else {
        AIState = 0;
        myAnimation.CrossFade("idle", .15f);
      }
    }
  }
  
  /// <summary>
  /// Unlike the two methods above, this one does not test AIState against 3, so it also leaves
  /// state 3.
  /// </summary>
  public virtual void returnToNormalFromPounce() {
    commandPending = false;
    if (motherBrain.levelComplete == false) {
      if (myTarget != null) {
        AIState = 2;
        actionTimer = 100;
      }
      else if (Vector3.Distance(myTransform.position, movementTarget) > .07f) {
        AIState = 1;
      }
      else {
        AIState = 0;
        myAnimation.CrossFade("idle", .15f);
      }
    }
  }
  
  /// <summary>
  /// Multiplies 1 by the magnitude of each active factor: this unit's buffs 4 and 13 and the
  /// victim's debuffs 2 and 6. Example: two active factors of 1.2 and 1.5 give 1.8.
  /// </summary>
  public virtual float calculateDamageMultiplier(EnemyScript victim) {
    float finalValue = 1;
    
    if (buffs[4] > 0) finalValue *= motherBrain.buffMagnitudes[4];
    if (victim.debuffs[2] > 0) finalValue *= motherBrain.debuffMagnitudes[2];
    if (victim.debuffs[6] > 0) finalValue *= motherBrain.debuffMagnitudes[6];
    if (buffs[13] > 0) finalValue *= motherBrain.buffMagnitudes[13];
    
    return finalValue;
  }
  
  public virtual void createMyEffects() {
    // Create classic effects
    for (int i = 0; i < myEffectNames.Length; i++) {
      // A prereq of 0 always creates the effect. A prereq of 2 or 3 must equal abilities[1], and 4
      // or 5 must equal abilities[2]. Entries that don't match leave myEffects[i] as it was.
      // myEffects must be at least as long as myEffectNames.
      if (myEffectPrereqs[i] != 0) {
        if ((((myEffectPrereqs[i] == 2) && (abilities[1] == 2)) || ((myEffectPrereqs[i] == 3) && (abilities[1] == 3))) || ((myEffectPrereqs[i] == 4) && (abilities[2] == 4)) || ((myEffectPrereqs[i] == 5) && (abilities[2] == 5))) {
          tempGO = Instantiate(Resources.Load(myEffectNames[i])) as GameObject;
          myEffects[i] = tempGO.GetComponent("EffectScript") as EffectScript;
          myEffects[i].myBoss = this;
        }
      }
      else {
        tempGO = Instantiate(Resources.Load(myEffectNames[i])) as GameObject;
        myEffects[i] = tempGO.GetComponent("EffectScript") as EffectScript;
        myEffects[i].myBoss = this;
      }
    }
  }
  
  /// <summary>
  /// Adds howMuch to a living unit. Only the upper bound is capped.
  /// </summary>
  public virtual void drainLife(float howMuch) {
    if (health > 0) {
      health += howMuch;
      if (health > maxHealth) health = maxHealth;
      updateHealthBar(0);
    }
  }
  
  /// <summary>
  /// Heals 20% of maxHealth to a living unit (maxHealth 150 gives +30). It then starts the Adrenal
  /// Rush buff at its full duration and flashes a red tint.
  /// </summary>
  public virtual void adrenalineRush() {
    if (health > 0) {
      health += (maxHealth * 0.2f);
      if (health > maxHealth) health = maxHealth;
      updateHealthBar(0);
      
      buffs[motherBrain.getBuffIndex("Adrenal Rush")] = motherBrain.buffDurations[motherBrain.getBuffIndex("Adrenal Rush")];
      colorSpeed = .6f;
      activateColors();
      myRenderer.material.color = new Color(.75f, .32f, .32f);
    }
  }
  
  public virtual void returnDamageValue(float damage) {
    // Stores the value for other code to read back later.
    returnedDamage = damage;
  }
  
  public virtual void muteSoundEffects() {
    // Only sets volumes to 0 when sound is disabled, and never restores them.
    if (!motherBrain.DB.soundEnabled) {
      for (int i = 0; i < mySounds.Length; i++)
        mySounds[i].volume = 0;
    }
  }
  
  /// <summary>
  /// Caches the transform, animation and renderer, then attaches the weapon and off-hand to their
  /// bones at a zero local pose. It picks a texture by screen width and starts the run animation.
  /// Fields it sets, such as myTransform and myRenderer, are used directly elsewhere, so it must
  /// run before them.
  /// </summary>
  public virtual void congratsScreenInitialize() {
    // These lines used to be in Start(), which was what caused there to be the weirdo unreferenced missing shader on the clone prefabs.
    myTransform = this.transform;
    myAnimation = this.animation;
    myRenderer = (Renderer)myTransform.Find("geometry").GetComponent(typeof(Renderer));
    // A necromancer has a second geometry renderer that must get the same texture; for any other class
    // it stays null and is skipped below.
    if (characterClass == CharClass.NECROMANCER) myRenderer2 = (Renderer)myTransform.Find("geometry2").GetComponent(typeof(Renderer));  // Grab the empty from the buttoned up squire model, if needed.
    
    mainHandBone = myTransform.Find("arm_l/weapon");
    // offHandBone is assigned only for fighters and rangers. For other classes the off-hand is
    // parented to whatever offHandBone already holds.
    if (characterClass == CharClass.FIGHTER) offHandBone = myTransform.Find("shield");
    else if (characterClass == CharClass.RANGER) offHandBone = myTransform.Find("arm_r/weapon2");
    
    if (myWeapon) {
      myWeapon.parent = mainHandBone;
      myWeapon.localPosition = new Vector3(0, 0, 0);
      myWeapon.localEulerAngles = new Vector3(0, 0, 0);
      myWeaponAnimation = (Animation) myWeapon.GetComponent(typeof(Animation));
    }
    
    if (myOffhand) {
      myOffhand.parent = offHandBone;
      myOffhand.localPosition = new Vector3(0, 0, 0);
      myOffhand.localEulerAngles = new Vector3(0, 0, 0);
    }
    
    // Screens wider than 500 pixels load the full texture. Narrower ones load the name with "Lo"
    // appended.
    if (Screen.width > 500) {
      myRenderer.material.mainTexture = Resources.Load("DynamicTextures/" + myTextureName) as Texture;
      if (myRenderer2 != null) myRenderer2.material.mainTexture = Resources.Load("DynamicTextures/" + myTextureName) as Texture;
    }
    else {
      myRenderer.material.mainTexture = Resources.Load("DynamicTextures/" + myTextureName + "Lo") as Texture;
      if (myRenderer2 != null) myRenderer2.material.mainTexture = Resources.Load("DynamicTextures/" + myTextureName + "Lo") as Texture;
    }
    
    myAnimation.Play("run");
  }
  
  /// <summary>
  /// Returns a damage multiplier of 1 or 2. Random.Range(0, 100) yields 0–99, and rolls up to and
  /// including critChance crit. Example: critChance 25 means rolls 0–25, 26 out of 100.
  /// </summary>
  public virtual int calculateCrit() {
    if (critChance <= 0) return 1;
    if (Random.Range(0, 100) > critChance) return 1;
    else return 2;
  }
  
  public virtual void Main() {
  }
  
  IEnumerator die() {
    // The loop counts only non-null members with health above 0. If none remain, input is
    // disabled, and the levelComplete check starts defeatSequence only once.
    bool areAllMembersDead = true;
    
    for (int i = 0; i < motherBrain.playerScripts.Length; i++) {
      if (motherBrain.playerScripts[i] && (motherBrain.playerScripts[i].health > 0)) areAllMembersDead = false;
    }
    
    if (areAllMembersDead) {
      motherBrain.disableInput = true;
      if (!motherBrain.levelComplete) StartCoroutine(motherBrain.defeatSequence());
      motherBrain.levelComplete = true;
    }
    
    // NEW as of 11/18. Should fix FP bar bugging on player death
    if (motherBrain.leaderScript == this) StartCoroutine(motherBrain.disableActionBar());

    // Clearing every slot and attackers frees this unit's surroundings for enemies to re-path.
    meleeOccupants[0] = null;           // Clear out grid spots for the melee enemies to rush to as soon as they notice this unit has died
    meleeOccupants[1] = null;
    meleeOccupants[2] = null;
    meleeOccupants[3] = null;
    meleeOccupants[4] = null;
    meleeOccupants[5] = null;
    attackers = 0;
    
    gameObject.layer = 11;
    
    myAnimation.Stop();
    myAnimation.Play("hideHealth");
    myAnimation.Play("death");                   // Hopefully this is enough to fool the rest of the script into letting this be a dead unit
    
    blinkingBone.localScale = new Vector3(blinkingBone.localScale.x, 1, blinkingBone.localScale.z);
    // This member may hold a melee slot on its own target enemy. Releasing it lets that enemy's
    // slots fold back.
    if ((myTargetEnemyScript != null) && // NEW - Fixing an exception after the defeat - 5/20/16
        (AIType == 3)) myTargetEnemyScript.purgePosition(meleeSlot);
    
    // After 2 s the body flickers by switching y between 100 and 0 every .06 s, seven times each.
    yield return new WaitForSeconds(2);
    
    myTransform.position = new Vector3(myTransform.position.x, 100, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 0, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 100, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 0, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 100, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 0, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 100, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 0, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 100, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 0, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 100, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 0, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 100, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    myTransform.position = new Vector3(myTransform.position.x, 0, myTransform.position.z);
    
    yield return new WaitForSeconds(.06f);
    
    // The body ends parked at x = 10 with y back at 0.
    myTransform.position = new Vector3(10, myTransform.position.y, myTransform.position.z);
  }
  
  // This coroutine is for displaying the spell effect that Esther has plus enabling it to show a spell cast animation and stuff
  public System.Collections.IEnumerator castHeal(Transform healTarget) {
    // If the target has a PartyMember and is alive, the cast animations start and actionTimer
    // resets. The heal lands .35 s later.
    tempAllyScript = healTarget.GetComponent("PartyMember") as PartyMember;
    if (tempAllyScript) {
      if (tempAllyScript.health > 0) {
        myAnimation.Stop("cast");
        myAnimation.Play("cast");
        myWeaponAnimation.Stop();
        myWeaponAnimation.Play("cast");
        actionTimer = 0;
      }
      
      yield return new WaitForSeconds(.35f);
      
      tempAllyScript = healTarget.GetComponent("PartyMember") as PartyMember;
      // The heal applies only if the caster is still in state 2 after the wait, so a state change
      // during the cast cancels it.
      if ((AIState == 2) && (tempAllyScript.health > 0)) {
        // The (int) cast truncates the amount. Example: power 33 with passives[0] at −1 gives
        // 37.95, which becomes 37.
        if (passives[0] == -1) tempAllyScript.heal((int)(power * 1.15f), this);
        else tempAllyScript.heal((int)power, this);
        if (passives[1] == -1) {
          tempAllyScript.buffs[motherBrain.getBuffIndex("Esther - Heal 'Effective' Heal/HOT")] = motherBrain.buffDurations[motherBrain.getBuffIndex("Esther - Heal 'Effective' Heal/HOT")];
          // The HOT magnitude is power times the HOT buff's magnitude, times Piety's magnitude if
          // the caster has Piety. Purity is used only when Piety is not active.
          if (buffs[motherBrain.getBuffIndex("Piety")] > 0) tempAllyScript.directHealHotMagnitude = power * motherBrain.buffMagnitudes[motherBrain.getBuffIndex("Esther - Heal 'Effective' Heal/HOT")] * motherBrain.buffMagnitudes[motherBrain.getBuffIndex("Piety")];
          else if (buffs[motherBrain.getBuffIndex("Purity")] > 0) tempAllyScript.directHealHotMagnitude = power * motherBrain.buffMagnitudes[motherBrain.getBuffIndex("Esther - Heal 'Effective' Heal/HOT")] * motherBrain.buffMagnitudes[motherBrain.getBuffIndex("Purity")];
          else tempAllyScript.directHealHotMagnitude = power * motherBrain.buffMagnitudes[motherBrain.getBuffIndex("Esther - Heal 'Effective' Heal/HOT")];
        }
        else if (passives[1] == 1) tempAllyScript.buffs[motherBrain.getBuffIndex("Esther - Heal 'Effective' Spirit")] = motherBrain.buffDurations[motherBrain.getBuffIndex("Esther - Heal 'Effective' Spirit")];
        myEffects[0].activate(healTarget.position, healTarget);
        mySounds[1].Play();
        // With passives[3] at 1, healing someone else also heals the caster for half of power.
        if ((passives[3] == 1) && (healTarget != myTransform)) {
          heal((int)(power * .5f), this);
          myEffects[1].activate(myTransform.position, myTransform);
        }
        if (passives[0] == 1) {
          for (int j = 0; j < motherBrain.playerScripts.Length; j++) {
            // Splash heals 30% of power to living members within 2.5 units of the target. The
            // target itself is excluded so it isn't healed twice.
            if (motherBrain.playerScripts[j] && (motherBrain.playerScripts[j].health > 0) && (Vector3.Distance(motherBrain.playerScripts[j].myTransform.position, healTarget.position) <= 2.5f) && (motherBrain.playerScripts[j].myTransform != healTarget)) motherBrain.playerScripts[j].heal((int)(.3f * power), this);
          }
        }
      }
      else if ((AIState == 2) && (tempAllyScript.health <= 0)) {
        // The target died during the cast, so the caster drops it and goes idle.
        AIState = 0;
        myAnimation.CrossFade("idle", .25f);
        myTarget = null;
      }
    }
    else {
      // With no PartyMember on the target, the caster goes idle at once, without the wait.
      myTarget = null;
      AIState = 0;
      myAnimation.Play("idle");
    }
  }
}
