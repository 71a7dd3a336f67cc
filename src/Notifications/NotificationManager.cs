/*
 * Static front for local notifications; every call is forwarded to one ILocalNotificationBinder.
 * Permission is requested once, when the class is first used. Cancelling walks the binder's
 * current list and drops the matches. Scheduling builds a Notification with badge number 1.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Notifications
{
	public static class NotificationManager
	{
		public const string NOTIFICATION_TYPE_KEY = "notification_type";

		static ILocalNotificationBinder _binder;

		static NotificationManager()
		{
			// The binder is always the editor one here, and permissions are asked before any other
			// call can run.
			_binder = new EditorLocalNotificationBinder();
			AskForPermissions();
		}

		public static void AskForPermissions()
		{
			_binder.AskPermissions();
		}

		public static void ResetBadge()
		{
			_binder.EraseBadgeCount();
		}

		public static void CancelNotification(Func<Notification, bool> query)
		{
			CancelNotifications(query, 1);
		}

		public static void CancelAllNotifications(Func<Notification, bool> query)
		{
			CancelNotifications(query, -1);
		}

		/// <summary>
		/// The count stops the loop when it reaches zero: 1 cancels only the first match, while -1
		/// goes to -2, -3 and so on, never hits zero and so cancels every match.
		/// </summary>
		public static void CancelNotifications(Func<Notification, bool> query, int count = 1)
		{
			foreach (var notification in Notifications)
			{
				if (query(notification))
				{
					_binder.CancelNotification(notification);
					count--;
					if (count == 0) return;
				}
			}
		}

        public static void ShowLocalNotification(string body, int afterSeconds, Hashtable userInfo = null) {
			// The fire time is local time counted from now; for example, 3600 schedules it one
			// hour ahead.
			ScheduleLocalNotification(body, DateTime.Now.AddSeconds(afterSeconds), userInfo);
		}

		/// <summary>
		/// Only one local notification with same type would be scheduled
		/// </summary>
		public static void ShowLocalNotificationOnce(string body, int afterSeconds, Hashtable userInfo)
		{
			// Only user data carrying the type key triggers removal of earlier notifications of
			// that type; otherwise this behaves exactly like ShowLocalNotification.
			if (userInfo != null && userInfo.ContainsKey(NOTIFICATION_TYPE_KEY))
			{
				var type = userInfo[NOTIFICATION_TYPE_KEY];
				CancelAllNotifications((notification) => {
					return notification.UserInfo != null
						&& notification.UserInfo.Contains(NOTIFICATION_TYPE_KEY)
						&& notification.UserInfo[NOTIFICATION_TYPE_KEY] == type;
				});
			}
			ShowLocalNotification(body, afterSeconds, userInfo);
		}

        public static void ScheduleLocalNotification(string body, DateTime fireDate, Hashtable userInfo = null)
        {
            // берем дефолтные значения настроек
            Notification notif = new Notification()
            {
                Title = body,
                FireDate = fireDate,
                ApplicationIconBadgeNumber = 1,
                UserInfo = userInfo
            };
            _binder.ScheduleNotification(notif);
        }

		public static List<Notification> Notifications
		{
			get { return _binder.ScheduledLocalNotifications; }
		}
	}
}
