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

    public static IEnumerator Init()
    {
        HTTPOperation op = HTTP.Submit("activity/list", new WWWForm());
        yield return op;
        JsonData data = JsonUtils.GetJson(op.GetJsonData(), "data");
        mInstance.extDatas.Clear();
        if (data == null)
        {
            yield break;
        }
        foreach (string id in data.Keys)
        {
            ExtData ext = new ExtData();
            ext.open = JsonUtils.GetInt(data[id], "open", 0);
            mInstance.extDatas[id] = ext;
        }
    }

    public static bool HaveActivity(string id)
    {
        return mInstance.extDatas.ContainsKey(id);
    }
}
