// Stand-in for the game server's user paths: "user/login" checks the MSDK form signature and opens a session; "user/changeName" keeps the new nick.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

public partial class GameServer
{
    // Player fields copied into the login reply as they are in the state.
    static readonly string[] LoginFields = {
        "name", "cur_pic", "star", "vip", "vipStatus", "guide", "showGiftCode",
        "money", "diamond", "tili", "maxTili", "heart", "fish", "tongjiling", "speaker", "summon", "dungeongun",
        "planet", "maxPlanet", "subscriberId", "buyNum", "isGuest", "chatRoom",
    };

    public static string Md5Hex(string s)
    {
        byte[] h = MD5.HashData(Encoding.UTF8.GetBytes(s));
        return Convert.ToHexString(h).ToLowerInvariant();
    }

    // Form: loginType, openid, accessToken, gender, name, pictureLarge, sig
    // (sig = MD5 of "loginType|openid|accessToken|UserDataKey", TencentDelegate.CreateMsdkLoginForm).
    [Route("user/login", Session = false)]
    JsonObject UserLogin(Request r)
    {
        string loginType = r.Get("loginType", "");
        string openid = r.Get("openid", "");
        string accessToken = r.Get("accessToken", "");
        string sig = r.Get("sig", "");
        if (sig.ToLowerInvariant() != Md5Hex(loginType + "|" + openid + "|" + accessToken + "|" + UserDataKey))
            return Fail(3, "bad sig");

        string uid = null;
        JsonObject player = null;
        foreach (var kv in Players)
        {
            if (GetString(kv.Value, "openid") == openid)
            {
                uid = kv.Key;
                player = kv.Value.AsObject();
                break;
            }
        }
        if (player == null)
        {
            long max = 10000;
            foreach (var kv in Players)
                max = Math.Max(max, GetLong(kv.Value, "uid", long.TryParse(kv.Key, out long k) ? k : 0));
            uid = (max + 1).ToString();
            player = (State["playerTemplate"] as JsonObject)?.DeepClone().AsObject() ?? new JsonObject();
            player["uid"] = max + 1;
            player["openid"] = openid;
            player["loginType"] = loginType;
            player["gender"] = r.Get("gender", "");
            player["name"] = r.Get("name", "");
            string pic = r.Get("pictureLarge", "");
            player["fbpic"] = string.IsNullOrEmpty(pic) ? "avatar/" + uid + ".png" : pic;
            player["isGuest"] = loginType == "-1";
            Players[uid] = player;
        }

        string token = NewSession(uid);
        var reply = new JsonObject { ["ret"] = 0, ["token"] = token, ["uid"] = GetLong(player, "uid", long.Parse(uid)) };
        foreach (string f in LoginFields)
            reply[f] = player[f]?.DeepClone();
        reply["fbpic"] = Url(GetString(player, "fbpic", ""));
        reply["mapConfig"] = Url(GetString(State["config"], "mapConfig", "static/mapConfig.json"));
        reply["GuestOpenWanted"] = GetBool(State["config"], "GuestOpenWanted");
        return reply;
    }

    // Form: name (the new nick, UIChangeName); kept for the next login.
    [Route("user/changeName")]
    JsonObject UserChangeName(Request r)
    {
        r.Player["name"] = r.Get("name", "");
        return Ok();
    }
}
