// Stand-in for the game server's dungeon paths (dungeon/*) and the activity list (activity/list): bosses, attacks, rewards, invites.
using System;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

public partial class GameServer
{
    // The salt DungeonData signs attacks with.
    public const string DungeonSignSalt = "SIGN_SALT_PLACEHOLDER";

    // Inverse of DungeonData's digit table (0->3 1->4 2->6 3->9 4->7 5->2 6->1 7->0 8->5 9->8), indexed by the encoded digit.
    const string DungeonDigits = "7650182493";

    JsonObject Dungeon { get { return State["dungeon"].AsObject(); } }
    JsonObject DungeonConfig { get { return Dungeon["config"].AsObject(); } }
    JsonObject Bosses { get { return Dungeon["bosses"].AsObject(); } }

    // "1" + hurt (4 digits) + hurtType (2 digits) + time stamp, digits mapped by the table; null if malformed.
    public static int[] DecodeAttack(string data)
    {
        var sb = new StringBuilder();
        foreach (char c in data)
        {
            if (c < '0' || c > '9') return null;
            sb.Append(DungeonDigits[c - '0']);
        }
        string decoded = sb.ToString();
        if (decoded.Length < 8 || decoded[0] != '1') return null;
        return new[] { int.Parse(decoded.Substring(1, 4)), int.Parse(decoded.Substring(5, 2)) };
    }

    static JsonArray PlayerList(JsonNode boss)
    {
        return new JsonArray(boss["players"].AsArray().OrderByDescending(p => GetInt(p, "damage")).Select(p => p.DeepClone()).ToArray());
    }

    JsonObject BossReply(string id, JsonNode boss, JsonObject player)
    {
        bool first = !GetBool(player, "dungeonGuided");
        player["dungeonGuided"] = true;
        return new JsonObject
        {
            ["dungeon_id"] = id, ["hp"] = GetInt(boss, "hp"), ["remain_hp"] = GetInt(boss, "remain_hp"),
            ["remain_time"] = GetLong(boss, "remain_time"), ["attack_num"] = GetInt(DungeonConfig, "attack_num"),
            ["remain_attack"] = GetInt(player, "dungeongun"), ["first"] = first ? 1 : 0, ["player_list"] = PlayerList(boss),
        };
    }

    static JsonObject Data(JsonNode data)
    {
        return new JsonObject { ["ret"] = 0, ["data"] = data };
    }

    [Route("activity/list")]
    JsonObject ActivityList(Request r)
    {
        return Data(State["activities"]?.DeepClone() ?? new JsonObject());
    }

    [Route("dungeon/entrance")]
    JsonObject DungeonEntrance(Request r)
    {
        var own = Bosses.FirstOrDefault(b => GetString(b.Value, "owner") == r.Uid && GetInt(b.Value, "remain_hp") > 0);
        var rewards = Dungeon["rewards"]?[r.Uid]?.AsArray();
        var data = new JsonObject
        {
            ["my_dungeon"] = own.Key ?? "", ["hp"] = GetInt(own.Value, "hp"), ["remain_hp"] = GetInt(own.Value, "remain_hp"),
            ["remain_attack"] = GetInt(r.Player, "dungeongun"), ["summon_num"] = GetInt(DungeonConfig, "summon_num"),
            ["props_summon"] = GetInt(r.Player, "summon"), ["attack_num"] = GetInt(DungeonConfig, "attack_num"),
            ["dungeon_expire"] = GetLong(DungeonConfig, "dungeon_expire"), ["get_call_time"] = 0,
            ["call_limit"] = GetInt(DungeonConfig, "call_limit"), ["call_num"] = 0,
            ["has_reward"] = rewards == null ? 0 : rewards.Count, ["downTime"] = GetLong(own.Value, "remain_time"),
            ["attack_info"] = DungeonConfig["attack_info"].DeepClone(),
        };
        if (own.Key != null)
            data["dungeon_info"] = new JsonObject { ["dungeon_id"] = own.Key, ["hp"] = GetInt(own.Value, "hp"), ["status"] = 0 };
        return Data(data);
    }

