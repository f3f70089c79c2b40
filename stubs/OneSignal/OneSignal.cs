// Stand-in for the OneSignal push SDK: the init chain registers the handlers; no service is reached.
// The host hands a notification to them with OneSignal.Deliver.
public class OSNotificationPayload
{
	public string title;
}

public class OSNotification
{
	public OSNotificationPayload payload;
}

public class OSNotificationOpenedResult
{
	public OSNotification notification;
}

public static class OneSignal
{
	public enum OSInFocusDisplayOption { None, InAppAlert }

	public delegate void NotificationReceived(OSNotification notification);
	public delegate void NotificationOpened(OSNotificationOpenedResult result);

	public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
	static NotificationReceived received;
	static NotificationOpened opened;

	public class Builder
	{
		NotificationReceived onReceived;
		NotificationOpened onOpened;

		public Builder HandleNotificationOpened(NotificationOpened handler) { onOpened = handler; return this; }
		public Builder HandleNotificationReceived(NotificationReceived handler) { onReceived = handler; return this; }

		public void EndInit()
		{
			received = onReceived;
			opened = onOpened;
		}
	}

	public static Builder StartInit(string appId)
	{
		return new Builder();
	}

	// A notification with this title arrives (opened false) or is opened by the user (opened true).
	public static void Deliver(string title, bool opened)
	{
		OSNotification n = new OSNotification { payload = new OSNotificationPayload { title = title } };
		if (opened) OneSignal.opened?.Invoke(new OSNotificationOpenedResult { notification = n });
		else received?.Invoke(n);
	}
}
