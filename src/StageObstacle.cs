/*
 * Holds one stage's parsed data and turns a play time into a star win type and the matching gold
 * reward.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageObstacle
{
    public int commanderExp;
    public int valor;
    public int cardgold;

    public int[] rewardGolds;
    public int[] winTimes;

    public int friendship;
    public float transProb;
    public int playtime;
    public eHEROPREFAB heroEncounter = eHEROPREFAB.MAX;

    public List<LootData> lootList = new List<LootData>();
	public List<ObstacleInfo> obstacleList = new List<ObstacleInfo>();

    public List<eSTAGE> stageTypes = new List<eSTAGE>();
    public List<StageEnemyInfo> enemyList = new List<StageEnemyInfo>();
    public List<StageEnemyInfo> bossList = new List<StageEnemyInfo>();

    // 승리 타입을 결정
    public eWINTYPE GetWinType(int playTime)
    {
        eWINTYPE winType = eWINTYPE.STAR_1;

        // Thresholds are checked from best to worst. With STAR_3 at 60 and STAR_2 at 90, a time of
        // 75 gives STAR_2, and 120 falls through to STAR_1.
        if (playTime <= winTimes[(int)eWINTYPE.STAR_3])         // 3 성
        {
            winType = eWINTYPE.STAR_3;
        }
        else if (playTime <= winTimes[(int)eWINTYPE.STAR_2])    // 2 성
        {
            winType = eWINTYPE.STAR_2;
        }

        return winType;
    }

    // 플레이 타입에 따라 승리 보상 골드를 결정해서 리턴.
    public int GetRewardGold(int playTime)
    {
        // The win type also serves as the gold index, so rewardGolds must follow the same order as
        // winTimes.
        return rewardGolds[(int)GetWinType(playTime)];
    }
}
