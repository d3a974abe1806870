/*
 * Hires, assigns and unassigns managers by tapping the manager popup, then checks prices, the
 * assigned Profile's timers and what the position and the overview show. HireAndAssign buys one
 * manager for a position and returns the Profile that position now holds. Several tests move
 * profile.skillTime to a past local time, so the next assignment or frame sees time as having
 * passed. Those checks allow a second either side because the real clock keeps moving.
 */
using System;
using Stubs;
using Xunit;

// Managers through the manager popup, and the overview.
public class ManagerTests
{
    private static Profile HireAndAssign(string place)
    {
        Play.Tap(place + "/Manager");
        Play.Tap("Managers/Hire");
        Play.Tap("Managers/Assign");
        Play.Tap("Managers/Close");
        // Floors carry a MineShaft component and the warehouse does not, so a null MineShaft
        // lookup sends the read to the Warehouse.
        return Play.Get<MineShaft>(place) != null ? Play.Get<MineShaft>(place).Profiles : Play.Get<Warehouse>(place).Profiles;
    }

    [Fact]
    public void HireAtModelsPriceAndAssignedWorkGoesOnByItself()
    {
        Play.Start();
        // 450 covers the first hire at 100 and the second at 300; after the third tap the cash
        // reads 50.
        Controller.instance.SetCash(450);
        Play.Tap("Floor 1/Manager");
        Assert.Equal("No manager assign.", Play.Text("Managers/Manager"));
        Assert.Equal("100", Play.Text("Managers/Price"));
        Play.Tap("Managers/Hire");
        Assert.Equal(350, Controller.instance.Cash);
        Assert.Equal("Hired: 1", Play.Text("Managers/Hired"));
        Assert.Equal("300", Play.Text("Managers/Price"));
        Play.Tap("Managers/Hire");
        Play.Tap("Managers/Hire");
        Assert.Equal(50, Controller.instance.Cash);
        Play.Tap("Managers/Assign");
        Profile profile = Play.Get<MineShaft>("Floor 1").Profiles;
        Assert.Contains(profile.skill, new[] { Skill.MiningSpeed, Skill.WalkingSpeed, Skill.UpgradeCost });
        Assert.Equal(profile.experience + " " + profile.skill, Play.Text("Managers/Manager"));
        // The Target Manager line of the printed show must name the skin numbered 3 minus the
        // experience as an int.
        Assert.Equal("skin manager" + (3 - (int)profile.experience), Printed("Floor 1/Target Manager"));
        Assert.Equal(profile.skill + " Ready", Play.Sprite("Floor 1/Skill"));
        Assert.Equal("1", Play.Text("Special/Overview"));
        Assert.True(Play.Shown("Floor 1/Boost"));
        Engine.Wait(60);
        // After 60 seconds the floor holds more than two 60-cash runs, so work went on with no
        // taps.
        Assert.True(Play.Get<MineShaft>("Floor 1").Property.cash > 2 * 30 * 2);
    }

    private static string Printed(string path)
    {
        // Takes the first show line that starts with the path and a colon, and drops the path, the
        // colon and the one character after it.
        string line = Array.Find(Play.Printed(Engine.Show).Split('\n'), item => item.StartsWith(path + ":"));
        return line.Substring(path.Length + 2);
    }

    private static int[] Boosts()
    {
        Warehouse.WarehouseBoost boosts = Play.Get<Warehouse>("Warehouse").Boosts;
        // The four warehouse boost values in a fixed order: upgrade cost, loading speed, walking
        // speed, load expansion.
        return new[] { boosts.upgradeCost, boosts.loadingSpeed, boosts.walkingSpeed, boosts.loadExpansion };
    }

    [Fact]
    public void BoostRunsThenCoolsDownThenIsReadyAgain()
    {
        Play.Start();
        Controller.instance.SetCash(150);
        Profile profile = HireAndAssign("Warehouse");
        Assert.Contains(profile.skill, new[] { Skill.WalkingSpeed, Skill.UpgradeCost, Skill.LoadExpansion, Skill.LoadingSpeed });
        Assert.Contains("sound: Boost", Play.Printed(() => Play.Tap("Warehouse/Boost")));
        Assert.False(Play.Shown("Warehouse/Boost"));
        Assert.True(Play.Shown("Warehouse/Boost Aura"));
        Assert.Equal(Utilities.ConvertTime(profile.maintain), Play.Text("Warehouse/Timer"));
        Assert.Equal("0", Play.Text("Special/Overview"));
        Assert.Contains(profile.effective, Boosts());
        Engine.Wait(profile.maintain + 0.5f);
        Assert.False(Play.Shown("Warehouse/Boost Aura"));
        // After the boost ends they are back at 0 for upgrade cost and 1 for the other three.
        Assert.Equal(new[] { 0, 1, 1, 1 }, Boosts());
        Assert.Equal(Utilities.ConvertTime(profile.cooldown), Play.Text("Warehouse/Timer"));
        // Reassigned 10 s into the cooldown: the cooldown began when the boost ended.
        Play.Tap("Warehouse/Manager");
        Play.Tap("Managers/Unassign");
        // skillTime maintain + 10 seconds back means the boost ended ten seconds ago, so
        // reassigning leaves about cooldown - 10.
        profile.skillTime = DateTime.Now.AddSeconds(-profile.maintain - 10).ToString();
        Play.Tap("Managers/Assign");
        Play.Tap("Managers/Close");
        Assert.InRange(profile.cooldownRemaining, profile.cooldown - 11, profile.cooldown - 9);
        Engine.Wait(profile.cooldown);
        Assert.True(Play.Shown("Warehouse/Boost"));
        Assert.Equal("1", Play.Text("Special/Overview"));
    }

