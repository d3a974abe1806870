/*
 * One row in a list of positions showing its level, output per second and assigned manager.
 * Initialize fills every field from a Profile, or shows a placeholder when the profile is null.
 * Active greys out the skill icon when a skill is used, and the row destroys itself when it is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverviewItem : MonoBehaviour
{
    private Profile     profile;
    [SerializeField]
    private Image       iconSkill;
    [SerializeField]
    private Image       managerIcon;
    [SerializeField]
    private Image       managerBorder;
    [SerializeField]
    private Text        title;
    [SerializeField]
    private Text        experience;
    [SerializeField]
    private Text        duration;
    [SerializeField]
    private Text        effective;
    [SerializeField]
    private Text        totalExtraction;
    [SerializeField]
    private Sprite      juniorBorder;
    [SerializeField]
    private Sprite      seniorBorder;
    [SerializeField]
    private Sprite      executiveBorder;
    [SerializeField]
    private Sprite      managerNull;
    [SerializeField]
    private Color       juniorColor;
    [SerializeField]
    private Color       seniorColor;
    [SerializeField]
    private Color       executiveColor;

    /// <summary>
    /// Stores the profile for Active; with a null profile, the placeholder keeps the junior border
    /// and hides the skill icon.
    /// </summary>
    public void Initialize(Profile profile, Position position, double totalExtraction, int level)
    {
        this.profile = profile;
        // Set label by position
        switch (position)
        {
            case Position.Elevator:
                title.text = "Elevator " + "Level " + level.ToString();
                break;
            case Position.MineShaft:
                title.text = "Mine Shaft " + "Level " + level.ToString();
                break;
            case Position.Warehouse:
                title.text = "Warehouse " + "Level " + level.ToString();
                break;
        }
        // Position hired manager
        this.totalExtraction.text = Utilities.ConvertCash(totalExtraction) + "/s";
        // No manager assign
        if (profile == null)
        {
            managerBorder.sprite = juniorBorder;
            managerIcon.sprite = managerNull;
            iconSkill.gameObject.SetActive(false);
            experience.text = "No manager assign.";
        }
        else
        {
            switch (profile.experience)
            {
                case Experience.Junior:
                    managerBorder.sprite = juniorBorder;
                    experience.color = juniorColor;
                    break;
                case Experience.Senior:
                    managerBorder.sprite = seniorBorder;
                    experience.color = seniorColor;
                    break;
                case Experience.Executive:
                    managerBorder.sprite = executiveBorder;
                    experience.color = executiveColor;
                    break;
            }
            managerIcon.sprite = Manager.instance.GetManagerAvatar(profile.experience);
            experience.text = System.Enum.GetName(typeof(Experience), profile.experience);
            // Cooldown is worked out the same way as in MineShaft.ManagerAssign, from the full
            // cooldown plus maintain minus the seconds since skillTime, clamped at 0.
            int offline = 0;
            if (profile.cooldownRemaining > 0)
            {
                offline = profile.cooldown + profile.maintain - Utilities.GetOfflineTime(profile.skillTime);
                if (offline < 0)
                {
                    offline = 0;
                }
            }
            // The ready sprite appears only when neither cooldown nor boost time remains;
            // otherwise the inactive one is shown.
            iconSkill.sprite = (offline == 0 && profile.maintainRemaining == 0) ? Manager.instance.GetSkillSprite(profile.skill, true) : Manager.instance.GetSkillSprite(profile.skill, false);
            duration.text = "Duration: " + Utilities.ConvertTime(profile.maintain);
            switch (profile.skill)
            {
                case Skill.UpgradeCost:
                    // The cost skill is shown as a percentage cut, and every other skill as a
                    // multiplier.
                    effective.text = "-" + profile.effective.ToString() + "% Upgrade Cost";
                    break;
                case Skill.MiningSpeed:
                    effective.text = "x" + profile.effective.ToString() + " Mining Speed";
                    break;
                case Skill.LoadingSpeed:
                    effective.text = "x" + profile.effective.ToString() + " Loading Speed";
                    break;
                case Skill.WalkingSpeed:
                    effective.text = "x" + profile.effective.ToString() + " Walking Speed";
                    break;
                case Skill.MovementSpeed:
                    effective.text = "x" + profile.effective.ToString() + " Movement Speed";
                    break;
                case Skill.LoadExpansion:
                    effective.text = "x" + profile.effective.ToString() + " Load Expansion";
                    break;
            }
        }
    }

    public void Active()
    {
        if (profile == null)
        {
            return;
        }
        // Skipped with no manager or during a cooldown; otherwise the icon switches to the
        // inactive sprite.
        if (profile.cooldownRemaining > 0)
        {
            return;
        }
        iconSkill.sprite = Manager.instance.GetSkillSprite(profile.skill, false);
    }

    private void OnDisable()
    {
        // Disabling the row destroys it, so a hidden list keeps no rows to reuse.
        Destroy(gameObject);
    }
}
