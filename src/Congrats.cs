/*
 * Builds the party display for the congratulations scene. Awake finds the Database object and
 * spawns the ally prefab for each occupied party slot. It places each ally in a row and attaches
 * its weapon and offhand models. Only after every slot is built does it call
 * congratsScreenInitialize on the spawned members. playerScripts must already hold at least as
 * many slots as DB.party.
 */
using UnityEngine;

[System.Serializable]
public class Congrats : MonoBehaviour
{
	public Database DB;
	public PartyMember[] playerScripts;
	public GameObject tempGO;
	public Transform tempTransform;
	private int i;
	
	// Use this for initialization
	public virtual void  Awake ()
	{
		DB = (Database)GameObject.Find("**DATABASE").GetComponent("Database");
		
		for(i = 0; i < DB.party.Length; i++)
		{
			// A slot value of -1 marks an empty party slot, so it is skipped and its playerScripts
			// entry stays unset.
			if(DB.party[i] != -1)
			{
				tempGO = (GameObject)Instantiate(Resources.Load("Allies/" + DB.partyDB[DB.party[i]].playerName));
				tempTransform = (Transform)tempGO.GetComponent(typeof(Transform));
				playerScripts[i] = (PartyMember)tempGO.GetComponent("PartyMember");
				// Slots map to x positions 2, 0.67, -0.67 and -2, and any index of 3 or more uses
				// -2.
				if(i == 0)
					tempTransform.position = new Vector3(2,0,0);
				else if(i == 1)
					tempTransform.position = new Vector3(.67f,0,0);
				else if(i == 2)
					tempTransform.position = new Vector3(-.67f,0,0);
				else
					tempTransform.position = new Vector3(-2,0,0);
				
				// gear[0] is the weapon slot, and a model name of "none" means no weapon model is
				// spawned.
				if(DB.itemDB[DB.partyDB[DB.party[i]].gear[0]].ingameModel != "none")
				{
					tempGO = (GameObject)Instantiate(Resources.Load(DB.itemDB[DB.partyDB[DB.party[i]].gear[0]].ingameModel));
					playerScripts[i].myWeapon = (Transform)tempGO.GetComponent(typeof(Transform));
					// A ranger holds a second copy of the same weapon model as its offhand.
					if(playerScripts[i].characterClass == CharClass.RANGER)
					{
						tempGO = (GameObject)Instantiate(Resources.Load((DB.itemDB[DB.partyDB[DB.party[i]].gear[0]].ingameModel)));
						playerScripts[i].myOffhand = (Transform)tempGO.GetComponent(typeof(Transform));
					}
				}
				
				// The name is checked first, so a member named Shepherd gets shield1 whatever its
				// class.
				if(DB.partyDB[DB.party[i]].playerName == "Shepherd")
				{
					tempGO = (GameObject)Instantiate(Resources.Load("Weapons/shield1"));
					playerScripts[i].myOffhand = (Transform)tempGO.GetComponent(typeof(Transform));
				}
				else if(DB.partyDB[DB.party[i]].characterClass == CharClass.FIGHTER)
				{
					tempGO = (GameObject)Instantiate(Resources.Load("Weapons/shield2"));
					playerScripts[i].myOffhand = (Transform)tempGO.GetComponent(typeof(Transform));
				}
				else if(DB.partyDB[DB.party[i]].characterClass == CharClass.PALADIN)
				{
					tempGO = (GameObject)Instantiate(Resources.Load("Weapons/pallyShield"));
					playerScripts[i].myOffhand = (Transform)tempGO.GetComponent(typeof(Transform));
				}
			}//if(DB.party[i] != -1)
		}//for(i = 0; i < DB.party.Length; i++)
		
		// Unset slots test false here, so empty party slots are skipped.
		for(var j = 0; j < playerScripts.Length; j++)
		{
			if(playerScripts[j])
				playerScripts[j].congratsScreenInitialize();
		}
	}
}
