/// <summary>
/// The economy's settings that Model reads. The scene hands them in from Setting.json.
/// </summary>
[System.Serializable]
public class Setting
{
    /// <summary>
    /// One entry of the mine array, tagged by its Mineral; its prices and multipliers are doubles
    /// and its two other values are whole numbers.
    /// </summary>
    [System.Serializable]
    public struct Mine
    {
        public Mineral  mineral;
        public double   baseUnlockPrice;
        public double   baseMultiplier;
        public double   multiplierFactor;
        public int      resetPriceFactor;
        public int      superCashBonus;
    }

    /// <summary>
    /// Pairs a level with a superCash amount; the shaft, elevator and warehouse settings each hold
    /// their own array of these.
    /// </summary>
    [System.Serializable]
    public struct NextBoostAtLevel
    {
        public int level;
        public int superCash;
    }

    /// <summary>
    /// One row of the experience table, pairing an Experience with an integer rate.
    /// </summary>
    [System.Serializable]
    public struct ExperienceRate
    {
        public Experience   experience;
        public int          rate;
    }

    /// <summary>
    /// Unity's serializer fills only public fields of [Serializable] types, which is why each
    /// nested struct carries the attribute.
    /// </summary>
    [System.Serializable]
    public struct SkillRate
    {
        public Skill    skill;
        public int      rate;
    }

    /// <summary>
    /// Looked up by skill and experience together; its cooldown, maintain and effective have the
    /// same names and int type as the fields of Profile.
    /// </summary>
    [System.Serializable]
    public struct SkillEffective
    {
        public Skill        skill;
        public Experience   experience;
        public int          cooldown;
        public int          maintain;
        public int          effective;
    }

    /// <summary>
    /// Three independent arrays: nothing here ties their lengths or order to one another.
    /// </summary>
    [System.Serializable]
    public struct Recruiment
    {
        public ExperienceRate[] experienceRate;
        public SkillRate[]      skillRate;
        public SkillEffective[] skillEffective;
    }

    /// <summary>
    /// Two doubles, kept apart from the per-building settings.
    /// </summary>
    [System.Serializable]
    public struct Cash
    {
        public double instantCashDuration;
        public double instantCashDefault;
    }

    [System.Serializable]
    public struct BlockUnlock
    {
        public int blockTime;
        public int superCashToUnlock;
        public int processReduceTime;
    }

    /// <summary>
    /// minerBoostAtLevel is a bare int array, unlike nextBoostAtLevel, which carries a superCash
    /// amount with each level.
    /// </summary>
    [System.Serializable]
    public struct MineShaftSetting
    {
        public NextBoostAtLevel[]   nextBoostAtLevel;
        public int[]                minerBoostAtLevel;
        public int                  defaultMiners;
        public float                defaultWalkingSpeed;
        public double               defaultMiningTime;
        public double               baseUnlockPrice;
        public double               unlockPriceFactor;
        public int                  barrierUnlockStep;
        public float                unlockBarrierFactor;
        public int                  minSuperCashUnlock;
        public int                  maxSuperCashUnlock;
        public double               workerCapacityFactor;
        public float                upgradeBonusFactor;
        public float                upgradePriceFactor;
        public double               baseManagerPrice;
        public double               hireManagerFactor;
    }

    /// <summary>
    /// Shares seven fields with WarehouseSetting. In place of the warehouse's transporter levels,
    /// transporter count and walking speed, it has a movement speed, a movement speed factor and an
    /// upgrade load bonus factor.
    /// </summary>
    [System.Serializable]
    public struct ElevatorSetting
    {
        public NextBoostAtLevel[]   nextBoostAtLevel;
        public int                  baseUpgradePrice;
        public float                upgradePriceFactor;
        public float                loadFactor;
        public float                upgradeLoadBonusFactor;
        public double               defaultLoadingTime;
        public float                defaultMovementSpeed;
        public float                movementSpeedFactor;
        public double               baseManagerPrice;
        public double               hireManagerFactor;
    }

    [System.Serializable]
    public struct WarehouseSetting
    {
        public NextBoostAtLevel[]   nextBoostAtLevel;
        public int[]                transporterBoostAtLevel;
        public int                  defaultTransporter;
        public float                defaultWalkingSpeed;
        public double               defaultLoadingTime;
        public int                  baseUpgradePrice;
        public float                upgradePriceFactor;
        public float                loadFactor;
        public double               baseManagerPrice;
        public double               hireManagerFactor;
    }

    /// <summary>
    /// Struct-valued fields are copied when read into a local, so changing such a copy leaves this
    /// Setting as it was; array elements, by contrast, can be written in place through their index.
    /// </summary>
    public Mine[]               mine;
    public Recruiment           recruiment;
    public Cash                 cash;
    public BlockUnlock[]        blockUnlockAtFloor;
    public MineShaftSetting     mineShaft;
    public ElevatorSetting      elevator;
    public WarehouseSetting     warehouse;
}
