/*
 * Fades the splash in from black, fades back to black from 4 s, and loads the title scene at 6.1
 * s.
 */
using UnityEngine;

[System.Serializable] public class SplashScreen : MonoBehaviour {

public float timer;
public Renderer fader;
public Camera theCam;

public virtual void Awake () {
	// 4:3 screens at these two sizes get orthographic size 8.
	if ( Screen.height == 768 && Screen.width == 1024 ||
       Screen.height == 1536 && Screen.width == 2048 ){
		theCam.orthographicSize = 8;
	}
	Application.targetFrameRate = 60;
}


public virtual void Update () {
	
	timer += Time.deltaTime;
	
	// A touch between 1 and 4 s jumps the timer to 4 and skips straight to the fade-out.
	if ( timer < 4 && timer >= 1 ){
		
		if ( Input.touchCount > 0 ){
			
			timer = 4;
		}
	}//-takes 1 second to be able to skip anim
	
	
	if ( timer < 4 ){
		
		if ( fader.material.color.a > 0 ){
			
			var newAlpha = (fader.material.color.a - Time.deltaTime*1);
			
			Color newColor = fader.material.color;
			
			newColor.a = newAlpha;
			
			fader.material.color = newColor;
			
			if ( fader.material.color.a <= 0 ){
				fader.enabled = false;
			}
		}
	}
	//-gone from black to full color. fade enabled first then timer > 1
	
	else if ( timer >= 4 ){
		
		if ( !fader.enabled ){
			fader.enabled = true;
		}
		
		// Alpha rises 0.5 per second, about 1 over the 2.1 s before the load.
		var newAlpha = (fader.material.color.a + Time.deltaTime*0.5f);
		
		Color newColor = fader.material.color;
		
		newColor.a = newAlpha;
		
		fader.material.color = newColor;
		
		if ( timer >= 6.1f ){
		
			Application.LoadLevel("title");
		}
	}
}
}
