using System;
using UnityEngine;
using LocalNotifications;

/// <summary>
/// Schedules the daily bonus reminder as a local notification.
/// </summary>
public class NotificationSender : MonoBehaviour
{
    /// <summary>Schedules the daily bonus reminder to fire the given number of seconds from now.</summary>
    public void SendNotification(int seconds)
    {
        NotificationCenter.Schedule(LanguageControllerScript.Instance.GetDailyBonus(), LocalizationManager.i.GetText(LString.NOT_DAILY), TimeSpan.FromSeconds(seconds));
    }
}
