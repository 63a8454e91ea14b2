/*
 * Static helpers used across the game: parsing delimited strings into trimmed strings, numbers,
 * enums and vectors; integer and float value transforms built on the fields a to d; loading
 * prefabs and spawning particles through Resources; typed reads from SimpleJson objects; time
 * stamp strings; and user name length checks. Every split helper goes through GetSplitString, so
 * its regex splitting and trimming apply to all of them. The string SpawnParticle overload sets
 * the static isGroundFlag, and the GameObject overload reads it and then clears it.
 */
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;
using SimpleJson;
using System;

public static class DateTimeExtensions
{
	public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
	{
	    // Goes back to the latest startOfWeek day, counting today, and drops the time. With Sunday
	    // as 0, a Wednesday with a Monday start gives diff 2, two days back; a Sunday gives -1,
	    // which becomes 6, six days back.
	    int diff = dt.DayOfWeek - startOfWeek;
	    if (diff < 0)
	    {
	        diff += 7;
	    }
	    return dt.AddDays(-1 * diff).Date;
	}
}

public class ZUtil : MonoBehaviour 
{
	/// <summary>
	/// a and b are the multipliers used by SetValue and GetValue; c and d are the scale and offset
	/// used by SetValueF and GetValueF.
	/// </summary>
	public static int		a 	= 1580030173;
	public static int		b 	= 59260789;
	
	public static float		c 	= 8808.03f;
	public static float		d 	= 19.31f;

	/// <summary>
	/// A name of 2 to 12 characters passes both IsTooShort and IsTooLong.
	/// </summary>
	private const int MIN_USER_NAME_LENGTH = 2;
	private const int MAX_USER_NAME_LENGTH = 12;


	/// <summary>
	/// Null or empty input gives an empty array. Regex.Split treats the delimiter as a pattern, so
	/// '.', '|' or '+' must be escaped to split on them literally. Pieces are trimmed, so "1, 2 ,3"
	/// gives "1", "2", "3".
	/// </summary>
	public static string[] GetSplitString(string strInput, string delimiter = ",")
    {
        if(string.IsNullOrEmpty(strInput))
        {
            return new string[0];
        }
        
        string[] strSplit = System.Text.RegularExpressions.Regex.Split(strInput, delimiter);
        for(int i = 0; i < strSplit.Length; ++i)
        {
            strSplit[i] = strSplit[i].Trim();
        }
        return strSplit;
    }
	
	public static int[] GetSplitInt(string strInput, string delimiter = ",")
    {
    	string[] strSplit = GetSplitString(strInput, delimiter);
        
        int[] intSplit = new int[strSplit.Length];
        
        for(int i = 0; i < strSplit.Length; ++i)
        {
            // int.TryParse writes 0 on failure, so "4,x,6" gives 4, 0, 6.
            int.TryParse(strSplit[i], out intSplit[i]);
        }
        
        return intSplit;
    }
	
	public static float[] GetSplitFloat(string strInput, string delimiter = ",")
    {
    	string[] strSplit = GetSplitString(strInput, delimiter);
        
        float[] floatSplit = new float[strSplit.Length];
        
        for(int i = 0; i < strSplit.Length; ++i)
        {
            // The invariant culture keeps '.' as the decimal point on any device locale; pieces
            // that fail to parse become 0.
            float.TryParse(strSplit[i], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out floatSplit[i]);
        }
        
        return floatSplit;
    }
	
	public static T[] GetSplitEnum<T>(string strInput, string delimiter = ",")  
	{
    	string[] strSplit = GetSplitString(strInput, delimiter);
        
        T[] enumSplit = new T[strSplit.Length];
        
        for(int i = 0; i < strSplit.Length; ++i)
        {
            enumSplit[i] = ParseEnum<T>(strSplit[i]);
		}
        
        return enumSplit;
    }

