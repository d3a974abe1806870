/*
 * Last tutorial step, on a Unity UI Button. Its click saves 6, shows hideSpecial and the elevator
 * and warehouse arrows, and reports completion through Tracking.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TutorialStep6 : MonoBehaviour
{
	[SerializeField]
	private Button target;
	[SerializeField]
	private GameObject arrow;
	[SerializeField]
	private GameObject hideSpecial;
	[SerializeField]
	private GameObject elevatorArrow;
	[SerializeField]
	private GameObject warehouseArrow;

	private UnityAction stepDone;

	private void Start()
	{
		int tutorial = PlayerPrefs.GetInt("Tutorial");
		if (tutorial < 6)
		{
			// The listener is added for every value below 6, while the arrow shows only at 5.
			arrow.SetActive(tutorial == 5);
			stepDone = new UnityAction(StepDone);
			target.onClick.AddListener(stepDone);
			// Inside this branch the value is below 6, so hideSpecial stays hidden until StepDone.
			hideSpecial.SetActive(tutorial == 6);
		}
		else
		{
			// A finished tutorial shows the elevator and warehouse arrows at once.
			arrow.SetActive(false);
			elevatorArrow.SetActive(true);
			warehouseArrow.SetActive(true);
		}
	}

	private void StepDone()
	{
		arrow.SetActive(false);
		PlayerPrefs.SetInt("Tutorial", 6);
		target.onClick.RemoveListener(stepDone);
		hideSpecial.SetActive(true);
		elevatorArrow.SetActive(true);
		warehouseArrow.SetActive(true);
        Tracking.instance.FB_TutorialComplete();
	}

	public void Active()
	{
		arrow.SetActive(true);
	}
}
