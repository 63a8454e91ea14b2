/*
 * Shows a unit's status conditions as icons, keeping the active ones packed into the leading slots
 * of an array that runs parallel to the renderers. SetIcon appends at the next free slot, using
 * the sprite table that ConditionResource fills. DelIcon clears the matching slot, and Rearrange
 * then shifts later entries forward. eCONDITION.MAX marks an empty slot, so Initialize must run
 * before either call.
 */
using UnityEngine;

public class ConditionIcon : ZObject
{
    #region STATIC_DEFINE
    private static string[] STR_CONDITION_SPRITE_NAME = { "barrier", "invincible", "ward", "stealth", "block", "blessed", "deflect",
                                                          "stable", "haste", "regen", "", "stun", "poison", "bleed", "burn",
                                                          "wound", "blind", "disarm", "penetrate", "" };
    #endregion

    public SpriteRenderer[] conditionObject;


    /// <summary>
    /// Slot i holds the condition drawn by renderer i, or eCONDITION.MAX when the slot is empty.
    /// </summary>
    private eCONDITION[] activeCondition;
    /// <summary>
    /// Count of filled leading slots, which is also the slot SetIcon writes next.
    /// </summary>
    private int conditionIndex = 0;

    public override void Initialize(ZObjectManagerBase myManager, string strPrefab)
    {
        base.Initialize(myManager, strPrefab);

        activeCondition = new eCONDITION[conditionObject.Length];

        for (int i = 0; i < activeCondition.Length; i++)
        {
            activeCondition[i] = eCONDITION.MAX;
        }

        gameObject.SetActive(true);
    }

   
    public void SetIcon(eCONDITION newCondition)
    {
        ZDebug.Assert(newCondition >= eCONDITION.BARRIER && newCondition < eCONDITION.MAX, "newCondition < 0 || newCondition > eCONDITION.MAX");

        if (newCondition == eCONDITION.CLEANSE || newCondition == eCONDITION.DISPEL || newCondition == eCONDITION.ATTACK)
            return; // Fake condition, for text-only display.
        
        // When every slot is filled, the new condition is dropped.
        if (conditionIndex < activeCondition.Length)
        {
            // A condition already shown is not added twice.
            for (int i = 0; i < activeCondition.Length; i++)
            {
                if (activeCondition[i] == newCondition)
                {
                    return;
                }
            }
            activeCondition[conditionIndex] = newCondition;

            if (conditionIndex < conditionObject.Length)
            {
                if (conditionObject[conditionIndex].gameObject != null)
                {
                    conditionObject[conditionIndex].gameObject.SetActive(true);
                    // The enum value indexes the sprite table, so the sprite order must follow the
                    // eCONDITION order.
                    conditionObject[conditionIndex].sprite = GS.m.conditionResource.conditionSprite[(int)newCondition];

                    conditionIndex++;
                }
            }
        }
    }

    public void DelIcon(eCONDITION delCondition)
    {
        if (delCondition == eCONDITION.CLEANSE || delCondition == eCONDITION.DISPEL || delCondition == eCONDITION.ATTACK)
            return; // Fake condition, for text-only display.
        
        // Only the filled prefix is searched, and only the first match is removed.
        for (int i = 0; i < conditionIndex; i++)
        {
            if (activeCondition[i] == delCondition)
            {
                activeCondition[i] = eCONDITION.MAX;
                conditionObject[i].sprite.name = null;

                conditionObject[i].gameObject.SetActive(false);
                conditionIndex--;
                Rearrange();
                break;
            }
        }
    }

    /// <summary>
    /// One forward pass that cascades: each empty slot pulls in its successor, which leaves the
    /// successor empty for the next step. Example: [A, MAX, C, D, MAX] becomes [A, C, D, MAX, MAX],
    /// with renderers 1 and 2 redrawn and renderer 3 hidden.
    /// </summary>
    void Rearrange()
    {
        for (int i = 0; i < activeCondition.Length - 1; i++)
        {
            if (activeCondition[i] == eCONDITION.MAX)
            {
                activeCondition[i] = activeCondition[i + 1];
                if (activeCondition[i] != eCONDITION.MAX)
                {
                    conditionObject[i].gameObject.SetActive(true);
                    conditionObject[i].sprite = GS.m.conditionResource.conditionSprite[(int)activeCondition[i]];

                    activeCondition[i + 1] = eCONDITION.MAX;
                    conditionObject[i + 1].sprite.name = null;
                    conditionObject[i + 1].gameObject.SetActive(false);
                }
            }
        }
    }
}
