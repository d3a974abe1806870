/*
 * Runs one mine shaft floor: it spawns and tracks its miners, shows the shaft's cash and level,
 * and drives an assigned manager's timed skill. Initialize must run first, because it creates the
 * miner list and the one-second wait that both timer coroutines reuse. ManagerAssign, ManagerSkill
 * and ManagerUnassign move a Profile between the ready, boosting and cooldown states.
 * ManagerBoosting hands over to ManagerCooldown when the boost runs out, and the remaining seconds
 * live on the profile itself. IdleMiner counts miners that stop, StartMining sends them out again,
 * and SetCash restarts them when cash arrives while a manager is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MineShaft : MonoBehaviour
{
    /// <summary>
    /// Per-floor stats built by Model.GetMineShaftProperty; cash is the shaft's own running total
    /// and changes only through SetCash.
    /// </summary>
    [System.Serializable]
    public struct Properties
    {
        public int floor;
        public int level;
        public int miners;
        public double cash;
        public double miningSpeed;
        public double workerCapacity;
        public double totalExtraction;
        public float walkingSpeed;
    }
    [SerializeField]
    public struct MineShaftBoost
    {
        public void Refresh()
        {
            upgradeCost = 0;
            miningSpeed = 1;
            walkingSpeed = 1;
        }

        public int upgradeCost;
        public int miningSpeed;
        public int walkingSpeed;
    }

    /// <summary>
    /// Miners that reported idle since the last StartMining; compared with minerList.Count to
    /// decide when the appoint button turns on.
    /// </summary>
    private int                 idleMiner;
    private Profile             profile;
    private Properties          properties;
    private List<Miner>         minerList;
    /// <summary>
    /// Both coroutine handles are kept so that ManagerUnassign can stop whichever timer is running.
    /// </summary>
    private Coroutine           managerCooldown;
    private Coroutine           managerBoosting;
    private MineShaftBoost      mineShaftBoost;
    /// <summary>
    /// One shared one-second wait, yielded on every tick of both timer coroutines.
    /// </summary>
    private WaitForSeconds      waitForSeconds;
    [SerializeField]
    private float               minerOffset;
    [SerializeField]
    private GUIButton           levelButton;
    [SerializeField]
    private GUIButton           managerButton;
    [SerializeField]
    private GUIButton           appointButton;
    [SerializeField]
    private GameObject          boostAura;
    [SerializeField]
    private GameObject          managerNull;
    [SerializeField]
    private GameObject          minerPrefab;
    [SerializeField]
    private GameObject          boostButton;
    [SerializeField]
    private GameObject          targetManager;
    [SerializeField]
    private Transform           mineShaftGroup;
    [SerializeField]
    private Transform           gatheringPoint;
    [SerializeField]
    private Transform           exploitedPoint;
    [SerializeField]
    private Animation           crateAnimation;
    [SerializeField]
    private SpriteRenderer      skillSprite;
    [SerializeField]
    private TextMeshPro         cashLabel;
    [SerializeField]
    private TextMeshPro         levelLabel;
    [SerializeField]
    private TextMeshPro         timerLabel;

    /// <summary>
    /// A struct property returns a copy, so callers can read the boosts but cannot change them.
    /// </summary>
    public MineShaftBoost   Boosts          { get { return mineShaftBoost; } }
    public Vector3          GatheringPoint  { get { return gatheringPoint.position; } }
    public Vector3          ExploitedPoint  { get { return exploitedPoint.position; } }
    public Profile          Profiles        { get { return profile; } set { profile = value; } }
    public Properties       Property        { get { return properties; } set { properties = value; } }

    /// <summary>
    /// Needs properties set beforehand through Property, because the starting miner count and the
    /// labels come from it.
    /// </summary>
    public void Initialize(Controller controller)
    {
        minerList = new List<Miner>();
        // Spawns the starting miners, and each one counts itself idle through IdleMiner.
        SetMiners(properties.miners);
        // Ui
        cashLabel.text = Utilities.ConvertCash(properties.cash);
        levelLabel.text = "Level" + "\n" + properties.level.ToString();
        // Mine shaft level button
        levelButton.onClicked.AddListener(delegate
        {
            // Open mine shaft property graphic
            controller.MineShaftPropertyDisplay(this);
        });
        // Manager button
        managerButton.onClicked.AddListener(delegate
        {
            // Open mine shaft manager graphic
            Manager.instance.ManagerPropertyDisplay(this);
        });
        // Manager boost
        mineShaftBoost.Refresh();
        // Shows the boost button if a profile is already set; ManagerAssign sets it again from the
        // profile's timers.
        boostButton.SetActive(profile != null);
        waitForSeconds = new WaitForSeconds(1.0f);
    }

    private void ActiveSkill()
    {
        // Exactly one boost field takes the manager's effective value, and any other skill leaves
        // the boosts unchanged.
        switch (profile.skill)
        {
            case Skill.MiningSpeed:
                mineShaftBoost.miningSpeed = profile.effective;
                break;
            case Skill.WalkingSpeed:
                mineShaftBoost.walkingSpeed = profile.effective;
                break;
            case Skill.UpgradeCost:
                mineShaftBoost.upgradeCost = profile.effective;
                // Update block is enough resource to upgrade
                Controller.instance.CheckUpdateMineShaft();
                break;
        }
    }

    public void ManagerSkill()
    {
        // Ready to boosting: the button hides and the manager leaves the ready count, which
        // ManagerCooldown adds back with ActiveManager(1) once the cooldown ends.
        boostButton.SetActive(false);
        Manager.instance.ActiveManager(-1);
        profile.maintainRemaining = profile.maintain;
        // The start time of the boost is stored so that ManagerAssign can later work out how many
        // seconds passed while the manager was away or the game was closed.
        profile.skillTime = System.DateTime.Now.ToString();
        ActiveSkill();
        if (profile.skill == Skill.UpgradeCost)
        {
            Controller.instance.CheckUpdateMineShaft();
        }
        managerBoosting = StartCoroutine(ManagerBoosting());
        Sound.instance.Play("Boost");
    }

    IEnumerator ManagerCooldown()
    {
        boostAura.SetActive(false);
        // Each tick shows the remaining seconds, waits one second and then decrements, so a
        // remainder of 3 shows 3, 2 and 1 and ends after about three seconds.
        while (profile.cooldownRemaining > 0)
        {
            timerLabel.text = Utilities.ConvertTime(profile.cooldownRemaining);
            yield return waitForSeconds;
            profile.cooldownRemaining--;
        }
        // When the cooldown ends, the skill is ready again and the timer label clears.
        boostButton.SetActive(true);
        timerLabel.text = string.Empty;
        Manager.instance.ActiveManager(1);
    }

    IEnumerator ManagerBoosting()
    {
        boostAura.SetActive(true);
        // Same one-second countdown as ManagerCooldown, run on the maintain time while the aura is
        // shown.
        while (profile.maintainRemaining > 0)
        {
            timerLabel.text = Utilities.ConvertTime(profile.maintainRemaining);
            yield return waitForSeconds;
            profile.maintainRemaining--;
        }
        // Reset
        mineShaftBoost.Refresh();
        if (profile.skill == Skill.UpgradeCost)
        {
            Controller.instance.CheckUpdateMineShaft();
        }
        // The cooldown always starts at its full length here, because the boost ran to its end.
        profile.cooldownRemaining = profile.cooldown;
        managerCooldown = StartCoroutine(ManagerCooldown());
    }

    public void ManagerAssign()
    {
        // Needs profile set before the call; the placeholder is hidden and the manager model
        // shown.
        targetManager.SetActive(true);
        managerNull.SetActive(false);
        // Manager skin
        switch (profile.experience)
        {
            case Experience.Junior:
                // Each experience tier picks its own skeleton skin name.
                targetManager.GetComponentInChildren<Spine.Unity.SkeletonAnimator>().skeleton.SetSkin("manager3");
                break;
            case Experience.Senior:
                targetManager.GetComponentInChildren<Spine.Unity.SkeletonAnimator>().skeleton.SetSkin("manager2");
                break;
            case Experience.Executive:
                targetManager.GetComponentInChildren<Spine.Unity.SkeletonAnimator>().skeleton.SetSkin("manager1");
                break;
        }
        // Manager skill sprite
        skillSprite.sprite = Manager.instance.GetSkillSprite(profile.skill, true);
        // Continue cooldown or maintin
        if (profile.skillTime != string.Empty)
        {
            // Offline time has passed
            int offlineTime = Utilities.GetOfflineTime(profile.skillTime);
            if (profile.cooldownRemaining > 0)
            {
                // The remainder is recomputed from the full durations, not from the saved
                // remainder; the cooldown starts when the boost ends. Example: maintain 30 and
                // cooldown 600 with 280 s since the boost gives 350; 700 s clamps to 0.
                profile.cooldownRemaining = profile.cooldown + profile.maintain - offlineTime;
                if (profile.cooldownRemaining < 0)
                {
                    profile.cooldownRemaining = 0;
                }
            }
            if (profile.maintainRemaining > 0)
            {
                // A boost that was running resumes with what is left of it; for example, maintain
                // 30 with 12 seconds passed leaves 18. While a boost runs, cooldownRemaining is 0,
                // so the cooldown branch above does not touch it.
                profile.maintainRemaining = profile.maintain - offlineTime;
                if (profile.maintainRemaining < 0)
                {
                    profile.maintainRemaining = 0;
                }
            }
        }
        // Is cooldown
        if (profile.cooldownRemaining > 0)
        {
            // Cooldown takes priority, and the boost is not reapplied while it runs.
            managerCooldown = StartCoroutine(ManagerCooldown());
        } // Is boosting
        else if (profile.maintainRemaining > 0)
        {
            // A boost still in progress has its effect applied again before its countdown resumes.
            ActiveSkill();
            managerBoosting = StartCoroutine(ManagerBoosting());
        }
        // Check is manager can use skill
        if (profile.cooldownRemaining == 0 && profile.maintainRemaining == 0)
        {
            // Only a ready manager joins the ready count here; a manager resumed in cooldown joins
            // when ManagerCooldown finishes.
            Manager.instance.ActiveManager(1);
        }
        boostButton.SetActive(profile.cooldownRemaining == 0 && profile.maintainRemaining == 0);
        // An assigned manager starts any idle miners at once.
        StartMining();
    }

    public void ManagerUnassign()
    {
        boostAura.SetActive(false);
        // Cooldown is running
        if (managerCooldown != null)
        {
            // Timers stop first so that no coroutine keeps changing the profile after it is
            // detached.
            StopCoroutine(managerCooldown);
        }
        if (managerBoosting != null)
        {
            StopCoroutine(managerBoosting);
        }
        // Reset manager skill
        if (profile.cooldownRemaining == 0 && profile.maintainRemaining == 0)
        {
            // This check must read the timers before they change below; a manager in boost or
            // cooldown already left the ready count in ManagerSkill.
            Manager.instance.ActiveManager(-1);
        }
        // A boost cut short leaves a full cooldown and no maintain time on the profile, so on
        // reassignment the cooldown timer runs and the boost is not reapplied.
        if (profile.maintainRemaining > 0 && profile.cooldownRemaining == 0)
        {
            // Pause cooldown
            profile.cooldownRemaining = profile.cooldown;
            profile.maintainRemaining = 0;
        }
        // Any active boost is removed, and upgrade affordability is rechecked if the cost cut was
        // involved.
        mineShaftBoost.Refresh();
        if (profile.skill == Skill.UpgradeCost)
        {
            Controller.instance.CheckUpdateMineShaft();
        }
        // With no profile, SetCash no longer restarts idle miners by itself.
        profile = null;
        timerLabel.text = string.Empty;
        managerNull.SetActive(true);
        boostButton.SetActive(false);
        targetManager.SetActive(false);
    }

    public void Upgrade(Properties properties)
    {
        // Only the stat fields are copied; the shaft's cash, floor and walking speed keep their
        // current values.
        this.properties.level = properties.level;
        this.properties.miningSpeed = properties.miningSpeed;
        this.properties.workerCapacity = properties.workerCapacity;
        this.properties.totalExtraction = properties.totalExtraction;
        // Miners are only added when the count grows, and none are ever removed.
        if (properties.miners > this.properties.miners)
        {
            // Add new miner in mine shaft
            SetMiners(properties.miners);
        }
        this.properties.miners = properties.miners;
        // Set label
        levelLabel.text = "Level" + "\n" + properties.level.ToString();
    }

    private void SetMiners(int miners)
    {
        GameObject miner = null;
        Vector3 position = Vector3.zero;
        // Generate all miners
        for (int i = minerList.Count; i < miners; i++)
        {
            // Each miner is offset to the right by its index; with minerOffset 0.5, the miner at
            // index 3 stands 1.5 units right of the gathering point.
            position = gatheringPoint.position + (Vector3.right * i) * minerOffset;
            miner = Instantiate(minerPrefab, position, Quaternion.identity);
            minerList.Add(miner.GetComponent<Miner>());
            miner.transform.parent = mineShaftGroup;
            minerList[i].Initialize(this);
            // A new miner starts idle and is counted as idle right away.
            IdleMiner();
        }
    }

    public void CanUpgrade(bool value)
    {
        levelButton.Interactable(value);
    }

    public void SetCash(double cash)
    {
        // Adds the signed amount, so a negative value lowers the total; only a positive amount can
        // restart miners.
        properties.cash += cash;
        cashLabel.text = Utilities.ConvertCash(properties.cash);
        // Send notification if any miners wait for cash
        if (cash > 0.0d)
        {
            if (profile != null && idleMiner > 0)
            {
                StartMining();
            }
        }
    }

    // Add new idle miner
    public void IdleMiner()
    {
        idleMiner++;
        // Enable button
        if (idleMiner == minerList.Count)
        {
            // The appoint button turns on only when the idle count exactly matches the number of
            // miners.
            appointButton.Interactable(true);
        }
    }

    public void StartMining()
    {
        // Resets the idle count and turns off the appoint button before sending out the miners
        // that are idle.
        idleMiner = 0;
        appointButton.Interactable(false);
        for (int i = 0; i < minerList.Count; i++)
        {
            if (minerList[i].IsIdle)
            {
                minerList[i].StartMining();
            }
        }
    }

    public void CrateAnimation(bool value)
    {
        // PlayQueued waits for the current clip to finish, so crate animations play one after
        // another.
        crateAnimation.PlayQueued(value ? "Crate Pour" : "Crate Null");
    }
}