	/// <summary>
	/// Matching is case-insensitive. Any exception, such as one for an unknown name, is logged, and
	/// default(T) is returned, which is the value 0 for an enum.
	/// </summary>
	public static T ParseEnum<T>(string value)
	{
		T e = default(T);
		try
		{		
			e = (T) Enum.Parse(typeof(T), value, true);
		}
		catch
		{
			Debug.LogError("ParseEnum: " + value + " to " + e + " Error");
		}

		return e;
	}
	
	//Vector2
	public static Vector2 GetVector2WithBracket(string value)
	{
		// Drops the first and last characters without checking them, so "(1.5, 2)" becomes "1.5,
		// 2".
		return GetVector2(value.Substring(1, value.Length - 2));
	}
	
	public static Vector2 GetVector2(string value)
	{
		if(string.IsNullOrEmpty(value))
		{
			Debug.LogError("value length is not 2");
			return Vector2.zero;			
		}
				
		float[] list = GetSplitFloat(value, ",");
		ZDebug.Assert(list.Length == 2);		
		// The Vector3 converts implicitly to Vector2, dropping z.
		return new Vector3(list[0], list[1]);
	}
	
	//Vector3
	public static Vector3 GetVector3WithBracket(string value)
	{
		return GetVector3(value.Substring(1, value.Length - 2), ",");
	}
	
	public static Vector3 GetVector3(string value, string delimiter = ",")
	{
		if(string.IsNullOrEmpty(value))
		{			
			Debug.LogError("value length is not 3");
			return Vector3.zero;			
		}
				
		float[] list = GetSplitFloat(value, delimiter);
		ZDebug.Assert(list.Length == 3);		
		return new Vector3(list[0], list[1], list[2]);
	}
	
	public static string GetFormatString(int[] values, string delimiter = ",")
    {
      	string str = string.Empty;
        for(int i = 0; i < values.Length; ++i)
        {
            // Each value adds the delimiter, a space and the value. Substring(2) then cuts the
            // leading pair, so {1, 2} builds ", 1, 2" and returns "1, 2".
            str += delimiter + " " + values[i];
        }
		str = str.Substring(2); //',' and ' '
        return str;
    }

	// values encryption/decryption
	public static int SetValue(int numValue)
	{
		int res = 0;
		// The multiplication wraps on overflow in the default unchecked context, and the
		// int.MaxValue mask clears the sign bit. After negation, every stored value therefore lies
		// between -int.MaxValue and 0.
		res = (numValue * a) & int.MaxValue;
		res *= -1;
		return res;
	}

	public static int GetValue(int numValue)
	{
		int res = 0;
		// Undoes the sign first, then multiplies by b and masks the result to a non-negative
		// 31-bit value.
		res = numValue * -1;		
		res = (res * b) & int.MaxValue;
		return res;
	}

	// float values encryption/decryption
	public static float SetValueF(float numValue)
	{
		float res = 0;
		res = numValue * c + d;
		res *= -1;
		return res;
	}

	public static float GetValueF(float numValue)
	{
		float res = 0;
		// Subtracts d, divides by c and negates, then rounds to two decimals using Math.Round's
		// default midpoint-to-even rule.
		res = (numValue - d) / c;
		res *= -1;
		res = (float)System.Math.Round(res, 2);
		return res;
	}

	public static void SpawnParticle(Vector3 position, string strPrefab)
	{
		GameObject go = (GameObject) Resources.Load(strPrefab, typeof(GameObject));

		// Only these exact paths raise isGroundFlag, which puts the spawned particle on the
		// Foreground sorting layer.
		if(strPrefab == "cfx_as/CFXM3_Hit_SmokePuff_Ready" 
			|| strPrefab == "cfx_as/CFXM3_MagicAura_A_0523" 
			|| strPrefab == "cfx_as/CFXM_CircularLightWall_0523"
			|| strPrefab == "cfx_as/CFXM3_Hit_Ice_B_Ground_0520"
			|| strPrefab == "cfx_as/CFXM3_MagicAura_D_Runic_0523")
		{
			isGroundFlag = true;
		}  
		SpawnParticle(position, go);
	}

