/*
 * Calls the economy formulas on the scene's Model component and compares them with fixed figures
 * from the shipped Setting. Model() starts a fresh scene for each test, so every test reads a
 * newly loaded Model.
 */
using System;
using UnityEngine;
using Xunit;

// The economy's formulas over the shipped Setting.
public class ModelTests
{
    private static Model Model()
    {
        Play.Start();
        return Play.Get<Model>("Model");
    }

    [Fact]
    public void PricesFollowTheSetting()
    {
        Model model = Model();
        Assert.Equal(72, model.GetUpgradePrice(0, 1, 1, Position.MineShaft));
        // Two levels up from 1 costs the two single-step prices added, 72 then 86.
        Assert.Equal(72 + 86, model.GetUpgradePrice(0, 1, 2, Position.MineShaft));
        // With 160 cash, 72 + 86 = 158 fits but the next step, 104 in UpgradeTests, does not, so
        // two levels.
        Assert.Equal(2, model.GetMaxUpgradeLevel(160, 0, 1, Position.MineShaft, 0));
        Assert.Equal(300, model.GetManagerPrice(1, Position.MineShaft));
        Assert.Equal(19200, model.GetMineShaftPriceWithCash(5));
        Assert.Equal(8000000, model.GetPrestigePrice(Mineral.Coal, 3));
        Assert.Equal(8f, model.GetMineMultiplier(Mineral.Coal, 3));
        Assert.Equal(5, model.GetMineShaftPriceWithSuperCash(0, 1));
        Assert.Equal(100, model.GetInstantCash(0));
        Assert.Equal(120, model.GetInstantCash(2));
    }

    [Fact]
    public void RecruitmentKeepsSkillsOffPositionsThatCannotUseThem()
    {
        Model model = Model();
        Skill[][] allowed =
        {
            new[] { Skill.UpgradeCost, Skill.LoadExpansion, Skill.MovementSpeed, Skill.LoadingSpeed },
            new[] { Skill.MiningSpeed, Skill.WalkingSpeed, Skill.UpgradeCost },
            new[] { Skill.WalkingSpeed, Skill.UpgradeCost, Skill.LoadExpansion, Skill.LoadingSpeed }
        };
        foreach (Position position in Enum.GetValues(typeof(Position)))
        {
            // Recruitment is random, so each position is drawn 200 times; allowed is indexed by
            // the Position's int value.
            for (int i = 0; i < 200; i++)
            {
                Profile profile = model.GetManagerProfile(position, 100);
                Assert.Contains(profile.skill, allowed[(int)position]);
                Assert.True(profile.cooldown > 0 && profile.maintain > 0 && profile.effective > 0);
                // skillTime starts empty, which GetOfflineTime reads as 0 seconds away.
                Assert.Equal(string.Empty, profile.skillTime);
            }
        }
    }

    [Fact]
    public void PositionFiguresGrowWithTheLevel()
    {
        Model model = Model();
        MineShaft.Properties floor = model.GetMineShaftProperty(6, 0, 0, 1, 1);
        // Level-one floor figures. The 30 is the per-miner load the crate test expects, and the 3
        // is the overview's 3/s.
        Assert.Equal((1, 2, 30d, 8d, 3d), (floor.level, floor.miners, floor.workerCapacity, floor.miningSpeed, floor.totalExtraction));
        // The third argument at 4 instead of 0 raises the miners to 3.
        Assert.Equal(3, model.GetMineShaftProperty(6, 0, 4, 1, 1).miners);
        Assert.Equal(504, model.GetElevatorProperty(6, 0, 1).load);
        Assert.Equal(3.3f, model.GetElevatorProperty(6, 0, 1).movementSpeed);
        Warehouse.Properties warehouse = model.GetWarehouseProperty(5, 0, 1);
        Assert.Equal((2, 25d, 25d), (warehouse.transporter, warehouse.loadPerTransporter, warehouse.loadingSpeed));
        // For the warehouse, the second argument at 4 gives a third transporter, as reaching level
        // 5 does in UpgradeTests.
        Assert.Equal(3, model.GetWarehouseProperty(5, 4, 1).transporter);
    }

    [Fact]
    public void BoostLevelsAndBarriers()
    {
        Model model = Model();
        Assert.Equal(5, model.GetNextBoostAtLevel(1, Position.MineShaft));
        // Past the last boost level there is no next one, which is returned as int.MaxValue.
        Assert.Equal(int.MaxValue, model.GetNextBoostAtLevel(51, Position.Warehouse));
        Assert.Equal(0, model.GetLastBoostAtLevel(3, Position.Elevator));
        Assert.Equal(10, model.GetLastBoostAtLevel(12, Position.MineShaft));
        Assert.Equal(50, model.GetLastBoostAtLevel(60, Position.Warehouse));
        Assert.Equal(15, model.GetSuperCashBonus(10, 4, Position.MineShaft));
        Assert.Equal(0, model.GetSuperCashBonus(60, 51, Position.MineShaft));
        Fence.Properties fence = model.GetFenceProperty(10);
        Assert.Equal((614400d, 120, 20, 20, true), (fence.cashPrice, fence.remaining, fence.superCashPrice, fence.reduced, fence.locked));
    }
}
