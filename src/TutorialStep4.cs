/*
 * Fourth tutorial step. Unlike steps 2 and 3, its listeners are attached only in Active, which is
 * called from Start at saved progress 3 or from step 3 on completion.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialStep4 : MonoBehaviour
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
		if (tutorial < 4)
		{
			// At progress below 3, arrow and button stay hidden until step 3 finishes.
			arrow.SetActive(tutorial == 3);
			target.gameObject.SetActive(tutorial == 3);
			if (tutorial == 3)
			{
				Active();
			}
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

	/// <summary>
	/// Saving 4 here is what step 1's Awake later turns into 6.
	/// </summary>
	private void StepDone()
	{
		arrow.SetActive(false);
		PlayerPrefs.SetInt("Tutorial", 4);
		target.onClicked.RemoveListener(click);
		target.onEnabled.RemoveListener(stepDone);
		FindObjectOfType<TutorialStep5>().Active();
	}

	public void Active()
	{
		click = Click;
		stepDone = StepDone;
		target.onClicked.AddListener(click);
		target.onEnabled.AddListener(stepDone);
		arrow.SetActive(true);
		target.gameObject.SetActive(true);
	}
}
