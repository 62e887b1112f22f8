using System;
using System.Numerics;
using UnityEngine;

/// <summary>
/// Time helpers in whole seconds of Unix time, as MainUI.OnInitData seeds
/// data_player_offline_time and the callers store and compare them.
/// </summary>
public static class TimeManger
{
    public static long GetTimeStamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// The time stamp the given number of seconds from now.
    /// </summary>
    public static long GetLiftTimes(int seconds)
    {
        return GetTimeStamp() + seconds;
    }

    /// <summary>
    /// Start of today, local time: a day-quantised stamp for sign-in and daily resets.
    /// </summary>
    public static long OnGetActionTime()
    {
        return new DateTimeOffset(DateTime.Today).ToUnixTimeSeconds();
    }

    public static int GetWeekDay()
    {
        return (int)DateTime.Now.DayOfWeek;
    }

    public static void OnResetOfflineTime()
    {
        PlayerPrefs.SetString(PlayerDataInfo.data_player_offline_time, GetTimeStamp() + string.Empty);
    }

    /// <summary>
    /// Gold earned while away: the seconds since the stored time stamp times the income a second
    /// (data_shouyi_money); 0 when no time has passed or a value can't be read.
    /// </summary>
    public static BigInteger OfflineMoneyFromNow(string stored)
    {
        long then;
        BigInteger income;
        if (!long.TryParse(stored, out then) || !BigInteger.TryParse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_money), out income))
        {
            return 0;
        }
        long seconds = GetTimeStamp() - then;
        return seconds > 0 ? OnChangeMoney((int)Math.Min(seconds, int.MaxValue), income) : 0;
    }

    public static BigInteger OnChangeMoney(int seconds, BigInteger income)
    {
        return income * seconds;
    }

    /// <summary>
    /// Format 0: "HH:MM:SS", hours not wrapped at 24.
    /// </summary>
    public static string parseTimeSeconds(int seconds, int format)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return (seconds / 3600).ToString("00") + ":" + (seconds / 60 % 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }
}
