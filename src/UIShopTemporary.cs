/*
 * Drives a friend-invite panel. Awake picks the sprites and the outline colour from the login
 * type. The button asks the friends controller to invite, and a successful invite either claims a
 * reward from the server or only raises the local invite count. The reward request is signed with
 * an MD5 of the local timestamp plus a fixed suffix and sends that timestamp as well. A zero ret
 * updates the invite limits, may hide the shop or show the invite-all panel, then applies the
 * returned properties and pet.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// Friend-invite panel whose art depends on a QQ login versus any other.
/// </summary>
public class UIShopTemporary : MonoBehaviour
{
    [SerializeField]
    Sprite blue, green, qq, wc;
    [SerializeField]
    Image btnInvite, icon;
    void Awake()
    {
        btnInvite.sprite = Global.loginType == LoginType.QQ ? blue : green;
        icon.sprite = Global.loginType == LoginType.QQ ? qq : wc;
        icon.SetNativeSize();
        Outline outline = btnInvite.GetComponentInChildren<Outline>();
        // The outline is optional; when present, its colour follows the same login type as the
        // sprites.
        if (outline != null)
            outline.effectColor = (Global.loginType == LoginType.QQ ? new Color32(26, 89, 155, 255) : new Color32(70, 124, 19, 255));
    }
    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void OnBtnClick()
    { 
        FriendsController.GetInstance().TencentFriend.InviteFriend(InviteFriendCallBack);      
    }
    void InviteFriendCallBack(bool isSucc)
    {
        if (isSucc)
        {
            // When no reward can be claimed, a successful invite is only counted locally.
            if (FriendsController.GetInstance().CanGetReward)
            {
                GetReward();
            }
            else
            {
                FriendsController.GetInstance().InviteFriendsNum++;
            }    
        }
        else
        {
            TopTip.Show(Language.GetText("Tencent.invite.fail"));
        }
    }

    public void GetReward()
    {
        WWWForm form = new WWWForm();
        long time = NewDays.LocalTimeStamp;
        form.AddField("sign", Utils.StringToMD5(time + "SIGN_SALT_PLACEHOLDER"));
        form.AddField("type", time.ToString());
        HTTP.Submit("userinvite/sendReward", form, json =>
        {
            // A missing ret reads as int.MinValue and falls to the bad-network branch; ret 1 hands
            // control to FriendsController.Route.
            int result = JsonUtils.GetInt(json, "ret", int.MinValue);
            if (result == 0)
            {
                FriendsController.GetInstance().InviteFriendsNum = JsonUtils.GetInt(json, "limit");
                FriendsController.GetInstance().InviteFriendsMaxNum = JsonUtils.GetInt(json, "max");
                if (FriendsController.GetInstance().CanHidePanel)
                {
                    UIShop.Hide();
                }
                if (FriendsController.GetInstance().IsShowInviteAll)
                {
                    UIfriendsInviteAll.Show();
                }
                CoroutineProxy.Start(RewardGain(json));
                EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "invite", "record", 1));
            }
            else if (result == 1)
            {
                FriendsController.GetInstance().Route();
            }
            else
            {
                NetUtils.BadNetwork();
            }
        });
    }
    IEnumerator RewardGain(JsonData json)
    {
        // The pet is granted only after the returned user properties have been applied, and a pet
        // id of 0 or less grants none.
        yield return UserProperty.Update(json).WaitForCompletion();
        int petId = JsonUtils.GetInt(json, "pet");
        if (petId > 0)
            Pet.GainPet(petId);
    }
}
