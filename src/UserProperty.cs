using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Changes the player's balances. Update sets totals from a server reply; Add, AddEnergy, AddMoney
/// and AddMoneyAndEnergy add amounts. The change is applied at once, when the call is made, so it
/// holds even if nobody waits; the returned object takes the optional Type and Settings of the
/// change, and WaitForCompletion gives a coroutine that ends at once.
///
/// Keys (at the top level of the JsonData or under "properties"): money, diamond,
/// tili (Global.wheelData.energy), fish (fishCount), heart, tongjiling (wantedCount), speaker,
/// summon, dungeongun (shell), vip. Money, diamond and speaker fire their change events through
/// UserData's setters.
/// </summary>
public class UserProperty
{
	static readonly string[] Keys = { "money", "diamond", "tili", "fish", "heart", "tongjiling", "speaker", "summon", "dungeongun", "vip" };

	UserPropertyType type = UserPropertyType.Normal;
	bool isShow = true;
	bool isAnimation = true;

	/// <summary>Sets the totals found in the reply (a server reply holds totals).</summary>
	public static UserProperty Update(JsonData json)
	{
		UserProperty property = new UserProperty();
		property.Apply(json, false);
		property.Apply(JsonUtils.GetJson(json, "properties"), false);
		return property;
	}

	/// <summary>Adds the amounts found in the JsonData, e.g. {"heart": 5}.</summary>
	public static UserProperty Add(JsonData json)
	{
		UserProperty property = new UserProperty();
		property.Apply(json, true);
		property.Apply(JsonUtils.GetJson(json, "properties"), true);
		return property;
	}

	public static UserProperty AddEnergy(int energy)
	{
		UserProperty property = new UserProperty();
		property.Set("tili", energy, true);
		return property;
	}

	public static UserProperty AddMoney(long money)
	{
		UserProperty property = new UserProperty();
		property.Set("money", money, true);
		return property;
	}

	public static UserProperty AddMoneyAndEnergy(long money, int energy)
	{
		UserProperty property = new UserProperty();
		property.Set("money", money, true);
		property.Set("tili", energy, true);
		return property;
	}

	public UserProperty Type(UserPropertyType type)
	{
		this.type = type;
		return this;
	}

	/// <summary>Whether the change should be shown, and animated, by the screens that show it.</summary>
	public UserProperty Settings(bool isShow, bool isAnimation)
	{
		this.isShow = isShow;
		this.isAnimation = isAnimation;
		return this;
	}

	/// <summary>A coroutine that ends at once: the change is already applied.</summary>
	public IEnumerator WaitForCompletion()
	{
		yield break;
	}

	void Apply(JsonData json, bool add)
	{
		if (json == null || !json.IsObject) return;
		for (int i = 0; i < Keys.Length; i++)
		{
			if (json.ContainsKey(Keys[i]))
			{
				Set(Keys[i], JsonUtils.GetLong(json, Keys[i], 0), add);
			}
		}
	}

	void Set(string key, long value, bool add)
	{
		UserData user = Global.userData;
		if (user == null) return;
		switch (key)
		{
			case "money":
				user.money = add ? user.money + value : value;
				break;
			case "diamond":
				user.diamond = Total(user.diamond, value, add);
				break;
			case "tili":
				if (Global.wheelData != null) Global.wheelData.energy = Total(Global.wheelData.energy, value, add);
				break;
			case "fish":
				user.fishCount = Total(user.fishCount, value, add);
				break;
			case "heart":
				user.heart = Total(user.heart, value, add);
				break;
			case "tongjiling":
				user.wantedCount = Total(user.wantedCount, value, add);
				break;
			case "speaker":
				user.speaker = Total(user.speaker, value, add);
				break;
			case "summon":
				user.summon = Total(user.summon, value, add);
				break;
			case "dungeongun":
				user.shell = Total(user.shell, value, add);
				break;
			case "vip":
				user.vip = Total(user.vip, value, add);
				break;
		}
	}

	static int Total(int current, long value, bool add)
	{
		long total = add ? current + value : value;
		if (total > int.MaxValue) return int.MaxValue;
		if (total < int.MinValue) return int.MinValue;
		return (int)total;
	}
}
