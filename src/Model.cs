/*
 * Turns the Setting asset into game numbers: prices for unlocking floors, upgrades, managers and
 * prestige, per-level stats for mine shafts, elevators and warehouses, and randomly rolled manager
 * profiles. Many formulas grow exponentially with floor, level, reset or hire count and are
 * rounded with Math.Round. The nextBoostAtLevel field is scratch space that the three boost
 * lookups fill with the table for the requested position. GetMineShaftPriceWithCash is the base
 * that the fence, super cash, mine shaft upgrade and mine shaft stat formulas build on.
 */
using UnityEngine;
using System;

public class Model : MonoBehaviour
{
    private Profile                     cacheProfile;
    private Setting.NextBoostAtLevel[]  nextBoostAtLevel;
    [SerializeField]
    private Setting                     setting;

    // Mineral unlock price
    public double GetMineUnlockPrice(Mineral mineral)
    {
        return Array.Find(setting.mine, target => target.mineral == mineral).baseUnlockPrice;
    }

    // Mineral prestige price
    public double GetPrestigePrice(Mineral mineral, int reset)
    {
        Setting.Mine targetMine = Array.Find(setting.mine, target => target.mineral == mineral);
        // Price is baseUnlockPrice times multiplierFactor raised to reset divided by
        // resetPriceFactor, rounded to a whole number; the same multiplierFactor also drives
        // GetMineMultiplier.
        return Math.Round(targetMine.baseUnlockPrice * Math.Pow(targetMine.multiplierFactor, reset / targetMine.resetPriceFactor));
    }

    // Mineral prestige
    public int GetSuperCashBonusOnReset(Mineral mineral)
    {
        return Array.Find(setting.mine, target => target.mineral == mineral).superCashBonus;
    }

    // Calculate mineral multiplier upon reset
    public float GetMineMultiplier(Mineral mineral, int reset)
    {
        Setting.Mine targetMine = Array.Find(setting.mine, target => target.mineral == mineral);
        // Compounds once per reset and rounds to one decimal; for example, base 1, factor 2 and
        // reset 3 give 8.0.
        return (float)Math.Round(targetMine.baseMultiplier * Math.Pow(targetMine.multiplierFactor, reset), 1);
    }

    // Create new mananger baseon manager setting experience rate, skill rate
    public Profile GetManagerProfile(Position position, double price)
    {
        int max = 0;
        int rate = 0;
        // A new Profile is created on each call, so the profiles returned are never shared.
        cacheProfile = new Profile();
        // Position and price
        cacheProfile.position = position;
        cacheProfile.price = price;
        // + Random experience
        max = 0;
        for (int i = 0; i < setting.recruiment.experienceRate.Length; i++)
        {
            max += setting.recruiment.experienceRate[i].rate;
        }
        // Weighted roll: Range gives 0 to max-1, and the loop subtracts each weight until the roll
        // fits. With weights 60, 30 and 10, a roll of 75 drops to 15 after the first entry and
        // picks the second.
        rate = UnityEngine.Random.Range(0, max);
        for (int i = 0; i < setting.recruiment.experienceRate.Length; i++)
        {
            if (rate < setting.recruiment.experienceRate[i].rate)
            {
                cacheProfile.experience = setting.recruiment.experienceRate[i].experience;
                break;
            }
            else
            {
                rate -= setting.recruiment.experienceRate[i].rate;
            }
        }
        // + Randome skill
        max = 0;
        for (int i = 0; i < setting.recruiment.skillRate.Length; i++)
        {
            max += setting.recruiment.skillRate[i].rate;
        }
        // The skill is rerolled until it suits the position, so the settings need at least one
        // permitted skill with a nonzero rate for each position.
        while (true)
        {
            rate = UnityEngine.Random.Range(0, max);
            for (int i = 0; i < setting.recruiment.skillRate.Length; i++)
            {
                if (rate < setting.recruiment.skillRate[i].rate)
                {
                    cacheProfile.skill = setting.recruiment.skillRate[i].skill;
                    break;
                }
                else
                {
                    rate -= setting.recruiment.skillRate[i].rate;
                }
            }
            // Cannot assign mining speed and walking speed to elevator
            if (position == Position.Elevator && cacheProfile.skill == Skill.MiningSpeed || position == Position.Elevator && cacheProfile.skill == Skill.WalkingSpeed)
            {
                continue;
            }
            // Cannot assign mining speed and movement speed to warehouse
            if (position == Position.Warehouse && cacheProfile.skill == Skill.MiningSpeed || position == Position.Warehouse && cacheProfile.skill == Skill.MovementSpeed)
            {
                continue;
            }
            // Cannot assign load expansion, movement speed and loading speed to mine shaft
            if (position == Position.MineShaft && cacheProfile.skill == Skill.LoadExpansion || position == Position.MineShaft && cacheProfile.skill == Skill.MovementSpeed || position == Position.MineShaft && cacheProfile.skill == Skill.LoadingSpeed)
            {
                continue;
            }
            // Complete
            break;
        }
        // Skill effective
        Setting.SkillEffective skillEffective = Array.Find(setting.recruiment.skillEffective, target => target.skill == cacheProfile.skill && target.experience == cacheProfile.experience);
        cacheProfile.cooldown = skillEffective.cooldown;
        cacheProfile.maintain = skillEffective.maintain;
        cacheProfile.effective = skillEffective.effective;
        return cacheProfile;
    }

