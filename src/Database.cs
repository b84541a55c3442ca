using UnityEngine;

[System.Serializable]
public class Item
{
	public string itemName;
	public string description;
	public string icon;
	public string itemType;
	public int power;
	public int upgrade;
	public int sellPrice;
	// 0 = warrior
	// 1 = rogue
	// 2 = apprentice
	// 3 = duelist
	// 4 = savant
	// 5 = warmage
	// 6 = healer
	// 7 = shepherd
	// 8 = knight
	// 9 = paladin
	// 10 = sage
	// 11 = thief
	// 12 = barkeep
	// 13 = cook
	// 14 = dragonOwl
	// 15 = dragonDragon
	// 16 = dragonCrane
	// 17 = dragonFish
	// 18 = dragonFourth
	// 19 = dragonHeart
	public bool[] usableBy;
	public string ingameModel;
}


[System.Serializable]
public class Player
{
	public string playerName;
	// 0 = warrior
	// 1 = rogue
	// 2 = apprentice
	// 3 = duelist
	// 4 = savant
	// 5 = warmage
	// 6 = healer
	// 7 = shepherd
	// 8 = knight
	// 9 = paladin
	// 10 = sage
	// 11 = thief
	// 12 = barkeep
	// 13 = cook
	// 14 = dragonOwl
	// 15 = dragonDragon
	// 16 = dragonCrane
	// 17 = dragonFish
	// 18 = dragonFourth
	// 19 = dragonHeart
	public int characterClass;
	public int level;
	public string description;
	public bool recruited;
	public bool available;
	
	//0 = weapon
	//1 = head
	//2 = body
	//3 = accessory
	public int [] gear;
	public int XP;
	public int power;
	public int defense;
	public int maxHealth;
	public string icon;
	public int [] abilities;
	public int [] passives;
}


[System.Serializable]
public class Power
{
	public string powerName;
	public string description;
	public string icon;
	
	//cooldown = 0, off cooldown, action can be taken
	//			 x, cooldown active, x turns until off cooldown
	//			-x, take action, then cooldown starts for x turns
	public int cooldown;
}


[System.Serializable]
public class LootTable
{
	public string tableName;
	public int minLevel;
	public int maxLevel;
	public int[] tableContents;
}


[System.Serializable]
public class Wave
{
	public float initialDelay = 2.0f;
	public float spawnDelay = 0.5f;
	public int maxEnemies = 3;
	public int[] enemies;
}


[System.Serializable]
public class Level
{
	//General Info
	public string levelName;
	public string description;
	public bool complete;
	
	//Survival Info
	public bool arena = false;
	public LootThreshold [] arenaTable;
	
	//Position Info
	public int prereq;			//which prerequisite has to be met
	/// <summary>
	/// prereqLoc picks which other location prereq is checked against.
	/// </summary>
	public int prereqLoc;		//for which other location
	public Vector2 myPosition;
	public Wave [] waves;
	
	//Level Instructions
	public string whichMap;
	public string enemySet;
	public int totalEnemyTypes;
	public int transition;			//which level transition to use
	public int transitionDirection; //which way enemies should enter; 1 = left, 2 = right, 3 = top, 4 = bottom
	public string music = "Music/BattleTheme";		//background music
	
	//Level Rewards
	public int goldReward;
	public int XPReward;
	public int lootTable;
	public int rareChance;
	
	public int highScore;
}


[System.Serializable]
public class LootThreshold
{
	public int requiredKills;
	public int whichTable;
}


[System.Serializable]
public class Map
{
	public string mapName;
	public float mapScale;
	public Level [] whichLevel;
}


[System.Serializable]
public class powerCollection
{
	//The name of the class
	public string whichClass;
	public float powerScale = 1.0f;
	public float defenseScale = 1.0f;
	public int healthScale = 15;
	public Power [] whichPower;
}

[System.Serializable]
public class Database : MonoBehaviour
{
	//allItems - Sorted by ID number
	public Item [] itemDB;						//Master Item list
	
	//available party members - Sorted by ID number
	public Player [] partyDB;
	/// <summary>
	/// Each class has a powerCollection, with the scales defaulting to 1.0 and health to 15.
	/// </summary>
	public powerCollection [] powerDB;
	
	//player inventory - Element = ItemDB #
	public int[] inventory;
	
	//player party
	public int[] party;
	
	//reserves
	public int[] reserves;
	
