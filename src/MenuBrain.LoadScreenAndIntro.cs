/*
 * Drives the save-slot load screen and the scripted intro that follows a new game.
 * updateLoadScreen reads PlayerPrefs keys prefixed 1, 2 and 3 to show each slot either as a
 * new-game label or as the player's name and H:MM:SS play time. startNewGame and loadExistingGame
 * are coroutines that prepare DB, wait two seconds, then move the camera to the intro at x 60 or
 * the main menu at x -20. startNewGame sets intro to 1, and introSequence then advances it from
 * stage 1 to 8, using applyCorners to resize the speech balloon for each dialog line.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

public partial class MenuBrain : MonoBehaviour {

	public virtual void updateLoadScreen () {
		//1
		int minutes = 0;
		int seconds = 0;
		int hours = 0;
		// A slot counts as saved only when its saveExists key is exactly 1; any other value,
		// including a missing key, shows the new-game label and dims the slot's delete renderer to
		// alpha 0.3.
		if (PlayerPrefs.GetInt ("1saveExists") != 1) {
			newGame1.enabled = true;
			save1Name.enabled = false;
			save1Time.enabled = false;
			float alpha = 0.3f;
			Color color = deleteRenderers [0].material.color;
			color.a = alpha;
			deleteRenderers [0].material.color = color;
		}
		else {
			// Alpha goes back to 1 so the delete control looks active for a saved slot.
			int fullAlpha = 1;
			Color color = deleteRenderers [0].material.color;
			color.a = fullAlpha;
			deleteRenderers [0].material.color = color;
			newGame1.enabled = false;
			save1Name.enabled = true;
			save1NameText.text = PlayerPrefs.GetString ("1PlayerName");
			save1Time.enabled = true;
			// Name scale steps down with length: more than 8 characters gives 0.0531, 7 or 8 give
			// 0.064, and 6 or fewer give 0.082.
			if (Extensions.get_length(save1NameText.text) > 8) name1Transform.localScale = new Vector3(0.0531f,0.0531f,0.0531f);
			else if (Extensions.get_length(save1NameText.text) > 6) name1Transform.localScale = new Vector3(0.064f,0.064f,0.064f);
			else name1Transform.localScale = new Vector3(0.082f,0.082f,0.082f);
			// The stored float is truncated by the cast, so the following RoundToInt changes
			// nothing. Example: 3725.9 becomes 3725, minutes 62, hours 1, seconds 5, minutes 2,
			// giving "1:02:05"; hours are neither padded nor capped.
			seconds = (int)PlayerPrefs.GetFloat ("1timePlayed");
			seconds = Mathf.RoundToInt (seconds);
			minutes = seconds/60;
			hours = minutes/60;
			// Seconds must be reduced while minutes still holds the full count; reducing minutes
			// first would leave the wrong remainder.
			seconds = seconds - minutes*60;
			minutes = minutes - hours*60;
			save1TimeText.text = hours + ":";
			if (minutes < 10) save1TimeText.text = save1TimeText.text+"0"+minutes+":";
			else save1TimeText.text = save1TimeText.text+minutes+":";
			if (seconds < 10) save1TimeText.text = save1TimeText.text+"0"+seconds;
			else save1TimeText.text = save1TimeText.text+seconds;
		}
		//2
		if (PlayerPrefs.GetInt ("2saveExists") != 1) {
			newGame2.enabled = true;
			save2Name.enabled = false;
			save2Time.enabled = false;
			float alpha = 0.3f;
			Color color = deleteRenderers [1].material.color;
			color.a = alpha;
			deleteRenderers [1].material.color = color;
		}
		else {
			int fullAlpha = 1;
			Color color = deleteRenderers [1].material.color;
			color.a = fullAlpha;
			deleteRenderers [1].material.color = color;
			newGame2.enabled = false;
			save2Name.enabled = true;
			save2NameText.text = PlayerPrefs.GetString ("2PlayerName");
			save2Time.enabled = true;
			if (Extensions.get_length(save2NameText.text) > 8) name2Transform.localScale = new Vector3(0.0531f,0.0531f,0.0531f);
			else if (Extensions.get_length(save2NameText.text) > 6) name2Transform.localScale = new Vector3(0.064f,0.064f,0.064f);
			else name2Transform.localScale = new Vector3(0.082f,0.082f,0.082f);
			seconds = (int)PlayerPrefs.GetFloat ("2timePlayed");
			seconds = Mathf.RoundToInt (seconds);
			minutes = seconds/60;
			hours = minutes/60;
			seconds = seconds - minutes*60;
			minutes = minutes - hours*60;
			save2TimeText.text = hours + ":";
			if (minutes < 10) save2TimeText.text = save2TimeText.text+"0"+minutes+":";
			else save2TimeText.text = save2TimeText.text+minutes+":";
			if (seconds < 10) save2TimeText.text = save2TimeText.text+"0"+seconds;
			else save2TimeText.text = save2TimeText.text+seconds;
		}
		//3
		if (PlayerPrefs.GetInt ("3saveExists") != 1) {
			newGame3.enabled = true;
			save3Name.enabled = false;
			save3Time.enabled = false;
			float alpha = 0.3f;
			Color color = deleteRenderers [2].material.color;
			color.a = alpha;
			deleteRenderers [2].material.color = color;
		}
		else {
			int fullAlpha = 1;
			Color color = deleteRenderers [2].material.color;
			color.a = fullAlpha;
			deleteRenderers [2].material.color = color;
			newGame3.enabled = false;
			save3Name.enabled = true;
			save3NameText.text = PlayerPrefs.GetString ("3PlayerName");
			save3Time.enabled = true;
			if (Extensions.get_length(save3NameText.text) > 8) name3Transform.localScale = new Vector3(0.0531f,0.0531f,0.0531f);
			else if (Extensions.get_length(save3NameText.text) > 6) name3Transform.localScale = new Vector3(0.064f,0.064f,0.064f);
			else name3Transform.localScale = new Vector3(0.082f,0.082f,0.082f);
			seconds = (int)PlayerPrefs.GetFloat ("3timePlayed");
			seconds = Mathf.RoundToInt (seconds);
			minutes = seconds/60;
			hours = minutes/60;
			seconds = seconds - minutes*60;
			minutes = minutes - hours*60;
			save3TimeText.text = hours + ":";
			if (minutes < 10) save3TimeText.text = save3TimeText.text+"0"+minutes+":";
			else save3TimeText.text = save3TimeText.text+minutes+":";
			if (seconds < 10) save3TimeText.text = save3TimeText.text+"0"+seconds;
			else save3TimeText.text = save3TimeText.text+seconds;
		}
		
	}
	/// <summary>
	/// The merchant is filled before the two-second wait and DB is saved after it; setting intro to
	/// 1 starts stage 1 of introSequence.
	/// </summary>
	public virtual IEnumerator startNewGame (){
		DB.freshBoot = false;
		DB.populateMerchant ();
		yield return new WaitForSeconds (2f);
		DB.save ();
		activeMenu = 7;
		Vector3 cameraPosition = cameraTransform.position;
		float newX = 60;
		cameraPosition.x = newX;
		cameraTransform.position = cameraPosition;
		intro = 1;
	}
	public virtual void introSequence (){
		if (intro == 1) {
			// Stage 1 brightens the narrator by adding white at 0.25 per second, clamped to a 0.25
			// gray. The second renderer copies the first.
			if (narratorRenderer [0].material.color.r < 0.25f) {
				narratorRenderer [0].material.color = narratorRenderer [0].material.color + new Color (1f,1f,1f) * Time.deltaTime * 0.25f;
				if (narratorRenderer [0].material.color.r >= 0.25f) narratorRenderer [0].material.color = new Color (0.25f,0.25f,0.25f);
				narratorRenderer [1].material.color = narratorRenderer [0].material.color;
			}
			// The narrator runs right at 1.7 units per second; on reaching x 60 it idles, shows
			// the balloon with the first dialog line and moves to stage 2.
			if (narrator.position.x < 60) {
				float newX = narrator.position.x+Time.deltaTime*1.7f;
				Vector3 narratorPosition = narrator.position;
				narratorPosition.x = newX;
				narrator.position = narratorPosition;
				narratorAnim.Play ("run");
			}
			else {
				narratorAnim.CrossFade ("idle",0.2f);
				narratorAnim.Play ("select");
				intro = 2;
				sounds [7].Play ();
				speechBalloon.enabled = true;
				applyCorners (3.13f,-2.446f,1.063f);
				speechText.Printout (dialogStrings[0]);
			}
		}
		// Stage 8 runs the narrator on to x 80. Past x 60.5 every colour channel falls at 0.25 per
		// second, so from the 0.25 gray it takes about a second to reach red 0, when DB is set up
		// for the tutorial and scene 4 loads.
		if (intro == 8) {
			if (narrator.position.x < 80) {
				float newX = narrator.position.x+Time.deltaTime*1.7f;
				Vector3 narratorPosition = narrator.position;
				narratorPosition.x = newX;
				narrator.position = narratorPosition;
				narratorAnim.Play ("run");
			}
			if (narrator.position.x > 60.5f) {
				float newRed = narratorRenderer [0].material.color.r-Time.deltaTime*0.25f;
				Color redColor = narratorRenderer [0].material.color;
				redColor.r = newRed;
				narratorRenderer [0].material.color = redColor;
				float newGreen = narratorRenderer [0].material.color.g-Time.deltaTime*0.25f;
				Color greenColor = narratorRenderer [0].material.color;
				greenColor.g = newGreen;
				narratorRenderer [0].material.color = greenColor;
				float newBlue = narratorRenderer [0].material.color.b-Time.deltaTime*0.25f;
				Color blueColor = narratorRenderer [0].material.color;
				blueColor.b = newBlue;
				narratorRenderer [0].material.color = blueColor;
				narratorRenderer [1].material.color = narratorRenderer [0].material.color;
			}
			if (narratorRenderer [0].material.color.r <= 0) {
				DB.currentMap = 2;
				DB.whichLevel = 0;
				DB.tutorial = true;
				DB.transferLevel = 3;
				Application.LoadLevel (4);
			}
		}
		// Input is rebuilt every call: touch count is clamped to 5, and a mouse press stands in
		// for one touch only when there are no real touches.
		touchReleaseCheck = 0;
		totalTouches = Mathf.Clamp (Input.touchCount, 0, 5);
		fakeTap = false;
		// && binds tighter than ||, so a held or just-released mouse button counts only with zero
		// touches. On the release frame touchReleaseCheck stays 0, so the latch below is reset.
		if (Input.GetMouseButton (0) && totalTouches == 0 || Input.GetMouseButtonUp (0) && totalTouches == 0) {
			fakeTap = true;
			totalTouches = 1;
			theFingerId = 0;
			tapPosition = Input.mousePosition;
			if (Input.GetMouseButtonUp (0)) touchReleaseCheck = 0;
			else touchReleaseCheck = 1;
		}
		if (totalTouches != 0) {
			if (!fakeTap) {
				touch = Input.GetTouch (0);
				touchReleaseCheck = 1;
				tapPosition = touch.position;
			}
			// touchState is a latch: 0 means ready, and it is set to -1 on the first frame of a
			// press so holding advances the dialog only once. It returns to 0 only after a frame
			// with no press.
			if (touchState == 0){
				touchState = -1;
				// Stages 2 to 6 each play sound 7, resize the balloon and print dialogStrings 1 to
				// 5. Stage 7 hides the balloon and clears the text, entering stage 8. Taps in
				// stage 1 or 8 only set the latch.
				if (intro == 2) {
					intro = 3;
					sounds [7].Play ();
					narratorAnim.Play ("select");
					applyCorners (3.312f,-2.548f,1.063f);
					speechText.Printout (dialogStrings[1]);
				}
				else if (intro == 3) {
					intro = 4;
					sounds [7].Play ();
					narratorAnim.Play ("select");
					applyCorners (3.16f,-2.447f,1.415f);
					speechText.Printout (dialogStrings[2]);
				}
				else if (intro == 4) {
					intro = 5;
					sounds [7].Play ();
					narratorAnim.Play ("select");
					applyCorners (3.312f,-2.649f,0.74f);
					speechText.Printout (dialogStrings[3]);
				}
				else if (intro == 5) {
					intro = 6;
					sounds [7].Play ();
					narratorAnim.Play ("select");
					applyCorners (3.186f,-2.472f,1.415f);
					speechText.Printout (dialogStrings[4]);
				}
				else if (intro == 6) {
					intro = 7;
					sounds [7].Play ();
					narratorAnim.Play ("select");
					applyCorners (2.857f,-2.219f,1.063f);
					speechText.Printout (dialogStrings[5]);
				}
				else if (intro == 7) {
					intro = 8;
					speechBalloon.enabled = false;
					speechText.Printout ("");
				}

			}
		}
		if (touchReleaseCheck == 0) touchState = 0;
	}
	/// <summary>
	/// corners[0] and [1] take the left and right x, while corners[2] and [3] share the top y. The
	/// text is placed from corners[2]'s world position, so it must be set after the corners move.
	/// </summary>
	public virtual void applyCorners (float leftSide, float rightSide, float topSide){
		float newLeft = leftSide;
		Vector3 leftCorner = corners [0].localPosition;
		leftCorner.x = newLeft;
		corners [0].localPosition = leftCorner;
		float newRight = rightSide;
		Vector3 rightCorner = corners [1].localPosition;
		rightCorner.x = newRight;
		corners [1].localPosition = rightCorner;
		float newTopA = topSide;
		Vector3 topCornerA = corners [2].localPosition;
		topCornerA.y = newTopA;
		corners [2].localPosition = topCornerA;
		float newTopB = topSide;
		Vector3 topCornerB = corners [3].localPosition;
		topCornerB.y = newTopB;
		corners [3].localPosition = topCornerB;
		speechTextTransform.position = corners [2].position + new Vector3 (0.2f,-0.2f,1.5f);
	}
	/// <summary>
	/// DB.load runs first so whichSaveSlot is current. The merchant is repopulated only when the
	/// loaded slot differs from saveWeJustQuit.
	/// </summary>
	public virtual IEnumerator loadExistingGame (){
		DB.freshBoot = false;
		DB.load ();
		if (saveWeJustQuit != DB.whichSaveSlot) DB.populateMerchant ();
		fadeOutLoadScreen.enabled = true;
		// activeMenu holds -100 for the two-second fade-out, then becomes 0 once the camera moves
		// to the main menu.
		activeMenu = -100;
		yield return new WaitForSeconds (2f);
		activeMenu = 0;
		Vector3 cameraPosition = cameraTransform.position;
		float newX = -20;
		cameraPosition.x = newX;
		cameraTransform.position = cameraPosition;	
		// The main-menu fade starts fully opaque with a short 0.1 idle time.
		fadeInMainMenu.idleTime = 0.1f;
		fadeInMainMenu.enabled = true;
		fadeInMainMenu.myRenderer.enabled = true;
		int fullAlpha = 1;
		Color fadeColor = fadeInMainMenu.myRenderer.material.color;
		fadeColor.a = fullAlpha;
		fadeInMainMenu.myRenderer.material.color = fadeColor;
	}	
}
