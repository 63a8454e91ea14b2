/*
 * Loads in-app purchase product rows from an XML table into IAPItemData entries and a matching
 * array of product IDs. Initialize installs OnParseDone as the parse callback, and each finished
 * parse rebuilds both collections, which GetItemAt, GetItem and GetSKUList then read.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class IAPParser : XmlParser {
	private	List<IAPItemData> iapList = new List<IAPItemData>();
	/// <summary>
	/// Returns null for any index outside 0..Count-1 instead of throwing.
	/// </summary>
	public	IAPItemData	GetItemAt(int index) { if( index >= 0 && index < iapList.Count ) { return iapList[index];} return null; }
	
	/// <summary>
	/// Linear search that returns the first entry whose product ID compares equal, or null when
	/// none matches.
	/// </summary>
	public	IAPItemData	GetItem (string strProductID) {
		for( int i = 0; i < iapList.Count; i++ ) {
			if ( iapList[i].strProductID.CompareTo( strProductID ) == 0 ) {
				return iapList[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Filled in step with iapList, so skuList[i] is the product ID of iapList[i]. A parse with no
	/// rows keeps the earlier array, or null if none was ever built.
	/// </summary>
	private	string[]	skuList;
	public	string[]	GetSKUList( ) { return skuList;}
	
	public IAPParser() : base(){}

	public override void Initialize( string newFileName ) {
		// Assigned before base.Initialize is called, so the callback is in place for any parse
		// that call starts.
		onParseDone = OnParseDone;
		base.Initialize( newFileName );
	}

	private void OnParseDone( XmlParser parser )
	{
		iapList.Clear();
		if( GetCount() > 0 ) {
			skuList = new string[ GetCount() ];
			for( int i = 0; i < GetCount(); i++ ) {
				IAPItemData newItemData = new IAPItemData();
				newItemData.strProductID	= GetValueAt( i, StaticString.STR_KEY_TYPE, string.Empty );
				newItemData.price			= ZUtil.SetValueF (GetFloatValueAt( i, StaticString.STR_KEY_PRICE, 0f ));
				newItemData.priceInfo.count = ZUtil.SetValue (GetIntValueAt( i, StaticString.STR_KEY_COUNT, 0 ));
				newItemData.itemType		= ZUtil.ParseEnum<eITEM>( GetValueAt( i, "mainType", string.Empty ) );

				// The sub-type is parsed from the upper-cased product ID using the enum that
				// belongs to the main type. Any main type not listed falls back to eGENERAL.
				string strSubType = newItemData.strProductID.ToUpper();
				switch( newItemData.itemType ) {
				case eITEM.LICENSE:			newItemData.subType = (int)ZUtil.ParseEnum<eLICENSE>( strSubType );				break;
				case eITEM.MANUAL:			newItemData.subType = (int)ZUtil.ParseEnum<eMANUAL>( strSubType );				break;
				case eITEM.ADDON:			newItemData.subType = (int)ZUtil.ParseEnum<eADDON>( strSubType );				break;
				case eITEM.MATERIAL:		newItemData.subType = (int)ZUtil.ParseEnum<eMATERIAL>( strSubType );			break;
				case eITEM.COMMANDER_SKILL:	newItemData.subType = (int)ZUtil.ParseEnum<eCOMMANDER_SKILL>( strSubType );		break;
				case eITEM.GOLD:	newItemData.subType = (int)ZUtil.ParseEnum<eGOLD>( strSubType );		break;
				case eITEM.RUBY:	newItemData.subType = (int)ZUtil.ParseEnum<eRUBY>( strSubType );		break;
				case eITEM.RUN:	newItemData.subType = (int)ZUtil.ParseEnum<eRUN>( strSubType );		break;
				default:					newItemData.subType = (int)ZUtil.ParseEnum<eGENERAL>( strSubType );				break;
				}
				iapList.Add( newItemData );
				skuList[i] = newItemData.strProductID;
			}
		}		
	}	
}
