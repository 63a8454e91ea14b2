/*
 * Carries one skill's numbers, with condition starting at MAX until set, and adds them to the base
 * JSON as a nested object of strings under "SkillData". Level is not written.
 */
using UnityEngine;

public class SkillData : ZDataBase
{
  public int skillIndex;
  public int level;
  public eCONDITION condition;
  public float damage;
  public float sec;
  public float value;
  public float range;
  public float cooltime;

  public SkillData()
  {
    condition = eCONDITION.MAX;
  }

  public override SimpleJSON.JSONClass ToJson()
  {
    SimpleJSON.JSONClass resutlJson = base.ToJson();

    SimpleJSON.JSONClass skillJson = new SimpleJSON.JSONClass();
    skillJson["skillIndex"] = skillIndex.ToString();
    skillJson["condition"] = condition.ToString();
    skillJson["damage"] = damage.ToString();
    skillJson["sec"] = sec.ToString();
    skillJson["value"] = value.ToString();
    skillJson["range"] = range.ToString();
    skillJson["cooltime"] = cooltime.ToString();

    resutlJson["SkillData"] = skillJson;

    return resutlJson;
  }

  /// <summary>
  /// Copies the condition and the five float values only; skillIndex and level keep their current
  /// values on this object.
  /// </summary>
  public void Copy(SkillData rh)
  {
    this.condition = rh.condition;
    this.damage = rh.damage;
    this.sec = rh.sec;
    this.value = rh.value;
    this.range = rh.range;
    this.cooltime = rh.cooltime;
  }
}
