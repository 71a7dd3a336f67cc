/*
 * Schedules, lists and cancels local notifications, clears the badge count and asks for
 * permissions.
 */
using System.Collections.Generic;

namespace Notifications
{
	public interface ILocalNotificationBinder
	{
		void ScheduleNotification(Notification notification);
		void CancelNotification(Notification notification);
		List<Notification> ScheduledLocalNotifications { get; }
		void CancelAllNotifications();
		void EraseBadgeCount();
		void AskPermissions();
	}
}
