/// <summary>
/// A hired manager. Remaining times stay on the profile while it is unassigned; skillTime stays
/// empty until the skill is first used.
/// </summary>
[System.Serializable]
public class Profile
{
    public Position     position;
    public double       price;
    public Experience   experience;
    public Skill        skill;
    public int          cooldown;
    public int          maintain;
    public int          effective;
    public int          cooldownRemaining;
    public int          maintainRemaining;
    public string       skillTime = string.Empty;
}
