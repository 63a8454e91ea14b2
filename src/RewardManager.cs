/*
 * Grants rewards either through the inbox or by applying them straight to the player's inventory
 * or currency data.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class RewardManager : MonoBehaviour
{
    public void Reward(eITEM itemType_, int subType_, int count, string strMsg, Dictionary<string, string> additionSaveData, OnNetCompleteDelegate onComplete = null)
    {
        InventoryData reward = new InventoryData(itemType_, subType_, count);

        Reward(reward, strMsg, additionSaveData, onComplete);
    }

    public void Reward(InventoryData reward, string strMsg, Dictionary<string, string> additionSaveData, OnNetCompleteDelegate onComplete = null)
    {
        // Delivery, message and callback are all handed to inboxManager.SendReward.
        ZCV.m.inboxManager.SendReward(reward, strMsg, additionSaveData, onComplete);
    }

    public void RewardDirect(InventoryData reward, OnNetCompleteDelegate onComplete = null)
    {
        // Item types go to myInventoryData and currencies to gameData, each saved right after the
        // change; GENERAL, COMMANDER_SKILL and any other type change nothing.
        switch (reward.itemType)
        {
            case eITEM.GENERAL: break;

            case eITEM.LICENSE:
            case eITEM.MANUAL:
            case eITEM.ADDON:
            case eITEM.MATERIAL:
                ZCV.m.myInventoryData.AddItem(reward);
                ZCV.m.myInventoryData.SaveData(null);
                break;

            case eITEM.COMMANDER_SKILL: break;

            case eITEM.GOLD:
                ZCV.m.gameData.AddGold(reward.count);
                ZCV.m.gameData.SaveData(null);
                break;

            case eITEM.RUBY:
                ZCV.m.gameData.AddRuby(reward.count);
                ZCV.m.gameData.SaveData(null);
                break;

            case eITEM.RUN:
                ZCV.m.gameData.AddRun(reward.count);
                ZCV.m.gameData.SaveData(null);
                break;

            case eITEM.VALOR:
                ZCV.m.gameData.AddValor(reward.count);
                ZCV.m.gameData.SaveData(null);
                break;

            default: break;
        }

        // onComplete always receives SUCCESS, including for types that changed nothing.
        if (onComplete != null)
        {
            onComplete(eNETCODE.SUCCESS);
        }
    }
}
