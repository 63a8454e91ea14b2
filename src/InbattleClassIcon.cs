/*
 * Holds class icon sprite names indexed by eSQUADTYPE and loads the matching sprites from
 * Resources when the component starts.
 */
using UnityEngine;

public class InbattleClassIcon : MonoBehaviour 
{
	private const string STR_CLASSICON_SPRITE = "UI/Inbattle_ClassIcon/ScaleUp/";

	/// <summary>
	/// Order must match eSQUADTYPE, since lookups cast the enum to int.
	/// </summary>
	public static string[] strClassIconSpriteName = 
	{ 	
		"Warrior", 		//eSQUADTYPE.WARRIOR
		"Guard", 		//eSQUADTYPE.GUARD
		"Rogue", 		//eSQUADTYPE.ROGUE
		"Hunter", 		//eSQUADTYPE.HUNTER
		"Mage", 		//eSQUADTYPE.MAGE
		"Cleric", 		//eSQUADTYPE.CLERIC
		"InBattle_Enemy",
	};

	public static string GetClassIconSmall(eSQUADTYPE type)
	{
		return "InBattle_" + strClassIconSpriteName[(int)type];
	}

	public Sprite[] classIconSprite;

	private void Start()
	{
		// Seven slots, one per name in strClassIconSpriteName.
		classIconSprite = new Sprite[7];

		GetClassIconSprite();
	}

	private void GetClassIconSprite()
	{
		for(int i=0; i<7; ++i) {
			classIconSprite[i] = Resources.Load<Sprite>(STR_CLASSICON_SPRITE + strClassIconSpriteName[i]);
		}
	}
}
