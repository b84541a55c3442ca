// The dialogue and caption text component that the menu and the battle call: it shows a string in its own object's TextMesh.
using UnityEngine;

[System.Serializable]
public class TextPrint : MonoBehaviour {

	public virtual void Printout (string text) {
		((TextMesh)GetComponent(typeof(TextMesh))).text = text;
	}
}
