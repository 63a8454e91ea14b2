/*
 * Shows a pooled level number that follows a transform. It is white for allies and coloured by
 * world type for enemies. Each frame it scales its font against the main camera's zoom, or hides
 * the text when the global hide flag is set.
 */
using UnityEngine;

public class LevelLabel : ZObject
{
	public UILabel lblLevel;
	public UIFollowTarget followTarget;
	
	private int fontSize;
	private bool fontsizeAutoScale;
	private static Color ALLY_LEVEL_COLOR = Color.white;
	private static Color[] ENEMY_LEVEL_COLOR = new Color[] { Color.green, Color.red, new Color( 0xFF / 255f, 0x0, 0xA8 / 255f ) };
	
	private void Update()
	{
		if( GS.m.tempLabelHide ) {
			lblLevel.fontSize = 0;
		} else if (fontsizeAutoScale) {
			// The font shrinks as the camera zooms out. A base size of 30 with an orthographic
			// size of 7.2 gives 30 × 0.5 = 15.
			lblLevel.fontSize = (int)(fontSize * (3.6f / GS.m.mainCamera.orthographicSize));
		}
	}

	public void Spawn(Transform target, eWORLD worldType, int level, bool isEnemy) 
	{
		base.Spawn(target.position, eSPAWNTYPE.DEFAULT);
		thisTransform.localScale			= Vector3.one;
		
		lblLevel.text	= level.ToString();
		
		if( isEnemy )
		{
			// World values outside the three-entry colour table fall back to NORMAL.
			if( (int)worldType < 0 || (int)worldType >= 3 )
				worldType = eWORLD.NORMAL;
			lblLevel.color	= ENEMY_LEVEL_COLOR[(int)worldType];
		}
		else
		{
			lblLevel.color	= ALLY_LEVEL_COLOR;
		}
		
		followTarget.target = target;
		
		fontsizeAutoScale = true;
		// The prefab's font size is captured only on the first spawn, because Update overwrites
		// lblLevel.fontSize afterwards.
		if( fontSize == 0 )
			fontSize = lblLevel.fontSize;
	}

}
