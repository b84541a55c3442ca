/*
 * Fits the background and HUD to the screen once, moving objects in steps until markers reach
 * viewport edges, and writes floor, ceiling, edge and drag threshold into MotherBrain.
 */
using UnityEngine;

[System.Serializable] public class dynamicbackgroundhandler : MonoBehaviour {

public Transform myTransform;

public MotherBrain motherBrain;

public Transform actionBar;

public Transform pauseButton;

public Transform leftSideMarker;

public Transform cielingMarker;

public Transform cielingFinder;

public Transform cielingHelper;

public Transform floorMarker;

public Transform edgeMarker;

public Camera theCamera;

public virtual void Start () {
	
	
	
	// A 24th of the screen width, so 80 pixels at 1920.
	motherBrain.draggingThreshold = Screen.width / 24f;

	
	var negativeOrNot = -1;
	
	
	Vector3 actionBarPosition = actionBar.localPosition;
	actionBarPosition.x = negativeOrNot * 1;
	actionBar.localPosition = actionBarPosition;
	
	Vector3 pauseButtonPosition = pauseButton.localPosition;
	pauseButtonPosition.x = negativeOrNot * 1;
	pauseButton.localPosition = pauseButtonPosition;
	
	if ( Screen.width == 1024 && Screen.height == 768 ||
       Screen.width == 2048 && Screen.height == 1536
       ){
		
		actionBar.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		
		Vector3 newPosition = actionBar.localPosition;
		newPosition.y = 0.06f;
		actionBar.localPosition = newPosition;
		
	}
	
	if ( Screen.width == 1024 && Screen.height == 768 ||
       Screen.width == 2048 && Screen.height == 1536 ){
		
		pauseButton.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		
	}
	
	
	
//going from left to right - left edge
while ( theCamera.WorldToViewportPoint(leftSideMarker.position).x > 0 ){
	
	// Grows the background by 0.05 per step until the left marker reaches the left viewport edge.
	myTransform.localScale += new Vector3(0.05f, 0.05f, 0.05f);
}
	
//going from left to right - right edge
while ( theCamera.WorldToViewportPoint(actionBar.position - new Vector3(0.4832f*actionBar.localScale.x, 0, 0)).x > 0.02f ){
	
	// Slides the bar until its left end, 0.4832 units times its scale from the pivot, is within 2%
	// of the left edge.
	var newValue = actionBar.localPosition.x + 0.05f;
	Vector3 newPosition = actionBar.localPosition;
	newPosition.x = newValue;
	actionBar.localPosition = newPosition;
}

while ( theCamera.WorldToViewportPoint(pauseButton.position + new Vector3(0.08456f*pauseButton.localScale.x, 0, 0)).x < 0.98f ){
	
	// Steps local x by -0.05 until the button's right end reaches 98% of the viewport width.
	var newValue = pauseButton.localPosition.x - 0.05f;
	Vector3 newPosition = pauseButton.localPosition;
	newPosition.x = newValue;
	pauseButton.localPosition = newPosition;
}
	

while ( theCamera.WorldToViewportPoint(floorMarker.position).y > 0 ){
	
	// Lowers the marker in 0.1 z steps until it reaches the bottom of the view; that z becomes the
	// floor.
	var newValue = floorMarker.position.z - 0.1f;
	Vector3 newPosition = floorMarker.position;
	newPosition.z = newValue;
	floorMarker.position = newPosition;
}

motherBrain.floor = floorMarker.position.z;




while ( theCamera.WorldToViewportPoint(edgeMarker.position).x < 1 ){
	
	var newValue = edgeMarker.position.x + 0.1f;
	Vector3 newPosition = edgeMarker.position;
	newPosition.x = newValue;
	edgeMarker.position = newPosition;
}

// The edge is 0.3 units past the first x at or beyond the right of the view.
motherBrain.edge = edgeMarker.position.x + 0.3f;


//going from downside up
while ( theCamera.WorldToViewportPoint(cielingMarker.position).y > 1.1f ){
	
	myTransform.Translate(0, 0, 0.05f);
}
//doesnt matter, since cielingMarker is just a standin for a transform we want to go downwards to.

while (theCamera.WorldToViewportPoint(cielingFinder.position).y < theCamera.WorldToViewportPoint(cielingHelper.position).y ){
	
	// Steps the finder until it is level with the helper on screen; that z becomes the ceiling.
	var newValue = cielingFinder.position.z + 0.1f;
	Vector3 newPosition = cielingFinder.position;
	newPosition.z = newValue;
	cielingFinder.position = newPosition;
}	
	motherBrain.cieling = cielingFinder.position.z;



if ( motherBrain.DB.tutorial ){
	
	// The tutorial parks the pause button at x 100, out of view.
	Vector3 newPosition = pauseButton.localPosition;
	newPosition.x = 100;
	pauseButton.localPosition = newPosition;
}//-for tutorial
	
	// Removes only this component, so the layout pass runs once.
	Destroy(this);
}
}