	private static bool isGroundFlag = false;
	
	public static void SpawnParticle(Vector3 position, GameObject particlePrefab)
	{
		if(particlePrefab == null)
		{
			return;
		}

		GameObject particleGo = (GameObject) Instantiate(particlePrefab);	
		particleGo.SetActive(true);
		
		if(isGroundFlag)
		{
			particleGo.renderer.sortingLayerName = "Foreground";
		}

		// Only the root and its direct children are activated and, when the flag is up, moved to
		// Foreground; deeper descendants keep their own state.
		for (int i = 0; i < particleGo.transform.childCount; ++i)
		{
			particleGo.transform.GetChild(i).gameObject.SetActive(true);

			if(isGroundFlag)
			{
				particleGo.transform.GetChild(i).gameObject.renderer.sortingLayerName = "Foreground";
			}
		}
		particleGo.transform.position = position;
		isGroundFlag = false;
	}
	
	public static GameObject MakePrefabObject(string strPrefab, Transform parent = null)
    {
        GameObject go = (GameObject) Resources.Load(strPrefab, typeof(GameObject));
		ZDebug.Assert(go != null, strPrefab); 

		GameObject retGO = (GameObject) Instantiate(LoadPrefabObject(strPrefab));

		if(parent != null)
		{
			retGO.transform.parent = parent;
		}		

        return retGO;
    }

	public static GameObject MakePrefabObject_Ex(string strPrefab, Transform parent = null)
	{
		GameObject go = (GameObject) Resources.Load(strPrefab, typeof(GameObject));
		
		GameObject retGO = null;
		// Unlike MakePrefabObject, this logs a missing prefab and returns null, so callers must
		// check the result.
		if(go != null)
		{
			retGO = (GameObject) Instantiate(LoadPrefabObject(strPrefab));
			
			if(parent != null)
			{
				retGO.transform.parent = parent;
			}			
		}
		else
		{
			Debug.LogError(strPrefab + " == null");
		}
		return retGO;
	}
	
	public static GameObject LoadPrefabObject(string strPrefab)
    {
        GameObject go = (GameObject) Resources.Load(strPrefab, typeof(GameObject));
		ZDebug.Assert(go != null, "prefab == null");
		return go;
    }
	
	public static bool IsRandSuccess(float checkValue, float maxValue = 100.0f)
	{
		// Random.Range with floats includes both ends, so draws lie in [1, maxValue]. A checkValue
		// of 30 with maxValue 100 succeeds about 29 times in 99, and a checkValue at or above
		// maxValue always succeeds.
		float randomValue = UnityEngine.Random.Range(1.0f, maxValue);
		
		if(randomValue <= checkValue)
		{
			return true;
		}
		return false;		
	}
	
