// Stands in for the device notification plug-in: keeps what is scheduled and prints it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	public class Action
	{
		public string Identifier;
		public string Title;
	}

	public class Notification
	{
		public TimeSpan Delay;
		public string Title;
		public string Message;
		public string Channel;
	}

	public static List<Notification> Scheduled = new List<Notification>();

	/// <summary>
	/// Keeps only delay, title, message and channel; the other arguments are ignored and no device
	/// notification is posted.
	/// </summary>
	public static void SendNotification(TimeSpan delay, string title, string message, Color bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
	{
		Scheduled.Add(new Notification { Delay = delay, Title = title, Message = message, Channel = channel });
		Console.WriteLine("notification: in " + delay + " " + title + ": " + message);
	}

	public static void ClearNotifications()
	{
		Scheduled.Clear();
		Console.WriteLine("notifications cleared");
	}
}
