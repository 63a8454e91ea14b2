/*
 * Data record pairing an active skill identifier with its level.
 */
using UnityEngine;


// 액티브 스킬 인포
public class ActiveSkillInfo : ZDataBase
{
    public eACTIVESKILL active;
    public int level;

    public ActiveSkillInfo()
    {
    }
}
