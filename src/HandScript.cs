/*
 * Animates a pointing hand. It taps, slides toward endPosition at 3.5 units per second and plays
 * "release" once it is within 0.15, then jumps back to snapTarget and taps again. handState 0
 * starts the cycle, 1 is moving and 2 is releasing. State -1 keeps tapping on snapTarget.
 */
using UnityEngine;

[System.Serializable]
public class HandScript : MonoBehaviour {
	public Animation myAnimation;

	public Transform myTransform;

	public AnimationState tapClip;

	public AnimationState releaseClip;

	public Vector3 startPosition;

	public Vector3 endPosition;

	private Vector3 direction;

	public int handState;

	public Transform snapTarget;

	public virtual void Awake() {
		myAnimation = animation;
		myTransform = transform;
		tapClip = myAnimation["tap"];
		releaseClip = myAnimation["release"];
	}

	public virtual void Update() {
		// At y = -20 the hand is parked, and Update does nothing.
		if (myTransform.position.y != (-20f)) {
			if (handState == 0) {
				handState = 1;
				myAnimation.Stop();
				myAnimation.Play("tap");
			} else if (handState == 1 && tapClip.normalizedTime >= 1) {
				direction = (endPosition - myTransform.position).normalized;
				myTransform.position = myTransform.position + direction * Time.deltaTime * 3.5f;
			}
			if (Vector3.Distance(myTransform.position, endPosition) < 0.15f && handState == 1) {
				myAnimation.Play("release");
				handState = 2;
			}
			// After release, snapTarget must be set, because its position becomes the new start.
			if (handState == 2 && releaseClip.normalizedTime >= 1) {
				handState = 1;
				startPosition = snapTarget.position;
				myTransform.position = startPosition;
				myAnimation.Stop("tap");
				myAnimation.Play("tap");
			}
			// State -1 restarts "tap" each time it finishes and follows snapTarget if one is set.
			if (handState == (-1)) {
				myAnimation.Play("tap");
				if (tapClip.normalizedTime >= 1) {
					myAnimation.Stop("tap");
					myAnimation.Play("tap");
				}
				if ((bool)snapTarget) {
					myTransform.position = snapTarget.position;
				}
			}
		}
	}

	public virtual void Main() {
	}
}
