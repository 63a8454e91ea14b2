/*
 * Loads one condition sprite per eCONDITION value at Start into conditionSprite, which
 * ConditionIcon indexes by the enum's integer value. Each path is the UI/Condition/ folder plus
 * the name at the same index. Resources.Load leaves a null entry when no sprite exists at a path.
 */
using System.Text;
using UnityEngine;
public class ConditionResource : MonoBehaviour
{
    #region STATIC_DEFINE
    private const string STR_CONDITION_SPRITE_BASE = "UI/Condition/";

    private static string[] STR_CONDITION_SPRITE_NAME = {   "barrier", "invincible", "ward", "stealth", "block", "blessed", "deflect",
                                                            "stable", "haste", "regen", "", "stun", "poison", "bleed", "burn",
                                                            "wound", "blind", "disarm", "penetrate", "", "" };
    #endregion
    public Sprite[] conditionSprite;
    StringBuilder strSpriteName = new StringBuilder();

    // Use this for initialization
    void Start ()
    {
        conditionSprite = new Sprite[(int)eCONDITION.MAX];

        GetConditionSprite();
	}

    void GetConditionSprite()
    {
        for(int i=0; i< (int)eCONDITION.MAX; i++)
        {
            // Resets the reused builder so that each path starts fresh instead of appending to the
            // previous one.
            strSpriteName.Length = 0;
            strSpriteName.Append(STR_CONDITION_SPRITE_BASE);
            strSpriteName.Append(STR_CONDITION_SPRITE_NAME[i]);

            conditionSprite[i] = Resources.Load<Sprite>(strSpriteName.ToString());
        }
    }
}
