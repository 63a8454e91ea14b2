/*
 * Parses XML shaped as <name_list><name type="..."><sub .../></name></name_list> into two maps
 * keyed per element. One map holds the element's own attributes; the other holds the attribute
 * dictionaries of its direct sub children, in document order. The key is the element's type
 * attribute, or its position among the matched elements when it has none. Initialize sets the
 * file, element and sub names. StartParse, run as a coroutine, loads a TextAsset from the data
 * asset bundle or else from Resources, fills both maps and sets isParseDone. Getters take a key
 * and, for sub rows, an index, and return defaults for unknown keys or attributes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/* 
 
 * 이 파서는 예전 파서의 기능을 확장한 버전이다.
 * <element_list> <element type=""> <sub param1="" param2="" /> </element> </element_list>
  ElementParser 에서는 1개의 element만 태그로 물리는 구조이지만
  이 파서는 여러개의 element 를 같이 쓸 수 있게 되었다.
 
 */

public class ElementParserExt
{
    const string DEFAULT_ELEMENT_NAME = "element";
    const string DEFAULT_SUB_NAME = "sub";


    public bool isParseDone;

    /// <summary>
    /// Stored exactly as passed, with no extension removed. Resources.Load receives it whole, and
    /// the bundle lookup uses only its file-name part.
    /// </summary>
    string _strFilename;
    string _strElementname;
    string _strSubname;

    /// <summary>
    /// Gets an entry only for elements that carry at least one attribute.
    /// </summary>
    Dictionary<string, Dictionary<string, string>> element_attribute_dict = new Dictionary<string, Dictionary<string, string>>();
    /// <summary>
    /// Gets an entry for every matched element, with an empty list when the element has no sub
    /// children. GetCount counts this map.
    /// </summary>
    Dictionary<string, List<Dictionary<string, string>>> element_dict = new Dictionary<string, List<Dictionary<string, string>>>();

    public string Filename
    {
        get { return _strFilename; }
        set { _strFilename = value; }
    }

    public string Elementname
    {
		get { return _strElementname; }
		set { _strElementname = value; }
    }

    public string Subname
    {
		get { return _strSubname; }
		set { _strSubname = value; }
    }

	public void Initialize(string filename, string elementName = null, string subName = null)
	{
		// A null filename keeps the previously set name.
		if (null != filename) { Filename = filename; }

		if (elementName != null) Elementname = elementName;
		else Elementname = DEFAULT_ELEMENT_NAME;

		if (subName != null) Subname = subName;
		else Subname = DEFAULT_SUB_NAME;
	}

    public IEnumerator StartParse()
    {
        if (null == _strFilename)
        {
            Debug.Log("Should init file name");
            yield break;
        }

        XmlDocument xmlDoc = new XmlDocument();

        yield return xmlDoc;

        //# local bundle 우선, 없으면 resource로드
        string fileName = Path.GetFileName(_strFilename);

        TextAsset textAsset = null;

        AssetBundle bundle = AssetBundleManager.GetAssetBundle(ASSETBUNDLE.DATA, 0);
        if (null == bundle)
        {
            textAsset = (TextAsset)Resources.Load(_strFilename, typeof(TextAsset));
            Debug.LogWarning("Ext LoadLocal _strFilename: " + _strFilename);
        }
        else
        {
            textAsset = bundle.Load(fileName, typeof(TextAsset)) as TextAsset;
            Debug.LogWarning("Ext Load update fileName: " + fileName);
        }

        // A missing asset or malformed text is logged here. Parsing continues on the empty
        // document, so both maps stay empty and isParseDone is still set.
        try
        {
            xmlDoc.Load(new System.IO.StringReader(textAsset.text));
        }
        catch
        {
            Debug.LogError("Ext xmlDoc Load Failed: " + fileName + " orgin : " + _strFilename);
        }

        string readNodeName = _strElementname + "_list/" + _strElementname;
        
        ParserElement(xmlDoc.SelectNodes(readNodeName));

        isParseDone = true;
    }

