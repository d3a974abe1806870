/*
 * Moves one worker back and forth between the warehouse's exploited point and gathering point in a
 * coroutine loop. Warehouse calls Initialize and then StartTransport. Transport walks out, takes a
 * capped load from the elevator's cash, walks back, pays it through warehouse.Cash, and then
 * either starts another trip or walks to its resting spot. The trip repeats while
 * warehouse.Profiles is set. When the worker reaches its resting spot with Profiles still null, it
 * reports itself through IdleTransporter. isIdle lets Warehouse.StartTransport skip workers that
 * are already on a trip.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System;

public class Transporter : MonoBehaviour
{

	private Animator animator;
	private Elevator elevator;
	private Warehouse warehouse;
	private Vector3 gatheringPoint;
	private Vector3 exploitedPoint;
	private Vector3 restingPosition;
	private Transform myselfTransform;
	private Transform animatorTransform;
	private float loadingTime;
	private float walkingSpeed;
	private double totalCashTransfer;
	private double cashAfterTransfer;
	private double cashBeforeTransfer;
	private bool isIdle = true;

	[SerializeField]
	private GameObject mineral;
	[SerializeField]
	private GameObject cashIcon;
	[SerializeField]
	private TextMeshPro cashLabel;
	[SerializeField]
	private MineralSprite[] mineralSprite;

	private void Awake()
	{
		myselfTransform = transform;
		// The spawn position becomes the resting spot, so each worker returns to its own slot
		// along the gathering line.
		restingPosition = myselfTransform.position;
		animator = GetComponentInChildren<Animator>();
		// This parent transform is turned 180 degrees around Y to face the worker the other way on
		// each leg.
		animatorTransform = animator.transform.parent;
	}

	public void Initialize(Elevator elevator, Warehouse warehouse)
	{
		this.elevator = elevator;
		this.warehouse = warehouse;
		gatheringPoint = warehouse.GatheringPoint;
		exploitedPoint = warehouse.ExploitedPoint;
		// Shows the sprite entry whose mineral matches the controller's current mineral.
		mineral.GetComponent<SpriteRenderer>().sprite = Array.Find<MineralSprite>(mineralSprite, target => target.mineral == Controller.instance.GetMineral).sprite;
	}

	public void StartTransport()
	{
		isIdle = false;
		StartCoroutine(Transport());
	}

	void Animate(string clip, float speed)
	{
		switch (clip)
		{
			case "Walk":
				// Only Walk changes the movement rate: base speed times the boost, e.g. 2 * 3 = 6
				// units per second, while the clip plays 3 times faster.
				walkingSpeed = warehouse.Property.walkingSpeed * speed;
				break;
		}

		animator.speed = speed;
		animator.Play(clip);
	}

	IEnumerator Transport()
	{
		Animate("Walk", warehouse.Boosts.walkingSpeed);
		totalCashTransfer = 0;
		// Exact equality ends the loop because MoveTowards lands exactly on the target once the
		// remaining distance fits in one step.
		while (myselfTransform.position != exploitedPoint)
		{
			myselfTransform.position = Vector3.MoveTowards(myselfTransform.position, exploitedPoint, Time.deltaTime * walkingSpeed);
			yield return null;
		}

		cashBeforeTransfer = elevator.Property.cash;
		if (cashBeforeTransfer > 0)
		{
			// Collect(true) and Collect(false) bracket the loading wait.
			elevator.Collect(true);
			Animate("Idle", 1f);
			// Loading time is the smaller of cash and capacity, divided by the loading rate. With
			// capacity 100 * 2 = 200 and rate 10 * 1 = 10, cash 50 gives 5 s and cash 500 gives 20
			// s.
			loadingTime = cashBeforeTransfer <= warehouse.Property.loadPerTransporter * warehouse.Boosts.loadExpansion ? (float)(cashBeforeTransfer / (warehouse.Property.loadingSpeed * warehouse.Boosts.loadingSpeed)) : (float)(warehouse.Property.loadPerTransporter * warehouse.Boosts.loadExpansion / (warehouse.Property.loadingSpeed * warehouse.Boosts.loadingSpeed));
			yield return new WaitForSeconds(loadingTime);
			// Elevator cash is read again after the wait, so the load reflects what is there now
			// rather than cashBeforeTransfer.
			cashAfterTransfer = elevator.Property.cash;
			if (cashAfterTransfer > 0)
			{
				// Takes the lesser of current cash and capacity.
				totalCashTransfer = cashAfterTransfer > warehouse.Property.loadPerTransporter * warehouse.Boosts.loadExpansion ? warehouse.Property.loadPerTransporter * warehouse.Boosts.loadExpansion : cashAfterTransfer;
				elevator.SetCash(-totalCashTransfer);
				cashIcon.SetActive(true);
				cashLabel.text = Utilities.ConvertCash(totalCashTransfer);
				mineral.SetActive(true);
			}
			elevator.Collect(false);
		}

		animatorTransform.eulerAngles += Vector3.up * 180;
		Animate("Walk", warehouse.Boosts.walkingSpeed);
		while (myselfTransform.position != gatheringPoint)
		{
			myselfTransform.position = Vector3.MoveTowards(myselfTransform.position, gatheringPoint, Time.deltaTime * walkingSpeed);
			yield return null;
		}

		Animate("Idle", 1f);
		// Unloading uses the same rate as loading, so an empty trip waits zero seconds.
		yield return new WaitForSeconds((float)(totalCashTransfer / (warehouse.Property.loadingSpeed * warehouse.Boosts.loadingSpeed)));
		// Pays even a zero load; Warehouse.Cash may also relaunch idle workers.
		warehouse.Cash(totalCashTransfer);
		cashLabel.text = string.Empty;
		cashIcon.SetActive(false);
		mineral.SetActive(false);
		// Turns the worker back to face outward for the next leg.
		animatorTransform.eulerAngles += Vector3.up * 180;
		// Profiles is checked before walking home and again on arrival, because a manager can be
		// assigned during the walk.
		if (warehouse.Profiles == null)
		{
			Animate("Walk", warehouse.Boosts.walkingSpeed);
			while (myselfTransform.position != restingPosition)
			{
				myselfTransform.position = Vector3.MoveTowards(myselfTransform.position, restingPosition, Time.deltaTime * walkingSpeed);
				yield return null;
			}

			if (warehouse.Profiles == null)
			{
				isIdle = true;
				warehouse.IdleTransporter();
				// Restarts the Idle clip from its first frame.
				animator.Play("Idle", 0, 0);
			}
			else
			{
				StartCoroutine(Transport());
			}
		}
		else
		{
			StartCoroutine(Transport());
		}

	}

	public bool IsIdle
	{
		get
		{
			return isIdle;
		}
	}
}
