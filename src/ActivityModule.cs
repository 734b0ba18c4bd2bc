using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The activities the server has on, each with its extra settings (e.g. the island the dungeon
/// opens at). Loaded at start-up.
/// </summary>
public class ActivityModule
{
    public class ExtData
    {
        public int open;
    }

    public static ActivityModule mInstance = new ActivityModule();

    public Dictionary<string, ExtData> extDatas = new Dictionary<string, ExtData>();

    /// <summary>Each activity's button data: content, seconds left (remain_time, 0 for none) and the notice and permanent flags.</summary>
    public Dictionary<string, ActData> actDatas = new Dictionary<string, ActData>();

    public static IEnumerator Init()
    {
        HTTPOperation op = HTTP.Submit("activity/list", new WWWForm());
        yield return op;
        JsonData data = JsonUtils.GetJson(op.GetJsonData(), "data");
        mInstance.extDatas.Clear();
        mInstance.actDatas.Clear();
        if (data == null)
        {
            yield break;
        }
        foreach (string id in data.Keys)
        {
            ExtData ext = new ExtData();
            ext.open = JsonUtils.GetInt(data[id], "open", 0);
            mInstance.extDatas[id] = ext;
            ActData act = new ActData();
            act.id = id;
            act.content = JsonUtils.GetString(data[id], "content");
            act.notice = JsonUtils.GetBool(data[id], "notice");
            act.permanent = JsonUtils.GetBool(data[id], "permanent");
            act.needShowRemain = JsonUtils.GetLong(data[id], "remain_time") > 0;
            act.endTime = DateTime.Now.AddSeconds(JsonUtils.GetLong(data[id], "remain_time"));
            mInstance.actDatas[id] = act;
        }
    }

    public static bool HaveActivity(string id)
    {
        return mInstance.extDatas.ContainsKey(id);
    }
}
