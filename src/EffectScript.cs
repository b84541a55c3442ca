/*
 * A pooled visual effect is placed with activate, then driven each frame by Update until it hides
 * itself by moving to z = 50 and disabling itself. Between those, it can stick to a parent
 * transform, copy an owner's facing, fade through a helper child, or act as a projectile that
 * homes on its parent after a delay. On reaching the parent, Update calls healPlayer, damageEnemy
 * or damagePlayer, chosen by healProjectile, then myBoss, then myEnemyBoss. Those methods apply
 * the effect and spawn follow-up effects from the owner's myEffects array. Awake must run before
 * activate, because activate and Update rely on the cached transform, animation and camera
 * references.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EffectScript : MonoBehaviour
{
	public Transform myTransform;
	public Animation myAnimation;
	public Renderer myRenderer;
	public Transform myParent;
	public EnemyScript myParentScript;
	public float animSpeed;
	public float timer;
	/// <summary>
	/// Once timer reaches this many seconds, Update hides and disables the effect.
	/// </summary>
	public float hideTime;
	public bool matchOwnerFacing;
	public bool matchParentFacing;
	public bool dieWithParent;
	public bool hasAnimation;
	public bool hasLoop;
	public bool useScaleMod;
	public bool projectile;
	public float impactForce;
	/// <summary>
	/// Flat damage or heal multiplier, except for aimed shots, where it is the upper bound of a
	/// distance-based clamp.
	/// </summary>
	public float projectileDamageMod;
	public bool canCrit;
	/// <summary>
	/// -1 means no debuff; otherwise an index into the target's debuff (enemy) or buff (player)
	/// arrays and the matching duration tables.
	/// </summary>
	public int applyDebuff;
	public Color debuffColor;
	public int impactSound;
	public float impactLowPitch;
	public float impactHighPitch;
	/// <summary>
	/// Both follow-up fields are indexes into the owner's myEffects, with -1 meaning none.
	/// </summary>
	public int followupEffect;
	public int followupEffect2;
	public float moveSpeed;
	/// <summary>
	/// A projectile does not move until timer reaches moveTime.
	/// </summary>
	public float moveTime;
	/// <summary>
	/// Once timer passes this, the "loop" clip is started on every frame; a negative value disables
	/// the loop.
	/// </summary>
	public float loopTimer;
	/// <summary>
	/// When set, this transform is rolled each frame to point at myParent in screen space, so
	/// myParent must be non-null whenever lookAt is used.
	/// </summary>
	public Transform lookAt;
	public Camera mainCamera;
	public Transform aimAssist;
	public PartyMember myBoss;
	public EnemyScript myEnemyBoss;
	/// <summary>
	/// Child named "opacity" whose x scale is copied into the renderer's alpha.
	/// </summary>
	public Transform opacityControl;
	public bool healProjectile;
	public float healAmount;
	public bool belongsToPet;
	public bool usesMeleeSoundCount;
	public bool dramaticImpact;
	public bool aimedShot;
	public bool canMisdirect;
	public bool canMortalStrike;
	public bool apollo;
	public bool flameArrow;

	/// <summary>
	/// Toggles on each flame-arrow hit, so hits alternate between two flame-patch slots on the
	/// owner.
	/// </summary>
	private bool flamePatch;
	private Vector3 tempVector;
	private EnemyScript targetEnemyScript;
	private PartyMember targetPlayerScript;
	private int i;
	
	/// <summary>
	/// -1 acts as the "none" value for debuff, sound and follow-up indexes.
	/// </summary>
	public EffectScript()
	{
		animSpeed = 1f;
		hideTime = 1f;
		hasAnimation = true;
		impactForce = 3f;
		projectileDamageMod = 1f;
		applyDebuff = -1;
		debuffColor = new Color(0.25f, 0.25f, 0.25f);
		impactSound = -1;
		impactLowPitch = 0.9f;
		impactHighPitch = 1.1f;
		followupEffect = -1;
		followupEffect2 = -1;
		flamePatch = true;
	}

	public virtual void Awake()
	{
		myTransform = base.transform;
		myAnimation = base.animation;
		opacityControl = myTransform.Find("opacity");
		if (opacityControl != null)
		{
			// The renderer is looked up only when an opacity child exists, and a child named
			// "geometry" must be present then.
			myRenderer = (Renderer) myTransform.Find("geometry").GetComponent(typeof(Renderer));
		}
		if (lookAt != null)
		{
			mainCamera = Camera.main;
			// A scene object named "AimingHelper" must exist whenever lookAt is assigned.
			aimAssist = (Transform) GameObject.Find("AimingHelper").GetComponent(typeof(Transform));
		}
		if (hasAnimation)
		{
			// The Animation component must hold a clip named "effect", and a clip named "loop"
			// when hasLoop is set.
			myAnimation["effect"].speed = animSpeed;
			if (hasLoop)
			{
				myAnimation["loop"].speed = animSpeed;
			}
		}
	}

	public virtual void Update()
	{
		timer += Time.deltaTime;
		// Non-projectile effects snap to the parent's position every frame.
		if (myParent != null && !projectile)
		{
			if (myTransform.position != myParent.position)
			{
				myTransform.position = myParent.position;
			}
			if (matchParentFacing)
			{
				if (myTransform.localScale.x != myParent.localScale.x)
				{
					Vector3 parentFacingScale = myTransform.localScale;
					parentFacingScale.x = myParent.localScale.x;
					myTransform.localScale = parentFacingScale;
				}
			}
		}
		else if (myParent != null && projectile && !(timer < moveTime))
		{
			// Moves straight toward the parent by moveSpeed units per scaled second.
			tempVector = (myParent.position - myTransform.position).normalized;
			myTransform.position = myTransform.position + tempVector * moveSpeed * Time.deltaTime;
			// The hit radius is the distance one 0.04 s unscaled frame covers. With moveSpeed 10
			// and timeScale 1 it is 0.4 units, against a 0.4-unit step at 25 fps, so a projectile
			// lands before it can overshoot.
			if (!(Vector3.Distance(myTransform.position, myParent.position) >= 0.04f * moveSpeed * Time.timeScale))
			{
				if (healProjectile)
				{
					healPlayer();
				}
				else if (myBoss != null)
				{
					damageEnemy();
				}
				else if (myEnemyBoss != null)
				{
					damagePlayer();
				}
			}
		}
		if (!(timer < loopTimer) && hasLoop && hasAnimation && !(loopTimer < 0))
		{
			myAnimation.Play("loop");
		}
		if (lookAt != null)
		{
			// Gets the screen-space offset to the parent and moves screen y into z. An XZ-plane
			// rotation from Vector3.right then gives a yaw, which is applied as lookAt's z roll.
			tempVector = mainCamera.WorldToScreenPoint(myParent.position) - mainCamera.WorldToScreenPoint(myTransform.position);
			tempVector = new Vector3(tempVector.x, (float) 0, tempVector.y);
			aimAssist.position = myTransform.position;
			aimAssist.rotation = Quaternion.FromToRotation(Vector3.right, tempVector);
			Vector3 assistAngles = aimAssist.localEulerAngles;
			assistAngles.z = 0;
			aimAssist.localEulerAngles = assistAngles;
			float lookRoll = aimAssist.localEulerAngles.y;
			Vector3 lookAngles = lookAt.localEulerAngles;
			lookAngles.z = lookRoll;
			lookAt.localEulerAngles = lookAngles;
		}
		if (dieWithParent)
		{
			// myParentScript is assigned only in activate, so a dieWithParent effect needs a
			// parent carrying an EnemyScript.
			if (myParentScript.health <= 0)
			{
				timer = hideTime;
			}
			if (!myParentScript.myRenderer.enabled)
			{
				timer = hideTime;
			}
		}
		if (!(timer < hideTime))
		{
			// This follow-up fires only for effects owned by a party member, on timeout or early
			// death.
			if (followupEffect != -1 && myBoss != null)
			{
				myBoss.myEffects[followupEffect].activate(myTransform.position, null);
			}
			Vector3 hiddenPosition = myTransform.position;
			hiddenPosition.z = 50;
			myTransform.position = hiddenPosition;
			enabled = false;
		}
		if (opacityControl != null)
		{
			// Animating the child's x scale from 1 down to 0 fades the effect out.
			float opacity = opacityControl.localScale.x;
			Color fadeColor = myRenderer.material.color;
			fadeColor.a = opacity;
			myRenderer.material.color = fadeColor;
		}
		// Facing is tracked continuously only while the effect is attached to its own owner.
		if (matchOwnerFacing && myBoss != null && myBoss.myTransform == myParent)
		{
			if (myTransform.localScale.x != myParent.localScale.x)
			{
				Vector3 ownerFacingScale = myTransform.localScale;
				ownerFacingScale.x = myParent.localScale.x;
				myTransform.localScale = ownerFacingScale;
			}
		}
	}

	public virtual void activate(Vector3 where, Transform newParent)
	{
		timer = 0;
		enabled = true;
		if (hasAnimation)
		{
			// Stopping first makes Play restart "effect" from its beginning when an effect is
			// reused.
			myAnimation.Stop();
			myAnimation.Play("effect");
		}
		myTransform.position = where;
		// A null parent clears any previous parent, so a reused effect stops following its old
		// target.
		if (newParent != null)
		{
			myParent = newParent;
		}
		else
		{
			myParent = null;
		}
		if (dieWithParent && myParent != null)
		{
			myParentScript = (EnemyScript) myParent.GetComponent("EnemyScript");
		}
		if (matchOwnerFacing && belongsToPet)
		{
			if (myBoss != null && myBoss.petScript != null)
			{
				Vector3 petFacingScale = myTransform.localScale;
				petFacingScale.x = myBoss.petScript.myTransform.localScale.x;
				myTransform.localScale = petFacingScale;
			}
		}
		else if (matchOwnerFacing)
		{
			if (myBoss != null)
			{
				Vector3 bossFacingScale = myTransform.localScale;
				bossFacingScale.x = myBoss.myTransform.localScale.x;
				myTransform.localScale = bossFacingScale;
			}
			else if (myEnemyBoss != null)
			{
				// Enemy facing is mirrored: an enemy with x scale 1 gives the effect x scale -1.
				float enemyFacing = -myEnemyBoss.myTransform.localScale.x;
				Vector3 enemyFacingScale = myTransform.localScale;
				enemyFacingScale.x = enemyFacing;
				myTransform.localScale = enemyFacingScale;
			}
		}
		if (useScaleMod && myParent != null && myBoss != null)
		{
			targetEnemyScript = (EnemyScript) myParent.GetComponent("EnemyScript");
			// Scales uniformly to the target's conflagScaleFactor, so the parent must carry an
			// EnemyScript.
			myTransform.localScale = new Vector3(targetEnemyScript.conflagScaleFactor, targetEnemyScript.conflagScaleFactor, targetEnemyScript.conflagScaleFactor);
		}
		if (myRenderer != null)
		{
			// Restores full alpha, since Update may have faded the material on a previous use.
			Color opaqueColor = myRenderer.material.color;
			opaqueColor.a = 1f;
			myRenderer.material.color = opaqueColor;
		}
		if (lookAt != null)
		{
			// Same aim as in Update, so the first rendered frame already points correctly.
			tempVector = mainCamera.WorldToScreenPoint(myParent.position) - mainCamera.WorldToScreenPoint(myTransform.position);
			tempVector = new Vector3(tempVector.x, (float) 0, tempVector.y);
			aimAssist.position = myTransform.position;
			aimAssist.rotation = Quaternion.FromToRotation(Vector3.right, tempVector);
			Vector3 assistAngles = aimAssist.localEulerAngles;
			assistAngles.z = 0;
			aimAssist.localEulerAngles = assistAngles;
			float lookRoll = aimAssist.localEulerAngles.y;
			Vector3 lookAngles = lookAt.localEulerAngles;
			lookAngles.z = lookRoll;
			lookAt.localEulerAngles = lookAngles;
		}
	}

	public virtual void damageEnemy()
	{
		// Stays 0 if the target is already dead, and is then handed to the Apollo coroutine as-is.
		float finalDamage = default(float);
		targetEnemyScript = (EnemyScript) myParent.GetComponent("EnemyScript");
		if (!(targetEnemyScript.health <= 0))
		{
			tempVector = (myParent.position - myBoss.myTransform.position).normalized;
			finalDamage = myBoss.power;
			if (aimedShot)
			{
				float shotDistance = Vector3.Distance(myTransform.position, myBoss.myTransform.position);
				// The multiplier grows with distance from the shooter: 5 units gives 3, clamped
				// between 1.5 and projectileDamageMod.
				finalDamage *= Mathf.Clamp(shotDistance * 0.6f, 1.5f, projectileDamageMod);
			}
			else
			{
				finalDamage *= projectileDamageMod;
			}
			if (myBoss.passives[1] == 1 && aimedShot)
			{
				finalDamage *= 1.4f;
			}
			// Apollo hits skip damage here; onApolloImpact deals it after the slow-motion pause.
			if (!apollo)
			{
				// Random.Range(0, 100) returns 0–99, so critChance 25 crits on 26 of 100 rolls. A
				// crit doubles the damage before it is truncated to an int.
				if (myBoss.critChance > 0 && UnityEngine.Random.Range(0, 100) <= myBoss.critChance && canCrit)
				{
					targetEnemyScript.takeDamage((int) (finalDamage * 2), tempVector * impactForce, myBoss);
				}
				else
				{
					targetEnemyScript.takeDamage((int) finalDamage, tempVector * impactForce, myBoss);
				}
			}
			if (applyDebuff != -1)
			{
				// Debuff 1 is never applied to targets flagged likeABoss.
				if (!(applyDebuff == 1 && targetEnemyScript.likeABoss))
				{
					targetEnemyScript.debuffs[applyDebuff] = myBoss.motherBrain.debuffDurations[applyDebuff];
					targetEnemyScript.debuffColor = debuffColor;
					targetEnemyScript.mostRecentDebuff = applyDebuff;
					if (applyDebuff == 0)
					{
						targetEnemyScript.poisonMagnitude = myBoss.motherBrain.debuffMagnitudes[applyDebuff] * myBoss.power * myBoss.calculateDamageMultiplier(targetEnemyScript);
					}
					else if (applyDebuff == 16)
					{
						targetEnemyScript.rangerDotMagnitude = 0.5f * myBoss.power * myBoss.calculateDamageMultiplier(targetEnemyScript);
					}
				}
			}
			if (canMortalStrike && myBoss.passives[0] == -1)
			{
				targetEnemyScript.debuffs[17] = myBoss.motherBrain.debuffDurations[17];
			}
			if (canMisdirect && myBoss.passives[1] == -1)
			{
				targetEnemyScript.targetHighestArmorPlayer();
			}
		}
		// Mage splash runs even if the main target was already dead. Living, visible enemies
		// within 1.7 units, other than the target, take 75% of power and half knockback, pushed
		// away from the target (power 20 gives 15).
		if (myBoss.characterClass == CharClass.MAGE && myBoss.passives[0] == 1)
		{
			i = 0;
			for (; i < myBoss.motherBrain.enemyScripts.Length; i++)
			{
				if (myBoss.motherBrain.enemyScripts[i] != null)
				{
					if (!(Vector3.Distance(myBoss.motherBrain.enemyScripts[i].myTransform.position, myParent.position) >= 1.7f) && !(myBoss.motherBrain.enemyScripts[i].health <= 0) && myBoss.motherBrain.enemyScripts[i].myTransform != myParent && myBoss.motherBrain.enemyScripts[i].myRenderer.enabled)
					{
						tempVector = (myBoss.motherBrain.enemyScripts[i].myTransform.position - myParent.position).normalized;
						myBoss.motherBrain.enemyScripts[i].takeDamage((int) (myBoss.power * 0.75f), tempVector * impactForce * 0.5f, myBoss);
					}
				}
				else
				{
					// The first null slot ends the scan, so enemies listed after a gap are not
					// hit.
					i = myBoss.motherBrain.enemyScripts.Length;
				}
			}
		}
		if (flameArrow)
		{
			myBoss.motherBrain.cameraShaker.Stop();
			myBoss.motherBrain.cameraShaker.Play("shake");
			// The first hit fills buffs[7], flamePatch and effects 11–13; the next fills buffs[6],
			// flamePatch2 and effects 15–17; then it repeats.
			if (flamePatch)
			{
				myBoss.buffs[7] = 10f;
				myBoss.flamePatch = targetEnemyScript.myTransform.position;
				flamePatch = false;
				myBoss.myEffects[11].activate(targetEnemyScript.myTransform.position + new Vector3((float) 0, (float) 0, -0.4f), null);
				myBoss.myEffects[12].activate(targetEnemyScript.myTransform.position + new Vector3((float) 0, (float) 0, 0.4f), null);
				myBoss.myEffects[13].activate(targetEnemyScript.myTransform.position, null);
			}
			else
			{
				myBoss.buffs[6] = 10f;
				myBoss.flamePatch2 = targetEnemyScript.myTransform.position;
				flamePatch = true;
				myBoss.myEffects[15].activate(targetEnemyScript.myTransform.position + new Vector3((float) 0, (float) 0, -0.4f), null);
				myBoss.myEffects[16].activate(targetEnemyScript.myTransform.position + new Vector3((float) 0, (float) 0, 0.4f), null);
				myBoss.myEffects[17].activate(targetEnemyScript.myTransform.position, null);
			}
			myBoss.mySounds[13].Play();
			if (myBoss.motherBrain.DB.soundEnabled)
			{
				// Volume is raised to 1 only when sound is enabled in the settings.
				myBoss.mySounds[13].volume = 1f;
			}
		}
		if (impactSound >= 0)
		{
			if (usesMeleeSoundCount)
			{
				// The integer Random.Range excludes its upper bound: impactSound 4 with 3 melee
				// sounds picks index 4, 5 or 6.
				int soundIndex = UnityEngine.Random.Range(impactSound, impactSound + myBoss.totalMeleeSounds);
				myBoss.mySounds[soundIndex].pitch = UnityEngine.Random.Range(impactLowPitch, impactHighPitch);
				myBoss.mySounds[soundIndex].Play();
			}
			else
			{
				myBoss.mySounds[impactSound].pitch = UnityEngine.Random.Range(impactLowPitch, impactHighPitch);
				myBoss.mySounds[impactSound].Play();
			}
		}
		if (followupEffect != -1)
		{
			myBoss.myEffects[followupEffect].activate(myParent.position, null);
		}
		if (followupEffect2 != -1 && !apollo)
		{
			// The second follow-up sticks to the target unless this is an Apollo shot.
			myBoss.myEffects[followupEffect2].activate(myParent.position, myParent);
		}
		else if (followupEffect2 != -1 && apollo)
		{
			myBoss.myEffects[followupEffect2].activate(myParent.position, null);
		}
		// The effect hides before its coroutines start; they still run because only the component
		// is disabled, not its GameObject.
		Vector3 hiddenPosition = myTransform.position;
		hiddenPosition.z = 50;
		myTransform.position = hiddenPosition;
		enabled = false;
		if (apollo)
		{
			StartCoroutine(onApolloImpact(targetEnemyScript, finalDamage, tempVector));
		}
		else if (dramaticImpact)
		{
			StartCoroutine(onDramaticImpact());
		}
	}

	public virtual void damagePlayer()
	{
		targetPlayerScript = (PartyMember) myParent.GetComponent("PartyMember");
		if (!(targetPlayerScript.health <= 0))
		{
			// Knockback points from the projectile to the target, not from the enemy that fired
			// it.
			tempVector = (myParent.position - myTransform.position).normalized;
			targetPlayerScript.takeDamage((int) (myEnemyBoss.power * projectileDamageMod), tempVector * impactForce, myEnemyBoss);
			if (applyDebuff != -1)
			{
				// Player debuffs live in the buffs array and take their durations from
				// buffDurations.
				targetPlayerScript.buffs[applyDebuff] = myEnemyBoss.motherBrain.buffDurations[applyDebuff];
			}
		}
		// Regular enemies pick a random impact sound from their melee range; likeABoss enemies
		// always use impactSound itself.
		if (impactSound >= 0 && !myEnemyBoss.likeABoss)
		{
			int soundIndex = UnityEngine.Random.Range(impactSound, impactSound + myEnemyBoss.totalMeleeSounds);
			myEnemyBoss.mySounds[soundIndex].pitch = UnityEngine.Random.Range(impactLowPitch, impactHighPitch);
			myEnemyBoss.mySounds[soundIndex].Play();
		}
		else if (impactSound >= 0)
		{
			myEnemyBoss.mySounds[impactSound].pitch = UnityEngine.Random.Range(impactLowPitch, impactHighPitch);
			myEnemyBoss.mySounds[impactSound].Play();
		}
		if (followupEffect != -1)
		{
			myEnemyBoss.myEffects[followupEffect].activate(myParent.position + new Vector3((float) 0, (float) 0, -0.05f), null);
		}
		if (followupEffect2 != -1)
		{
			myEnemyBoss.myEffects[followupEffect2].activate(myParent.position + new Vector3((float) 0, -0.4f, (float) 1), null);
		}
		Vector3 hiddenPosition = myTransform.position;
		hiddenPosition.z = 50;
		myTransform.position = hiddenPosition;
		enabled = false;
	}

	public virtual void healPlayer()
	{
		targetPlayerScript = (PartyMember) myParent.GetComponent("PartyMember");
		if (!(targetPlayerScript.health <= 0))
		{
			// The heal is scaled and truncated: healAmount 30 with mod 1.5 gives 45.
			targetPlayerScript.heal((int) (healAmount * projectileDamageMod), myBoss);
		}
		if (impactSound >= 0)
		{
			myBoss.mySounds[impactSound].Play();
		}
		if (followupEffect != -1)
		{
			myBoss.myEffects[followupEffect].activate(myParent.position + new Vector3((float) 0, (float) 0, -0.05f), null);
		}
		if (followupEffect2 != -1)
		{
			myBoss.myEffects[followupEffect2].activate(myParent.position, myParent);
		}
		Vector3 hiddenPosition = myTransform.position;
		hiddenPosition.z = 50;
		myTransform.position = hiddenPosition;
		enabled = false;
	}

	public virtual IEnumerator onDramaticImpact()
	{
		myBoss.motherBrain.disableSpecials = true;
		// WaitForSeconds counts scaled time, so 0.07 s at timeScale 0.1 lasts about 0.7 real
		// seconds. timeScale is then set to 1 whatever it was before.
		Time.timeScale = 0.1f;
		myBoss.motherBrain.dimBackground = true;
		myBoss.motherBrain.cameraShaker.Stop();
		myBoss.motherBrain.cameraShaker.Play("powerUpShake");
		yield return new WaitForSeconds(0.07f);
		myBoss.motherBrain.disableSpecials = false;
		myBoss.motherBrain.dimBackground = false;
		Time.timeScale = 1f;
	}

	public virtual IEnumerator onApolloImpact(EnemyScript victimScript, float victimDamage, Vector3 victimVector)
	{
		myBoss.motherBrain.disableSpecials = true;
		// 0.0233 scaled seconds at 0.0333 lasts about 0.7 real seconds before the damage lands.
		Time.timeScale = 0.0333f;
		myBoss.motherBrain.dimBackground = true;
		myBoss.motherBrain.cameraShaker.Stop();
		myBoss.motherBrain.cameraShaker.Play("powerUpShake");
		yield return new WaitForSeconds(0.0233f);
		if (!(victimScript.health <= 0))
		{
			// The crit roll happens here, after the pause, using the damage worked out at impact.
			if (myBoss.critChance > 0 && UnityEngine.Random.Range(0, 100) <= myBoss.critChance && canCrit)
			{
				victimScript.takeDamage((int) (victimDamage * 2), victimVector * impactForce, myBoss);
			}
			else
			{
				victimScript.takeDamage((int) victimDamage, victimVector * impactForce, myBoss);
			}
			// Sets debuffs[3] to 8 and debuffs[4] to 0.3 unless debuffs[3] is already at least 8.
			if (!(victimScript.debuffs[3] >= 8))
			{
				victimScript.debuffs[3] = 8;
				victimScript.debuffs[4] = 0.3f;
			}
		}
		myBoss.mySounds[9].Play();
		myBoss.motherBrain.cameraShaker.Stop();
		myBoss.motherBrain.cameraShaker.Play("shake");
		myBoss.motherBrain.disableSpecials = false;
		myBoss.motherBrain.dimBackground = false;
		Time.timeScale = 1f;
	}
	// Used only by PartyMember.processSpecialAction: the magnitude is the projectile's damage multiplier.
	public virtual void updateMagnitude(float newMagnitude) { projectileDamageMod = newMagnitude; }
	/// <summary>
	/// print writes the tag to the Unity console through Debug.Log.
	/// </summary>
	public virtual void logCaster(string casterTag) { print(casterTag); }
}

/// <summary>
/// Serializable record holding a move name, a timer and a minimum and maximum cooldown, with no
/// behaviour of its own.
/// </summary>
[Serializable]
public class SpecialMove
{
	public string moveName;
	public float timer;
	public float cooldownMin;
	public float cooldownMax;

	public SpecialMove()
	{
	}
}
