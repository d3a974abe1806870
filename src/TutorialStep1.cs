/*
 * First tutorial step: an arrow marks a button until its first click, which saves progress 1 under
 * the "Tutorial" key in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialStep1 : MonoBehaviour
{
	[SerializeField]
	private GameObject arrow;
	[SerializeField]
	private GUIButton target;

	private void Awake()
	{
		// A saved value of 4 jumps to 6, so later steps start as if the tutorial had ended.
		if (PlayerPrefs.HasKey("Tutorial") && PlayerPrefs.GetInt("Tutorial") == 4)
		{
			PlayerPrefs.SetInt("Tutorial", 6);
		}
	}

	private void Start()
	{
		int tutorial = PlayerPrefs.GetInt("Tutorial", 0);
		if (tutorial < 1)
		{
			target.onClicked.AddListener(StepDone);
		}
		else
		{
			arrow.SetActive(false);
		}
	}

	private void StepDone()
	{
		arrow.SetActive(false);
		PlayerPrefs.SetInt("Tutorial", 1);
		target.onClicked.RemoveListener(StepDone);
	}
}
