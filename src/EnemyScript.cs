/*
 * Holds an enemy's tuning fields, given defaults in the constructor, and drives the enemy through
 * two public steps. initialize looks up the scene's MotherBrain, caches the transform, renderer,
 * health-bar parts and animation states, and spawns one effect instance per prefab. remoteUpdate
 * relies on those cached references, so initialize must run first. Visual updates continue after
 * death, but AI and debuff handling stop once health falls to zero.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public partial class EnemyScript : MonoBehaviour
{
	public SpecialMove[] specialMoves;
	public bool oozeBoss;
	public bool likeABoss;
	public bool immuneToDeath;
	public float[] debuffs;
	public Transform[] myEffectsPrefabs;
	public EffectScript[] myEffects;
	public AudioSource[] mySounds;
	public int totalMeleeSounds;
	public MotherBrain motherBrain;
	public int attackers;
	public int meleeSlot;
	public float colorSpeed;
	public Renderer myRenderer;
	public Transform myTransform;
	public Animation myAnimation;
	public int power;
	public float impactForce;
	public float health;
	public int maxHealth;
	public float healthTimer;
	public bool healthVisible;
	private Transform greenHealthA;
	private Transform redHealthA;
	private Transform greenHealthB;
	private Transform redHealthB;
	public Vector3 movementTarget;
	public Vector3 slideVector;
	public float frictionConstant;
	public float myWeight;
	public float conflagScaleFactor;
	public float aoeRadiusBonus;
	public int avoidChance;
	public int spawningStyle;
	public PartyMember myTargetScript;
	public Transform myTarget;
	public int AIType;
	public bool isMelee;
	public bool chaotic;
	public int AIState;
	public float actionTimer;
	public float moveSpeed;
	public bool canBackpeddle;
	public float runSpeedScale;
	public float primaryActionCooldown;
	public float standingAnimLength;
	public bool tauntable;
	private AnimationState run;
	private AnimationState basicAction;
	private AnimationState spawnAnim;
	private AnimationState paralyzeLoop;
	private AnimationState fearLoop;
	private AnimationState idle;
	public bool invincible;
	public int specialDeath;
	private Transform effectInstance;
	private int i;
	public Vector3 fearLocation;
	public float fearTimer;
	private bool ignoreMovement;
	private Vector3 tempMovementTarget;
	private float stampedeCounter;
	private int randomValue;
	private Vector3 bombVector;
	private Vector3 bombLaunchPoint;
	private float bombFlightSpeed;
	private PartyMember webTarget;
	private Vector3 moveVector;
	private bool ignoreDebuffColor;
	private EnemyScript myHealTarget;
	public bool redAnim;
	public bool greenAnim;
	public bool blueAnim;
	private int baseDamage;
	public Vector3[] meleePositions;
	public PartyMember[] meleeOccupants;
	public float meleeOffset;
	public int mana;
	public Color debuffColor;
	public int mostRecentDebuff;
	public float poisonMagnitude;
	public float meteorDotMagnitude;
	public float conflagDotMagnitude;
	public float baelDotMagnitude;
	public float plagueDotMagnitude;
	public float rangerDotMagnitude;

	/// <summary>
	/// Field values serialized from the Unity inspector replace these defaults once the component
	/// is loaded.
	/// </summary>
	public EnemyScript() : base()
	{
		totalMeleeSounds = 5;
		colorSpeed = 2f;
		power = 30;
		impactForce = 1.2f;
		health = 1000f;
		maxHealth = 1000;
		frictionConstant = 10f;
		myWeight = 1f;
		conflagScaleFactor = 1f;
		spawningStyle = 1;
		AIType = 1;
		isMelee = true;
		moveSpeed = 1.1f;
		canBackpeddle = true;
		runSpeedScale = 1.2f;
		primaryActionCooldown = 1.3f;
		standingAnimLength = 0.5f;
		tauntable = true;
		meleeOffset = 0.21f;
		mana = 50;
		debuffColor = new Color(0.25f, 0.25f, 0.25f);
		mostRecentDebuff = -1;
	}

	public virtual void initialize()
	{
		// GameObject.Find returns null when no object has this name, so the GetComponent call
		// would then throw.
		motherBrain = (MotherBrain)GameObject.Find("**MOTHERBRAIN").GetComponent("MotherBrain");
		myTransform = this.transform;
		myAnimation = this.animation;
		// The model needs a child named "geometry" with a Renderer, and a "life" child holding the
		// four bar transforms below.
		myRenderer = (Renderer)myTransform.Find("geometry").GetComponent(typeof(Renderer));
		greenHealthA = myTransform.Find("life/bar_greenLeft");
		redHealthA = myTransform.Find("life/bar_redLeft");
		greenHealthB = myTransform.Find("life/bar_greenRight");
		redHealthB = myTransform.Find("life/bar_redRight");
		// hitReact runs additively on layer 2, so it blends on top of the running clip instead of
		// replacing it. The health-bar clips use layer 5, which outranks both.
		myAnimation["hitReact"].layer = 2;
		myAnimation["hitReact"].blendMode = AnimationBlendMode.Additive;
		myAnimation["showHealth"].layer = 5;
		myAnimation["hideHealth"].layer = 5;
		myAnimation.Play("idle");
		run = myAnimation["run"];
		// These clips are optional: a missing AnimationState tests false, which leaves basicAction
		// or spawnAnim null.
		if (myAnimation["attack"]) basicAction = myAnimation["attack"];
		if (myAnimation["spawn"]) spawnAnim = myAnimation["spawn"];
		idle = myAnimation["idle"];
		paralyzeLoop = myAnimation["paralyzed"];
		fearLoop = myAnimation["fear"];
		// The shared field i is the loop counter. myEffects must be at least as long as
		// myEffectsPrefabs, because each new instance goes into the same index.
		for (i = 0; i < Extensions.get_length(myEffectsPrefabs); i++)
		{
			effectInstance = (Transform)Instantiate(myEffectsPrefabs[i]);
			myEffects[i] = (EffectScript)effectInstance.GetComponent("EffectScript");
			// The back-reference links each effect instance to the enemy that spawned it.
			myEffects[i].myEnemyBoss = this;
		}
		muteSoundEffects();
	}

	public virtual void remoteUpdate()
	{
		// All per-tick work is skipped while the x position is exactly 10.
		if (myTransform.position.x != 10f)
		{
			shaderAnimation();
			healthAnimation();
			animateSliding();
			// AI and debuffs run only while health is above zero. At 0.5 they run; at 0 or below
			// they stop, while shading, health bars and sliding keep updating.
			if (!(health <= 0))
			{
				AI();
				handleDebuffs();
			}
			// Ooze bosses keep running residualEffects even after health reaches zero.
			if (oozeBoss) residualEffects();
		}
	}
}
