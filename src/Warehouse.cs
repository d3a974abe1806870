/*
 * Runs the warehouse stage: it spawns Transporter workers, pays their deliveries to the Controller
 * and drives an assigned manager's timed skill. Initialize spawns workers for
 * properties.transporter, so Property must be set first. Workers call back into Cash on each
 * delivery and into IdleTransporter on reaching their resting spot. A profile set through Profiles
 * before ManagerAssign keeps workers cycling and runs a boost countdown followed by a cooldown
 * countdown, each ticking once per second. Remaining times are restored from the stored skill time
 * after time away. Workers read warehouseBoost multipliers on every trip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class Warehouse : MonoBehaviour
{
	[System.Serializable]
	public struct Properties
	{
		public int level;
		public int transporter;
		public float walkingSpeed;
		public double loadingSpeed;
		public double loadPerTransporter;
		public double totalTransportation;
	}

	[System.Serializable]
	public struct WarehouseBoost
	{
		public int upgradeCost;
		public int loadingSpeed;
		public int walkingSpeed;
		public int loadExpansion;

		/// <summary>
		/// Neutral values: every multiplier 1 and no upgrade discount.
		/// </summary>
		public void Refresh()
		{
			upgradeCost = 0;
			loadingSpeed = 1;
			walkingSpeed = 1;
			loadExpansion = 1;
		}
	}

	/// <summary>
	/// Workers that have reported idle; reset to 0 by StartTransport. When it reaches the worker
	/// count, the appoint button becomes usable.
	/// </summary>
	private int idleTransporter;

	private Profile profile;
	private Properties properties;
	private Coroutine managerCooldown;
	private Coroutine managerBoosting;
	/// <summary>
	/// One cached one-second wait shared by both timer coroutines.
	/// </summary>
	private WaitForSeconds waitForSeconds;
	private WarehouseBoost warehouseBoost;
	private List<Transporter> transporterList;

	[SerializeField]
	private float transporterOffset;
	[SerializeField]
	private Boost boost;
	[SerializeField]
	private Elevator elevator;
	[SerializeField]
	private JumpCash jumpCash;
	[SerializeField]
	private TextMeshPro levelLabel;
	[SerializeField]
	private TextMeshPro timerLabel;
	[SerializeField]
	private Controller controller;
	[SerializeField]
	private GUIButton levelButton;
	[SerializeField]
	private GUIButton managerButton;
	[SerializeField]
	private GUIButton appointButton;
	[SerializeField]
	private Transform warehouseGroup;
	[SerializeField]
	private Transform gatheringPoint;
	[SerializeField]
	private Transform exploitedPoint;
	[SerializeField]
	private Transform jumpCashPoint;
	[SerializeField]
	private GameObject boostAura;
	[SerializeField]
	private GameObject managerNull;
	[SerializeField]
	private GameObject boostButton;
	[SerializeField]
	private GameObject targetManager;
	[SerializeField]
	private GameObject tutorialArrow;
	[SerializeField]
	private GameObject transporterPrefab;
	[SerializeField]
	private SpriteRenderer skillSprite;

	public WarehouseBoost Boosts
	{
		get
		{
			return warehouseBoost;
		}
	}

	public Vector3 GatheringPoint
	{
		get
		{
			return gatheringPoint.position;
		}
	}

	public Vector3 ExploitedPoint
	{
		get
		{
			return exploitedPoint.position;
		}
	}

	public Profile Profiles
	{
		get
		{
			return profile;
		}
		set
		{
			profile = value;
		}
	}

	public void Cash(double cash)
	{
		// Applies the boost multiplier; e.g. a 200 delivery at multiplier 2 credits 400 and shows
		// a "400" popup.
		int multiplier = boost.BoostEffective;
		controller.SetCash(cash * multiplier);

		if (multiplier > 1 && cash > 0)
		{
			jumpCash.Spawn(jumpCashPoint.position, Utilities.ConvertCash(cash * multiplier));
		}

		// With a manager present, a delivery relaunches whatever workers are idle at that moment.
		if (profile != null && idleTransporter > 0)
		{
			StartTransport();
		}
	}

	public Properties Property
	{
		get
		{
			return properties;
		}
		set
		{
			properties = value;
		}
	}

	public void Initialize()
	{
		// Creates the list that SetTransporter fills, so it must run first.
		waitForSeconds = new WaitForSeconds(1);
		transporterList = new List<Transporter>();
		SetTransporter(properties.transporter);
		levelLabel.text = "Level\n" + properties.level.ToString();
		levelButton.onClicked.AddListener(() =>
		{
			controller.WarehousePropertyDisplay();
		});
		managerButton.onClicked.AddListener(() => 
		{
			Manager.instance.ManagerPropertyDisplay(this);
		});
		warehouseBoost.Refresh();
		// The boost button shows only if a profile was already set.
		boostButton.SetActive(profile != null);
	}

	private void ActiveSkill()
	{
		// Applies only the profile's one skill; the other fields keep their Refresh values.
		switch (profile.skill)
		{
			case Skill.LoadExpansion:
				warehouseBoost.loadExpansion = profile.effective;
				break;
			case Skill.LoadingSpeed:
				warehouseBoost.loadingSpeed = profile.effective;
				break;
			case Skill.WalkingSpeed:
				warehouseBoost.walkingSpeed = profile.effective;
				break;
			case Skill.UpgradeCost:
				warehouseBoost.upgradeCost = profile.effective;
				// Upgrade-cost changes make the controller recheck warehouse upgrades.
				controller.CheckUpdateWarehouse();
				break;
		}
	}

	public void ManagerSkill()
	{
		boostButton.SetActive(false);
		// Balanced by ActiveManager(1) when the cooldown ends.
		Manager.instance.ActiveManager(-1);
		profile.maintainRemaining = profile.maintain;
		// The activation time is saved as a local time string; ManagerAssign reads it back to work
		// out the time spent away.
		profile.skillTime = System.DateTime.Now.ToString();
		ActiveSkill();
		if (profile.skill == Skill.LoadingSpeed)
		{
			Controller.instance.CheckUpdateMineShaft();
		}
		managerBoosting = StartCoroutine(ManagerBoosting());
		Sound.instance.Play("Boost");
	}

	IEnumerator ManagerCooldown()
	{
		boostAura.SetActive(false);
		// Each tick shows the remaining time, waits a second, then decrements; e.g. 90 displays as
		// "1m30s".
		while (profile.cooldownRemaining > 0)
		{
			timerLabel.text = Utilities.ConvertTime(profile.cooldownRemaining);
			yield return waitForSeconds;
			profile.cooldownRemaining--;
		}

		boostButton.SetActive(true);
		timerLabel.text = string.Empty;
		Manager.instance.ActiveManager(1);
	}

	IEnumerator ManagerBoosting()
	{
		boostAura.SetActive(true);
		while (profile.maintainRemaining > 0)
		{
			timerLabel.text = Utilities.ConvertTime(profile.maintainRemaining);
			yield return waitForSeconds;
			profile.maintainRemaining--;
		}

		// When the boost ends, multipliers reset and a full cooldown begins.
		warehouseBoost.Refresh();
		if (profile.skill == Skill.UpgradeCost)
		{
			Controller.instance.CheckUpdateWarehouse();
		}
		profile.cooldownRemaining = profile.cooldown;
		managerCooldown = StartCoroutine(ManagerCooldown());
	}

	public void ManagerAssign()
	{
		targetManager.SetActive(true);
		managerNull.SetActive(false);
		tutorialArrow.SetActive(false);
		switch (profile.experience)
		{
			case Experience.Junior:
				targetManager.GetComponentInChildren<Spine.Unity.SkeletonAnimator>().skeleton.SetSkin("manager3");
				break;
			case Experience.Senior:
				targetManager.GetComponentInChildren<Spine.Unity.SkeletonAnimator>().skeleton.SetSkin("manager2");
				break;
			case Experience.Executive:
				targetManager.GetComponentInChildren<Spine.Unity.SkeletonAnimator>().skeleton.SetSkin("manager1");
				break;
		}

		skillSprite.sprite = Manager.instance.GetSkillSprite(profile.skill, true);

		// Restores timers after time away. With maintain 60, cooldown 300 and 100 s away, a
		// running cooldown becomes 300 + 60 - 100 = 260, counted from activation. A running boost
		// becomes 60 - 100, clamped to 0.
		if (profile.skillTime != string.Empty)
		{
			int offlineTime = Utilities.GetOfflineTime(profile.skillTime);

			if (profile.cooldownRemaining > 0)
			{
				profile.cooldownRemaining = profile.cooldown + profile.maintain - offlineTime;
				if (profile.cooldownRemaining < 0)
				{
					profile.cooldownRemaining = 0;
				}
			}

			if (profile.maintainRemaining > 0)
			{
				profile.maintainRemaining = profile.maintain - offlineTime;
				if (profile.maintainRemaining < 0)
				{
					profile.maintainRemaining = 0;
				}
			}
		}

		// A cooldown takes priority. A resumed boost reapplies its skill because multipliers start
		// from Refresh values.
		if (profile.cooldownRemaining > 0)
		{
			managerCooldown = StartCoroutine(ManagerCooldown());
		}
		else if (profile.maintainRemaining > 0)
		{
			ActiveSkill();
			managerBoosting = StartCoroutine(ManagerBoosting());
		}

		// Both timers at zero means the skill is ready.
		if (profile.cooldownRemaining == 0 && profile.maintainRemaining == 0)
		{
			Manager.instance.ActiveManager(1);
		}
		boostButton.SetActive(profile.cooldownRemaining == 0 && profile.maintainRemaining == 0);
		// Workers start at once since a manager now drives them.
		StartTransport();
	}

	public void ManagerUnassign()
	{
		boostAura.SetActive(false);
		tutorialArrow.SetActive(true);
		if (managerCooldown != null)
		{
			StopCoroutine(managerCooldown);
		}
		if (managerBoosting != null)
		{
			StopCoroutine(managerBoosting);
		}

		// Matches the +1 given when the skill became ready.
		if (profile.cooldownRemaining == 0 && profile.maintainRemaining == 0)
		{
			Manager.instance.ActiveManager(-1);
		}

		// An interrupted boost turns into a full cooldown saved on the profile.
		if (profile.maintainRemaining > 0 && profile.cooldownRemaining == 0)
		{
			profile.cooldownRemaining = profile.cooldown;
			profile.maintainRemaining = 0;
		}

		warehouseBoost.Refresh();
		if (profile.skill == Skill.UpgradeCost)
		{
			Controller.instance.CheckUpdateWarehouse();
		}

		// Clearing the profile makes each worker walk home after its current delivery.
		profile = null;

		timerLabel.text = string.Empty;
		managerNull.SetActive(true);
		boostButton.SetActive(false);
		targetManager.SetActive(false);
	}

	public void CanUpgrade(bool value)
	{
		levelButton.Interactable(value);
	}

	public void Upgrade(Properties properties)
	{
		this.properties.level = properties.level;
		this.properties.loadingSpeed = properties.loadingSpeed;
		this.properties.loadPerTransporter = properties.loadPerTransporter;
		this.properties.totalTransportation = properties.totalTransportation;
		// The worker count only grows here; a lower value spawns and removes nothing.
		if (properties.transporter > this.properties.transporter)
		{
			SetTransporter(properties.transporter);
		}
		this.properties.transporter = properties.transporter;
		levelLabel.text = "Level\n" + properties.level.ToString();
	}

	private void SetTransporter(int transporters)
	{
		GameObject transporter = null;
		Vector3 offset = Vector3.zero;
		// Starts at the current count, so only the extra workers are spawned.
		for (int i = transporterList.Count; i < transporters; i++)
		{
			// Worker i sits transporterOffset * i left of the gathering point; e.g. offset 1.5 and
			// i = 2 give 3 units.
			offset = gatheringPoint.position + (Vector3.left * transporterOffset * i);
			transporter = Instantiate(transporterPrefab, offset, Quaternion.identity);
			transporterList.Add(transporter.GetComponent<Transporter>());
			transporterList[i].Initialize(elevator, this);
			transporter.transform.parent = warehouseGroup;
			// Each new worker counts as idle.
			IdleTransporter();
		}
	}

	public void IdleTransporter()
	{
		idleTransporter++;
		if (idleTransporter == transporterList.Count)
		{
			appointButton.Interactable(true);
		}
	}

	public void StartTransport()
	{
		// Reset to 0 because every idle worker is relaunched; busy workers continue their trips.
		idleTransporter = 0;
		appointButton.Interactable(false);
		for (int i = 0; i < transporterList.Count; i++)
		{
			if (transporterList[i].IsIdle)
			{
				transporterList[i].StartTransport();
			}
		}
	}
}
