// Stand-in for the game server's shop paths: the catalogue, diamond exchanges, store orders and deliveries, wanted orders and invite rewards.
using System;
using System.Text.Json.Nodes;

public partial class GameServer
{
    static readonly string[] PropertyFields = { "money", "diamond", "tili", "fish", "heart", "tongjiling", "speaker", "summon", "dungeongun", "vip" };

    // The catalogue item with the pid, or null.
    JsonObject ShopItem(string pid)
    {
        foreach (var list in State["shop"]["list"].AsObject())
            foreach (JsonNode item in list.Value.AsArray())
                if (GetString(item, "pid") == pid)
                    return item.AsObject();
        return null;
    }

    static JsonObject Totals(JsonObject player)
    {
        JsonObject reply = Ok();
        foreach (string f in PropertyFields)
            reply[f] = player[f]?.DeepClone();
        return reply;
    }

    [Route("paycenter/get")]
    JsonObject PayGet(Request r)
    {
        return new JsonObject { ["ret"] = 0, ["list"] = new JsonArray(new JsonObject { ["type"] = "android" }) };
    }

    [Route("paycenter/list")]
    JsonObject PayList(Request r)
    {
        return new JsonObject { ["ret"] = 0, ["list"] = State["shop"]["list"].DeepClone() };
    }

    // pid, num: buys num portions of a diamond-priced good; the price comes off the diamonds.
    [Route("paycenter/exchange")]
    JsonObject PayExchange(Request r)
    {
        JsonObject item = ShopItem(r.Get("pid"));
        int num = r.GetInt("num");
        if (item == null || GetInt(item, "buyType") == 3 || num < 1)
            return Fail(1, "bad item");
        long cost = GetLong(item, "price") * num;
        if (GetLong(r.Player, "diamond") < cost)
            return Fail(2, "not enough diamonds");
        r.Player["diamond"] = GetLong(r.Player, "diamond") - cost;
        double dis = Math.Max(1, item["dis"] == null ? 1 : item["dis"].GetValue<double>());
        long amount = (long)Math.Round(GetLong(item, "buyNum") * dis) * num;
        switch (GetInt(item, "buyType"))
        {
            case 1: r.Player["money"] = GetLong(r.Player, "money") + amount; break;
            case 2: r.Player["tili"] = GetLong(r.Player, "tili") + amount; break;
            default:
                foreach (var kv in item["buyItem"].AsObject())
                    r.Player[kv.Key] = GetLong(r.Player, kv.Key) + GetLong(item["buyItem"], kv.Key) * num;
                break;
        }
        return Totals(r.Player);
    }

    // pid, src: opens a store order for a diamond pack.
    [Route("androidPay/order")]
    JsonObject AndroidOrder(Request r)
    {
        JsonObject item = ShopItem(r.Get("pid"));
        if (item == null || GetInt(item, "buyType") != 3)
            return Fail(1, "bad item");
        if (State["orders"] == null) State["orders"] = new JsonObject();
        string orderId = "order-" + (State["orders"].AsObject().Count + 1);
        State["orders"][orderId] = new JsonObject { ["uid"] = r.Uid, ["pid"] = r.Get("pid"), ["delivered"] = false };
        return new JsonObject { ["ret"] = 0, ["orderId"] = orderId };
    }

    // pid, src, receipt, signature: grants the pack of a paid order once; ret 1 when it was granted before, 3 when the receipt is not valid.
    [Route("androidPay/delivery")]
    JsonObject AndroidDelivery(Request r)
    {
        string receipt = r.Get("receipt", "");
        if (r.Get("signature", "") != Md5Hex(receipt + GetString(State["config"], "storeKey")))
            return Fail(3, "bad signature");
        JsonNode paid = JsonNode.Parse(receipt);
        JsonNode order = State["orders"]?[GetString(paid, "orderId", "")];
        if (order == null || GetString(order, "uid") != r.Uid || GetString(order, "pid") != GetString(paid, "productId"))
            return Fail(3, "unknown order");
        if (GetBool(order, "delivered"))
            return Fail(1, "delivered before");
        order["delivered"] = true;
        r.Player["diamond"] = GetLong(r.Player, "diamond") + GetLong(ShopItem(GetString(order, "pid")), "buyNum");
        return Totals(r.Player);
    }

    // payType, orderId: ret 2 once the order is paid and delivered.
    [Route("paycenter/query")]
    JsonObject PayQuery(Request r)
    {
        return GetBool(State["orders"]?[r.Get("orderId", "")], "delivered") ? Fail(2) : Ok();
    }

    [Route("report/info")]
    JsonObject ReportInfo(Request r)
    {
        return Ok();
    }

    // puid: posts a wanted order on the player, spending one ticket.
    [Route("tongji/use")]
    JsonObject WantedUse(Request r)
    {
        if (GetLong(r.Player, "tongjiling") < 1 || FindPlayer(r.Get("puid")) == null)
            return Fail(2, "no ticket");
        r.Player["tongjiling"] = GetLong(r.Player, "tongjiling") - 1;
        if (State["wanted"] == null) State["wanted"] = new JsonArray();
        State["wanted"].AsArray().Add(new JsonObject { ["uid"] = r.Uid, ["puid"] = r.Get("puid") });
        return new JsonObject { ["ret"] = 0, ["tongjiling"] = r.Player["tongjiling"].DeepClone() };
    }
}
