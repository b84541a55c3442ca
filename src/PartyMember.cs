/*
 * A Unity component for one party character, which sets itself up once and is then driven each
 * frame by an outside caller. initialize finds the scene's MotherBrain and the model's child
 * transforms, picks animation clips and layers, attaches the weapon and off-hand, loads a texture
 * sized to the screen, and applies class and passive stat modifiers. The Necromancer variant also
 * spawns a pet. remoteUpdate reads fields that initialize fills in, such as petScript, so
 * initialize has to run first. Buffs, health and shader animation run every frame, while AI,
 * blinking, cooldowns and class routines run only while health is above zero.
 */
using UnityEngine;

[System.Serializable]
public partial class PartyMember : MonoBehaviour
{
	public PetScript petScript;
	
	public bool invincible;
	
	private Transform greenHealthA, redHealthA, greenHealthB, redHealthB;
	
	public Transform mainHandBone;
	public Transform offHandBone;
	
	public Vector3 flamePatch;
	public Vector3 flamePatch2;
	
	public int browniePoints;
	public bool flee;
	
	public Transform myTransform;
	public Animation myAnimation;
	
	public Transform myWeapon;
	public Transform myOffhand;
	public Animation myWeaponAnimation;
	
	public Renderer myRenderer;
	public Renderer myRenderer2;
	
	public Transform myTarget;
	public EnemyScript myTargetEnemyScript;
	public MotherBrain motherBrain;
	public Transform blinkingBone;
	public Vector3 movementTarget;
	
	public bool healthVisible;
	public bool selected;
	public bool commandPending;
	public bool midAction;
	public float healthTimer;
	
	
	public string myTextureName = "textureName";
	
	public int AIState;
	
	private Transform effectInstance;
	
	//Animation variables.
	public AnimationState run;
	public AnimationState powerUp;
	private AnimationState basicAction;
	private AnimationState specialAction;
	private AnimationState teleport;
	public Vector3 slideVector;
	
	private int internalIntCounter = 7;
	private float internalTimeCounter;
	
	private float blinkCooldown = 10f;
	
	//Effect handling variables.
	private int whichVolley = 18;
	/// <summary>
	/// Indexed by buff id; remoteUpdate reads index 25, so the array needs at least 26 entries
	/// before the first update.
	/// </summary>
	public float[] buffs;
	
	//Character Variables
	public int characterClass = CharClass.CLERIC;
	
	public float colorSpeed = 2f;
	public float actionTimer;
	public float primaryActionCooldown = 1.3f;
	
	//Passive and Action IDs
	public int[] passives;
	public int[] abilities;
	public float[] cooldowns;
	public float[] remainingCooldowns;
	public string[] myEffectNames;
	public int[] myEffectPrereqs;
	public EffectScript[] myEffects;
	
	//Action Sound Effect
	public AudioSource[] mySounds;
	
	public int totalMeleeSounds = 5;
	
	//Character Stats
	public int dragType = 2; //1 = Solo, 2 = Group, 3 = Can't be dragged/dragged alone
	public int AIType = 1;
	public float power = 15f;
	public float defense = 20f;
	public int sentinelDefense;
	public float impactForce = 2f;
	public float moveSpeed = 1.5f;
	public float runAnimMod = 2f / 3f;
	
	public float positionThreshold = .1f;
	public int meleeSlot;
	
	public int preferBack;
	public float health = 1000f;
	public float maxHealth = 1000f;
	public float passiveRegen;
	public int wardChance;
	public int critChance;
	public int noCooldownChance;
	public float bonusXP = 100f;
	public float lifeDraining;
	public float bonusHealing;
	

	//Variables invented for the Bard
	public float bardCoefficient = 1f;
	private Vector3 moveVector;
	private float autoAttackTimer = .5f;
	public bool prestissimo;
	public bool noHitReact;
	
	//Variables invented for the Rogue
	public PartyMember myProtector;
	public bool redAnim;
	public bool greenAnim;
	public bool blueAnim;
	public bool alphaAnim;
	private PartyMember tempAllyScript;
	
	//Variables invented for the Mage
	public float directHealHotMagnitude;
	public float bardHotMagnitude;
	public int bardBuffPower;
	public int bardBuffArmor;
	public float meleeOffset = .21f;
	public float auraTimer;
	
	//Variables invented for the Fighter
	public Vector3[] meleePositions;
	public EnemyScript[] meleeOccupants;
	public int attackers;
	
	public float frictionConstant = 10f;
	public float myWeight = 1f;
	
	private float colorPulseTimer;
	private Color buffColor = new Color(.25f, .25f, .25f);
	
	private int mostRecentBuff;
	
	private int specialAwaitingTarget = -1;
	
	private Vector3 pounceDestination;
	private float pounceTimer;
	private float pounceSpeed;
	private GameObject tempGO;
	
