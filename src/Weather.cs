/*
 * Switches each element's sprite between its day and night versions by the local hour, at Start
 * and whenever the app resumes from pause.
 */
using UnityEngine;

public class Weather : MonoBehaviour
{
	[System.Serializable]
	public struct Element
	{
		public Sprite day;
		public Sprite night;
		public SpriteRenderer target;
	}

	[SerializeField]
	private Element[] elements;

	private void Start()
	{
		LoadWeather();
	}

	public void LoadWeather()
	{
		int hour = System.DateTime.Now.TimeOfDay.Hours;
		// Hours 0 to 5 and 18 to 23 are night; TimeOfDay.Hours never exceeds 23.
		if (hour < 6 || (hour >= 18 && hour <= 24))
		{
			for (int i = 0; i < elements.Length; i++)
			{
				elements[i].target.sprite = elements[i].night;
			}
		}
		else if (hour >= 6 && hour < 18)
		{
			for (int i = 0; i < elements.Length; i++)
			{
				elements[i].target.sprite = elements[i].day;
			}
		}
	}

    private void OnApplicationPause(bool paused)
	{
		if (!paused)
		{
			LoadWeather();
		}
	}
}
