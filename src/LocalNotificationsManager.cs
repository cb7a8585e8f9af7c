/*
 * Keeps a static list of pending local notifications and a daily bonus due time, stored in
 * PlayerPrefs as whole minutes since 1 January 2000. The list is emptied on Awake and on resume,
 * and is rebuilt with one daily-prize entry on each pause. CheckDailyBonus compares the stored
 * minute with the current one, shows the bonus message once it has passed, and stores the next due
 * minute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public	class	LocalNotificationsManager : MonoBehaviour
{
	private	const string		DBKey	= "DAILYBONUS";
	/// <summary>
	/// 1379 minutes, one minute short of 23 hours, added to the current time to get the next bonus
	/// minute.
	/// </summary>
	private	const int			NEXT_BONUS_MINUTES	= 22*60+59;

	//---------------------------------------------------------------------------

	public	class	Notification
	{
		public	string	title;
		public	string	message;
		public	DateTime	time;

		public	Notification (string caption, string msg, DateTime msgDateTime)
		{
			title	= caption;
			message	= msg;
			time	= msgDateTime;
		}
	}

	public static	List<Notification>	AllNotifications	= new List<Notification>();

	static	LocalNotificationsManager	_instance	= null;

	void Awake ()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);

		ClearNotifications();
	}// Awake ()

	void OnDestroy ()
	{
		_instance = null;
	}// OnDestroy ()

	//---------------------------------------------------------------------------

	static DateTime CorrectNight2MorningTime (DateTime msgTime)
	{
		// Seconds since midnight; the quiet window runs from 23:00 to 07:00. At 23:30 this gives
		// 84600, so 86400 - 84600 + 25200 = 27000 seconds are added, landing on 07:00 the next
		// day, while 05:00 moves to 07:00 the same day.
		int		timeOffset		= (msgTime.Hour*60 + msgTime.Minute)*60 + msgTime.Second;
		int		MaxTimeOffset	= 24 * 60 * 60;
		int		dayEnd			= MaxTimeOffset - (1*60*60);
		int		dayStart		= 7 * 60 * 60;
		if (timeOffset < dayStart)
			return msgTime.AddSeconds(dayStart-timeOffset);
		else if (timeOffset > dayEnd)
			return msgTime.AddSeconds(MaxTimeOffset-timeOffset+dayStart);

		return msgTime;
	}

	private	void	ClearNotifications ()
	{
		AllNotifications.Clear();
	}// ClearNotifications ()

	private	void	CreateLocalNotifications ()
	{
		// The bonus shows once the minute stored under DBKey has passed, as CheckDailyBonus checks.
		DateTime	bonusTime	= new DateTime(2000, 1, 1, 0, 0, 0).AddMinutes(PlayerPrefs.GetInt(DBKey)+1);
		AllNotifications.Add(new Notification("Daily prize", "Come back and get your daily prize!", CorrectNight2MorningTime(bonusTime)));
	}// CreateLocalNotifications ()

	//---------------------------------------------------------------------------

	void OnApplicationPause (bool pause)
	{
		// Clearing first keeps repeated pauses from stacking duplicate entries.
		if (pause)
		{
			ClearNotifications();
			CreateLocalNotifications();
		}
		else
		{
			ClearNotifications();
		}
	}// OnApplicationPause ()

	//---------------------------------------------------------------------------

	public static void	CheckDailyBonus ()
	{
		// для времени дейлика не вынесены настройки в проект из-за бага с айфоном,
		// этот способ актуален для старых клиентов
		int		nextBonusCheckTime	= PlayerPrefs.HasKey(DBKey) ? PlayerPrefs.GetInt(DBKey) : 0;
		DateTime	baseTime		= new DateTime(2000, 1, 1, 0, 0, 0);
		int			nowTime			= (int)(DateTime.Now - baseTime).TotalMinutes;

		// The comparison is strict, so the bonus is due only once the stored minute is behind the
		// current one.
		if (nextBonusCheckTime < nowTime)
		{
			UIMessages.CreateDailyBonusMessage();

			nextBonusCheckTime = (int)((DateTime.Now.AddMinutes(NEXT_BONUS_MINUTES) - baseTime)).TotalMinutes;
			PlayerPrefs.SetInt(DBKey, nextBonusCheckTime);
		}
		else
		{
			baseTime = baseTime.AddMinutes(nextBonusCheckTime+1);
		}
	}// CheckDailyBonus ()
}// LocalNotificationsManager