    [Fact]
    public void UnassignKeepsTimersAndReassignSubtractsTimeAway()
    {
        Play.Start();
        Controller.instance.SetCash(100);
        Profile profile = HireAndAssign("Floor 1");
        Play.Tap("Floor 1/Boost");
        Engine.Wait(5);
        Play.Tap("Floor 1/Manager");
        Play.Tap("Managers/Unassign");
        Assert.Null(Play.Get<MineShaft>("Floor 1").Profiles);
        Assert.Equal("No manager assign.", Play.Text("Managers/Manager"));
        // Unassigning mid-boost drops maintainRemaining to 0 and stores the full cooldown.
        Assert.Equal((profile.cooldown, 0), (profile.cooldownRemaining, profile.maintainRemaining));
        Assert.False(Play.Shown("Floor 1/Boost Aura"));
        Assert.Equal("0", Play.Text("Special/Overview"));
        profile.skillTime = DateTime.Now.AddSeconds(-20).ToString();
        Play.Tap("Managers/Assign");
        Assert.Same(profile, Play.Get<MineShaft>("Floor 1").Profiles);
        // With skillTime 20 seconds back, the reassigned timer counts from then: maintain plus
        // cooldown minus about 20.
        Assert.InRange(profile.cooldownRemaining, profile.cooldown + profile.maintain - 21, profile.cooldown + profile.maintain - 19);
        Assert.False(Play.Shown("Floor 1/Boost"));
        Engine.Wait(profile.cooldownRemaining);
        Assert.True(Play.Shown("Floor 1/Boost"));
        Assert.Equal("1", Play.Text("Special/Overview"));
        // The popup was never closed, so this tap unassigns Floor 1 again and the ready count
        // falls back to 0.
        Play.Tap("Managers/Unassign");
        Assert.Equal("0", Play.Text("Special/Overview"));
    }

    [Fact]
    public void OverviewShowsARowForEachPositionAndActivatesAll()
    {
        Play.Start();
        Controller.instance.SetCash(100);
        Profile profile = HireAndAssign("Floor 2");
        Play.Tap("Special/Overview");
        Assert.Equal(4, Play.Count("Graphic/Overview/Content/Overview Item(Clone)/Title"));
        Assert.Equal("Mine Shaft Level 1", Play.Text("Content/Overview Item(Clone)/Title"));
        Assert.Equal("No manager assign.", Play.Text("Content/Overview Item(Clone)/Experience"));
        // Text reads the first matching row: a level-1 mine shaft with no manager, extracting the
        // 3 per second ModelTests checks as totalExtraction.
        Assert.Equal("3/s", Play.Text("Content/Overview Item(Clone)/Extraction"));
        // Activate starts the ready boost, so Floor 2's boost begins with its full maintain time
        // left.
        Play.Tap("Overview/Activate");
        Assert.True(Play.Shown("Floor 2/Boost Aura"));
        Assert.Equal(profile.maintain, profile.maintainRemaining);
        Assert.Contains(profile.skill + " Used", Play.Printed(Engine.Show));
        Play.Tap("Overview/Close");
        Engine.Wait(profile.maintain + 0.5f);
        Play.Tap("Special/Overview");
        Assert.Equal(4, Play.Count("Graphic/Overview/Content/Overview Item(Clone)/Title"));
        Assert.Contains("Overview Item(Clone)/Skill: [" + profile.skill + " Used]", Play.Printed(Engine.Show));
        Play.Tap("Overview/Close");
        // Back from a pause that froze the timers: the clock says the cooldown is over.
        profile.skillTime = DateTime.Now.AddSeconds(-profile.maintain - profile.cooldown - 5).ToString();
        Engine.Step();
        Play.Tap("Special/Overview");
        Assert.Contains("Overview Item(Clone)/Skill: [" + profile.skill + " Ready]", Play.Printed(Engine.Show));
    }
}
