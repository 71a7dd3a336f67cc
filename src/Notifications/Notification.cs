/*
 * Plain data for one local notification: its title text, fire time, optional Hashtable of user
 * data and icon badge number. ToString lists every field except UserInfo.
 */
using System;
using System.Collections;

namespace Notifications
{
	public class Notification
	{
		public string Title { get; set; }
		public DateTime FireDate { get; set; }
		public Hashtable UserInfo { get; set; }
		public int ApplicationIconBadgeNumber { get; set; }

		public override string ToString()
		{
			return string.Format("[Notification: Title={0}, FireDate={1}, ApplicationIconBadgeNumber={2}]", Title, FireDate, ApplicationIconBadgeNumber);
		}
	}
}
