// Stand-in for a local-notification service (Notifications): keeps the scheduled notifications in a list that the game can cancel; nothing is shown. Not a real SDK.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Notifications
{
	public class LocalNotification
	{
		internal LocalNotification(string title, string message, DateTime fireTime, bool repeatDaily)
		{
			Title = title;
			Message = message;
			FireTime = fireTime;
			RepeatDaily = repeatDaily;
		}

		public string Title { get; private set; }
		public string Message { get; private set; }
		public DateTime FireTime { get; private set; }
		public bool RepeatDaily { get; private set; }
	}

	public static class LocalNotificationService
	{
		private static readonly List<LocalNotification> pending = new List<LocalNotification>();
		private static readonly ReadOnlyCollection<LocalNotification> pendingView = pending.AsReadOnly();

		/// <summary>Notifications in the order they were scheduled.</summary>
		public static IReadOnlyList<LocalNotification> Pending
		{
			get { return pendingView; }
		}

		public static void Schedule(string title, string message, DateTime fireTime, bool repeatDaily)
		{
			pending.Add(new LocalNotification(title, message, fireTime, repeatDaily));
		}

		public static void CancelAll()
		{
			pending.Clear();
		}
	}
}
