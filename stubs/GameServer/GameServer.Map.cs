// Stand-in for the game server's world map paths "bigMap/*": ship levels a planet, friends on the map, fish to collect.
using System.Text.Json.Nodes;

public partial class GameServer
{
    JsonObject MapOf(Request r)
    {
        if (r.Player["map"] == null)
            r.Player["map"] = new JsonObject { ["levels"] = new JsonObject(), ["collectFish"] = 0, ["friends"] = new JsonObject() };
        return r.Player["map"].AsObject();
    }

    // Fish come from ships: with none bought there is no fish timer.
    int IndicatorTime(Request r)
    {
        foreach (var kv in MapOf(r)["levels"].AsObject())
            if (GetInt(MapOf(r)["levels"], kv.Key) > 0)
                return GetInt(State["config"]["map"], "indicatorTime", 2);
        return 0;
    }

    [Route("bigMap/getData")]
    JsonObject MapGetData(Request r)
    {
        var levels = new JsonObject();
        int max = GetInt(r.Player, "maxPlanet", 1);
        for (int i = 1; i <= max; i++)
            levels[i.ToString()] = GetInt(MapOf(r)["levels"], i.ToString());
        var reply = Ok();
        reply["mapData"] = levels;
        reply["friend"] = MapOf(r)["friends"].DeepClone();
        return reply;
    }

    [Route("bigMap/getFish")]
    JsonObject MapGetFish(Request r)
    {
        var reply = Ok();
        reply["fish"] = GetInt(r.Player, "fish");
        reply["collectFish"] = GetInt(MapOf(r), "collectFish");
        reply["indicatorTime"] = IndicatorTime(r);
        reply["recoverTime"] = IndicatorTime(r);
        reply["minFish"] = GetInt(State["config"]["map"], "minFish", 1);
        return reply;
    }

    // Form: fish (the count the player collects).
    [Route("bigMap/calFish")]
    JsonObject MapCalFish(Request r)
    {
        int fish = r.GetInt("fish");
        if (fish < GetInt(State["config"]["map"], "minFish", 1))
            return Fail(-5);
        r.Player["fish"] = GetInt(r.Player, "fish") + fish;
        MapOf(r)["collectFish"] = 0;
        var reply = Ok();
        reply["totalfish"] = GetInt(r.Player, "fish");
        return reply;
    }

    // Form: planet (1-based island, up to the player's own), level (the next one, 1..3); takes the price from the map config.
    [Route("bigMap/buy")]
    JsonObject MapBuy(Request r)
    {
        int planet = r.GetInt("planet"), level = r.GetInt("level");
        JsonObject levels = MapOf(r)["levels"].AsObject();
        if (planet < 1 || planet > GetInt(r.Player, "planet", 1) || level > 3 || level != GetInt(levels, planet.ToString()) + 1)
            return Fail(-41);
        long price = GetLong(State["static"]["mapConfig.json"][planet.ToString()][level.ToString()], "money");
        if (GetLong(r.Player, "money") < price)
            return Fail(-41);
        r.Player["money"] = GetLong(r.Player, "money") - price;
        levels[planet.ToString()] = level;
        var reply = Ok();
        reply["collectFish"] = GetInt(MapOf(r), "collectFish");
        reply["money"] = GetLong(r.Player, "money");
        reply["planet"] = planet;
        reply["level"] = level;
        reply["recoverTime"] = IndicatorTime(r);
        reply["indicatorTime"] = IndicatorTime(r);
        return reply;
    }

    [Route("bigMap/del")]
    JsonObject MapDel(Request r)
    {
        MapOf(r)["levels"] = new JsonObject();
        return Ok();
    }
}
