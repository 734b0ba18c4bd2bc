/*
 * Manages a player's friends, invitations, gift spins and chat through one lazily created
 * singleton. HTTP requests load friend and invitation lists, claim and send spins, and change
 * friendships. Chat uses the YIM SDK, whose callbacks only queue events or messages under a lock;
 * a coroutine started in Initialize drains those queues on the main thread. Private chat history
 * is kept per friend, trimmed to fixed limits and saved to a per-user file. SetChatRoomIDAndZone
 * must run before Initialize, because the zone and room id it stores are used when logging in and
 * joining the room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Besides the HTTP flows, the class receives login, message, chat room and download callbacks from
/// the YIM SDK. Each callback either queues work for the main-thread coroutine or does nothing.
/// </summary>
public class MyFriendsModule: YIM.LoginListen,YIM.MessageListen,YIM.ChatRoomListen,YIM.DownloadListen{
    //chat room id and data
    private ulong roomID;
    /// <summary>
    /// Region codes are turned into YIM.ServerZone values by their position in this list, so the
    /// order of entries decides the mapping.
    /// </summary>
    private List<string> zones = new List<string>(new string[]{"cn","sngp","us","hk","kr","au","de","br","in","ja","ir"});
    private string chatServerZone;
    /// <summary>
    /// Casts the index of the stored region code, so "us" gives zone value 2. A code that is not in
    /// the list gives -1.
    /// </summary>
    private YIM.ServerZone chatZone{get{return (YIM.ServerZone)zones.IndexOf(chatServerZone);}}
    //save chat records
    public List<PersonalChatRecord> chatRecords = new List<PersonalChatRecord>();
    /// <summary>
    /// Per-friend cap applied by CleanSomeMsgRecord: a record holding 130 messages keeps only its
    /// last 100.
    /// </summary>
    private int personalChatLimit = 100;
    /// <summary>
    /// Overall cap across all private records. Trimming starts only once the total reaches this
    /// plus cleanNum.
    /// </summary>
    private int totalChatLimit = 5000;
    private int cleanNum = 100;//当记录快要超过限制时，清除多少条
    /// <summary>
    /// Comma-separated uids built up during SendAll and posted by RequestSendAll. DisposeAll resets
    /// it.
    /// </summary>
    private string puid = string.Empty;
    
    #region  singleton
    private static MyFriendsModule module;
    /// <summary>
    /// Registers the event listeners once for each instance. OnGameLogout removes them and clears
    /// the singleton, so the next access creates a fresh instance that registers them again.
    /// </summary>
    private MyFriendsModule(){
        EventCenter.AddListener("Logout",OnGameLogout);
        EventCenter.AddListener("FriendListChanged",OnFriendListChange);
    }
    public static MyFriendsModule mInstance{get{
        if(module == null){
            module = new MyFriendsModule();
        }
        return module;
    }}
    #endregion
    
    public List<RelationData> relations;
    public Dictionary<int,MyFriendData> friends;
    public List<GlobalChatMsg> global;
    private bool isInitialized;
    private bool isChatLoginSucc;
    private bool isChatJoinRoomSucc;

    public bool chatLoginSucc{get{return isChatLoginSucc;}}
    public bool chatJoinRoomSucc{get{return isChatJoinRoomSucc;}}

    /// <summary>
    /// True when energy is below its maximum and some friend has a spin to claim, or when there is
    /// an unread chat, or when an invitation is still undecided.
    /// </summary>
    public bool needShowRedPoint{get{
        return (Global.wheelData.energy < Global.wheelData.maxEnergy && spinCanClaim > 0) || newChat > 0 || relationNotManaged > 0; 
    }}
    public int newChat{get{
        if(chatRecords == null) return 0;
        int count = 0;
        foreach(PersonalChatRecord record in chatRecords){
            if(record.hasNew) count++;
        }
        return count;
    }}
    public int spinCanClaim{get{
        if(friends == null) return 0;
        int count = 0;
        foreach(MyFriendData data in friends.Values){
            if(data.canGet) count++;
        }
        return count;
    }}
    private int _haveGot;
    public int haveGot{get{return _haveGot;}}
    private int _maxTiliCanGet;
    public int maxTiliCanGet{get{return _maxTiliCanGet;}}
    private bool _requestingSpins;
    public bool requestingSpins{get{return _requestingSpins;}}
    private bool _requestingRelation;
    public bool requestingRelation{get{return _requestingRelation;}}
    public int relationNotManaged{get{
        if(relations == null) return 0;
        int count = 0;
        foreach(RelationData data in relations){
            if(data.status == RelationData.inviteStatus.init) count++;
        }
        return count;
    }}
    
    /// <summary>
    /// Guarded by isInitialized, so repeated calls do nothing until OnGameLogout clears the flag.
    /// Outside the editor, login is asynchronous: chat records are read and the room is joined only
    /// after OnYIMLogin succeeds. In the editor, records are read directly and both chat flags are
    /// set without the SDK.
    /// </summary>
    public void Initialize(){
        if(isInitialized) return;
        isInitialized = true;

        recvCache = new List<YIM.MessageInfoBase>();
        // Per frame, this coroutine handles at most one queued SDK event and one received message.
        cRecvMsg = CoroutineProxy.Start(RecvEventInMainThread());
        if(!Utils.IsUnityEditor()){
            YIM.IMAPI.Instance().SetLoginListen(this);
            YIM.IMAPI.Instance().SetMessageListen(this);
            YIM.IMAPI.Instance().SetChatRoomListen(this);
            YIM.IMAPI.Instance().SetDownloadListen(this);
            YIM.IMAPI.Instance().SetServerZone(chatZone);
            YIM.IMAPI.Instance().Init("YOUR_YOUME_APP_KEY","YOUR_YOUME_APP_SECRET");
            ChatLogin();
        }else{
            ReadChatRecords();
            isChatLoginSucc = true;
            global = new List<GlobalChatMsg>();
            isChatJoinRoomSucc = true;
        }
    }

    /// <summary>
    /// Stops the receive coroutine and detaches the listeners before dropping the singleton, then
    /// saves history. WriteChatRecords still sees chatLoginSucc at this point, because the flags
    /// are cleared only by an SDK logout event.
    /// </summary>
    private void OnGameLogout(object obj){
        if(cRecvMsg != null){
            CoroutineProxy.Stop(cRecvMsg);
            cRecvMsg = null;
        }
        EventCenter.RemoveListener("Logout",OnGameLogout);
        EventCenter.RemoveListener("FriendListChanged",OnFriendListChange);
        if(!Utils.IsUnityEditor()){
            YIM.IMAPI.Instance().Logout();
        }
        isInitialized = false;
        module = null;
        WriteChatRecords();
    }
    
    /// <summary>
    /// Responds to server pushes about the friend list. "add" reloads invitations, "agree" reloads
    /// the spin list, and "del" removes the friend later. Any other action is ignored.
    /// </summary>
    private void OnFriendListChange(object obj){
        JsonData data = (JsonData)obj;
        string action = JsonUtils.GetString(data,"action",string.Empty);
        switch(action){
            case "add": //get spins list,relation list
                LoadRelationData();
                break;
            case "agree"://get spins list
                LoadSpinsData();
                break;
            case "del":
                int uid = JsonUtils.GetInt(data,"uid",0);
                    CoroutineProxy.Start(Waiting4RemoveFriend(uid));
                break;
        }
    }
    
    /// <summary>
    /// Holds off the removal while the friends UI is open on a panel other than adding friends or
    /// global chat. CleanSomeMsgRecord then drops the removed friend's chat record, but only while
    /// friends is still non-empty.
    /// </summary>
    private IEnumerator Waiting4RemoveFriend(int uid){
        while(UIMyFriends.active && (UIMyFriends.showingPanel != UIMyFriends.showType.addFriends && UIMyFriends.showingPanel != UIMyFriends.showType.globalChat)){
            yield return null;
        }
        if(friends == null) yield break;
        friends.Remove(uid);
        CleanSomeMsgRecord();
    }

    /// <summary>
    /// An empty or non-numeric "id" makes Convert.ToUInt64 throw. A missing "region" falls back to
    /// "us".
    /// </summary>
    public void SetChatRoomIDAndZone(JsonData json){
        string idStr = JsonUtils.GetString(json,"id",string.Empty);
        roomID = System.Convert.ToUInt64(idStr);
        chatServerZone = JsonUtils.GetString(json,"region","us");
    }

    /// <summary>
    /// LoadSpinsData only starts a request, so SendAllMessage works on the friend dictionary that
    /// is already loaded.
    /// </summary>
    public void SendQuietMessage(){
        LoadSpinsData();
        SendAllMessage();
    }

    /// <summary>
    /// Shared by SendAllMessage and SendAll. It maps a platform id to a game uid for the batch
    /// currently being sent.
    /// </summary>
    Dictionary<string,int> ids = new Dictionary<string, int>();
    List<string> tencentids = new List<string>();
    /// <summary>
    /// Sends platform messages in batches of at most 50 ids, and only on the Tencent platform. On
    /// other platforms the batches are built and then discarded. For example, 120 platform friends
    /// give batches of 50, 50 and 20.
    /// </summary>
    private void SendAllMessage(){
        if(friends == null || friends.Count <= 0) return;
        ids.Clear();
        foreach(MyFriendData data in friends.Values){
            if(data.friendType == FriendType.FBandTencent){
                ids[data.platformID] = data.uid;
            }
            if(ids.Count >= 50){
                if(Global.platform == Platform.Tencent){
                    // This snapshot of the batch's platform ids is what
                    // OnSendAllSpinsSTencentCallBack later looks up in ids.
                    tencentids = new List<string>(ids.Keys);
                    FriendsController.GetInstance().TencentFriend.SendQuietMessage("WantedSend", new List<string>(ids.Keys), "wanted", null);
                }
                ids.Clear();
            }
        }
        if(ids.Count>0){
            if(Global.platform == Platform.Tencent){
                tencentids = new List<string>(ids.Keys);
                FriendsController.GetInstance().TencentFriend.SendQuietMessage("WantedSend", new List<string>(ids.Keys), "wanted", null);
            }
            ids.Clear();
        }
    }

    public void LoadSpinsData(){
        // Only one spin-list request runs at a time. The flag is cleared on both the failure and
        // the success path, so callers such as Accept can wait on it.
        if(_requestingSpins) return;
        _requestingSpins = true;
        _haveGot = 0;
        HTTP.Submit("userfriend/list/",null,delegate(JsonData json) {
            if(JsonUtils.GetInt(json,"ret",int.MinValue) != 0){
                _requestingSpins = false;
                return;
            }
            // The dictionary is replaced rather than updated, so friends removed on the server
            // disappear here too.
            friends = new Dictionary<int, MyFriendData>(); 
            _maxTiliCanGet = JsonUtils.GetInt(json,"max",50);
            _haveGot = JsonUtils.GetInt(json,"cur",0);
            // The presence of the "free" key adds an extra entry under uid 0. Whether that entry
            // can be claimed depends on "free" being 1.
            ParseFriendsData(JsonUtils.GetArray(json,"list"),json.Keys.Contains("free"),JsonUtils.GetInt(json,"free",0) == 1);
            // Trimming runs against the new friend list, so chat records of people who are no
            // longer friends are dropped.
            CleanSomeMsgRecord();

            //update chatrecord list
            EventCenter.Invoke("UpdateNoticeNum");

            //update notice and chat
            EventCenter.Invoke("ActivitiesUpdate",Utils.Hash("id","chat","notice",needShowRedPoint));
            _requestingSpins = false;
        });
    }

    /// <summary>
    /// A later entry with the same uid overwrites an earlier one. A list item without "uid" is
    /// stored under key 0.
    /// </summary>
    private void ParseFriendsData(JsonData[] datas, bool hasBoom, bool canClaimBoom = false){
        if(hasBoom){
            friends[0] = new MyFriendData(canClaimBoom);
        }
        foreach(JsonData json in datas){
            friends[JsonUtils.GetInt(json,"uid",0)] = new MyFriendData(json);
        }
    }
    
    public void LoadRelationData(){
        if(_requestingRelation) return;
        _requestingRelation = true;
        // The flag is cleared before ret is checked, so a failed request also allows a new one.
        // IgnoreAll waits on this flag.
        HTTP.Submit("relation/get/",null,delegate(JsonData json) {
            _requestingRelation = false;
            if(JsonUtils.GetInt(json,"ret",int.MinValue) != 0){
                return;
            }
            relations = new List<RelationData>();
            foreach(JsonData data in JsonUtils.GetArray(json,"data")){
                relations.Add(new RelationData(data));
            }
            EventCenter.Invoke("ActivitiesUpdate",Utils.Hash("id","chat","notice",needShowRedPoint));
            EventCenter.Invoke("MyFriendNumUpdate");
        });
    }

    public GlobalChatMsg GetlastGlobalMsg(){
        if(global == null || global.Count <= 0) return null;
        return global[global.Count - 1];
    }

    /// <summary>
    /// Only the first record with a matching uid is examined. A record with no messages gives null.
    /// </summary>
    public ChatMsg GetLastPersonalMsg(int uid){
        if(chatRecords == null) return null;
        foreach(PersonalChatRecord record in chatRecords){
            if(record.uid != uid) continue;
            if(record.msgs != null && record.msgs.Count > 0){
                return record.msgs[record.msgs.Count - 1];
            }
            break;
        }
        return null;
    }
    
    /// <summary>
    /// One file per user id inside Unity's persistent data folder.
    /// </summary>
    private string path{get{
        return string.Format("{0}/{1}.data",Application.persistentDataPath,Global.userData.uid);
    }}

    public void WriteChatRecords(){
        // Nothing is written in the editor, before chat login has succeeded, or when there are no
        // records. In those cases an existing file is left untouched.
        if(Utils.IsUnityEditor() || !chatLoginSucc || chatRecords == null || chatRecords.Count <= 0) return;
        try{
            FileStream fs = new FileStream(path,FileMode.OpenOrCreate,FileAccess.Write,FileShare.Write);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(fs,chatRecords);
            fs.Close();
        }catch(System.Exception e){
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// A missing file or a failed deserialisation leaves an empty list, so chatRecords is never
    /// null afterwards. Loaded records are trimmed straight away.
    /// </summary>
    private void ReadChatRecords(){
        if(!File.Exists(path)){
            chatRecords = new List<PersonalChatRecord>();
            return;
        }
        try{
            using(FileStream fs = new FileStream(path,FileMode.Open)){
                BinaryFormatter bf = new BinaryFormatter();
                chatRecords = (List<PersonalChatRecord>)bf.Deserialize(fs);
            }
            CleanSomeMsgRecord();
        }catch(System.Exception e){
            chatRecords = new List<PersonalChatRecord>();
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// First, iterating backwards, it drops records of users not in a non-empty friend list and
    /// cuts each remaining record to its newest personalChatLimit messages. If friends is null or
    /// empty, no record is dropped for that reason. If the total then reaches 5100 or more, it
    /// removes the surplus one message at a time. Each removal takes the first message of the
    /// record whose first message has the earliest recordTime. For example, a total of 5120 removes
    /// 120 messages, leaving 5000. A record left empty is removed.
    /// </summary>
    private void CleanSomeMsgRecord(){
        if(chatRecords == null) return;
        for(int i = chatRecords.Count-1;i>=0;i--){
            if(friends != null && friends.Count > 0 && !friends.ContainsKey(chatRecords[i].uid)){
                chatRecords.RemoveAt(i);
            }
            else if(chatRecords[i].msgs.Count > personalChatLimit){
                chatRecords[i].msgs.RemoveRange(0,chatRecords[i].msgs.Count - personalChatLimit);
            }
        }

        int total = 0;
        foreach(PersonalChatRecord record in chatRecords){
            total += record.msgs.Count;
        }

        if(total < totalChatLimit + cleanNum) return;
        total -= totalChatLimit;
        PersonalChatRecord oldest = null;
        for(int i = 0;i < total;i++){
            oldest = null;
            foreach(PersonalChatRecord record in chatRecords){
                if(oldest == null) oldest = record;
                else if(oldest.msgs[0].recordTime > record.msgs[0].recordTime){
                    oldest = record;
                }
            }
            if(oldest == null) return;
            oldest.msgs.RemoveAt(0);

            if(oldest.msgs.Count <= 0)    chatRecords.Remove(oldest);
        }
    }
    
    /// <summary>
    /// On success, the local claim count goes up and the energy reported by the server in "tili" is
    /// applied. If "tili" is absent, the current energy is kept.
    /// </summary>
    public IEnumerator Claim1Spin(int uid){
        WWWForm form = new WWWForm();
        form.AddField("puid",uid);
        HTTPOperation operation = HTTP.Submit("userfriend/get/",form);
        yield return operation;
        JsonData json = operation.GetJsonData();
        if(JsonUtils.GetInt(json,"ret",int.MinValue) != 0){
            TopTip.Show(Language.GetText("UI.FreeSpins.NetFail"));
            yield break;
        }
        _haveGot ++;
        EventCenter.Invoke("AddEnergy",Utils.Hash("energy",JsonUtils.GetInt(json,"tili",Global.wheelData.energy)));
        EventCenter.Invoke("MyFriendDataChange",Utils.Hash("uid",uid,"claim",true));
    }
    
    private bool isFBComplete;
    private bool isFBSucc;
    /// <summary>
    /// For a logged-in player and a FBandTencent friend, the platform gift must succeed before the
    /// server is told. The coroutine polls isFBComplete, which OnSendSpins, OnSendSpinsCallback or
    /// Send2FB sets. Guests skip the platform step. The uid must already be in friends, which must
    /// not be null.
    /// </summary>
    public IEnumerator Send1Spin(int uid){
        if(!friends.ContainsKey(uid)){
            yield break;
        }
        if(!Global.isGuest){
            if(friends[uid].friendType == FriendType.FBandTencent){
                isFBComplete = false;
                isFBSucc = false;
                Send2FB(uid);
                while(!isFBComplete){
                    yield return null;
                }
                if(!isFBSucc){
                    TopTip.Show(Language.GetText("UI.FreeSpins.SendFail"));
                    yield break;
                }
            }
        }
        WWWForm form = new WWWForm();
        form.AddField("puid",uid);
        HTTPOperation operation = HTTP.Submit("userfriend/send/",form);
        yield return operation;
        JsonData json = operation.GetJsonData();
        if(JsonUtils.GetInt(json,"ret",int.MinValue) != 0){
            TopTip.Show(Language.GetText("UI.FreeSpins.SendFail"));
            yield break;
        }
        TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.SendSucc")));
        EventCenter.Invoke("MyFriendDataChange",Utils.Hash("uid",uid,"send",true));
        EventCenter.Invoke("DailyTaskRecord",Utils.Hash("id","friend_gift","record",1));
    }

    private void SendTencent(int uid){

    }

    /// <summary>
    /// Tencent sends a heart, and other platforms send a Facebook app request. If the friend has no
    /// platform id, completion is set without success, so Send1Spin shows the send failure.
    /// </summary>
    private void Send2FB(int uid){
        if(!friends.ContainsKey(uid)) return;
        string id = friends[uid].platformID;
        if(!string.IsNullOrEmpty(id)){
            if(Global.platform == Platform.Tencent){
                FriendsController.GetInstance().TencentFriend.SendHeartToFriend(id,OnSendSpins);
            }else{
                FacebookDelegate.AppRequest(FBRequestType.SendSpins,new string[]{id},OnSendSpinsCallback);
            }
        }else{
            isFBComplete = true;
        }
    }

    private void OnSendSpins(bool isSucc){
        isFBComplete = true;
        isFBSucc = isSucc;
    }
    /// <summary>
    /// Any non-empty result string counts as success. An empty result leaves isFBSucc false.
    /// </summary>
    private void OnSendSpinsCallback(string result,IEnumerable<string> to,string requestId){
        isFBComplete = true;
        if(!string.IsNullOrEmpty(result)){
            isFBSucc = true;
        }
    }

    private bool _spinStatusChange;
    public bool spinStatusChange{get{return _spinStatusChange;}}
    /// <summary>
    /// Sends to everyone who can receive first, and does so even when the claim cap is reached.
    /// Claiming is skipped with a tip when _haveGot has reached the daily maximum or energy is
    /// full. Callers read spinStatusChange afterwards to learn whether any status bits changed.
    /// </summary>
    public IEnumerator DisposeAll(){
        _spinStatusChange = false;
        isSendComplete = false;
        puid = string.Empty;
        if(CanSend()){
            yield return SendAll();
        }
        if(_haveGot >= _maxTiliCanGet){
            TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.GetLimit"),_maxTiliCanGet));
            yield break;
        }
        if(Global.wheelData.energy >= Global.wheelData.maxEnergy){
            TopTip.Show(Language.GetText("UI.FreeSpins.Max"));
            yield break;
        }
        yield return ClaimAll();
    }
    
    /// <summary>
    /// Builds a comma list of every claimable uid, for example uids 12 and 34 give "12,34", and
    /// posts it in one request. The server's "succ" list marks which claims succeeded.
    /// </summary>
    private IEnumerator ClaimAll(){
        string puid = null;
        foreach(MyFriendData data in friends.Values){
            if(data.canGet){
                if(string.IsNullOrEmpty(puid)){
                    puid = data.uid.ToString();
                }else{
                    puid = string.Format("{0},{1}",puid,data.uid.ToString());
                }
            }
        }
        if(string.IsNullOrEmpty(puid)){
            TopTip.Show(Language.GetText("UI.FreeSpins.CanNotGet"));
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("puid",puid);
        HTTPOperation operation = HTTP.Submit("userfriend/get/",form);
        yield return operation;
        JsonData json = operation.GetJsonData();
        if(JsonUtils.GetInt(json,"ret",int.MinValue) != 0){
            NetUtils.BadNetwork();
            yield break;
        }
        string retStr = JsonUtils.GetString(json,"succ",string.Empty);
        if(string.IsNullOrEmpty(retStr)) yield break;
        string[] succ = retStr.Split(new char[]{',',});
        // count is the number of comma-separated entries in "succ". That number is added to
        // _haveGot and shown in the tip.
        int count = succ.Length;
        List<int> succList = new List<int>();
        for(int i=0;i<count;i++){
            try{
                succList.Add(System.Convert.ToInt32(succ[i]));
            }catch(System.Exception e){
                Debug.LogError(e);
            }
        }
        foreach(MyFriendData data in friends.Values){
            if(succList.Contains(data.uid)){
                // Each successful uid gets the value 4 OR-ed into spinStatus. RequestSendAll uses
                // the value 1 for sent spins.
                data.spinStatus = (char)(data.spinStatus | 4);
            }
        }

        _haveGot+=count;
        TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.ClaimSucc"),count));

        EventCenter.Invoke("AddEnergy",Utils.Hash("energy",JsonUtils.GetInt(json,"tili",Global.wheelData.energy)));
        _spinStatusChange = true;
    }

    private bool CanSend(){
        if(friends == null || friends.Count <= 0) return false;
        foreach(MyFriendData data in friends.Values){
            if(data.canSend){
                return true;
            }
        }
        return false;
    }

    bool isSendComplete;
    /// <summary>
    /// Friends without a platform id type are added to puid directly. Platform friends are batched
    /// by 50 and added only when their platform callback reports them. Each batch waits for
    /// isSendComplete before ids is cleared, because the callbacks look uids up in ids. Because
    /// puid starts empty, the first append gives a leading comma, such as ",7,9", which is stripped
    /// to "7,9" before posting.
    /// </summary>
    private IEnumerator SendAll(){
        ids.Clear();
        foreach(MyFriendData data in friends.Values){
            if(!data.canSend) continue;
            if(data.friendType == FriendType.FBandTencent){
                ids[data.platformID] = data.uid;
            }else{
                puid = string.Format("{0},{1}",puid,data.uid.ToString());
            }
            if(ids.Count >= 50){
                isSendComplete = false;
                if(Global.platform == Platform.Tencent){
                    tencentids = new List<string>(ids.Keys);
                    FriendsController.GetInstance().TencentFriend.SendHeartToFriendList(new List<string>(ids.Keys),OnSendAllSpinsSTencentCallBack);
                }else{
                    FacebookDelegate.AppRequest(FBRequestType.SendSpins,ids.Keys,OnSendAllSpinsCallback);
                }
                while(!isSendComplete){
                    yield return null;
                }
                ids.Clear();
            }
        }
        if(ids.Count>0){
            isSendComplete = false;
            if(Global.platform == Platform.Tencent){
                tencentids = new List<string>(ids.Keys);
                FriendsController.GetInstance().TencentFriend.SendHeartToFriendList(new List<string>(ids.Keys),OnSendAllSpinsSTencentCallBack);
            }else{
                FacebookDelegate.AppRequest(FBRequestType.SendSpins,ids.Keys,OnSendAllSpinsCallback);
            }
            while(!isSendComplete){
                yield return null;
            }
            ids.Clear();
        }
        if(puid.StartsWith(",")){
            puid = puid.Substring(1,puid.Length-1);
        }
        yield return RequestSendAll();
    }

    /// <summary>
    /// On success, every id of the current Tencent batch that is found in ids adds its uid to puid.
    /// On failure, nothing is added. Both cases release the wait in SendAll.
    /// </summary>
    private void OnSendAllSpinsSTencentCallBack(bool isSucc){
        if(isSucc){
            int uid = 0;
            foreach(string str in tencentids){
                if(ids.TryGetValue(str,out uid)){
                    puid = string.Format("{0},{1}",puid,uid);
                }
            }
        }
        isSendComplete = true;
    }

    /// <summary>
    /// Every branch sets isSendComplete so that SendAll resumes. In the non-empty result branch,
    /// only the recipients listed in "to" that are found in ids add their uids to puid.
    /// </summary>
    private void OnSendAllSpinsCallback(string result,IEnumerable<string> to,string requestId){
        if(string.IsNullOrEmpty(result)){
            try{
                JsonData json = JsonMapper.ToObject(result);
            }catch(System.Exception e){
                Debug.LogError(e.StackTrace);
                Debug.LogError("Facebook invite result error:" + result);
            }
            isSendComplete = true;
        }else{
            if(to == null){
                isSendComplete = true;
                return;
            }
            int uid = 0;
            foreach(string str in to){
                if(ids.TryGetValue(str,out uid)){
                    puid = string.Format("{0},{1}",puid,uid);
                }
            }
            isSendComplete = true;
        }
    }

    /// <summary>
    /// Nothing is posted when puid is empty. On success, each friend whose uid appears in the
    /// posted list gets the value 1 OR-ed into spinStatus.
    /// </summary>
    private IEnumerator RequestSendAll(){
        if(string.IsNullOrEmpty(puid)){
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("puid",puid);
        HTTPOperation operation = HTTP.Submit("userfriend/send/",form);
        yield return operation;
        isSendComplete = true;
        JsonData json = operation.GetJsonData();
        if(JsonUtils.GetInt(json,"ret",int.MinValue) != 0){
            TopTip.Show(Language.GetText("UI.FreeSpins.SendFail"));
            yield break;
        }

        EventCenter.Invoke("DailyTaskRecord",Utils.Hash("id","friend_gift","record",int.MaxValue));


        List<string> sent = new List<string>(puid.Split(','));
        foreach(MyFriendData data in friends.Values){
            if(sent.Contains(data.uid.ToString())) data.spinStatus = (char)(data.spinStatus | 1);
        }
        TopTip.Show(Language.GetText("UI.FreeSpins.SendSucc"));
        _spinStatusChange = true;
    }
    
    /// <summary>
    /// A call that fails right away, and is not AlreadyLogined, is retried after one second, but
    /// only while the game is in the Playing state. Failures reported later through OnLogin use the
    /// same retry path.
    /// </summary>
    public void ChatLogin(){
        if(Utils.IsUnityEditor()) return;
        YIM.ErrorCode code = YIM.IMAPI.Instance().Login((ulong)Global.userData.uid,"constChatPassword",string.Empty);
        if(code != YIM.ErrorCode.Success && code != YIM.ErrorCode.AlreadyLogined && Global.gameStatus == GameStatus.Playing){
            CoroutineProxy.Start(Delay4ReLogin());
        }
    }
    /// <summary>
    /// SDK callback. It only queues the result, and OnYIMEvent handles it on the main thread.
    /// </summary>
    public void OnLogin (YIM.ErrorCode errorcode, ulong iYouMeID){
        lock(yimEvents){
            yimEvents.Add (new YIMEvent(YIMEvent.ONLOGIN,errorcode,null));
        }
    }

    /// <summary>
    /// On success, history is loaded before isChatLoginSucc is set, and WriteChatRecords refuses to
    /// save until that flag is true. The chat room is joined here as well.
    /// </summary>
    private void OnYIMLogin (YIM.ErrorCode errorcode){
        if(errorcode != YIM.ErrorCode.Success && errorcode != YIM.ErrorCode.AlreadyLogined){
            CoroutineProxy.Start(Delay4ReLogin());
        }else{
            ReadChatRecords();
            ChatJoinRoom();
            isChatLoginSucc = true;
        }
    }

    private IEnumerator Delay4ReLogin(){
        yield return new WaitForSeconds(1);
        if(Global.gameStatus != GameStatus.Playing) yield break;
        ChatLogin();
    }
    
    public void OnLogout (){
        lock(yimEvents){
            yimEvents.Add (new YIMEvent(YIMEvent.ONLOGOUT,YIM.ErrorCode.Success,null));
        }
    }

    /// <summary>
    /// Both chat flags are cleared and login is retried, so the chat stays connected for as long as
    /// the game is in the Playing state.
    /// </summary>
    private void OnYIMLogout (){
        isChatLoginSucc = false;
        isChatJoinRoomSucc = false;
        CoroutineProxy.Start(Delay4ReLogin());
    }
    
    public void ChatJoinRoom(){
        if(Utils.IsUnityEditor()) return;
        YIM.IMAPI.Instance().JoinChatRoom(roomID);
    }
    public void OnJoinRoomResponse (YIM.ErrorCode errorcode, YIM.GroupEvent evt, ulong iChatRoomID){
        lock(yimEvents){
            yimEvents.Add (new YIMEvent(YIMEvent.ONJOINROOM,errorcode,null));
        }
    }
    /// <summary>
    /// A failure retries the join after one second. On success, the global message list is created
    /// if it does not exist yet, and then the room is marked as joined.
    /// </summary>
    private void OnYIMJoinRoom(YIM.ErrorCode errorcode){
        if(errorcode != YIM.ErrorCode.Success){
            CoroutineProxy.Start(Delay4ReJoinRoom());
        }else{
            if(global == null) global = new List<GlobalChatMsg>();
            isChatJoinRoomSucc = true;
        }
    }

    private IEnumerator Delay4ReJoinRoom(){
        yield return new WaitForSeconds(1);
        if(Global.gameStatus != GameStatus.Playing) yield break;
        ChatJoinRoom();
    }
    
    public void OnLeaveRoomResponse (YIM.ErrorCode errorcode, ulong iChatRoomID){
        lock(yimEvents){
            yimEvents.Add (new YIMEvent(YIMEvent.ONLEAVEROOM,errorcode,null));
        }
    }

    /// <summary>
    /// Leaving the room always triggers a rejoin.
    /// </summary>
    private void OnYIMLeaveRoom (){
        ChatJoinRoom();
    }
    
    /// <summary>
    /// The global list must exist, either from a room join or from editor initialisation. The
    /// message is stored locally even when sending fails, together with the error code. In the
    /// editor, the requestID stays 0 and the code stays Success.
    /// </summary>
    public bool SendMessageGlobal(string msg){
        ulong requestID = 0;
        YIM.ErrorCode code = YIM.ErrorCode.Success;
        msg = ProcessMsg(msg);
        if(!Utils.IsUnityEditor()){
            code = YIM.IMAPI.Instance().SendTextMessage(roomID,YIM.ChatType.ChatTypeChatRoom,msg,out requestID);
        }
        global.Add(new GlobalChatMsg(Global.userData.uid,requestID,msg,code));
        
        EventCenter.Invoke("MyFriendNewMsg",Utils.Hash("global",true));
        if(code != YIM.ErrorCode.Success) Debug.LogError(code);
        return code == YIM.ErrorCode.Success;
    }
    /// <summary>
    /// A failed send stores nothing. On success, an existing conversation gets the message and
    /// moves to the front, so the list stays ordered with the most recent first. Otherwise a new
    /// record is created, which requires recvID to be in friends.
    /// </summary>
    public bool SendMessagePrivate(int recvID, string msg){
        ulong requestID = 0;
        YIM.ErrorCode code = YIM.ErrorCode.Success;
        msg = ProcessMsg(msg);
        if(!Utils.IsUnityEditor()){
            code = YIM.IMAPI.Instance().SendTextMessage((ulong)recvID,YIM.ChatType.ChatTypePeerToPeer,msg,out requestID);
        }
        if(code != YIM.ErrorCode.Success){
            Debug.LogError(code);
            return false;
        }
        foreach(PersonalChatRecord record in chatRecords){
            if(record.uid == recvID){
                record.msgs.Add(new ChatMsg(Global.userData.uid,requestID,msg,code));
                // Removing while iterating does not break the loop, because the method returns
                // straight after the move.
                chatRecords.Remove(record);
                chatRecords.Insert(0,record);
                EventCenter.Invoke("MyFriendNewMsg",Utils.Hash("uid",recvID));
                return true;
            }
        }

        PersonalChatRecord newRecord = new PersonalChatRecord(friends[recvID]);
        newRecord.uid = recvID;
        newRecord.msgs.Add(new ChatMsg(Global.userData.uid,requestID,msg,code));
        chatRecords.Insert(0,newRecord);
        EventCenter.Invoke("MyFriendNewMsg",Utils.Hash("uid",recvID));
        return true;
    }
    
    /// <summary>
    /// Wraps the text in a JSON object together with the sender's profile. A positive head index
    /// becomes "head/N", and otherwise headUrl is used.
    /// </summary>
    private string ProcessMsg(string msg){
        JsonData json = new JsonData();
        json["nick"] = Global.userData.nick;
        json["headUrl"] = Global.userData.head > 0 ? string.Format("head/{0}",Global.userData.head):Global.userData.headUrl;
        json["vip"] = Global.userData.vipStatus == VIPStatus.vip;
        json["star"] = Global.userData.stars;
        json["msg"] = msg;
        return json.ToJson();
    }

    /// <summary>
    /// Global messages are searched first, then private records, and the first message with a
    /// matching requestID wins.
    /// </summary>
    private ChatMsg FindChatMsgByRequestID(ulong requestID){
        if(global != null){
            foreach(GlobalChatMsg gMsg in global){
                if(gMsg.requestID == requestID)
                    return gMsg;
            }
        }
        foreach(PersonalChatRecord record in chatRecords){
            foreach(ChatMsg pMsg in record.msgs){
                if(pMsg.requestID == requestID)
                    return pMsg;
            }
        }
        return null;
    }
    
    public void OnSendMessageStatus (ulong iRequestID, YIM.ErrorCode errorcode){
        lock(yimEvents){
            yimEvents.Add (new YIMEvent(YIMEvent.ONSENDSTATUS,errorcode,iRequestID));
        }
    }

    /// <summary>
    /// Updates the stored message's status. A failure raises ChatRequestFail with the request id. A
    /// successful global room message starts UseSpeaker, which reports use of the speaker prop to
    /// the server.
    /// </summary>
    private void OnYIMSendStatus (ulong iRequestID, YIM.ErrorCode errorcode){
        ChatMsg msg = FindChatMsgByRequestID(iRequestID);
        if(msg == null) return;
        msg.status = errorcode;
        if(errorcode != YIM.ErrorCode.Success){
            Debug.LogError(errorcode);
            EventCenter.Invoke("ChatRequestFail",msg.requestID);
        }else{
            if(msg is GlobalChatMsg && global.Contains((GlobalChatMsg)msg)){
                CoroutineProxy.Start(UseSpeaker());
            }
        }
    }

    private IEnumerator UseSpeaker(){
        WWWForm form = new WWWForm();
        form.AddField("type","speaker");
        HTTPOperation operation = HTTP.Submit("props/use/",form);
        yield return operation;
        JsonData json = operation.GetJsonData();
        if(JsonUtils.GetInt(json,"ret",int.MinValue) != 0){
            yield break;
        }
        // The server's remaining speaker count replaces the local one. If it is absent, the old
        // value is kept.
        Global.userData.speaker = JsonUtils.GetInt(json,"speaker",Global.userData.speaker);
    }
    
    public void OnSendAudioMessageStatus (ulong iRequestID, YIM.ErrorCode errorcode, string strText, string strAudioPath, int iDuration){

    }
    
    List<YIM.MessageInfoBase> recvCache;
    /// <summary>
    /// SDK callback. It only adds the message to the cache under a lock, and OnYIMMsg handles it
    /// later.
    /// </summary>
    public void OnRecvMessage (YIM.MessageInfoBase message){
        lock(recvCache){
            recvCache.Add(message);
        }
    }
    public void OnDownload (ulong iRequestID, YIM.ErrorCode errorcode, string strSavePath){
        
    }

    private Coroutine cRecvMsg;
    private IEnumerator RecvEventInMainThread(){
        while(true){
            yield return null;
            OnYIMEvent();
            OnYIMMsg();
        }
    }
    
    private class YIMEvent{
        public const string ONLOGIN = "onLogin";
        public const string ONLOGOUT = "onLogout";
        public const string ONJOINROOM = "onJoinRoom";
        public const string ONLEAVEROOM = "onLeaveRoom";
        public const string ONSENDSTATUS = "onSendStatus";
        public string yimEvent;
        public YIM.ErrorCode errorCode;
        public object obj;
        public YIMEvent(string yimEvent,YIM.ErrorCode errorCode,object obj){
            this.yimEvent = yimEvent;
            this.errorCode = errorCode;
            this.obj = obj;
        }
    }

    List<YIMEvent> yimEvents = new List<YIMEvent>();
    
    /// <summary>
    /// Handles only the oldest queued event and removes it after its handler returns. The lock is
    /// held for the whole time, so new SDK callbacks wait until the handler finishes.
    /// </summary>
    private void OnYIMEvent(){
        lock(yimEvents){
            if(yimEvents.Count <= 0)return ;
            switch(yimEvents[0].yimEvent){
                case YIMEvent.ONLOGIN:
                    OnYIMLogin(yimEvents[0].errorCode);
                    break;
                case YIMEvent.ONLOGOUT:
                    OnYIMLogout();
                    break;
                case YIMEvent.ONJOINROOM:
                    OnYIMJoinRoom(yimEvents[0].errorCode);
                    break;
                case YIMEvent.ONLEAVEROOM:
                    OnYIMLeaveRoom();
                    break;
                case YIMEvent.ONSENDSTATUS:
                    // obj carries the boxed request id that OnSendMessageStatus queued.
                    OnYIMSendStatus((ulong)yimEvents[0].obj,yimEvents[0].errorCode);
                    break;
            }
            yimEvents.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// GetMsgInRecvCache has already removed the message, so a room message that arrives while
    /// global is null is dropped rather than kept.
    /// </summary>
    private void OnYIMMsg(){
        if(recvCache == null || recvCache.Count <= 0) return;
        YIM.TextMessage msg = GetMsgInRecvCache();
        if(msg == null) return;

        switch(msg.ChatType){
            case YIM.ChatType.ChatTypePeerToPeer:
                OnNewPrivateMsg(msg);
                break;
            case YIM.ChatType.ChatTypeBroadcast:
            case YIM.ChatType.ChatTypeChatRoom:
                if(global == null) return;
                OnNewGlobalMsg(msg);
                break;
        }

        EventCenter.Invoke("ActivitiesUpdate",Utils.Hash("id","chat","notice",needShowRedPoint));
    }

    /// <summary>
    /// Returns the first cached message that is not a private message from a non-friend. Private
    /// messages from non-friends stay in the cache until the sender is in friends. If the chosen
    /// entry is not a text message, it is removed and null is returned for this frame.
    /// </summary>
    private YIM.TextMessage GetMsgInRecvCache(){
        lock(recvCache){
            YIM.TextMessage msg= null;
            foreach(YIM.MessageInfoBase m in recvCache){
                if(m.ChatType == YIM.ChatType.ChatTypePeerToPeer){
                    if(friends == null || !friends.ContainsKey((int)m.SenderID)) continue;
                }
                msg = m as YIM.TextMessage;
                if(msg == null) recvCache.Remove(m);
                break;
            }
            if(msg != null) recvCache.Remove(msg);
            return msg;
        }
    }

    /// <summary>
    /// An existing conversation is moved to the front. An unknown sender gets a new record, which
    /// relies on the sender being in friends, as GetMsgInRecvCache ensures. The unread mark is set
    /// unless the UI is currently chatting with this sender. Only the event for a new record
    /// carries the "newChat" flag.
    /// </summary>
    private void OnNewPrivateMsg(YIM.TextMessage msg){
        PersonalChatRecord record = null;
        bool isNew = true;
        foreach(PersonalChatRecord r in chatRecords){
            if(r.uid == (int)msg.SenderID){
                record = r;
                chatRecords.Remove(record);
                isNew = false;
                break;
            }
        }
        //record not found
        if(isNew){
            record = new PersonalChatRecord(friends[(int)msg.SenderID]);
        }
        record.hasNew = !UIMyFriends.IsChating((int)msg.SenderID);
        record.msgs.Add(new ChatMsg((int)msg.SenderID,msg.Serial,msg.Content,YIM.ErrorCode.Success));
        chatRecords.Insert(0,record);
        if(!isNew){
            EventCenter.Invoke("MyFriendNewMsg",Utils.Hash("uid",(int)msg.SenderID));
        }else{
            EventCenter.Invoke("MyFriendNewMsg",Utils.Hash("uid",(int)msg.SenderID,"newChat",true));
        }

    }

    private void OnNewGlobalMsg(YIM.TextMessage msg){
        global.Add(new GlobalChatMsg((int)msg.SenderID,msg.Serial,msg.Content,YIM.ErrorCode.Success));
        EventCenter.Invoke("MyFriendNewMsg",Utils.Hash("global",true));
    }

    /// <summary>
    /// The SDK is uninitialised only on Android and iOS.
    /// </summary>
    public void OnApplicationQuit(){
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
            YIM.IMAPI.Instance().UnInit();
        }
    }
    
    /// <summary>
    /// The source type is sent as its lowercase enum name. Each server ret code maps to a different
    /// tip, with -8 and -9 sharing the limit message and any unlisted code showing the generic
    /// failure.
    /// </summary>
    public IEnumerator Add(int uid,FriendType type){
        WWWForm form = new WWWForm();
        form.AddField("fuid",uid);
        form.AddField("src",type.ToString().ToLower());
        HTTPOperation operation = HTTP.Submit("relation/add/",form);
        yield return operation;
        
        JsonData json = operation.GetJsonData();
        switch(JsonUtils.GetInt(json,"ret",int.MinValue)){
            case 0:
                TopTip.Show(Language.GetText("UI.MyFriends.addSucc"));
                break;
            case 1:
                //是好友
                TopTip.Show(Language.GetText("UI.MyFriends.addOwned"));
                break;
            case -5:
                TopTip.Show(Language.GetText("UI.MyFriends.addSended"));
                break;
            case -6:
                TopTip.Show(Language.GetText("UI.MyFriends.addCD"));
                break;
            case -7:
                TopTip.Show(Language.GetText("UI.MyFriends.addDailyLimit"));
                break;
            case -9:
            case -8:
                TopTip.Show(Language.GetText("UI.MyFriends.addLimit"));
                break;
            default:
                TopTip.Show(Language.GetText("UI.MyFriends.addFail"));
                break;
        }
    }

    /// <summary>
    /// After the server accepts, the matching invitation is marked as accepted locally. The spin
    /// list is then reloaded, and the coroutine waits until that request, or one already running,
    /// has finished.
    /// </summary>
    public IEnumerator Accept(int uid){
        WWWForm form = new WWWForm();
        form.AddField("fuid",uid);
        HTTPOperation operation = HTTP.Submit("relation/agree/",form);
        yield return operation;
        JsonData json = operation.GetJsonData();
        if(JsonUtils.GetInt(json,"ret",int.MinValue) != 0){
            NetUtils.BadNetwork();
            yield break;
        }
        foreach(RelationData data in relations){
            if(data.uid == uid){
                data.status = RelationData.inviteStatus.accept;
            }
        }
        LoadSpinsData();
        while(_requestingSpins){
            yield return null;
        }
    }

    /// <summary>
    /// Joins the uids of all undecided invitations as ",a,b" and drops the first character, giving
    /// "a,b". On success, those invitations are removed locally. The coroutine then waits for any
    /// relation reload that is still running.
    /// </summary>
    public IEnumerator IgnoreAll(){
        string ids = string.Empty;
        foreach(RelationData data in relations){
            if(data.status == RelationData.inviteStatus.init){
                ids = string.Format("{0},{1}",ids,data.uid);
            }
        }
        if(string.IsNullOrEmpty(ids)) yield break;
        ids = ids.Substring(1,ids.Length-1);
        WWWForm form = new WWWForm();
        form.AddField("fuid",ids);
        HTTPOperation operation = HTTP.Submit("relation/reject/",form);
        yield return operation;
        
        JsonData json = operation.GetJsonData();
        if(JsonUtils.GetInt(json,"ret",int.MinValue) != 0){
            TopTip.Show(Language.GetText("UI.MyFriends.rejectFail"));
            yield break;
        }
        for(int i=relations.Count-1;i>=0;i--){
            if(relations[i].status == RelationData.inviteStatus.init){
                relations.RemoveAt(i);
            }
        }
        while(_requestingRelation){
            yield return null;
        }
    }
    
    public bool IsInList(int uid){
        if(friends == null) return false;
        if(friends.ContainsKey(uid))return true;
        return false;
    }
    
    private bool _deleteSucc;
    public bool deleteSucc{get{return _deleteSucc;}}
    /// <summary>
    /// FBandTencent friends are never deleted here. On success, the friend and their first chat
    /// record are removed, and deleteSucc is set so that the caller can check it once the coroutine
    /// ends.
    /// </summary>
    public IEnumerator DeleteFriend(int uid){
        _deleteSucc = false;
        if(friends == null || !friends.ContainsKey(uid) || friends[uid].friendType == FriendType.FBandTencent) yield break;
        WWWForm form = new WWWForm();
        form.AddField("fuid",uid);
        HTTPOperation operation = HTTP.Submit("relation/del/",form);
        yield return operation;
        
        JsonData json = operation.GetJsonData();
        if(JsonUtils.GetInt(json,"ret",int.MinValue) != 0){
            NetUtils.BadNetwork();
            yield break;
        }
        friends.Remove(uid);

        foreach(PersonalChatRecord record in chatRecords){
            if(record.uid == uid){
                chatRecords.Remove(record);
                break;
            }
        }
        _deleteSucc = true;
    }
}
