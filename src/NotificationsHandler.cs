/*
 * Keeps a fixed table of local notifications and hands them to the Android scheduler when the app
 * is paused, then cancels them when the app regains focus. Each array index is also that
 * notification's ID. A stored UseNotifications value of 1 turns scheduling off.
 */
using Area730.Notifications;
using System;
using UnityEngine;

public class NotificationsHandler : MonoBehaviour {

	public static NotificationsHandler Instance;

	public bool UseNotifications = true;

	public NotificationClass[] Notifications = new NotificationClass[13];

	void Awake() {
		Instance = this;
	}

    void Start() {
		// Fills slot 12 with a reminder due 24 hours (1 × 60 × 24 minutes) after launch;
		// AddNotification only updates an entry that already exists.
		DateTime FT = DateTime.Now.AddMinutes(1 * 60 * 24);
		Instance.AddNotification(12, "Your vending machine is waiting!", "Play now and collect new items!", "Group_PlayAgain", FT);

		// A stored 1 means notifications are switched off; a missing key or any other value leaves
		// them on.
		UseNotifications = PlayerPrefs.GetInt("UseNotifications", 0) != 1;

		if (!UseNotifications) {
			CancelAllNotifications();
			return;
		}
    }

	public void CancelAllNotifications() {
		AndroidNotifications.cancelAll();
		AndroidNotifications.clearAll();
		for (int i = 0; i < Notifications.Length; i++) {
			TimeSpan t = DateTime.Now.Subtract(Notifications[i].FinTime);
			int TimeFinished = (int)t.TotalSeconds;

			// Zero or more means the due time has passed, and clearing the title makes
			// SetupNotifications skip the entry. Entries still in the future keep their titles and
			// are scheduled again on the next pause.
			if (TimeFinished >= 0) {
				Notifications[i].Title = string.Empty;
			}
		}
	}

	public void CancelNotification(int ID) {
		AndroidNotifications.cancelNotification(ID);
	}

	public void SetNotification(int ID, string Title, string Body, string Group, int Seconds) {
		if (UseNotifications) {

			CancelNotification(ID);
			int TimeToNotify = Mathf.Abs(Seconds);
			int mins = 0;
			int hours = 0;

			// Splits the seconds into hours, minutes and seconds; for example, 3725 becomes 1
			// hour, 2 minutes and 5 seconds.
			while (TimeToNotify >= 60) {
				TimeToNotify -= 60;
				mins++;
			}
			while (mins >= 60) {
				mins -= 60;
				hours++;
			}

			TimeSpan delay = new TimeSpan(hours, mins, TimeToNotify);

			var builder = new NotificationBuilder(ID, Title, Body).setTicker(Title).setDelay(delay).setAutoCancel(true).setGroup(Group);

			AndroidNotifications.scheduleNotification(builder.build());
		}
	}

	public void AddNotification(int ID, string Title, string Body, string Group, DateTime FinTime) {
		if (Notifications[ID] != null) {
			Notifications[ID].Title = Title;
			Notifications[ID].Body = Body;
			Notifications[ID].Group = Group;
			Notifications[ID].FinTime = FinTime;
		}
		
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Space)) {
			SetupNotifications();
		}
	}
	
	public void SetupNotifications() {
		for (int i = 0; i < Notifications.Length; i += 1) {
			if (Notifications[i].Title.Length > 0) {
				// Now minus the due time is negative for a future entry: an entry due in 90
				// seconds gives -90 and is scheduled with a 90 second delay.
				TimeSpan t = DateTime.Now.Subtract(Notifications[i].FinTime);
				int TimeToNotify = (int)Mathf.Abs((float)t.TotalSeconds);
				int TimeFinished = (int)t.TotalSeconds;

				if (TimeFinished < 0) {
					Instance.SetNotification(i, Notifications[i].Title, Notifications[i].Body, Notifications[i].Group, TimeToNotify);
				}
			}
		}
	}

	void OnApplicationFocus(bool hasFocus) {
		if (hasFocus) {
			CancelAllNotifications();
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			SetupNotifications();
		}
	}
}
