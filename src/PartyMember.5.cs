using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;

public partial class PartyMember : MonoBehaviour
{
	[System.Serializable]
	internal sealed class di : GenericGenerator<WaitForSeconds>
	{
		public di(Transform buffTarget, PartyMember self_)
		{
			target = buffTarget;
			self = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new dj(target, self);
		}

		internal Transform target;
		internal PartyMember self;

		[System.Serializable]
		internal sealed class dj : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			public dj(Transform buffTarget, PartyMember self_)
			{
				target = buffTarget;
				self = self_;
			}

			internal Transform target;
			internal PartyMember self;

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
					{
						self.tempAllyScript = ((PartyMember)((Component)target).GetComponent("PartyMember"));
						// When the target is not a PartyMember, the member drops back to idle and
						// clears its target. A dead ally still gets the wait, and is rejected when
						// case 2 runs.
						if (!(null == self.tempAllyScript))
						{
							if (!(self.tempAllyScript.health <= 0))
							{
								self.myAnimation.Stop("cast");
								self.myAnimation.Play("cast");
								self.actionTimer = 0;
							}
							return Yield(2, new WaitForSeconds(0.23f));
						}
						else
						{
							self.AIState = 0;
							self.myTarget = null;
							self.myAnimation.Play("idle");
						}
						YieldDefault(1);
						return false;
					}
					case 2:
					{
						self.tempAllyScript = ((PartyMember)((Component)target).GetComponent("PartyMember"));
						// The ally is looked up again after the 0.23 second wait, and the buff
						// lands only if this member is still in state 2 and the ally is still
						// alive.
						if (self.AIState == 2 && !(self.tempAllyScript.health <= 0))
						{
							// Each buff slot holds its remaining time, and a fresh cast resets it
							// to the full duration kept in motherBrain.
							self.tempAllyScript.buffs[14] = self.motherBrain.buffDurations[14];
							// passives[0] decides the split: 1 favours power, -1 favours armor,
							// and any other value gives an even split. With power 10, the 1.5 side
							// becomes 15 after the int cast.
							if (self.passives[0] == 1)
							{
								self.tempAllyScript.bardBuffPower = (int)(self.power * 1.5f);
								self.tempAllyScript.bardBuffArmor = (int)self.power;
							}
							else if (self.passives[0] == -1)
							{
								self.tempAllyScript.bardBuffPower = (int)self.power;
								self.tempAllyScript.bardBuffArmor = (int)(self.power * 1.5f);
							}
							else
							{
								self.tempAllyScript.bardBuffPower = (int)self.power;
								self.tempAllyScript.bardBuffArmor = (int)self.power;
							}
							if (self.passives[2] != 0)
							{
								self.tempAllyScript.buffs[18] = self.motherBrain.buffDurations[18];
							}
							if (self.passives[3] == 1)
							{
								self.tempAllyScript.buffs[22] = self.motherBrain.buffDurations[22];
							}
							self.myEffects[0].activate(target.position, target);
							self.mySounds[0].Play();
							self.tempAllyScript.colorSpeed = 0.7f;
							self.tempAllyScript.activateColors();
							// A material colour is returned as a copy, so each channel is changed
							// on a local value and then written back.
							Color color = self.tempAllyScript.myRenderer.material.color;
							color.r = 0.4f;
							self.tempAllyScript.myRenderer.material.color = color;
							Color color2 = self.tempAllyScript.myRenderer.material.color;
							color2.b = 0.5f;
							self.tempAllyScript.myRenderer.material.color = color2;
						}
						else if (self.AIState == 2 && !(self.tempAllyScript.health > 0))
						{
							self.AIState = 0;
							self.myAnimation.CrossFade("idle", 0.25f);
							self.myTarget = null;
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
	internal sealed class dk : GenericGenerator<WaitForSeconds>
	{
		public dk(Transform projectileTarget, PartyMember self_)
		{
			target = projectileTarget;
			self = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new dl(target, self);
		}

		internal Transform target;
		internal PartyMember self;

		[System.Serializable]
		internal sealed class dl : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			public dl(Transform projectileTarget, PartyMember self_)
			{
				target = projectileTarget;
				self = self_;
			}

			internal Transform target;
			internal PartyMember self;

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
					{
						self.mySounds[0].pitch = Random.Range(0.9f, 1.1f);
						self.mySounds[0].Play();
						self.myAnimation.Stop("cast");
						self.myAnimation.Play("cast");
						self.myWeaponAnimation.Stop();
						self.myWeaponAnimation.Play("cast");
						self.actionTimer = 0;
						// Sound and animation start at once, and the projectile follows 0.15
						// seconds later to match the cast motion.
						return Yield(2, new WaitForSeconds(0.15f));
					}
					case 2:
					{
						if (self.AIState == 2)
						{
							// The spawn point is pushed forward along the facing, since
							// localScale.x is ±1.
							self.myEffects[0].activate(self.myTransform.position + new Vector3(self.myTransform.localScale.x * 0.9f, 0f, 0f), target);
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
	internal sealed class dm : GenericGenerator<WaitForSeconds>
	{
		public dm(Transform projectileTarget, PartyMember self_)
		{
			target = projectileTarget;
			self = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new dn(target, self);
		}

		internal Transform target;
		internal PartyMember self;

		[System.Serializable]
		internal sealed class dn : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			public dn(Transform projectileTarget, PartyMember self_)
			{
				target = projectileTarget;
				self = self_;
			}

			internal Transform target;
			internal PartyMember self;

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
					{
						self.mySounds[0].Play();
						self.myAnimation.Stop("attack");
						self.myAnimation.Play("attack");
						self.actionTimer = 0;
						// meleeOffset times the strike so that it lines up with the attack
						// animation.
						return Yield(2, new WaitForSeconds(self.meleeOffset));
					}
					case 2:
					{
						if (self.AIState == 2)
						{
							self.myEffects[0].activate(self.myTransform.position + new Vector3(self.myTransform.localScale.x * 0.4f, 0f, -0.1f), target);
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
	internal sealed class dp : GenericGenerator<WaitForSeconds>
	{
		public dp(EnemyScript whoHitMe, PartyMember self_)
		{
			enemy = whoHitMe;
			self = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new dq(enemy, self);
		}

		internal EnemyScript enemy;
		internal PartyMember self;

		[System.Serializable]
		internal sealed class dq : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			public dq(EnemyScript whoHitMe, PartyMember self_)
			{
				enemy = whoHitMe;
				self = self_;
			}

			internal EnemyScript enemy;
			internal PartyMember self;

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
					{
						self.midAction = true;
						// AIState 100 holds the member in this strike; case 3 hands it back to
						// state 2 once the 0.35 second recovery is over.
						self.AIState = 100;
						// Turns the member to face the enemy by flipping localScale.x to -1 or 1,
						// and refreshes the health bar only when the facing actually changes.
						if (!(self.myTransform.position.x <= enemy.myTransform.position.x))
						{
							if (-1 != self.myTransform.localScale.x)
							{
								Vector3 localScale = self.myTransform.localScale;
								localScale.x = -1;
								self.myTransform.localScale = localScale;
								self.updateHealthBar(1);
							}
						}
						else if (!(self.myTransform.position.x > enemy.myTransform.position.x))
						{
							if (1 != self.myTransform.localScale.x)
							{
								Vector3 localScale2 = self.myTransform.localScale;
								localScale2.x = 1;
								self.myTransform.localScale = localScale2;
								self.updateHealthBar(1);
							}
						}
						self.basicAction.speed = 1.75f;
						self.myAnimation.Stop("attack");
						self.myAnimation.Play("attack");
						// The wait is divided by the same factor as the animation speed, so the
						// hit still lands on the swing frame; a meleeOffset of 0.35 gives a 0.2
						// second wait.
						return Yield(2, new WaitForSeconds(self.meleeOffset / 1.75f));
					}
					case 2:
					{
						// Direction is taken at impact time, so knockback follows the enemy's
						// current position rather than where it stood when the swing began.
						Vector3 vector = (enemy.myTransform.position - self.myTransform.position).normalized;
						if (self.critChance > 0)
						{
							// Random.Range(int,int) excludes the upper bound, so the roll is 0..99
							// and the crit lands when it is at most critChance; a critChance of 10
							// crits on 11 of 100 rolls.
							if (Random.Range(0, 100) <= self.critChance)
							{
								enemy.takeDamage((int)(self.power * 2), vector * self.impactForce, self);
							}
							else
							{
								enemy.takeDamage((int)self.power, vector * self.impactForce, self);
							}
						}
						else
						{
							enemy.takeDamage((int)self.power, vector * self.impactForce, self);
						}
						// Five percent slow proc, rolled over 1..100. A slow with more than 3
						// seconds left is kept; otherwise it is reset to 3 seconds at strength
						// 0.15.
						if (self.passives[0] == 1 && Random.Range(1, 101) <= 5 && !(enemy.debuffs[3] > 3f))
						{
							enemy.debuffs[3] = 3f;
							enemy.debuffs[4] = 0.15f;
						}
						self.myEffects[0].activate(enemy.myTransform.position + new Vector3(0f, 0f, -0.05f), null);
						// The index is drawn from 0 up to totalMeleeSounds - 1, so mySounds needs
						// at least totalMeleeSounds entries.
						int num4 = Random.Range(0, self.totalMeleeSounds);
						self.mySounds[num4].pitch = Random.Range(0.95f, 1.05f);
						self.mySounds[num4].Play();
						return Yield(3, new WaitForSeconds(0.35f));
					}
					case 3:
					{
						self.midAction = false;
						self.AIState = 2;
						// Puts back the normal action speed that the strike raised to 1.75.
						self.basicAction.speed = 1f;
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
	internal sealed partial class dr : GenericGenerator<WaitForSeconds>
	{
		public dr(PartyMember self_)
		{
			ya = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new ds(ya);
		}
		
		[System.Serializable]
		internal sealed partial class ds : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			public ds(PartyMember self_)
			{
				yf = self_;
			}

			internal bool yb;

			internal Vector3 yc;

			internal int yd;

			internal int ye;

			internal PartyMember yf;

			// A party member's death runs as die(); this copy keeps only its fields.
			public override bool MoveNext() { return false; }
		}

		internal PartyMember ya;
	}
}
