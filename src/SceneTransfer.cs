/*
 * On wake, finds the Database component and loads its transferLevel scene.
 */
using UnityEngine;

[System.Serializable]public class SceneTransfer : MonoBehaviour {

public Database DB;


public virtual void Awake () {
	
	DB = (Database)GameObject.Find("**DATABASE").GetComponent("Database");
	
	Application.LoadLevel (DB.transferLevel);
}
}
