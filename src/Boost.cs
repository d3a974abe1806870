using UnityEngine;

/// <summary>
/// The multiplier of the cash that the warehouse sells.
/// </summary>
public class Boost : MonoBehaviour
{
    [SerializeField]
    private int boostEffective = 1;

    public int BoostEffective { get { return boostEffective; } }
}
