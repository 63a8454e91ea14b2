/*
 * Draws a unit's health bar from layered sprites and a level text. SetData picks colours,
 * background sprites and sort order for ally or enemy and hero or normal. SetValue scales the
 * foreground right away and starts HpbarTween. HpbarTween plays a fade animation, and after 1 s it
 * copies the foreground scale onto the trailing layer. hpbarTweenFlag allows only one such tween
 * at a time, and OnDisable clears it.
 */
using UnityEngine;
using System.Collections;

public class ProgressBar : MonoBehaviour
{
	private const int	Z_ORDER_ALLY	= 5;

	public SpriteRenderer 	progressFG;
	public SpriteRenderer 	progressBG;
	public SpriteRenderer	progressFG_BG;
	public SpriteRenderer	progressFG_Split;
	
	public Sprite[] sprite_Base;
	
	public Animation	hpBarFade;

	private bool hpbarTweenFlag;
	
	public Transform levelPositionTrans;
	private LevelLabel levelFollower;

	public tk2dTextMesh txtLevel;

	private Transform _thisTrans;

	private static Vector2 INIT_ICON_SCALE = new Vector2(0.5f, 0.5f);

	private static Color ALLY_BAR_COLOR = Color.green;
	private static Color ENEMY_BAR_COLOR = Color.red;

	private static Color ALLY_LEVEL_COLOR = Color.white;
	private static Color[] ENEMY_LEVEL_COLOR = new Color[] { Color.green, Color.red, new Color(0xFF / 255f, 0x0, 0xA8 / 255f) };
	
	private float progress = 1f;

	private bool _isEnemy;

	/// <summary>
	/// Caches the transform the first time it is read.
	/// </summary>
	private Transform thisTrans
	{
		get
		{
			if (_thisTrans == null)
				_thisTrans = transform;
			return _thisTrans;
		}
	}
 	
 	/// <summary>
 	/// Layers from back to front: background, trail, foreground, text, split. Allies are offset by
 	/// 5, so with a base of 0 an ally gets 5 to 9 and an enemy gets 0 to 4.
 	/// </summary>
 	public void ZaxisControl( int baseOrder )
 	{
 		int order = baseOrder;
 		if (!_isEnemy)
 			order += Z_ORDER_ALLY;
 		
 		progressBG.sortingOrder			= order ;
 		progressFG_BG.sortingOrder		= order + 1;
 		progressFG.sortingOrder			= order + 2;
		txtLevel.SortingOrder			= order + 3;
		progressFG_Split.sortingOrder	= order + 4;

	}
 	
	public void SetLevel(int level)
	{
		txtLevel.text	= level.ToString();
	}

	/// <summary>
	/// sprite_Base needs four entries. Indices 0 and 1 are the normal and hero backgrounds for
	/// allies and PVP enemies; 2 and 3 are for enemies outside PVP. Heroes also lose the split
	/// overlay.
	/// </summary>
	public void SetData( eWORLD worldType, int level, bool isEnemy, bool isHero )
	{		
		_isEnemy		= isEnemy;
		
		SetLevel(level);
		
		if (_isEnemy)
		{
			progressFG.color			= ENEMY_BAR_COLOR;
			progressFG_BG.color			= ENEMY_BAR_COLOR;

			// World values outside the three-entry colour table fall back to NORMAL.
			if( (int)worldType < 0 || (int)worldType >= 3 )
				worldType = eWORLD.NORMAL;
			txtLevel.color				= ENEMY_LEVEL_COLOR[(int)worldType];

			if ( !ZCV.m.isPVPStage ){
				progressBG.sprite		= sprite_Base[2];
				if(isHero)
				{
					progressFG_Split.gameObject.SetActive(false);
					progressBG.sprite	= sprite_Base[3];
				}
			}
			else {
				progressBG.sprite		= sprite_Base[0];
				if(isHero)
				{
					progressFG_Split.gameObject.SetActive(false);
					progressBG.sprite	= sprite_Base[1];
				}
			}
		}
		else
		{
			progressFG.color			= ALLY_BAR_COLOR;
			progressFG_BG.color			= ALLY_BAR_COLOR;
			txtLevel.color				= ALLY_LEVEL_COLOR;
			
			progressBG.sprite			= sprite_Base[0];
			if(isHero)
			{
				progressFG_Split.gameObject.SetActive(false);
				progressBG.sprite		= sprite_Base[1];
			}
		}
		
		// Resets sorting to base 0, so any earlier ZaxisControl call has to be repeated after
		// SetData.
		ZaxisControl(0);
	}

	// A disable stops the trail tween's coroutine, so the flag is cleared for the next update to start it again.
	void OnDisable()
	{
		hpbarTweenFlag = false;
	}

	public void Enable(bool enable)
	{
		gameObject.SetActive(enable);

		if (levelFollower != null)
			levelFollower.gameObject.SetActive(enable);
	}

	public void SetValue(float newValue, float maxValue)
	{
		// For example, 30 of 120 gives 0.25. A maxValue of 0 gives infinity or NaN.
		progress = newValue / maxValue;
		UpdateProgressBar();
	}
	
	public void SetValue(float newValue)
	{
		progress = newValue;
		UpdateProgressBar();
	}

#region LevelUp
	public void ScaleTweenClassIcon(float time = 0.3f, float iconScale = 2f)
	{
        if (gameObject.activeInHierarchy)
            StartCoroutine(TweenClassIcon(time, iconScale));
	}

	public void ScaleClassIcon_Once(float time, float iconScale, bool reverse = false)
	{
        if (gameObject.activeInHierarchy)
            StartCoroutine(TweenClassIcon(time, iconScale, reverse));
	}

	public void ResetIconScale()
	{
	}

	private IEnumerator TweenClassIcon(float timeToMove, float scale, bool reverse = false)
	{
		yield break;
	}
#endregion

	public void UpdateProgressBar()
	{
		if(progressFG != null && progressFG.transform != null)
			progressFG.transform.localScale	 = new Vector3(1f * progress, 1f, 1f);

		// Changes made while a tween is running only move the foreground. The trail jumps to
		// whatever foreground scale exists when that tween's 1 s wait ends.
		if (gameObject != null && !hpbarTweenFlag && gameObject.activeInHierarchy)
			StartCoroutine(HpbarTween());
	}

	private IEnumerator HpbarTween()
	{
		hpbarTweenFlag = true;

		hpBarFade.Play("Hpbar");
		yield return new WaitForSeconds(1f);
		if (gameObject != null && gameObject.activeInHierarchy)
		{
			// Rewinds the fade animation to its start.
			hpBarFade["Hpbar"].time = 0;
			
			if (progressFG_BG != null && progressFG_BG.transform != null)
				progressFG_BG.transform.localScale	= progressFG.transform.localScale;
		}

		hpbarTweenFlag = false;
	}
}
