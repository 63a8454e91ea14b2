/*
 * Runs a timing minigame in which a bar tween sweeps and pressing the hit button grades the bar's
 * x position by its distance from zero. Initialize resets the UI, marks the stage's pirate status
 * as cleared and saves it, loads the stage loot list and sets the bar speed. On a hit,
 * GetRewardGrade stores the grade in finalGrade. A fail plays the chest's failed state; any other
 * grade opens the chest in a coroutine and then calls SetItem, which uses the grade's number as
 * the count of item slots to show and fill. Both paths end by showing the map button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Popup_minigame : ZItem
{
    /// <summary>
    /// NORMAL, GREAT and BEST have the values 1 to 3, and StartOpenAnim passes that value to
    /// SetItem as the item count; MAX means no grade has been set yet.
    /// </summary>
    public enum eGRADE
    {
        FAIL = 0,
        NORMAL,
        GREAT,
        BEST,
        MAX
    }
        
    public TweenPosition sprite_Bar;
    public TweenScale rewardItem;
    public Animator chestAnimator;

    public UISprite[] spriteItem_Normal;
    public UISprite[] spriteItem_Two;
    
    public GameObject btn_Map;
    public UIButton btn_Hit;
    public TweenAlpha btn_Hit_tweenAlpha;
    public TweenAlpha btn_HitGlow;
    public GameObject btn_HitFinal;


    readonly string STR_CHEST_ANIM_OPENING = "opening";
    readonly string STR_CHEST_ANIM_OPENED = "opened";
    readonly string STR_CHEST_ANIM_FAILED = "failed";
    readonly string STR_CHEST_ANIM_READY = "ready";

    /// <summary>
    /// Half-widths of the bar bands: an x strictly inside ±220 is normal, ±95 great, ±15 best;
    /// anything else fails.
    /// </summary>
    readonly int FAIL_X_VALUE = 333;
    readonly int NORMAL_X_VALUE = 220;
    readonly int GREAT_X_VALUE = 95;
    readonly int BEST_X_VALUE = 15;

    /// <summary>
    /// Written by GetRewardGrade and read by StartOpenAnim after its one-second delay.
    /// </summary>
    eGRADE finalGrade = eGRADE.MAX;
    List<LootData> lootData = new List<LootData>();

    public override void Initialize()
    {
        gameObject.SetActive(true);
        base.Initialize();

        // Re-enables the hit button, since OnButtonClick disables it after a hit.
        btn_Hit.isEnabled = true;

        btn_Map.SetActive(false);
        rewardItem.gameObject.SetActive(false);
        GS.m.popup_battleResult.btnPirate_Win.SetActive(false);
        btn_Hit.gameObject.SetActive(true);
        btn_Hit_tweenAlpha.enabled = false;
        btn_HitGlow.gameObject.SetActive(true);
        btn_HitFinal.SetActive(false);


        lootData = GS.m.gameManager.stageInfoParser.GetLootList(ZCV.m.stageRandIndex);
        // The pirate stage is marked cleared and saved as soon as the popup opens, before any hit
        // is graded.
        ZCV.m.myStageClearDataManager.SetStagePirate(
            ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageIndex, ePIRATESTAGE_STATUS.PIRATE_CLEAR);
        ZCV.m.myStageClearDataManager.SaveData(null);

        // Hides every item slot so that only the ones SetItem enables are shown.
        for (int i = 0; i < spriteItem_Normal.Length; i++)
        {
            spriteItem_Normal[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < spriteItem_Two.Length; i++)
        {
            spriteItem_Two[i].gameObject.SetActive(false);
        }

        chestAnimator.Play(STR_CHEST_ANIM_READY);

        // The tween's duration is the time one sweep takes, so a smaller value from the play info
        // makes the bar faster for this world and stage.
        sprite_Bar.duration = ZCV.m.xmlManager.GetPlayInfoParser().GetPirateBarSpeed
            (ZCV.m.gameData.GetSelectWorld(), ZCV.m.stageIndex);
        sprite_Bar.ResetToBeginning();
    }



    /// <summary>
    /// Checks x against the bands from widest to narrowest. For example, x = -50 lies inside ±220
    /// and ±95 but not ±15, which gives GREAT; x = 220 exactly gives FAIL. The result is also
    /// stored in finalGrade.
    /// </summary>
    eGRADE GetRewardGrade(int x_Value)
    {
        eGRADE result = eGRADE.FAIL;

        if(x_Value < NORMAL_X_VALUE && x_Value > -NORMAL_X_VALUE)
        {
            result = eGRADE.NORMAL;
            if(x_Value < GREAT_X_VALUE && x_Value > -GREAT_X_VALUE)
            {
                result = eGRADE.GREAT;
                if(x_Value < BEST_X_VALUE && x_Value > -BEST_X_VALUE)
                {
                    result = eGRADE.BEST;
                }
            }
        }
        finalGrade = result;
        return result;
    }

    /// <summary>
    /// A fail shows the map button at once; other grades leave the item display and the map button
    /// to StartOpenAnim and SetItem.
    /// </summary>
    void RewardItem(eGRADE grade)
    {
        ZDebug.Assert(grade != eGRADE.MAX, "GRADE MAX ERROR");
        if(grade == eGRADE.FAIL)
        {
            chestAnimator.Play(STR_CHEST_ANIM_FAILED);
            btn_Map.gameObject.SetActive(true);
        }
        else
        {
            StartCoroutine(StartOpenAnim());
        }
    }

    /// <summary>
    /// Exactly 2 selects the two-slot sprites; any other count uses the normal slots. A slot with a
    /// matching loot entry gets the item icon (or the fallback sprite when the atlas lacks the
    /// key), the item name on the child label named Label_Item and the count on every other child
    /// label, and the item is added to inventory.
    /// </summary>
    void SetItem(int count)
    {
        rewardItem.gameObject.SetActive(true);
        rewardItem.ResetToBeginning();
        rewardItem.Play();

        if (count == 2)
        {
            for (int i = 0; i < count; i++)
            {
                spriteItem_Two[i].gameObject.SetActive(true);
            }

            for (int i = 0; i < count; i++)
            {
                // Slots past the end of the loot list stay visible but keep their previous
                // content, and nothing is added for them.
                if (i >= lootData.Count)
                {
                    continue;
                }

                string itemKey = InventoryData.GetItemKey(lootData[i]);

                if (spriteItem_Two[i].atlas.GetSprite(itemKey) != null)
                {
                    spriteItem_Two[i].spriteName = itemKey;
                }
                else
                {
                    spriteItem_Two[i].spriteName = "DummyIcon128x128";
                }

                UILabel[] labels = spriteItem_Two[i].GetComponentsInChildren<UILabel>();

                for (int j = 0; j < labels.Length; j++)
                {
                    if (labels[j].gameObject.name == "Label_Item")
                    {
                        labels[j].text = InventoryData.GetItemName(lootData[i]);
                    }
                    else
                    {
                        labels[j].text = lootData[i].count.ToString();
                    }
                }

                ZCV.m.myInventoryData.AddItem(lootData[i]);
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                // Skips counts larger than the number of normal slots.
                if (i >= spriteItem_Normal.Length)
                {
                    continue;
                }

                spriteItem_Normal[i].gameObject.SetActive(true);
            }

            for (int i = 0; i < count; i++)
            {
                if (i >= lootData.Count)
                {
                    continue;
                }

                string itemKey = InventoryData.GetItemKey(lootData[i]);

                if (spriteItem_Normal[i].atlas.GetSprite(itemKey) != null)
                {
                    spriteItem_Normal[i].spriteName = itemKey;
                }
                else
                {
                    spriteItem_Normal[i].spriteName = "DummyIcon128x128";
                }

                UILabel[] labels = spriteItem_Normal[i].GetComponentsInChildren<UILabel>();

                for (int j = 0; j < labels.Length; j++)
                {
                    if (labels[j].gameObject.name == "Label_Item")
                    {
                        labels[j].text = InventoryData.GetItemName(lootData[i]);
                    }
                    else
                    {
                        labels[j].text = lootData[i].count.ToString();
                    }
                }
                ZCV.m.myInventoryData.AddItem(lootData[i]);


            }
        }

        // Inventory is saved once after all additions, and only if anything could have been added.
        if (lootData.Count > 0 && count > 0)
        {
            ZCV.m.myInventoryData.SaveData(null);
        }
        btn_Map.gameObject.SetActive(true);
    }


    /// <summary>
    /// The opening state plays for one second before the chest switches to opened and the items
    /// appear according to finalGrade.
    /// </summary>
    IEnumerator StartOpenAnim()
    {
        chestAnimator.Play(STR_CHEST_ANIM_OPENING);
        yield return new WaitForSeconds(1.0f);
        chestAnimator.Play(STR_CHEST_ANIM_OPENED);
        SetItem((int)finalGrade);
    }



    /// <summary>
    /// time grows by deltaTime / timeToShake, so the loop lasts about timeToShake seconds. Each
    /// frame offsets the transform randomly within ±maxValue on x and y, and maxValue shrinks by
    /// the elapsed fraction, so the shake dies down.
    /// </summary>
    IEnumerator StartShakeAnim(float timeToShake)
    {
        btn_HitGlow.value = 1.0f;
        btn_HitGlow.enabled = false;
        btn_HitFinal.gameObject.SetActive(true);

        float time = 0;
        float maxValue = 0.1f;
        Vector3 defaultPos = thisTransform.position;
        Vector3 shakePos = defaultPos;

        while(time < 1.0f)
        {
            float random = Random.Range(-maxValue, maxValue);
            time += Time.deltaTime / timeToShake;

            shakePos.x = defaultPos.x + random;

            random = Random.Range(-maxValue, maxValue);
            shakePos.y = defaultPos.y + random;

            thisTransform.position = shakePos;

            maxValue -= maxValue * time;
            yield return null;
        }

        // Restores the original position, then fades the hit button through its alpha tween and
        // hides it 0.6 seconds later.
        thisTransform.position = defaultPos;
        btn_Hit_tweenAlpha.enabled = true;
        btn_Hit_tweenAlpha.ResetToBeginning();
        btn_Hit_tweenAlpha.Play();

        yield return new WaitForSeconds(0.6f);

        btn_Hit.gameObject.SetActive(false);
    }

    public override void OnButtonClick(GameObject senderObject)
    {
        base.OnButtonClick(senderObject);


        if (senderObject.name == "Button_Hit")
        {
            StartCoroutine(StartShakeAnim(1.0f));

            // The bar's x value is truncated to an int before grading, so 14.9 counts as 14.
            float x = sprite_Bar.value.x;
            RewardItem(GetRewardGrade((int)x));

            GS.m.soundManager.PlayEffectByType(SOUNDTYPE.RESULT_STARSTAMP);

            // Stopping the tween freezes the bar where it was hit, and disabling the button
            // prevents a second grading.
            sprite_Bar.enabled = false;
            btn_Hit.isEnabled = false;
        }
    }
}
