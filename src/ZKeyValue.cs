/*
 * Keeps string settings in memory as text, on two levels. ZClassKeyValue groups ZKeyValue tables
 * under section names, and each ZKeyValue maps keys to string values. Typed setters store numbers
 * and booleans through ToString. Typed getters parse them back with TryParse and return the
 * default when the key is absent or the text does not parse. Calls made without a section name use
 * the section named by DEFAUT_CLASS. ToString writes each section as a bracketed name followed by
 * key=value lines.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class ZClassKeyValue {

	/// <summary>
	/// This section is used by every overload that takes no strClass argument.
	/// </summary>
	static public readonly string DEFAUT_CLASS = "class";
	
	Dictionary<string, ZKeyValue> classKeyValue = new Dictionary<string, ZKeyValue>();
	
	public ZClassKeyValue () {
	}

    public virtual void SaveData(OnNetCompleteDelegate onComplete = null) {
    }
    
    public virtual void LoadData(OnNetCompleteDelegate onComplete = null) {
    }

	//-----------------------------------------------------------------------------//
	public void SetValue(string strKey, string strValue ) {
		SetValue(DEFAUT_CLASS, strKey, strValue);
	}

	public void SetIntValue(string strKey, int newValue ) {
		SetValue(DEFAUT_CLASS, strKey, newValue.ToString());
	}
	
	public void SetFloatValue(string strKey, float newValue ) {
		SetValue(DEFAUT_CLASS, strKey, newValue.ToString());
	}

	public void SetBoolValue(string strKey, bool newValue ) {
		SetValue(DEFAUT_CLASS, strKey, newValue.ToString());
	}

	public string GetValue(string strKey, string defaultValue = null) {
		return GetValue(DEFAUT_CLASS, strKey, defaultValue);
	}

	public int GetIntValue(string strKey, int defaultValue = 0) {
		return GetIntValue(DEFAUT_CLASS, strKey, defaultValue);
	}

	public float GetFloatValue(string strKey, float defaultValue = 1) {
		return GetFloatValue(DEFAUT_CLASS, strKey, defaultValue);
	}

	public bool GetBoolValue(string strKey, bool defaultValue = false) {
		return GetBoolValue(DEFAUT_CLASS, strKey, defaultValue);
	}

	//-----------------------------------------------------------------------------//
	public void SetValue(string strClass, string strKey, string strValue ) {
		// A section is created on its first write. Getters on an unknown section return the
		// default without adding one.
		if(!classKeyValue.ContainsKey(strClass)) {
			classKeyValue[strClass] = new ZKeyValue();
		}

		classKeyValue[strClass].SetValue(strKey, strValue);
	}

	public void SetIntValue(string strClass, string strKey, int newValue ) {
		SetValue(strClass, strKey, newValue.ToString());
	}
	
	public void SetFloatValue(string strClass, string strKey, float newValue ) {
		SetValue(strClass, strKey, newValue.ToString());
	}

	public void SetBoolValue(string strClass, string strKey, bool newValue ) {
		SetValue(strClass, strKey, newValue.ToString());
	}

	public string GetValue(string strClass, string strKey, string defaultValue = null) {
		string strValue = defaultValue;
				
		if(classKeyValue.ContainsKey(strClass)) {
			strValue = classKeyValue[strClass].GetValue(strKey, defaultValue);
		}
		
		return strValue;
	}

	public int GetIntValue(string strClass, string strKey, int defaultValue = 0) {
		int value = defaultValue;

		// The default is passed down as text, so a missing key parses back to the default. For
		// example, with a default of 3, a stored "abc" fails TryParse and returns 3, and a missing
		// key yields "3" and then 3.
		if(!int.TryParse(GetValue(strClass, strKey, defaultValue.ToString()), out value)) {
			value = defaultValue;
		}
		
		return value;
	}

	/// <summary>
	/// When no default is given, float lookups fall back to 1, not 0.
	/// </summary>
	public float GetFloatValue(string strClass, string strKey, float defaultValue = 1) {
		float floatValue = defaultValue;

		if(!float.TryParse(GetValue(strClass, strKey, defaultValue.ToString()), out floatValue)) {
			floatValue = defaultValue;
		}

		return floatValue;
	}


	public bool GetBoolValue(string strClass, string strKey, bool defaultValue = false) {
		bool boolValue = defaultValue;

		// bool.ToString writes "True" or "False", and bool.TryParse reads these back regardless of
		// case.
		if(!bool.TryParse(GetValue(strClass, strKey, defaultValue.ToString()), out boolValue)) {
			boolValue = defaultValue;
		}

		return boolValue;
	}

	public override string ToString() {
		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Length = 0;

		// Sections appear in the dictionary's enumeration order, which is not guaranteed to match
		// insertion order.
		foreach(KeyValuePair<string, ZKeyValue> pair in classKeyValue) {
			strBuilder.Append("[");
			strBuilder.Append(pair.Key);
			strBuilder.Append("]\n");
			// pair.Value has the static type ZKeyValue, so this call reaches ZKeyValue's own
			// ToString.
			strBuilder.Append(pair.Value.ToString());
			strBuilder.Append("\n\n");
		}

		return strBuilder.ToString();
	}
}

public class ZKeyValue {
	Dictionary<string, string> keyValue = new Dictionary<string, string>();
	
	public ZKeyValue () {
	}

    public virtual void SaveData(OnNetCompleteDelegate onComplete = null) {
    }
    
    public virtual void LoadData(OnNetCompleteDelegate onComplete = null) {
    }

	//-----------------------------------------------------------------------------//
	public void SetValue(string strKey, string strValue ) {
		// Assigning through the indexer adds or overwrites, so setting a key twice keeps the last
		// value. A null key throws.
		keyValue[strKey] = strValue;
	}

	public void SetIntValue(string strKey, int newValue ) {
		SetValue(strKey, newValue.ToString());
	}
	
	public void SetFloatValue(string strKey, float newValue ) {
		SetValue(strKey, newValue.ToString());
	}

	public void SetBoolValue(string strKey, bool newValue ) {
		SetValue(strKey, newValue.ToString());
	}

	public string GetValue(string strKey, string defaultValue = null) {
		string strValue = defaultValue;
				
		// On a miss, TryGetValue sets strValue to null, so the default has to be assigned again
		// here.
		if(!keyValue.TryGetValue(strKey, out strValue)) {
			strValue = defaultValue;
		}
		
		return strValue;
	}

	public int GetIntValue(string strKey, int defaultValue = 0) {
		int value = defaultValue;

		if(!int.TryParse(GetValue(strKey, defaultValue.ToString()), out value)) {
			value = defaultValue;
		}
		
		return value;
	}

	public float GetFloatValue(string strKey, float defaultValue = 1) {
		float floatValue = defaultValue;

		if(!float.TryParse(GetValue(strKey, defaultValue.ToString()), out floatValue)) {
			floatValue = defaultValue;
		}

		return floatValue;
	}


	public bool GetBoolValue(string strKey, bool defaultValue = false) {
		bool boolValue = defaultValue;

		if(!bool.TryParse(GetValue(strKey, defaultValue.ToString()), out boolValue)) {
			boolValue = defaultValue;
		}

		return boolValue;
	}

	/// <summary>
	/// Declared without override, so it hides object.ToString and is reached only through a
	/// ZKeyValue-typed reference.
	/// </summary>
	public string ToString() {
		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Length = 0;

		foreach(KeyValuePair<string, string> pair in keyValue) {
			strBuilder.Append(pair.Key);
			strBuilder.Append("=");
			strBuilder.Append(pair.Value);
			strBuilder.Append("\n");
		}

		return strBuilder.ToString();
	}
}
