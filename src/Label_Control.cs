/*
 * Shows pooled floating text above a world point. Spawn only turns the tweens off. One of the two
 * Start methods then places the label, sets its text and colour, sets up the position, scale and
 * alpha tweens, and turns them on. When the alpha tween finishes, TweenEnd clears the follow
 * target, rewinds all tweens and returns the label to its manager.
 */
using UnityEngine;

public class Label_Control : ZObject
{

public UILabel uiLabel;
public TweenPosition	tweenPosition;
public TweenScale		tweenScale;
public TweenAlpha		tweenAlpha;
public UIFollowTarget	followTarget;

public void StartLabelTweenFloat( float addValue,   Vector3 position, Transform unitTransform, LabelManager.eFONTCOLOR eColor = LabelManager.eFONTCOLOR.DEFAULT ) 
{
	// Maps the world point to viewport space with the main camera, then back into the UI camera's
	// world space, so the label sits over the unit on screen.
	Vector3 viewpos	= GS.m.mainCamera.WorldToViewportPoint(position);
	Vector3 tempPosition	=  GS.m.uiCamera.ViewportToWorldPoint(viewpos);
	
	tempPosition.z				= 0f;
	transform.position			= tempPosition;
	thisTransform.localScale	= Vector3.one;
	
	followTarget.target = unitTransform;

	tempPosition.z = 0f;
	// "n0" rounds to a whole number with group separators, for example 1234.6 becomes "1,235"
	// where the culture uses commas. Only positive values get a "+"; negatives keep their minus
	// and zero has no sign.
	string str = string.Format("{0:n0}", addValue);
	if (addValue > 0f)
		str = "+" + str;
	uiLabel.text = str;
	// The enum value is used as an index into the manager's colour array, so every colour in the
	// enum needs an entry.
	uiLabel.color = GS.m.labelManager.fontColor[(int)eColor];
	
	tweenPosition.duration		= 1.5f;
	tweenPosition.from			= tempPosition;
	tweenPosition.to			= tweenPosition.from;
	// The label rises 50 units over 1.5 s.
	tweenPosition.to.y			+= 50f;
	
	tweenScale.duration			= 0.3f;
	tweenScale.from				= Vector3.one;
	tweenScale.to				= Vector3.one * 0.8f;
	tweenScale.method			= UITweener.Method.EaseInOut;
	
	// The fade starts after 1 s and lasts 0.5 s, so it ends when the rise ends.
	tweenAlpha.duration 	= 0.5f ;
	tweenAlpha.delay 		= 1f;
	tweenAlpha.from 		= 1f;
	tweenAlpha.to	 		= 0f ;
	
	tweenPosition.enabled	= true ;
	tweenScale.enabled	= true;
	tweenAlpha.enabled	= true;

	EventDelegate.Add	( tweenAlpha.onFinished, TweenEnd );
}

public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param = null)
{
	base.Spawn(position, spawnType, param);
	
	tweenPosition.enabled = false;
	tweenScale.enabled = false;
	tweenAlpha.enabled = false;
}

public void StartLabelTweenString( string addValue, Vector3 position, LabelManager.eFONTCOLOR eColor = LabelManager.eFONTCOLOR.DEFAULT ) 
{
	Vector3 viewpos	= GS.m.mainCamera.WorldToViewportPoint(position);
	Vector3 tempPosition	=  GS.m.uiCamera.ViewportToWorldPoint(viewpos);
	
	tempPosition.z					= 0f;
	transform.position				= tempPosition;
	
	uiLabel.text 			= addValue ;
	uiLabel.color 			= GS.m.labelManager.fontColor[(int)eColor];
	
	Vector3 to_scale		= Vector3.one;
	
	// EXP text is shown at half scale with no scale tween. It rises 100 units over 1 s and fades
	// for 1 s after a 0.3 s delay. Other text rises 10 units over 0.5 s, shrinks from 1 to 0.7,
	// and fades for 0.2 s after 0.3 s.
	if( eColor == LabelManager.eFONTCOLOR.EXP )
	{
		to_scale				= new Vector3(0.5f, 0.5f, 0.5f);
		tweenPosition.duration		= 1f;
		tweenPosition.enabled		= true;
		tweenScale.enabled		= false;
		tweenAlpha.enabled		= true;
		
	}
	else
	{
		tweenPosition.enabled		= true;
		tweenScale.enabled		= true;
		tweenAlpha.enabled		= true;
		tweenPosition.duration		= 0.5f;
	}
	
	thisTransform.localScale		= to_scale ;
	
	tweenPosition.from		= tempPosition;
	tweenPosition.to		= tweenPosition.from;
	if( eColor == LabelManager.eFONTCOLOR.EXP )
	{
		tweenPosition.to.y		+= 100f;
	}
	else
	{
		tweenPosition.to.y		+= 10f;
	}
	if( eColor == LabelManager.eFONTCOLOR.EXP )
		tweenScale.enabled = false;
	else
	{
		tweenScale.enabled = true;
		tweenScale.duration				= 0.3f;
		tweenScale.from					= Vector3.one * 1f;
		tweenScale.to					= Vector3.one * 0.7f;
		tweenScale.method				= UITweener.Method.EaseInOut;
	}
	
	if( eColor == LabelManager.eFONTCOLOR.EXP )
	{
		tweenAlpha.duration 	= 1f;
	}
	else
	{
		tweenAlpha.duration 	= 0.2f ;
	}
	
	tweenAlpha.delay 				= 0.3f;
	tweenAlpha.from 				= 1f;
	tweenAlpha.to	 				= 0f ;
	
	// Position and alpha tweens end up enabled here; the scale tween runs for all but EXP text.
	tweenPosition.enabled 	= true ;
	tweenScale.enabled	= eColor != LabelManager.eFONTCOLOR.EXP;
	tweenAlpha.enabled	= true;

	EventDelegate.Add( tweenAlpha.onFinished, TweenEnd);
}

/// <summary>
/// Triggered by the alpha tween's finish event. Rewinding the tweens leaves the pooled label ready
/// for its next start.
/// </summary>
public void TweenEnd() 
{		
	followTarget.target = null;
	tweenPosition.ResetToBeginning();
	tweenScale.ResetToBeginning();
	tweenAlpha.ResetToBeginning();
	
	_myManager.KillObject(this);
}

}
