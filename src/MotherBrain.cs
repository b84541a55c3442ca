/*
 * Runs one battle scene. Awake reads the current level from the shared Database object, spawns the
 * saved party with stats built from class scaling and gear, fills the enemy pools and picks
 * textures by screen width. Each Update then turns touches or mouse input into selection and drag
 * commands through per-finger state arrays, forwards remoteUpdate to every ally and enemy,
 * animates the action bar and fader, and runs either the wave spawner or the scripted tutorial.
 * End-of-battle coroutines award gold, loot and XP, or show defeat and arena results, and finally
 * set DB.transferLevel and load scene 4. Time.timeScale is shared state: pausing caches and zeroes
 * it, and special moves drop it to 0.1 for a moment.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MotherBrain : MonoBehaviour
{
    public AudioSource victoryMusic;
    public Transform killsText;
    public Animation killsTextAnim;
    public Transform recordText;
    public Animation recordTextAnim;
    public Transform killCountText;
    public Animation killCountAnim;
    /// <summary>
    /// Both entries get the same kill count string in defeatSequence, so the array needs at least
    /// two elements.
    /// </summary>
    public TextMesh[] killCountTextText;
    public Transform arenaText;
    public Animation arenaTextAnim;
    /// <summary>
    /// Starts as a percentage of 100, gear with item ids 36..37 adds to it in Awake for the whole
    /// party, and Awake then divides it by 100 to make a gold multiplier. For example, one item of
    /// power 15 gives 115 / 100 = 1.15, which levelCompleteSequence multiplies into the gold
    /// reward.
    /// </summary>
    public float bonusGold = 100f;
    public Transform defeatText;
    public Animation defeatTextAnim;
    /// <summary>
    /// Per party slot, seconds left before the level-up text plays its hide animation;
    /// XPBarAnimation sets it to 1.2 on each level-up and counts it down to 0.
    /// </summary>
    public float[] levelUpTextTimer;
    public Transform[] levelUpText;
    public Animation[] levelUpTextAnim;
    /// <summary>
    /// XP bar fill transforms per party slot; local x runs from 0.82 (empty) to -0.82 (full).
    /// lightBar holds the target position and darkBar slides toward it in XPBarAnimation.
    /// </summary>
    public Transform[] darkBar;
    public Transform[] lightBar;
    public Transform[] XPBars;
    /// <summary>
    /// Entry i and entry i + 4 both receive slot i's XP text, so the array needs at least eight
    /// elements.
    /// </summary>
    public TextMesh[] XPTextText;
    public Animation[] XPBarAnim;
    public Animation[] XPTextAnim;
    public Transform lootFrame;
    public Animation lootFrameAnim;
    public Renderer lootIcon;
    public Transform goldText;
    public Animation goldTextAnim;
    public TextMesh[] goldTextText;
    public Renderer coinIcon;
    public Transform spoilsText;
    public Animation spoilsTextAnim;
    public Transform lootText;
    public Animation lootTextAnim;
    public TextMesh[] lootTextText;
    public Transform victoryText;
    public Animation victoryTextAnim;
    public Renderer loadingText;
    public AudioSource BGMusic;
    /// <summary>
    /// Overwritten in Awake from the level record; it builds the background texture path
    /// "Battlefields/" + whichMap, with "Lo" appended on small screens.
    /// </summary>
    public string whichMap = "forest1";
    public string enemySet = "goblin";
    /// <summary>
    /// Each enemy type gets six pooled instances in populateEnemyPools, so enemyScripts must hold
    /// at least 6 × totalEnemyTypes entries.
    /// </summary>
    public int totalEnemyTypes = 1;
    public Wave[] waves;
    /// <summary>
    /// Index of the next entry to spawn in the current wave's enemies list; enemySpawn resets it to
    /// 0 whenever the wave changes.
    /// </summary>
    public int wavePosition;
    /// <summary>
    /// Seconds until the next spawn attempt. It counts down only while activeEnemies is below
    /// maxEnemies, and each successful spawn reloads it from spawnCooldown.
    /// </summary>
    public float spawnDelay;
    public float spawnCooldown;
    /// <summary>
    /// This class only increments the counter, on each spawn; enemySpawn moves to the next wave
    /// only after it reads 0 again.
    /// </summary>
    public int activeEnemies;
    public int maxEnemies = 3;
    public float[] buffDurations;
    public float[] buffMagnitudes;
    public float[] debuffDurations;
    public float[] debuffMagnitudes;
    public Transform actionBar;
    public Animation actionBarAnimation;
    public Transform actionButton1;
    public Transform actionButton2;
    public Transform actionButton3;
    /// <summary>
    /// Three cooldown shades, one per action button. interfaceAnimation sets each local y to
    /// remaining / total cooldown × -0.392.
    /// </summary>
    public Transform[] shades;
    public Transform[] flashers;
    public Transform[] currentIcons;
    /// <summary>
    /// Icons in blocks of five per class: index (class - 1) × 5 is the primary ability, and (class
    /// - 1) × 5 + n - 1 is the icon for ability value n.
    /// </summary>
    public Transform[] classIcons;
    public PartyMember[] playerScripts;
    public EnemyScript[] enemyScripts;
    /// <summary>
    /// Per fingerId flag (0..9). playerControl clears all ten each frame and sets 1 for every
    /// finger still reported. A slot that stays 0 while its touchState is non-zero is treated as a
    /// release.
    /// </summary>
    public int[] touchReleaseCheck;
    /// <summary>
    /// Per finger: 0 idle, -1 press already handled with nothing to drag, 1 pressed on a free ally
    /// but not yet moved past draggingThreshold, 2 or 3 dragging with that ally's dragType. In
    /// state 2 the drag can target allies or ground; in state 3 it can target enemies or ground.
    /// </summary>
    public int[] touchState;
    /// <summary>
    /// Screen position where each finger first touched an ally; it is the reference point for the
    /// drag threshold.
    /// </summary>
    public Vector2[] touchContactPosition;
    public LayerMask partyMask;
    public LayerMask actionBarMask;
    public LayerMask groundMask;
    public LayerMask enemyMask;
    public Camera cameraLens;
    public Animation cameraShaker;
    public Transform leader;
    public PartyMember leaderScript;
    /// <summary>
    /// Per finger, the ally under the initial press. It stays set after release, so later frames
    /// can still reach it.
    /// </summary>
    public Transform[] leaderCandidate;
    /// <summary>
    /// Per finger, the ally or enemy currently under the drag, or null when the drag points at
    /// ground. After release it stays set, so the dot keeps tracking that target while the line
    /// hides.
    /// </summary>
    public Transform[] targetCandidate;
    public Transform selectionCircle;
    public Animation selectionCircleAnim;
    /// <summary>
    /// Distance in screen pixels a finger must move from its contact point before a press on an
    /// ally becomes a drag.
    /// </summary>
    public float draggingThreshold = 5f;
    /// <summary>
    /// drawnLine, drawnDot, drawnTip, lineRenderer and lineAnim are parallel per-finger arrays
    /// indexed by fingerId. drawnDot's parent is moved to z 9 to show a line and z 10 to hide it.
    /// </summary>
    public Transform[] drawnLine;
    public Transform[] drawnDot;
    public Transform[] drawnTip;
    public Renderer[] lineRenderer;
    public Animation[] lineAnim;
    /// <summary>
    /// Upper z limit for the drag dot when it points at ground; a dot beyond it is pulled back to
    /// this value.
    /// </summary>
    public float cieling = 4.3f;
    public float edge = 3.42f;
    public float floor = -2.8f;
    public Renderer backgroundRenderer;
    public Renderer interfaceRenderer;
    public Renderer selectionCircleRenderer;
    /// <summary>
    /// Lerp target switch for the background colour: true eases it toward 0.35 grey, false eases it
    /// back to white.
    /// </summary>
    public bool dimBackground;
    /// <summary>
    /// Per action button: while true, interfaceAnimation reparents that button's flasher and blinks
    /// it.
    /// </summary>
    public bool[] flashIcon;
    public Transform powerUpEffect;
    public Animation powerUpAnimation;
    private bool paused;
    public AudioSource[] audioPool;
    public Database DB;
    public Transform pauseScreen;
    private GameObject tempGO;
    private Transform tempTransform;
    /// <summary>
    /// Index into the level's wave list. In arena mode it is picked at random each time a wave
    /// ends, so arena levels never run out of waves.
    /// </summary>
    private int currentWave;
    private Transform tutorialWindow;
    private Renderer lucilleIcon;
    private Renderer shepherdIcon;
    /// <summary>
    /// Step number of the scripted tutorial, from 1 to 47. tutorialDriver advances it either when a
    /// condition is met or when the player taps during a dialog step.
    /// </summary>
    public int tutorialState;
    private TextPrint tutorialText;
    private Transform tutorialHand;
    private HandScript tutorialHandScript;
    private Transform tutorialArrow;
    private Transform tutorialArrow2;
    private EnemyScript tutorialDummy;
    public EffectScript fullScreenFlash;
    public int totalKills;
    /// <summary>
    /// Arena difficulty level. When a wave ends with totalKills above enemyTier × 10, enemies are
    /// strengthened and the tier rises; tier 1 needs 11 kills.
    /// </summary>
    private int enemyTier = 1;
    public bool arenaMode;
    private Touch touch;
    /// <summary>
    /// Seconds before the first normal frame. When it expires, Update replays partyEntrance and
    /// starts the music.
    /// </summary>
    private float initialDelay = 0.7f;
    private Ray tempRay;
    private RaycastHit tempHit;
    private PartyMember tempAllyScript;
    private EnemyScript tempEnemyScript;
    private Animation tempAnimation;
    private int totalTouches;
    private int theFingerId;
    private Vector2 tapPosition;
    /// <summary>
    /// True for a frame in which the mouse stands in for finger 0, so the touch loop must not call
    /// Input.GetTouch.
    /// </summary>
    private bool fakeTap;
    private bool touchReleased;
    /// <summary>
    /// Time scale saved when pausing and restored on resume. Pausing only happens at scale 1, so it
    /// always holds 1.
    /// </summary>
    private float cachedTimeScale;
    public LayerMask okayMask;
    public LayerMask cancelMask;
    /// <summary>
    /// Negative means no exit is running. Once set to 0 it counts up in real frames: at 1.5 the
    /// fader is enabled to fade to black, and at 3 the scene loads.
    /// </summary>
    private float flee = -1f;
    /// <summary>
    /// True while updateActionBar waits out the hide animation, so interfaceAnimation stops moving
    /// the cooldown shades.
    /// </summary>
    public bool freezeUI;
    public float baseFlashDelay = 0.1f;
    /// <summary>
    /// Countdown for blinking the action-button flashers. It is shared by all three buttons, so
    /// they blink on one clock.
    /// </summary>
    private float flashDelay = 0.1f;
    /// <summary>
    /// Music playback position saved when the app is suspended, so OnApplicationPause can resume
    /// from it.
    /// </summary>
    private float musicTime;
    public Renderer fader;
    /// <summary>
    /// 1 fades the fader out to transparent and then disables it; 2 fades it in to opaque.
    /// </summary>
    public int fadeStatus = 1;
    public bool levelComplete;
    public bool disableSpecials;
    public bool charSwitchAuthorized = true;
    /// <summary>
    /// Starts true. Update calls playerControl only while it is false; the tutorial steps clear and
    /// set it to hand control to the player and take it back.
    /// </summary>
    public bool disableInput = true;
    /// <summary>
    /// Dialog lines for the tutorial, indexed 0 through 34 by tutorialDriver.
    /// </summary>
    public string[] tutorialStrings;
    private int tutorialReleaseCheck;
    private int tutorialTouchCount;
    /// <summary>
    /// Single-touch latch for the tutorial: 0 means the next press advances a dialog step, -1 means
    /// the press is already used until release.
    /// </summary>
    private int tutorialTouchState;
    /// <summary>
    /// Set by levelCompleteSequence once the XP targets are in place. While it is true, Update
    /// starts XPBarAnimation every frame, and XPBarAnimation clears it when every bar has finished.
    /// </summary>
    public bool animateXPBars;
    /// <summary>
    /// Party slot indexes ranked by browniePoints, with [3] the highest. The ranking code treats -1
    /// as an unfilled rank, so entries must start at -1.
    /// </summary>
    public int[] finalBrowniePoints;
    public bool partyFormUp;
    /// <summary>
    /// Set when this victory was the first kill of the final boss, which makes the exit send
    /// DB.transferLevel 5 instead of 2.
    /// </summary>
    public bool finalBossFirstKill;
    public Transform pauseTransform;
    public Transform score;
    public TextMesh scoreText;

    public virtual void Awake()
    {
        // Prefers the database object named "**DATABASE" and otherwise uses the sandbox-named one.
        // If neither exists, the GetComponent call is made on null and throws.
        if (GameObject.Find("**DATABASE"))
            DB = (Database) GameObject.Find("**DATABASE").GetComponent("Database");
        else
            DB = (Database) GameObject.Find("**DATABASE_Sandboxonly").GetComponent("Database");
        // Arena levels start on a random wave. Random.Range with int arguments excludes the upper
        // bound, so the index is valid whenever the wave list is non-empty.
        if (DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].arena)
        {
            arenaMode = true;
            currentWave = UnityEngine.Random.Range(0, Extensions.get_length(DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves));
        }
        whichMap = DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].whichMap;
        enemySet = DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].enemySet;
        totalEnemyTypes = DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].totalEnemyTypes;
        // Music clip is loaded by the path stored on the level record; Play is deferred until
        // initialDelay runs out.
        BGMusic.clip = (AudioClip) Resources.Load(DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].music);
        // Normal battles copy the first wave's initial delay, enemy cap and spawn cooldown. The
        // tutorial leaves these at their defaults and builds its own guide objects instead,
        // because tutorialDriver replaces enemySpawn.
        if (!DB.tutorial)
        {
            spawnDelay = DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves[currentWave].initialDelay;
            maxEnemies = DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves[currentWave].maxEnemies;
            spawnCooldown = DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves[currentWave].spawnDelay;
        }
        else
        {
            // Instantiates the tutorial window, two arrows, the pointing hand and a dummy enemy
            // from Resources, then caches the components that tutorialDriver drives every frame.
            tempGO = (GameObject) Instantiate(Resources.Load("TutorialWindow"));
            tutorialWindow = tempGO.transform;
            tempGO = (GameObject) Instantiate(Resources.Load("TutorialArrow"));
            tutorialArrow = tempGO.transform;
            tempGO = (GameObject) Instantiate(Resources.Load("TutorialArrow"));
            tutorialArrow2 = tempGO.transform;
            tempGO = (GameObject) Instantiate(Resources.Load("TutorialHand"));
            tutorialHand = tempGO.transform;
            tempGO = (GameObject) Instantiate(Resources.Load("dummy"));
            tutorialDummy = (EnemyScript) tempGO.GetComponent(typeof (EnemyScript));
            tutorialHandScript = (HandScript) tutorialHand.GetComponent(typeof (HandScript));
            lucilleIcon = (Renderer) tutorialWindow.Find("lucille").GetComponent(typeof (Renderer));
            shepherdIcon = (Renderer) tutorialWindow.Find("shepherd").GetComponent(typeof (Renderer));
            tutorialText = (TextPrint) tutorialWindow.Find("Dialog").GetComponent(typeof (TextPrint));
            // State 1 waits until the first party member has walked in. Input and specials stay
            // off, and the window is parked at local y 2 until a step raises it to 5.84.
            tutorialState = 1;
            disableInput = true;
            disableSpecials = true;
            Vector3 windowPosition = tutorialWindow.localPosition;
            windowPosition.y = 2f;
            tutorialWindow.localPosition = windowPosition;
        }
        int i = 0;
        // One pass per party slot. A slot holding -1 is empty and leaves playerScripts[i] null,
        // which later loops check for.
        for (i = 0; i < Extensions.get_length(DB.party); i++)
        {
            if (DB.party[i] != -1)
            {
                // The ally prefab path is "Allies/" followed by the character's playerName.
                tempGO = (GameObject) Instantiate(Resources.Load(RuntimeServices.op_Addition("Allies/",
                                                                                             DB.partyDB[DB.party[i]]
                                                                                                 .playerName)));
                tempTransform = (Transform) tempGO.GetComponent(typeof (Transform));
                playerScripts[i] = (PartyMember) tempGO.GetComponent("PartyMember");
                // Start positions are to the left for each slot. partyEntrance later walks every
                // slot about 2.987 units right in x with the same z; for example, slot 0 goes from
                // -3.086 to -0.0996.
                if (i == 0)
                    tempTransform.position = new Vector3(-3.086418f, 0f, 0.5977823f);
                else if (i == 1)
                    tempTransform.position = new Vector3(-3.859224f, 0f, -0.3016483f);
                else if (i == 2)
                    tempTransform.position = new Vector3(-4.402369f, 0f, 1.110445f);
                else
                    tempTransform.position = new Vector3(-5.213078f, 0f, 0.1269366f);
                // Copies the three ability ids and the first two passive values from the saved
                // character record.
                playerScripts[i].abilities[0] = DB.partyDB[DB.party[i]].abilities[0];
                playerScripts[i].abilities[1] = DB.partyDB[DB.party[i]].abilities[1];
                playerScripts[i].abilities[2] = DB.partyDB[DB.party[i]].abilities[2];
                playerScripts[i].passives[0] = DB.partyDB[DB.party[i]].passives[0];
                playerScripts[i].passives[1] = DB.partyDB[DB.party[i]].passives[1];
                playerScripts[i].maxHealth = DB.partyDB[DB.party[i]].maxHealth;
                // Health grows linearly with level: base + healthScale × (level - 1). For example,
                // base 500 with scale 20 at level 5 gives 580. powerDB is indexed by
                // characterClass - 1, so class numbers start at 1.
                playerScripts[i].maxHealth = playerScripts[i].maxHealth +
                                             DB.powerDB[DB.partyDB[DB.party[i]].characterClass - 1].healthScale*
                                             (DB.partyDB[DB.party[i]].level - 1);
                // Battle starts at full health, which is computed after level scaling but before
                // gear, since no gear branch changes health.
                playerScripts[i].health = playerScripts[i].maxHealth;
                // Passive slot 2 is granted only from level 25 upward; slot 3 is copied as saved.
                if (DB.partyDB[DB.party[i]].level >= 25)
                    playerScripts[i].passives[2] = 1;
                else
                    playerScripts[i].passives[2] = 0;
                playerScripts[i].passives[3] = DB.partyDB[DB.party[i]].passives[3];
                // Cooldown for slot 0 always comes from whichPower[0]. Slot 1 reads
                // whichPower[abilities[1] - 1], and slot 2 reads whichPower[abilities[2] + 1], so
                // ability value 1 in slot 2 reads entry 2. A slot with ability 0 keeps the
                // prefab's cooldown.
                playerScripts[i].cooldowns[0] =
                    DB.powerDB[DB.partyDB[DB.party[i]].characterClass - 1].whichPower[0].cooldown;
                if (playerScripts[i].abilities[1] != 0)
                {
                    playerScripts[i].cooldowns[1] =
                        DB.powerDB[DB.partyDB[DB.party[i]].characterClass - 1].whichPower[
                            playerScripts[i].abilities[1] - 1].cooldown;
                }
                if (playerScripts[i].abilities[2] != 0)
                {
                    playerScripts[i].cooldowns[2] =
                        DB.powerDB[DB.partyDB[DB.party[i]].characterClass - 1].whichPower[
                            playerScripts[i].abilities[2] + 1].cooldown;
                }
                playerScripts[i].power = DB.partyDB[DB.party[i]].power;
                playerScripts[i].defense = DB.partyDB[DB.party[i]].defense;
                // Power and defense scale like health: per-class scale × (level - 1) added to the
                // saved base.
                playerScripts[i].power = playerScripts[i].power +
                                         DB.powerDB[DB.partyDB[DB.party[i]].characterClass - 1].powerScale*
                                         (DB.partyDB[DB.party[i]].level - 1);
                playerScripts[i].defense = playerScripts[i].defense +
                                           DB.powerDB[DB.partyDB[DB.party[i]].characterClass - 1].defenseScale*
                                           (DB.partyDB[DB.party[i]].level - 1);
                // The weapon in gear[0] always adds its item power, so gear[0] must be a valid
                // item index. The armour slot gear[1] may be -1 for empty; otherwise its power
                // adds to defense.
                playerScripts[i].power = playerScripts[i].power + DB.itemDB[DB.partyDB[DB.party[i]].gear[0]].power;
                if (DB.partyDB[DB.party[i]].gear[1] != -1)
                {
                    playerScripts[i].defense = playerScripts[i].defense + DB.itemDB[DB.partyDB[DB.party[i]].gear[1]].power;
                }
                int index = 0;
                // Gear slots 2 and 3 are checked with the same id ranges. Each range decides which
                // stat receives the item's power, and an id in none of the ranges, including -1,
                // changes nothing.
                for (index = 2; index <= 3; index++)
                {
                    if (DB.partyDB[DB.party[i]].gear[index] >= 12 && DB.partyDB[DB.party[i]].gear[index] <= 17)
                    {
                        playerScripts[i].power = playerScripts[i].power + DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                    }
                    else if (DB.partyDB[DB.party[i]].gear[index] == 7 || DB.partyDB[DB.party[i]].gear[index] == 32)
                    {
                        // Item ids 7 and 32 subtract a flat number of seconds from all three
                        // cooldowns, including a slot with no ability.
                        playerScripts[i].cooldowns[0] = playerScripts[i].cooldowns[0] -
                                                        DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                        playerScripts[i].cooldowns[1] = playerScripts[i].cooldowns[1] -
                                                        DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                        playerScripts[i].cooldowns[2] = playerScripts[i].cooldowns[2] -
                                                        DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                    }
                    else if (DB.partyDB[DB.party[i]].gear[index] == 8 ||
                             DB.partyDB[DB.party[i]].gear[index] == 19)
                    {
                        playerScripts[i].passiveRegen = playerScripts[i].passiveRegen +
                                                        DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                    }
                    else if (DB.partyDB[DB.party[i]].gear[index] == 18 ||
                             DB.partyDB[DB.party[i]].gear[index] == 27)
                    {
                        // Move speed is scaled by (100 + power) / 100; for example, power 10
                        // multiplies it by 1.10.
                        playerScripts[i].moveSpeed = playerScripts[i].moveSpeed*
                                                     ((100f + DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power)/100f);
                    }
                    else if (DB.partyDB[DB.party[i]].gear[index] >= 20 &&
                             DB.partyDB[DB.party[i]].gear[index] <= 21)
                    {
                        playerScripts[i].wardChance = playerScripts[i].wardChance +
                                                      DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                    }
                    else if ((DB.partyDB[DB.party[i]].gear[index] >= 22 &&
                              DB.partyDB[DB.party[i]].gear[index] <= 23) ||
                             DB.partyDB[DB.party[i]].gear[index] == 28)
                    {
                        playerScripts[i].critChance = playerScripts[i].critChance +
                                                      DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                    }
                    else if (DB.partyDB[DB.party[i]].gear[index] >= 24 &&
                             DB.partyDB[DB.party[i]].gear[index] <= 26)
                    {
                        playerScripts[i].defense = playerScripts[i].defense + DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                    }
                    else if (DB.partyDB[DB.party[i]].gear[index] >= 29 &&
                             DB.partyDB[DB.party[i]].gear[index] <= 31)
                    {
                        // The primary action cooldown is scaled by (100 - power) / 100; for
                        // example, power 20 leaves 80% of it.
                        playerScripts[i].primaryActionCooldown = playerScripts[i].primaryActionCooldown*
                                                                 ((100f -
                                                                   DB.itemDB[DB.partyDB[DB.party[i]].gear[index]]
                                                                       .power)/100f);
                    }
                    else if (DB.partyDB[DB.party[i]].gear[index] >= 33 &&
                             DB.partyDB[DB.party[i]].gear[index] <= 35)
                    {
                        playerScripts[i].noCooldownChance = playerScripts[i].noCooldownChance +
                                                            DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                    }
                    else if (DB.partyDB[DB.party[i]].gear[index] >= 36 &&
                             DB.partyDB[DB.party[i]].gear[index] <= 37)
                    {
                        // Gold bonus percentages from every party member add into one shared
                        // value, which is converted to a multiplier after the loop.
                        bonusGold += DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                    }
                    else if (DB.partyDB[DB.party[i]].gear[index] >= 38 &&
                             DB.partyDB[DB.party[i]].gear[index] <= 39)
                    {
                        playerScripts[i].bonusXP = playerScripts[i].bonusXP +
                                                   DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                    }
                    else if (DB.partyDB[DB.party[i]].gear[index] >= 40 &&
                             DB.partyDB[DB.party[i]].gear[index] <= 42)
                    {
                        playerScripts[i].lifeDraining = playerScripts[i].lifeDraining +
                                                        DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                    }
                    else if (DB.partyDB[DB.party[i]].gear[index] >= 46 &&
                             DB.partyDB[DB.party[i]].gear[index] <= 48)
                    {
                        playerScripts[i].bonusHealing = playerScripts[i].bonusHealing +
                                                        DB.itemDB[DB.partyDB[DB.party[i]].gear[index]].power;
                    }
                }
                // Weapons with model "none" spawn nothing. A ranger gets a second copy of the
                // weapon as its offhand.
                if (DB.itemDB[DB.partyDB[DB.party[i]].gear[0]].ingameModel != "none")
                {
                    tempGO = (GameObject) Instantiate(Resources.Load(DB.itemDB[DB.partyDB[DB.party[i]].gear[0]].ingameModel));
                    playerScripts[i].myWeapon = (Transform) tempGO.GetComponent(typeof (Transform));
                    if (playerScripts[i].characterClass == CharClass.RANGER)
                    {
                        tempGO = (GameObject) Instantiate(Resources.Load(DB.itemDB[DB.partyDB[DB.party[i]].gear[0]].ingameModel));
                        playerScripts[i].myOffhand = (Transform) tempGO.GetComponent(typeof (Transform));
                    }
                }
                // The name check comes first, so a member with that playerName gets shield1
                // whatever their class. Fighters and paladins otherwise get their class shield,
                // replacing any offhand set above.
                if (DB.partyDB[DB.party[i]].playerName == "Shepherd")
                {
                    tempGO = (GameObject) Instantiate(Resources.Load("Weapons/shield1"));
                    playerScripts[i].myOffhand = (Transform) tempGO.GetComponent(typeof (Transform));
                }
                else if (DB.partyDB[DB.party[i]].characterClass == CharClass.FIGHTER)
                {
                    tempGO = (GameObject) Instantiate(Resources.Load("Weapons/shield2"));
                    playerScripts[i].myOffhand = (Transform) tempGO.GetComponent(typeof (Transform));
                }
                else if (DB.partyDB[DB.party[i]].characterClass == CharClass.PALADIN)
                {
                    tempGO = (GameObject) Instantiate(Resources.Load("Weapons/pallyShield"));
                    playerScripts[i].myOffhand = (Transform) tempGO.GetComponent(typeof (Transform));
                }
            }
        }
        // Converts the accumulated percentage into a multiplier; for example, 100 + 15 + 10
        // becomes 1.25.
        bonusGold /= 100f;
        // Pools must be filled before the enemy initialize loop below, which walks enemyScripts.
        populateEnemyPools();
        // Screens wider than 500 pixels get the full-size background and interface textures;
        // smaller ones load the variants whose names end in "Lo".
        if (Screen.width > 500)
        {
            backgroundRenderer.material.mainTexture = (Texture) Resources.Load(RuntimeServices.op_Addition("Battlefields/",
                                                                                                            whichMap));
            interfaceRenderer.material.mainTexture =
                (Texture) Resources.Load("DynamicTextures/Interface");
            for (i = 0; i < Extensions.get_length(lineRenderer); i++)
                lineRenderer[i].material.mainTexture =
                    (Texture) Resources.Load("DynamicTextures/Interface");
            selectionCircleRenderer.material.mainTexture =
                (Texture) Resources.Load("DynamicTextures/Interface");
        }
        else
        {
            backgroundRenderer.material.mainTexture = (Texture) Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Battlefields/", whichMap),
                                                                                                            "Lo"));
            interfaceRenderer.material.mainTexture = (Texture) Resources.Load("DynamicTextures/InterfaceLo");
            for (i = 0; i < Extensions.get_length(lineRenderer); i++)
                lineRenderer[i].material.mainTexture =
                    (Texture) Resources.Load("DynamicTextures/InterfaceLo");
            selectionCircleRenderer.material.mainTexture = (Texture) Resources.Load("DynamicTextures/InterfaceLo");
        }
        // Initializes each spawned ally; empty slots are skipped.
        for (i = 0; i < Extensions.get_length(playerScripts); i++)
        {
            if (playerScripts[i] != null)
                playerScripts[i].initialize();
        }
        for (i = 0; i < Extensions.get_length(enemyScripts); i++)
        {
            if (enemyScripts[i] != null)
                enemyScripts[i].initialize();
        }
        // Speeds up the power-up effect and camera shake tenfold, because specialMove plays them
        // while time scale is 0.1, which gives roughly normal on-screen speed.
        powerUpAnimation["effect"].speed = 10f;
        cameraShaker["powerUpShake"].speed = 10f;
        // Hide and show play at double speed, which matches the 0.08-second waits before icons are
        // swapped.
        actionBarAnimation["show"].speed = 2f;
        actionBarAnimation["hide"].speed = 2f;
        fadeStatus = 1;
        // partyEntrance only sets movement targets here; Update calls it again when initialDelay
        // runs out.
        partyEntrance();
        // Box colliders are added at runtime to the three action-bar backdrops and the pause
        // button, so raycasts with actionBarMask can hit them; the pause collider is taller (0.7).
        BoxCollider collider = null;
        tempGO = GameObject.Find("*CameraFocus/cameraShaker/Main Camera/actionBar/actionBar/backdrop1");
        collider = (BoxCollider) tempGO.AddComponent("BoxCollider");
        collider.size = new Vector3(0.5f, 0.5f, 0.1f);
        tempGO = GameObject.Find("*CameraFocus/cameraShaker/Main Camera/actionBar/actionBar/backdrop2");
        collider = (BoxCollider) tempGO.AddComponent("BoxCollider");
        collider.size = new Vector3(0.5f, 0.5f, 0.1f);
        tempGO = GameObject.Find("*CameraFocus/cameraShaker/Main Camera/actionBar/actionBar/backdrop3");
        collider = (BoxCollider) tempGO.AddComponent("BoxCollider");
        collider.size = new Vector3(0.5f, 0.5f, 0.1f);
        tempGO = GameObject.Find("*CameraFocus/cameraShaker/Main Camera/actionBar/pause");
        collider = (BoxCollider) tempGO.AddComponent("BoxCollider");
        collider.size = new Vector3(0.5f, 0.7f, 0.1f);
        // The tutorial's first member starts 360 damage down with its health bar hidden, because
        // state 22 later waits for that member to be healed back to maxHealth. The second member's
        // dragType 3 makes its drags target enemies.
        if (DB.tutorial)
        {
            playerScripts[0].takeDamage(360, new Vector3(0f, 0f, 0f), enemyScripts[0]);
            playerScripts[0].healthTimer = 2.2f;
            playerScripts[0].myAnimation.Stop("showHealth");
            playerScripts[0].healthVisible = false;
            playerScripts[1].dragType = 3;
        }
        // Shows the kill score only in arena mode, and silences the sound-effect pool if sound is
        // turned off.
        updateScore();
        muteSoundEffects();
    }

    public virtual void Update()
    {
        // Nothing but the countdown runs until initialDelay reaches 0; after that, every frame
        // takes the main branch.
        if (!(initialDelay > 0f))
        {
            if (!paused)
            {
                // When input is off and flee has been started, the scene exit runs: music fades at
                // 0.8 per second, the fader turns on at 1.5 seconds and scene 4 loads at 3
                // seconds. Tutorial state 47 is excluded because tutorialDriver runs its own copy
                // of this exit.
                if (!disableInput)
                    playerControl();
                else if (!(flee < 0f) && (tutorialState != 47))
                {
                    flee += Time.deltaTime;
                    BGMusic.volume = BGMusic.volume - (Time.deltaTime*0.8f);
                    if (!(flee < 1.5f) && !fader.enabled)
                    {
                        fadeStatus = 2;
                        fader.enabled = true;
                    }
                    if (!(flee < 3f))
                    {
                        // A first final-boss kill leaves with transfer level 5; every other exit
                        // uses 2.
                        if (finalBossFirstKill)
                        {
                            DB.transferLevel = 5;
                            Application.LoadLevel(4);
                        }
                        else
                        {
                            DB.transferLevel = 2;
                            Application.LoadLevel(4);
                        }
                    }
                }
                // These run on every unpaused frame, even with input off, so units, the interface
                // and fades keep animating during dialogs and exits.
                remoteUpdates();
                interfaceAnimation();
                fade();
                // The tutorial replaces wave spawning with its scripted driver.
                if (!DB.tutorial)
                    enemySpawn();
                else
                    tutorialDriver();
                // After victory the battle music keeps fading. Once animateXPBars is set, a new
                // XPBarAnimation is started each frame; it does one step of bar motion before it
                // yields, so this acts as a per-frame call.
                if (levelComplete)
                {
                    BGMusic.volume = BGMusic.volume - (Time.deltaTime*0.8f);
                    if (animateXPBars)
                        StartCoroutine_Auto(XPBarAnimation());
                }
            }
            else if (paused)
                pauseInput();
        }
        else if (!(initialDelay <= 0f))
        {
            initialDelay -= Time.deltaTime;
            if (!(initialDelay > 0f))
            {
                // Starts the party walk-in and the music at the moment the delay ends; the music
                // starts only if it is enabled both on the source and in the database.
                fadeStatus = 1;
                partyEntrance();
                if (BGMusic.enabled && DB.musicEnabled)
                    BGMusic.Play();
            }
        }
        // Adds unscaled time by dividing out the time scale; for example, a 0.0017-second frame at
        // scale 0.1 counts as 0.017 seconds. It is skipped while paused, because scale 0 would
        // divide by zero.
        if (Time.timeScale != 0f)
            DB.timePlayed = DB.timePlayed + (Time.deltaTime*(1f/Time.timeScale));
    }

    public virtual void playerControl()
    {
        // The back button is checked first, so Escape can pause before any touch is handled this
        // frame.
        handleBackButton();
        // Clears the release flags for all ten finger slots. Every finger still down sets its flag
        // back to 1 below, and any finger left at 0 with a non-zero state is processed as released
        // after the loop.
        touchReleaseCheck[0] = 0;
        touchReleaseCheck[1] = 0;
        touchReleaseCheck[2] = 0;
        touchReleaseCheck[3] = 0;
        touchReleaseCheck[4] = 0;
        touchReleaseCheck[5] = 0;
        touchReleaseCheck[6] = 0;
        touchReleaseCheck[7] = 0;
        touchReleaseCheck[8] = 0;
        touchReleaseCheck[9] = 0;
        totalTouches = Input.touchCount;
        fakeTap = false;
        // May set totalTouches to 1 and pretend the mouse is finger 0 when no real touches exist.
        mouseControl();
        int index = 0;
        for (index = 0; index < totalTouches; index++)
        {
            // On a mouse frame, mouseControl has already set the finger id, position and release
            // flag, and Input.GetTouch would be out of range.
            if (!fakeTap)
            {
                touch = Input.GetTouch(index);
                theFingerId = touch.fingerId;
                touchReleaseCheck[theFingerId] = 1;
                tapPosition = touch.position;
            }
            // A fresh press is marked -1 at once, so it is handled only on its first frame. The
            // action bar is tested before the party, so a button over a unit wins; when specials
            // are disabled, the press falls through to the party test instead.
            if (touchState[theFingerId] == 0)
            {
                touchState[theFingerId] = -1;
                tempRay = cameraLens.ScreenPointToRay(tapPosition);
                if (Physics.Raycast(tempRay, out tempHit, 100f, actionBarMask) && !disableSpecials)
                {
                    if (tempHit.transform == actionButton1)
                    {
                        // Buttons 1..3 map to special slots 0..2, and each also plays its tap
                        // animation.
                        StartCoroutine_Auto(specialMove(0));
                        actionBarAnimation.Play("tap1");
                    }
                    else if (tempHit.transform == actionButton2)
                    {
                        StartCoroutine_Auto(specialMove(1));
                        actionBarAnimation.Play("tap2");
                    }
                    else if (tempHit.transform == actionButton3)
                    {
                        StartCoroutine_Auto(specialMove(2));
                        actionBarAnimation.Play("tap3");
                    }
                    else if (Time.timeScale == 1f)
                    {
                        cachedTimeScale = Time.timeScale;
                        Time.timeScale = 0f;
                        Vector3 pausePosition = pauseScreen.localPosition;
                        pausePosition.y = 0f;
                        pauseScreen.localPosition = pausePosition;
                        paused = true;
                    }
                }
                else if (Physics.Raycast(tempRay, out tempHit, 100f, partyMask))
                {
                    touchContactPosition[theFingerId] = tapPosition;
                    leaderCandidate[theFingerId] = tempHit.transform;
                    tempAllyScript = (PartyMember) leaderCandidate[theFingerId].GetComponent("PartyMember");
                    if (!tempAllyScript.commandPending)
                    {
                        touchState[theFingerId] = 1;
                        tempAllyScript.commandPending = true;
                        tempAllyScript.pulse();
                    }
                    audioPool[1].Play();
                }
            }
            else if ((touchState[theFingerId] == 1) &&
                     !(Vector2.Distance(touchContactPosition[theFingerId], tapPosition) < draggingThreshold))
            {
                tempAllyScript = (PartyMember) leaderCandidate[theFingerId].GetComponent("PartyMember");
                targetCandidate[theFingerId] = null;
                touchState[theFingerId] = tempAllyScript.dragType;
                Vector3 linePosition = drawnDot[theFingerId].parent.position;
                linePosition.z = 9f;
                drawnDot[theFingerId].parent.position = linePosition;
                lineAnim[theFingerId].Play("idle");
                drawnLine[theFingerId].position = leaderCandidate[theFingerId].position;
                drawnDot[theFingerId].position = leaderCandidate[theFingerId].position;
                drawnTip[theFingerId].position = leaderCandidate[theFingerId].position;
            }
            else if (touchState[theFingerId] == 2)
            {
                tempRay = cameraLens.ScreenPointToRay(tapPosition);
                targetCandidate[theFingerId] = null;
                if (Physics.Raycast(tempRay, out tempHit, 100f, partyMask))
                {
                    targetCandidate[theFingerId] = tempHit.transform;
                    if (targetCandidate[theFingerId] != leaderCandidate[theFingerId])
                    {
                        tempAllyScript = (PartyMember) tempHit.transform.GetComponent("PartyMember");
                        tempAllyScript.flash();
                        drawnLine[theFingerId].position = leaderCandidate[theFingerId].position;
                        // The lerp factor is divided by the time scale so the dot follows at
                        // real-time speed during slow motion; at 60 fps and scale 1 it covers
                        // about 42% of the gap each frame.
                        drawnDot[theFingerId].position = Vector3.Lerp(drawnDot[theFingerId].position,
                                                                      targetCandidate[theFingerId].position,
                                                                      (Time.deltaTime*25f)*(1f/Time.timeScale));
                        // Points the line from the ally toward the dot, then zeroes the local z
                        // rotation so the line stays flat.
                        drawnLine[theFingerId].rotation =
                            Quaternion.FromToRotation(Vector3.forward,
                                                      drawnDot[theFingerId].position - drawnLine[theFingerId].position);
                        Vector3 lineAngles = drawnLine[theFingerId].localEulerAngles;
                        lineAngles.z = 0f;
                        drawnLine[theFingerId].localEulerAngles = lineAngles;
                        drawnTip[theFingerId].position = drawnDot[theFingerId].position;
                        // The texture offset y picks the line style: 0 for an ally target, -0.086
                        // for ground and -0.172 for an enemy target. The animation is switched
                        // only when the style changes, so it does not restart every frame.
                        if (lineRenderer[theFingerId].material.mainTextureOffset.y != 0f)
                        {
                            Vector2 lineOffset = lineRenderer[theFingerId].material.mainTextureOffset;
                            lineOffset.y = 0f;
                            lineRenderer[theFingerId].material.mainTextureOffset = lineOffset;
                            lineAnim[theFingerId].Play("pulse");
                        }
                    }
                }
                // Ground fallback is used when no ally is hit or the finger is back over the
                // dragging ally itself.
                if ((targetCandidate[theFingerId] == null) || (targetCandidate[theFingerId] == leaderCandidate[theFingerId]))
                {
                    if (Physics.Raycast(tempRay, out tempHit, 100f, groundMask))
                    {
                        drawnLine[theFingerId].position = leaderCandidate[theFingerId].position;
                        drawnDot[theFingerId].position = Vector3.Lerp(drawnDot[theFingerId].position, tempHit.point,
                                                                      (Time.deltaTime*25f)*(1f/Time.timeScale));
                        // Clamps the dot so the ally cannot be sent past the cieling value in z.
                        if (!(drawnDot[theFingerId].position.z <= cieling))
                        {
                            Vector3 dotPosition = drawnDot[theFingerId].position;
                            dotPosition.z = cieling;
                            drawnDot[theFingerId].position = dotPosition;
                        }
                        drawnLine[theFingerId].rotation =
                            Quaternion.FromToRotation(Vector3.forward,
                                                      drawnDot[theFingerId].position - drawnLine[theFingerId].position);
                        Vector3 lineAngles = drawnLine[theFingerId].localEulerAngles;
                        lineAngles.z = 0f;
                        drawnLine[theFingerId].localEulerAngles = lineAngles;
                        drawnTip[theFingerId].position = drawnDot[theFingerId].position;
                        if (lineRenderer[theFingerId].material.mainTextureOffset.y != -0.086f)
                        {
                            Vector2 lineOffset = lineRenderer[theFingerId].material.mainTextureOffset;
                            lineOffset.y = -0.086f;
                            lineRenderer[theFingerId].material.mainTextureOffset = lineOffset;
                            lineAnim[theFingerId].Play("idle");
                        }
                    }
                }
            }
            else if (touchState[theFingerId] == 3)
            {
                tempRay = cameraLens.ScreenPointToRay(tapPosition);
                targetCandidate[theFingerId] = null;
                if (Physics.Raycast(tempRay, out tempHit, 100f, enemyMask))
                {
                    targetCandidate[theFingerId] = tempHit.transform;
                    if (targetCandidate[theFingerId] != leaderCandidate[theFingerId])
                    {
                        tempEnemyScript = (EnemyScript) tempHit.transform.GetComponent("EnemyScript");
                        tempEnemyScript.flash();
                        drawnLine[theFingerId].position = leaderCandidate[theFingerId].position;
                        drawnDot[theFingerId].position = Vector3.Lerp(drawnDot[theFingerId].position,
                                                                      targetCandidate[theFingerId].position,
                                                                      (Time.deltaTime*30f)*(1f/Time.timeScale));
                        drawnLine[theFingerId].rotation =
                            Quaternion.FromToRotation(Vector3.forward,
                                                      drawnDot[theFingerId].position - drawnLine[theFingerId].position);
                        Vector3 lineAngles = drawnLine[theFingerId].localEulerAngles;
                        lineAngles.z = 0f;
                        drawnLine[theFingerId].localEulerAngles = lineAngles;
                        drawnTip[theFingerId].position = drawnDot[theFingerId].position;
                        if (lineRenderer[theFingerId].material.mainTextureOffset.y != -0.172f)
                        {
                            Vector2 lineOffset = lineRenderer[theFingerId].material.mainTextureOffset;
                            lineOffset.y = -0.172f;
                            lineRenderer[theFingerId].material.mainTextureOffset = lineOffset;
                            lineAnim[theFingerId].Play("pulse");
                        }
                    }
                }
                // Unlike the ally case, a hit on any enemy skips the ground fallback entirely.
                if ((targetCandidate[theFingerId] == null) && Physics.Raycast(tempRay, out tempHit, 100f, groundMask))
                {
                    drawnLine[theFingerId].position = leaderCandidate[theFingerId].position;
                    drawnDot[theFingerId].position = Vector3.Lerp(drawnDot[theFingerId].position, tempHit.point,
                                                                  (Time.deltaTime*30f)*(1f/Time.timeScale));
                    if (!(drawnDot[theFingerId].position.z <= cieling))
                    {
                        Vector3 dotPosition = drawnDot[theFingerId].position;
                        dotPosition.z = cieling;
                        drawnDot[theFingerId].position = dotPosition;
                    }
                    drawnLine[theFingerId].rotation =
                        Quaternion.FromToRotation(Vector3.forward,
                                                  drawnDot[theFingerId].position - drawnLine[theFingerId].position);
                    Vector3 lineAngles = drawnLine[theFingerId].localEulerAngles;
                    lineAngles.z = 0f;
                    drawnLine[theFingerId].localEulerAngles = lineAngles;
                    drawnTip[theFingerId].position = drawnDot[theFingerId].position;
                    if (lineRenderer[theFingerId].material.mainTextureOffset.y != -0.086f)
                    {
                        Vector2 lineOffset = lineRenderer[theFingerId].material.mainTextureOffset;
                        lineOffset.y = -0.086f;
                        lineRenderer[theFingerId].material.mainTextureOffset = lineOffset;
                        lineAnim[theFingerId].Play("idle");
                    }
                }
            }
        }
        // Release pass over all ten finger slots; a slot counts as released when its flag stayed 0
        // this frame while it still had a state.
        for (index = 0; index < 10; index++)
        {
            if ((touchReleaseCheck[index] == 0) && (touchState[index] != 0))
            {
                // A press that never became a drag is a tap, which selects that ally as leader;
                // while specials are disabled, it only clears the ally's pending flag.
                if (touchState[index] == 1)
                {
                    if (disableSpecials)
                    {
                        if (leaderCandidate[index] != null)
                        {
                            tempAllyScript = (PartyMember) leaderCandidate[index].GetComponent("PartyMember");
                            tempAllyScript.commandPending = false;
                        }
                    }
                    else
                    {
                        audioPool[3].Play();
                        float hideDelay = 0f;
                        // Switching to a different leader deselects the old one and hides the bar.
                        // The 0.08-second delay lets the hide animation finish before
                        // updateActionBar swaps the icons; the tutorial keeps the bar visible.
                        if (((leaderScript != null) && (leaderCandidate[index] != null)) &&
                            (leaderCandidate[index] != leader))
                        {
                            leaderScript.deselect();
                            if (!DB.tutorial)
                            {
                                actionBarAnimation.Play("hide");
                                hideDelay = 0.08f;
                            }
                        }
                        else
                            hideDelay = 0f;
                        if ((leaderCandidate[index] != null) && (leaderCandidate[index] != leader))
                        {
                            leader = leaderCandidate[index];
                            leaderScript = (PartyMember) leader.GetComponent("PartyMember");
                            selectionCircle.position = leader.position;
                            selectionCircleAnim.Stop();
                            selectionCircleAnim.Play("show");
                            // The tutorial leaves the action bar alone until state 34.
                            if ((!DB.tutorial) || (tutorialState >= 34))
                                StartCoroutine_Auto(updateActionBar(hideDelay));
                        }
                        // Runs even when the tapped ally was already the leader, so a repeated tap
                        // re-selects it.
                        if (leaderScript != null)
                        {
                            leaderScript.commandPending = false;
                            leaderScript.select();
                        }
                    }
                }
                // Releasing a drag turns it into a move or attack order. Allies with AIState 3
                // ignore the order and only have their pending flag cleared.
                if ((touchState[index] == 2) || (touchState[index] == 3))
                {
                    if (leaderCandidate[index] != null)
                    {
                        tempAllyScript = (PartyMember) leaderCandidate[index].GetComponent("PartyMember");
                        if (tempAllyScript.AIState != 3)
                        {
                            // A melee ally (AIType 3) gives back its reserved slot around the old
                            // target before it is redirected.
                            if ((tempAllyScript.myTargetEnemyScript != null) && (tempAllyScript.AIType == 3))
                            {
                                tempAllyScript.myTargetEnemyScript.purgePosition(tempAllyScript.meleeSlot);
                                tempAllyScript.myTargetEnemyScript = null;
                                tempAllyScript.myTarget = null;
                            }
                            // Released over ground: the ally runs to the dot's final position. A
                            // pet with no target of its own follows half a second later.
                            if (targetCandidate[index] == null)
                            {
                                audioPool[2].Play();
                                tempAllyScript.movementTarget = drawnDot[index].position;
                                tempAllyScript.AIState = 1;
                                tempAllyScript.commandPending = false;
                                if (tempAllyScript.midAction)
                                    tempAllyScript.myAnimation.Play("run");
                                if ((tempAllyScript.petScript != null) && (tempAllyScript.petScript.myTarget == null))
                                    StartCoroutine_Auto(delayedPetCommand(tempAllyScript));
                            }
                            else
                            {
                                audioPool[0].Play();
                                tempAllyScript.myTarget = targetCandidate[index];
                                tempAllyScript.myTargetEnemyScript =
                                    (EnemyScript) targetCandidate[index].GetComponent("EnemyScript");
                                if ((tempAllyScript.AIType == 3) && (tempAllyScript.myTargetEnemyScript != null))
                                {
                                    tempAllyScript.meleeSlot =
                                        tempAllyScript.myTargetEnemyScript.requestPosition(tempAllyScript.preferBack,
                                                                                           tempAllyScript);
                                    if (tempAllyScript.midAction)
                                        tempAllyScript.myAnimation.Play("run");
                                }
                                tempAllyScript.commandPending = false;
                                // actionTimer is set to 100 only when the ally enters state 2, so
                                // re-targeting during an attack keeps its current timer.
                                if (tempAllyScript.AIState != 2)
                                {
                                    tempAllyScript.AIState = 2;
                                    tempAllyScript.actionTimer = 100f;
                                }
                                // The pet takes over the ally's new target directly.
                                if (tempAllyScript.petScript != null)
                                {
                                    tempAllyScript.petScript.myTarget = tempAllyScript.myTarget;
                                    tempAllyScript.petScript.myTargetEnemyScript = tempAllyScript.myTargetEnemyScript;
                                }
                            }
                        }
                        else
                            tempAllyScript.commandPending = false;
                        // Hides the line after half a second unless this finger has started
                        // another drag by then.
                        lineAnim[index].Play("hide");
                        StartCoroutine_Auto(hideLine(index));
                    }
                }
                touchState[index] = 0;
            }
        }
        // After a release, a remembered target keeps pulling the dot toward it while the line
        // hides. This factor is not divided by time scale, unlike the drag case.
        for (index = 0; index < 10; index++)
        {
            if ((touchState[index] == 0) && (targetCandidate[index] != null))
            {
                drawnDot[index].position = Vector3.Lerp(drawnDot[index].position, targetCandidate[index].position,
                                                        Time.deltaTime*25f);
                drawnLine[index].rotation = Quaternion.FromToRotation(Vector3.forward,
                                                                      drawnDot[index].position -
                                                                      drawnLine[index].position);
                Vector3 lineAngles = drawnLine[index].localEulerAngles;
                lineAngles.z = 0f;
                drawnLine[index].localEulerAngles = lineAngles;
                drawnTip[index].position = drawnDot[index].position;
            }
        }
    }

    public virtual void mouseControl()
    {
        // The mouse acts as finger 0 only when no real touches exist. On the frame the button
        // comes up the release flag is 0, so the release pass in playerControl completes the tap
        // or drag.
        if ((Input.GetMouseButton(0) && (totalTouches == 0)) || (Input.GetMouseButtonUp(0) && (totalTouches == 0)))
        {
            fakeTap = true;
            totalTouches = 1;
            theFingerId = 0;
            tapPosition = Input.mousePosition;
            if (Input.GetMouseButtonUp(0))
                touchReleaseCheck[0] = 0;
            else
                touchReleaseCheck[0] = 1;
        }
    }

    public virtual void pauseInput()
    {
        handleBackButton();
        // Any press while paused is tested against the okay and cancel buttons. Okay resumes play;
        // cancel resumes and starts the flee exit, so the scene unloads three seconds later.
        if (Input.GetMouseButton(0))
        {
            if (Input.GetMouseButton(0) && (Input.touchCount == 0))
            {
                tapPosition = Input.mousePosition;
                touchReleaseCheck[theFingerId] = 1;
            }
            else
            {
                // With a real touch, only the first touch is read.
                touch = Input.GetTouch(0);
                touchReleaseCheck[theFingerId] = 1;
                tapPosition = touch.position;
            }
            tempRay = cameraLens.ScreenPointToRay(tapPosition);
            if (Physics.Raycast(tempRay, out tempHit, 100f, okayMask))
            {
                Time.timeScale = cachedTimeScale;
                paused = false;
                Vector3 pausePosition = pauseScreen.localPosition;
                pausePosition.y = 10f;
                pauseScreen.localPosition = pausePosition;
            }
            else if (Physics.Raycast(tempRay, out tempHit, 100f, cancelMask))
            {
                Time.timeScale = cachedTimeScale;
                paused = false;
                Vector3 pausePosition = pauseScreen.localPosition;
                pausePosition.y = 10f;
                pauseScreen.localPosition = pausePosition;
                disableInput = true;
                int index = 0;
                // Every present party member is told to flee, input is turned off, and the flee
                // timer starts at 0 for Update's exit path.
                for (index = 0; index < Extensions.get_length(playerScripts); index++)
                {
                    if (playerScripts[index] != null)
                        playerScripts[index].flee = true;
                }
                flee = 0f;
            }
        }
    }

    public virtual void remoteUpdates()
    {
        // Drives each unit's per-frame logic from here, in party order and then pool order.
        int index = 0;
        for (index = 0; index < Extensions.get_length(playerScripts); index++)
        {
            if (playerScripts[index] != null)
                playerScripts[index].remoteUpdate();
        }
        // The enemy loop stops at the first null slot. This works because populateEnemyPools fills
        // enemyScripts from index 0 upward without gaps.
        for (index = 0; index < Extensions.get_length(enemyScripts); index++)
        {
            if (enemyScripts[index] != null)
                enemyScripts[index].remoteUpdate();
            else
                index = Extensions.get_length(enemyScripts);
        }
    }

    public virtual void interfaceAnimation()
    {
        // Keeps the selection ring on the leader as it moves.
        if (leader != null)
            selectionCircle.position = leader.position;
        // Each shade drops from 0 (ready) to -0.392 (full cooldown) in proportion to the remaining
        // time; for example, 3 of 6 seconds left places it at -0.196.
        if ((leaderScript != null) && !freezeUI)
        {
            Vector3 shadePosition = shades[0].localPosition;
            shadePosition.y = (leaderScript.remainingCooldowns[0]/leaderScript.cooldowns[0])*-0.392f;
            shades[0].localPosition = shadePosition;
            shadePosition = shades[1].localPosition;
            shadePosition.y = (leaderScript.remainingCooldowns[1]/leaderScript.cooldowns[1])*-0.392f;
            shades[1].localPosition = shadePosition;
            shadePosition = shades[2].localPosition;
            shadePosition.y = (leaderScript.remainingCooldowns[2]/leaderScript.cooldowns[2])*-0.392f;
            shades[2].localPosition = shadePosition;
        }
        // The background eases toward grey during a special move and back to white afterwards,
        // with speed made independent of the 0.1 time scale; it does nothing while paused.
        if (dimBackground && (Time.timeScale != 0f))
            backgroundRenderer.material.color = Color.Lerp(backgroundRenderer.material.color,
                                                           new Color(0.35f, 0.35f, 0.35f),
                                                           (Time.deltaTime*18f)*(1f/Time.timeScale));
        else if (!dimBackground && (Time.timeScale != 0f))
            backgroundRenderer.material.color = Color.Lerp(backgroundRenderer.material.color,
                                                           new Color(1f, 1f, 1f),
                                                           (Time.deltaTime*18f)*(1f/Time.timeScale));
        int index = 0;
        // For a flagged button, the first frame moves its flasher under that button at local
        // origin and scale 1. Later frames toggle its local y between 0 and 5 every baseFlashDelay
        // seconds.
        for (index = 0; index < 3; index++)
        {
            if (flashIcon[index])
            {
                if (flashers[index].parent == actionBar)
                {
                    if (index == 0)
                        flashers[index].parent = actionButton1;
                    else if (index == 1)
                        flashers[index].parent = actionButton2;
                    else if (index == 2)
                        flashers[index].parent = actionButton3;
                    flashers[index].localPosition = new Vector3(0f, 0f, 0f);
                    flashers[index].localScale = new Vector3(1f, 1f, 1f);
                    flashDelay = baseFlashDelay;
                }
                else if ((flashers[index].localPosition.y == 0f) && !(flashDelay > 0f))
                {
                    flashDelay = baseFlashDelay;
                    Vector3 flasherPosition = flashers[index].localPosition;
                    flasherPosition.y = 5f;
                    flashers[index].localPosition = flasherPosition;
                }
                else if ((flashers[index].localPosition.y == 5f) && !(flashDelay > 0f))
                {
                    flashDelay = baseFlashDelay;
                    Vector3 flasherPosition = flashers[index].localPosition;
                    flasherPosition.y = 0f;
                    flashers[index].localPosition = flasherPosition;
                }
                else
                    flashDelay -= Time.deltaTime;
            }
            else if (flashers[index].parent != actionBar)
            {
                flashers[index].parent = actionBar;
                Vector3 flasherPosition = flashers[index].position;
                flasherPosition.y = 10f;
                flashers[index].position = flasherPosition;
            }
        }
    }

    public virtual void orientScreen()
    {
        // Follows the device between the two landscape orientations; any other device orientation
        // leaves the screen orientation unchanged.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
            Screen.orientation = ScreenOrientation.LandscapeRight;
    }

    public virtual IEnumerator hideLine(int whichLine)
    {
        // Waits half a second of scaled time so the hide animation can play first.
        yield return new WaitForSeconds(0.5f);
        // Only hides the line if the finger is idle or merely pressing (state below 2); a new drag
        // started on the same finger keeps its line visible.
        if (touchState[whichLine] < 2)
        {
            Vector3 linePosition = drawnDot[whichLine].parent.position;
            linePosition.z = 10f;
            drawnDot[whichLine].parent.position = linePosition;
        }
    }

    public virtual void OnApplicationPause(bool pauseStatus)
    {
        // Saves the playback position when the app is suspended and resumes from it on return. On
        // return nothing restarts after victory or with music disabled.
        if (pauseStatus)
            musicTime = BGMusic.time;
        else if (((BGMusic.clip != null) && !levelComplete) && DB.musicEnabled)
        {
            BGMusic.Play();
            BGMusic.time = musicTime;
        }
    }

    public virtual IEnumerator updateActionBar(float timeDelay)
    {
        // freezeUI stops the cooldown shades from moving while the old leader's icons are still on
        // the bar.
        freezeUI = true;
        yield return new WaitForSeconds(timeDelay);
        // Clears any blinking that was left over from the previous leader.
        flashIcon[0] = false;
        flashIcon[1] = false;
        flashIcon[2] = false;
        freezeUI = false;
        // Does nothing more if the leader was cleared during the wait.
        if (leaderScript != null)
        {
            actionBarAnimation.Play("show");
            // Returns the previous icons to the action bar and moves them up to local y 1.
            if (currentIcons[0] != null)
            {
                currentIcons[0].parent = actionBar;
                Vector3 iconPosition = currentIcons[0].localPosition;
                iconPosition.y = 1f;
                currentIcons[0].localPosition = iconPosition;
            }
            if (currentIcons[1] != null)
            {
                currentIcons[1].parent = actionBar;
                Vector3 iconPosition = currentIcons[1].localPosition;
                iconPosition.y = 1f;
                currentIcons[1].localPosition = iconPosition;
            }
            if (currentIcons[2] != null)
            {
                currentIcons[2].parent = actionBar;
                Vector3 iconPosition = currentIcons[2].localPosition;
                iconPosition.y = 1f;
                currentIcons[2].localPosition = iconPosition;
            }
            // The class's first icon always goes on button 1; for example, class 2 uses icon 5.
            classIcons[(leaderScript.characterClass - 1)*5].parent = actionButton1;
            classIcons[(leaderScript.characterClass - 1)*5].localPosition = new Vector3(0f, 0f, 0f);
            classIcons[(leaderScript.characterClass - 1)*5].localScale = new Vector3(1f, 1f, 1f);
            currentIcons[0] = classIcons[(leaderScript.characterClass - 1)*5];
            // Ability value n uses icon (class - 1) × 5 + n - 1; for example, class 2 with ability
            // 3 uses icon 7. An empty slot (0) moves its button to local y 1 instead of showing an
            // icon.
            if (leaderScript.abilities[1] != 0)
            {
                classIcons[(leaderScript.characterClass - 1)*5 + leaderScript.abilities[1] - 1].parent = actionButton2;
                classIcons[(leaderScript.characterClass - 1)*5 + leaderScript.abilities[1] - 1].localPosition = new Vector3(0f, 0f, 0f);
                classIcons[(leaderScript.characterClass - 1)*5 + leaderScript.abilities[1] - 1].localScale = new Vector3(1f, 1f, 1f);
                currentIcons[1] = classIcons[(leaderScript.characterClass - 1)*5 + leaderScript.abilities[1] - 1];
                Vector3 buttonPosition = actionButton2.localPosition;
                buttonPosition.y = 0f;
                actionButton2.localPosition = buttonPosition;
            }
            else
            {
                Vector3 buttonPosition = actionButton2.localPosition;
                buttonPosition.y = 1f;
                actionButton2.localPosition = buttonPosition;
            }
            if (leaderScript.abilities[2] != 0)
            {
                classIcons[(leaderScript.characterClass - 1)*5 + leaderScript.abilities[2] - 1].parent = actionButton3;
                classIcons[(leaderScript.characterClass - 1)*5 + leaderScript.abilities[2] - 1].localPosition = new Vector3(0f, 0f, 0f);
                classIcons[(leaderScript.characterClass - 1)*5 + leaderScript.abilities[2] - 1].localScale = new Vector3(1f, 1f, 1f);
                currentIcons[2] = classIcons[(leaderScript.characterClass - 1)*5 + leaderScript.abilities[2] - 1];
                Vector3 buttonPosition = actionButton3.localPosition;
                buttonPosition.y = 0f;
                actionButton3.localPosition = buttonPosition;
            }
            else
            {
                Vector3 buttonPosition = actionButton3.localPosition;
                buttonPosition.y = 1f;
                actionButton3.localPosition = buttonPosition;
            }
        }
    }

    public virtual IEnumerator disableActionBar()
    {
        // Moves the selection ring to x 10, clears the leader at once, and hides the bar.
        Vector3 circlePosition = selectionCircle.position;
        circlePosition.x = 10f;
        selectionCircle.position = circlePosition;
        leader = null;
        leaderScript = null;
        actionBarAnimation.Play("hide");
        yield return new WaitForSeconds(0.08f);
        // After the hide animation, icons are parked only if no new leader was picked during the
        // 0.08 seconds.
        if (leader == null)
        {
            if (currentIcons[0] != null)
            {
                currentIcons[0].parent = actionBar;
                Vector3 iconPosition = currentIcons[0].localPosition;
                iconPosition.y = 1f;
                currentIcons[0].localPosition = iconPosition;
            }
            if (currentIcons[1] != null)
            {
                currentIcons[1].parent = actionBar;
                Vector3 iconPosition = currentIcons[1].localPosition;
                iconPosition.y = 1f;
                currentIcons[1].localPosition = iconPosition;
            }
            if (currentIcons[2] != null)
            {
                currentIcons[2].parent = actionBar;
                Vector3 iconPosition = currentIcons[2].localPosition;
                iconPosition.y = 1f;
                currentIcons[2].localPosition = iconPosition;
            }
        }
    }

    public virtual void fade()
    {
        // Alpha changes by deltaTime, so a full fade takes about one second of scaled time. Fading
        // out disables the renderer once alpha reaches 0.
        if ((fadeStatus == 1) && !(fader.material.color.a <= 0f) && fader.enabled)
        {
            Color faderColor = fader.material.color;
            faderColor.a = fader.material.color.a - Time.deltaTime;
            fader.material.color = faderColor;
        }
        else if (fadeStatus == 1)
        {
            if ((fader.material.color.a <= 0f) && fader.enabled)
                fader.enabled = false;
        }
        // Fading in stops at alpha 1 and lowers the victory music at the same rate.
        if (fadeStatus == 2)
        {
            if (!(fader.material.color.a >= 1f) && fader.enabled)
            {
                Color faderColor = fader.material.color;
                faderColor.a = fader.material.color.a + Time.deltaTime;
                fader.material.color = faderColor;
                if (victoryMusic.isPlaying)
                    victoryMusic.volume = victoryMusic.volume - Time.deltaTime;
            }
        }
    }

    public virtual void partyEntrance()
    {
        // Walks each present member to its slot's battle position and sets AIState 1, which is
        // used for movement orders elsewhere in this class. Slot 0 is not null-checked, so the
        // party must have a first member.
        playerScripts[0].movementTarget = new Vector3(-0.09960449f, 0f, 0.597781f);
        playerScripts[0].AIState = 1;
        if (playerScripts[1] != null)
        {
            playerScripts[1].movementTarget = new Vector3(-0.8724099f, 0f, -0.3016495f);
            playerScripts[1].AIState = 1;
        }
        if (playerScripts[2] != null)
        {
            playerScripts[2].movementTarget = new Vector3(-1.415554f, 0f, 1.110444f);
            playerScripts[2].AIState = 1;
        }
        if (playerScripts[3] != null)
        {
            playerScripts[3].movementTarget = new Vector3(-2.226263f, 0f, 0.1269354f);
            playerScripts[3].AIState = 1;
        }
    }

    public virtual void populateEnemyPools()
    {
        int index = 0;
        GameObject enemyObject = null;
        string path = null;
        int enemyType = 0;
        int copy = 0;
        // Builds the prefab path "Enemies/" + enemySet + type number, for types 1 through
        // totalEnemyTypes.
        for (enemyType = 1; enemyType <= totalEnemyTypes; enemyType++)
        {
            path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Enemies/", enemySet), enemyType);
            // Six copies per type, stored consecutively: type t occupies indexes (t - 1) × 6
            // through (t - 1) × 6 + 5. For example, three types fill slots 0..17.
            for (copy = 0; copy < 6; copy++)
            {
                enemyObject = (GameObject) Instantiate(Resources.Load(path));
                enemyScripts[index] = (EnemyScript) enemyObject.GetComponent("EnemyScript");
                index++;
            }
        }
    }

    public virtual void enemySpawn()
    {
        // Acts only once the spawn delay has run out. The order is: finish the level, then advance
        // the wave, then spawn.
        if (!(spawnDelay > 0f))
        {
            // Past the last wave the victory sequence starts once; the levelComplete flag stops it
            // from starting again on later frames.
            if (currentWave >= Extensions.get_length(DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves))
            {
                if (!levelComplete)
                    StartCoroutine_Auto(levelCompleteSequence());
            }
            else if ((wavePosition >= Extensions.get_length(DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves[currentWave].enemies)) &&
                     (activeEnemies == 0))
            {
                // Arena mode picks a random next wave forever and strengthens enemies whenever
                // kills exceed tier × 10; other modes step to the next wave.
                if (arenaMode)
                {
                    currentWave = UnityEngine.Random.Range(0, Extensions.get_length(DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves));
                    if (totalKills > (enemyTier*10))
                        levelUpEnemies();
                }
                else
                    currentWave++;
                wavePosition = 0;
                // After the last wave there are no timings to load, so the next frame takes the
                // level-complete branch.
                if (currentWave < Extensions.get_length(DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves))
                {
                    spawnDelay = DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves[currentWave].initialDelay;
                    maxEnemies = DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves[currentWave].maxEnemies;
                    spawnCooldown = DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves[currentWave].spawnDelay;
                }
            }
            else if ((activeEnemies < maxEnemies) &&
                     (wavePosition <
                      Extensions.get_length(DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves[currentWave].enemies)))
            {
                // Each wave entry is a 1-based enemy type, which maps to its block of six pool
                // slots; for example, type 2 uses slots 6..11.
                int poolStart = (DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].waves[currentWave].enemies[wavePosition] -
                                 1)*6;
                int slot = 0;
                for (slot = 0; slot < 6; slot++)
                {
                    // An instance counts as free when its x is exactly 10. Setting slot to 10
                    // stops the search after the first free one. If all six are busy, nothing
                    // spawns and spawnDelay stays at 0, so the spawn is retried next frame.
                    if (enemyScripts[poolStart + slot].myTransform.position.x == 10f)
                    {
                        enemyScripts[poolStart + slot].spawn();
                        activeEnemies++;
                        spawnDelay = spawnCooldown;
                        wavePosition++;
                        slot = 10;
                    }
                }
            }
        }
        else if ((spawnDelay > 0f) && (activeEnemies < maxEnemies))
            spawnDelay -= Time.deltaTime;
    }

    public virtual void debugTools()
    {
        // Keyboard shortcuts: a and s set slow motion and normal speed, w and e toggle the first
        // flasher, q shakes the camera, and keys 1 to 3 fire specials like the action buttons.
        if (Input.GetKey("a"))
            Time.timeScale = 0.2f;
        else if (Input.GetKey("s"))
            Time.timeScale = 1f;
        if (Input.GetKey("w"))
            flashIcon[0] = true;
        else if (Input.GetKey("e"))
            flashIcon[0] = false;
        if (Input.GetKey("q"))
            cameraShaker.Play("shake");
        if (leader != null)
        {
            if (!disableSpecials)
            {
                if (Input.GetKeyDown("1"))
                {
                    StartCoroutine_Auto(specialMove(0));
                    actionBarAnimation.Play("tap1");
                }
                else if (Input.GetKeyDown("2"))
                {
                    StartCoroutine_Auto(specialMove(1));
                    actionBarAnimation.Play("tap2");
                }
                else if (Input.GetKeyDown("3"))
                {
                    StartCoroutine_Auto(specialMove(2));
                    actionBarAnimation.Play("tap3");
                }
            }
        }
    }

    public virtual IEnumerator specialMove(int whichSpecial)
    {
        // A special fires only for a living leader whose slot holds an ability (not 0) and whose
        // cooldown has run out.
        if ((leaderScript != null) && (leaderScript.abilities[whichSpecial] != 0) &&
            !(leaderScript.remainingCooldowns[whichSpecial] > 0f) && !(leaderScript.health <= 0))
        {
            audioPool[3].Play();
            // The leader is locked against other commands and damage for the power-up. It earns 20
            // brownie points, which count toward the post-battle XP ranking.
            leaderScript.commandPending = true;
            leaderScript.invincible = true;
            leaderScript.browniePoints = leaderScript.browniePoints + 20;
            flashIcon[0] = false;
            flashIcon[1] = false;
            flashIcon[2] = false;
            flashIcon[whichSpecial] = true;
            // Further specials are blocked until this one finishes.
            disableSpecials = true;
            yield return new WaitForSeconds(0.08f);
            // The leader can be cleared during the wait, for example by the level ending, so this
            // is checked again.
            if (leaderScript != null)
            {
                flashIcon[whichSpecial] = false;
                dimBackground = true;
                cameraShaker.Play("powerUpShake");
                audioPool[5].Play();
                powerUpEffect.position = leader.position;
                powerUpAnimation.Stop();
                powerUpAnimation.Play("effect");
                leaderScript.AIState = 5;
                // Random.Range(0, 100) returns 0..99, and the test is <=, so a chance of 10
                // succeeds for 11 values out of 100. On success the cooldown becomes 0.2 seconds
                // instead of the full value.
                if ((leaderScript.noCooldownChance > 0) &&
                    (UnityEngine.Random.Range(0, 100) <= leaderScript.noCooldownChance))
                    leaderScript.remainingCooldowns[whichSpecial] = 0.2f;
                else
                    leaderScript.remainingCooldowns[whichSpecial] = leaderScript.cooldowns[whichSpecial];
                leaderScript.myAnimation.Stop("hitReact");
                leaderScript.myAnimation.Play("powerUp");
                // Slow motion at 0.1 makes the 0.052-second wait below last about half a second of
                // real time, because WaitForSeconds counts scaled time.
                Time.timeScale = 0.1f;
                leaderScript.colorSpeed = 4;
                leaderScript.activateColors();
                leaderScript.myRenderer.material.color = new Color(1.3f, 1.3f, 1.3f);
                yield return new WaitForSeconds(0.052f);
                if (leaderScript != null)
                {
                    Vector3 effectPosition = powerUpEffect.position;
                    effectPosition.x = 20f;
                    powerUpEffect.position = effectPosition;
                    disableSpecials = false;
                    Time.timeScale = 1f;
                    dimBackground = false;
                    leaderScript.commandPending = false;
                    leaderScript.invincible = false;
                    // Restores normal speed and unlocks the leader before the actual special
                    // starts.
                    StartCoroutine_Auto(leaderScript.performSpecial(whichSpecial));
                }
                else
                {
                    Vector3 effectPosition = powerUpEffect.position;
                    effectPosition.x = 20f;
                    powerUpEffect.position = effectPosition;
                    Time.timeScale = 1f;
                    dimBackground = false;
                }
            }
        }
    }

    public virtual void tutorialDriver()
    {
        // The q key jumps to the last dialog step, so the next tap starts the exit.
        if (Input.GetKeyDown("q"))
            tutorialState = 46;
        tutorialTouchCount = Mathf.Clamp(Input.touchCount, 0, 5);
        // This first chain handles steps that wait for a game condition. Each such step raises the
        // window to y 5.84, shows one portrait, prints the next line and usually turns input off
        // again.
        if (tutorialState == 1)
        {
            // State 1 continues once the first member's walk-in passes x -0.5.
            if (!(playerScripts[0].myTransform.position.x < -0.5f))
            {
                tutorialState = 2;
                audioPool[0].Play();
                Vector3 windowPosition = tutorialWindow.localPosition;
                windowPosition.y = 5.84f;
                tutorialWindow.localPosition = windowPosition;
                lucilleIcon.enabled = true;
                shepherdIcon.enabled = false;
                tutorialText.Printout(tutorialStrings[0]);
            }
        }
        else if (tutorialState == 7)
        {
            // The step is done when the first member stands within 0.7 of the arrow and has no
            // order pending.
            if ((Vector3.Distance(playerScripts[0].myTransform.position, tutorialArrow.position) < 0.7f) &&
                (!playerScripts[0].commandPending))
            {
                tutorialState = 8;
                audioPool[3].Play();
                Vector3 windowPosition = tutorialWindow.localPosition;
                windowPosition.y = 5.84f;
                tutorialWindow.localPosition = windowPosition;
                lucilleIcon.enabled = true;
                shepherdIcon.enabled = false;
                tutorialText.Printout(tutorialStrings[5]);
                Vector3 arrowPosition = tutorialArrow.position;
                arrowPosition.y = -20f;
                tutorialArrow.position = arrowPosition;
                disableInput = true;
            }
        }
        else if (tutorialState == 11)
        {
            // Each arrow has two stops. Reaching the first stop moves the arrow to its second
            // stop, and reaching the second sinks the arrow to y -20; either party member can
            // reach either arrow.
            if ((Vector3.Distance(playerScripts[0].myTransform.position, tutorialArrow.position) < 0.7f) ||
                (Vector3.Distance(playerScripts[1].myTransform.position, tutorialArrow.position) < 0.7f))
            {
                if (tutorialArrow.position == new Vector3(2f, 0f, -2f))
                {
                    audioPool[3].Play();
                    tutorialArrow.position = new Vector3(0f, 0f, 1.3f);
                }
                else
                {
                    audioPool[3].Play();
                    Vector3 arrowPosition = tutorialArrow.position;
                    arrowPosition.y = -20f;
                    tutorialArrow.position = arrowPosition;
                }
            }
            if ((Vector3.Distance(playerScripts[0].myTransform.position, tutorialArrow2.position) < 0.7f) ||
                (Vector3.Distance(playerScripts[1].myTransform.position, tutorialArrow2.position) < 0.7f))
            {
                if (tutorialArrow2.position == new Vector3(-2.5f, 0f, 3f))
                {
                    audioPool[3].Play();
                    tutorialArrow2.position = new Vector3(-1.3f, 0f, 0.5f);
                }
                else
                {
                    audioPool[3].Play();
                    Vector3 arrowPosition = tutorialArrow2.position;
                    arrowPosition.y = -20f;
                    tutorialArrow2.position = arrowPosition;
                }
            }
            // Continues when both arrows are sunk and neither member has an order pending.
            if (tutorialArrow2.position.y == -20f)
            {
                if (((tutorialArrow.position.y == -20f) && !playerScripts[0].commandPending) &&
                    !playerScripts[1].commandPending)
                {
                    tutorialState = 12;
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[8]);
                    disableInput = true;
                }
            }
        }
        else if (tutorialState == 14)
        {
            // Continues once the dummy is dead and the first member is free.
            if ((tutorialDummy.health <= 0) && !playerScripts[0].commandPending)
            {
                tutorialState = 15;
                audioPool[3].Play();
                Vector3 windowPosition = tutorialWindow.localPosition;
                windowPosition.y = 5.84f;
                tutorialWindow.localPosition = windowPosition;
                lucilleIcon.enabled = true;
                shepherdIcon.enabled = false;
                tutorialText.Printout(tutorialStrings[10]);
                disableInput = true;
            }
        }
        else if ((tutorialState == 19) && (leaderScript == playerScripts[0]))
        {
            Vector3 handPosition = tutorialHand.position;
            handPosition.y = -20f;
            tutorialHand.position = handPosition;
            tutorialHandScript.handState = 0;
            tutorialState = 20;
            Vector3 windowPosition = tutorialWindow.localPosition;
            windowPosition.y = 5.84f;
            tutorialWindow.localPosition = windowPosition;
            lucilleIcon.enabled = true;
            shepherdIcon.enabled = false;
            tutorialText.Printout(tutorialStrings[14]);
            disableInput = true;
            disableSpecials = true;
        }
        else if (tutorialState == 22)
        {
            // Continues when the first member is back at full health, undoing the damage applied
            // in Awake.
            if ((playerScripts[0].health >= playerScripts[0].maxHealth) && !playerScripts[1].commandPending)
            {
                tutorialState = 23;
                audioPool[3].Play();
                Vector3 windowPosition = tutorialWindow.localPosition;
                windowPosition.y = 5.84f;
                tutorialWindow.localPosition = windowPosition;
                lucilleIcon.enabled = false;
                shepherdIcon.enabled = true;
                tutorialText.Printout(tutorialStrings[16]);
                disableInput = true;
                disableSpecials = true;
            }
        }
        else if (tutorialState == 28)
        {
            // Once the second member takes a hit, enemy 7 is set to AIState -2 while the dialog
            // plays; state 30 sets it back to 0.
            if (playerScripts[1].health < playerScripts[1].maxHealth)
            {
                enemyScripts[7].AIState = -2;
                tutorialState = 29;
                audioPool[0].Play();
                Vector3 windowPosition = tutorialWindow.localPosition;
                windowPosition.y = 5.84f;
                tutorialWindow.localPosition = windowPosition;
                lucilleIcon.enabled = true;
                shepherdIcon.enabled = false;
                tutorialText.Printout(tutorialStrings[21]);
            }
        }
        else if (tutorialState == 31)
        {
            // Continues when enemy 7 is dead and the first member is free.
            if ((enemyScripts[7].health <= 0) && !playerScripts[0].commandPending)
            {
                tutorialState = 32;
                audioPool[3].Play();
                Vector3 windowPosition = tutorialWindow.localPosition;
                windowPosition.y = 5.84f;
                tutorialWindow.localPosition = windowPosition;
                lucilleIcon.enabled = false;
                shepherdIcon.enabled = true;
                tutorialText.Printout(tutorialStrings[23]);
                disableInput = true;
                disableSpecials = true;
            }
        }
        else if (tutorialState == 37)
        {
            if (leaderScript == playerScripts[1])
            {
                Vector3 handPosition = tutorialHand.position;
                handPosition.y = -20f;
                tutorialHand.position = handPosition;
                tutorialHandScript.handState = 0;
                tutorialState = 38;
                Vector3 windowPosition = tutorialWindow.localPosition;
                windowPosition.y = 5.84f;
                tutorialWindow.localPosition = windowPosition;
                lucilleIcon.enabled = true;
                shepherdIcon.enabled = false;
                tutorialText.Printout(tutorialStrings[28]);
                disableInput = true;
                disableSpecials = true;
            }
        }
        else if (tutorialState == 41)
        {
            Vector3 handPosition = tutorialHand.position;
            handPosition.y = -20f;
            tutorialHand.position = handPosition;
            tutorialHandScript.handState = 0;
            if (playerScripts[1].myTarget != null)
            {
                playerScripts[1].myTarget = null;
                playerScripts[1].AIState = 0;
            }
            tutorialState = 42;
            Vector3 windowPosition = tutorialWindow.localPosition;
            windowPosition.y = 5.84f;
            tutorialWindow.localPosition = windowPosition;
            lucilleIcon.enabled = true;
            shepherdIcon.enabled = false;
            tutorialText.Printout(tutorialStrings[30]);
            disableInput = true;
            disableSpecials = true;
        }
        // During the fight with enemy 7, either member below 200 health has wardChance raised to
        // 101; this method never lowers it again.
        if ((tutorialState == 31) && (playerScripts[1].health < 200))
            playerScripts[1].wardChance = 101;
        if ((tutorialState == 31) && (playerScripts[0].health < 200))
            playerScripts[0].wardChance = 101;
        // Hides the hand guide as soon as the player starts the demonstrated order: a move for
        // state 7, a target for states 14, 22 and 31.
        if ((tutorialState == 7) && (playerScripts[0].AIState == 1))
        {
            Vector3 handPosition = tutorialHand.position;
            handPosition.y = -20f;
            tutorialHand.position = handPosition;
            tutorialHandScript.handState = 0;
        }
        else if (tutorialState == 14)
        {
            if (playerScripts[0].myTarget != null)
            {
                Vector3 handPosition = tutorialHand.position;
                handPosition.y = -20f;
                tutorialHand.position = handPosition;
                tutorialHandScript.handState = 0;
            }
        }
        else if (tutorialState == 22)
        {
            if (playerScripts[1].myTarget != null)
            {
                Vector3 handPosition = tutorialHand.position;
                handPosition.y = -20f;
                tutorialHand.position = handPosition;
                tutorialHandScript.handState = 0;
            }
        }
        else if ((tutorialState == 31) && (playerScripts[0].myTarget != null))
        {
            Vector3 handPosition = tutorialHand.position;
            handPosition.y = -20f;
            tutorialHand.position = handPosition;
            tutorialHandScript.handState = 0;
        }
        tutorialReleaseCheck = 0;
        fakeTap = false;
        if ((Input.GetMouseButton(0) && (tutorialTouchCount == 0)) ||
            (Input.GetMouseButtonUp(0) && (tutorialTouchCount == 0)))
        {
            fakeTap = true;
            tutorialTouchCount = 1;
            if (Input.GetMouseButtonUp(0))
                tutorialReleaseCheck = 0;
            else
                tutorialReleaseCheck = 1;
        }
        if (tutorialTouchCount != 0)
        {
            if (!fakeTap)
            {
                touch = Input.GetTouch(0);
                tutorialReleaseCheck = 1;
            }
            // Each press advances at most one dialog step; tutorialTouchState is reset to 0 only
            // once the press is released.
            if (tutorialTouchState == 0)
            {
                tutorialTouchState = -1;
                if (tutorialState == 2)
                {
                    tutorialState = 3;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[1]);
                }
                else if (tutorialState == 3)
                {
                    tutorialState = 4;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = false;
                    shepherdIcon.enabled = true;
                    tutorialText.Printout(tutorialStrings[2]);
                }
                else if (tutorialState == 4)
                {
                    tutorialState = 5;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[3]);
                }
                else if (tutorialState == 5)
                {
                    tutorialState = 6;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[4]);
                    // Places the arrow and sets the hand to demonstrate a drag from the first
                    // member to the arrow.
                    tutorialArrow.position = new Vector3(2f, 0f, 2f);
                    tutorialHand.position = playerScripts[0].myTransform.position;
                    tutorialHandScript.endPosition = tutorialArrow.position;
                    tutorialHandScript.startPosition = playerScripts[0].myTransform.position;
                    tutorialHandScript.handState = 0;
                    tutorialHandScript.snapTarget = playerScripts[0].myTransform;
                }
                else if (tutorialState == 6)
                {
                    // Hands control to the player, with the second member locked by a pending flag
                    // so only the first can be dragged.
                    tutorialState = 7;
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 2f;
                    tutorialWindow.localPosition = windowPosition;
                    disableInput = false;
                    playerScripts[1].commandPending = true;
                }
                else if (tutorialState == 8)
                {
                    tutorialState = 9;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[6]);
                }
                else if (tutorialState == 9)
                {
                    tutorialState = 10;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[7]);
                }
                else if (tutorialState == 10)
                {
                    tutorialState = 11;
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 2f;
                    tutorialWindow.localPosition = windowPosition;
                    tutorialArrow.position = new Vector3(2f, 0f, -2f);
                    tutorialArrow2.position = new Vector3(-2.5f, 0f, 3f);
                    disableInput = false;
                    playerScripts[1].commandPending = false;
                }
                else if (tutorialState == 12)
                {
                    tutorialState = 13;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[9]);
                    // Spawns the dummy in pool slot 0, so remoteUpdates drives it as an enemy; the
                    // hand demonstrates dragging from the first member onto it.
                    tutorialDummy.initialize();
                    tutorialDummy.myTransform.position = new Vector3(1.75f, 0f, 0.8f);
                    tutorialDummy.myAnimation.Play("spawn");
                    enemyScripts[0] = tutorialDummy;
                    tutorialHand.position = playerScripts[0].myTransform.position;
                    tutorialHandScript.endPosition = tutorialDummy.myTransform.position;
                    tutorialHandScript.startPosition = playerScripts[0].myTransform.position;
                    tutorialHandScript.handState = 0;
                    tutorialHandScript.snapTarget = playerScripts[0].myTransform;
                }
                else if (tutorialState == 13)
                {
                    tutorialState = 14;
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 2f;
                    tutorialWindow.localPosition = windowPosition;
                    disableInput = false;
                    playerScripts[1].commandPending = true;
                }
                else if (tutorialState == 15)
                {
                    tutorialState = 16;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[11]);
                    // Turns the second member toward the first by setting localScale.x to -1 or 1,
                    // refreshing the health bar after each flip.
                    if (playerScripts[0].myTransform.position.x < playerScripts[1].myTransform.position.x)
                    {
                        if (playerScripts[1].myTransform.localScale.x != -1f)
                        {
                            Vector3 facing = playerScripts[1].myTransform.localScale;
                            facing.x = -1f;
                            playerScripts[1].myTransform.localScale = facing;
                            playerScripts[1].updateHealthBar(1);
                        }
                    }
                    else if (playerScripts[0].myTransform.position.x > playerScripts[1].myTransform.position.x)
                    {
                        if (playerScripts[1].myTransform.localScale.x != 1f)
                        {
                            Vector3 facing = playerScripts[1].myTransform.localScale;
                            facing.x = 1f;
                            playerScripts[1].myTransform.localScale = facing;
                            playerScripts[1].updateHealthBar(1);
                        }
                    }
                }
                else if (tutorialState == 16)
                {
                    tutorialState = 17;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = false;
                    shepherdIcon.enabled = true;
                    if (playerScripts[1].myTransform.position.x < playerScripts[0].myTransform.position.x)
                    {
                        if (playerScripts[0].myTransform.localScale.x != -1f)
                        {
                            Vector3 facing = playerScripts[0].myTransform.localScale;
                            facing.x = -1f;
                            playerScripts[0].myTransform.localScale = facing;
                            playerScripts[0].updateHealthBar(1);
                        }
                    }
                    else if (playerScripts[1].myTransform.position.x > playerScripts[0].myTransform.position.x)
                    {
                        if (playerScripts[0].myTransform.localScale.x != 1f)
                        {
                            Vector3 facing = playerScripts[0].myTransform.localScale;
                            facing.x = 1f;
                            playerScripts[0].myTransform.localScale = facing;
                            playerScripts[0].updateHealthBar(1);
                        }
                    }
                    tutorialText.Printout(tutorialStrings[12]);
                }
                else if (tutorialState == 17)
                {
                    tutorialState = 18;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[13]);
                    tutorialHand.position = playerScripts[0].myTransform.position;
                    tutorialHandScript.handState = -1;
                    tutorialHandScript.snapTarget = playerScripts[0].myTransform;
                }
                else if (tutorialState == 18)
                {
                    tutorialState = 19;
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 2f;
                    tutorialWindow.localPosition = windowPosition;
                    // Specials are enabled for this step, and only the first member is left free.
                    disableInput = false;
                    disableSpecials = false;
                    playerScripts[1].commandPending = true;
                }
                else if (tutorialState == 20)
                {
                    tutorialState = 21;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[15]);
                    tutorialHand.position = playerScripts[1].myTransform.position;
                    tutorialHandScript.endPosition = playerScripts[0].myTransform.position;
                    tutorialHandScript.startPosition = playerScripts[1].myTransform.position;
                    tutorialHandScript.handState = 0;
                    tutorialHandScript.snapTarget = playerScripts[1].myTransform;
                    // The second member's drags now target allies, and the hand demonstrates a
                    // drag onto the first member.
                    playerScripts[1].dragType = 2;
                }
                else if (tutorialState == 21)
                {
                    tutorialState = 22;
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 2f;
                    tutorialWindow.localPosition = windowPosition;
                    disableInput = false;
                    playerScripts[1].commandPending = false;
                    playerScripts[0].commandPending = true;
                }
                else if (tutorialState == 23)
                {
                    tutorialState = 24;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[17]);
                }
                else if (tutorialState == 24)
                {
                    playerScripts[1].myAnimation.CrossFade("idle", 0.15f);
                    playerScripts[1].AIState = 0;
                    playerScripts[1].myTarget = null;
                    tutorialState = 25;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[18]);
                }
                else if (tutorialState == 25)
                {
                    tutorialState = 26;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = false;
                    shepherdIcon.enabled = true;
                    tutorialText.Printout(tutorialStrings[19]);
                }
                else if (tutorialState == 26)
                {
                    tutorialState = 27;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[20]);
                }
                else if (tutorialState == 27)
                {
                    tutorialState = 28;
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 2f;
                    tutorialWindow.localPosition = windowPosition;
                    Vector3 handPosition = tutorialHand.position;
                    handPosition.y = -20f;
                    tutorialHand.position = handPosition;
                    tutorialHandScript.handState = 0;
                    // Spawns the live enemy in pool slot 7 and fixes its power at 115 against the
                    // first member's 90.
                    enemyScripts[7].spawn();
                    enemyScripts[7].power = 115;
                    enemyScripts[7].myTransform.position = new Vector3(0f, 0f, -1f);
                    playerScripts[0].power = 90;
                }
                else if (tutorialState == 29)
                {
                    tutorialState = 30;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = false;
                    shepherdIcon.enabled = true;
                    tutorialText.Printout(tutorialStrings[22]);
                    tutorialHand.position = playerScripts[0].myTransform.position;
                    tutorialHandScript.endPosition = enemyScripts[7].myTransform.position;
                    tutorialHandScript.startPosition = playerScripts[0].myTransform.position;
                    tutorialHandScript.handState = 0;
                    tutorialHandScript.snapTarget = playerScripts[0].myTransform;
                }
                else if (tutorialState == 30)
                {
                    tutorialState = 31;
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 2f;
                    tutorialWindow.localPosition = windowPosition;
                    disableInput = false;
                    // Now only the first member is free, and enemy 7 is released to act with
                    // AIState 0.
                    playerScripts[1].commandPending = true;
                    playerScripts[0].commandPending = false;
                    enemyScripts[7].AIState = 0;
                }
                else if (tutorialState == 32)
                {
                    tutorialState = 33;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[24]);
                }
                else if (tutorialState == 33)
                {
                    tutorialState = 34;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[25]);
                }
                else if (tutorialState == 34)
                {
                    tutorialState = 35;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[26]);
                }
                else if (tutorialState == 35)
                {
                    tutorialState = 36;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[27]);
                    tutorialHand.position = playerScripts[1].myTransform.position;
                    tutorialHandScript.handState = -1;
                    tutorialHandScript.snapTarget = playerScripts[1].myTransform;
                }
                else if (tutorialState == 36)
                {
                    tutorialState = 37;
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 2f;
                    tutorialWindow.localPosition = windowPosition;
                    disableInput = false;
                    disableSpecials = false;
                    playerScripts[1].commandPending = false;
                    playerScripts[0].commandPending = true;
                }
                else if (tutorialState == 38)
                {
                    tutorialState = 39;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[29]);
                    // The hand moves onto the action bar at a fixed local spot to point at a
                    // button, no longer following a unit.
                    tutorialHand.parent = actionBar;
                    tutorialHand.localPosition = new Vector3(0.4f, -0.35f, 0.2f);
                    tutorialHand.localScale = new Vector3(0.32f, 0.32f, 0.32f);
                    tutorialHandScript.handState = -1;
                    tutorialHandScript.snapTarget = null;
                }
                else if (tutorialState == 39)
                {
                    tutorialState = 40;
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 2f;
                    tutorialWindow.localPosition = windowPosition;
                    disableInput = false;
                    disableSpecials = false;
                    playerScripts[1].commandPending = false;
                    playerScripts[0].commandPending = true;
                }
                else if (tutorialState == 42)
                {
                    tutorialState = 43;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[31]);
                }
                else if (tutorialState == 43)
                {
                    tutorialState = 44;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[32]);
                }
                else if (tutorialState == 44)
                {
                    tutorialState = 45;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = false;
                    shepherdIcon.enabled = true;
                    tutorialText.Printout(tutorialStrings[33]);
                    if (playerScripts[1].myTransform.position.x < playerScripts[0].myTransform.position.x)
                    {
                        if (playerScripts[0].myTransform.localScale.x != -1f)
                        {
                            Vector3 facing = playerScripts[0].myTransform.localScale;
                            facing.x = -1f;
                            playerScripts[0].myTransform.localScale = facing;
                            playerScripts[0].updateHealthBar(1);
                        }
                    }
                    else if (playerScripts[1].myTransform.position.x > playerScripts[0].myTransform.position.x)
                    {
                        if (playerScripts[0].myTransform.localScale.x != 1f)
                        {
                            Vector3 facing = playerScripts[0].myTransform.localScale;
                            facing.x = 1f;
                            playerScripts[0].myTransform.localScale = facing;
                            playerScripts[0].updateHealthBar(1);
                        }
                    }
                }
                else if (tutorialState == 45)
                {
                    tutorialState = 46;
                    audioPool[0].Play();
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 5.84f;
                    tutorialWindow.localPosition = windowPosition;
                    lucilleIcon.enabled = true;
                    shepherdIcon.enabled = false;
                    tutorialText.Printout(tutorialStrings[34]);
                    if (playerScripts[0].myTransform.position.x < playerScripts[1].myTransform.position.x)
                    {
                        if (playerScripts[1].myTransform.localScale.x != -1f)
                        {
                            Vector3 facing = playerScripts[1].myTransform.localScale;
                            facing.x = -1f;
                            playerScripts[1].myTransform.localScale = facing;
                            playerScripts[1].updateHealthBar(1);
                        }
                    }
                    else if (playerScripts[0].myTransform.position.x > playerScripts[1].myTransform.position.x)
                    {
                        if (playerScripts[1].myTransform.localScale.x != 1f)
                        {
                            Vector3 facing = playerScripts[1].myTransform.localScale;
                            facing.x = 1f;
                            playerScripts[1].myTransform.localScale = facing;
                            playerScripts[1].updateHealthBar(1);
                        }
                    }
                }
                else if (tutorialState == 46)
                {
                    // The last tap walks both members 10 units right and starts the flee timer for
                    // the exit below.
                    tutorialState = 47;
                    flee = 0f;
                    Vector3 windowPosition = tutorialWindow.localPosition;
                    windowPosition.y = 2f;
                    tutorialWindow.localPosition = windowPosition;
                    playerScripts[0].AIState = 1;
                    playerScripts[1].AIState = 1;
                    playerScripts[0].movementTarget = playerScripts[0].myTransform.position +
                                                      new Vector3(10f, 0f, 0f);
                    playerScripts[1].movementTarget = playerScripts[1].myTransform.position +
                                                      new Vector3(10f, 0f, 0f);
                }
            }
        }
        // Same exit timing as Update's flee path: music fades, the fader turns on at 1.5 seconds
        // and scene 4 loads at 3 seconds with transfer level 2.
        if (tutorialState == 47)
        {
            flee += Time.deltaTime;
            BGMusic.volume = BGMusic.volume - (Time.deltaTime*0.8f);
            if (!(flee < 1.5f) && !fader.enabled)
            {
                fadeStatus = 2;
                fader.enabled = true;
            }
            if (!(flee < 3f))
            {
                DB.transferLevel = 2;
                Application.LoadLevel(4);
            }
        }
        if (tutorialReleaseCheck == 0)
            tutorialTouchState = 0;
    }

    public virtual IEnumerator levelCompleteSequence()
    {
        // Locks input and specials for the rest of the scene; levelComplete also stops enemySpawn
        // from starting this sequence again.
        levelComplete = true;
        disableInput = true;
        disableSpecials = true;
        int i = 0;
        // Clears touch state and moves the drag visuals for the first five finger slots to z 20,
        // out of view.
        for (i = 0; i < 5; i++)
        {
            touchState[i] = 0;
            drawnLine[i].position = new Vector3(0f, 0f, 20f);
            drawnDot[i].position = new Vector3(0f, 0f, 20f);
            drawnTip[i].position = new Vector3(0f, 0f, 20f);
        }
        if (leaderScript != null)
        {
            leaderScript.deselect();
            leaderScript = null;
            leader = null;
            actionBarAnimation.Play("hide");
        }
        // The level is marked complete on the database before any reward is shown.
        DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].complete = true;
        selectionCircle.position = new Vector3(0f, 0f, 20f);
        yield return new WaitForSeconds(0.5f);
        partyFormUp = true;
        for (i = 0; i < Extensions.get_length(playerScripts); i++)
        {
            if ((playerScripts[i] != null) && !(playerScripts[i].health <= 0))
            {
                playerScripts[i].AIState = 1;
                // Living members line up by slot index at x -2, -0.667, 0.667 and 2; pets stand
                // just behind and beside them.
                playerScripts[i].movementTarget = new Vector3(-2f + i*1.333f, 0f, 0f);
                if (playerScripts[i].petScript != null)
                    playerScripts[i].petScript.movementTarget = playerScripts[i].movementTarget + new Vector3(0.3f, 0f, 0.5f);
            }
        }
        yield return new WaitForSeconds(0.1f);
        if (DB.musicEnabled)
            victoryMusic.Play();
        yield return new WaitForSeconds(1.1f);
        Vector3 textPosition = victoryText.position;
        textPosition.y = 6f;
        victoryText.position = textPosition;
        victoryTextAnim.Play("pop");
        yield return new WaitForSeconds(2.1f);
        victoryTextAnim.Play("hide");
        yield return new WaitForSeconds(0.4f);
        textPosition = victoryText.position;
        textPosition.y = 15f;
        victoryText.position = textPosition;
        textPosition = spoilsText.position;
        textPosition.y = 6.8f;
        spoilsText.position = textPosition;
        spoilsTextAnim.Play("pop");
        yield return new WaitForSeconds(0.4f);
        // Gold is the level reward × a random factor from 0.85 to 1.15 × the party's gold
        // multiplier, rounded; for example, 200 × 1.0 × 1.15 = 230. It is added to the database at
        // once.
        int goldEarned = Mathf.RoundToInt(DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].goldReward*
                                          UnityEngine.Random.Range(0.85f, 1.15f)*bonusGold);
        goldTextText[0].text = goldEarned.ToString();
        goldTextText[1].text = goldEarned.ToString();
        DB.gold = DB.gold + goldEarned;
        coinIcon.enabled = true;
        textPosition = goldText.position;
        textPosition.y = 6.22f;
        goldText.position = textPosition;
        // Shifts the gold text right for longer numbers so it stays centred: one digit at x 0.02
        // up to four or more digits at 0.307.
        if (goldEarned < 10)
        {
            textPosition = goldText.position;
            textPosition.x = 0.02f;
            goldText.position = textPosition;
        }
        else if (goldEarned < 100)
        {
            textPosition = goldText.position;
            textPosition.x = 0.09f;
            goldText.position = textPosition;
        }
        else if (goldEarned < 1000)
        {
            textPosition = goldText.position;
            textPosition.x = 0.207f;
            goldText.position = textPosition;
        }
        else
        {
            textPosition = goldText.position;
            textPosition.x = 0.307f;
            goldText.position = textPosition;
        }
        goldTextAnim.Play("pop");
        yield return new WaitForSeconds(0.4f);
        // Finds the first empty inventory slot (-1); setting i to 999 ends the loop. With a full
        // inventory no loot is rolled and nothing is shown.
        int freeSlot = -1;
        for (i = 0; i < Extensions.get_length(DB.inventory); i++)
        {
            if (DB.inventory[i] == -1)
            {
                freeSlot = i;
                i = 999;
            }
        }
        if (freeSlot != -1)
        {
            lootFrame.position = new Vector3(0f, 5.35f, -7.4f);
            lootFrameAnim.Play("pop");
            lootText.position = new Vector3(0f, 5.72f, -7f);
            lootTextAnim.Play("pop");
            int loot = 0;
            // Rolls 0..100 inclusive against rareChance, so a chance of 5 succeeds for 6 values
            // out of 101. A success draws from the loot table after the level's own table.
            if ((DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].rareChance > 0) &&
                (UnityEngine.Random.Range(0, 101) <= DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].rareChance))
            {
                loot = UnityEngine.Random.Range(0, Extensions.get_length(DB.lootTables[DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].lootTable + 1].tableContents));
                loot = DB.lootTables[DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].lootTable + 1].tableContents[loot];
            }
            else
            {
                loot = UnityEngine.Random.Range(0, Extensions.get_length(DB.lootTables[DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].lootTable].tableContents));
                loot = DB.lootTables[DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].lootTable].tableContents[loot];
            }
            DB.inventory[freeSlot] = loot;
            lootTextText[0].text = DB.itemDB[DB.inventory[freeSlot]].itemName;
            lootTextText[1].text = DB.itemDB[DB.inventory[freeSlot]].itemName;
            lootIcon.material.mainTexture = (Texture) Resources.Load(DB.itemDB[DB.inventory[freeSlot]].icon);
        }
        yield return new WaitForSeconds(3f);
        spoilsTextAnim.Play("hide");
        coinIcon.enabled = false;
        goldTextAnim.Play("hide");
        lootFrameAnim.Play("hide");
        lootTextAnim.Play("hide");
        yield return new WaitForSeconds(0.5f);
        int nextLevelXP = 0;
        int earnedXP = 0;
        // Four passes rank living members by browniePoints into slots 3, 2, 1 and 0, each pass
        // skipping members already ranked. The >= test gives ties to the higher slot index.
        for (i = 0; i < 4; i++)
        {
            if ((playerScripts[i] != null) && !(playerScripts[i].health <= 0))
            {
                if ((finalBrowniePoints[3] == -1) ||
                    (playerScripts[i].browniePoints >= playerScripts[finalBrowniePoints[3]].browniePoints))
                    finalBrowniePoints[3] = i;
            }
        }
        for (i = 0; i < 4; i++)
        {
            if ((finalBrowniePoints[3] != i) && (playerScripts[i] != null) && !(playerScripts[i].health <= 0))
            {
                if ((finalBrowniePoints[2] == -1) ||
                    (playerScripts[i].browniePoints >= playerScripts[finalBrowniePoints[2]].browniePoints))
                    finalBrowniePoints[2] = i;
            }
        }
        for (i = 0; i < 4; i++)
        {
            if ((finalBrowniePoints[3] != i) && (finalBrowniePoints[2] != i) && (playerScripts[i] != null) &&
                !(playerScripts[i].health <= 0))
            {
                if ((finalBrowniePoints[1] == -1) ||
                    (playerScripts[i].browniePoints >= playerScripts[finalBrowniePoints[1]].browniePoints))
                    finalBrowniePoints[1] = i;
            }
        }
        for (i = 0; i < 4; i++)
        {
            if ((finalBrowniePoints[3] != i) && (finalBrowniePoints[2] != i) && (finalBrowniePoints[1] != i) &&
                (playerScripts[i] != null) && !(playerScripts[i].health <= 0))
            {
                if ((finalBrowniePoints[0] == -1) ||
                    (playerScripts[i].browniePoints >= playerScripts[finalBrowniePoints[1]].browniePoints))
                    finalBrowniePoints[0] = i;
            }
        }
        int survivors = 0;
        for (i = 0; i < 4; i++)
        {
            if ((playerScripts[i] != null) && !(playerScripts[i].health <= 0))
                survivors++;
        }
        // XP is shared out by survivor count: 1 survivor gets 4×, 2 get 2×, 3 get 1.33×, and a
        // full party gets 1×.
        float shareMultiplier = 1f;
        if (survivors == 1)
            shareMultiplier = 4f;
        else if (survivors == 2)
            shareMultiplier = 2f;
        else if (survivors == 3)
            shareMultiplier = 1.33f;
        for (i = 0; i < 4; i++)
        {
            if ((playerScripts[i] != null) && !(playerScripts[i].health <= 0))
            {
                Vector3 barPosition = XPBars[i].position;
                barPosition.y = 0f;
                XPBars[i].position = barPosition;
                XPBarAnim[i].Play("pop");
                XPTextAnim[i].Play("pop");
                // The top three ranked members gain +0.25, +0.16 and +0.08 bonusXP, which
                // multiplies their reward. For example, a reward of 100 with two survivors and
                // bonusXP 1.25 gives 250.
                if (finalBrowniePoints[3] == i)
                    playerScripts[i].bonusXP = playerScripts[i].bonusXP + 0.25f;
                else if (finalBrowniePoints[2] == i)
                    playerScripts[i].bonusXP = playerScripts[i].bonusXP + 0.16f;
                else if (finalBrowniePoints[1] == i)
                    playerScripts[i].bonusXP = playerScripts[i].bonusXP + 0.08f;
                earnedXP = Mathf.RoundToInt(DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].XPReward*
                                            shareMultiplier*playerScripts[i].bonusXP);
                XPTextText[i].text = RuntimeServices.op_Addition(earnedXP.ToString(), " XP");
                XPTextText[i + 4].text = XPTextText[i].text;
                // calculateNextLevelXP(1) would also return firstLevelXP, so both branches agree
                // at level 1.
                if (DB.partyDB[DB.party[i]].level == 1)
                    nextLevelXP = DB.firstLevelXP;
                else
                    nextLevelXP = calculateNextLevelXP(DB.partyDB[DB.party[i]].level);
                barPosition = darkBar[i].localPosition;
                // Maps the saved XP onto the bar: 0 XP gives 0.82 (empty) and a full level gives
                // -0.82. For example, 50 of 200 gives 0.41. Overflow past a full level is clamped
                // to -0.82.
                barPosition.x = 0.82f - 1.64f*DB.partyDB[DB.party[i]].XP/nextLevelXP;
                darkBar[i].localPosition = barPosition;
                if (!(darkBar[i].localPosition.x >= -0.82f))
                {
                    barPosition = darkBar[i].localPosition;
                    barPosition.x = -0.82f;
                    darkBar[i].localPosition = barPosition;
                }
                // The light bar starts empty, and XP is saved before any animation, so the award
                // is kept even if the scene ends early.
                barPosition = lightBar[i].localPosition;
                barPosition.x = 0.82f;
                lightBar[i].localPosition = barPosition;
                DB.partyDB[DB.party[i]].XP = DB.partyDB[DB.party[i]].XP + earnedXP;
                yield return new WaitForSeconds(0.1f);
            }
        }
        yield return new WaitForSeconds(2f);
        audioPool[3].Play();
        for (i = 0; i < 4; i++)
        {
            if ((playerScripts[i] != null) && !(playerScripts[i].health <= 0))
            {
                playerScripts[i].flash();
                XPTextAnim[i].Play("hide");
                if (DB.partyDB[DB.party[i]].level == 1)
                    nextLevelXP = DB.firstLevelXP;
                else
                    nextLevelXP = calculateNextLevelXP(DB.partyDB[DB.party[i]].level);
                // If the new XP reaches the next level, the light bar's target is full (-0.82);
                // the dark bar then reaches -0.82 and triggers a level-up in XPBarAnimation.
                if (DB.partyDB[DB.party[i]].XP < nextLevelXP)
                {
                    Vector3 barPosition = lightBar[i].localPosition;
                    barPosition.x = 0.82f - 1.64f*DB.partyDB[DB.party[i]].XP/nextLevelXP;
                    lightBar[i].localPosition = barPosition;
                }
                else
                {
                    Vector3 barPosition = lightBar[i].localPosition;
                    barPosition.x = -0.82f;
                    lightBar[i].localPosition = barPosition;
                }
            }
        }
        yield return new WaitForSeconds(0.4f);
        // From the next frame on, Update starts XPBarAnimation every frame.
        animateXPBars = true;
    }

    public virtual IEnumerator XPBarAnimation()
    {
        int nextLevelXP = 0;
        // Stays true only if no living member's bar moved this frame, which marks the end of the
        // animation.
        bool noAnimation = true;
        int i = 0;
        for (i = 0; i < 4; i++)
        {
            if ((playerScripts[i] != null) && !(playerScripts[i].health <= 0))
            {
                // The dark bar slides toward the light bar by 1 unit per second of scaled time and
                // is clamped so it does not pass it.
                if (!(darkBar[i].localPosition.x <= lightBar[i].localPosition.x))
                {
                    noAnimation = false;
                    Vector3 barPosition = darkBar[i].localPosition;
                    barPosition.x = darkBar[i].localPosition.x - Time.deltaTime;
                    darkBar[i].localPosition = barPosition;
                    if (!(darkBar[i].localPosition.x >= lightBar[i].localPosition.x))
                    {
                        barPosition = darkBar[i].localPosition;
                        barPosition.x = lightBar[i].localPosition.x;
                        darkBar[i].localPosition = barPosition;
                    }
                }
                // A dark bar exactly at -0.82 means a full level. Clamping assigns the light bar's
                // value exactly, so the equality holds. The level cost is subtracted and the level
                // raised, and the bars restart from empty with a new target, so large awards can
                // chain several level-ups.
                if (darkBar[i].localPosition.x == -0.82f)
                {
                    audioPool[4].Play();
                    playerScripts[i].flash();
                    playerScripts[i].myAnimation.Play("select");
                    Vector3 barPosition = darkBar[i].localPosition;
                    barPosition.x = 0.82f;
                    darkBar[i].localPosition = barPosition;
                    Vector3 textPosition = levelUpText[i].position;
                    textPosition.y = 6.6f;
                    levelUpText[i].position = textPosition;
                    levelUpTextAnim[i].Play("pop");
                    levelUpTextTimer[i] = 1.2f;
                    nextLevelXP = calculateNextLevelXP(DB.partyDB[DB.party[i]].level);
                    DB.partyDB[DB.party[i]].XP = DB.partyDB[DB.party[i]].XP - nextLevelXP;
                    DB.partyDB[DB.party[i]].level = DB.partyDB[DB.party[i]].level + 1;
                    nextLevelXP = calculateNextLevelXP(DB.partyDB[DB.party[i]].level);
                    if (DB.partyDB[DB.party[i]].XP < nextLevelXP)
                    {
                        barPosition = lightBar[i].localPosition;
                        barPosition.x = 0.82f - 1.64f*DB.partyDB[DB.party[i]].XP/nextLevelXP;
                        lightBar[i].localPosition = barPosition;
                    }
                    else
                    {
                        barPosition = lightBar[i].localPosition;
                        barPosition.x = -0.82f;
                        lightBar[i].localPosition = barPosition;
                    }
                }
            }
            // Counts down the level-up text for every slot, including empty or fallen ones, and
            // hides it at 0.
            if (!(levelUpTextTimer[i] <= 0f))
            {
                levelUpTextTimer[i] = levelUpTextTimer[i] - Time.deltaTime;
                if (!(levelUpTextTimer[i] > 0f))
                {
                    levelUpTextTimer[i] = 0f;
                    levelUpTextAnim[i].Play("hide");
                }
            }
        }
        // When every bar is done, the merchant is refreshed and the flag cleared, so Update stops
        // starting this coroutine. After 0.7 seconds the survivors walk 8 units right, and flee is
        // set to 0 so Update's exit path fades and loads the next scene.
        if (noAnimation)
        {
            DB.populateMerchant();
            animateXPBars = false;
            yield return new WaitForSeconds(0.7f);
            for (i = 0; i < 4; i++)
            {
                if ((playerScripts[i] != null) && !(playerScripts[i].health <= 0))
                {
                    XPBarAnim[i].Play("hide");
                    playerScripts[i].movementTarget = playerScripts[i].myTransform.position + new Vector3(8f, 0f, 0f);
                    playerScripts[i].AIState = 1;
                    if (playerScripts[i].petScript != null)
                        playerScripts[i].petScript.movementTarget = playerScripts[i].petScript.movementTarget + new Vector3(10f, 0f, 0f);
                    if (!(levelUpTextTimer[i] <= 0f))
                        levelUpTextAnim[i].Play("hide");
                }
            }
            flee = 0f;
            // Only the level at map 3, index 11 can set the first-kill flag, and only while
            // DB.finalBossKill is 1; the flag is consumed here.
            if ((DB.finalBossKill == 1) && (DB.currentMap == 3) && (DB.whichLevel == 11))
            {
                finalBossFirstKill = true;
                DB.finalBossKill = 0;
            }
        }
    }

    public virtual IEnumerator defeatSequence()
    {
        // Outside arena mode a defeat shows its text after 1.8 seconds, fades at 4.9 seconds and
        // loads scene 4 with transfer level 2 about 1.5 seconds later.
        if (!arenaMode)
        {
            DB.populateMerchant();
            yield return new WaitForSeconds(1.8f);
            Vector3 textPosition = defeatText.position;
            textPosition.y = 5.2f;
            defeatText.position = textPosition;
            defeatTextAnim.Play("pop");
            yield return new WaitForSeconds(3.1f);
            fadeStatus = 2;
            fader.enabled = true;
            yield return new WaitForSeconds(1.5f);
            DB.transferLevel = 2;
            Application.LoadLevel(4);
        }
        else
        {
            DB.populateMerchant();
            disableInput = true;
            disableSpecials = true;
            yield return new WaitForSeconds(1.2f);
            if (DB.musicEnabled)
                victoryMusic.Play();
            Vector3 textPosition = arenaText.position;
            textPosition.y = 6f;
            arenaText.position = textPosition;
            arenaTextAnim.Play("pop");
            yield return new WaitForSeconds(2.5f);
            arenaTextAnim.Play("hide");
            yield return new WaitForSeconds(0.4f);
            textPosition = arenaText.position;
            textPosition.y = 15f;
            arenaText.position = textPosition;
            textPosition = killsText.position;
            textPosition.y = 6f;
            killsText.position = textPosition;
            killsTextAnim.Play("pop");
            yield return new WaitForSeconds(0.4f);
            textPosition = killCountText.position;
            textPosition.y = 5.3f;
            killCountText.position = textPosition;
            killCountAnim.Play("pop");
            killCountTextText[0].text = totalKills.ToString();
            killCountTextText[1].text = killCountTextText[0].text;
            yield return new WaitForSeconds(0.4f);
            // Only a kill count strictly above the stored high score counts as a new record.
            if (totalKills > DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].highScore)
            {
                audioPool[4].Play();
                DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].highScore = totalKills;
                textPosition = recordText.position;
                textPosition.y = 4.7f;
                recordText.position = textPosition;
                recordTextAnim.Play("pop");
            }
            yield return new WaitForSeconds(3f);
            killsTextAnim.Play("hide");
            killCountAnim.Play("hide");
            recordTextAnim.Play("hide");
            yield return new WaitForSeconds(0.4f);
            textPosition = recordText.position;
            textPosition.y = 20f;
            recordText.position = textPosition;
            textPosition = killCountText.position;
            textPosition.y = 20f;
            killCountText.position = textPosition;
            textPosition = killsText.position;
            textPosition.y = 20f;
            killsText.position = textPosition;
            textPosition = spoilsText.position;
            textPosition.y = 6.614f;
            spoilsText.position = textPosition;
            spoilsTextAnim.Play("pop");
            yield return new WaitForSeconds(0.4f);
            int freeSlot = -1;
            int i = 0;
            for (i = 0; i < Extensions.get_length(DB.inventory); i++)
            {
                if (DB.inventory[i] == -1)
                {
                    freeSlot = i;
                    i = 999;
                }
            }
            if (freeSlot != -1)
            {
                lootFrame.position = new Vector3(0f, 5.61f, -7.4f);
                lootFrameAnim.Play("pop");
                lootText.position = new Vector3(0f, 6f, -7f);
                lootTextAnim.Play("pop");
                int lootTable = 0;
                // Walks the arena table from its last entry down and takes the first whose
                // requiredKills is met. This assumes entries are ordered by rising requiredKills;
                // with no match, table 0 is used.
                for (i = Extensions.get_length(DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].arenaTable) - 1; i >= 0; i--)
                {
                    if (totalKills >= DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].arenaTable[i].requiredKills)
                    {
                        lootTable = DB.levelDB[DB.currentMap].whichLevel[DB.whichLevel].arenaTable[i].whichTable;
                        i = -1;
                    }
                }
                int loot = UnityEngine.Random.Range(0, Extensions.get_length(DB.lootTables[lootTable].tableContents));
                loot = DB.lootTables[lootTable].tableContents[loot];
                DB.inventory[freeSlot] = loot;
                lootTextText[0].text = DB.itemDB[DB.inventory[freeSlot]].itemName;
                lootTextText[1].text = DB.itemDB[DB.inventory[freeSlot]].itemName;
                lootIcon.material.mainTexture = (Texture) Resources.Load(DB.itemDB[DB.inventory[freeSlot]].icon);
            }
            else
            {
                lootTextText[0].text = "Inventory Full!";
                lootTextText[1].text = "Inventory Full!";
                lootText.position = new Vector3(0f, 6f, -7f);
                lootTextAnim.Play("pop");
            }
            yield return new WaitForSeconds(3f);
            spoilsTextAnim.Play("hide");
            coinIcon.enabled = false;
            goldTextAnim.Play("hide");
            lootFrameAnim.Play("hide");
            lootTextAnim.Play("hide");
            yield return new WaitForSeconds(0.5f);
            fadeStatus = 2;
            fader.enabled = true;
            yield return new WaitForSeconds(1.5f);
            DB.transferLevel = 2;
            Application.LoadLevel(4);
        }
    }

    public virtual void levelUpEnemies()
    {
        // Raises the tier and multiplies every pooled enemy's max health and power by 1.1,
        // truncated; for example, 150 becomes 165 and 55 becomes 60. The loop stops at the first
        // empty pool slot.
        enemyTier++;
        int index = 0;
        for (index = 0; index < Extensions.get_length(enemyScripts); index++)
        {
            if (enemyScripts[index] != null)
            {
                enemyScripts[index].maxHealth = (int) (enemyScripts[index].maxHealth*1.1f);
                enemyScripts[index].power = (int) (enemyScripts[index].power*1.1f);
            }
            else
            {
                index = Extensions.get_length(enemyScripts);
            }
        }
    }

    public virtual IEnumerator delayedPetCommand(PartyMember whichAlly)
    {
        // After half a second the pet follows to a point offset from its owner's move target,
        // unless it has picked up a target by then.
        yield return new WaitForSeconds(0.5f);
        if (whichAlly.petScript.myTarget == null)
            whichAlly.petScript.movementTarget = whichAlly.movementTarget + new Vector3(0.5f, 0f, 0.4f);
    }

    public virtual void updateScore()
    {
        // Arena mode moves the score under the pause transform and shows "Score: " with the kill
        // count. Other modes push it to x 100, off screen.
        if (arenaMode)
        {
            if (score.parent != pauseTransform)
            {
                score.parent = pauseTransform;
                score.localPosition = new Vector3(0.2f, 0f, 0f);
            }
            scoreText.text = RuntimeServices.op_Addition("Score: ", totalKills.ToString());
        }
        else
        {
            Vector3 scorePosition = score.position;
            scorePosition.x = 100f;
            score.position = scorePosition;
        }
    }

    public virtual int calculateNextLevelXP(int whichLevel)
    {
        // Starts from firstLevelXP and multiplies by XPtable[index] for each level from 2 up to
        // whichLevel, truncating each step. Levels past the table's end reuse its last factor. For
        // example, 100 with XPtable[2] = 1.5 gives 150 for level 2.
        int xp = DB.firstLevelXP;
        int index = 0;
        for (index = 2; index <= whichLevel; index++)
        {
            if (index < Extensions.get_length(DB.XPtable))
                xp = (int) (xp*DB.XPtable[index]);
            else
                xp = (int) (xp*DB.XPtable[Extensions.get_length(DB.XPtable) - 1]);
        }
        return Mathf.RoundToInt((float) xp);
    }

    public virtual void muteSoundEffects()
    {
        int index = 0;
        // Sound effects are silenced by zeroing each pool source's volume; music sources are not
        // in the pool.
        if (!DB.soundEnabled)
        {
            for (index = 0; index < Extensions.get_length(audioPool); index++)
                audioPool[index].volume = 0f;
        }
    }

    public virtual void handleBackButton()
    {
        // Escape pauses only from normal speed. While paused it acts like the cancel button: it
        // resumes, turns input off and makes the whole party flee, so the scene exits through the
        // flee timer.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if ((!paused) && (Time.timeScale == 1f))
            {
                cachedTimeScale = Time.timeScale;
                Time.timeScale = 0f;
                Vector3 pausePosition = pauseScreen.localPosition;
                pausePosition.y = 0f;
                pauseScreen.localPosition = pausePosition;
                paused = true;
            }
            else if (paused)
            {
                Time.timeScale = cachedTimeScale;
                paused = false;
                Vector3 pausePosition = pauseScreen.localPosition;
                pausePosition.y = 10f;
                pauseScreen.localPosition = pausePosition;
                disableInput = true;
                int index = 0;
                for (index = 0; index < Extensions.get_length(playerScripts); index++)
                {
                    if (playerScripts[index] != null)
                        playerScripts[index].flee = true;
                }
                flee = 0f;
            }
        }
    }

    /// <summary>
    /// The buffs slot of a buff named in code: 12 is the heal-over-time that handleBuffs applies,
    /// 13 the damage bonus, 6 and 7 the two stances of the cleric (6 also raises its direct heals),
    /// 16 the speed buff.
    /// </summary>
    public virtual int getBuffIndex(string buffName)
    {
        if (buffName == "Esther - Heal 'Effective' Heal/HOT")
            return 12;
        if (buffName == "Esther - Heal 'Effective' Spirit")
            return 13;
        if (buffName == "Piety")
            return 6;
        if (buffName == "Purity")
            return 7;
        if (buffName == "Adrenal Rush")
            return 16;
        // Any other name returns -1, which is not a valid slot index.
        return -1;
    }
}
