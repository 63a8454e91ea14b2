/*
 * Reads the license table. For each license key it stores cumulative slot probabilities, a minimum
 * level, a gold or ruby price, and, per squad type, a list of required materials with a purchase
 * price. OnParseDone appends one LicenseData per key, and the getters index that list by
 * (int)eLICENSE and the inner list by (int)eSQUADTYPE, so both orders must match the enums.
 * GetRandSlotCount draws a number and picks a slot count from the cumulative table.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

[System.Serializable]
public class MaterialValue {
	public	eMATERIAL	material;
	public	int			count;
	public	int			purchasePrice;
	public MaterialValue() {
		// eMATERIAL.MAX marks a value with no material assigned.
		material				= eMATERIAL.MAX;
		count					= 0;
		purchasePrice			= 0;
	}
	
	public MaterialValue( eMATERIAL material_, int count_, int purchasePrice_ ) {
		material				= material_;
		count					= count_;
		purchasePrice			= purchasePrice_;
	}
}

[System.Serializable]
public class LicenseData {
	/// <summary>
	/// Cumulative percentages built in OnParseDone; the last entry is asserted to be 100.
	/// </summary>
	public	float[]					slotProbability;
	public	int						minLevel		= 1;
	public	sPrice					priceInfo; 
	public	List<List<MaterialValue>> materialList = new List<List<MaterialValue>>(); // 타입별로

}

public class LicenseParser : XmlParserExt  {
    private	List<LicenseData>		licenseDataList = new List<LicenseData>();

	public	int						GetMinLevel( eLICENSE whatType ) { return licenseDataList[(int)whatType].minLevel; }

	public		sPrice		GetPrice( eLICENSE whatType ) { return licenseDataList[ (int)whatType ].priceInfo; }
	public	List<MaterialValue>		GetMaterialList( eLICENSE whatType, eSQUADTYPE squadType ) { return licenseDataList[ (int)whatType ].materialList[(int)squadType]; }
	/// <summary>
	/// Every MaterialValue of a squad type carries the same purchasePrice, so the MAIN_INDEX entry
	/// gives that squad's price.
	/// </summary>
	public	int						GetPurchasePrice( eLICENSE whatType, eSQUADTYPE squadType ) { return licenseDataList[ (int)whatType ].materialList[(int)squadType][ZCV.MAIN_INDEX].purchasePrice;}
	public	float[]					GetSlotProbability( eLICENSE whatType )	{ return licenseDataList[ (int)whatType ].slotProbability; }
	
	/// <summary>
	/// Returns the 1-based position of the first cumulative bound above the draw. With bounds 10,
	/// 30, 60, 100 and a draw of 45, index 2 matches and 3 is returned. A draw not below any bound
	/// returns 0.
	/// </summary>
	public	int						GetRandSlotCount( eLICENSE whatType ) {
		int slotCount = 0;
		float prob = UnityEngine.Random.Range(0.0f,100.0f);
		for( int i = 0; i < licenseDataList[ (int)whatType ].slotProbability.Length; i++ ) {
			if( prob < licenseDataList[ (int)whatType ].slotProbability[ i ] ) {
				slotCount = i + 1;
				break;
			}	
		}
		Debug.Log( "GetRandSlotCount: " + slotCount + ", prob: " + prob );	
		return slotCount;
	}
	
	public LicenseParser() : base() {}

	public override void Initialize( string newFileName ) {
		onParseDone = OnParseDone;
		base.Initialize( newFileName );
	}

	private	void	OnParseDone( XmlParserExt parser ) {
		if ( parser.GetCount() > 0 ) {
            // The old list is cleared only when the parse produced rows; an empty parse leaves the
            // previous data in place.
            licenseDataList.Clear();
			string[] strKeyArray = parser.GetKeys();
			ZDebug.Assert( strKeyArray != null );
			for ( int i = 0; i < strKeyArray.Length; i++ ) {
				string elementKey = strKeyArray[ i ];

				// Entries are appended in key order rather than placed by whatType, so the Nth key
				// must be the Nth eLICENSE value for the getters to find it.
				eLICENSE whatType = ZUtil.ParseEnum< eLICENSE >( elementKey );
                LicenseData licenseData = new LicenseData();

				// SlotProbability
				float[] floatArray = ZUtil.GetSplitFloat( GetElementAttribute( elementKey, StaticString.STR_KEY_SLOT_PROB, string.Empty ), "," );
				ZDebug.Assert( floatArray.Length == 4 );
				licenseData.slotProbability = new float[ floatArray.Length ];
				float sumValue = 0.0f;
				// Turns per-slot percentages into running totals; for example 10, 20, 30, 40
				// becomes 10, 30, 60, 100.
				for ( int j = 0; j < floatArray.Length; j++ ) {
					sumValue += floatArray[ j ];
					licenseData.slotProbability[ j ] = sumValue;
				}
				ZDebug.Assert( sumValue == 100.0f );

				licenseData.minLevel		= GetIntElementAttribute( elementKey, StaticString.STR_KEY_LEVEL, 1 );
				ZDebug.Assert( licenseData.minLevel > 0 );

				string strSlotPro = GetElementAttribute( elementKey, StaticString.STR_KEY_SLOT_PROB, string.Empty );
				// A positive gold attribute makes the price gold. Otherwise the ruby attribute is
				// used, defaulting to 0.
				if ( GetIntElementAttribute( elementKey, StaticString.STR_KEY_GOLD, 0 ) > 0 ) {
                    licenseData.priceInfo.isGold    = true;
                    licenseData.priceInfo.price = GetIntElementAttribute( elementKey, StaticString.STR_KEY_GOLD, 0 );
				} else {
                    licenseData.priceInfo.isGold    = false;
                    licenseData.priceInfo.price = GetIntElementAttribute( elementKey, StaticString.STR_KEY_RUBY, 0 );
				}

				List< Dictionary< string, string > > squadElementList = GetElementList( elementKey );
				if ( squadElementList != null && squadElementList.Count > 0 ) {
					for ( int j = 0; j < squadElementList.Count; j++ ) {
						Dictionary< string, string > elementDic = squadElementList[ j ];
                        int squadElement = (int)ZUtil.ParseEnum<eSQUADTYPE>( elementDic[ StaticString.STR_KEY_TYPE ] );
                        // The assert ties list position to eSQUADTYPE, since GetMaterialList
                        // indexes materialList by that enum.
                        ZDebug.Assert( j == squadElement );
						int[] counts = ZUtil.GetSplitInt( elementDic[ StaticString.STR_KEY_COUNT ], "," );
						eMATERIAL[] materials	= ZUtil.GetSplitEnum< eMATERIAL >( elementDic[ StaticString.STR_KEY_MATERIAL ], "," );
                        int purchasePrice = 0;
                        // An unparseable price leaves purchasePrice at 0, which the assert below
                        // flags.
                        int.TryParse( elementDic[ StaticString.STR_KEY_PRICE ], out purchasePrice );
 						ZDebug.Assert( counts.Length == materials.Length );
						ZDebug.Assert( purchasePrice != 0 );
                        
						List< MaterialValue > materialValue = new List<MaterialValue>();
						// Counts and materials are paired by position, and each pair becomes one
						// MaterialValue.
						for ( int n = 0; n < counts.Length; n++ ) {
							MaterialValue tmpMaterialValue = new MaterialValue( materials[ n ], counts[ n ], purchasePrice );					
							materialValue.Add( tmpMaterialValue );
						}
                        licenseData.materialList.Add( materialValue );
					}
				}

				licenseDataList.Add( licenseData );
			}
		}
	}	

	/// <summary>
	/// Calls to this method are removed from builds that do not define UNITY_EDITOR.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void PrintInfoDetail() {
		Debug.LogWarning("<<<< " + gameObject.name + " PrintInfoDetail");
		for ( int i = 0; i < licenseDataList.Count; i++ ) {
			LicenseData licenseData = licenseDataList[ i ];
			string strDebug = i + ") ";
			strDebug += "minLevel: ";
			strDebug +=  licenseData.minLevel;
			strDebug += ", slot: ";
			for ( int j = 0; j < licenseData.slotProbability.Length; j++ ) {
				strDebug += licenseData.slotProbability[j].ToString();
				strDebug += ", ";
			}

			strDebug += "isGold: ";
			strDebug +=  licenseData.priceInfo.isGold;
			strDebug += ": ";
			strDebug +=  licenseData.priceInfo.price;		

			for ( int j = 0; j < licenseData.materialList.Count; j++ ) {
				List< MaterialValue > materialValueArray = licenseData.materialList[ j ];
				strDebug += "ReqMaterial: ";
				for ( int k = 0; k < materialValueArray.Count; k++ ) {
					MaterialValue materialValue = materialValueArray[ k ];
					strDebug += materialValue.material;
					strDebug += ": ";
					strDebug +=  materialValue.count;
				}
			}
			Debug.Log( strDebug );
		}
	}
}
