/*
 * Plays the click sound for the induction-center layer's buttons, then leaves the rest to the base
 * ZLayer handling.
 */
using UnityEngine;
using SimpleJson;

public class InductionCenterLayer : ZLayer 
{
    #region ::::: Controller ::::
    public override void OnButtonClick( GameObject senderObject )
    {
        UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);

        base.OnButtonClick(  senderObject  );
    }
    #endregion ======::::
}
