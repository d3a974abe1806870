/*
 * Drives the scene through Play and Engine, tapping buttons and advancing simulated time, then
 * reads labels, sprites and component state to check each link of the chain. Miners fill a floor's
 * crate. The elevator gathers crate cash. Transporters turn elevator cash into the player's cash.
 */
using Stubs;
using UnityEngine;
using Xunit;

// The start and the production chain, tapped as a player does.
public class ChainTests
{
    [Fact]
    public void StartsWithLevelOneWorkersNoCashAndTheFirstArrow()
    {
        // Tutorial step 0 is the fresh start, so the first arrow shows and the warehouse button is
        // still hidden.
        Play.Start(0);
        Assert.Equal("0", Play.Text("Controller/Cash"));
        Assert.Equal("Level\n1", Play.Text("Floor 2/Level"));
        Assert.Equal(2, Play.Count("Floor 1/Miners/"));
        Assert.Equal(2, Play.Count("Floor 2/Miners/"));
        Assert.Equal(2, Play.Count("Warehouse/Transporters/"));
        Assert.True(Play.Shown("Tutorial/Arrow 1"));
        Assert.False(Play.Shown("Warehouse/Appoint"));
    }

    [Fact]
    public void MinersFillTheirCrateAndTheButtonReturns()
    {
        Play.Start();
        Play.Tap("Floor 1/Appoint");
        Assert.Equal("Button Off", Play.Sprite("Floor 1/Appoint"));
        Engine.Wait(15);
        // Two miners at a worker capacity of 30 each, the level-one figures ModelTests checks, so
        // only Floor 1 holds 60.
        Assert.Equal(2 * 30, Play.Get<MineShaft>("Floor 1").Property.cash);
        Assert.Equal("60", Play.Text("Floor 1/Crate"));
        Assert.Equal("Button", Play.Sprite("Floor 1/Appoint"));
        Assert.Equal(0, Play.Get<MineShaft>("Floor 2").Property.cash);
    }

    [Fact]
    public void ElevatorCarriesCrateCashWithinItsLoad()
    {
        Play.Start();
        Play.Get<MineShaft>("Floor 1").SetCash(100);
        Play.Get<MineShaft>("Floor 2").SetCash(1000);
        Play.Tap("Elevator/Button");
        Assert.Equal("Button Off", Play.Sprite("Elevator/Button"));
        Engine.Wait(15);
        // The elevator empties Floor 1 (100) and takes the other 404 of its 504 load from Floor 2,
        // leaving 1100 - 504 = 596 there.
        Assert.Equal(504, Play.Get<Elevator>("Elevator").Property.cash);
        Assert.Equal("504", Play.Text("Elevator/Cash"));
        Assert.Equal(0, Play.Get<MineShaft>("Floor 1").Property.cash);
        Assert.Equal(1100 - 504, Play.Get<MineShaft>("Floor 2").Property.cash);
        Assert.Equal("Button", Play.Sprite("Elevator/Button"));
    }

    [Fact]
    public void TransportersSellElevatorCashTimesTheBoost()
    {
        Play.Start();
        // The private boost factor is set to 2 by reflection so every sale is doubled.
        typeof(Boost).GetField("boostEffective", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Play.Get<Boost>("Warehouse"), 2);
        Play.Get<Elevator>("Elevator").SetCash(60);
        Play.Tap("Warehouse/Appoint");
        // Steps one frame at a time until the first sale lands, so the jump label is read while it
        // still shows one transporter's 25 times the boost of 2.
        while (Controller.instance.Cash == 0)
        {
            Engine.Step();
        }
        Assert.Equal("50", Play.Text("Warehouse/Jump Cash/Label"));
        Engine.Wait(15);
        Assert.Equal(2 * 25 * 2, Controller.instance.Cash);
        Assert.Equal("100", Play.Text("Controller/Cash"));
        Assert.Equal(60 - 2 * 25, Play.Get<Elevator>("Elevator").Property.cash);
        Assert.False(Play.Shown("Warehouse/Jump Cash/Label"));
        Assert.Equal("Button", Play.Sprite("Warehouse/Appoint"));
    }
}
