using UnityEngine;

/// <summary>
/// The barrier before a locked floor. Model.GetFenceProperty fills its figures.
/// </summary>
public class Fence : MonoBehaviour
{
    [System.Serializable]
    public struct Properties
    {
        public double   cashPrice;
        public int      duration;
        public int      superCashPrice;
        public int      reduced;
        public int      remaining;
        public bool     process;
        public bool     locked;
    }
}