    // Calculate cash fastforward
    public double GetInstantCash(double idleCash)
    {
        double cash = Math.Round(idleCash * setting.cash.instantCashDuration);
        // Falls back to the default when idle income gives zero or less, for example before
        // anything is producing.
        return cash > 0 ? cash : setting.cash.instantCashDefault;
    }

    // Calculate super cash unlock next floor
    public int GetMineShaftPriceWithSuperCash(int floor, double idleCash)
    {
        double cash = GetMineShaftPriceWithCash(floor);
        // Counts the minutes of idle income that the floor price equals, truncated; a price of
        // 90000 at 50 per unit gives 30, and the result is then clamped to the configured range.
        int superCash = (int)(cash / idleCash / 60);
        superCash = Mathf.Clamp(superCash, setting.mineShaft.minSuperCashUnlock, setting.mineShaft.maxSuperCashUnlock);
        return superCash;
    }

    public Fence.Properties GetFenceProperty(int floor)
    {
        // Floors map to table rows in steps of barrierUnlockStep; with a step of 5, floor 10 uses
        // row 1 and floor 5 uses row 0, so the floor must be at least the step.
        int blockStep = floor / setting.mineShaft.barrierUnlockStep - 1;
        Fence.Properties properties = new Fence.Properties();
        properties.cashPrice = Math.Round(GetMineShaftPriceWithCash(floor) / setting.mineShaft.unlockBarrierFactor);
        properties.duration = setting.blockUnlockAtFloor[blockStep].blockTime;
        properties.superCashPrice = setting.blockUnlockAtFloor[blockStep].superCashToUnlock;
        properties.reduced = setting.blockUnlockAtFloor[blockStep].processReduceTime;
        // A new fence starts locked and idle with its full duration still to run.
        properties.remaining = properties.duration;
        properties.process = false;
        properties.locked = true;
        return properties;
    }

    // Calculate vertical boost at level
    public int GetNextBoostAtLevel(int level, Position position)
    {
        int boost = int.MaxValue;
        // No boost available
        switch (position)
        {
            case Position.Elevator:
                nextBoostAtLevel = setting.elevator.nextBoostAtLevel;
                break;
            case Position.MineShaft:
                nextBoostAtLevel = setting.mineShaft.nextBoostAtLevel;
                break;
            case Position.Warehouse:
                nextBoostAtLevel = setting.warehouse.nextBoostAtLevel;
                break;
        }
        // Assumes the table is sorted by ascending level; it returns the first threshold strictly
        // above level, or int.MaxValue once level reaches the last one. With thresholds 10, 25 and
        // 50, level 10 gives 25 and level 50 gives int.MaxValue.
        if (level > nextBoostAtLevel[nextBoostAtLevel.Length - 1].level)
        {
            return boost;
        }
        // Boost available
        for (int i = 0; i < nextBoostAtLevel.Length; i++)
        {
            if (level < nextBoostAtLevel[i].level)
            {
                boost = nextBoostAtLevel[i].level;
                break;
            }
        }
        return boost;
    }

