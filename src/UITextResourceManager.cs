/*
 * Swaps the atlas on every sprite under a layer whose GameObject name ends in "_label" to the
 * language-specific atlas for that layer. The path is "uiText/<language>/<layer>_<language>", for
 * example "uiText/Korean/Shop_Korean". If that resource fails to load, it falls back to the
 * English atlas.
 */
using UnityEngine;
using System.Text;

public class UITextResourceManager : MonoBehaviour {

	readonly string STR_UIPATH = "uiText/";
	
	public UITextResourceManager(){}

	UIAtlas GetAtlas(string layerName)
	{
		UIAtlas atlas = Resources.Load(GetPath(layerName), typeof(UIAtlas)) as UIAtlas;
		
		if(atlas == null)
			atlas = Resources.Load(GetPath_Exception(layerName), typeof(UIAtlas)) as UIAtlas;
		
		return atlas;
	}
	
	string GetPath(string layerName)
	{
		StringBuilder str = new StringBuilder();
		
		str.Append(STR_UIPATH);
		str.Append (Localization.GetSelectedLanguage());
		str.Append("/");
		str.Append(layerName);
		str.Append("_");
		str.Append(Localization.GetSelectedLanguage ());
		return str.ToString();
	}
	
	string GetPath_Exception(string layerName)
	{
		StringBuilder str = new StringBuilder();
		
		str.Append(STR_UIPATH);
		str.Append("English/");
		str.Append(layerName);
		str.Append("_English");
		
		return str.ToString();
	}
	
	public void SetUILabel(GameObject layerObject)
	{
		// The true argument includes inactive children, so hidden labels are swapped too.
		UISprite[] uiSprites = layerObject.GetComponentsInChildren<UISprite>(true);
		UIAtlas atlas = GetAtlas( layerObject.name );
		
		foreach(UISprite uiSprite in uiSprites)
		{
			if( uiSprite.gameObject.name.EndsWith("_label") )
			{
				uiSprite.atlas = atlas;
			}
		}
	}
}
