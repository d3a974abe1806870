/*
 * Fifth tutorial step: a click on the target saves 5 and activates step 6. The click listener is
 * attached only in Active, not in Start.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialStep5 : MonoBehaviour
{
	[SerializeField]
	private GameObject arrow;
	[SerializeField]
	private GUIButton target;

	private UnityAction stepDone;

	private void Start()
	{
		int tutorial = PlayerPrefs.GetInt("Tutorial");
		if (tutorial < 5)
		{
			// The arrow shows only when progress 4 is saved.
			arrow.SetActive(tutorial == 4);
		}
		else
		{
			arrow.SetActive(false);
		}
	}

	private void StepDone()
	{
		arrow.SetActive(false);
		PlayerPrefs.SetInt("Tutorial", 5);
		target.onClicked.RemoveListener(stepDone);
		FindObjectOfType<TutorialStep6>().Active();
	}

	public void Active()
	{
		arrow.SetActive(true);
		stepDone = new UnityAction(StepDone);
		target.onClicked.AddListener(stepDone);
	}
}
