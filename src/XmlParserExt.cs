/*
 * Component that wraps one ElementParserExt and exposes its key-based lookups. Initialize stores
 * the file name and starts StartParse. StartParse builds a fresh parser with the default element
 * and sub tag names, runs its load coroutine, then sets the ready flag and calls onParseDone.
 * Every lookup has an int overload that converts the number to a string key, so it reaches
 * elements keyed by position or by a numeric type value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/* 
 * 이 파서는 예전 파서의 기능을 확장한 버전이다.
 * <element_list> <element type=""> <sub param1="" param2="" /> </element> </element_list>
  ElementParser 에서는 1개의 element만 태그로 물리는 구조이지만
  이 파서는 여러개의 element 를 같이 쓸 수 있게 되었다.
 
 */
public class XmlParserExt : MonoBehaviour
{
	public delegate void ParseDone( XmlParserExt parser );

	protected ElementParserExt _infoParser;
	public ParseDone onParseDone;

	/// <summary>
	/// False while a parse is running. GetCount and GetKeys return 0 and null until it is true; the
	/// other lookups do not check it.
	/// </summary>
	protected bool _isReady = false;

	System.Text.StringBuilder _strXmlFileName = new System.Text.StringBuilder();

	public bool IsReady()
	{
		return _isReady;
	}

	public int GetCount()
	{
		int count = 0;
		if (true == _isReady && null != _infoParser)
			count = _infoParser.GetCount();

		return count;
	}

	public string[] GetKeys()
	{
		if( true == _isReady && null != _infoParser )
			return _infoParser.GetKeys();

		return null;
	}

	/// <summary>
	/// Example: 4 becomes "4", which matches an untyped fifth element or one with type="4".
	/// </summary>
	public int GetElementCount(int indexKey)
	{
		return GetElementCount(indexKey.ToString());
	}
	/// <summary>
	/// Reads _infoParser without a readiness check, as do the lookups below, so calling any of them
	/// before StartParse has created the parser throws NullReferenceException.
	/// </summary>
	public int GetElementCount(string strKey)
	{
		return _infoParser.GetElementCount(strKey);
	}

	/// <summary>
	/// 속성값 얻기.
	/// 속성값이란 <element_name itemType="item_gold" coinType="gold" desc="..그룹의 gold타입..."></element_name> 에서 desc 같은 것
	/// </summary>
	/// <param name="indexKey"></param>
	/// <param name="strAttrib"></param>
	/// <param name="defaultValue"></param> 
	/// <returns></returns>
	public string GetElementAttribute(int indexKey, string strAttrib, string defaultValue = "")
	{
		return _infoParser.GetElementAttribute(indexKey.ToString(), strAttrib, defaultValue);
	}
	public string GetElementAttribute(string strKey, string strAttrib, string defaultValue = "")
	{
		return _infoParser.GetElementAttribute(strKey, strAttrib, defaultValue);
	}

	public float GetFloatElementAttribute(int indexKey, string strAttrib, float defaultValue = 0.0f)
	{
		return _infoParser.GetFloatElementAttribute(indexKey.ToString(), strAttrib, defaultValue);
	}
	public float GetFloatElementAttribute(string strKey, string strAttrib, float defaultValue = 0.0f)
	{
		return _infoParser.GetFloatElementAttribute(strKey, strAttrib, defaultValue);
	}


	public int GetIntElementAttribute(int indexKey, string strAttrib, int defaultValue = 0)
	{
		return _infoParser.GetIntElementAttribute(indexKey.ToString(), strAttrib, defaultValue);
	}
	public int GetIntElementAttribute(string strKey, string strAttrib, int defaultValue = 0)
	{
		return _infoParser.GetIntElementAttribute(strKey, strAttrib, defaultValue);
	}

	public bool GetBoolElementAttribute(int indexKey, string strAttrib, bool defaultValue = false)
	{
		return _infoParser.GetBoolElementAttribute(indexKey.ToString(), strAttrib, defaultValue);
	}
	public bool GetBoolElementAttribute(string strKey, string strAttrib, bool defaultValue = false)
	{
		return _infoParser.GetBoolElementAttribute(strKey, strAttrib, defaultValue);
	}

	public List<Dictionary<string, string>> GetElementList(int indexKey)
	{
		return _infoParser.GetElementList(indexKey.ToString());
	}
	public List<Dictionary<string, string>> GetElementList(string strKey)
	{
		return _infoParser.GetElementList(strKey);
	}