    // Summons the player's own boss for summon_num summon stones (refused with ret 2 without them).
    [Route("dungeon/create")]
    JsonObject DungeonCreate(Request r)
    {
        int cost = GetInt(DungeonConfig, "summon_num");
        if (GetInt(r.Player, "summon") < cost)
            return Fail(2, "not enough summon stones");
        r.Player["summon"] = GetInt(r.Player, "summon") - cost;
        foreach (var b in Bosses.Where(b => GetString(b.Value, "owner") == r.Uid).ToList())
            b.Value["remain_hp"] = 0;
        string id = "d" + r.Uid + "-" + Bosses.Count;
        var boss = new JsonObject
        {
            ["owner"] = r.Uid, ["name"] = GetString(r.Player, "name"), ["hp"] = GetInt(DungeonConfig, "hp"), ["remain_hp"] = GetInt(DungeonConfig, "hp"),
            ["remain_time"] = GetLong(DungeonConfig, "dungeon_expire"), ["players"] = new JsonArray(),
        };
        Bosses[id] = boss;
        JsonObject data = BossReply(id, boss, r.Player);
        data["props_summon"] = GetInt(r.Player, "summon");
        data["call_num"] = 0;
        return Data(data);
    }

    [Route("dungeon/join")]
    JsonObject DungeonJoin(Request r)
    {
        JsonNode boss = Bosses[r.Get("dungeon_id", "")];
        return boss == null ? Fail(2, "no such dungeon") : Data(BossReply(r.Get("dungeon_id"), boss, r.Player));
    }

    // Checks the sign, decodes the hurt, takes a shell and lowers the boss's HP; the last blow rewards the attacker.
    [Route("dungeon/attack")]
    JsonObject DungeonAttack(Request r)
    {
        string id = r.Get("dungeon_id", ""), data = r.Get("data", "");
        if (r.Get("sign", "") != Md5Hex(data + id + DungeonSignSalt))
            return Fail(3, "bad sign");
        int[] attack = DecodeAttack(data);
        JsonNode boss = Bosses[id];
        if (attack == null || boss == null || GetInt(boss, "remain_hp") <= 0)
            return Fail(2, "bad attack");
        if (GetInt(r.Player, "dungeongun") <= 0)
            return Fail(4, "no shells");
        r.Player["dungeongun"] = GetInt(r.Player, "dungeongun") - 1;
        int hurt = Math.Min(attack[0], GetInt(boss, "remain_hp"));
        boss["remain_hp"] = GetInt(boss, "remain_hp") - hurt;
        JsonArray players = boss["players"].AsArray();
        JsonNode me = players.FirstOrDefault(p => GetString(p, "uid") == r.Uid);
        if (me == null)
            players.Add(me = new JsonObject { ["uid"] = r.Uid, ["name"] = GetString(r.Player, "name"), ["damage"] = 0 });
        me["damage"] = GetInt(me, "damage") + hurt;

        JsonObject reply = BossReply(id, boss, r.Player);
        int status = GetInt(boss, "remain_hp") == 0 ? 1 : 0;
        reply["status"] = status;
        reply["weak_time"] = 0;
        if (status == 1)
        {
            JsonArray list = PlayerList(boss);
            int rank = list.Select(p => GetString(p, "uid")).ToList().IndexOf(r.Uid) + 1;
            reply["dungeon_info"] = new JsonObject { ["damage"] = GetInt(me, "damage"), ["rank"] = rank, ["status"] = 1, ["reward"] = DungeonConfig["reward"].DeepClone() };
            reply["siteuid"] = GetString(Dungeon["friends"].AsArray().FirstOrDefault(f => GetString(f, "uid") == GetString(boss, "owner")), "siteuid", "");
            JsonObject rewards = Dungeon["rewards"].AsObject();
            if (rewards[r.Uid] == null) rewards[r.Uid] = new JsonArray();
            rewards[r.Uid].AsArray().Add(new JsonObject
            {
                ["uid"] = r.Uid, ["name"] = GetString(r.Player, "name"), ["damage"] = GetInt(me, "damage"), ["fbpic"] = Url(GetString(r.Player, "fbpic", "")),
                ["dungeon_id"] = id, ["result"] = DungeonConfig["reward"].DeepClone(),
            });
        }
        return Data(reply);
    }

