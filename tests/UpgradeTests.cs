/*
 * Taps a position's level button to open the upgrade popup, then checks button sprites, popup
 * text, cash spent and worker counts as the level rises.
 */
using Xunit;

// Upgrading a floor and the warehouse through the level button and its popup.
public class UpgradeTests
{
    [Fact]
    public void FloorUpgradePaysRaisesTheLevelAndAddsMinersAtBoostLevels()
    {
        Play.Start();
        Assert.Equal("Button Off", Play.Sprite("Floor 1/Level"));
        Play.Tap("Floor 1/Level");
        // With no cash the level button is off and tapping it opens no popup.
        Assert.False(Play.Shown("Upgrade"));
        Controller.instance.SetCash(72);
        Assert.Equal("Button", Play.Sprite("Floor 1/Level"));
        Assert.Equal("Button Off", Play.Sprite("Floor 2/Level"));
        Play.Tap("Floor 1/Level");
        Assert.Equal("Mine Shaft Level 1", Play.Text("Upgrade/Level"));
        Assert.Equal("Worker Capacity: 30 > 33", Play.Text("Upgrade/Figure 2"));
        Assert.Equal("72", Play.Text("Upgrade/Price"));
        Play.Tap("Upgrade/Upgrade");
        Assert.Equal(0, Controller.instance.Cash);
        Assert.Equal("Level\n2", Play.Text("Floor 1/Level"));
        Assert.Equal("Mine Shaft Level 2", Play.Text("Upgrade/Level"));
        Assert.Equal("Button Off", Play.Sprite("Floor 1/Level"));
        // Too little cash changes nothing
        Play.Tap("Upgrade/Upgrade");
        Assert.Equal(2, Play.Get<MineShaft>("Floor 1").Property.level);
        Controller.instance.SetCash(1000);
        // Three more upgrades take the floor from 2 to 5 for 86, 104 and 124. Level 5 is the first
        // boost level, so a third miner appears and super cash reads 5.
        for (int i = 0; i < 3; i++)
        {
            Play.Tap("Upgrade/Upgrade");
        }
        // Past the boost level the next level adds no miner, so both sides read 3.
        Assert.Equal("Miners: 3 > 3", Play.Text("Upgrade/Figure 1"));
        Assert.Equal(3, Play.Count("Floor 1/Miners/"));
        Assert.Equal("5", Play.Text("Controller/Super Cash"));
        Assert.Equal(1000 - 86 - 104 - 124, Controller.instance.Cash);
    }

    [Fact]
    public void WarehouseUpgradeAddsTransportersAtBoostLevels()
    {
        Play.Start();
        Controller.instance.SetCash(1000);
        Play.Tap("Warehouse/Level");
        Assert.Equal("Warehouse Level 1", Play.Text("Upgrade/Level"));
        Assert.Equal("24", Play.Text("Upgrade/Price"));
        // Warehouse steps cost 24, 29, 35 and 41; at level 5 a third transporter joins and each
        // carries 28.
        for (int i = 0; i < 4; i++)
        {
            Play.Tap("Upgrade/Upgrade");
        }
        Assert.Equal("Level\n5", Play.Text("Warehouse/Level"));
        Assert.Equal(28, Play.Get<Warehouse>("Warehouse").Property.loadPerTransporter);
        Assert.Equal(3, Play.Count("Warehouse/Transporters/"));
        Assert.Equal(1000 - 24 - 29 - 35 - 41, Controller.instance.Cash);
        Assert.Equal("5", Play.Text("Controller/Super Cash"));
    }
}
