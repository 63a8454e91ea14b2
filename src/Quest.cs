/*
 * Holds one quest's definition, progress and reward state, and turns its type and goal values into
 * a localized title. A quest moves from in progress to done (isDone) to collected (isCollected);
 * IsCollectable and IsComplete read those two flags, and SetComplete jumps straight to the last
 * state. Titles are built by looking up a per-type format string and filling it with goal data
 * whose meaning depends on the type.
 */
using System.Text;

public class Quest
{
    /// <summary>
    /// Names the chain this quest belongs to; together with strID it locates the quest in
    /// QuestParser.questDict.
    /// </summary>
    public string rootID;
    public string strID;
    public eQUEST type;
    public int goal;		// Quest를 completion하기 위한 goal수
    public int goalType;	// 보스, 무한성, 히든, 게임졸업
    public int goalType2;	// 보스 몇 종류인지 2차 goal정보
    public InventoryData reward;
    public int achieve;		// 지금까지의 진행사항
    public bool isDone;		// 완료되었는지
    public bool isCollected;	// 보상을 받았는지

    /// <summary>
    /// constructor
    /// </summary>
    public Quest()
    {
        reward = new InventoryData();
    }

    /// <summary>
    /// Clears progress and both flags but leaves goal, type and reward as they were parsed.
    /// </summary>
    public void Reset()
    {
        achieve = 0;
        isDone = false;
        isCollected = false;
    }

    public void SetComplete()
    {
        achieve = goal;
        isDone = true;
        isCollected = true;
    }

    /// <summary>
    /// Return progress to display
    /// </summary>
    /// <returns></returns>
    public float GetProgress()
    {
        // Float division avoids integer truncation: achieve 3 and goal 4 give 0.75, while achieve
        // 6 gives 1.5 and is clamped to 1. With goal 0 a positive achieve gives infinity, which is
        // clamped to 1, and achieve 0 gives NaN, which the clamp does not catch.
        float progress = (float)achieve / (float)goal;
        // clamping
        if (progress > 1)
            progress = 1;
        return progress;
    }

    public bool IsCollectable()
    {
        if (isDone && !isCollected) { return true; }
        return false;
    }

    public bool IsComplete()
    {
        if (isDone && isCollected) { return true; }
        return false;
    }

    public string GetLocalizedTitle()
    {
        return GetLocalizedTitle(this);
    }

    public static string GetLocalizedTitle(Quest questData)
    {
        StringBuilder sb = new StringBuilder();
        sb.Length = 0;
        // The format key is built from the type name and then localized, and the localized text is
        // itself the format string filled below.
        sb.AppendFormat(MissionAchievementScroll.STR_TITLE_FORMAT, questData.type.ToString());
        string basicString = Localization.Get(sb.ToString());
        sb.Length = 0;
        switch (questData.type)
        {
            case eQUEST.STAGE_CLEAR:
            case eQUEST.STAR3_CLEAR:
                {
                    eWORLD tempWorld = (eWORLD)questData.goalType;
                    string worldname = Localization.Get(tempWorld.ToString());
                    // Integer division, so goal 30 fills the placeholder with 3.
                    sb.AppendFormat(basicString, questData.goal / 10, worldname);
                }
                break;
            case eQUEST.STAGE_WIN:
                {
                    eWORLD tempWorld = (eWORLD)questData.goalType;
                    string worldname = Localization.Get(tempWorld.ToString());
                    // QuestParser stores STAGE_WIN goalType2 one lower than its data file, so
                    // adding 1 shows the file's value again (file 3, stored 2, shown 3); dividing
                    // by 1 changes nothing.
                    sb.AppendFormat(basicString, questData.goal, worldname, questData.goalType2 / 1 + 1);
                }
                break;
            case eQUEST.TOWER_CLEAR:
                {
                    eWORLD tempWorld = (eWORLD)questData.goalType;
                    string worldname = Localization.Get(tempWorld.ToString());
                    // Float division keeps the fraction, so goal 25 shows 2.5.
                    sb.AppendFormat(basicString, questData.goal / 10f, worldname);
                }
                break;
            case eQUEST.ACTIVE_LEVELUP:
                {
                    sb.AppendFormat(basicString, questData.goal, questData.goalType);
                }
                break;
            case eQUEST.COMMANDER_SKILL:
                {
                    // For this type goal holds an eCOMMANDER_SKILL value, whose name is used as
                    // the localization key.
                    eCOMMANDER_SKILL tempSkill = (eCOMMANDER_SKILL)questData.goal;
                    string skillString = Localization.Get(tempSkill.ToString());
                    sb.AppendFormat(basicString, skillString);
                }
                break;
            case eQUEST.PVP_REALM:
                sb.AppendFormat(basicString, ZCV.m.pvpDataManager.GetRealmGradeStr(questData.goal));
                break;

            default:
                sb.AppendFormat(basicString, questData.goal);
                break;
        }
        return sb.ToString();
    }

    /// <summary>
    /// Daily titles take only the type: the key is the daily format filled with the type name, with
    /// "_NEW" appended for PVP when GameInfo.AmINewerThan returns true for "1.0.23".
    /// </summary>
    public static string GetLocalizedTitle_Daily(eQUEST questType)
    {
        StringBuilder sb = new StringBuilder();
        sb.Length = 0;
        sb.AppendFormat(MissionDailyScroll.STR_TITLE_FORMAT, questType.ToString());

        if (questType == eQUEST.PVP && GameInfo.AmINewerThan("1.0.23"))
        {
            sb.Append("_NEW");
        }

        return Localization.Get(sb.ToString());
    }
}
