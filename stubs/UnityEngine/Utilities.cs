// Stand-in for the local notifications plug-in: notifications are kept by id with the time they fire, and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Utilities
{
	private static readonly Dictionary<int, DateTime> notifications = new Dictionary<int, DateTime>();

	public static void SendNotification(int id, long delay, string title, string message)
	{
		notifications[id] = DateTime.UtcNow.AddSeconds(delay);
		Debug.Log("Notification " + id + " at " + notifications[id].ToString("yyyy-MM-dd HH:mm") + ": " + title + ": " + message);
	}

	public static void CancelNotification(int id)
	{
		if (notifications.Remove(id)) Debug.Log("Notification " + id + " cancelled");
	}
}
