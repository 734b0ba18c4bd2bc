/*
 * Holds a player's combat counters parsed from one JSON object: attacks made, steals made and
 * times being attacked or stolen from. Money totals are 64-bit.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using LitJson;
using UnityEngine.UI;

public struct StatisticsData
{
	public int damageTimes;
	public int destroyTimes;
	public int fireTimes;
	public Int64 fireGet;
	public int stealSucTimes;

	public int stealFailTimes;
	public int stealTimes;
	public Int64 stealGet;				

	public int damagedTimes;
	public int destroyedTimes;

	public int defensedTimes;
	public int StoledTimes;

	/// <summary>
	/// Reads each field by key, passing 0 as the default. A null json only logs and leaves every
	/// field as it was. Because this is a struct, calling Parse on a copy fills only that copy.
	/// </summary>
	public void Parse(JsonData json)
	{
		if (json == null)
		{
			Debug.Log ("[StatisticsData] Json is null");
			return;
		}

		fireTimes       = JsonUtils.GetInt(json, "attack_total",  0);
		damageTimes     = JsonUtils.GetInt(json, "attack_damage",  0);
		destroyTimes    = JsonUtils.GetInt(json, "attack_destroy",  0);
		fireGet         = JsonUtils.GetLong(json, "attack_money",  0);

		stealTimes      = JsonUtils.GetInt(json, "steal_total",  0);
		stealSucTimes   = JsonUtils.GetInt(json, "steal_succ",  0);
		stealFailTimes  = JsonUtils.GetInt(json, "steal_fail",  0);
		stealGet        = JsonUtils.GetLong(json, "steal_money",  0);

		defensedTimes   = JsonUtils.GetInt(json,  "attacked_defense",  0);
		damagedTimes    = JsonUtils.GetInt(json,  "attacked_damage",  0);
		destroyedTimes  = JsonUtils.GetInt(json,  "attacked_destroy",  0);
		StoledTimes     = JsonUtils.GetInt(json,  "stealed_total",  0);
	}
}
