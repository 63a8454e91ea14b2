/*
 * Loads per-level material requirements for manuals and holds a fixed list of catalyst materials.
 * ManualParser.OnParseDone turns each table row into a list of ReqItemInfo. GetReqMaterial looks a
 * level up in that list, and GetPurchasePrice works out the level from tier and skill level.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ManualInfo {
}

public class ManualParser : XmlParser {
	private	List< List< ReqItemInfo > >		manualInfoList = new List< List< ReqItemInfo > >( );

	/// <summary>
	/// Level L reads list index L-1, which holds table row L because OnParseDone starts at row 1.
	/// Returns null before the parser is ready or when the level is out of range.
	/// </summary>
	public	List< ReqItemInfo >				GetReqMaterial( int level ) { int index = level - 1; if( IsReady() && index >= 0 && index < manualInfoList.Count ) { return manualInfoList[ index ]; } return null; }
	/// <summary>
	/// The level is tier times ten plus skill level, so tier 2 with skill 3 reads level 23. The
	/// price comes from that level's MAIN_INDEX entry.
	/// </summary>
	public	int									GetPurchasePrice( int tierLevel, int activeSkillLevel ) { int level = (tierLevel * 10) + activeSkillLevel; return GetReqMaterial( level )[ZCV.MAIN_INDEX].purchasePrice; }

	public ManualParser() : base() {}

	public override void Initialize( string newFileName ) {
		base.Initialize( newFileName );
		onParseDone = OnParseDone;
	}
	
	public void OnParseDone( XmlParser parser ) {
		// Row 0 is never read, and row 1 becomes list index 0.
		for ( int level = 1; level < GetCount(); level++ ) {
			List< ReqItemInfo > reqItemList = new List< ReqItemInfo >();

			string mat = GetValueAt( level, StaticString.STR_KEY_MATERIAL, string.Empty );
			eMATERIAL[] materials	= ZUtil.GetSplitEnum< eMATERIAL >( GetValueAt( level, StaticString.STR_KEY_MATERIAL, string.Empty ), "," );

			int[] counts			= ZUtil.GetSplitInt( GetValueAt( level, StaticString.STR_KEY_COUNT, string.Empty ), "," );
            int purchasePrice = GetIntValueAt( level, StaticString.STR_KEY_PRICE, 0 );

			ZDebug.Assert( materials.Length == counts.Length, "materials.Length != counts.Length" );

			ZDebug.Assert( materials.Length > 0 && counts.Length > 0, "Length > 0" );
			for ( int i = 0; i < materials.Length; i++ ) {
				ReqItemInfo reqItemInfo = new ReqItemInfo();
				reqItemInfo.itemIndex	= (int)materials[ i ];
				ZDebug.Assert( reqItemInfo.itemIndex >= 0 && reqItemInfo.itemIndex < 10 );
				reqItemInfo.count			= counts[ i ];
                // Every requirement in a row shares that row's purchase price.
                reqItemInfo.purchasePrice = purchasePrice;
    			ZDebug.Assert( reqItemInfo.count > 0 );
				reqItemList.Add( reqItemInfo );
			}
			manualInfoList.Add( reqItemList );
		}
	}
}

public static class MaterialInfo {
	public	static	eMATERIAL[] MATERIAL_CATALYST = new eMATERIAL[] {	eMATERIAL.DRAGON_SCALE, eMATERIAL.ADAMANTINE_SHELL, 
		eMATERIAL.ELVEN_CHARM, eMATERIAL.BLOODY_SHIV, 
		eMATERIAL.MYSTICAL_TOME, eMATERIAL.DIVINE_ROSARY }; 
	/// <summary>
	/// Linear search of the six catalyst materials.
	/// </summary>
	public	static	bool	IsCatalyst( eMATERIAL checkValue ) {
		bool retValue = false;
		for ( int i = 0; i < MATERIAL_CATALYST.Length; i++ ) {
			if ( checkValue == MATERIAL_CATALYST[ i ] ) {
				retValue = true;
				break;
			}
		}
		return retValue;
	}
}
