using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hires managers and assigns them to the floors and the warehouse through the manager popup,
/// counts the ready ones, and runs the manager overview.
/// </summary>
public class Manager : MonoBehaviour
{
    public static Manager           instance = null;
    private int                     activeManager;
    // The position in the manager popup: its kind, its manager, how to assign and unassign one
    private Position                position;
    private System.Func<Profile>    profile;
    private System.Action<Profile>  assign;
    private System.Action           unassign;
    // Hired managers that no position holds, and how many of each position were hired
    private List<Profile>           hired = new List<Profile>();
    private int[]                   hires = new int[3];
    private List<OverviewItem>      overviewItems = new List<OverviewItem>();
    [SerializeField]
    private Model                   model;
    [SerializeField]
    private Graphic                 graphic;
    [SerializeField]
    private MineShaft[]             mineShafts;
    [SerializeField]
    private Elevator                elevator;
    [SerializeField]
    private Warehouse               warehouse;
    [SerializeField]
    private Text                    managerLabel;
    [SerializeField]
    private Text                    hiredLabel;
    [SerializeField]
    private Text                    priceLabel;
    [SerializeField]
    private TextMeshPro             activeLabel;
    [SerializeField]
    private Transform               overviewContent;
    [SerializeField]
    private GameObject              overviewItemPrefab;
    [SerializeField]
    private Sprite[]                skillReady;
    [SerializeField]
    private Sprite[]                skillUsed;
    [SerializeField]
    private Sprite[]                avatars;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        ActiveManager(0);
    }

    public void ManagerPropertyDisplay(MineShaft mineShaft)
    {
        ManagerPropertyDisplay(Position.MineShaft, () => mineShaft.Profiles, target => { mineShaft.Profiles = target; mineShaft.ManagerAssign(); }, mineShaft.ManagerUnassign);
    }

    public void ManagerPropertyDisplay(Warehouse warehouse)
    {
        ManagerPropertyDisplay(Position.Warehouse, () => warehouse.Profiles, target => { warehouse.Profiles = target; warehouse.ManagerAssign(); }, warehouse.ManagerUnassign);
    }

    private void ManagerPropertyDisplay(Position position, System.Func<Profile> profile, System.Action<Profile> assign, System.Action unassign)
    {
        this.position = position;
        this.profile = profile;
        this.assign = assign;
        this.unassign = unassign;
        graphic.ShowPopup(true, Graphic.Dialog.Manager);
        ManagerPropertyDisplay();
    }

    // The position's manager, the hired ones waiting for it, and the next hire's price
    private void ManagerPropertyDisplay()
    {
        Profile current = profile();
        managerLabel.text = current == null ? "No manager assign." : current.experience.ToString() + " " + current.skill.ToString();
        hiredLabel.text = "Hired: " + hired.FindAll(target => target.position == position).Count.ToString();
        priceLabel.text = Utilities.ConvertCash(model.GetManagerPrice(hires[(int)position], position));
    }

    public void Hire()
    {
        double price = model.GetManagerPrice(hires[(int)position], position);
        if (Controller.instance.Cash < price)
        {
            return;
        }
        Controller.instance.SetCash(-price);
        hires[(int)position]++;
        hired.Add(model.GetManagerProfile(position, price));
        ManagerPropertyDisplay();
    }

    // Assigns the first hired manager of this position, while the position has none
    public void Assign()
    {
        Profile target = hired.Find(item => item.position == position);
        if (target == null || profile() != null)
        {
            return;
        }
        hired.Remove(target);
        assign(target);
        ManagerPropertyDisplay();
    }

    // The manager keeps its timers while it waits for another position
    public void Unassign()
    {
        Profile target = profile();
        if (target == null)
        {
            return;
        }
        unassign();
        hired.Add(target);
        ManagerPropertyDisplay();
    }

    public void ActiveManager(int value)
    {
        activeManager += value;
        activeLabel.text = activeManager.ToString();
    }

    public Sprite GetSkillSprite(Skill skill, bool ready)
    {
        return ready ? skillReady[(int)skill] : skillUsed[(int)skill];
    }

    public Sprite GetManagerAvatar(Experience experience)
    {
        return avatars[(int)experience];
    }

    /// <summary>
    /// Opens the overview with a row for each position, built anew each time; closing it disables
    /// the rows, which destroy themselves.
    /// </summary>
    public void Overview(bool value)
    {
        graphic.ShowPopup(value, Graphic.Dialog.Overview);
        overviewItems.Clear();
        if (!value)
        {
            return;
        }
        for (int i = 0; i < mineShafts.Length; i++)
        {
            AddOverviewItem(mineShafts[i].Profiles, Position.MineShaft, mineShafts[i].Property.totalExtraction, mineShafts[i].Property.level);
        }
        AddOverviewItem(null, Position.Elevator, elevator.Property.totalTransportation, elevator.Property.level);
        AddOverviewItem(warehouse.Profiles, Position.Warehouse, warehouse.Property.totalTransportation, warehouse.Property.level);
    }

    private void AddOverviewItem(Profile profile, Position position, double totalExtraction, int level)
    {
        GameObject item = Instantiate(overviewItemPrefab, overviewContent.position, Quaternion.identity);
        item.transform.parent = overviewContent;
        overviewItems.Add(item.GetComponent<OverviewItem>());
        overviewItems[overviewItems.Count - 1].Initialize(profile, position, totalExtraction, level);
    }

    // Starts the boost of every ready manager
    public void ActiveAll()
    {
        for (int i = 0; i < mineShafts.Length; i++)
        {
            if (Ready(mineShafts[i].Profiles))
            {
                mineShafts[i].ManagerSkill();
            }
        }
        if (Ready(warehouse.Profiles))
        {
            warehouse.ManagerSkill();
        }
        for (int i = 0; i < overviewItems.Count; i++)
        {
            overviewItems[i].Active();
        }
    }

    private bool Ready(Profile profile)
    {
        return profile != null && profile.cooldownRemaining == 0 && profile.maintainRemaining == 0;
    }
}
