/*
 * Schedules localized local notifications while the app is in the background and clears them when
 * it returns. Start loads the title, four day messages and four retention messages into static
 * fields that the scheduling helpers read, so Start must run before any pause or schedule call.
 * The object then survives scene loads.
 */
using UnityEngine;
using System;
using Notifications;

public class NotificationsScript : MonoBehaviour {
	[NonSerialized]
	private static string title;
	[NonSerialized]
	private static string[] dayMessages;
	[NonSerialized]
	private static string[] retentionMessages;
    
	void Start () {
		LocalizationManager.GetInstance().LoadStorage();
		title=GTXTStorageLoc.Instance.Get("title");
		string[] keysDay = {"notify_day_1",
							"notify_day_2",
							"notify_day_3",
							"notify_day_4"};
		
		dayMessages=new string [keysDay.Length];
		for(int i=0; i<dayMessages.Length; i++) {
			dayMessages[i]= GTXTStorageLoc.Instance.Get(keysDay[i]);
		}
		
		string[] keysRetention = {"notify_rt_1",
								  "notify_rt_2",
								  "notify_rt_3",
								  "notify_rt_4"};
		retentionMessages=new string [keysRetention.Length];
		for(int i=0; i<retentionMessages.Length; i++) {
			retentionMessages[i]= GTXTStorageLoc.Instance.Get(keysRetention[i]);
		}
        
		CancelNotifications();
        DontDestroyOnLoad(gameObject);
		
	}

	private static String GetRandomDayMessage(){
		// Range with int bounds excludes the maximum, so i runs from 0 to Length-1.
		int i=UnityEngine.Random.Range(0,dayMessages.Length);
		return dayMessages[i];
	}

	private static String GetRandomRetentionMessage(){
		int i=UnityEngine.Random.Range(0,retentionMessages.Length);
		return retentionMessages[i];
    }

	void OnApplicationPause(bool paused) {
		if (paused){
			// Pausing queues a retention reminder five minutes later and a repeating evening
			// message at 21:00.
			ScheduleAt(GetRandomRetentionMessage(), DateTime.Now.AddSeconds(300), false);
			ScheduleAtHour(GetRandomDayMessage(), 21, true);
		} else {
			CancelNotifications();
		}
	}

	public static void ScheduleAtHour(String message, int hour , bool repeat){
		
		//get current time
		int year=DateTime.Now.Year;
		int month=DateTime.Now.Month;
		int day=DateTime.Now.Day;
		
		//set target dateTime
		DateTime dt=new DateTime(year,month,day,hour,0,0);
		
		// At 22:30, today's 21:00 has passed, so it moves to 21:00 tomorrow; at 20:00 it stays
		// today.
		if(dt<= DateTime.Now){
			dt=dt.AddHours(24);
		}
		
		ScheduleAt (message, dt, repeat);
	}
    
	public static void ScheduleAt(String message, DateTime time, bool repeat) {
		LocalNotificationService.Schedule(title, message, time, repeat);
    }

    private void CancelNotifications(){
		LocalNotificationService.CancelAll();
	}
}