	public static void SetLayerRecursively(GameObject obj, int newLayer)
    {
		if (null == obj)
		{
			return;
		}
		
		obj.layer = newLayer;
		
		foreach (Transform child in obj.transform)
		{
			if (null == child)
			{
				continue;
			}
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}
	
	public static string GetDescKey(string str)
	{
		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Length = 0;
		strBuilder.Append(str);
		strBuilder.Append(StaticString.STR_DESC_POST);
		return strBuilder.ToString();
	}
	
	public static string GetStatKey(string str)
	{
		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Length = 0;
		strBuilder.Append(str);
		strBuilder.Append(StaticString.STR_STAT_POST);
		return strBuilder.ToString();
	}
	
	public static int TryGetInt(string strKey, JsonObject jsonObj, int defaultValue = 0)
	{
		if(jsonObj.ContainsKey(strKey))
		{
			int retValue = defaultValue;
			// Convert.ToString lets JSON numbers stored as long or double parse the same way as
			// numeric strings. A missing key, or text such as "3.5", returns defaultValue.
			string str = Convert.ToString(jsonObj[strKey]);
			if(int.TryParse(str, out retValue))
			{
				return retValue;
			}
			return defaultValue;
		}
		return defaultValue;
	}
	
	public static float TryGetFloat(string strKey, JsonObject jsonObj, float defaultValue = 1.0f)
	{
		if(jsonObj.ContainsKey(strKey))
		{
			float retValue = defaultValue;
			string str = Convert.ToString(jsonObj[strKey]);
			// Parses with the current culture, and the default fallback is 1.0f.
			if(float.TryParse(str, out retValue))
			{
				return retValue;
			}
			return defaultValue;
		}
		return defaultValue;
	}
	
	public static bool TryGetBool(string strKey, JsonObject jsonObj, bool defaultValue = false)
	{
		if(jsonObj.ContainsKey(strKey))
		{
			bool retValue = defaultValue;
			string str = Convert.ToString(jsonObj[strKey]);
			// bool.TryParse accepts "true" or "false" in any letter case; a stored 1 or 0 gives
			// defaultValue.
			if(bool.TryParse(str, out retValue))
			{
				return retValue;
			}
			return defaultValue;
		}
		return defaultValue;
	}
	
	public static string TryGetString(string strKey, JsonObject jsonObj, string defaultValue = null)
	{
		if(jsonObj.ContainsKey(strKey))
		{
			// A key that holds null yields an empty string, since Convert.ToString of a null
			// object returns string.Empty; only a missing key gives defaultValue.
			return Convert.ToString(jsonObj[strKey]); 
		}
		return defaultValue;
	}
	
	public static string GetTimeString(bool isUTC = true)
	{
		DateTime dt = System.DateTime.UtcNow;
		if(!isUTC)
		{			
			dt = System.DateTime.Now;
		}		
		return ZUtil.GetTimeString(dt, true) ;		
	}
	
	public static string GetTimeString(DateTime dateTime, bool withMillisec = false)
	{
		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Length = 0;
		
		// Each field is padded to at least two digits, so month 3 gives "03" and the year keeps
		// all its digits, in the order year, month, day, '_', hour, minute, second. Milliseconds
		// of 100 or more add three digits, so the string length varies.
		strBuilder.AppendFormat("{0:00}", dateTime.Year);
		strBuilder.AppendFormat("{0:00}", dateTime.Month);
		strBuilder.AppendFormat("{0:00}", dateTime.Day);
		strBuilder.Append("_");
		strBuilder.AppendFormat("{0:00}", dateTime.Hour);
		strBuilder.AppendFormat("{0:00}", dateTime.Minute);
		strBuilder.AppendFormat("{0:00}", dateTime.Second);

		if(withMillisec)
		{
			strBuilder.AppendFormat("{0:00}", dateTime.Millisecond);
		}

		return strBuilder.ToString();
	}

	public static string GetTimeStringYYYYMMDD(DateTime dateTime)
	{
		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Length = 0;

		strBuilder.AppendFormat("{0:00}", dateTime.Year);
		strBuilder.AppendFormat("{0:00}", dateTime.Month);
		strBuilder.AppendFormat("{0:00}", dateTime.Day);

		return strBuilder.ToString();
	}

	public static DateTime GetDefaultDate()
	{
		return DateTime.ParseExact(StaticString.STR_DEFAULT_DATE, StaticString.STR_DATE_FORMAT_YYYYMMDD, null);
	}
	
	public static bool IsTooShort(string strUsername)
	{
		if(strUsername.Length < MIN_USER_NAME_LENGTH)
		{
			return true;
		}
		return false;
	}
	
	public static bool IsTooLong(string strUsername)
	{
		if(strUsername.Length > MAX_USER_NAME_LENGTH)
		{
			return true;
		}
		return false;
	}
	
}
