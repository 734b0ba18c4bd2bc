// Stand-in for the game server's rating path: the first rating of a player earns the configured reward.
using System.Text.Json.Nodes;

public partial class GameServer
{
    // Form: uid, mark (1..5). Reply {ret} after an earlier rating, else {ret, <property totals>}.
    [Route("markReward/reward/")]
    JsonObject MarkReward(Request r)
    {
        int mark = r.GetInt("mark");
        if (mark < 1 || mark > 5)
            return Fail(1, "bad mark");
        bool rated = r.Player["rateMark"] != null;
        r.Player["rateMark"] = mark;
        JsonObject reply = Ok();
        if (rated)
            return reply;
        JsonObject reward = State["config"]["rateReward"].AsObject();
        foreach (var kv in reward)
        {
            long total = GetLong(r.Player, kv.Key) + GetLong(reward, kv.Key);
            r.Player[kv.Key] = total;
            reply[kv.Key] = total;
        }
        return reply;
    }
}
