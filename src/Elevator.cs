using System;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Carries ore up the shaft. A trip, started by its button, goes down floor by floor, loads from
/// each crate up to its load, and comes back up into its store, from which transporters collect.
/// </summary>
public class Elevator : MonoBehaviour
{
    [System.Serializable]
    public struct Properties
    {
        public int      level;
        public double   load;
        public double   loadingSpeed;
        public float    movementSpeed;
        public double   totalTransportation;
        public double   cash;
    }

    private Properties      properties;
    private MineShaft[]     mineShafts;
    private Vector3         restingPosition;
    [SerializeField]
    private GUIButton       appointButton;
    [SerializeField]
    private GameObject      collect;
    [SerializeField]
    private TextMeshPro     cashLabel;
    [SerializeField]
    private TextMeshPro     loadLabel;

    public Properties Property { get { return properties; } set { properties = value; } }

    public void Initialize(MineShaft[] mineShafts)
    {
        this.mineShafts = mineShafts;
        restingPosition = transform.position;
        SetCash(0);
        appointButton.Interactable(true);
    }

    public void StartMove()
    {
        StartCoroutine(Move());
    }

    IEnumerator Walk(Vector3 target)
    {
        while (transform.position != target)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * properties.movementSpeed);
            yield return null;
        }
    }

    IEnumerator Move()
    {
        appointButton.Interactable(false);
        double load = 0;
        for (int i = 0; i < mineShafts.Length; i++)
        {
            yield return StartCoroutine(Walk(new Vector3(restingPosition.x, mineShafts[i].GatheringPoint.y, restingPosition.z)));
            // Loads what the crate holds, up to what is left of the load, at the loading speed.
            double amount = Math.Min(mineShafts[i].Property.cash, properties.load - load);
            if (amount > 0)
            {
                yield return new WaitForSeconds((float)(amount / properties.loadingSpeed));
                mineShafts[i].SetCash(-amount);
                if (mineShafts[i].Property.cash <= 0)
                {
                    mineShafts[i].CrateAnimation(false);
                }
                load += amount;
                loadLabel.text = Utilities.ConvertCash(load);
            }
        }
        yield return StartCoroutine(Walk(restingPosition));
        yield return new WaitForSeconds((float)(load / properties.loadingSpeed));
        loadLabel.text = string.Empty;
        SetCash(load);
        appointButton.Interactable(true);
    }

    public void SetCash(double cash)
    {
        properties.cash += cash;
        cashLabel.text = Utilities.ConvertCash(properties.cash);
    }

    // Shown while a transporter loads
    public void Collect(bool value)
    {
        collect.SetActive(value);
    }
}
