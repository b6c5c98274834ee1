/*
 * Turns durations and currency amounts into display text. Durations show their largest whole unit
 * plus the next smaller one through Loc keys, and currency amounts get space-separated digit
 * groups.
 */
using System;
using GalraLio.MyGym.Data;
using GalraLio.Utils;

namespace GalraLio.MyGym.View {
	public static class PrintHelper {
		public static string GetTimeString(float seconds) {
			return GetTimeString(TimeSpan.FromSeconds(seconds));
		}

		/// <summary>
		/// Picks the largest unit that reaches 1. For example, 3700 s has TotalHours of about 1.03,
		/// so it gives timerHours with "1" and "01".
		/// </summary>
		public static string GetTimeString(this TimeSpan ts) {
			if (ts.TotalDays >= 1) {
				return Loc.Get("timerDays", ((int)ts.TotalDays).ToString("0"), ts.Hours.ToString("00"));
			}

			if (ts.TotalHours >= 1) {
				return Loc.Get("timerHours", ((int) ts.TotalHours).ToString("0"), ts.Minutes.ToString("00"));
			}

			if (ts.TotalMinutes >= 1) {
				return Loc.Get("timerMinutes", ((int) ts.TotalMinutes).ToString("0"), ts.Seconds.ToString("00"));
			}

			return Loc.Get("timerSeconds", ts.Seconds.ToString("0"));
		}
        
	    /// <summary>
	    /// Uses the same choice of unit but reads the component values, so 90 s gives minutes 1
	    /// plus seconds 30. Anything under one second returns an empty string.
	    /// </summary>
	    public static string ToShortTimeString(this TimeSpan duration)
	    {
	    	if (duration.TotalDays >= 1) {
	    		return $"{Loc.Get("timeShortDays", duration.Days)}{Loc.Get("timeShortHours", duration.Hours)}";
	    	} else if (duration.TotalHours >= 1) {
	    		return $"{Loc.Get("timeShortHours", duration.Hours)}{Loc.Get("timeShortMinutes", duration.Minutes)}";
	    	} else if (duration.TotalMinutes >= 1) {
	    		return $"{Loc.Get("timeShortMinutes", duration.Minutes)}{Loc.Get("timeShortSeconds", duration.Seconds)}";
	    	} else if (duration.TotalSeconds >= 1) {
	    		return Loc.Get("timeShortSeconds", duration.Seconds);
	    	} else {
	    		return string.Empty;
	    	}
	    }

	    /// <summary>
	    /// With # placeholders a zero value prints no digits, hence the "0" branch. Trim drops the
	    /// literal spaces left in front when there are fewer digits than the pattern, so 1234
	    /// becomes "1 234".
	    /// </summary>
	    public static string FormatCurrencyAmount(int value) {
	        return value != 0
                ? value.ToString("## ### ###").Trim()
	            : "0";
	    }
	}
}
