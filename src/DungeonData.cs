/*
 * Keeps the client's copy of a shared boss dungeon in step with the server. `Request` runs as a
 * coroutine and posts one `Classify` action through `HTTP.Submit`. It records per action whether a
 * request is in flight and what return code came back, and it passes the reply to `Parse` only
 * when `ret` is 0. `Parse` writes into the one static `DungeonDataBase`. `ParseWebsocket` applies
 * pushed attack and over messages to that same object: it merges damage into `damageList` and
 * re-sorts the list. Callers poll `IsRequesting` and `GetRequestReturn` after starting `Request`.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Mutable state shared through the static `DungeonData.dataBase` property. The `entrance` reply
/// fills `id`, `totalHp` and `remainHp`. `joinId`, `joinTotalHp` and `joinRemainHp` track the
/// dungeon that `create` or `join` selected, and `attack` and `inviteList` requests use it.
/// </summary>
public class DungeonDataBase
{
    public int NeedGuide = 0;
    public string id = string.Empty;
    public int totalHp =0;
    public int remainHp = 0;
    public int joinTotalHp = 0;
    public int joinRemainHp = 0;
    public int shellNumEveryDay;
    public int freeSummonNum = 0;
    public int freeSummonEveryDay = 0;
    public long freeSummonGetTimeRemain = 0;
    public string joinId = string.Empty;
    public int summonConsume = 0;
    /// <summary>
    /// `shellNum` and `summonNum` hold no value of their own. They read and write
    /// `Global.userData`, so every assignment to them in `Parse` changes the shared user data.
    /// </summary>
    public int shellNum { get { return Global.userData.shell; } set { Global.userData.shell = value; } }
    public int summonNum { get { return Global.userData.summon; } set { Global.userData.summon = value; } }
    public int bossStatus = 0;
    public int hasReward = 0;
    public bool hasInvite = false;
    public long expireTime = 0;
    public long remainTime = 0;
    public long remainWeakTime = 0;
    /// <summary>
    /// Filled by `entrance`, by `attack` replies and by websocket over messages. Each writer
    /// overwrites individual fields of this one object and never replaces the object.
    /// </summary>
    public DungeonRewardPushInfo DungeonRewardPush = new DungeonRewardPushInfo();
    public DungeonEnterAttackInfo attackInfo = new DungeonEnterAttackInfo();
    public DungeonGetReward claimReward = new DungeonGetReward();
    public List<DungeonDamageInfo> damageList = new List<DungeonDamageInfo>();
    public List<DungeonFriendsInfo> friendsInfo = new List<DungeonFriendsInfo>();
    public List<DungeonRewardInfoItem> rewardInfo = new List<DungeonRewardInfoItem>();
    public List<DungeonFriendInviteInfoItem> friendsInviteInfo = new List<DungeonFriendInviteInfoItem>();
}

/// <summary>
/// Attack tuning values that only the `entrance` reply fills, from its `attack_info` object.
/// </summary>
public class DungeonEnterAttackInfo
{
    public int minPerfect = 0;
    public int maxPerfect = 0;
    public int min = 0;
    public int max = 0;
    public int rageTime = 0;
    public int perfectNumToRage = 0;
    public int attackNumToRage = 0;
}

public class DungeonRewardPushInfo
{
    public string Id;
    public int myDamage = 0;
    public int myRank = 0;
    public int status = 0;
    /// <summary>
    /// Kept as raw `JsonData`; this class does not interpret the reward contents.
    /// </summary>
    public JsonData rewardJson;
}

public class DungeonDamageInfo
{
    public string uid;
    public string name;
    public int damage;
}

public class DungeonFriendsInfo
{
    public string id;
    public string uid;
    public string name;
    public string fbpic;
    public int headId;
    public int totalHp;
    public int remainHp;
    public int percent;
    public int status;
    public int remainTime;
    public int hasInvite;
    public int hasFight;
}

public class DungeonRewardInfoItem
{
    public string id;
    public string uid;
    public string name;
    public string fbpic;
    public int damage;
    /// <summary>
    /// Read from the item's `result` key, not a `reward` key.
    /// </summary>
    public JsonData rewardJson;
}

public class DungeonGetReward
{
    public JsonData rewardJson;
}

public class DungeonFriendInviteInfoItem
{
    public string uid;
    public string name;
    public int vip;
    public int online;
    public int version;
    /// <summary>
    /// Filled from the server key `planet`.
    /// </summary>
    public int island;
    /// <summary>
    /// Set only on the Tencent platform; elsewhere it stays null.
    /// </summary>
    public string siteuid;
}

public class DungeonData
{
    /// <summary>
    /// Created lazily by the `dataBase` getter and replaceable through its setter. Because it is
    /// static, every `DungeonData` instance reads and writes the same object.
    /// </summary>
    private static DungeonDataBase mDataBase;
    private static Dictionary<string, int> ais;
    private static Dictionary<string, int> ait; 

    public static DungeonDataBase dataBase
    {
        get
        {
            if (mDataBase == null)
            {
                mDataBase = new DungeonDataBase();
            }
            return mDataBase;
        }
        set
        {
            mDataBase = value;
        }
    }

    /// <summary>
    /// Copies a successful reply into `dataBase`; `Request` calls it only when `ret` is 0. Most
    /// cases step into the `data` object, while the list cases read `data` as an array. Every
    /// missing key takes the default passed to `JsonUtils`, usually 0 or empty, so a field absent
    /// from a reply resets the stored value instead of keeping it. `create` is the exception for
    /// `attack_num` and `remain_attack`.
    /// </summary>
    public void Parse(Classify type, JsonData json)
    {
        switch (type)
        {
            case Classify.entrance:
            {
                json = JsonUtils.GetJson(json, "data");
                dataBase.id = JsonUtils.GetString(json, "my_dungeon", string.Empty);
                dataBase.totalHp = JsonUtils.GetInt(json, "hp", 0);
                dataBase.remainHp = JsonUtils.GetInt(json, "remain_hp", 0);
                    // Writes `Global.userData.shell` through the `shellNum` property.
                    dataBase.shellNum = JsonUtils.GetInt(json, "remain_attack", 0);
                    dataBase.summonConsume = JsonUtils.GetInt(json, "summon_num", 0);
                    dataBase.summonNum = JsonUtils.GetInt(json, "props_summon", 0);
                    dataBase.shellNumEveryDay = JsonUtils.GetInt(json, "attack_num", 0);
                    dataBase.expireTime = JsonUtils.GetLong(json, "dungeon_expire", 0);
                    dataBase.freeSummonGetTimeRemain = JsonUtils.GetLong(json, "get_call_time", 0);
                    dataBase.freeSummonEveryDay = JsonUtils.GetInt(json, "call_limit", 0);
                    dataBase.freeSummonNum = JsonUtils.GetInt(json, "call_num", 0);
                        dataBase.hasReward = JsonUtils.GetInt(json, "has_reward", 0);
                        dataBase.remainTime = JsonUtils.GetLong(json, "downTime", 0);
                        JsonData info = JsonUtils.GetJson(json, "dungeon_info");
                        // Only a non-empty `dungeon_info` touches `DungeonRewardPush`. When it is
                        // applied, its `hp` (default 4500) overrides the top-level `hp` read a few
                        // lines above, so the order of these two reads decides which value
                        // `totalHp` ends with.
                        if (info != null && info.Count != 0)
                        {
                            dataBase.DungeonRewardPush.Id = JsonUtils.GetString(info, "dungeon_id", string.Empty);
                            dataBase.DungeonRewardPush.myDamage = JsonUtils.GetInt(info, "damage", 0);
                            dataBase.DungeonRewardPush.myRank = JsonUtils.GetInt(info, "rank", 0);
                            dataBase.DungeonRewardPush.status = JsonUtils.GetInt(info, "status", 0);
                            dataBase.totalHp = JsonUtils.GetInt(info, "hp", 4500);
                            dataBase.DungeonRewardPush.rewardJson = JsonUtils.GetJson(info, "reward");
                        }
                        // Key names differ from field names here: `perfect` fills `maxPerfect`,
                        // `attack_num` fills `attackNumToRage`, and `perfect_num` fills
                        // `perfectNumToRage`.
                        JsonData atkInfo = JsonUtils.GetJson(json, "attack_info");
                        dataBase.attackInfo.minPerfect = JsonUtils.GetInt(atkInfo, "min_perfect", 0);
                        dataBase.attackInfo.maxPerfect = JsonUtils.GetInt(atkInfo, "perfect", 0);
                        dataBase.attackInfo.min = JsonUtils.GetInt(atkInfo, "min", 0);
                        dataBase.attackInfo.max = JsonUtils.GetInt(atkInfo, "max", 0);
                        dataBase.attackInfo.rageTime = JsonUtils.GetInt(atkInfo, "rage_time", 0);
                        dataBase.attackInfo.attackNumToRage = JsonUtils.GetInt(atkInfo, "attack_num", 0);
                        dataBase.attackInfo.perfectNumToRage = JsonUtils.GetInt(atkInfo, "perfect_num", 0);
                    
                break;
            }
            case Classify.create:
            {
                json = JsonUtils.GetJson(json, "data");
                dataBase.id = JsonUtils.GetString(json, "dungeon_id", string.Empty);
                // Creating a dungeon also makes it the joined one. Later `attack`, `inviteList`
                // and `inviteFriend` flows that rely on `joinId` therefore target the new dungeon.
                dataBase.joinId = dataBase.id;
                dataBase.summonNum = JsonUtils.GetInt(json, "props_summon", 0);
                dataBase.joinTotalHp = JsonUtils.GetInt(json, "hp", 0);
                dataBase.joinRemainHp = JsonUtils.GetInt(json, "remain_hp", 0);
                dataBase.remainTime = JsonUtils.GetLong(json, "remain_time", 0);
                dataBase.freeSummonNum = JsonUtils.GetInt(json, "call_num", 0);
                // Unlike `join` and `attack`, missing attack counts default to the current values.
                // A `create` reply without `remain_attack` leaves the shell count unchanged.
                dataBase.shellNumEveryDay = JsonUtils.GetInt(json, "attack_num", dataBase.shellNumEveryDay);
                dataBase.shellNum = JsonUtils.GetInt(json, "remain_attack", dataBase.shellNum);
                dataBase.NeedGuide = JsonUtils.GetInt(json, "first", 0);
                break;
            }
            case Classify.join:
            {
                json = JsonUtils.GetJson(json, "data");
                dataBase.joinId = JsonUtils.GetString(json, "dungeon_id", string.Empty);
                dataBase.joinTotalHp = JsonUtils.GetInt(json, "hp", 0);
                dataBase.joinRemainHp = JsonUtils.GetInt(json, "remain_hp", 0);
                dataBase.remainTime = JsonUtils.GetLong(json, "remain_time", 0);
                dataBase.shellNumEveryDay = JsonUtils.GetInt(json, "attack_num", 0);
                dataBase.shellNum = JsonUtils.GetInt(json, "remain_attack", 0);
                dataBase.NeedGuide = JsonUtils.GetInt(json, "first", 0);
                // The ranking is rebuilt from scratch, so players missing from `player_list` drop
                // out of `damageList`.
                dataBase.damageList.Clear();
                JsonData damageListJson = JsonUtils.GetArray(json, "player_list");
                foreach (JsonData d in damageListJson)
                {
                    DungeonDamageInfo damage = new DungeonDamageInfo();
                    damage.uid = JsonUtils.GetString(d, "uid", string.Empty);
                    damage.name = JsonUtils.GetString(d, "name", string.Empty);
                    damage.damage = JsonUtils.GetInt(d, "damage", 0);
                    dataBase.damageList.Add(damage);
                }
                break;
            }
            case Classify.attack:
            {
                json = JsonUtils.GetJson(json, "data");
                // A reply is applied only if its `remain_hp` is not above the stored
                // `joinRemainHp`. This keeps a late reply from raising HP that a websocket push
                // has already lowered. Example: with 300 stored, a reply showing 320 is ignored,
                // while one showing 280 replaces HP, counts, status and the ranking.
                if (dataBase.joinRemainHp >= JsonUtils.GetInt(json, "remain_hp", 0))
                {
                    dataBase.joinTotalHp = JsonUtils.GetInt(json, "hp", 0);
                    dataBase.joinRemainHp = JsonUtils.GetInt(json, "remain_hp", 0);
                    dataBase.shellNumEveryDay = JsonUtils.GetInt(json, "attack_num", 0);
                    dataBase.shellNum = JsonUtils.GetInt(json, "remain_attack", 0);
                    dataBase.bossStatus = JsonUtils.GetInt(json, "status", 0);
                    // `weak_time` is read as an int and widened into the long field.
                    dataBase.remainWeakTime = JsonUtils.GetInt(json, "weak_time", 0);
                    dataBase.damageList.Clear();
                    JsonData damageListJson = JsonUtils.GetArray(json, "player_list");
                    foreach (JsonData d in damageListJson)
                    {
                        DungeonDamageInfo damage = new DungeonDamageInfo();
                        damage.uid = JsonUtils.GetString(d, "uid", string.Empty);
                        damage.name = JsonUtils.GetString(d, "name", string.Empty);
                        damage.damage = JsonUtils.GetInt(d, "damage", 0);
                        dataBase.damageList.Add(damage);
                    }
                    JsonData dungeonInfo = JsonUtils.GetJson(json, "dungeon_info");
                    if (dungeonInfo != null && dungeonInfo.Count != 0)
                    {
                        // The reward push is tagged with the stored `joinId`, not with an id taken
                        // from this reply.
                        dataBase.DungeonRewardPush.Id = dataBase.joinId;
                        dataBase.DungeonRewardPush.myDamage = JsonUtils.GetInt(dungeonInfo, "damage", 0);
                        dataBase.DungeonRewardPush.myRank = JsonUtils.GetInt(dungeonInfo, "rank", 0);
                        dataBase.DungeonRewardPush.status = JsonUtils.GetInt(dungeonInfo, "status", 0);
                        dataBase.DungeonRewardPush.rewardJson = JsonUtils.GetJson(dungeonInfo, "reward");
                            string uid = JsonUtils.GetString(json, "siteuid", string.Empty);
                            // The quiet message is sent only on the Tencent platform and only when
                            // the reply carries a non-empty `siteuid`.
                            if (Global.platform == Platform.Tencent && uid != string.Empty)
                            {
                                FriendsController.GetInstance().TencentFriend.SendQuietMessage("BossDefeat", uid, "Dungeon");
                            }
                    }
                    dataBase.damageList.Clear();
                    JsonData damageListData = JsonUtils.GetArray(json, "player_list");
                    foreach (JsonData d in damageListData)
                    {
                        DungeonDamageInfo damage = new DungeonDamageInfo();
                        damage.uid = JsonUtils.GetString(d, "uid", string.Empty);
                        damage.name = JsonUtils.GetString(d, "name", string.Empty);
                        damage.damage = JsonUtils.GetInt(d, "damage", 0);
                        dataBase.damageList.Add(damage);
                    }
                }
                break;
            }
            case Classify.friendsScheduleInfo:
            {
                // `friendsInfo` is cleared and refilled, so the list mirrors the latest reply
                // exactly, and an empty `data` array empties it.
                dataBase.friendsInfo.Clear();
                JsonData friendsJson = JsonUtils.GetArray(json, "data");
                foreach (JsonData j in friendsJson)
                {
                    DungeonFriendsInfo info = new DungeonFriendsInfo();
                    info.uid = JsonUtils.GetString(j, "uid", string.Empty);
                    info.name = JsonUtils.GetString(j, "name", string.Empty);
                    info.id = JsonUtils.GetString(j, "dungeon_id", string.Empty);
                    info.fbpic = JsonUtils.GetString(j, "fbpic", string.Empty);
                        info.headId = JsonUtils.GetInt(j, "cur_pic", 0);
                        info.totalHp = JsonUtils.GetInt(j, "hp", 0);
                        info.remainHp = JsonUtils.GetInt(j, "remain_hp", 0);
                        info.percent = JsonUtils.GetInt(j, "percent", 0);
                        info.status = JsonUtils.GetInt(j, "status", 0);
                        info.remainTime = JsonUtils.GetInt(j, "remain_time", 0);
                        // The server key is spelled `has_invate`; it fills `hasInvite`.
                        info.hasInvite = JsonUtils.GetInt(j, "has_invate", 0);
                        info.hasFight = JsonUtils.GetInt(j, "has_fight", 0);
                    
                    dataBase.friendsInfo.Add(info);
                }
                break;
            }
            case Classify.rewardList:
            {
                // `rewardInfo` is replaced wholesale by the entries of the `data` array.
                dataBase.rewardInfo.Clear();
                JsonData rewardListJson = JsonUtils.GetArray(json, "data");
                foreach (JsonData j in rewardListJson)
                {
                    DungeonRewardInfoItem info = new DungeonRewardInfoItem();
                    info.uid = JsonUtils.GetString(j, "uid", string.Empty);
                    info.name = JsonUtils.GetString(j, "name", string.Empty);
                    info.damage = JsonUtils.GetInt(j, "damage", 0);
                    info.fbpic = JsonUtils.GetString(j, "fbpic", string.Empty);
                    info.id = JsonUtils.GetString(j, "dungeon_id", string.Empty);
                    info.rewardJson = JsonUtils.GetJson(j, "result");
                    dataBase.rewardInfo.Add(info);
                }
                break;
            }
            case Classify.getreward:
            {
                // Stores the whole `data` object as the claimed reward. It then raises
                // `DailyTaskRecord` with id `dungeon` and record 1 for each successful claim.
                dataBase.claimReward.rewardJson = JsonUtils.GetJson(json, "data");
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash(new object[] { "id", "dungeon", "record", 1 }));
                break;
            }
            case Classify.inviteList:
            {
                dataBase.friendsInviteInfo.Clear();
                JsonData inviteListJson = JsonUtils.GetArray(json, "data");
                foreach (JsonData j in inviteListJson)
                {
                    DungeonFriendInviteInfoItem info = new DungeonFriendInviteInfoItem();
                    info.uid = JsonUtils.GetString(j, "uid", string.Empty);
                    info.name = JsonUtils.GetString(j, "name", string.Empty);
                    info.vip = JsonUtils.GetInt(j, "vip", 0);
                    info.island = JsonUtils.GetInt(j, "planet", 0);
                    info.online = JsonUtils.GetInt(j, "online", 0);
                    info.version = JsonUtils.GetInt(j, "version", 0);
                    // `siteuid` is read only on Tencent, matching the platform check used before
                    // sending messages in the `attack` case.
                    if (Global.platform == Platform.Tencent)
                    {
                        info.siteuid = JsonUtils.GetString(j, "siteuid", string.Empty);
                    }
                    dataBase.friendsInviteInfo.Add(info);
                }
                break;
            }
            // Nothing is parsed for an invite; callers learn the outcome only from
            // `GetRequestReturn`.
            case Classify.inviteFriend:
            {
                break;
            }
            case Classify.detail:
            {
                // `detail` refills the same `damageList` that `join` and `attack` use, so a detail
                // request for another dungeon id replaces the joined dungeon's ranking.
                dataBase.damageList.Clear();
                JsonData damageListJson = JsonUtils.GetArray(json, "data");
                foreach (JsonData j in damageListJson)
                {
                    DungeonDamageInfo info = new DungeonDamageInfo();
                    info.uid = JsonUtils.GetString(j, "uid", string.Empty);
                    info.name = JsonUtils.GetString(j, "name", string.Empty);
                    info.damage = JsonUtils.GetInt(j, "damage", 0);
                    dataBase.damageList.Add(info);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Coroutine that posts one action and records its outcome. `join`, `getreward` and `detail`
    /// require a string `parms["id"]`. `attack` requires int `hurt` and `hurtType`, and
    /// `inviteFriend` reads optional string `list` and `all`. The other actions ignore `parms`.
    /// `attack` and `inviteList` send the stored `joinId`, so they depend on an earlier `create` or
    /// `join`.
    /// </summary>
    public IEnumerator Request(Classify type, Hashtable parms = null)
    {
        WWWForm form = new WWWForm();
        string path = string.Empty;
        switch (type)
        {
            case Classify.entrance:
            {
                path = "dungeon/entrance";
                break;
            }
            case Classify.create:
            {
                path = "dungeon/create";
                break;
            }
            case Classify.join:
            {
                path = "dungeon/join";
                form.AddField("dungeon_id", (string)parms["id"]);
                break;
            }
            case Classify.attack:
            {
                path = "dungeon/attack";
                // The attack form carries the digit-substituted damage string plus a `sign`. The
                // sign is the MD5 of that string, then `joinId`, then a fixed suffix, concatenated
                // in that order.
                string data = AttackDataEncryption((int)parms["hurt"], (int)parms["hurtType"]);
                form.AddField("dungeon_id", dataBase.joinId);
                form.AddField("data", data);
                form.AddField("sign", Utils.StringToMD5(data + dataBase.joinId + "SIGN_SALT_PLACEHOLDER"));
                break;
            }
            case Classify.friendsScheduleInfo:
            {
                path = "dungeon/friends";
                break;
            }
            case Classify.rewardList:
            {
                path = "dungeon/rewards";
                break;
            }
            case Classify.getreward:
            {
                path = "dungeon/reward";
                form.AddField("dungeon_id", (string)parms["id"]);
                break;
            }
            case Classify.inviteList:
            {
                path = "dungeon/inviteList";
                form.AddField("dungeon_id", dataBase.joinId);
                break;
            }
            case Classify.inviteFriend:
            {
                path = "dungeon/invite";
                    // A missing `list` or `all` key is sent as an empty string rather than left
                    // out of the form.
                    form.AddField("list", parms.ContainsKey("list") ? (string)parms["list"] : string.Empty);
                    form.AddField("all", parms.ContainsKey("all") ? (string)parms["all"]: string.Empty);
                break;
            }
            case Classify.detail:
            {
                path = "dungeon/detail";
                form.AddField("dungeon_id", (string)parms["id"]);
                break;
            }
        }

        // Stale entries are removed first so the `Add` calls below cannot throw on a duplicate
        // key.
        if (isRequesting.ContainsKey(type)) isRequesting.Remove(type);
        if (requestReturn.ContainsKey(type)) requestReturn.Remove(type);
        
        isRequesting.Add(type, true);
        // `int.MinValue` means "no answer yet". `GetRequestReturn` returns the same value for an
        // action that was never requested.
        requestReturn.Add(type, int.MinValue);
        HTTPOperation op = HTTP.Submit(path, form);
        yield return op;

        // Cleared before the reply is parsed. The rest of the coroutine runs without yielding, so
        // a main-thread poller sees the return code and the parsed data in the same frame.
        isRequesting[type] = false;

        JsonData json = op.GetJsonData();
        // A reply without `ret`, or one that is not JSON, records `int.MinValue`, which looks the
        // same as a pending request to callers.
        int ret = JsonUtils.GetInt(json, "ret", int.MinValue);
        
        requestReturn.Remove(type);
        requestReturn.Add(type, ret);
        // Any non-zero `ret` leaves `dataBase` untouched; only the return code is stored.
        if (ret == 0)
        {
            Parse(type, json);
        }
        
    }

    /// <summary>
    /// These dictionaries are per instance, unlike `dataBase`, so status must be read from the same
    /// `DungeonData` instance that ran `Request`.
    /// </summary>
    public Dictionary<Classify, bool> isRequesting = new Dictionary<Classify, bool>();
    public Dictionary<Classify, int> requestReturn = new Dictionary<Classify, int>();

    /// <summary>
    /// Returns false both for a finished request and for an action never requested.
    /// </summary>
    public bool IsRequesting(Classify type)
    {
        bool result = false;
        if (!isRequesting.TryGetValue(type, out result))
        {
            result = false;
        }
        return result;
    }

    public int GetRequestReturn(Classify type)
    {
        int ret;
        if (!requestReturn.TryGetValue(type, out ret))
        {
            ret = int.MinValue;
        }
        return ret;
    }

    /// <summary>
    /// Handles server pushes by their `type` string; any type other than `attack` or `over` is
    /// ignored.
    /// </summary>
    public void ParseWebsocket(JsonData json)
    {
        string type = JsonUtils.GetString(json, "type", string.Empty);
        switch (type)
        {
            case "attack":
            {
                // A push is applied only when it is for the joined dungeon and its `ramain_hp` is
                // strictly below `joinRemainHp`, so repeated or stale pushes are dropped. The
                // comparison always uses `joinRemainHp`, even when the value is then stored into
                // `remainHp`.
                if (JsonUtils.GetString(json, "dungeon_id", string.Empty) == dataBase.joinId &&
                    JsonUtils.GetInt(json, "ramain_hp", 0) < dataBase.joinRemainHp)
                {
                    // HP goes to `joinRemainHp` while the battle UI is in a battle and to
                    // `remainHp` otherwise.
                    if (UIDungeonBattle.mInstance != null && UIDungeonBattle.mInstance.inBattle)
                    {
                        dataBase.joinRemainHp = JsonUtils.GetInt(json, "ramain_hp", 0);
                    }
                    else
                    {
                        dataBase.remainHp = JsonUtils.GetInt(json, "ramain_hp", 0);
                    }
                    dataBase.bossStatus = JsonUtils.GetInt(json, "status", 0);
                    dataBase.remainWeakTime = JsonUtils.GetInt(json, "weak_time", 0);
                    int damage = JsonUtils.GetInt(json, "damage", 0);

                    // A push for a uid already in the list adds to that player's total, and an
                    // unknown uid is appended with the push's damage. Example: A has 100 and a
                    // push of 30 for A makes it 130.
                    bool bNeedAdd = true;
                    foreach (DungeonDamageInfo d in dataBase.damageList)
                    {
                        if (d.uid == JsonUtils.GetString(json, "uid", string.Empty))
                        {
                            d.damage += damage;
                            bNeedAdd = false;
                            break;
                        }
                    }

                    if (bNeedAdd)
                    {
                        DungeonDamageInfo d = new DungeonDamageInfo();
                        d.uid = JsonUtils.GetString(json, "uid", string.Empty);
                        d.damage = JsonUtils.GetInt(json, "damage", 0);
                        d.name = JsonUtils.GetString(json, "name", string.Empty);
                        dataBase.damageList.Add(d);
                        
                    }
                    


                    // Bubble sort into descending damage order. Passes repeat until a full pass
                    // finds every adjacent pair in order, with equal damage counting as ordered.
                    // Example: [50,120,80] becomes [120,80,50] after one pass, and a second pass
                    // with no swaps stops the loop. The list holds at least one entry here, so the
                    // stop count `Count-1` can be reached.
                    bool stop = false;
                    while (!stop)
                    {
                        int orderedPairs = 0;
                        for (int i = 0; i < dataBase.damageList.Count - 1; i++)
                        {
                            if (dataBase.damageList[i].damage < dataBase.damageList[i + 1].damage)
                            {
                                DungeonDamageInfo temp = dataBase.damageList[i + 1];
                                dataBase.damageList[i + 1] = dataBase.damageList[i];
                                dataBase.damageList[i] = temp;
                            }
                            else
                            {
                                orderedPairs++;
                            }
                        }

                        if (orderedPairs == dataBase.damageList.Count - 1)
                        {
                            stop = true;
                        }
                    }

                    // Listeners receive only this push's damage, not the player's new total.
                    EventCenter.Invoke("DungeonFriendAttack", damage);
                }
                break;
            }
            case "over":
            {
                // An over push overwrites every reward-push field. Its `dungeon_id` is taken from
                // the message, unlike the `attack` reply, which uses `joinId`.
                dataBase.DungeonRewardPush.Id = JsonUtils.GetString(json, "dungeon_id", string.Empty);
                dataBase.DungeonRewardPush.myRank = JsonUtils.GetInt(json, "rank", 0);
                dataBase.DungeonRewardPush.status = JsonUtils.GetInt(json, "status", 0);
                dataBase.DungeonRewardPush.myDamage = JsonUtils.GetInt(json, "damage", 0);
                dataBase.DungeonRewardPush.rewardJson = JsonUtils.GetJson(json, "reward");
                break;
            }
        }
    }

    /// <summary>
    /// Each value selects both the URL path in `Request` and the branch in `Parse`.
    /// </summary>
    public enum Classify
    {
        entrance , 
        create,
        join,
        attack ,
        friendsScheduleInfo,
        rewardList,
        getreward,
        inviteList,
        inviteFriend,
        detail,
    }

    /// <summary>
    /// Builds "1", then `hurt` zero-padded to 4 digits, then `hurtMultiple` zero-padded to 2, then
    /// `NewDays.LocalTimeStamp`. Example: hurt 75 and multiple 3 give "1", "0075", "03" and then
    /// the timestamp. `PadLeft` never truncates, so a hurt of 12345 takes 5 digits and shifts every
    /// later field.
    /// </summary>
    private string AttackDataEncryption(int hurt, int hurtMultiple)
    {
        int first = 1;
        int second = hurt;
        int third = hurtMultiple;
        string str = first.ToString() + second.ToString().PadLeft(4, '0') + third.ToString().PadLeft(2, '0') + NewDays.LocalTimeStamp;
        return ReplaceDigits(str);
    }

    /// <summary>
    /// Swaps each digit for the one given in the switch, keeping the positions. For example, "10"
    /// becomes "43".
    /// </summary>
    private string ReplaceDigits(string data)
    {
        string result = data;
        for (int i = 0; i < data.Length; i++)
        {
            string digit = result.Substring(i, 1);
            // Removing and then inserting at the same index keeps later characters at their
            // original positions for the next iteration.
            result = result.Remove(i, 1);
            switch (digit)
            {
                case "0":
                    result = result.Insert(i, "3");
                    break;
                case "1":
                    result = result.Insert(i, "4");
                    break;
                case "2":
                    result = result.Insert(i, "6");
                    break;
                case "3":
                    result = result.Insert(i, "9");
                    break;
                case "4":
                    result = result.Insert(i, "7");
                    break;
                case "5":
                    result = result.Insert(i, "2");
                    break;
                case "6":
                    result = result.Insert(i, "1");
                    break;
                case "7":
                    result = result.Insert(i, "0");
                    break;
                case "8":
                    result = result.Insert(i, "5");
                    break;
                case "9":
                    result = result.Insert(i, "8");
                    break;
            }
        }
        return result;
    }
}
