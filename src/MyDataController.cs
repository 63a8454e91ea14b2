/*
 * Generic base for data controllers that keep a list of T and store it under strPrefKey through
 * the network layer. LoadData and SaveData keep the caller's delegate and start a get or set
 * request. The reply arrives in OnGetValueComplete, OnSetValueComplete or the matching error
 * handler, which reports SUCCESS or FAIL to the delegate once and then clears it.
 */
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using System;

public class MyDataController< T >: ZDataManagerBase {
	protected	T					myOneData;
	protected	List < T >			myDataList;
	protected	int					maxSlotCount = 0;

	public	int			Count 				{ get { return myDataList.Count; } }
	public	virtual	int			GetCount()			{ return myDataList.Count; }	
	public	virtual	int			GetMaxCount()		{ return maxSlotCount; }
	public	virtual	void		SetMaxCount( int newMax )	{ maxSlotCount = newMax; }

	/// <summary>
	/// Null entries are refused with false; anything else is appended, duplicates included.
	/// </summary>
	public	virtual	bool		Add( T newData )				{ 
		Debug.Log( "ADD");	
		if( newData == null ) {
			return false;
		}
		
		myDataList.Add( newData ); 
		return true;
	}
	
	/// <summary>
	/// Out-of-range indexes trip the assert and then return false without changing the list.
	/// </summary>
	public	virtual	bool		RemoveAt( int index )				{ 
		ZDebug.Assert( index >= 0 && index < myDataList.Count ); 
		if( index >= 0 && index < myDataList.Count  ) {
			myDataList.RemoveAt( index ); 
			return true;
		}
		return false;				
	}	
	
	public	virtual	T			GetData( int index )			{ 
		ZDebug.Assert( index >= 0 && index < myDataList.Count ); 
		if( index >= 0 && index < myDataList.Count  ) {
			return myDataList[ index ]; 
		}
		// Out of range yields default(T), which is null for class types.
		return default(T);				
	}


	public MyDataController() : base(){}

	public override void Initialize( ZNetData newNetData ) {
		base.Initialize( newNetData );
		LoadData(null);
	}                            

	public override void FirsttimeLoad() {
		// Writes this controller's ToString() output under strPrefKey, so an empty store receives
		// an initial value.
		SaveData(null);
	}   

	public override void LoadData(OnNetCompleteDelegate onComplete = null)
	{
		onCompleteLoad = onComplete;
		GetNetworkData( strPrefKey );
	}
	
	public override void SaveData(OnNetCompleteDelegate onComplete = null)
	{
		onCompleteSave = onComplete;
		SetNetworkData( strPrefKey, ToString() );
	}

	protected	override	void	Parse( string strData ) {
		myDataList.Clear();
		// If deserialization returns null, the list stays empty.
		T[] dataArray = JsonReader.Deserialize< T[] >( strData );
		if ( dataArray != null ) {
			for ( int i = 0; i < dataArray.Length; i++ ) {
				myDataList.Add( dataArray[ i ] );
			}
		}
	}
	
	public	override	void	OnGetValueComplete( SimpleJson.JsonObject result ) {
		Debug.Log( "OnGetValueComplete: " + strPrefKey + ": " + result );
		if( result.ContainsKey( StaticString.STR_DATA_TIME ) ) {
			dataTime	= System.DateTime.ParseExact( ZUtil.TryGetString( StaticString.STR_DATA_TIME, result, null ), StaticString.STR_DATE_FORMAT, null );
		}

		string strData = null;
		if ( result.ContainsKey( strPrefKey ) ) {			
			strData = ZUtil.TryGetString( strPrefKey, result, null );
		}

		// No stored value means first use: FirsttimeLoad writes an initial value, and the load is
		// still reported as SUCCESS.
		if ( string.IsNullOrEmpty( strData ) ) {			
			// if first time call with no data, start default save
			FirsttimeLoad();
		} else {
			Parse( strData );
		}
		isReady = true;
		if ( onCompleteLoad != null ) {
			onCompleteLoad( eNETCODE.SUCCESS );
		}			
		onCompleteLoad = null;
	}
	
	public	override void	OnGetValError( SimpleJson.JsonObject result ) {
		Debug.LogError("OnGetValError: " + strPrefKey);	

		if ( onCompleteLoad != null ) {
			onCompleteLoad( eNETCODE.FAIL );
		}
		onCompleteLoad = null;	
		// After the delegate is told FAIL, the failure is also passed to ZCV.NetDataError.
		ZCV.NetDataError();
	}

	public	override void	OnSetValueComplete( SimpleJson.JsonObject result ) {
		Debug.Log( "OnSetValueComplete: " + strPrefKey );
		if ( onCompleteSave != null ) {
			onCompleteSave( eNETCODE.SUCCESS );
		}			
		onCompleteSave = null;
	}

	public	override void	OnSetValError( SimpleJson.JsonObject result ) {
		Debug.LogError( "OnSetValError: " + strPrefKey ); 
		if ( onCompleteSave != null ) {
			onCompleteSave( eNETCODE.FAIL );
		}			
		onCompleteSave = null;		
		ZCV.NetDataError();
	}
}
