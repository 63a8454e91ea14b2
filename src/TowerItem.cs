using UnityEngine;

/// <summary>
/// A tower entry that also carries the stage index it stands for.
/// </summary>
public class TowerItem : ZItem 
{
    public UISprite uiSprite;   // PVE 타워 사용
    public UI2DSprite ui2DSprite;   // 도감 상세 내역 진입 사용
    public UIButton uiButton;
    public UILabel towerLabel;  // 도감 타겟 내역 사용

    private int stageIndex;

    public void SetSprite(string spriteName)
    {
        uiSprite.spriteName = spriteName;
    }

    public void SetStageIndex(int index)
    {
        stageIndex = index;
    }

    public int GetStageIndex()
    {
        return stageIndex;
    }
}