    // Calculate last vertical boost by level
    public int GetLastBoostAtLevel(int level, Position position)
    {
        int boost = 0;
        switch (position)
        {
            case Position.Elevator:
                nextBoostAtLevel = setting.elevator.nextBoostAtLevel;
                break;
            case Position.MineShaft:
                nextBoostAtLevel = setting.mineShaft.nextBoostAtLevel;
                break;
            case Position.Warehouse:
                nextBoostAtLevel = setting.warehouse.nextBoostAtLevel;
                break;
        }
        if (level < nextBoostAtLevel[0].level)
        {
            return boost;
        }
        // Returns the highest threshold at or below level, or 0 below the first one; with 10, 25
        // and 50, level 30 gives 25 and level 60 gives 50. The i-1 index is reached only when i is
        // at least 1, because lower levels have already returned.
        boost = nextBoostAtLevel[nextBoostAtLevel.Length - 1].level;
        for (int i = 0; i < nextBoostAtLevel.Length; i++)
        {
            if (level < nextBoostAtLevel[i].level)
            {
                boost = nextBoostAtLevel[i - 1].level;
                break;
            }
        }
        return boost;
    }
    
    // Get super cash boost by next level
    public int GetSuperCashBonus(int nextLevel, int currentLevel, Position position)
    {
        int superCash = 0;
        switch (position)
        {
            case Position.Elevator:
                nextBoostAtLevel = setting.elevator.nextBoostAtLevel;
                break;
            case Position.MineShaft:
                nextBoostAtLevel = setting.mineShaft.nextBoostAtLevel;
                break;
            case Position.Warehouse:
                nextBoostAtLevel = setting.warehouse.nextBoostAtLevel;
                break;
        }
        if (currentLevel > nextBoostAtLevel[nextBoostAtLevel.Length - 1].level)
        {
            return superCash;
        }
        for (int i = 0; i < nextBoostAtLevel.Length; i++)
        {
            // Adds the super cash of every threshold in the range from currentLevel (excluded) to
            // nextLevel (included); with 10 worth 5 and 25 worth 10, going from 8 to 30 gives 15.
            if (nextBoostAtLevel[i].level > currentLevel && nextBoostAtLevel[i].level <= nextLevel)
            {
                superCash += nextBoostAtLevel[i].superCash;
            }
        }
        return superCash;
    }

    // Hiring mananger price
    public double GetManagerPrice(int count, Position position)
    {
        // Elevator manager
        if (position == Position.Elevator)
        {
            // Each hire multiplies the price; base 100, factor 2 and a count of 3 give 800.
            return Math.Round(setting.elevator.baseManagerPrice * Math.Pow(setting.elevator.hireManagerFactor, count));
        }
        // Mine shaft manager
        if (position == Position.MineShaft)
        {
            return Math.Round(setting.mineShaft.baseManagerPrice * Math.Pow(setting.mineShaft.hireManagerFactor, count));
        }
        // Warehouse manager
        if (position == Position.Warehouse)
        {
            return Math.Round(setting.warehouse.baseManagerPrice * Math.Pow(setting.warehouse.hireManagerFactor, count));
        }
        return 0.0d;
    }

    // Unlock floor cost $
    public double GetMineShaftPriceWithCash(int floor)
    {
        int barrierUnlockStep = setting.mineShaft.barrierUnlockStep;
        float barrierFactor = setting.mineShaft.unlockBarrierFactor;
        // floor / barrierUnlockStep is integer division, so the barrier factor steps up once every
        // barrierUnlockStep floors while the unlock factor grows every floor.
        return Math.Round(setting.mineShaft.baseUnlockPrice * Math.Pow(setting.mineShaft.unlockPriceFactor, floor) * Math.Pow(barrierFactor, floor / barrierUnlockStep));
    }

