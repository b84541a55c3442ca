/*
 * Plays the title music 0.7 s after wake if the Database enables music; DB is assigned during that
 * wait.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] public class TitleMusic : MonoBehaviour {

public AudioSource music;
public Database DB;


public virtual void Awake () {
	
	StartCoroutine(startMusic());
	
	DB = (Database)GameObject.Find("**DATABASE").GetComponent("Database");
}


public virtual IEnumerator startMusic () {
	yield return new WaitForSeconds(0.7f);
	if ( DB.musicEnabled ){
		music.Play();
	}
}
}
