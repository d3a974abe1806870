/*
 * Static helpers for formatting cash and durations and for measuring seconds since a stored time.
 * The format suffixes come from the scene instance that Awake stores, so ConvertTime and the
 * large-cash path need that instance to exist.
 */
using UnityEngine;
using System;

public class Utilities : MonoBehaviour
{
	private static Utilities instance = null;

	[SerializeField]
	private string[] timeFormat = new string[] { "h", "m", "s" };
	[SerializeField]
	private string[] cashFormat = new string[] { "K", "M", "B", "T" };

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	public static string ConvertCash(double cash)
	{
		// Values below 1000 are only rounded, e.g. 999.6 becomes "1000" without a suffix.
		if (cash < 1000)
		{
			return Math.Round(cash).ToString();
		}
		else
		{
			int index = 0;
			double value = 0;
			for (int i = 0; i < instance.cashFormat.Length; i++)
			{
				// Divides by 1000 per suffix. For 1234567, i=0 gives 1234.567 (too big) and i=1
				// gives 1.234567, which rounds to two places: "1.23M".
				value = cash / Math.Pow(1000, i + 1);
				// The last suffix is used even when the value is still 1000 or more.
				if (value < 1000 || i == instance.cashFormat.Length - 1)
				{
					// Decimals shrink as the value grows: 2 below 10, 1 below 100, 0 otherwise.
					value = Math.Round(value, value < 100 ? (value < 10 ? 2 : 1) : 0);
					index = i;
					break;
				}
			}

			return value.ToString() + instance.cashFormat[index];
		}
	}

	public static string ConvertTime(int second)
	{
		int hour = second / 3600;
		int minute = (second % 3600) / 60;
		int sec = second % 60;

		if (hour > 0)
		{
			// When hours are present, seconds are dropped: 3725 gives "1h2m".
			return hour.ToString() + instance.timeFormat[0] + (minute > 0 ? minute.ToString() + instance.timeFormat[1] : string.Empty);
		}
		else if (minute > 0)
		{
			return minute.ToString() + instance.timeFormat[1] + (sec > 0 ? sec.ToString() + instance.timeFormat[2] : string.Empty);
		}
		else
		{
			return sec.ToString() + instance.timeFormat[2];
		}
	}

	public static int GetOfflineTime(string dateTime)
	{
		if (dateTime == string.Empty)
		{
			return 0;
		}
		else
		{
			// Elapsed seconds from the stored string, parsed by Convert.ToDateTime, to the local
			// time now.
			return (int)Math.Round(DateTime.Now.Subtract(Convert.ToDateTime(dateTime)).TotalSeconds);
		}
	}
}
