/// <summary>
/// Three notification permission states, with NotDetermined as zero.
/// </summary>
public enum OSNotificationPermission {
    NotDetermined = 0,
    Authorized = 1,
    Denied = 2
}
