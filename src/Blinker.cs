using UnityEngine;

[System.Serializable]
public class Blinker : MonoBehaviour
{

    // Use this for initialization
    public virtual void  Awake (){		
		// Each instance starts with its own random delay of 1 to 5 seconds, so party members do
		// not blink in step.
		blinkCooldown = Random.Range(1.0f, 5.0f);
		blinkingBone = this.transform.Find("head/blink");
	}
	
	// Update is called once per frame
	public virtual void  Update (){

		blinkCooldown -= Time.deltaTime;
		
		if(blinkCooldown <= 0)
		{
			if(blinkingBone.localScale.y < .5f)				//eyes are open
			{
				var scale = blinkingBone.localScale;
				scale.y = 1.0f;								//close the eyes
				blinkingBone.localScale = scale;
				// The roll is 0.16 to 0.19 seconds once 1 is taken off, so the eyes stay closed
				// for only a few frames.
				blinkCooldown = Random.Range(1.16f, 1.19f);	//keep them closed briefly
				blinkCooldown -= 1;
				return;
			}
		}
		// This is reached only once the eyes are closed, because the open case returns above; it
		// reopens them and rolls the next 1 to 5 second wait.
		if(blinkCooldown <= 0)
		{
			var scale = blinkingBone.localScale;
			scale.y = 0.0f;
			blinkingBone.localScale = scale;
			blinkCooldown = Random.Range(1.0f, 5.0f);
		}
	}
	public float blinkCooldown;
	public Transform blinkingBone;
	
}
