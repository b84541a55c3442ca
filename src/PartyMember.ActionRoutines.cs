/*
 * Timed combat actions for a party member: a bard buff, a fireball cast, an arrow shot, a melee
 * counter-attack and a death routine. Each routine stores its target and owner, and each call to
 * GetEnumerator hands them to a fresh enumerator. That enumerator's MoveNext switches on _state:
 * the default case starts the action and yields a WaitForSeconds that moves it to state 2, the
 * later cases finish the action, and YieldDefault(1) leads to case 1, which returns false. The
 * routines read and write the owner's shared fields, mainly AIState, actionTimer, tempAllyScript,
 * myAnimation, myEffects and mySounds; after the wait, the buff and projectile steps act only if
 * AIState is still 2.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;

public partial class PartyMember : MonoBehaviour
{
	/// <summary>
	/// Holds the ally's transform and the caster; enumerating it again starts a new
	/// BardBuffEnumerator with the same two values.
	/// </summary>
	[System.Serializable]
	internal sealed class BardBuffRoutine : GenericGenerator<WaitForSeconds>
	{
		public BardBuffRoutine(Transform buffTarget, PartyMember self_)
		{
			this.buffTarget = buffTarget;
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new BardBuffEnumerator(buffTarget, owner);
		}

		internal Transform buffTarget;
		internal PartyMember owner;

		[System.Serializable]
		internal sealed class BardBuffEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			public BardBuffEnumerator(Transform buffTarget, PartyMember self_)
			{
				this.buffTarget = buffTarget;
				owner = self_;
			}

			internal Transform buffTarget;
			internal PartyMember owner;

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
					{
						// The component is fetched by its string name and gives null when the
						// target has no PartyMember, which leads to the branch that sets the
						// caster back to AIState 0 and idle.
						owner.tempAllyScript = (PartyMember)buffTarget.GetComponent("PartyMember");
						if (!(null == owner.tempAllyScript))
						{
							// A dead ally gets no cast animation, but the routine still waits and
							// reaches case 2, where the health check runs again.
							if (!(owner.tempAllyScript.health <= 0))
							{
								owner.myAnimation.Stop("cast");
								owner.myAnimation.Play("cast");
								owner.actionTimer = 0;
							}
							// After a 0.23 second delay, the next MoveNext call resumes at case 2,
							// where the buff is applied.
							return Yield(2, new WaitForSeconds(0.23f));
						}
						else
						{
							owner.AIState = 0;
							owner.myTarget = null;
							owner.myAnimation.Play("idle");
						}
						YieldDefault(1);
						return false;
					}
					case 2:
					{
						owner.tempAllyScript = (PartyMember)buffTarget.GetComponent("PartyMember");
						// The buff lands only if the caster is still in AIState 2 and the ally is
						// alive after the delay.
						if (owner.AIState == 2 && !(owner.tempAllyScript.health <= 0))
						{
							// buffs[14] is set to the full duration from motherBrain, so a recast
							// resets the timer instead of adding to it.
							owner.tempAllyScript.buffs[14] = owner.motherBrain.buffDurations[14];
							// passives[0] picks which stat gets the 1.5x bonus; the cast
							// truncates. For example, with power 7 and passives[0] equal to 1,
							// power becomes 10 (from 10.5) and armor 7; with -1 the two values
							// swap.
							if (owner.passives[0] == 1)
							{
								owner.tempAllyScript.bardBuffPower = (int)(owner.power * 1.5f);
								owner.tempAllyScript.bardBuffArmor = (int)owner.power;
							}
							else if (owner.passives[0] == -1)
							{
								owner.tempAllyScript.bardBuffPower = (int)owner.power;
								owner.tempAllyScript.bardBuffArmor = (int)(owner.power * 1.5f);
							}
							else
							{
								owner.tempAllyScript.bardBuffPower = (int)owner.power;
								owner.tempAllyScript.bardBuffArmor = (int)owner.power;
							}
							// passives[2] adds buffs[18] for any non-zero value, while passives[3]
							// adds buffs[22] only when it equals 1.
							if (owner.passives[2] != 0)
							{
								owner.tempAllyScript.buffs[18] = owner.motherBrain.buffDurations[18];
							}
							if (owner.passives[3] == 1)
							{
								owner.tempAllyScript.buffs[22] = owner.motherBrain.buffDurations[22];
							}
							owner.myEffects[0].activate(buffTarget.position, buffTarget);
							owner.mySounds[0].Play();
							owner.tempAllyScript.colorSpeed = 0.7f;
							owner.tempAllyScript.activateColors();
							// material.color returns a copy, so each channel change is a read,
							// edit and write back: red is set to 0.4 first, then blue to 0.5.
							Color color = owner.tempAllyScript.myRenderer.material.color;
							color.r = 0.4f;
							owner.tempAllyScript.myRenderer.material.color = color;
							Color color2 = owner.tempAllyScript.myRenderer.material.color;
							color2.b = 0.5f;
							owner.tempAllyScript.myRenderer.material.color = color2;
						}
						else if (owner.AIState == 2 && !(owner.tempAllyScript.health > 0))
						{
							owner.AIState = 0;
							owner.myAnimation.CrossFade("idle", 0.25f);
							owner.myTarget = null;
						}
						// Moving to state 1 makes any later MoveNext call return false at once.
						YieldDefault(1);
						return false;
					}
					case 1:
					{
						return false;
					}
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class FireballRoutine : GenericGenerator<WaitForSeconds>
	{
		public FireballRoutine(Transform projectileTarget, PartyMember self_)
		{
			this.projectileTarget = projectileTarget;
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new FireballEnumerator(projectileTarget, owner);
		}

		internal Transform projectileTarget;
		internal PartyMember owner;

		[System.Serializable]
		internal sealed class FireballEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			public FireballEnumerator(Transform projectileTarget, PartyMember self_)
			{
				this.projectileTarget = projectileTarget;
				owner = self_;
			}

			internal Transform projectileTarget;
			internal PartyMember owner;

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
					{
						// The pitch is randomised between 0.9 and 1.1 for each cast so repeated
						// fireballs don't sound the same.
						owner.mySounds[0].pitch = Random.Range(0.9f, 1.1f);
						owner.mySounds[0].Play();
						owner.myAnimation.Stop("cast");
						owner.myAnimation.Play("cast");
						owner.myWeaponAnimation.Stop();
						owner.myWeaponAnimation.Play("cast");
						owner.actionTimer = 0;
						// The projectile spawns 0.15 seconds after the cast animation starts.
						return Yield(2, new WaitForSeconds(0.15f));
					}
					case 2:
					{
						if (owner.AIState == 2)
						{
							// The spawn point is shifted on x by localScale.x times 0.9, so it
							// follows the owner's facing; with localScale.x at -1 it appears 0.9
							// units to the left.
							owner.myEffects[0].activate(owner.myTransform.position + new Vector3(owner.myTransform.localScale.x * 0.9f, 0f, 0f), projectileTarget);
						}
						YieldDefault(1);
						return false;
					}
					case 1:
					{
						return false;
					}
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class ArrowRoutine : GenericGenerator<WaitForSeconds>
	{
		public ArrowRoutine(Transform projectileTarget, PartyMember self_)
		{
			this.projectileTarget = projectileTarget;
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new ArrowEnumerator(projectileTarget, owner);
		}

		internal Transform projectileTarget;
		internal PartyMember owner;

		[System.Serializable]
		internal sealed class ArrowEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			public ArrowEnumerator(Transform projectileTarget, PartyMember self_)
			{
				this.projectileTarget = projectileTarget;
				owner = self_;
			}

			internal Transform projectileTarget;
			internal PartyMember owner;

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
					{
						owner.mySounds[0].Play();
						owner.myAnimation.Stop("attack");
						owner.myAnimation.Play("attack");
						owner.actionTimer = 0;
						// The delay is owner.meleeOffset instead of a fixed time, so the arrow
						// timing follows that per-member value.
						return Yield(2, new WaitForSeconds(owner.meleeOffset));
					}
					case 2:
					{
						if (owner.AIState == 2)
						{
							// The arrow starts 0.4 times localScale.x to the side and 0.1 lower on
							// z than the owner.
							owner.myEffects[0].activate(owner.myTransform.position + new Vector3(owner.myTransform.localScale.x * 0.4f, 0f, -0.1f), projectileTarget);
						}
						YieldDefault(1);
						return false;
					}
					case 1:
					{
						return false;
					}
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class CounterAttackRoutine : GenericGenerator<WaitForSeconds>
	{
		public CounterAttackRoutine(EnemyScript whoHitMe, PartyMember self_)
		{
			this.whoHitMe = whoHitMe;
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new CounterAttackEnumerator(whoHitMe, owner);
		}

		internal EnemyScript whoHitMe;
		internal PartyMember owner;

		[System.Serializable]
		internal sealed class CounterAttackEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			public CounterAttackEnumerator(EnemyScript whoHitMe, PartyMember self_)
			{
				this.whoHitMe = whoHitMe;
				owner = self_;
			}

			internal EnemyScript whoHitMe;
			internal PartyMember owner;

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
					{
						// midAction and AIState 100 hold for the whole counter; case 3 sets them
						// back to false and 2 whatever the state was before.
						owner.midAction = true;
						owner.AIState = 100;
						// If the owner is right of the attacker it faces left (scale -1),
						// otherwise right (scale 1); the health bar is updated only when the
						// facing actually changes.
						if (!(owner.myTransform.position.x <= whoHitMe.myTransform.position.x))
						{
							if (-1 != owner.myTransform.localScale.x)
							{
								Vector3 localScale = owner.myTransform.localScale;
								localScale.x = -1;
								owner.myTransform.localScale = localScale;
								owner.updateHealthBar(1);
							}
						}
						else if (!(owner.myTransform.position.x > whoHitMe.myTransform.position.x))
						{
							if (1 != owner.myTransform.localScale.x)
							{
								Vector3 localScale2 = owner.myTransform.localScale;
								localScale2.x = 1;
								owner.myTransform.localScale = localScale2;
								owner.updateHealthBar(1);
							}
						}
						// The animation runs 1.75 times faster, so the hit delay is divided by the
						// same factor; a meleeOffset of 0.35 gives 0.2 seconds.
						owner.basicAction.speed = 1.75f;
						owner.myAnimation.Stop("attack");
						owner.myAnimation.Play("attack");
						return Yield(2, new WaitForSeconds(owner.meleeOffset / 1.75f));
					}
					case 2:
					{
						Vector3 hitDirection = (whoHitMe.myTransform.position - owner.myTransform.position).normalized;
						if (owner.critChance > 0)
						{
							// Random.Range(0, 100) returns an int from 0 to 99, and the check uses
							// <=, so a critChance of 10 matches 11 of the 100 values; a crit deals
							// twice power.
							if (Random.Range(0, 100) <= owner.critChance)
							{
								whoHitMe.takeDamage((int)(owner.power * 2), hitDirection * owner.impactForce, owner);
							}
							else
							{
								whoHitMe.takeDamage((int)owner.power, hitDirection * owner.impactForce, owner);
							}
						}
						else
						{
							whoHitMe.takeDamage((int)owner.power, hitDirection * owner.impactForce, owner);
						}
						// Random.Range(1, 101) gives 1 to 100, so this is a 5 percent roll. The
						// debuff is applied only when debuffs[3] is not above 3, so a longer
						// existing value is not cut short.
						if (owner.passives[0] == 1 && Random.Range(1, 101) <= 5 && !(whoHitMe.debuffs[3] > 3f))
						{
							whoHitMe.debuffs[3] = 3f;
							whoHitMe.debuffs[4] = 0.15f;
						}
						owner.myEffects[0].activate(whoHitMe.myTransform.position + new Vector3(0f, 0f, -0.05f), null);
						// The sound index is drawn from 0 up to totalMeleeSounds minus one, so the
						// first totalMeleeSounds entries of mySounds must be melee sounds.
						int meleeSound = Random.Range(0, owner.totalMeleeSounds);
						owner.mySounds[meleeSound].pitch = Random.Range(0.95f, 1.05f);
						owner.mySounds[meleeSound].Play();
						// A 0.35 second recovery runs before the owner returns to AIState 2 at
						// normal speed.
						return Yield(3, new WaitForSeconds(0.35f));
					}
					case 3:
					{
						owner.midAction = false;
						owner.AIState = 2;
						owner.basicAction.speed = 1f;
						YieldDefault(1);
						return false;
					}
					case 1:
					{
						return false;
					}
				}
			}
		}
	}

	[System.Serializable]
	internal sealed partial class DeathRoutine : GenericGenerator<WaitForSeconds>
	{
		public DeathRoutine(PartyMember self_)
		{
			owner = self_;
		}

		/// <summary>
		/// The enumerator is given only the owner, and enumerating it yields no waits.
		/// </summary>
		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new DeathEnumerator(owner);
		}
		
		[System.Serializable]
		internal sealed partial class DeathEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			public DeathEnumerator(PartyMember self_)
			{
				owner = self_;
			}

			internal bool areAllMembersDead;

			internal Vector3 bodyPosition;

			internal int i;

			internal int bodyY;

			internal PartyMember owner;

			// A party member's death runs in die(), so this routine ends at once.
			public override bool MoveNext() { return false; }
		}

		internal PartyMember owner;
	}
}
