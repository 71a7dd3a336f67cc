using System.Collections.Generic;

namespace Notifications
{
	/// <summary>
	/// Schedules nothing. Every call only builds a message for Log, which drops it.
	/// </summary>
	public class EditorLocalNotificationBinder : ILocalNotificationBinder
	{
		void Log(string msg)
		{
		}

		public void ScheduleNotification(Notification notification)
		{
			Log(string.Format("[ScheduleNotification {0}]", notification));
		}

		public void CancelNotification(Notification notification)
		{
			Log(string.Format("[CancelNotification {0}]", notification));
		}

		public List<Notification> ScheduledLocalNotifications
		{
			// Always a new empty list, so cancel queries never find anything to cancel.
			get { return new List<Notification>(); }
		}

		public void CancelAllNotifications()
		{
			Log("[CancelAllNotifications]");
		}

		public void EraseBadgeCount()
		{
			Log("[EraseBadgeCount]");
		}

		public void AskPermissions()
		{
			Log("[AskPermissions]");
		}
	}
}
