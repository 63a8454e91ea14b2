/*
 * Draws a PvP win-count bar with threshold markers. Initialize positions the markers and sets the
 * scale, and SetGauge fills the bar, animating it when the win count has risen since the last
 * value stored in ZCV.m.pvpWinCount.
 */
using UnityEngine;
using System.Collections;

public class RealmGauge : MonoBehaviour
{
    public UIProgressBar progressRecord;

    public UISprite progressFG;

    public Transform[] indicatorTrans;

    private int maxFightCount = 20;

    private string[] STR_SPRITE_GAUGAE_NAME = new string[] 
        { 
            "GaugeIn_Red", "GaugeIn_Green", "GaugeIn_Blue", "GaugeIn_Yellow" 
        };

    public void Initialize(int[] realmGauge, int maxCount)
    {
        maxFightCount = maxCount;

        int maxWidth = progressFG.width;

        for (int i = 0; i < realmGauge.Length; i++)
        {
            // A marker's x is proportional to its count. For example, a 400-wide bar with a count
            // of 5 out of 20 gives x = 400 × 5 / 20 = 100. indicatorTrans needs at least as many
            // entries as realmGauge.
            float width = ((float)maxWidth * realmGauge[i] / maxFightCount);

            Vector3 newPos = indicatorTrans[i].localPosition;
            newPos.x = width;
            indicatorTrans[i].localPosition = newPos;
        }
    }

    public void SetGauge(int winCount, eREALMGAUGE realmGauge)
    {
        float gauge = (float)winCount / maxFightCount;
        if (gauge > 1.0f)
        {
            gauge = 1.0f;
        }

        // A stored count of 0 is treated as unset, so the first call shows the bar directly
        // without animating.
        if (ZCV.m.pvpWinCount == 0)
        {
            ZCV.m.pvpWinCount = winCount;
        }

        if (ZCV.m.pvpWinCount < winCount)
        {
            // The animation starts from the previous count. For example, going from 4 to 6 wins
            // out of 20 grows the bar from 0.2 to 0.3.
            StartCoroutine(StartRecordAnim(gauge, ZCV.m.pvpWinCount));
            ZCV.m.pvpWinCount = winCount;
        }
        else
        {
            ZCV.m.pvpWinCount = winCount;
            progressRecord.value = gauge;
        }

        // The cast enum picks one of four colors, so it must lie between 0 and 3.
        progressFG.spriteName = STR_SPRITE_GAUGAE_NAME[(int)realmGauge];
    }

    private IEnumerator StartRecordAnim(float timeToMove, int lastRecord)
    {
        float time = 0.0f;
        float finalRate = (float)lastRecord / maxFightCount;
        float addValue = timeToMove - finalRate;
        while (time < 1.0f)
        {
            time += Time.deltaTime * 1.0f;
            progressRecord.value = finalRate + (addValue * time);
            
            yield return null;
        }

        float timeToFG = 0.0f;

        while (timeToFG < 1.0f)
        {
            timeToFG += Time.deltaTime / 0.3f;
            progressFG.alpha = timeToFG;
            yield return null;
        }
    }
}
