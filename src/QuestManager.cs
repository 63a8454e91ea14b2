/*
 * Combines the main and daily quest controllers behind one interface, creating each one as a child
 * GameObject when none is assigned. Progress updates, success checks and saves are sent to both
 * controllers, and the manager counts as ready only when both are.
 */
using UnityEngine;
using SimpleJSON;

public class QuestManager : MyDataController<Quest>
{
    public QuestDataController questController;
    public DailyQuestDataController dailyController;

    private Transform thisTransform;

    public bool HasCollectable()
    {
        // Checks the daily list first, and returns true if either controller has a quest ready to
        // collect.
        if (dailyController.HasCollectable()) { return true; }
        if (questController.HasCollectable()) { return true; }
        return false;
    }

    public override bool isReady
    {
        get
        {
            return questController.isReady && dailyController.isReady;
        }
    }

    public override void Initialize(ZNetData newNetData)
    {
        isReady = false;
        thisTransform = transform;

        if (questController == null)
        {
            GameObject newGO = new GameObject("QuestDataController");
            newGO.transform.parent = thisTransform;
            questController = newGO.AddComponent<QuestDataController>();
        }
        questController.Initialize(newNetData);

        if (dailyController == null)
        {
            GameObject newGO = new GameObject("DailyQuestDataController");
            newGO.transform.parent = thisTransform;
            dailyController = newGO.AddComponent<DailyQuestDataController>();
            // Only a controller created here is marked daily; one assigned beforehand keeps its
            // own setting.
            dailyController.SetDaily(true);
        }
        dailyController.Initialize(newNetData);
    }

    public void SetAchieve(eQUEST type, int newValue, int goalType = 0)
    {
        questController.SetAchieve(type, newValue, goalType);
        dailyController.SetAchieve(type, newValue, goalType);
    }

    public void AddAchieve(eQUEST type, int addValue, int goalType = 0, int goalType2 = 0)
    {
        questController.AddAchieve(type, addValue, goalType, goalType2);
        dailyController.AddAchieve(type, addValue, goalType, goalType2);
    }

    public bool ChecSuccess()
    {
        bool status = false;
        // Both checks run without short-circuiting, so each controller marks and saves its own
        // quests even when the first one has already reported success.
        if (questController.ChecSuccess()) { status = true; }
        if (dailyController.ChecSuccess()) { status = true; }
        return status;
    }

    public void SaveData()
    {
        questController.SaveData(null);
        dailyController.SaveData(null);
    }
}
