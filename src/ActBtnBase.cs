/*
 * Drives one activity-center button. Awake caches and clears the time and content labels. A
 * subclass assigns _data and calls ChangeIconAndContent. A click goes through OnBtnClick into a
 * coroutine that opens the panel matching _data.id. While that coroutine runs,
 * Global.activityVisible is false, so further clicks return early; at the end the notice flag is
 * cleared and visibility is restored. Update refreshes the countdown label about once per second,
 * and when the remaining time reaches zero it raises an ActivitiesUpdate event a single time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActBtnBase : MonoBehaviour {
    Text time;
    Text content;

    /// <summary>
    /// Time.time of the last countdown refresh. Because it starts at 0, the first refresh happens
    /// once Time.time reaches one second.
    /// </summary>
    float updateTime;
    protected ActivityCenterDataBase _data;

    void Awake() {
        time = transform.FindChild("time").GetComponent<Text>();
        time.text = string.Empty;
        content = transform.FindChild("content").GetComponent<Text>();
        content.text = string.Empty;
        updateTime = 0;
    }

    protected void OnBtnClick() {
        // Ignored while the game is busy, while the camera is not in play or island mode, or while
        // another activity panel is already being opened.
        if(Global.busy || Global.camera.isPlayOrIsland == false || !Global.activityVisible) {
            return;
        }

        StartCoroutine(BtnClick());
    }

    IEnumerator BtnClick() {
        Global.activityVisible = false;
        switch(_data.id) {
            case "loginReward":
                yield return UIDailyBonus.Show(false);
                break;
            case "invite":
                // Stores today's date as an integer. ActButton.updateData compares against it to
                // decide whether the invite red point shows again.
                PlayerPrefs.SetInt("InviteActionData", Convert.ToInt32(Utils.GetDate()));
                yield return InviteActivities.show(0.4f);
                break;
            case "firstPay":
                if(UIFirstPay.model.needShow) {
                    UIFirstPay.source = "firstPay_click";
                    yield return UIFirstPay.Show(Utils.Hash("skipType", ShopType.Energy, "hasOpen", true), Config.MainUITweenDuration);
                }
                break;
            case "olTime":
                yield return UIOnline.Show();
                break;
            case "dailyTask":
                yield return UIDailyTask.Show(Config.MainUITweenDuration);
                break;
            case "pic":
                yield return UIPuzzle.Show();
                break;
            case "vip":
                yield return UIVIP.Show(null, Config.MainUITweenDuration);
                break;
            case "callBack":
                if(!Global.isGuest)
                    yield return UIRecallFriends.Show();
                break;
            case "chat":
                yield return UIMyFriends.Show(UIMyFriends.showType.globalChat, true, Config.MainUITweenDuration);
                break;
            case "dungeon":
                // Enters the dungeon only if the current island id has reached the configured open
                // value; otherwise the unlock panel is shown instead.
                if(Global.islandData.islandId >= ActivityModule.mInstance.extDatas["dungeon"].open) {
                    yield return DungeonSceneManager.EnterDungeon(0);
                } else {
                    yield return UIDungeonUnlock.Init();
                }
                break;
                case "christmas":
                yield return UIPuzzleSanta.Init();
                break;
                case "discount":
                yield return InitializeAndShowShop();
                break;
        }
        _data.notice = false;
        Global.activityVisible = true;
    }

    IEnumerator InitializeAndShowShop() {
        // Global.locked is held for the whole load-and-wait, and released only after the shop is
        // shown.
        Global.locked = true;
        var timeMark = Time.time;
        yield return UIShop.Initialize();
        // Waits out whatever is left of the tween duration after initialization. For example, a
        // 0.3 s duration with 0.1 s spent in UIShop.Initialize waits 0.2 s more before showing.
        yield return new WaitForSeconds(Config.MainUITweenDuration-(Time.time-timeMark));
        UIShop.Show(1);
        Global.locked = false;
    }

    protected void ChangeIconAndContent() {
        SetImgAndContent(Global.assets.activeIcon.GetSprite(_data.id));
    }

    /// <summary>
    /// Base check used by subclasses: false means there is no data yet and the caller should stop.
    /// </summary>
    public virtual bool updateData() {
        if(_data == null) {
            return false;
        }
        return true;
    }

    void SetImgAndContent(Sprite sprite) {
        // A missing sprite leaves the current icon in place, but the content text is still
        // replaced from _data.
        if(sprite != null) {
            Image img = transform.FindChild("Button/Icon").GetComponent<Image>();
            img.sprite = sprite;
            img.SetNativeSize();
        }
        content.text = _data.content;          
    }

    void Update() {
        // Throttles the countdown refresh to about once per second instead of every frame.
        if(Time.time - updateTime >= 1) {
            UpdateRemainTime();
            updateTime = Time.time;
        }
    }

    void UpdateRemainTime() {
        if(_data == null || !_data.needShowRemain) {
            return;
        }

        if(_data.remainTimeSpan.TotalSeconds <= 0) {
            if(time.text.Equals("00:00:00"))//避免「0达到显示时间」逻辑重复执行
                return;
            // Turning needShowRemain off makes later calls return at the first check. firstPay
            // reports done as false, while every other id reports true.
            _data.needShowRemain = false;
            var done = true;
            if(_data.id.Equals("firstPay")) {
                done = false;
            }
            EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", _data.id, "done", done, "notice", false));
            time.text = "00:00:00";
        } else {
            time.text = _data.remainTime;
        }
    }
}
