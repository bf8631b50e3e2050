using LocalNotifications;

/// <summary>
/// Local notifications of the device.
/// </summary>
public class Notif
{
    public static Notif i = new Notif();

    /// <summary>Cancels every scheduled notification.</summary>
    public void CancelAll()
    {
        NotificationCenter.CancelAll();
    }
}
