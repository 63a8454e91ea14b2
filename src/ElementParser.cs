/*
 * Loads one XML text and turns each element named by Elementname, read from directly under its
 * "<name>_list" root, into an attribute dictionary, one per element in document order. Initialize
 * must run first to set the file and element names. StartParse then runs as a coroutine and reads
 * either bytes handed to a ZFileLoader LoadFile callback, or a TextAsset from the data asset
 * bundle or from Resources. Callers wait for isParseDone and then read rows by index through typed
 * getters, which fall back to a default on any missing or unparsable value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using System.Xml;
using System.Text;
using System;

public class ElementParser
{
    const string DEFAULT_ELEMENT_NAME = "element";

    /// <summary>
    /// Set only after ParserElement has run. On the isLoadCDN path it is set inside the load
    /// callback, and it stays false if that callback delivers null or empty bytes.
    /// </summary>
    public bool isParseDone;

    /// <summary>
    /// Keeps the name as passed, extension included, and is used only for the isLoadCDN load.
    /// _strFilename holds the same name without the extension for bundle and Resources lookups.
    /// </summary>
    string _strFullFilename;
    protected string _strFilename;
    string _strElementname;

    /// <summary>
    /// Never cleared, so running StartParse again on the same instance appends a second copy of
    /// every row.
    /// </summary>
    List<Dictionary<string, string>> element_list = new List<Dictionary<string, string>>();

    public string strFilename
    {
        get { return _strFilename; }
        set { _strFilename = value; }
    }

    public string Elementname
    {
        get { return _strElementname; }
        set { _strElementname = value; }
    }

    public virtual void Initialize(string filename, string elementName = null)
    {
        if (null != filename)
        {
            _strFullFilename = filename;

            // Example: "Data/stage.xml" has extension ".xml", which is cut from its last
            // occurrence to give "Data/stage". A name with no extension is kept as is, and a null
            // filename leaves both stored names unchanged.
            System.Text.StringBuilder strExt = new System.Text.StringBuilder(System.IO.Path.GetExtension(filename));
            if (false == string.IsNullOrEmpty(strExt.ToString()))
                filename = filename.Remove(filename.LastIndexOf(strExt.ToString()));
            
            strFilename = filename;
        }

        if (elementName != null)
            Elementname = elementName;
        else
            Elementname = DEFAULT_ELEMENT_NAME; 
    }

    public IEnumerator StartParse( bool isLoadCDN = false )
    {
        if (null == _strFilename)
        {
            Debug.Log("Should init file name");
            yield break;
        }

        XmlDocument xmlDoc = new XmlDocument();

        // Yielding a plain object makes Unity resume the coroutine on the next frame, before any
        // loading starts.
        yield return xmlDoc;

        if (true == isLoadCDN)
        {
            // CDN 다운받아서 파싱
            ZFileLoader.m.LoadFile(_strFullFilename, delegate(string strFile, byte[] bytes)
            {
                // Parsing happens inside this callback, so isParseDone marks completion, not the
                // end of this coroutine.
                if (bytes != null && bytes.Length > 0)
                {
                    string strFileData = Encoding.UTF8.GetString(bytes);
                    xmlDoc.Load(new System.IO.StringReader(strFileData));
                    Debug.LogWarning("xmlDoc Load from www: " + _strFilename);

                    ParserElement(ref xmlDoc);

                    isParseDone = true;
                }
            });
        }
        else
        {
            // local bundle 우선, 없으면 resource로드
            string fileName = Path.GetFileName(_strFilename);

            TextAsset textAsset = null;

            // The data bundle wins whenever it exists. The bundle is searched by bare file name
            // ("Data/stage" becomes "stage"), while Resources gets the full path without
            // extension.
            AssetBundle bundle = AssetBundleManager.GetAssetBundle(ASSETBUNDLE.DATA, 0);
            if (null == bundle)
                textAsset = (TextAsset)Resources.Load(_strFilename, typeof(TextAsset));
            else
                textAsset = bundle.Load(fileName, typeof(TextAsset)) as TextAsset;

            // A missing asset makes textAsset.text throw, which lands in this catch just like a
            // malformed file. Parsing then runs on the empty document, giving zero rows with
            // isParseDone still set.
            try
            {
                xmlDoc.Load(new System.IO.StringReader(textAsset.text));
            }
            catch
            {
                Debug.LogError("xmlDoc Load Failed: " + _strFilename);
            }

            ParserElement(ref xmlDoc);

            isParseDone = true;
        }
    }

    protected virtual void ParserElement(ref XmlDocument xmlDoc)
    {
        // Example: Elementname "monster" gives "monster_list/monster", evaluated from the document
        // node, so only <monster> children of a <monster_list> root are read.
        string readNodeName = _strElementname + "_list/" + _strElementname;

        XmlNodeList nodes = xmlDoc.SelectNodes(readNodeName);

        for (int i = 0; i < nodes.Count; ++i)
        {
            XmlNode node = nodes[i];
            if (node.Name == _strElementname)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();

                foreach (XmlAttribute n in node.Attributes)
                {
                    dic[n.Name] = n.Value;
                }

                element_list.Add(dic);
            }
        }
    }

    public int GetCount()
    {
        return element_list.Count;
    }

    public Dictionary<string, string> GetObjectAt(int index)
    {
        ZDebug.Assert(index >= 0 && index < element_list.Count);

        Dictionary<string, string> thisItem = null;

        // An out-of-range index returns null, so the getters below return their defaults instead
        // of throwing.
        if (index >= 0 && index < element_list.Count)
            thisItem = element_list[index];

        return thisItem;
    }

    public string GetValueAt(int index, string strKey, string defaultValue = "")
    {
        string name = defaultValue;

        Dictionary<string, string> thisItem = GetObjectAt(index);
        if (null != thisItem && true == thisItem.ContainsKey(strKey))
            name = thisItem[strKey];

        return name;
    }

    public float GetFloatValueAt(int index, string strKey, float defaultValue = 0.0f)
    {
        float name = defaultValue;

        // A missing value arrives as an empty string, which fails to parse and yields the default.
        // InvariantCulture with AllowThousands reads "1,234.5" as 1234.5 whatever the device
        // locale.
        string str = GetValueAt(index, strKey, string.Empty).Trim();

        if (false == float.TryParse(str, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out name))
            name = defaultValue;

        return name;
    }

    public int GetIntValueAt(int index, string strKey, int defaultValue = 0)
    {
        int num = defaultValue;

        string str = GetValueAt(index, strKey, string.Empty).Trim();

        // Unlike the float getter, this uses the current culture and integer style only, so "3.0"
        // or "1,000" falls back to the default.
        if (false == int.TryParse(str, out num))
            num = defaultValue;

        return num;
    }

    public bool GetBoolValueAt(int index, string strKey, bool defaultValue = false)
    {
        bool name = defaultValue;

        string str = GetValueAt(index, strKey, string.Empty).Trim().ToLower();

        // Only these six spellings give true, and only "false" or "f" give false. Anything else,
        // including "0", returns defaultValue, so "0" with a default of true yields true.
        if (str == "1" || str == "1f" || str == "1.0" || str == "1.0f" || str == "true" || str == "t")
            name = true;
        else if (str == "false" || str == "f")
            name = false;

        return name;
    }

    /// <summary>
    /// Calls to this method compile only where UNITY_EDITOR is defined, and it logs nothing until
    /// parsing has finished.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void PrintInfo()
    {
        if (false == isParseDone)
            return;

        Debug.Log("<<<< " + _strFilename + " PrintInfo");

        for(int i = 0; i < element_list.Count; ++i)
        {
            string str = i + ") ";

            Dictionary<string, string> thisItem = GetObjectAt(i);
            
            foreach( KeyValuePair<string, string> item in thisItem )
            {
                str += item.Key + ": " + item.Value + ", ";
            }

            Debug.Log(str);        
        }

        Debug.Log(_strFilename + " PrintInfo >>>>>");
    }
}
