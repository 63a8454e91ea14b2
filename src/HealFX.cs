/*
 * Pooled heal effect that returns itself to its manager 0.6 seconds after SkillEndTimer is called.
 */
using Pathfinding;
using System.Collections;
using UnityEngine;

public class HealFX : ZObject
{
    public void SkillEndTimer()
    {
        StopCoroutine(TweenEnd());
        StartCoroutine(TweenEnd());
    }

    IEnumerator TweenEnd()
    {
        yield return new WaitForSeconds(0.6f);            

        _myManager.KillObject(this);
    }
}