	public float returnedDamage;
	
	
	//Called when the GameObject is created.
	public virtual void initialize()
	{
		midAction = false;
		// Replaces the field's 10-second default with a random 1 to 5 seconds, so each member's
		// first blink comes at a different time.
		blinkCooldown = Random.Range(1f, 5f);
		myTransform = transform;
		myAnimation = animation;
		// Needs a scene object with exactly this name carrying a MotherBrain; if none exists, Find
		// returns null and the GetComponent call throws.
		motherBrain = (MotherBrain)GameObject.Find("**MOTHERBRAIN").GetComponent("MotherBrain");
		// The model must have a child named "geometry" with a Renderer; Necromancers also need
		// "geometry2".
		myRenderer = (Renderer)myTransform.Find("geometry").GetComponent(typeof(Renderer));
		if(characterClass == CharClass.NECROMANCER)
			myRenderer2 = (Renderer)myTransform.Find("geometry2").GetComponent(typeof(Renderer));
		
		//Find bones in the mesh.
		mainHandBone = myTransform.Find("arm_l/weapon");
		if((characterClass == CharClass.FIGHTER)||(characterClass == CharClass.PALADIN)) offHandBone = myTransform.Find("shield");
		else if(characterClass == CharClass.RANGER) offHandBone = myTransform.Find("arm_r/weapon2");
		
		blinkingBone = myTransform.Find("head/blink");
		greenHealthA = myTransform.Find("life/bar_greenLeft");
		redHealthA = myTransform.Find("life/bar_redLeft");
		greenHealthB = myTransform.Find("life/bar_greenRight");
		redHealthB = myTransform.Find("life/bar_redRight");
		
		
		//Find animations in the mesh and assign certain animations to certain states.
		if(myAnimation["cast"])
			basicAction = myAnimation["cast"];
		else if(myAnimation["attack"])
			basicAction = myAnimation["attack"];
		
		// The first special clip found is used, in this fixed order, and basicAction is the
		// fallback.
		if(myAnimation["sneakAttack"])
			specialAction = myAnimation["sneakAttack"];
		else if(myAnimation["shieldRush"])
			specialAction = myAnimation["shieldRush"];
		else if(myAnimation["reckless"])
			specialAction = myAnimation["reckless"];
		else if(myAnimation["specialShot"])
			specialAction = myAnimation["specialShot"];
		else specialAction = basicAction;
		
		if(characterClass == CharClass.MAGE)
			teleport = myAnimation["teleport"];
		
		if(myAnimation["powerUp"])
		{
			powerUp = myAnimation["powerUp"];
			powerUp.speed = 10;
		}
		
		if(myAnimation["charge"])
			myAnimation["charge"].speed = 2.5f;
		
		// These clips go on higher layers with additive blending so they play on top of the base
		// layer-0 run and idle clips. Every model must contain select, hitReact, showHealth,
		// hideHealth and run, or these lines fail.
		myAnimation["select"].layer = 1;
		myAnimation["select"].blendMode = AnimationBlendMode.Additive;
		
		myAnimation["hitReact"].layer = 2;
		myAnimation["hitReact"].blendMode = AnimationBlendMode.Additive;
		
		myAnimation["showHealth"].layer = 5;
		myAnimation["hideHealth"].layer = 5;
		
		run = myAnimation["run"];
		
		
		
		// Reparenting to the hand bone with a zero local offset and rotation makes the weapon
		// follow the bone's animation.
		if(myWeapon)
		{
			myWeapon.parent = mainHandBone;
			myWeapon.localPosition = new Vector3(0,0,0);
			myWeapon.localEulerAngles = new Vector3(0,0,0);
			myWeaponAnimation = (Animation)myWeapon.GetComponent(typeof(Animation));
		}
		
		// offHandBone is searched for only for Fighter, Paladin and Ranger, so for other classes
		// it keeps whatever value it already had.
		if(myOffhand)
		{
			myOffhand.parent = offHandBone;
			myOffhand.localPosition = new Vector3(0,0,0);
			myOffhand.localEulerAngles = new Vector3(0,0,0);
		}
		
		createMyEffects();
		
		// Screens up to 500 pixels wide load the low-resolution variant. For example, width 480
		// with the default name loads "DynamicTextures/textureNameLo".
		if(Screen.width > 500)
		{
			myRenderer.material.mainTexture = (Texture)Resources.Load("DynamicTextures/" + myTextureName);
			if(myRenderer2 != null)
				myRenderer2.material.mainTexture = (Texture)Resources.Load("DynamicTextures/" + myTextureName);
		}
		else
		{
			myRenderer.material.mainTexture = (Texture)Resources.Load("DynamicTextures/" + myTextureName + "Lo");
			if(myRenderer2 != null)
				myRenderer2.material.mainTexture = (Texture)Resources.Load("DynamicTextures/" + myTextureName + "Lo");
		}
		
		
		// Multipliers compound in the order written. For example, a Fighter with passives[0] == -1
		// goes from power 15 to 17.25.
		if((characterClass == CharClass.FIGHTER)&&(passives[0] == -1))
			power*=1.15f;
		else if((characterClass == CharClass.FIGHTER)&&(passives[0] == 1))
			defense*=1.15f;
			
		if((characterClass == CharClass.ROGUE)&&(passives[3] == -1))
			power*=1.10f;
		
		if((characterClass == CharClass.BARD)&&(passives[1] == -1))
			power*=1.15f;
		
		if((characterClass == CharClass.ROGUE)&&(passives[1] == -1))
			moveSpeed *= 1.15f;
		else if((characterClass == CharClass.ROGUE)&&(passives[1] == 1))
			defense*=1.15f;
		if((characterClass == CharClass.ROGUE)&&(passives[0] == 1))
			primaryActionCooldown *=.85f;
		
		if((characterClass == CharClass.MAGE)&&(passives[0] == -1))
			myEffects[0].projectileDamageMod = 1.2f;
		else if((characterClass == CharClass.RATMAN)&&(passives[0] == 1))
			myEffects[0].projectileDamageMod = 1.15f;
			
		if((characterClass == CharClass.MAGE)&&(passives[1] == -1))
			wardChance+=20;
		
		if((characterClass == CharClass.ROGUE)&&(passives[0] == -1))
			critChance+=20;
		else if((characterClass == CharClass.RANGER)&&(passives[1] == 1))
			critChance+=20;
			
		if((characterClass == CharClass.PALADIN)&&(passives[0] == 1))
			defense*=1.15f;
		else if((characterClass == CharClass.PALADIN)&&(passives[0] == -1))
		{
			primaryActionCooldown*=.9f;
			moveSpeed*=1.1f;
		}
			
		if((characterClass == CharClass.NECROMANCER)&&(passives[0] == 1))
			critChance+=15;
		else if((characterClass == CharClass.BARD)&&(passives[0] == -1))
			critChance+=15;
		
		if((characterClass == CharClass.PALADIN)&&(passives[1] == 1))
		{
			health*=1.2f;
			maxHealth*=1.2f;
		}
		if((characterClass == CharClass.RATMAN)&&(passives[0] == -1))
			lifeDraining+=30;
		
		if((characterClass == CharClass.BARD)&&(passives[1] == 1))
			bonusHealing+=10;
		
		// This runs after every defense multiplier above, so allies receive a quarter of the final
		// value. For example, defense 20 times 1.15 gives 23, and (int)(23 * .25) is 5. It assumes
		// playerScripts has at least four slots, and skips empty slots and this member.
		if((characterClass == CharClass.PALADIN)&&(passives[2] != 0))
		{ 
			for(int i = 0; i < 4; i++)
				if(motherBrain.playerScripts[i])
					if(motherBrain.playerScripts[i] != this)
						motherBrain.playerScripts[i].sentinelDefense = (int)(defense * .25f);
		}
		
		// Turns a percentage bonus into a multiplier: 10 becomes 1.1. A zero bonus stays 0, not 1.
		if(bonusHealing!=0)
			bonusHealing = (100+bonusHealing)/100;
		
		// Percent to fraction: 30 becomes 0.3.
		if(lifeDraining!=0)
			lifeDraining/=100;

		// The 100 default becomes 1.0. This division and the multipliers above are unconditional,
		// so calling initialize a second time would apply them again.
		bonusXP/=100;
		
		
		myAnimation.Play("idle");
		
		muteSoundEffects();
		
		if((characterClass == CharClass.NECROMANCER)&&(passives[2] != 0))
		{
			// The pet's owner is set before its Initialize call. remoteUpdate then updates the pet
			// after its owner each frame.
			tempGO = (GameObject)Instantiate(Resources.Load("Allies/Dog"));
			petScript = (PetScript)tempGO.GetComponent(typeof(PetScript));
			petScript.myOwner = this;
			petScript.Initialize();
		}
	}
	
