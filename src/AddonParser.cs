/*
 * Loads addon stats and prices from parsed XML rows into a dictionary keyed by eADDON, and answers
 * per-addon lookups from it. Initialize must run first: it hooks OnParseDone into the base parser,
 * and that handler builds one AddonData per row. Each getter asserts the addon is in range and
 * returns a default (zero or a fresh sPrice) for addons that no row defined.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddonData
{
	public float	power;
	public float	hp;
	public int		level;
	public sPrice	priceInfo;
	public int		sellprice;
}

public class AddonParser : XmlParser
{
	/// <summary>
	/// Filled only by OnParseDone, so it stays empty and every getter returns its default until
	/// parsing has finished.
	/// </summary>
	Dictionary<eADDON, AddonData>	addonDataDict = new Dictionary<eADDON, AddonData>();
	public AddonParser()
	{

	}
	
	public float GetAddonPower(eADDON addon)
	{
		ZDebug.Assert(addon >= 0 && addon <= eADDON.MAX, null);
		float tmpPower = 0;
		
		if (addonDataDict.ContainsKey(addon) == true)
			tmpPower = addonDataDict[addon].power;
		
		return tmpPower;
	}

	public float GetAddonHP(eADDON addon)
	{
		ZDebug.Assert(addon >= 0 && addon <= eADDON.MAX, null);
		float tmpVal = 0;
		
		if (addonDataDict.ContainsKey(addon) == true)
			tmpVal = addonDataDict[addon].hp;
		
		return tmpVal;
	}
	
	
	public int GetLevel(eADDON addon)
	{
		ZDebug.Assert(addon >= 0 && addon <= eADDON.MAX, null);
		int tmpLevel = 0;
		
		if (addonDataDict.ContainsKey(addon) == true)
			tmpLevel = addonDataDict[addon].level;
		
		return tmpLevel;
	}

	public sPrice GetPrice(eADDON addon)
	{
		ZDebug.Assert(addon >= 0 && addon <= eADDON.MAX, null);
		sPrice tmpPrice = new sPrice();
		if (addonDataDict.ContainsKey(addon) == true)
			tmpPrice = addonDataDict[addon].priceInfo;
		
		return tmpPrice;
	}

	public int GetSellprice(eADDON addon)
	{
		ZDebug.Assert(addon >= 0 && addon <= eADDON.MAX, null);
		int tmpPrice = 0;
		if (addonDataDict.ContainsKey(addon) == true)
			tmpPrice = addonDataDict[addon].sellprice;
		return tmpPrice;
	}

	/// <summary>
	/// Base initialization runs before the callback is assigned.
	/// </summary>
	public override void Initialize(string newFileName)
	{
		base.Initialize(newFileName);
		onParseDone = OnParseDone;
	}

	private void OnParseDone(XmlParser parser)
	{
		for (int i=0; i<GetCount(); ++i)
		{
			// A row whose addon is already present trips the assert, and Dictionary.Add below
			// would throw on the repeated key.
			eADDON addon = ZUtil.ParseEnum<eADDON>(GetValueAt(i, StaticString.STR_KEY_ADDON));
			
			ZDebug.Assert(addonDataDict.ContainsKey(addon) == false);
			
			AddonData addonData = new AddonData();
			
			addonData.power					= GetFloatValueAt(i, StaticString.STR_KEY_POWER);
			addonData.hp					= GetFloatValueAt(i, StaticString.STR_KEY_HP);
			addonData.level					= GetIntValueAt(i, StaticString.STR_KEY_LEVEL);

			// A positive gold value makes the price gold and the ruby column is ignored; otherwise
			// the ruby column is the price. For example, gold 0 and ruby 50 gives isGold false and
			// price 50.
			if (GetIntValueAt(i, StaticString.STR_KEY_GOLD) > 0)
			{
				addonData.priceInfo.isGold		= true;
				addonData.priceInfo.price		= GetIntValueAt(i, StaticString.STR_KEY_GOLD);
			}
			else
			{
				addonData.priceInfo.isGold	= false;
				addonData.priceInfo.price		= GetIntValueAt(i, StaticString.STR_KEY_RUBY);
			}
			
			addonData.sellprice	= ZUtil.SetValue(GetIntValueAt(i, StaticString.STR_KEY_SELLPRICE));

			addonDataDict.Add(addon, addonData);
		}
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void PrintInfoDetail()
	{
		Debug.LogWarning("<<<< " + gameObject.name + " PrintInfoDetail");
	}
}
