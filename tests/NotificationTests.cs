using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class NotificationTests : GameTest
{
	// DAILYBONUS holds the minute (since 2000) after which the next bonus is due; a reminder due at
	// night moves to 07:00.
	[Theory]
	[InlineData("2030-05-10 12:00", "2030-05-10 12:01")]
	[InlineData("2030-05-10 03:00", "2030-05-10 07:00")]
	[InlineData("2030-05-10 23:30", "2030-05-11 07:00")]
	public void BackgroundLeavesOneReminderAtTheNextBonusTimeAndForegroundClearsIt(string lastMinute, string reminder)
	{
		Launch();
		PlayerPrefs.SetInt("DAILYBONUS", (int)(Parse(lastMinute) - new DateTime(2000, 1, 1)).TotalMinutes);
		Do("background");
		Assert.Equal(Parse(reminder), Assert.Single(LocalNotificationsManager.AllNotifications).time);
		Do("foreground");
		Assert.Empty(LocalNotificationsManager.AllNotifications);
	}

	static DateTime Parse(string time)
	{
		return DateTime.Parse(time, CultureInfo.InvariantCulture);
	}
}
