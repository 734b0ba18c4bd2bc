/*
 * Opens the quick-payment shop and routes friend invites. Money shops receive quickPayMoeny and
 * Energy shops receive 0, both with InviteFriends as the callback. CheckEnergy opens the Energy
 * shop when energy reaches zero, and if the camera is not yet in Play it first waits for that
 * through a CameraStatus listener.
 */
using UnityEngine;

public class ShortCutManager
{
    public static long quickPayMoeny = 0;
    public static void Show(ShopType type)
    {
        if (type == ShopType.Money)
        {
            UIQuickPayment.Show(ShopType.Money, InviteFriends, quickPayMoeny);
        }
        else
        {
            UIQuickPayment.Show(ShopType.Energy, InviteFriends, 0L);
        }
    }

    public static void QuickPayMoney()
    {
        UIQuickPayment.Show(ShopType.Money, null, quickPayMoeny);
    }

    public static void InviteFriends()
    {
        // Guests go straight to the friends route. Other players get the invite activity, the
        // plain route or a recall window, depending on the active activities and whether they can
        // invite.
        if (Config.FriendEnabled)
        {
            if (Global.isGuest)
            {
                FriendsController.GetInstance().Route();
            }
            else if (FriendsController.GetInstance().canInviteFriends)
            {
                if (ActivityModule.HaveActivity("invite") && Global.platform != Platform.Tencent)
                {
                    CoroutineProxy.Start(InviteActivities.show(0.4f));
                }
                else
                {
                    FriendsController.GetInstance().Route();
                }
            }
            else
            {
                if (ActivityModule.HaveActivity("callBack") && !UIRecallFriends.isRequested && UIRecallFriends.canRecall)
                {
                    CoroutineProxy.Start(UIRecallFriends.Show());
                }
            }
        }
    }

    public static void CheckEnergy()
    {
        if (Global.wheelData.energy == 0 && !Global.busy)
        {
            if (Global.camera.status == CameraStatus.Play)
            {
                Show(ShopType.Energy);
            }
            else
            {
                // Removing before adding keeps a single listener however often CheckEnergy runs
                // before Play.
                EventCenter.RemoveListener("CameraStatus", OnCameraChanged);
                EventCenter.AddListener("CameraStatus", OnCameraChanged);
            }
        }
    }

    private static void OnCameraChanged(object args)
    {
        CameraStatus status = (CameraStatus)(int)args;

        if (status == CameraStatus.Play)
        {
            // Unsubscribes before rechecking, so a later Play change does not reopen the shop;
            // energy and busy are checked again.
            EventCenter.RemoveListener("CameraStatus", OnCameraChanged);
            CheckEnergy();
        }
    }

}