	//gold
	public int gold = 100;
	
	//game timer (in seconds);
	public float timePlayed;
	
	//merchant inventory
	public int[] merchant;
	
	// ------------------------------------Battling finished, adventure beginning-----------------------------
	//Array list of all game level lists
	//ex:	levelDB[1].whichLevel[0].levelName would be the name of the 1st level on the 2nd map
	public Map [] levelDB;						//The game level information
	
	//Data related to the current save
	public int whichSaveSlot = 1;				//1 = Save slot 1,  2 = Save slot 2,  3 = Save slot 3, 
	/// <summary>
	/// Both values are -1 when there is no location or battle to drop the player into.
	/// </summary>
	public int currentMap = -1;					//Which location to auto-drop player at
	public int whichLevel = -1;				//Which battle to auto-drop player in
	
	//whether or not the player is in the first room; turns it off after the first fight
	public bool tutorial = false;
	
	//toggles for first-time manor features
	public int academyFirstVisit = 1;
	/// <summary>
	/// Each flag is kept as an int and saved and loaded per slot, like the other first-visit flags.
	/// </summary>
	public int merchantFirstVisit = 1;
	public int armoryFirstVisit = 1;
	public int keepFirstVisit = 1;
	public int level5reminder = 1;
	public int arenaExplanation = 1;
	public int finalBossKill = 1;
	
	//general game mechanics
	public int firstLevelXP = 50;
	public float XPscale = 1.1f;
	public float[] XPtable;
	public int transferLevel;
	public LootTable [] lootTables;

	public bool musicEnabled = true;
	public bool soundEnabled = true;
	
	public bool freshBoot = true;
	
	// Use this for initialization
	public virtual void  Awake (){
		// The database stays alive across scene loads, so it is the one store for all save data.
		DontDestroyOnLoad(this.gameObject);
		
		//checks for music settings
		if(PlayerPrefs.GetInt("musicEnabled") == 0)
		{
			// A stored value of 0 means the key has never been written, so the default is on. 2 is
			// stored for on and 1 for off.
			PlayerPrefs.SetInt("musicEnabled", 2);
			musicEnabled = true;
		}
		
		else if(PlayerPrefs.GetInt("musicEnabled") == 1)
			musicEnabled = false;
		
		//check for sound settings
		if(PlayerPrefs.GetInt("soundEnabled") == 0)
		{
			PlayerPrefs.SetInt("soundEnabled", 2);
			soundEnabled = true;
		}
		
		else if(PlayerPrefs.GetInt("soundEnabled") == 1)
			soundEnabled = false;
	}
	