	//Called every frame.
	public virtual void remoteUpdate()
	{
		// Buffs keep ticking even at zero health, while the block below is skipped for a dead
		// member.
		handleBuffs();
		
		if(health>0)
		{
			AI();
			blink();
			handleCooldowns();
		
			//Start of character specific functions.
			if(characterClass == CharClass.CLERIC)
				clericAuraAttack();
			else if(characterClass == CharClass.NECROMANCER)
				flameArrowPulse();
		}
		// Health and shader animation still run after death, so the bars and colour effects keep
		// updating.
		healthAnimation();
		shaderAnimation();
		// A positive buffs[25] suppresses sliding for as long as that value stays above zero.
		if(buffs[25] <= 0)
			animateSliding();
		
		
		if(petScript) petScript.RemoteUpdate();
	}
}

/// <summary>
/// Integer ids compared with PartyMember.characterClass throughout; the class names here are the
/// only meaning the code gives them.
/// </summary>
public class CharClass
{
	public const int CLERIC = 1;
	public const int FIGHTER = 2;
	public const int ROGUE = 3;
	public const int MAGE = 4;
	public const int RATMAN = 5;
	public const int BARD = 6;
	public const int RANGER = 7;
	public const int NECROMANCER = 9;
	public const int PALADIN = 10;
}
