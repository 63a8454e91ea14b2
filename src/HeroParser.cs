/*
 * Extends the squad parser for heroes, which have one fixed squad and a star rating set from
 * outside rather than per-level values. OnParseDone reads the squad class and the hero active
 * skills from the main entry before handing off to the base. The overridden getters then return
 * those values whatever level is asked for.
 */
using UnityEngine;

public class HeroParser : SquadParser 
{
	//Hero Parser
	private eHEROSTAR _star;
	private System.Collections.Generic.List<eHEROACTIVESKILL> heroActiveSkill = new System.Collections.Generic.List<eHEROACTIVESKILL>();
	
	public System.Collections.Generic.List<eHEROACTIVESKILL> GetHeroActiveSkill() {
		return heroActiveSkill;
	}
	
	public override eSQUAD GetSquad(int level) {
		//level is useless actually.
		return squadInfo.squad;
	}
	
	public eHEROSTAR GetStar() {
		return _star;
	}
	
	public void SetStar(eHEROSTAR newStar) {
		_star = newStar;
	}
	
	/// <summary>
	/// Copies the current star onto the base result; a null result is passed through unchanged.
	/// </summary>
	public override SquadInfo GetSquadInfo(int level) {
		SquadInfo squadInfo = base.GetSquadInfo (level);
		
		//if exist.
		if(squadInfo != null) {
			squadInfo.star = _star;
		}
		
		return squadInfo;
	}
	
	/// <summary>
	/// Builds a fresh list on each call, casting each hero skill by its numeric value; the level
	/// argument is not used.
	/// </summary>
	public override System.Collections.Generic.List<eACTIVESKILL> GetActiveSkill(int level) {
		System.Collections.Generic.List<eACTIVESKILL> list = new System.Collections.Generic.List<eACTIVESKILL>();
		
		//eHEROACTIVESKILL to eACTIVESKILl (explicit cast)
		for(int i = 0; i < heroActiveSkill.Count; ++i) {
			list.Add((eACTIVESKILL)heroActiveSkill[i]);
		}
		
		return list;
	}
	
	protected override void OnParseDone(XmlParser parser) 
	{
		//If Hero
		if(GetCount() > 0) 
		{
			//0번째에서 가져옴..(ZCV.MAIN_INDEX)
			squadInfo.squad = ZUtil.ParseEnum<eSQUAD>(GetValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_CLASS, string.Empty));
			
			//Create enum hero active skill
			string[] tokens = ZUtil.GetSplitString(GetValueAt(ZCV.MAIN_INDEX, StaticString.STR_KEY_ACTIVE, string.Empty), ",");
			// Blank tokens are skipped rather than parsed as skills.
			for (int i = 0; i < tokens.Length; i++)
			{
				if(string.IsNullOrEmpty(tokens[i]) == false)
				{
					heroActiveSkill.Add(ZUtil.ParseEnum<eHEROACTIVESKILL>(tokens[i]));
				}
			}
		}
		
		//Send Done Message
		base.OnParseDone(parser);
	}
}
