// Stand-in for the game server's friend paths: free spins, friend requests, speakers, invites, recalls and the message centre.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer
{
    static JsonArray Arr(JsonObject p, string key)
    {
        if (!(p[key] is JsonArray)) p[key] = new JsonArray();
        return p[key].AsArray();
    }

    static JsonObject Row(JsonArray list, string uid)
    {
        return list.OfType<JsonObject>().FirstOrDefault(o => GetString(o, "uid") == uid);
    }

    JsonObject Card(string uid, int status)
    {
        JsonObject p = FindPlayer(uid);
        return new JsonObject {
            ["uid"] = long.Parse(uid), ["name"] = GetString(p, "name", ""), ["src"] = 1, ["status"] = status,
            ["vip"] = GetInt(p, "vip"), ["star"] = GetInt(p, "star"), ["cur_pic"] = GetInt(p, "cur_pic"), ["fbpic"] = GetString(p, "fbpic", ""),
        };
    }

    [Route("userfriend/list")]
    JsonObject SpinList(Request r)
    {
        var o = new JsonObject { ["ret"] = 0, ["max"] = GetInt(r.Player, "spinMax", 50), ["cur"] = GetInt(r.Player, "spinCur"), ["list"] = Arr(r.Player, "friends").DeepClone() };
        if (r.Player["free"] != null) o["free"] = GetInt(r.Player, "free");
        return o;
    }

    // puid: one uid or "a,b"; claims each spin that is claimable (status bit 2 without bit 4), one energy each.
    [Route("userfriend/get")]
    JsonObject SpinGet(Request r)
    {
        JsonObject p = r.Player;
        var succ = new List<string>();
        foreach (string uid in r.Get("puid", "").Split(','))
        {
            if (GetInt(p, "spinCur") + succ.Count >= GetInt(p, "spinMax", 50)) break;
            if (uid == "0")
            {
                if (GetInt(p, "free") != 1) continue;
                p["free"] = 2;
            }
            else
            {
                JsonObject f = Row(Arr(p, "friends"), uid);
                int status = GetInt(f, "status");
                if (f == null || (status & 2) == 0 || (status & 4) != 0) continue;
                f["status"] = status | 4;
            }
            succ.Add(uid);
        }
        if (succ.Count == 0) return Fail(-1, "nothing to claim");
        p["spinCur"] = GetInt(p, "spinCur") + succ.Count;
        p["tili"] = Math.Min(GetInt(p, "maxTili"), GetInt(p, "tili") + succ.Count);
        return new JsonObject { ["ret"] = 0, ["tili"] = GetInt(p, "tili"), ["succ"] = string.Join(",", succ) };
    }

    [Route("userfriend/send")]
    JsonObject SpinSend(Request r)
    {
        foreach (string uid in r.Get("puid", "").Split(','))
        {
            JsonObject f = Row(Arr(r.Player, "friends"), uid);
            if (f == null) return Fail(-1, "not a friend " + uid);
            f["status"] = GetInt(f, "status") | 1;
        }
        return Ok();
    }

    [Route("props/use")]
    JsonObject PropsUse(Request r)
    {
        string type = r.Get("type", "");
        if (GetInt(r.Player, type) <= 0) return Fail(-1, "no " + type);
        r.Player[type] = GetInt(r.Player, type) - 1;
        return new JsonObject { ["ret"] = 0, [type] = GetInt(r.Player, type) };
    }

    [Route("relation/get")]
    JsonObject RelationGet(Request r)
    {
        return new JsonObject { ["ret"] = 0, ["data"] = Arr(r.Player, "requests").DeepClone() };
    }

    // Refusals: 1 already friends, -5 already asked, -6 asked again too soon after a refusal, -7 daily limit,
    // -8 own friends full, -9 their friends full, -1 no such player.
    [Route("relation/add")]
    JsonObject RelationAdd(Request r)
    {
        string fuid = r.Get("fuid", "");
        JsonObject target = FindPlayer(fuid);
        int limit = GetInt(State["config"], "friendLimit", 50);
        if (target == null || fuid == r.Uid) return Fail(-1, "no such player");
        if (Row(Arr(r.Player, "friends"), fuid) != null) return Fail(1);
        if (Row(Arr(target, "requests"), r.Uid) != null) return Fail(-5);
        if (Arr(r.Player, "refusedBy").Any(n => n.ToString() == fuid)) return Fail(-6);
        if (GetInt(r.Player, "addToday") >= GetInt(State["config"], "addDaily", 10)) return Fail(-7);
        if (Arr(r.Player, "friends").Count >= limit) return Fail(-8);
        if (Arr(target, "friends").Count >= limit) return Fail(-9);
        r.Player["addToday"] = GetInt(r.Player, "addToday") + 1;
        Arr(target, "requests").Add(Card(r.Uid, 0));
        return Ok();
    }

    [Route("relation/agree")]
    JsonObject RelationAgree(Request r)
    {
        string fuid = r.Get("fuid", "");
        JsonObject req = Row(Arr(r.Player, "requests"), fuid);
        if (req == null) return Fail(-1, "no request");
        req["status"] = 2;
        Arr(r.Player, "friends").Add(Card(fuid, 0));
        JsonObject other = FindPlayer(fuid);
        if (other != null) Arr(other, "friends").Add(Card(r.Uid, 0));
        return Ok();
    }

    [Route("relation/reject")]
    JsonObject RelationReject(Request r)
    {
        JsonArray requests = Arr(r.Player, "requests");
        foreach (string uid in r.Get("fuid", "").Split(','))
        {
            JsonObject req = Row(requests, uid);
            if (req == null) return Fail(-1, "no request " + uid);
            requests.Remove(req);
        }
        return Ok();
    }

    [Route("relation/del")]
    JsonObject RelationDel(Request r)
    {
        string fuid = r.Get("fuid", "");
        JsonObject f = Row(Arr(r.Player, "friends"), fuid);
        if (f == null) return Fail(-1, "not a friend");
        Arr(r.Player, "friends").Remove(f);
        JsonObject other = FindPlayer(fuid);
        if (other != null && Row(Arr(other, "friends"), r.Uid) != null) Arr(other, "friends").Remove(Row(Arr(other, "friends"), r.Uid));
        return Ok();
    }

    JsonObject Invite(Request r)
    {
        if (!(r.Player["invite"] is JsonObject)) r.Player["invite"] = new JsonObject { ["limit"] = 0, ["max"] = 5, ["reward"] = 10, ["invited"] = 0, ["list"] = new JsonArray() };
        return r.Player["invite"].AsObject();
    }

    [Route("userinvite/list")]
    JsonObject InviteList(Request r)
    {
        JsonObject inv = Invite(r);
        JsonObject o = inv.DeepClone().AsObject();
        o["ret"] = 0;
        o["total"] = GetInt(inv, "invited") + inv["list"].AsArray().Count;
        return o;
    }

    [Route("userinvite/send")]
    JsonObject InviteSend(Request r)
    {
        JsonObject inv = Invite(r);
        JsonArray list = inv["list"].AsArray();
        foreach (string id in r.Get("target", "").Split(','))
        {
            JsonNode f = list.FirstOrDefault(n => GetString(n, "id") == id);
            if (f == null) continue;
            list.Remove(f);
            inv["invited"] = GetInt(inv, "invited") + 1;
        }
        return new JsonObject { ["ret"] = 0, ["rewardTag"] = 1 };
    }

    // sign = MD5(type + salt), type = the time stamp; the player's invite reward (a number of free spins, "tili") until today's limit, then ret 1.
    [Route("userinvite/sendReward")]
    JsonObject InviteReward(Request r)
    {
        if (r.Get("sign", "").ToLowerInvariant() != Md5Hex(r.Get("type", "") + GetString(State["config"], "inviteSalt", "SIGN_SALT_PLACEHOLDER")))
            return Fail(3, "bad sign");
        JsonObject inv = Invite(r);
        if (GetInt(inv, "limit") >= GetInt(inv, "max")) return Fail(1);
        inv["limit"] = GetInt(inv, "limit") + 1;
        r.Player["tili"] = GetLong(r.Player, "tili") + GetLong(inv, "reward");
        JsonObject properties = new JsonObject { ["tili"] = GetLong(r.Player, "tili") };
        return new JsonObject { ["ret"] = 0, ["limit"] = GetInt(inv, "limit"), ["max"] = GetInt(inv, "max"), ["pet"] = 0, ["properties"] = properties };
    }

    static readonly int[] RewardTypes = { 101, 102, 103, 104, 106, 1001 };

    JsonObject TakeMessage(Request r, string key, string value)
    {
        JsonArray list = Arr(r.Player, "messages");
        JsonObject m = list.OfType<JsonObject>().FirstOrDefault(o => GetString(o, key) == value);
        if (m != null) list.Remove(m);
        return m;
    }

    [Route("msgcenter/list")]
    JsonObject MessageList(Request r)
    {
        JsonArray list = Arr(r.Player, "messages");
        int reward = list.Count(m => RewardTypes.Contains(GetInt(m, "type")));
        return new JsonObject { ["ret"] = 0, ["reward"] = reward, ["list"] = list.DeepClone() };
    }

    [Route("msgcenter/reward")]
    JsonObject MessageReward(Request r)
    {
        JsonObject m = TakeMessage(r, "id", r.Get("id", ""));
        if (m == null) return Fail(-1);
        JsonObject data = new JsonObject();
        foreach (var kv in m["reward"]?.AsObject() ?? new JsonObject())
        {
            r.Player[kv.Key] = GetInt(r.Player, kv.Key) + GetInt(m["reward"], kv.Key);
            data[kv.Key] = GetInt(r.Player, kv.Key);
        }
        return new JsonObject { ["ret"] = 0, ["data"] = data };
    }

    [Route("msgcenter/report")]
    JsonObject MessageReport(Request r)
    {
        return TakeMessage(r, "id", r.Get("id", "")) == null ? Fail(-1) : Ok();
    }

    [Route("userinvite/eachReward")]
    JsonObject InviteEachReward(Request r)
    {
        JsonObject m = TakeMessage(r, "uid", r.Get("fuid", ""));
        if (m == null) return Fail(-1);
        r.Player["tili"] = GetInt(r.Player, "tili") + GetInt(m, "tili");
        return new JsonObject { ["ret"] = 0, ["tili"] = GetInt(r.Player, "tili") };
    }

    [Route("report/unity")]
    JsonObject ReportUnity(Request r)
    {
        return Ok();
    }

    JsonObject Recall(Request r)
    {
        return r.Player["recall"].AsObject();
    }

    [Route("recall/list")]
    JsonObject RecallList(Request r)
    {
        JsonObject o = Recall(r).DeepClone().AsObject();
        o["ret"] = 0;
        return o;
    }

    // uids: "a,b" (at most 50); each recalled friend leaves the list; every 'step' recalls opens the next reward box.
    [Route("recall/send")]
    JsonObject RecallSend(Request r)
    {
        JsonObject rec = Recall(r);
        string[] uids = r.Get("uids", "").Split(',');
        if (uids.Length > 50) return Fail(-2, "more than 50");
        JsonArray list = rec["list"].AsArray();
        foreach (string uid in uids)
        {
            JsonNode f = list.FirstOrDefault(n => GetString(n, "uid") == uid);
            if (f == null) return Fail(-1, "cannot recall " + uid);
            list.Remove(f);
            rec["recalled"] = GetInt(rec, "recalled") + 1;
        }
        rec["isCall"] = true;
        int i = 0;
        foreach (JsonObject box in rec["rewards"].AsArray().OfType<JsonObject>())
        {
            i++;
            if (GetInt(box, "status") == 0 && GetInt(rec, "recalled") >= i * GetInt(rec, "step", 3)) box["status"] = 1;
        }
        return new JsonObject { ["ret"] = 0, ["recalled"] = GetInt(rec, "recalled"), ["rewards"] = rec["rewards"].DeepClone() };
    }

    [Route("recall/reward")]
    JsonObject RecallReward(Request r)
    {
        JsonArray boxes = Recall(r)["rewards"].AsArray();
        int index = r.GetInt("index", -1);
        if (index < 0 || index >= boxes.Count || GetInt(boxes[index], "status") != 1) return Fail(-1, "box not ready");
        boxes[index]["status"] = 2;
        JsonObject data = new JsonObject();
        foreach (var kv in boxes[index]["items"].AsObject())
        {
            r.Player[kv.Key] = GetInt(r.Player, kv.Key) + GetInt(boxes[index]["items"], kv.Key);
            data[kv.Key] = GetInt(r.Player, kv.Key);
        }
        return new JsonObject { ["ret"] = 0, ["data"] = data };
    }
}
