/*
 * A serializable record for one notification: its text, its group and the time it is due.
 */
using System;

[Serializable]
public class NotificationClass {
	public string Title;
	public string Body;
	public string Group;
	public DateTime FinTime;
}
