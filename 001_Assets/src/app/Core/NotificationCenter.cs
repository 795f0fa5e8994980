/*
 * Schedules local notifications for when vigor and SP will be full, and reports the push
 * registration ID to the server. Update polls about every 10 seconds until a registration ID is
 * obtained and sent. Changing IsON updates the push status and triggers another report.
 */
using UnityEngine;
using dalmetor;

public class NotificationCenter
{
    public NotificationCenter()
    {
    }

    private bool m_bRegisted = false;
    private float m_tTick = 0;
    private bool m_isOn = true;
    private string m_registrationId = string.Empty;

    public const int NOTI_STR_FULL_VIGOR = 5001;
    public const int NOTI_STR_FULL_SP = 5002;

    public bool IsON
    {
        get
        {
            return m_isOn;
        }
        set
        {
            m_isOn = value;
            // The setter always calls OnIsOnChange, even when the value is unchanged.
            OnIsOnChange(m_isOn);
        }
    }

    public void SaveNotifications()
    {
        if (!IsON)
        {
            return;
        }

        var player = App.Prop.Player;

        if (player != null && player.UID > 0)
        {

            if (player.MaxVigor > player.Vigor)
            {
                // The delay is the time left until the next point plus the time for each remaining
                // point after it. For example, with max 100, current 97, 120 s remaining and 300 s
                // per point, the delay is 120,000 + 2 × 300,000 = 720,000 ms.
                long timeMS =
                    player.RemainVigorSec * 1000 + (player.MaxVigor - 1 - player.Vigor) * SysTimeConfig.arr[0].vigorTime * 1000;
                App.PlatMgr.platFuc.ScheduleNotification(timeMS.ToString(),
                    "1001",
                    string.Empty,
                    TextConfig.dic[NOTI_STR_FULL_VIGOR].value);
            }

            if (player.MaxSP > player.SP)
            {
                long timeMS =
                    player.RemainSPSec * 1000 + (player.MaxSP - 1 - player.SP) * SysTimeConfig.arr[0].spTime * 1000;
                App.PlatMgr.platFuc.ScheduleNotification(timeMS.ToString(),
                    "1002",
                    string.Empty,
                    TextConfig.dic[NOTI_STR_FULL_SP].value);
            }
        }
    }

    public void Update()
    {
        if (m_bRegisted)
        {
            return;
        }

        // The counter accumulates frame time, so a query happens after a little more than 10
        // seconds and then restarts from 0.
        if (m_tTick > 10)
        {
            QueryRegistrationID();
            m_tTick = 0;
        }
        else
        {
            m_tTick += Time.deltaTime;
        }
    }

    ///上报推送设备号
    public void QueryRegistrationID()
    {
        if (App.PlatMgr.basePlatFuc == null)
        {
            return;
        }

        // When there is no platform helper or no server connection, the method returns without
        // marking the ID as registered, so the next poll tries again.
        if (!App.RPC.Connected)
        {
            return;
        }

        var bundleID = App.PlatMgr.basePlatFuc.QueryBundleID();
        m_registrationId = App.PlatMgr.basePlatFuc.QueryRegistrationID();

        if (!string.IsNullOrEmpty(m_registrationId))
        {
            m_bRegisted = true;
            // When notifications are off, an empty ID is sent, and the flag tells the server
            // whether the device runs iOS. The message has the form
            // "bundleID,True|False,registrationID".
            var switchduli = IsON ? m_registrationId : string.Empty;
            var platform = Application.platform == RuntimePlatform.IPhonePlayer;
            App.RPC.Remote.pvpNotice(bundleID + "," + platform.ToString() + "," + switchduli);
        }
    }

    // 推送开关状态发生变化.
    private void OnIsOnChange(bool isOn)
    {
        Debug.LogError("OnIsOnChange:" + isOn);
        App.PlatMgr.basePlatFuc.SetJPushStatus(isOn);
        QueryRegistrationID();
    }
}
