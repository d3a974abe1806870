/*
 * Keeps the player's cash and super cash and connects Model's figures to the floors, the elevator
 * and the warehouse. Start asks Model for each one's starting figures, using distances measured in
 * the scene, and then initializes each one. It needs Model and the serialized arrays to be set
 * before it runs. Every cash change goes through SetCash, which updates the label and rechecks
 * whether each floor and the warehouse can afford its next level. The upgrade popup works on one
 * target at a time, chosen by the two display methods before Upgrade is pressed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the player's cash and super cash, sets the floors, the elevator and the warehouse going,
/// and runs the upgrade popup of a floor or of the warehouse.
/// </summary>
public class Controller : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Manager reads Cash and calls SetCash through this field, so a second
    /// Controller would take it over.
    /// </summary>
    public static Controller    instance = null;
    /// <summary>
    /// Only SetCash changes it, and only by adding a signed amount.
    /// </summary>
    private double              cash;
    private int                 superCash;
    // The floor in the upgrade popup; null while it shows the warehouse.
    private MineShaft           target;
    [SerializeField]
    private Mineral             mineral;
    [SerializeField]
    private Model               model;
    [SerializeField]
    private Graphic             graphic;
    [SerializeField]
    private MineShaft[]         mineShafts;
    [SerializeField]
    private Elevator            elevator;
    [SerializeField]
    private Warehouse           warehouse;
    [SerializeField]
    private TextMeshPro         cashLabel;
    [SerializeField]
    private TextMeshPro         superCashLabel;
    [SerializeField]
    private Text                levelLabel;
    [SerializeField]
    private Text[]              figureLabels;
    [SerializeField]
    private Text                priceLabel;

    public Mineral  GetMineral  { get { return mineral; } }
    public double   Cash        { get { return cash; } }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        for (int i = 0; i < mineShafts.Length; i++)
        {
            // A floor's figures come from the distance between its gathering and exploited points,
            // with its index i passed as the floor number and level 0.
            mineShafts[i].Property = model.GetMineShaftProperty(Vector3.Distance(mineShafts[i].GatheringPoint, mineShafts[i].ExploitedPoint), i, 0, 1, model.GetMineMultiplier(mineral, 0));
            mineShafts[i].Initialize(this);
        }
        // The elevator's figure is its height above the last floor's gathering point, so adding
        // floors lower down makes this value larger.
        elevator.Property = model.GetElevatorProperty(elevator.transform.position.y - mineShafts[mineShafts.Length - 1].GatheringPoint.y, 0, 1);
        // Elevator.Move visits the floors in array order, so the elevator needs this same array.
        elevator.Initialize(mineShafts);
        warehouse.Property = model.GetWarehouseProperty(Vector3.Distance(warehouse.GatheringPoint, warehouse.ExploitedPoint), 0, 1);
        warehouse.Initialize();
        // Adding zero fills both labels and runs the first affordability check without changing
        // either total.
        SetCash(0);
        SetSuperCash(0);
    }

    public void SetCash(double cash)
    {
        // A negative amount pays. Hire and Upgrade compare the price with cash before they pass
        // one in.
        this.cash += cash;
        cashLabel.text = Utilities.ConvertCash(this.cash);
        // Every change, whether a gain or a payment, refreshes each upgrade button.
        CheckUpdateMineShaft();
        CheckUpdateWarehouse();
    }

    public void SetSuperCash(int superCash)
    {
        this.superCash += superCash;
        superCashLabel.text = this.superCash.ToString();
    }

    // The next level's price, less the manager's upgrade-cost boost in percent
    private double UpgradePrice(int floor, int level, Position position, int upgradeCost)
    {
        double price = model.GetUpgradePrice(floor, level, 1, position);
        // For a price of 200 and an upgradeCost of 10, this returns 200 - 2 * 10 = 180. An
        // upgradeCost of 0 leaves the price unchanged.
        return price - price / 100 * upgradeCost;
    }

    private double UpgradePrice(MineShaft mineShaft)
    {
        return UpgradePrice(mineShaft.Property.floor, mineShaft.Property.level, Position.MineShaft, mineShaft.Boosts.upgradeCost);
    }

    private double UpgradePrice()
    {
        // The warehouse is priced as floor 0 and uses its own Position.
        return UpgradePrice(0, warehouse.Property.level, Position.Warehouse, warehouse.Boosts.upgradeCost);
    }

    public void CheckUpdateMineShaft()
    {
        for (int i = 0; i < mineShafts.Length; i++)
        {
            // Each floor's button follows whether the current cash covers that floor's discounted
            // price.
            mineShafts[i].CanUpgrade(cash >= UpgradePrice(mineShafts[i]));
        }
    }

    public void CheckUpdateWarehouse()
    {
        warehouse.CanUpgrade(cash >= UpgradePrice());
    }

    private MineShaft.Properties NextLevel(MineShaft mineShaft)
    {
        // The same inputs as in Start, but with the floor's current level. The popup and Upgrade
        // both use these figures for the level reached.
        return model.GetMineShaftProperty(Vector3.Distance(mineShaft.GatheringPoint, mineShaft.ExploitedPoint), mineShaft.Property.floor, mineShaft.Property.level, 1, model.GetMineMultiplier(mineral, 0));
    }

    private Warehouse.Properties NextLevel()
    {
        return model.GetWarehouseProperty(Vector3.Distance(warehouse.GatheringPoint, warehouse.ExploitedPoint), warehouse.Property.level, 1);
    }

    public void MineShaftPropertyDisplay(MineShaft mineShaft)
    {
        // The target is chosen before PropertyDisplay reads it.
        target = mineShaft;
        graphic.ShowPopup(true, Graphic.Dialog.Upgrade);
        PropertyDisplay();
    }

    public void WarehousePropertyDisplay()
    {
        // A null target marks the warehouse for PropertyDisplay and Upgrade.
        target = null;
        graphic.ShowPopup(true, Graphic.Dialog.Upgrade);
        PropertyDisplay();
    }

    // Level, the figures now and at the next level, and the price
    private void PropertyDisplay()
    {
        if (target != null)
        {
            MineShaft.Properties now = target.Property;
            MineShaft.Properties next = NextLevel(target);
            levelLabel.text = "Mine Shaft Level " + now.level.ToString();
            Figure(0, "Miners", now.miners, next.miners);
            Figure(1, "Worker Capacity", now.workerCapacity, next.workerCapacity);
            Figure(2, "Mining Speed", now.miningSpeed, next.miningSpeed);
            Figure(3, "Total Extraction", now.totalExtraction, next.totalExtraction);
            priceLabel.text = Utilities.ConvertCash(UpgradePrice(target));
        }
        else
        {
            Warehouse.Properties now = warehouse.Property;
            Warehouse.Properties next = NextLevel();
            levelLabel.text = "Warehouse Level " + now.level.ToString();
            Figure(0, "Transporters", now.transporter, next.transporter);
            Figure(1, "Load Per Transporter", now.loadPerTransporter, next.loadPerTransporter);
            Figure(2, "Loading Speed", now.loadingSpeed, next.loadingSpeed);
            Figure(3, "Total Transportation", now.totalTransportation, next.totalTransportation);
            priceLabel.text = Utilities.ConvertCash(UpgradePrice());
        }
    }

    /// <summary>
    /// figureLabels needs at least four entries for indexes 0 to 3. Counts such as miners are also
    /// formatted by ConvertCash.
    /// </summary>
    private void Figure(int index, string title, double now, double next)
    {
        figureLabels[index].text = title + ": " + Utilities.ConvertCash(now) + " > " + Utilities.ConvertCash(next);
    }

    /// <summary>
    /// The popup's upgrade: with enough cash it pays, raises the level with Model's next figures
    /// and gives the super cash of a boost level reached; else it changes nothing.
    /// </summary>
    public void Upgrade()
    {
        // The price is recomputed from the target's level and boost at the moment of the tap.
        double price = target != null ? UpgradePrice(target) : UpgradePrice();
        if (cash < price)
        {
            return;
        }
        if (target != null)
        {
            // The bonus is looked up before target.Upgrade, so Model receives the level being
            // reached and the level being left, for example 5 and 4.
            SetSuperCash(model.GetSuperCashBonus(target.Property.level + 1, target.Property.level, Position.MineShaft));
            target.Upgrade(NextLevel(target));
        }
        else
        {
            SetSuperCash(model.GetSuperCashBonus(warehouse.Property.level + 1, warehouse.Property.level, Position.Warehouse));
            warehouse.Upgrade(NextLevel());
        }
        // Payment comes after the upgrade, so the recheck inside SetCash sees the target's new
        // level.
        SetCash(-price);
        // Shows the new level, the next figures and the new price in the popup that is still open.
        PropertyDisplay();
    }
}
