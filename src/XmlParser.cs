/*
 * Component that wraps one ElementParser. Initialize stores the file name and starts StartParse,
 * which builds a fresh parser, runs its coroutine and waits until isParseDone. It then sets the
 * ready flag and calls onParseDone. The value getters forward to that parser.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class XmlParser : MonoBehaviour
{
	public delegate void ParseDone( XmlParser parser );

    protected ElementParser _infoParser;
    public ParseDone onParseDone;

    protected bool _isReady = false;

    System.Text.StringBuilder _strXmlFileName = new System.Text.StringBuilder();

	public bool IsReady()
	{
		return _isReady;
	}

    /// <summary>
    /// Only GetCount checks readiness. The value getters below call _infoParser directly, and it
    /// stays null until StartParse has run.
    /// </summary>
    public int GetCount()
    {
        int count = 0;
        if (true == _isReady && null != _infoParser)
            count = _infoParser.GetCount();

        return count;
    }

    public string GetValueAt( int index, string strKey, string defaultValue = "" )
    {
        return _infoParser.GetValueAt( index, strKey, defaultValue );
    }

    public int GetIntValueAt( int index, string strKey, int defaultValue = 0 )
    {
        return _infoParser.GetIntValueAt( index, strKey, defaultValue );
    }

    public float GetFloatValueAt( int index, string strKey, float defaultValue = 0.0f )
    {
        return _infoParser.GetFloatValueAt( index, strKey, defaultValue );
    }

    public bool GetBoolValueAt( int index, string strKey, bool defaultValue = false )
    {
        return _infoParser.GetBoolValueAt( index, strKey, defaultValue );
    }
    
	public string GetFilename()
	{
		return _strXmlFileName.ToString();
	}
    public void SetFilename( string newFilename )
    {
        // Setting Length to 0 empties the builder, so the new name replaces the old one.
        _strXmlFileName.Length = 0;
        _strXmlFileName.Append( newFilename );
    }

	public virtual void Initialize( string newFileName ) 
	{
		ZDebug.Assert(!string.IsNullOrEmpty(newFileName));

		if(string.IsNullOrEmpty(newFileName)) return;

		SetFilename(newFileName);

		StartCoroutine( StartParse() );
	}

	public virtual IEnumerator StartParse(bool isLoadCDN = false)
	{
		ZDebug.Assert(false == string.IsNullOrEmpty(_strXmlFileName.ToString()));

		_isReady = false;

		if(true == string.IsNullOrEmpty(_strXmlFileName.ToString())) yield break;

		_infoParser = new ElementParser();
		_infoParser.Initialize( _strXmlFileName.ToString(), null );
		
		yield return StartCoroutine( _infoParser.StartParse(isLoadCDN) );

		// This wait matters for the isLoadCDN path, where parsing happens in a load callback
		// rather than inside the inner coroutine. If that load delivers no bytes, the flag never
		// turns true and onParseDone is never called.
		while( false == _infoParser.isParseDone )
		{
			yield return new WaitForEndOfFrame();
		}

		_isReady = true;

		if( null != onParseDone )
			onParseDone( this );
	}
}