	/// <summary>
	/// ElementCount만큼 getElementList()을 할 수 있고
	/// 각 ElementCount 인덱스로 찾아진 리스트속에 GetElementCount()만큼 속성리스트가 존재한다.
	/// 각 속성값을 얻어온다.
	/// </summary>
	/// <param name="indexKey"></param>
	/// <param name="index"></param> 
	/// <returns></returns>
	public Dictionary<string, string> GetElementAt(int indexKey, int index)
	{
		return _infoParser.GetElementAt(indexKey.ToString(), index);
	}
	public Dictionary<string, string> GetElementAt(string strKey, int index)
	{
		return _infoParser.GetElementAt(strKey, index);
	}

	/// <summary>
	/// 각 리스트의 인덱스의 위치에서 subkey 의 value를 얻어온다.
	/// </summary>
	/// <param name="indexKey"></param>
	/// <param name="index"></param>
	/// <param name="strSubKey"></param>
	/// <param name="defaultValue"></param> 
	/// <returns></returns>        
	public string GetValueAt(int indexKey, int index, string strSubKey, string defaultValue = "")
	{
		return _infoParser.GetValueAt(indexKey.ToString(), index, strSubKey, defaultValue);
	}
	public string GetValueAt(string strKey, int index, string strSubKey, string defaultValue = "")
	{
		return _infoParser.GetValueAt(strKey, index, strSubKey, defaultValue);
	}

	public int GetIntValueAt(int indexKey, int index, string strSubKey, int defaultValue = 0)
	{
		return _infoParser.GetIntValueAt(indexKey.ToString(), index, strSubKey, defaultValue);
	}
	public int GetIntValueAt(string strKey, int index, string strSubKey, int defaultValue = 0)
	{
		return _infoParser.GetIntValueAt(strKey, index, strSubKey, defaultValue);
	}

	public float GetFloatValueAt(int indexKey, int index, string strSubKey, float defaultValue = 0.0f)
	{
		return _infoParser.GetFloatValueAt(indexKey.ToString(), index, strSubKey, defaultValue);
	}
	public float GetFloatValueAt(string strKey, int index, string strSubKey, float defaultValue = 0.0f)
	{
		return _infoParser.GetFloatValueAt(strKey, index, strSubKey, defaultValue);
	}

	public bool GetBoolValueAt(int indexKey, int index, string strSubKey, bool defaultValue = false)
	{
		return _infoParser.GetBoolValueAt(indexKey.ToString(), index, strSubKey, defaultValue);
	}
	public bool GetBoolValueAt(string strKey, int index, string strSubKey, bool defaultValue = false)
	{
		return _infoParser.GetBoolValueAt(strKey, index, strSubKey, defaultValue);
	}

	public string GetFilename()
	{
		return _strXmlFileName.ToString();
	}
	public void SetFilename( string newFilename )
	{
		// Clearing Length first makes the new name replace the previous one.
		_strXmlFileName.Length = 0;
		_strXmlFileName.Append( newFilename );
	}



	public virtual void Initialize( string newFileName )
	{
		ZDebug.Assert(!string.IsNullOrEmpty(newFileName));

		// An empty name returns here without starting a parse, leaving IsReady as it was.
		if(string.IsNullOrEmpty(newFileName)) return;

		SetFilename(newFileName);

		StartCoroutine( StartParse() );
	}

	public virtual IEnumerator StartParse()
	{
		ZDebug.Assert(false == string.IsNullOrEmpty(_strXmlFileName.ToString()));

		// Cleared before the name check, so a StartParse call with no name leaves the component
		// not ready.
		_isReady = false;

		if(true == string.IsNullOrEmpty(_strXmlFileName.ToString())) yield break;

		// A new parser on each run discards earlier results instead of appending to them.
		_infoParser = new ElementParserExt();
		// Passing null selects the default element tag "element". The sub tag stays "sub" because
		// the third argument is omitted.
		_infoParser.Initialize( _strXmlFileName.ToString(), null );

		yield return StartCoroutine( _infoParser.StartParse() );
		// ElementParserExt sets isParseDone at the end of its own coroutine, so after a normal
		// parse this loop ends on its first check.
		while( false == _infoParser.isParseDone )
		{
			yield return new WaitForEndOfFrame();
		}

		_isReady = true;

		// Listeners run on the same frame the ready flag turns true, so they can read results at
		// once.
		if( null != onParseDone )
			onParseDone( this );
	}
}
