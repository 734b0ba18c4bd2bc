using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

/// <summary>
/// Safe reads from server replies. Each getter works both as JsonUtils.GetInt(json, key, def)
/// and as json.GetInt(key, def). The default comes back when the node is null (a failed
/// request), is not an object, lacks the key, holds JSON null there, or holds a value that does
/// not convert. Conversions are lenient: numbers, numeric text and booleans all convert, and
/// values too big for an int are clamped.
/// </summary>
public static class JsonUtils
{
	/// <summary>The value under key, or null when there is none.</summary>
	public static JsonData GetJson(this JsonData json, string key)
	{
		if (json == null || key == null || !json.IsObject || !json.ContainsKey(key)) return null;
		return json[key];
	}

	public static int GetInt(this JsonData json, string key, int def = 0)
	{
		double value;
		if (!TryGetNumber(GetJson(json, key), out value)) return def;
		if (value >= int.MaxValue) return int.MaxValue;
		if (value <= int.MinValue) return int.MinValue;
		return (int)value;
	}

	public static long GetLong(this JsonData json, string key, long def = 0)
	{
		JsonData node = GetJson(json, key);
		if (node == null) return def;
		if (node.IsLong) return (long)node;
		if (node.IsInt) return (int)node;
		long parsed;
		if (node.IsString && long.TryParse((string)node, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed)) return parsed;
		double value;
		if (!TryGetNumber(node, out value)) return def;
		if (value >= long.MaxValue) return long.MaxValue;
		if (value <= long.MinValue) return long.MinValue;
		return (long)value;
	}

	public static float GetFloat(this JsonData json, string key, float def = 0f)
	{
		double value;
		return TryGetNumber(GetJson(json, key), out value) ? (float)value : def;
	}

	public static double GetDouble(this JsonData json, string key, double def = 0)
	{
		double value;
		return TryGetNumber(GetJson(json, key), out value) ? value : def;
	}

	public static bool GetBool(this JsonData json, string key, bool def = false)
	{
		JsonData node = GetJson(json, key);
		if (node == null) return def;
		if (node.IsBoolean) return (bool)node;
		if (node.IsString)
		{
			string s = ((string)node).Trim();
			if (s.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
			if (s.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
		}
		double value;
		return TryGetNumber(node, out value) ? value != 0 : def;
	}

	/// <summary>Text as is; numbers and booleans as their invariant text; objects and arrays as JSON.</summary>
	public static string GetString(this JsonData json, string key, string def = "")
	{
		JsonData node = GetJson(json, key);
		if (node == null) return def;
		if (node.IsString) return (string)node;
		if (node.IsInt) return ((int)node).ToString(CultureInfo.InvariantCulture);
		if (node.IsLong) return ((long)node).ToString(CultureInfo.InvariantCulture);
		if (node.IsDouble) return ((double)node).ToString(CultureInfo.InvariantCulture);
		if (node.IsBoolean) return (bool)node ? "true" : "false";
		return node.ToJson();
	}

	/// <summary>The items of the array under key; empty (never null) when it is missing or not an array.</summary>
	public static JsonDataArray GetArray(this JsonData json, string key)
	{
		JsonData node = GetJson(json, key);
		if (node == null || !node.IsArray) return new JsonDataArray(new JsonData[0]);
		return new JsonDataArray(ToArray(node));
	}

	/// <summary>The items of an array, or the values of an object; empty for null or a plain value.</summary>
	public static JsonData[] ToArray(this JsonData json)
	{
		if (json == null || !(json.IsArray || json.IsObject)) return new JsonData[0];
		List<JsonData> list = new List<JsonData>();
		for (int i = 0; i < json.Count; i++)
		{
			list.Add(json[i]);
		}
		return list.ToArray();
	}

	static bool TryGetNumber(JsonData node, out double value)
	{
		value = 0;
		if (node == null) return false;
		if (node.IsInt) { value = (int)node; return true; }
		if (node.IsLong) { value = (long)node; return true; }
		if (node.IsDouble) { value = (double)node; return true; }
		if (node.IsBoolean) { value = (bool)node ? 1 : 0; return true; }
		if (node.IsString)
		{
			string s = ((string)node).Trim();
			return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && !double.IsNaN(value);
		}
		return false;
	}
}