	public virtual void  save (){
		var tempBool = true;
		var i = 0;
		var j = 0;

		// This key is written with no slot prefix and is never read back.
		PlayerPrefs.SetString("Warning", "Seriously, don't mess with these values.  You'll probably just break your game.");
		
		//save the sound settings
		if(musicEnabled)
			PlayerPrefs.SetInt("musicEnabled", 2);
		else
			PlayerPrefs.SetInt("musicEnabled", 1);
		
		if(soundEnabled)
			PlayerPrefs.SetInt("soundEnabled", 2);
		else
			PlayerPrefs.SetInt("soundEnabled", 1);
	
		//save the player's characters
		for (i = 0; i < partyDB.Length; i++)
		{
			// Every key starts with the slot number, so each slot keeps its own set of values.
			PlayerPrefs.SetString(whichSaveSlot + "partyDB" + i + "playerName",	partyDB[i].playerName);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "level",			partyDB[i].level);
			
			if(partyDB[i].recruited == tempBool)
				PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "recruited", 1);
			else
				PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "recruited", 0);
			
			if(partyDB[i].available == tempBool)
				PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "available", 1);
			else
				PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "available", 0);
			
			// Gear, ability and passive arrays must be at least 4, 3 and 4 long, or the indexing
			// throws.
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "gear0",			partyDB[i].gear[0]);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "gear1",			partyDB[i].gear[1]);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "gear2",			partyDB[i].gear[2]);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "gear3",			partyDB[i].gear[3]);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "XP",				partyDB[i].XP);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "power",			partyDB[i].power);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "defense",		partyDB[i].defense);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "maxHealth",		partyDB[i].maxHealth);
			
			//abilities
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "abilities0",		partyDB[i].abilities[0]);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "abilities1",		partyDB[i].abilities[1]);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "abilities2",		partyDB[i].abilities[2]);
			
			//passives
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "passives0",		partyDB[i].passives[0]);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "passives1",		partyDB[i].passives[1]);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "passives2",		partyDB[i].passives[2]);
			PlayerPrefs.SetInt(whichSaveSlot + "partyDB" + i + "passives3",		partyDB[i].passives[3]);
		}
		
		//save inventory
		for (i = 0; i < inventory.Length; i++)
			PlayerPrefs.SetInt(whichSaveSlot + "inv" + i, inventory[i]);
		
		//save party
		for (i = 0; i < 4; i++)
			PlayerPrefs.SetInt(whichSaveSlot + "party" + i, party[i]);
		
		//save reserves
		for (i = 0; i < reserves.Length; i++)
			PlayerPrefs.SetInt(whichSaveSlot + "reserves" + i, reserves[i]);
		
		//save level info/status
		for(j = 0; j < levelDB.Length; j++)
		{
			for(i = 0; i < levelDB[j].whichLevel.Length; i++)
			{
				// Keys join the level index and then the map index with no separator, so level 1
				// on map 11 and level 11 on map 1 both give "111" and share one key.
				if(levelDB[j].whichLevel[i].complete == tempBool)
					PlayerPrefs.SetInt(whichSaveSlot + "levelDB" + i + j + "complete", 1);
				else
					PlayerPrefs.SetInt(whichSaveSlot + "levelDB" + i + j + "complete", 0);
				
				// A high score is kept only for arena levels.
				if(levelDB[j].whichLevel[i].arena)
					PlayerPrefs.SetInt(whichSaveSlot + "levelDB" + i + j + "highScore", levelDB[j].whichLevel[i].highScore);
			}
		}

		//Misc booleans
		PlayerPrefs.SetInt(whichSaveSlot + "academyFirstVisit",			academyFirstVisit);
		PlayerPrefs.SetInt(whichSaveSlot + "merchantFirstVisit",		merchantFirstVisit);
		PlayerPrefs.SetInt(whichSaveSlot + "armoryFirstVisit",			armoryFirstVisit);
		PlayerPrefs.SetInt(whichSaveSlot + "keepFirstVisit",			keepFirstVisit);
		PlayerPrefs.SetInt(whichSaveSlot + "level5reminder",			level5reminder);
		PlayerPrefs.SetInt(whichSaveSlot + "arenaExplanation",			arenaExplanation);
		PlayerPrefs.SetInt(whichSaveSlot + "finalBossKill",				finalBossKill);
		
		//gold
		PlayerPrefs.SetInt(whichSaveSlot + "gold", 			gold);
		
		//time played
		PlayerPrefs.SetFloat(whichSaveSlot + "timePlayed",	timePlayed);
		
		// This marks the slot as having saved data.
		PlayerPrefs.SetInt(whichSaveSlot + "saveExists", 1);
	}
	
	public virtual void  load (){
		var i = 0;
		var j = 0;
		
		//load player party info
		for (i = 0; i < partyDB.Length; i++)
		{
			//if they're recruited, or the database is for a new game, load up their info
			if((PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "recruited") != 0) || whichSaveSlot == 4)
			{
				partyDB[i].playerName		= PlayerPrefs.GetString(whichSaveSlot + "partyDB" + i + "playerName");
				partyDB[i].level			= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "level");
				
				if(PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "recruited") == 1)
					partyDB[i].recruited = true;
				else
					partyDB[i].recruited = false;
				
				if(PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "available") == 1)
					partyDB[i].available = true;
				else
					partyDB[i].available = false;
				
				partyDB[i].gear[0]			= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "gear0");
				partyDB[i].gear[1]			= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "gear1");
				partyDB[i].gear[2]			= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "gear2");
				partyDB[i].gear[3]			= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "gear3");
				partyDB[i].XP				= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "XP");
				partyDB[i].power			= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "power");
				partyDB[i].defense			= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "defense");
				partyDB[i].maxHealth		= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "maxHealth");

				//abilities
				partyDB[i].abilities[0]		= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "abilities0");
				partyDB[i].abilities[1]		= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "abilities1");
				partyDB[i].abilities[2]		= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "abilities2");

				//passives
				partyDB[i].passives[0]		= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "passives0");
				partyDB[i].passives[1]		= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "passives1");
				partyDB[i].passives[2]		= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "passives2");
				partyDB[i].passives[3]		= PlayerPrefs.GetInt(whichSaveSlot + "partyDB" + i + "passives3");
			}
		}
		
		//load inventory
		for (i = 0; i < inventory.Length; i++)
			inventory[i]					= PlayerPrefs.GetInt(whichSaveSlot + "inv" + i);
		
		//load party
		for (i = 0; i < 4; i++)
			party[i]						= PlayerPrefs.GetInt(whichSaveSlot + "party" + i);
		
		//load reserves
		for (i = 0; i < 12; i++)
			reserves[i]						= PlayerPrefs.GetInt(whichSaveSlot + "reserves" + i);
		
		//load level info/status
		for(j = 0; j < levelDB.Length; j++)
		{
			for(i = 0; i < levelDB[j].whichLevel.Length; i++)
			{
				// Keys that are missing read as 0, so an empty slot leaves every level incomplete.
				if(PlayerPrefs.GetInt(whichSaveSlot + "levelDB" + i + j + "complete") == 1)
					levelDB[j].whichLevel[i].complete = true;
				else
					levelDB[j].whichLevel[i].complete = false;
			
				if(levelDB[j].whichLevel[i].arena)
					levelDB[j].whichLevel[i].highScore = PlayerPrefs.GetInt(whichSaveSlot + "levelDB" + i + j + "highScore");
			}
		}

		// In an empty slot these all read as 0, not the default of 1.
		armoryFirstVisit			= PlayerPrefs.GetInt(whichSaveSlot + "armoryFirstVisit");
		merchantFirstVisit			= PlayerPrefs.GetInt(whichSaveSlot + "merchantFirstVisit");
		academyFirstVisit			= PlayerPrefs.GetInt(whichSaveSlot + "academyFirstVisit");
		keepFirstVisit				= PlayerPrefs.GetInt(whichSaveSlot + "keepFirstVisit");
		level5reminder				= PlayerPrefs.GetInt(whichSaveSlot + "level5reminder");
		arenaExplanation			= PlayerPrefs.GetInt(whichSaveSlot + "arenaExplanation");
		finalBossKill				= PlayerPrefs.GetInt(whichSaveSlot + "finalBossKill");

		//gold
		gold						= PlayerPrefs.GetInt(whichSaveSlot + "gold");
		
		//time played
		timePlayed					= PlayerPrefs.GetFloat(whichSaveSlot + "timePlayed");
	}
	
	public virtual void  OnApplicationPause (bool paused){
		if (paused) {
			// Saving on pause or quit is skipped on a fresh boot and for slot 0.
			if (freshBoot == false && whichSaveSlot != 0)
			{
				save();
			}	
		}
	}
	
	public virtual void  OnApplicationQuit (){
		if (freshBoot == false && whichSaveSlot != 0)
		{
			save();
		}
	}
	
	public virtual void  populateMerchant (){
		//clears the merchant inventory; -1 means an empty slot
		int i = 0;
		for (i = 0; i < merchant.Length; i++)
		{
			merchant[i] = -1;
		}
		//finds the highest-level recruited party member
		var highestLevel = 0;
		for (i = 0; i < partyDB.Length; i++)
		{
			// The strict greater-than starts from 0, so a party whose members are all level 0 or
			// below reports level 0.
			if ((partyDB[i].level > highestLevel) && (partyDB[i].recruited))
			{
				highestLevel = partyDB[i].level;
			}
		}
		
		//finds all loot tables that are between the required levels
		var validTables = new UnityScript.Lang.Array();
		for (i = 0; i < lootTables.Length; i++)
		{
			// Both level bounds are inclusive.
			if ((highestLevel >= lootTables[i].minLevel) && (highestLevel <= lootTables[i].maxLevel))
			{
				validTables.Push(i);
			}
		}
		
		// The int overload excludes the upper bound, so 3 to 8 items are rolled, and merchant
		// needs at least 8 slots.
		var numItems = Random.Range(3, 9);
		var table = 0;			//which loot table is being read from
		var item = 0;			//which item on that table
		for (i = 0; i < numItems; i++)
		{
			//finds a table to read from
			table = (int)(validTables[Random.Range(0, validTables.length)]);
			//randomly picks an item on the table
			item = lootTables[table].tableContents[Random.Range(0, lootTables[table].tableContents.Length)];
			//puts it in the merchant inventory
			merchant[i] = item;
		}
	}
}
