/*
 * Shows the unlock popup for a newly opened difficulty; STR_SPRITE_WORLD is indexed by eWORLD, so
 * its order must match.
 */
using UnityEngine ;
public class Popup_NewWorld : MonoBehaviour
{

	private string[] STR_SPRITE_WORLD =
	{
		"DifficultyNormal" ,
		"DifficultyMaster" ,
		"DifficultyHell" ,
	} ;
	public UILabel lbl_Unlock;
	public UISprite sprite_World;

	private eWORLD nextWorld;

	public void Initialize(eWORLD newWorld)
	{
		nextWorld = newWorld;
		this.gameObject.SetActive(true);
		this.sprite_World.spriteName = STR_SPRITE_WORLD[(int)newWorld];
	}
}