    private void ParserElement(XmlNodeList nodes)
    {
        for (int i = 0; i < nodes.Count; ++i)
        {
            XmlNode node = nodes[i];
            if (node.Name == _strElementname)
            {
                // Example: an untyped element third in the list gets key "2", while type="gold"
                // gives key "gold". The int overloads below turn 2 into "2" to reach such
                // positional keys.
                string _strKey = i.ToString();

                if (node.Attributes.Count > 0)
                {
                    Dictionary<string, string> _data_attr = new Dictionary<string, string>();
                    for (int j = 0; j < node.Attributes.Count; ++j)
                    {
                        _data_attr.Add(node.Attributes[j].Name, node.Attributes[j].Value);
                        if (0 == node.Attributes[j].Name.CompareTo("type"))
                            _strKey = node.Attributes[j].Value;
                    }
                    // This Add, and the one into element_dict below, throw ArgumentException when
                    // two elements resolve to the same key. That happens with two elements of the
                    // same type, or with type="0" on a later element after an untyped first one.
                    // The exception ends StartParse before isParseDone is set.
                    element_attribute_dict.Add(_strKey, _data_attr);
                }

                List<Dictionary<string, string>> _data_list = new List<Dictionary<string, string>>();

                for (int j = 0; j < node.ChildNodes.Count; ++j)
                {
                    XmlNode e = node.ChildNodes[j];
                    // Only direct children with the sub tag name count; text, comments and other
                    // tags are skipped.
                    if (e.Name == _strSubname)
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();

                        foreach (XmlAttribute n in e.Attributes)
                        {
                            dic[n.Name] = n.Value;
                        }

                        _data_list.Add(dic);
                    }
                }

                element_dict.Add(_strKey, _data_list);
            }
        }
    }

    public int GetCount()
    {
        return element_dict.Count;
    }

    /// <summary>
    /// Returns a copy, so changing the array leaves the map intact. The order follows Dictionary
    /// enumeration, which the type does not promise to match document order.
    /// </summary>
    public string[] GetKeys()
    {
        string[] _keys = new string[element_dict.Keys.Count];
        element_dict.Keys.CopyTo(_keys, 0);

        return _keys;
    }

    public string GetElementAttribute(string strKey, string strAttrib, string defaultValue = "")
    {
        string name = defaultValue;

        if (element_attribute_dict.ContainsKey(strKey))
        {
            Dictionary<string, string> _dict = element_attribute_dict[strKey];

            if (true == _dict.ContainsKey(strAttrib))
                name = _dict[strAttrib];
        }

        return name;
    }

    /// <summary>
    /// Trims the attribute and parses it with InvariantCulture, allowing thousands separators, so
    /// "1,500" gives 1500. An absent key or attribute yields an empty string that fails to parse
    /// and returns the default.
    /// </summary>
    public float GetFloatElementAttribute(string strKey, string strAttrib, float defaultValue = 0.0f)
    {
        float name = defaultValue;

        string str = GetElementAttribute(strKey, strAttrib, string.Empty).Trim();

        if (false == float.TryParse(str, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out name))
            name = defaultValue;

        return name;
    }

    public int GetIntElementAttribute(string strKey, string strAttrib, int defaultValue = 0)
    {
        int name = defaultValue;

        string str = GetElementAttribute(strKey, strAttrib, string.Empty).Trim();

        // Parses with the current culture and integer style only, so "2.0" falls back to the
        // default.
        if (false == int.TryParse(str, out name))
            name = defaultValue;

        return name;
    }

    public bool GetBoolElementAttribute(string strKey, string strAttrib, bool defaultValue = false)
    {
        bool name = defaultValue;

        string str = GetElementAttribute(strKey, strAttrib, string.Empty).Trim().ToLower();

        // The text is lowercased first. Six spellings mean true, only "false" and "f" mean false,
        // and anything else, such as "0" or "no", keeps defaultValue.
        if (str == "1" || str == "1f" || str == "1.0" || str == "1.0f" || str == "true" || str == "t")
            name = true;
        else if (str == "false" || str == "f" )
            name = false;

        return name;
    }

    /// <summary>
    /// An unknown key counts as zero sub rows rather than an error.
    /// </summary>
    public int GetElementCount(string strKey)
    {
        List<Dictionary<string, string>> _dictList = GetElementList(strKey);
        if (null != _dictList)
            return _dictList.Count;

        return 0;
    }

    /// <summary>
    /// Converts 3 to "3", which matches an untyped element at position 3 or any element whose type
    /// is "3".
    /// </summary>
    public List<Dictionary<string, string>> GetElementList(int indexKey)
    {
        return GetElementList(indexKey.ToString());
    }

    public List<Dictionary<string, string>> GetElementList(string strKey)
    {
        if (element_dict.ContainsKey(strKey))
        {
            return element_dict[strKey];
        }

        return null;
    }

    public Dictionary<string, string> GetElementAt(int indexKey, int subIndex)
    {
        return GetElementAt(indexKey.ToString(), subIndex);
    }

    /// <summary>
    /// An unknown key returns null, but an out-of-range subIndex reaches the list indexer, which
    /// throws ArgumentOutOfRangeException. So GetValueAt and its typed variants give defaults for
    /// missing keys and sub keys, but not for bad sub indexes.
    /// </summary>
    public Dictionary<string, string> GetElementAt(string strKey, int subIndex)
    {
        List<Dictionary<string, string>> _dictList = GetElementList(strKey);
        if (null != _dictList)
        {
            ZDebug.Assert(subIndex >= 0 && subIndex < _dictList.Count);

            return _dictList[subIndex];
        }

        return null;
    }

    public string GetValueAt(string strKey, int subIndex, string strSubkey, string defaultValue = "")
    {
        string name = defaultValue;
        Dictionary<string, string> thisItem = GetElementAt(strKey, subIndex);
        if (null != thisItem && true == thisItem.ContainsKey(strSubkey))
            name = thisItem[strSubkey];
        return name;
    }

    public float GetFloatValueAt(string strKey, int subIndex, string strSubkey, float defaultValue = 0.0f)
    {
        float name = defaultValue;

        // Same parsing as GetFloatElementAttribute, applied to one sub row's value.
        string str = GetValueAt(strKey, subIndex, strSubkey, string.Empty).Trim();

        if (false == float.TryParse(str, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out name))
            name = defaultValue;

        return name;
    }

    public int GetIntValueAt(string strKey, int subIndex, string strSubkey, int defaultValue = 0)
    {
        int num = defaultValue;

        string str = GetValueAt(strKey, subIndex, strSubkey, string.Empty).Trim();

        // Current-culture integer parse, as in GetIntElementAttribute.
        if (false == int.TryParse(str, out num))
            num = defaultValue;

        return num;
    }

    public bool GetBoolValueAt(string strKey, int subIndex, string strSubkey, bool defaultValue = false)
    {
        bool name = defaultValue;

        string str = GetValueAt(strKey, subIndex, strSubkey, string.Empty).Trim().ToLower();

        if (str == "1" || str == "1f" || str == "1.0" || str == "1.0f" || str == "true" || str == "t")
            name = true;
        else if (str == "false" || str == "f" )
            name = false;

        return name;
    }



    /// <summary>
    /// Compiled in only where UNITY_EDITOR is defined. It logs one block per key, listing each sub
    /// row as "(index) key: value, ".
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void PrintInfo()
    {
        if (false == isParseDone)
            return;

        Debug.Log("<<<< " + _strFilename + " PrintInfo");

        string str = string.Empty;

        foreach (KeyValuePair<string, List<Dictionary<string, string>>> item in element_dict)
        {
            string keyStr = item.Key;

            str = "[" + keyStr + "]\n";

            int _itemCount = GetElementCount(keyStr);
            for (int j = 0; j < _itemCount; ++j)
            {
                str += "(" + j + ") ";

                Dictionary<string, string> thisItem = GetElementAt(keyStr, j);

                foreach (KeyValuePair<string, string> subItem in thisItem)
                {
                    str += subItem.Key + ": " + subItem.Value + ", ";
                }

                str += "\n";
            }

            Debug.Log(str);

        }

        Debug.Log(_strFilename + " PrintInfo >>>>>");
    }
}
