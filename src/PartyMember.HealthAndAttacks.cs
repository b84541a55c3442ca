/*
 * Handles a party member's incoming damage and healing, its two-part health bar, colour-tint and
 * blink animations, and several timed attacks. takeDamage and heal both change health, reset
 * healthTimer, make the bar visible and call updateHealthBar. healthAnimation, blink,
 * shaderAnimation, clericAuraAttack and flameArrowPulse advance by Time.deltaTime, so they are
 * meant to run once per frame. Tints work in two steps: activateColors raises the red, green and
 * blue flags, the caller sets a colour, and shaderAnimation then eases each flagged channel back
 * to 0.25. The attack coroutines start an animation, wait, and then check AIState again before the
 * effect lands, so a state change during the wait cancels the hit.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class PartyMember : MonoBehaviour
{
	/// <summary>
	/// Has three paths: buffs[30] hands the whole hit to myProtector, invincible ignores it, and
	/// anything else runs the full pipeline. In that pipeline, flat armour comes first, then
	/// multipliers, then the floor, then the cancels, and only then is health reduced.
	/// </summary>
	public virtual void takeDamage(int damageAmount, Vector3 impactForce, EnemyScript whoHitMe)
	{
		// This member's defense and buffs are never applied here, because myProtector receives the
		// raw amount.
		if ((buffs[30] > 0))
		{
			activateColors();
			myRenderer.material.color = new Color(0.56f, 0.56f, 0.9f);
			myProtector.takeDamage(damageAmount, impactForce, whoHitMe);
		}
		else if (!invincible)
		{
			// The reflected amount is the raw hit, taken before any of this member's reductions,
			// and it is sent with no knockback.
			if (characterClass == CharClass.FIGHTER && passives[3] == -1 && buffs[0] > 0)
			{
				whoHitMe.takeDamage(damageAmount, new Vector3(0, 0, 0), this);
			}
			if (!noHitReact)
			{
				myAnimation.Stop("hitReact");
				myAnimation.Play("hitReact");
			}
			// As hit feedback, red is set to 0.6 and then fades back at speed 2. The eye bone is
			// forced open and blinking pauses for 0.3 s.
			colorSpeed = 2.0f;
			activateColors();
			Color hitColor = myRenderer.material.color;
			hitColor.r = 0.6f;
			myRenderer.material.color = hitColor;
			Vector3 boneScale = blinkingBone.localScale;
			boneScale.y = 1;
			blinkingBone.localScale = boneScale;
			blinkCooldown = 0.3f;
			// The flat reductions come before the multipliers, so each multiplier scales the
			// damage left after armour, and every cast truncates. Example: 20 damage, defense 5
			// and bardBuffArmor 3 give 12, and a buffs[5] magnitude of 0.5 then gives 6.
			damageAmount = (int)(damageAmount - (defense + sentinelDefense));
			if ((buffs[14] > 0))
			{
				damageAmount -= bardBuffArmor;
			}
			if ((buffs[15] > 0))
			{
				// passives[0] changes buffs[15]: 1 adds 0.15 to the multiplier, -1 skips it, and
				// any other value uses the magnitude alone. Example with 10 damage and magnitude
				// 0.2: 1 gives 13 (13.5 truncated), 0 gives 12, and -1 leaves 10.
				if (passives[0] == 1)
				{
					damageAmount = (int)(damageAmount * (1 + motherBrain.buffMagnitudes[15] + 0.15f));
				}
				else if (passives[0] != -1)
				{
					damageAmount = (int)(damageAmount * (1 + motherBrain.buffMagnitudes[15]));
				}
			}
			if ((buffs[5] > 0))
			{
				damageAmount = (int)(damageAmount * motherBrain.buffMagnitudes[5]);
			}
			if ((buffs[20] > 0))
			{
				damageAmount = (int)(damageAmount * motherBrain.buffMagnitudes[20]);
			}
			if ((buffs[2] > 0))
			{
				damageAmount = (int)(damageAmount * motherBrain.buffMagnitudes[2]);
			}
			if ((buffs[0] > 0))
			{
				damageAmount = (int)(damageAmount * motherBrain.buffMagnitudes[0]);
			}
			// These multipliers read the attacker's debuffs, not this member's.
			if ((whoHitMe.debuffs[7] > 0))
			{
				damageAmount = (int)(damageAmount * motherBrain.debuffMagnitudes[7]);
			}
			if ((whoHitMe.debuffs[18] > 0))
			{
				damageAmount = (int)(damageAmount * motherBrain.debuffMagnitudes[18]);
			}
			if ((whoHitMe.debuffs[14] > 0))
			{
				damageAmount = (int)(damageAmount * motherBrain.debuffMagnitudes[14]);
			}
			// The minimum of 3 applies unless buffs[5] is active, so only that buff can push a hit
			// below 3, and then no lower than 0. The cancels that follow can still bring it to 0.
			if (damageAmount < 3 && buffs[5] <= 0)
			{
				damageAmount = 3;
			}
			else if (damageAmount < 0)
			{
				damageAmount = 0;
			}
			// Range(0,100) returns 0 to 99 and the test is <=, so wardChance 10 succeeds on 11 of
			// 100 rolls. The hitReact started above is stopped so the blocked hit shows no flinch.
			if (wardChance > 0 && UnityEngine.Random.Range(0, 100) <= wardChance)
			{
				damageAmount = 0;
				activateColors();
				myRenderer.material.color = new Color(0.56f, 0.56f, 0.9f);
				myAnimation.Stop("hitReact");
			}
			if ((buffs[26] > 0))
			{
				damageAmount = 0;
				activateColors();
				myRenderer.material.color = new Color(0.56f, 0.56f, 0.9f);
				myAnimation.Stop("hitReact");
			}
			// The heal uses damageAmount as it stands, so a hit already zeroed by a ward or
			// buffs[26] heals nothing. heal also applies this member's own buffs 14, 4 and 6 as if
			// it were the healer.
			if ((buffs[28] > 0))
			{
				if (passives[1] == -1)
				{
					heal((int)(damageAmount * 0.6f), this);
				}
				else
				{
					heal((int)(damageAmount * 0.5f), this);
				}
				myEffects[3].activate(myTransform.position, myTransform);
				damageAmount = 0;
				myAnimation.Stop("hitReact");
			}
			// Alpha drops to 0.5, and alphaAnim makes shaderAnimation raise it back to 1.
			if ((buffs[23] > 0))
			{
				damageAmount = 0;
				alphaAnim = true;
				colorSpeed = 2.0f;
				hitColor = myRenderer.material.color;
				hitColor.a = 0.5f;
				myRenderer.material.color = hitColor;
				myAnimation.Stop("hitReact");
			}
			// With passives[1] at 1, there is a 10% chance to fear the attacker toward a random
			// point inset from the arena edges. With -1, there is a 5% chance to cut a running
			// cooldown in slot 0 down to 0.05.
			if (characterClass == CharClass.RATMAN)
			{
				if (passives[1] == 1 && UnityEngine.Random.Range(1, 101) <= 10)
				{
					whoHitMe.debuffs[5] = 4;
					whoHitMe.debuffColor = new Color(0.34f, 0.16f, 0.57f);
					whoHitMe.mostRecentDebuff = 5;
					whoHitMe.fearLocation = new Vector3(UnityEngine.Random.Range(-motherBrain.edge + 0.7f, motherBrain.edge - 0.7f), 0, UnityEngine.Random.Range(motherBrain.floor + 0.9f, motherBrain.cieling - 0.8f));
					whoHitMe.fearTimer = UnityEngine.Random.Range(0.6f, 1f);
				}
				else if (passives[1] == -1 && UnityEngine.Random.Range(1, 101) <= 5 && remainingCooldowns[0] > 0)
				{
					remainingCooldowns[0] = 0.05f;
				}
			}
			// Health is reduced even by 0, and it can go below zero; the check below decides
			// whether the member dies.
			health -= damageAmount;
			// The roll passes on 21 of 100 results (0 to 20). The effect is skipped while
			// myEffects[5] is still active and is aimed at the attacker.
			if (characterClass == CharClass.MAGE && passives[1] == 1 && UnityEngine.Random.Range(0, 100) <= 20 && !myEffects[5].enabled)
			{
				activateColors();
				myRenderer.material.color = new Color(0.9f, 0.4f, 0.4f);
				myEffects[5].activate(myTransform.position + new Vector3(myTransform.localScale.x * 0, 0, 0), whoHitMe.myTransform);
			}
			// The bar stays shown for 2.6 s; healthAnimation hides it after that unless the member
			// is selected.
			healthTimer = 2.6f;
			if (!healthVisible)
			{
				healthVisible = true;
				myAnimation.Play("showHealth");
			}
			updateHealthBar(0);
			if (health > 0)
			{
				slideVector = impactForce;
				// The member retaliates only when it is idle (AIState 0), has no target, has no
				// pending command, is not running and the attacker can be hit. AIType 3 also asks
				// for a melee slot and needs fewer than 4 attackers on that enemy.
				if (AIType == 3 && myTargetEnemyScript == null && whoHitMe.attackers < 4 && run.weight == 0 && !commandPending && AIState == 0 && !whoHitMe.invincible)
				{
					myTargetEnemyScript = whoHitMe;
					myTarget = whoHitMe.myTransform;
					meleeSlot = whoHitMe.requestPosition(preferBack, this);
					AIState = 2;
				}
				else if (AIType == 2 && myTargetEnemyScript == null && run.weight == 0 && !commandPending && AIState == 0 && !whoHitMe.invincible)
				{
					myTargetEnemyScript = whoHitMe;
					myTarget = whoHitMe.myTransform;
					AIState = 2;
				}
				// AIState may have been set to 2 just above, so a counter can follow on the same
				// hit that chose the target. It needs a melee attacker and a 30% roll, and it
				// cannot start while another action is running.
				if (characterClass == 8 && !whoHitMe.invincible && AIState == 2 && health > 0 && passives[2] != 0 && whoHitMe.isMelee && !midAction && UnityEngine.Random.Range(1, 101) <= 30)
				{
					StartCoroutine(counterAttack(whoHitMe));
				}
			}
			else
			{
				StartCoroutine(die());
			}
		}
	}
	
	/// <summary>
	/// Order: the healer's bard bonus is added, the healer's buffs 4 and 6 multiply, this member's
	/// bonusHealing multiplies if it is nonzero, and the result is capped at maxHealth. Example: 10
	/// plus bardBuffPower 4 gives 14, a magnitude of 1.5 gives 21, and bonusHealing 2 gives 42.
	/// Dead members are ignored, and whoHealedMe is dereferenced, so it must be set.
	/// </summary>
	public virtual void heal(int healAmount, PartyMember whoHealedMe)
	{
		if (health > 0)
		{
			colorSpeed = 0.7f;
			activateColors();
			Color healColor = myRenderer.material.color;
			healColor.g = 0.5f;
			myRenderer.material.color = healColor;
			if ((whoHealedMe.buffs[14] > 0))
			{
				healAmount += whoHealedMe.bardBuffPower;
			}
			if ((whoHealedMe.buffs[4] > 0))
			{
				healAmount = (int)(healAmount * motherBrain.buffMagnitudes[4]);
			}
			if ((whoHealedMe.buffs[6] > 0))
			{
				healAmount = (int)(healAmount * motherBrain.buffMagnitudes[6]);
			}
			if (bonusHealing != 0)
			{
				health += healAmount * bonusHealing;
			}
			else
			{
				health += healAmount;
			}
			if (health > maxHealth)
			{
				health = maxHealth;
			}
			healthTimer = 2.6f;
			if (!healthVisible)
			{
				healthVisible = true;
				myAnimation.Play("showHealth");
			}
			updateHealthBar(0);
			// The healer earns 5 points even when the cap swallowed the whole heal.
			whoHealedMe.browniePoints = whoHealedMe.browniePoints + 5;
		}
	}
	
	/// <summary>
	/// The red trail starts moving only once healthTimer drops below 2.2, so it holds still for the
	/// first 0.4 s after a change. It then slides toward the green end at 1 unit per second, and
	/// which bar pair moves depends on the facing sign.
	/// </summary>
	public virtual void healthAnimation()
	{
		if (healthTimer > 0)
		{
			healthTimer -= Time.deltaTime;
		}
		else if (healthTimer <= 0 && healthVisible && !selected)
		{
			healthVisible = false;
			myAnimation.Play("hideHealth");
		}
		if (healthTimer > 0 && healthTimer < 2.2f)
		{
			Vector3 barPosition;
			if (myTransform.localScale.x > 0)
			{
				if (redHealthB.localPosition.x < greenHealthB.localPosition.x)
				{
					barPosition = redHealthB.localPosition;
					barPosition.x = redHealthB.localPosition.x + Time.deltaTime;
					redHealthB.localPosition = barPosition;
					return;
				}
			}
			if (myTransform.localScale.x < 0)
			{
				if (redHealthA.localPosition.x > greenHealthA.localPosition.x)
				{
					barPosition = redHealthA.localPosition;
					barPosition.x = redHealthA.localPosition.x - Time.deltaTime;
					redHealthA.localPosition = barPosition;
				}
			}
		}
	}
	
	/// <summary>
	/// The bar spans 0.72 units. Facing right, the A ends are fixed at 0.36 and greenHealthB sits
	/// at 0.36 minus the health fraction times 0.72, so full health gives -0.36 and half gives 0.
	/// Facing left mirrors this with A and B swapped.
	/// </summary>
	public virtual void updateHealthBar(int flip)
	{
		Vector3 barPosition;
		if (myTransform.localScale.x > 0)
		{
			barPosition = greenHealthA.localPosition;
			barPosition.x = 0.36f;
			greenHealthA.localPosition = barPosition;
			// On a facing change, the trail's moving end is copied with its sign flipped from the
			// end that moved before the flip, so the trail keeps its length.
			if (flip == 1)
			{
				barPosition = redHealthB.localPosition;
				barPosition.x = -redHealthA.localPosition.x;
				redHealthB.localPosition = barPosition;
			}
			barPosition = redHealthA.localPosition;
			barPosition.x = 0.36f;
			redHealthA.localPosition = barPosition;
			barPosition = greenHealthB.localPosition;
			barPosition.x = greenHealthA.localPosition.x - health / maxHealth * 0.72f;
			greenHealthB.localPosition = barPosition;
			// The red trail only ever jumps forward to meet the green end; when health falls,
			// healthAnimation slides it there instead.
			if (redHealthB.localPosition.x > greenHealthB.localPosition.x)
			{
				barPosition = redHealthB.localPosition;
				barPosition.x = greenHealthB.localPosition.x;
				redHealthB.localPosition = barPosition;
			}
		}
		else
		{
			barPosition = greenHealthB.localPosition;
			barPosition.x = -0.36f;
			greenHealthB.localPosition = barPosition;
			if (flip == 1)
			{
				barPosition = redHealthA.localPosition;
				barPosition.x = -redHealthB.localPosition.x;
				redHealthA.localPosition = barPosition;
			}
			barPosition = redHealthB.localPosition;
			barPosition.x = -0.36f;
			redHealthB.localPosition = barPosition;
			barPosition = greenHealthA.localPosition;
			barPosition.x = greenHealthB.localPosition.x + health / maxHealth * 0.72f;
			greenHealthA.localPosition = barPosition;
			if (redHealthA.localPosition.x < greenHealthA.localPosition.x)
			{
				barPosition = redHealthA.localPosition;
				barPosition.x = greenHealthA.localPosition.x;
				redHealthA.localPosition = barPosition;
			}
		}
	}
	
	/// <summary>
	/// After a blink, the eyes stay closed for Range(1.16,1.19) minus 1, which is 0.16 to 0.19 s,
	/// and then open for 1 to 5 s. takeDamage resets this by forcing the eyes open with a 0.3 s
	/// cooldown.
	/// </summary>
	public virtual void blink()
	{
		blinkCooldown -= Time.deltaTime;
		Vector3 boneScale;
		if (blinkCooldown <= 0 && blinkingBone.localScale.y < 0.5f)
		{
			boneScale = blinkingBone.localScale;
			boneScale.y = 1;
			blinkingBone.localScale = boneScale;
			blinkCooldown = UnityEngine.Random.Range(1.16f, 1.19f);
			blinkCooldown--;
		}
		else if (blinkCooldown <= 0)
		{
			boneScale = blinkingBone.localScale;
			boneScale.y = 0;
			blinkingBone.localScale = boneScale;
			blinkCooldown = UnityEngine.Random.Range(1f, 5f);
		}
		// While specialAction is playing at full weight, the eyes are held shut.
		if ((specialAction != null) && specialAction.weight == 1)
		{
			if (blinkingBone.localScale.y == 1)
			{
				boneScale = blinkingBone.localScale;
				boneScale.y = 0;
				blinkingBone.localScale = boneScale;
			}
		}
	}
	
	/// <summary>
	/// If healthTimer is still running, the bar stays up and healthAnimation hides it later.
	/// </summary>
	public virtual void deselect()
	{
		selected = false;
		if (healthTimer <= 0)
		{
			myAnimation.Play("hideHealth");
			healthVisible = false;
		}
	}
	
	public virtual void select()
	{
		selected = true;
		if (!healthVisible)
		{
			myAnimation.Play("showHealth");
		}
		healthVisible = true;
		myAnimation.Play("select");
	}
	
	/// <summary>
	/// Each flagged channel moves toward 0.25 at colorSpeed per unscaled second, since dividing by
	/// timeScale cancels slow motion. Example: red at 0.6 with speed 2 reaches 0.25 in 0.175 s. An
	/// overshoot is clamped and that channel's flag is cleared.
	/// </summary>
	public virtual void shaderAnimation()
	{
		Color fadeColor;
		if (redAnim)
		{
			if (myRenderer.material.color.r > 0.25f)
			{
				fadeColor = myRenderer.material.color;
				fadeColor.r = myRenderer.material.color.r - Time.deltaTime * colorSpeed * (1 / Time.timeScale);
				myRenderer.material.color = fadeColor;
				if (myRenderer.material.color.r < 0.25f)
				{
					fadeColor = myRenderer.material.color;
					fadeColor.r = 0.25f;
					myRenderer.material.color = fadeColor;
					redAnim = false;
				}
			}
			else if (myRenderer.material.color.r < 0.25f)
			{
				fadeColor = myRenderer.material.color;
				fadeColor.r = myRenderer.material.color.r + Time.deltaTime * colorSpeed * (1 / Time.timeScale);
				myRenderer.material.color = fadeColor;
				if (myRenderer.material.color.r > 0.25f)
				{
					fadeColor = myRenderer.material.color;
					fadeColor.r = 0.25f;
					myRenderer.material.color = fadeColor;
					redAnim = false;
				}
			}
			else
			{
				redAnim = false;
			}
		}
		if (greenAnim)
		{
			if (myRenderer.material.color.g > 0.25f)
			{
				fadeColor = myRenderer.material.color;
				fadeColor.g = myRenderer.material.color.g - Time.deltaTime * colorSpeed * (1 / Time.timeScale);
				myRenderer.material.color = fadeColor;
				if (myRenderer.material.color.g < 0.25f)
				{
					fadeColor = myRenderer.material.color;
					fadeColor.g = 0.25f;
					myRenderer.material.color = fadeColor;
					greenAnim = false;
				}
			}
			else if (myRenderer.material.color.g < 0.25f)
			{
				fadeColor = myRenderer.material.color;
				fadeColor.g = myRenderer.material.color.g + Time.deltaTime * colorSpeed * (1 / Time.timeScale);
				myRenderer.material.color = fadeColor;
				if (myRenderer.material.color.g > 0.25f)
				{
					fadeColor = myRenderer.material.color;
					fadeColor.g = 0.25f;
					myRenderer.material.color = fadeColor;
					greenAnim = false;
				}
			}
			else
			{
				greenAnim = false;
			}
		}
		if (blueAnim)
		{
			if (myRenderer.material.color.b > 0.25f)
			{
				fadeColor = myRenderer.material.color;
				fadeColor.b = myRenderer.material.color.b - Time.deltaTime * colorSpeed * (1 / Time.timeScale);
				myRenderer.material.color = fadeColor;
				if (myRenderer.material.color.b < 0.25f)
				{
					fadeColor = myRenderer.material.color;
					fadeColor.b = 0.25f;
					myRenderer.material.color = fadeColor;
					blueAnim = false;
				}
			}
			else if (myRenderer.material.color.b < 0.25f)
			{
				fadeColor = myRenderer.material.color;
				fadeColor.b = myRenderer.material.color.b + Time.deltaTime * colorSpeed * (1 / Time.timeScale);
				myRenderer.material.color = fadeColor;
				if (myRenderer.material.color.b > 0.25f)
				{
					fadeColor = myRenderer.material.color;
					fadeColor.b = 0.25f;
					myRenderer.material.color = fadeColor;
					blueAnim = false;
				}
			}
			else
			{
				blueAnim = false;
			}
		}
		if (alphaAnim)
		{
			if (myRenderer.material.color.a < 1)
			{
				fadeColor = myRenderer.material.color;
				fadeColor.a = myRenderer.material.color.a + Time.deltaTime * colorSpeed * (1 / Time.timeScale);
				myRenderer.material.color = fadeColor;
				if (myRenderer.material.color.a >= 1)
				{
					fadeColor = myRenderer.material.color;
					fadeColor.a = 1;
					myRenderer.material.color = fadeColor;
					alphaAnim = false;
				}
			}
			else
			{
				alphaAnim = false;
			}
		}
		// A second renderer, if present, copies the final colour each frame so both stay matched.
		if (myRenderer2 != null && myRenderer2.material.color != myRenderer.material.color)
		{
			myRenderer2.material.color = myRenderer.material.color;
		}
	}
	
	/// <summary>
	/// Alpha is not included here; it only animates when alphaAnim is set separately.
	/// </summary>
	public virtual void activateColors()
	{
		redAnim = true;
		blueAnim = true;
		greenAnim = true;
	}
	
	public virtual void pulse()
	{
		colorSpeed = 2.0f;
		activateColors();
		myRenderer.material.color = new Color(0.7f, 0.7f, 0.7f);
	}
	
	/// <summary>
	/// Compared with pulse, this uses a darker grey and a slower fade, so it lasts longer.
	/// </summary>
	public virtual void flash()
	{
		colorSpeed = 1.1f;
		activateColors();
		myRenderer.material.color = new Color(0.55f, 0.55f, 0.55f);
	}
	
	/// <summary>
	/// The buff lands only if, after 0.23 s, the caster is still in AIState 2 and the target is
	/// alive. passives[0] raises either power (1) or armour (-1) to 1.5 times power. A target with
	/// no PartyMember returns the caster to idle at once.
	/// </summary>
	public virtual IEnumerator castBardBuff(Transform buffTarget)
	{
		tempAllyScript = buffTarget.GetComponent<PartyMember>();
		if (tempAllyScript != null)
		{
			if (tempAllyScript.health > 0)
			{
				myAnimation.Stop("cast");
				myAnimation.Play("cast");
				actionTimer = 0;
			}
			yield return new WaitForSeconds(0.23f);
			tempAllyScript = buffTarget.GetComponent<PartyMember>();
			// A target that dies during the wait sends the caster back to idle instead.
			if (AIState == 2 && tempAllyScript.health > 0)
			{
				tempAllyScript.buffs[14] = motherBrain.buffDurations[14];
				if (passives[0] == 1)
				{
					tempAllyScript.bardBuffPower = (int)(power * 1.5f);
					tempAllyScript.bardBuffArmor = (int)power;
				}
				else if (passives[0] == -1)
				{
					tempAllyScript.bardBuffPower = (int)power;
					tempAllyScript.bardBuffArmor = (int)(power * 1.5f);
				}
				else
				{
					tempAllyScript.bardBuffPower = (int)power;
					tempAllyScript.bardBuffArmor = (int)power;
				}
				if (passives[2] != 0)
				{
					tempAllyScript.buffs[18] = motherBrain.buffDurations[18];
				}
				if (passives[3] == 1)
				{
					tempAllyScript.buffs[22] = motherBrain.buffDurations[22];
				}
				myEffects[0].activate(buffTarget.position, buffTarget);
				mySounds[0].Play();
				tempAllyScript.colorSpeed = 0.7f;
				tempAllyScript.activateColors();
				Color buffColor = tempAllyScript.myRenderer.material.color;
				buffColor.r = 0.4f;
				tempAllyScript.myRenderer.material.color = buffColor;
				buffColor = tempAllyScript.myRenderer.material.color;
				buffColor.b = 0.5f;
				tempAllyScript.myRenderer.material.color = buffColor;
			}
			else if (AIState == 2 && tempAllyScript.health <= 0)
			{
				AIState = 0;
				myAnimation.CrossFade("idle", 0.25f);
				myTarget = null;
			}
		}
		else
		{
			AIState = 0;
			myTarget = null;
			myAnimation.Play("idle");
		}
	}
	
	/// <summary>
	/// The projectile appears 0.9 units ahead on the facing side after 0.15 s, and only if AIState
	/// is still 2.
	/// </summary>
	public virtual IEnumerator castFireball(Transform projectileTarget)
	{
		mySounds[0].pitch = UnityEngine.Random.Range(0.9f, 1.1f);
		mySounds[0].Play();
		myAnimation.Stop("cast");
		myAnimation.Play("cast");
		myWeaponAnimation.Stop();
		myWeaponAnimation.Play("cast");
		actionTimer = 0;
		yield return new WaitForSeconds(0.15f);
		if (AIState == 2)
		{
			myEffects[0].activate(myTransform.position + new Vector3(myTransform.localScale.x * 0.9f, 0, 0), projectileTarget);
		}
	}
	
	/// <summary>
	/// The release delay is meleeOffset, and the arrow spawns 0.4 units ahead on the facing side.
	/// </summary>
	public virtual IEnumerator shootArrow(Transform projectileTarget)
	{
		mySounds[0].Play();
		myAnimation.Stop("attack");
		myAnimation.Play("attack");
		actionTimer = 0;
		yield return new WaitForSeconds(meleeOffset);
		if (AIState == 2)
		{
			myEffects[0].activate(myTransform.position + new Vector3(myTransform.localScale.x * 0.4f, 0, -0.1f), projectileTarget);
		}
	}
	
	/// <summary>
	/// AIState 100 and midAction keep the normal AI and further counters out until the end. The
	/// attack animation runs at 1.75 times speed, so the wait is meleeOffset divided by 1.75 to
	/// stay in time with it.
	/// </summary>
	public virtual IEnumerator counterAttack(EnemyScript whoHitMe)
	{
		midAction = true;
		AIState = 100;
		Vector3 facingScale;
		if (myTransform.position.x > whoHitMe.myTransform.position.x)
		{
			if (myTransform.localScale.x != -1)
			{
				facingScale = myTransform.localScale;
				facingScale.x = -1;
				myTransform.localScale = facingScale;
				updateHealthBar(1);
			}
		}
		else if (myTransform.localScale.x != 1)
		{
			facingScale = myTransform.localScale;
			facingScale.x = 1;
			myTransform.localScale = facingScale;
			updateHealthBar(1);
		}
		basicAction.speed = 1.75f;
		myAnimation.Stop("attack");
		myAnimation.Play("attack");
		yield return new WaitForSeconds(meleeOffset / 1.75f);
		Vector3 hitDirection = (whoHitMe.myTransform.position - myTransform.position).normalized;
		// A crit (roll 0 to 99 at or under critChance) deals double power.
		if (critChance > 0)
		{
			if (UnityEngine.Random.Range(0, 100) <= critChance)
			{
				whoHitMe.takeDamage((int)(power * 2), hitDirection * impactForce, this);
			}
			else
			{
				whoHitMe.takeDamage((int)(power), hitDirection * impactForce, this);
			}
		}
		else
		{
			whoHitMe.takeDamage((int)(power), hitDirection * impactForce, this);
		}
		// There is a 5% chance, with passives[0] at 1, to set debuffs 3 and 4. It only applies
		// when the existing debuffs[3] is 3 or less, so a longer one is not shortened.
		if (passives[0] == 1 && UnityEngine.Random.Range(1, 101) <= 5 && whoHitMe.debuffs[3] <= 3f)
		{
			whoHitMe.debuffs[3] = 3;
			whoHitMe.debuffs[4] = 0.15f;
		}
		myEffects[0].activate(whoHitMe.myTransform.position + new Vector3(0, 0, -0.05f), null);
		// Range with ints excludes the maximum, so the index runs from 0 to totalMeleeSounds minus
		// 1.
		int randomMeleeSound = UnityEngine.Random.Range(0, totalMeleeSounds);
		mySounds[randomMeleeSound].pitch = UnityEngine.Random.Range(0.95f, 1.05f);
		mySounds[randomMeleeSound].Play();
		// After a 0.35 s recovery, the member returns to AIState 2 at normal animation speed.
		yield return new WaitForSeconds(0.35f);
		midAction = false;
		AIState = 2;
		basicAction.speed = 1;
	}
	
	/// <summary>
	/// While buffs[7] lasts, this fires once per second. It hits enemies within 2 units in x and
	/// 1.5 in z of this member, each range widened by that enemy's aoeRadiusBonus, for power times
	/// buffMagnitudes[7] with double knockback.
	/// </summary>
	public virtual void clericAuraAttack()
	{
		if (buffs[7] > 0 && auraTimer <= 0)
		{
			Vector3 hitDirection;
			auraTimer = 1;
			hitDirection = new Vector3();
			int i = 0;
			mySounds[4].Play();
			myEffects[8].activate(myTransform.position, null);
			for (i = 0; i < motherBrain.enemyScripts.Length; i++)
			{
				if (motherBrain.enemyScripts[i])
				{
					if (!(Mathf.Abs(motherBrain.enemyScripts[i].myTransform.position.x - myTransform.position.x) >= 2 + motherBrain.enemyScripts[i].aoeRadiusBonus))
					{
						if (!(Mathf.Abs(motherBrain.enemyScripts[i].myTransform.position.z - myTransform.position.z) >= 1.5f + motherBrain.enemyScripts[i].aoeRadiusBonus))
						{
							if (motherBrain.enemyScripts[i].health > 0)
							{
								if (motherBrain.enemyScripts[i].myRenderer.enabled)
								{
									hitDirection = (motherBrain.enemyScripts[i].myTransform.position - myTransform.position).normalized;
									motherBrain.enemyScripts[i].takeDamage((int)(power * motherBrain.buffMagnitudes[7]), hitDirection * impactForce * 2, this);
								}
							}
						}
					}
				}
				else
				{
					// Setting i to the length ends the loop at the first empty slot, so any
					// enemies stored after a gap are skipped.
					i = motherBrain.enemyScripts.Length;
				}
			}
		}
		else if ((buffs[7] > 0 && auraTimer > 0))
		{
			auraTimer -= Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Every 0.25 s, this deals 12% of power with no knockback to enemies within 1.8 by 1.3 units
	/// of flamePatch (buffs[7]) or flamePatch2 (buffs[6]). It shares auraTimer with
	/// clericAuraAttack.
	/// </summary>
	public virtual void flameArrowPulse()
	{
		int i = 0;
		if (auraTimer > 0)
		{
			auraTimer -= Time.deltaTime;
		}
		else
		{
			if (buffs[7] > 0)
			{
				auraTimer = 0.25f;
				for (i = 0; i < motherBrain.enemyScripts.Length; i++)
				{
					if (motherBrain.enemyScripts[i])
					{
						if (!(Mathf.Abs(motherBrain.enemyScripts[i].myTransform.position.x - flamePatch.x) >= 1.8f + motherBrain.enemyScripts[i].aoeRadiusBonus))
						{
							if (!(Mathf.Abs(motherBrain.enemyScripts[i].myTransform.position.z - flamePatch.z) >= 1.3f + motherBrain.enemyScripts[i].aoeRadiusBonus))
							{
								if (motherBrain.enemyScripts[i].health > 0)
								{
									if (motherBrain.enemyScripts[i].myRenderer.enabled)
									{
										// bardCoefficient is 0.12 only while takeDamage runs and
										// is set back to 1 straight after.
										bardCoefficient = 0.12f;
										motherBrain.enemyScripts[i].takeDamage((int)(power * 0.12f), new Vector3(0, 0, 0), this);
										bardCoefficient = 1;
									}
								}
							}
						}
					}
					else
					{
						i = motherBrain.enemyScripts.Length;
					}
				}
			}
			if (buffs[6] > 0)
			{
				auraTimer = 0.25f;
				for (i = 0; i < motherBrain.enemyScripts.Length; i++)
				{
					if (motherBrain.enemyScripts[i])
					{
						if (!(Mathf.Abs(motherBrain.enemyScripts[i].myTransform.position.x - flamePatch2.x) >= 1.8f + motherBrain.enemyScripts[i].aoeRadiusBonus))
						{
							if (!(Mathf.Abs(motherBrain.enemyScripts[i].myTransform.position.z - flamePatch2.z) >= 1.3f + motherBrain.enemyScripts[i].aoeRadiusBonus))
							{
								if (motherBrain.enemyScripts[i].health > 0)
								{
									if (motherBrain.enemyScripts[i].myRenderer.enabled)
									{
										bardCoefficient = 0.12f;
										motherBrain.enemyScripts[i].takeDamage((int)(power * 0.12f), new Vector3(0, 0, 0), this);
										bardCoefficient = 1;
									}
								}
							}
						}
					}
					else
					{
						i = motherBrain.enemyScripts.Length;
					}
				}
			}
		}
		if (motherBrain.DB.soundEnabled)
		{
			// The tests use > 1, so the loop sound starts fading at 0.7 volume per second once
			// both buffs are at 1 or below. It is stopped when the volume reaches 0.
			if (!(buffs[6] > 1) && !(buffs[7] > 1) && mySounds[13].isPlaying && mySounds[13].volume > 0)
			{
				mySounds[13].volume = mySounds[13].volume - Time.deltaTime * 0.7f;
			}
			else if (!(buffs[6] > 1) && !(buffs[7] > 1) && mySounds[13].isPlaying && !(mySounds[13].volume > 0))
			{
				mySounds[13].Stop();
			}
		}
	}
}
