/*
 * Second tutorial step. A click only hides the arrow. The step completes when the target raises
 * onEnabled, which saves 2 and activates step 3.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialStep2 : MonoBehaviour
{
	[SerializeField]
	private GameObject arrow;
	[SerializeField]
	private GUIButton target;

	/// <summary>
	/// The delegates are stored so that RemoveListener gets the same instances that were added.
	/// </summary>
	private UnityAction click;
	private UnityAction stepDone;

	private void Start()
	{
		// A missing key reads as 0, so a fresh player starts here.
		int tutorial = PlayerPrefs.GetInt("Tutorial");
		if (tutorial < 2)
		{
			click = Click;
			stepDone = StepDone;
			target.onClicked.AddListener(click);
			target.onEnabled.AddListener(stepDone);
		}
		else
		{
			arrow.SetActive(false);
		}
	}

	private void Click()
	{
		arrow.SetActive(false);
	}

	private void StepDone()
	{
		PlayerPrefs.SetInt("Tutorial", 2);
		target.onClicked.RemoveListener(click);
		target.onEnabled.RemoveListener(stepDone);
		FindObjectOfType<TutorialStep3>().Active();
	}
}
