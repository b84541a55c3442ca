/*
 * Caps the title at 60 fps; pressing A marks all three save slots empty.
 */
using UnityEngine;

[System.Serializable]public class titleinit : MonoBehaviour {

public virtual void Start () {
	
	Application.targetFrameRate = 60;
}



public virtual void Update () {
	
	if ( Input.GetKeyDown("a") ){
		
		print("saves cleared");
		PlayerPrefs.SetInt("1saveExists", 0);
		PlayerPrefs.SetInt("2saveExists", 0);
		PlayerPrefs.SetInt("3saveExists", 0);
	}
}
}