    // Total performance in one minute by any loop
    public double GetTotalPerformance(int loop, float distance, float speed, double performance, double capacity)
    {
        // Fill time (capacity / performance) counted loop times, plus the round-trip walk of
        // distance*2/speed, is one cycle. Capacity 100, performance 20, distance 10 and speed 2
        // give 100 / (5 + 10), rounded to 7.
        return Math.Round(capacity / ((capacity / performance) * loop + (distance * 2 / speed)));
    }

    // Upgrade cost/level
    public double GetUpgradePrice(int floor, int currentLevel, int step, Position position)
    {
        float upgradePriceFactor = 0;
        double initialCost = 0;
        switch (position)
        {
            case Position.Elevator:
                initialCost = setting.elevator.baseUpgradePrice;
                upgradePriceFactor = setting.elevator.upgradePriceFactor;
                break;
            case Position.MineShaft:
                initialCost = GetMineShaftPriceWithCash(floor);
                upgradePriceFactor = setting.mineShaft.upgradePriceFactor;
                break;
            case Position.Warehouse:
                initialCost = setting.warehouse.baseUpgradePrice;
                upgradePriceFactor = setting.warehouse.upgradePriceFactor;
                break;
        }
        // (93 + 100) / 100 = 1.93
        float multiplier = (upgradePriceFactor + 100) / 100;
        // Cost / level
        return Math.Round(initialCost * ((Math.Pow(multiplier, currentLevel + step) - Math.Pow(multiplier, currentLevel)) / (multiplier - 1)));
    }

    // Maximum level buy with cash
    public int GetMaxUpgradeLevel(double cash, int floor, int currentLevel, Position position, int reduce)
    {
        float upgradePriceFactor = 0;
        switch (position)
        {
            case Position.Elevator:
                upgradePriceFactor = setting.elevator.upgradePriceFactor;
                break;
            case Position.MineShaft:
                upgradePriceFactor = setting.mineShaft.upgradePriceFactor;
                break;
            case Position.Warehouse:
                upgradePriceFactor = setting.warehouse.upgradePriceFactor;
                break;
        }
        // (93 + 100) / 100 = 1.93
        float multiplier = (upgradePriceFactor + 100) / 100;
        double initialCost = GetUpgradePrice(floor, currentLevel, 1, position);
        // reduce is a percentage taken off the next level's price, so 20 leaves 80 percent of it.
        initialCost -= initialCost / 100 * reduce;
        // Inverts the series: n levels cost price × (m^n - 1) / (m - 1), so n is the base-m log of
        // cash(m-1)/price + 1, truncated. A price of 10, m of 2 and cash of 70 give log2(8) = 3
        // levels (10 + 20 + 40).
        return (int)Math.Log((cash / initialCost) * (multiplier - 1) + 1, multiplier);
    }

    // Mineshaft performance
    public MineShaft.Properties GetMineShaftProperty(float distance, int floor, int currentLevel, int step, float multiplier)
    {
        MineShaft.Properties mineShaftProperty = new MineShaft.Properties();
        double mineShaftCost = GetMineShaftPriceWithCash(floor);
        // Works out to workerCapacityFactor raised to 1 - floor; a factor of 2 on floor 3 gives
        // 0.25.
        double capacityFactor = setting.mineShaft.workerCapacityFactor / Math.Pow(setting.mineShaft.workerCapacityFactor, floor);
        // (0.9 + 100) / 100 = 1.009
        float multiplierFactor = (setting.mineShaft.upgradeBonusFactor + 100) / 100;
        // Boost miner
        int minerBoost = 0;
        for (int i = 0; i < setting.mineShaft.minerBoostAtLevel.Length; i++)
        {
            // One extra miner for each threshold that the target level reaches; with thresholds 10
            // and 50, level 12 adds one.
            if (currentLevel + step >= setting.mineShaft.minerBoostAtLevel[i])
            {
                minerBoost++;
            }
        }
        mineShaftProperty.floor = floor;
        mineShaftProperty.level = currentLevel + step;
        mineShaftProperty.walkingSpeed = setting.mineShaft.defaultWalkingSpeed;
        mineShaftProperty.miners = setting.mineShaft.defaultMiners + minerBoost;
        // The multiplier argument scales capacity on top of the floor price, per-level bonus and
        // floor factor, and mining speed and extraction both follow from this capacity.
        mineShaftProperty.workerCapacity = Math.Round(mineShaftCost * capacityFactor * Math.Pow(multiplierFactor, currentLevel + step - 1) * multiplier);
        mineShaftProperty.miningSpeed = Math.Round(mineShaftProperty.workerCapacity / setting.mineShaft.defaultMiningTime);
        mineShaftProperty.totalExtraction = GetTotalPerformance(1, distance, mineShaftProperty.walkingSpeed, mineShaftProperty.miningSpeed, mineShaftProperty.workerCapacity);
        return mineShaftProperty;
    }

