/*
 * Third tutorial step, following the pattern of step 2. Completion saves 3 and activates step 4.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialStep3 : MonoBehaviour
{
	[SerializeField]
	private GameObject arrow;
	[SerializeField]
	private GUIButton target;

	private UnityAction click;
	private UnityAction stepDone;

	private void Start()
	{
		int tutorial = PlayerPrefs.GetInt("Tutorial");
		if (tutorial < 3)
		{
			// Arrow and button appear only when step 2 was already saved. Below that they stay
			// hidden until step 2 calls Active, while the listeners are attached now.
			arrow.SetActive(tutorial == 2);
			click = Click;
			stepDone = StepDone;
			target.onClicked.AddListener(click);
			target.onEnabled.AddListener(stepDone);
			target.gameObject.SetActive(tutorial == 2);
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
		PlayerPrefs.SetInt("Tutorial", 3);
		target.onClicked.RemoveListener(click);
		target.onEnabled.RemoveListener(stepDone);
		FindObjectOfType<TutorialStep4>().Active();
	}

	/// <summary>
	/// Only reveals arrow and button; the listeners were added in Start.
	/// </summary>
	public void Active()
	{
		arrow.SetActive(true);
		target.gameObject.SetActive(true);
	}
}
