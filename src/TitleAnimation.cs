/*
 * Shows a title element after idleTime, fades its alpha up or down at fadeSpeed per second, then
 * either loads scene index 2 or disables itself, destroying the object if destroyMe is set.
 */
using UnityEngine;

[System.Serializable]public class TitleAnimation : MonoBehaviour {

public float idleTime;
public bool fadeType;
public float startingAlpha = 1;
public float fadeSpeed = 1;
public bool loadSandbox;
public bool destroyMe;
public Renderer myRenderer;



public virtual void Update () {
	
	if ( idleTime > 0 ){
		
		idleTime -= Time.deltaTime;
		
		// Runs once when the delay expires; with idleTime starting at 0 this reset is skipped and
		// the fade starts from the current alpha.
		if ( idleTime <= 0 ){
			
			Color newColor = myRenderer.material.color;
			
			newColor.a = startingAlpha;
			
			myRenderer.material.color = newColor;
			
			myRenderer.enabled = true;
		}
	}
	else{
		
		if ( fadeType ){
			if ( myRenderer.material.color.a < 1 ){
				
				var newAlpha = (myRenderer.material.color.a + Time.deltaTime*fadeSpeed);
				
				Color newColor = myRenderer.material.color;
				
				newColor.a = newAlpha;
				
				myRenderer.material.color = newColor;
				
				// Returning while still fading puts off the finish step; at fadeSpeed 2 a fade
				// from 0 to 1 takes about 0.5 s.
				return;
			}
		}
		
		if ( !fadeType ){
			if ( myRenderer.material.color.a > 0 ){
				
				var newAlpha = (myRenderer.material.color.a - Time.deltaTime*fadeSpeed);
				
				Color newColor = myRenderer.material.color;
				
				newColor.a = newAlpha;
				
				myRenderer.material.color = newColor;
				
				return;
			}
		}
		
		

		
		if ( loadSandbox ){
			
			Application.LoadLevel(2);
		}
		else {
			
			enabled = false;
			
			if ( destroyMe ){
				Destroy(gameObject);
			}else if ( !fadeType ){
				myRenderer.enabled = false;
			}
		}
	}
}
}