    // Elevator performance
    public Elevator.Properties GetElevatorProperty(float distance, int currentLevel, int step)
    {
        Elevator.Properties elevatorProperty = new Elevator.Properties();
        // The elevator's baseUpgradePrice setting, which is also its upgrade cost base in
        // GetUpgradePrice, is the load base here.
        int baseElevatorLoad = setting.elevator.baseUpgradePrice;
        // (26 + 100) / 100 = 1.26
        float loadMultiplier = (setting.elevator.loadFactor + 100) / 100;
        // (3 + 100) / 100 = 1.03
        float upgradeMultiplier = (setting.elevator.upgradeLoadBonusFactor + 100) / 100;
        elevatorProperty.level = currentLevel + step;
        elevatorProperty.load = Math.Round(loadMultiplier * baseElevatorLoad * Math.Pow(upgradeMultiplier, currentLevel + step - 1));
        elevatorProperty.loadingSpeed = Math.Round(elevatorProperty.load / setting.elevator.defaultLoadingTime);
        // defaultMovementSpeed increases by movementSpeedFactor percent per level
        elevatorProperty.movementSpeed = (float)Math.Round(setting.elevator.defaultMovementSpeed + (currentLevel + step) * (setting.elevator.defaultMovementSpeed * (setting.elevator.movementSpeedFactor / 100)), 2);
        elevatorProperty.totalTransportation = GetTotalPerformance(1, distance, elevatorProperty.movementSpeed, elevatorProperty.loadingSpeed, elevatorProperty.load);
        return elevatorProperty;
    }

    // Warehouse performance
    public Warehouse.Properties GetWarehouseProperty(float distance, int currentLevel, int step)
    {
        Warehouse.Properties warehouseProperty = new Warehouse.Properties();
        int baseWarehouseLoad = setting.warehouse.baseUpgradePrice;
        // (26 + 100) / 100 = 1.26
        float loadMultiplier = (setting.warehouse.loadFactor + 100) / 100;
        // (3 + 100) / 100 = 1.03
        float upgradeMultiplier = (setting.elevator.upgradeLoadBonusFactor + 100) / 100;
        // Boost transporter
        int transporterBoost = 0;
        for (int i = 0; i < setting.warehouse.transporterBoostAtLevel.Length; i++)
        {
            if (currentLevel + step >= setting.warehouse.transporterBoostAtLevel[i])
            {
                transporterBoost++;
            }
        }
        warehouseProperty.level = currentLevel + step;
        warehouseProperty.transporter = setting.warehouse.defaultTransporter + transporterBoost;
        warehouseProperty.loadPerTransporter = Math.Round(loadMultiplier * baseWarehouseLoad * Math.Pow(upgradeMultiplier, currentLevel + step - 1));
        warehouseProperty.loadingSpeed = Math.Round(warehouseProperty.loadPerTransporter / setting.warehouse.defaultLoadingTime);
        warehouseProperty.walkingSpeed = setting.warehouse.defaultWalkingSpeed;
        // Loop 2 counts the fill time twice in each trip.
        warehouseProperty.totalTransportation = GetTotalPerformance(2, distance, warehouseProperty.walkingSpeed, warehouseProperty.loadingSpeed, warehouseProperty.loadPerTransporter);
        return warehouseProperty;
    }
}
