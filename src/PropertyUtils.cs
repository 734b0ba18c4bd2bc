using System.Collections.Generic;
using LitJson;

/// <summary>
/// Display texts of the player's properties (money, diamond, tili, fish, heart, tongjiling,
/// speaker, summon, dungeongun, vip, pet), from the language keys "Property.&lt;key&gt;" (name),
/// "Property.&lt;key&gt;.shop" (amount pattern, {0} = amount), "Property.&lt;key&gt;.desc" (shop
/// description) and "Property.&lt;key&gt;.quickBuy" (quick buy description).
/// </summary>
public static class PropertyUtils
{
	/// <summary>The name, e.g. "Hearts"; an unknown key comes back as itself.</summary>
	public static string PropertyName(string key)
	{
		string textKey = "Property." + key;
		return Language.ContainsKey(textKey) ? Language.GetText(textKey) : key;
	}

	/// <summary>A pattern for an amount, e.g. "{0} Hearts".</summary>
	public static string PropertyName4Shop(string key)
	{
		string textKey = "Property." + key + ".shop";
		return Language.ContainsKey(textKey) ? Language.GetText(textKey) : "{0} " + PropertyName(key);
	}

	/// <summary>The description in the shop; the "vip" one is a pattern with two arguments.</summary>
	public static string GetDescribe4Shop(string key)
	{
		string textKey = "Property." + key + ".desc";
		return Language.ContainsKey(textKey) ? Language.GetText(textKey) : PropertyName(key);
	}

	/// <summary>The description in the quick buy window (plain text, no pattern).</summary>
	public static string GetDescrbe4QuickBuy(string key)
	{
		string textKey = "Property." + key + ".quickBuy";
		return Language.ContainsKey(textKey) ? Language.GetText(textKey) : PropertyName(key);
	}

	/// <summary>
	/// A reward as text, e.g. {"money": 1000, "summon": 2} as "1,000 Coins, 2 Summon Stones".
	/// Amounts under "properties" and in arrays of rewards are included; other values are skipped.
	/// </summary>
	public static string GetText(JsonData reward)
	{
		List<string> parts = new List<string>();
		Collect(reward, parts);
		return string.Join(", ", parts.ToArray());
	}

	static void Collect(JsonData reward, List<string> parts)
	{
		if (reward == null) return;
		if (reward.IsArray)
		{
			for (int i = 0; i < reward.Count; i++)
			{
				Collect(reward[i], parts);
			}
			return;
		}
		if (!reward.IsObject) return;
		foreach (string key in reward.Keys)
		{
			JsonData value = reward[key];
			if (value == null) continue;
			if (value.IsObject || value.IsArray)
			{
				if (key == "properties") Collect(value, parts);
				continue;
			}
			if (!(value.IsInt || value.IsLong || value.IsDouble)) continue;
			parts.Add(string.Format(PropertyName4Shop(key), Utils.FormatNum(JsonUtils.GetLong(reward, key, 0))));
		}
	}
}
