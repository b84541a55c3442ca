/*
 * At Awake, loads a texture from DynamicTextures by textureName, using the "Lo" variant when the
 * screen is 500 pixels wide or less and the platform is not Android. It sets that texture on the
 * shared or per-instance material, shows the renderer, then removes this component.
 */
using UnityEngine;

[System.Serializable]
public class DynamicTexture : MonoBehaviour
{
	public DynamicTexture ()
	{
		textureName = "textureName";
	}
	
	public virtual void  Awake (){
		Renderer thisRenderer = (Renderer)gameObject.GetComponent("Renderer");
		
		if(Screen.width > 500 || Application.platform == RuntimePlatform.Android)
		{
			if(shared)
				thisRenderer.sharedMaterial.mainTexture = (Texture)Resources.Load("DynamicTextures/" + textureName);
			else
				thisRenderer.material.mainTexture = (Texture)Resources.Load("DynamicTextures/" + textureName);
		}
		
		else
		{
			if(shared)
				thisRenderer.sharedMaterial.mainTexture = (Texture)Resources.Load("DynamicTextures/" + textureName + "Lo");
			else
				thisRenderer.material.mainTexture = (Texture)Resources.Load("DynamicTextures/" + textureName + "Lo");
		}
		thisRenderer.enabled = true;
		Destroy(this);
	}
	
	public string textureName;
	public bool shared;
}