    // The friends' bosses that are still alive.
    [Route("dungeon/friends")]
    JsonObject DungeonFriends(Request r)
    {
        var list = new JsonArray();
        foreach (var b in Bosses.Where(b => GetString(b.Value, "owner") != r.Uid && GetInt(b.Value, "remain_hp") > 0))
        {
            int hp = GetInt(b.Value, "hp"), remain = GetInt(b.Value, "remain_hp");
            list.Add(new JsonObject
            {
                ["uid"] = GetString(b.Value, "owner"), ["name"] = GetString(b.Value, "name"), ["dungeon_id"] = b.Key,
                ["fbpic"] = Url(GetString(b.Value, "fbpic", "")), ["cur_pic"] = GetInt(b.Value, "cur_pic"), ["hp"] = hp, ["remain_hp"] = remain,
                ["percent"] = remain * 100 / hp, ["status"] = 0, ["remain_time"] = GetLong(b.Value, "remain_time"),
                ["has_invate"] = b.Value["invited"]?.AsArray().Any(u => u.GetValue<string>() == r.Uid) == true ? 1 : 0,
                ["has_fight"] = b.Value["players"].AsArray().Any(p => GetString(p, "uid") == r.Uid) ? 1 : 0,
            });
        }
        return Data(list);
    }

    [Route("dungeon/rewards")]
    JsonObject DungeonRewards(Request r)
    {
        return Data(Dungeon["rewards"]?[r.Uid]?.DeepClone() ?? new JsonArray());
    }

    // Claims the reward of a boss: adds its money to the player and drops it from the list.
    [Route("dungeon/reward")]
    JsonObject DungeonReward(Request r)
    {
        JsonArray rewards = Dungeon["rewards"]?[r.Uid]?.AsArray();
        JsonNode reward = rewards?.FirstOrDefault(x => GetString(x, "dungeon_id") == r.Get("dungeon_id"));
        if (reward == null)
            return Fail(2, "no such reward");
        rewards.Remove(reward);
        r.Player["money"] = GetLong(r.Player, "money") + GetLong(reward["result"], "money");
        return Data(reward["result"].DeepClone());
    }

    [Route("dungeon/inviteList")]
    JsonObject DungeonInviteList(Request r)
    {
        return Data(Dungeon["friends"].DeepClone());
    }

    // list: uids joined by ','; all: "1" for every friend. Marks them invited to the player's own boss.
    [Route("dungeon/invite")]
    JsonObject DungeonInvite(Request r)
    {
        var own = Bosses.FirstOrDefault(b => GetString(b.Value, "owner") == r.Uid && GetInt(b.Value, "remain_hp") > 0);
        if (own.Key == null)
            return Fail(2, "no dungeon");
        var uids = r.Get("all") == "1" ? Dungeon["friends"].AsArray().Select(f => GetString(f, "uid")) : r.Get("list", "").Split(',', StringSplitOptions.RemoveEmptyEntries);
        own.Value["invited"] = new JsonArray(uids.Select(u => (JsonNode)u).ToArray());
        return Ok();
    }

    [Route("dungeon/detail")]
    JsonObject DungeonDetail(Request r)
    {
        JsonNode boss = Bosses[r.Get("dungeon_id", "")];
        return boss == null ? Fail(2, "no such dungeon") : Data(PlayerList(boss));
    }
}
