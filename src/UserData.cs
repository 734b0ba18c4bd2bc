using LitJson;

/// <summary>
/// The player's profile and balances. Money, diamond and speaker fire "MoneyChanged",
/// "DiamondChanged" and "ChatHornChange" (with the new value) when they change; the other fields
/// are plain.
/// </summary>
public class UserData
{
    public int uid;
    public string nick = string.Empty;
    /// <summary>
    /// Built-in head picture number; 0 means the picture at headUrl is used.
    /// </summary>
    public int head;
    public string headUrl = string.Empty;
    public int stars;
    public int vip;
    public VIPStatus vipStatus = VIPStatus.notVIP;
    /// <summary>
    /// Newbie guide step; 0 when the guide is done.
    /// </summary>
    public int guide;
    public bool showGiftCode;
    public int heart;
    public int fishCount;
    public int wantedCount;
    public int summon;
    public int shell;
    public int maxIslandId = 1;
    public string subscriberId = string.Empty;
    /// <summary>
    /// The usual size of an energy pack in the shop.
    /// </summary>
    public int buyNum;
    /// <summary>
    /// URL of the ship price table (loaded through CacheFile).
    /// </summary>
    public string mapConfig = string.Empty;
    /// <summary>
    /// Money spent on ships in this session.
    /// </summary>
    public long MoneyHaveCost;
    /// <summary>
    /// Distribution channel the session reports; set by UpdateChannelFromTencent.
    /// </summary>
    public string channel = string.Empty;

    long mMoney;
    public long money
    {
        get { return mMoney; }
        set
        {
            if (mMoney == value) return;
            mMoney = value;
            EventCenter.Invoke("MoneyChanged", value);
        }
    }

    int mDiamond;
    public int diamond
    {
        get { return mDiamond; }
        set
        {
            if (mDiamond == value) return;
            mDiamond = value;
            EventCenter.Invoke("DiamondChanged", value);
        }
    }

    int mSpeaker;
    public int speaker
    {
        get { return mSpeaker; }
        set
        {
            if (mSpeaker == value) return;
            mSpeaker = value;
            EventCenter.Invoke("ChatHornChange", value);
        }
    }

    /// <summary>
    /// Sets the wanted order count; with notify, "WantedCountChanged" carries the new count.
    /// </summary>
    public void SetWantedCount(int count, bool notify)
    {
        wantedCount = count;
        if (notify)
        {
            EventCenter.Invoke("WantedCountChanged", count);
        }
    }

    /// <summary>
    /// Called before a Tencent login: the session is reported under the Tencent channel.
    /// </summary>
    public void UpdateChannelFromTencent()
    {
        channel = Platform.Tencent.ToString();
    }

    /// <summary>
    /// Fills the profile from the player object of the login reply. Missing keys keep the current
    /// values.
    /// </summary>
    public void Load(JsonData player)
    {
        if (player == null) return;
        uid = JsonUtils.GetInt(player, "uid", uid);
        nick = JsonUtils.GetString(player, "name", nick);
        head = JsonUtils.GetInt(player, "cur_pic", head);
        headUrl = JsonUtils.GetString(player, "fbpic", headUrl);
        stars = JsonUtils.GetInt(player, "star", stars);
        vip = JsonUtils.GetInt(player, "vip", vip);
        vipStatus = (VIPStatus)JsonUtils.GetInt(player, "vipStatus", (int)vipStatus);
        guide = JsonUtils.GetInt(player, "guide", guide);
        showGiftCode = JsonUtils.GetBool(player, "showGiftCode", showGiftCode);
        money = JsonUtils.GetLong(player, "money", money);
        diamond = JsonUtils.GetInt(player, "diamond", diamond);
        heart = JsonUtils.GetInt(player, "heart", heart);
        fishCount = JsonUtils.GetInt(player, "fish", fishCount);
        wantedCount = JsonUtils.GetInt(player, "tongjiling", wantedCount);
        speaker = JsonUtils.GetInt(player, "speaker", speaker);
        summon = JsonUtils.GetInt(player, "summon", summon);
        shell = JsonUtils.GetInt(player, "dungeongun", shell);
        // maxPlanet is the number of islands in the game; without it the player's own island
        // (planet) is the last one known.
        maxIslandId = JsonUtils.GetInt(player, "maxPlanet", JsonUtils.GetInt(player, "planet", maxIslandId));
        subscriberId = JsonUtils.GetString(player, "subscriberId", subscriberId);
        buyNum = JsonUtils.GetInt(player, "buyNum", buyNum);
        mapConfig = JsonUtils.GetString(player, "mapConfig", mapConfig);
    }
}
