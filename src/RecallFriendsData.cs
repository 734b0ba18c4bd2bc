/*
 * Talks to the server's recall endpoints and keeps the result in the static data shared by every
 * instance, while the two counts belong to each instance. GetFriendsData must succeed first,
 * because ReCall, ReCallReward and UpdateData all write into data. A reply whose ret is not 0
 * stops the call: the list request then never invokes its callback, and the other two show the
 * network warning.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// Loads the friends that can be recalled (recall/list), sends recalls (recall/send) and claims the
/// reward boxes (recall/reward).
/// </summary>
public class RecallFriendsData
{
	public static RecallData data;
	public int notRecallCount;
	public int recalledCount;

	public void GetFriendsData(Action<RecallData> callback)
	{
		HTTP.Submit("recall/list", null, delegate(JsonData json) {
			if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
				return;
			data = new RecallData();
			data.isCall = JsonUtils.GetBool(json, "isCall");
			data.callReward = JsonUtils.GetInt(json, "callReward", 0);
			data.day = JsonUtils.GetInt(json, "day", 0);
			data.len = JsonUtils.GetInt(json, "len", 0);
			data.max = JsonUtils.GetInt(json, "max", 0);
			data.build = JsonUtils.GetInt(json, "build", 0);
			foreach (JsonData friend in JsonUtils.GetArray(json, "list"))
				data.friendsList.Add(Utils.Hash("uid", JsonUtils.GetString(friend, "uid"), "name", JsonUtils.GetString(friend, "name"), "siteuid", JsonUtils.GetString(friend, "siteuid")));
			ReadRewards(json);
			notRecallCount = data.friendsList.Count;
			recalledCount = JsonUtils.GetInt(json, "recalled", 0);
			callback(data);
		});
	}

	/// <summary>
	/// Replaces the whole reward array with one entry per element of the reply's rewards; each
	/// status (0, 1 or 2) goes straight into canReward.
	/// </summary>
	void ReadRewards(JsonData json)
	{
		JsonData[] rewards = JsonUtils.GetArray(json, "rewards");
		data.recallRewards = new RecallReward[rewards.Length];
		for (int i = 0; i < rewards.Length; i++)
		{
			data.recallRewards[i] = new RecallReward();
			data.recallRewards[i].canReward = JsonUtils.GetInt(rewards[i], "status", 0);
			data.recallRewards[i].items = JsonUtils.GetJson(rewards[i], "items");
		}
	}

	public IEnumerator ReCall(string uids, int selectAll, Action<bool, string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField("uids", uids);
		form.AddField("selectAll", selectAll);
		HTTPOperation operation = HTTP.Submit("recall/send", form);
		yield return operation;
		JsonData json = operation.GetJsonData();
		if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
		{
			NetUtils.BadNetwork();
			yield break;
		}
		data.isCall = true;
		// Keeps the old count when the reply carries no recalled value.
		recalledCount = JsonUtils.GetInt(json, "recalled", recalledCount);
		ReadRewards(json);
		callback(selectAll == 1, uids);
	}

	public IEnumerator ReCallReward(int index, Action<int, int> setStatus, Action done)
	{
		WWWForm form = new WWWForm();
		form.AddField("index", index);
		HTTPOperation operation = HTTP.Submit("recall/reward", form);
		yield return operation;
		JsonData json = operation.GetJsonData();
		if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
		{
			NetUtils.BadNetwork();
			// done is invoked on failure as well as on success.
			done();
			yield break;
		}
		// The box is marked claimed (2) only after the player's properties have been updated.
		yield return UserProperty.Update(JsonUtils.GetJson(json, "data")).WaitForCompletion();
		data.recallRewards[index].canReward = 2;
		setStatus(index, 2);
		done();
	}

	public void UpdateData(ArrayList uids)
	{
		// Walks backwards so RemoveAt does not shift entries not yet visited; each recalled uid
		// removed adds one to recalledCount, e.g. two matches raise 5 to 7.
		for (int i = data.friendsList.Count - 1; i >= 0; i--)
		{
			if (uids.Contains(((Hashtable)data.friendsList[i])["uid"]))
			{
				data.friendsList.RemoveAt(i);
				recalledCount++;
			}
		}
		notRecallCount = data.friendsList.Count;
	}
}
