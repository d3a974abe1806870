/*
 * Runs a miner's round trip as a chain of coroutines: walk to exploitedPoint, dig, carry the load
 * to gatheringPoint and credit it to the shaft. It then loops while the shaft has Profiles, or
 * else walks to the spot recorded at Awake and reports idle. Initialize must come before
 * StartMining, because every step reads the shaft and the points copied from it.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Digs on one floor, the mirror of Transporter: walks to the exploited point, digs its load,
/// walks back to the crate and pours it in. With a manager it goes again, else it rests and
/// reports idle.
/// </summary>
public class Miner : MonoBehaviour
{
    private Animator        animator;
    private MineShaft       mineShaft;
    private Vector3         gatheringPoint;
    private Vector3         exploitedPoint;
    private Vector3         restingPosition;
    private Transform       myselfTransform;
    private Transform       animatorTransform;
    private float           walkingSpeed;
    private bool            isIdle = true;
    [SerializeField]
    private GameObject      mineral;
    [SerializeField]
    private MineralSprite[] mineralSprite;

    public bool IsIdle { get { return isIdle; } }

    private void Awake()
    {
        myselfTransform = transform;
        restingPosition = myselfTransform.position;
        animator = GetComponentInChildren<Animator>();
        // Flipping this parent 180 degrees about y turns the miner round; the two flips in each
        // trip cancel out.
        animatorTransform = animator.transform.parent;
    }

    public void Initialize(MineShaft mineShaft)
    {
        this.mineShaft = mineShaft;
        gatheringPoint = mineShaft.GatheringPoint;
        exploitedPoint = mineShaft.ExploitedPoint;
        // If no entry matches the current mineral, Find gives a default struct, and the sprite is
        // set to null.
        mineral.GetComponent<SpriteRenderer>().sprite = Array.Find(mineralSprite, target => target.mineral == Controller.instance.GetMineral).sprite;
    }

    public void StartMining()
    {
        isIdle = false;
        StartCoroutine(Mining());
    }

    void Animate(string clip, float speed)
    {
        if (clip == "Walk")
        {
            // Only walks change the movement speed. For example, a walking speed of 2 with a boost
            // of 1.5 moves 3 units a second and plays the clip 1.5 times faster.
            walkingSpeed = mineShaft.Property.walkingSpeed * speed;
        }
        animator.speed = speed;
        animator.Play(clip);
    }

    IEnumerator Walk(Vector3 target)
    {
        Animate("Walk", mineShaft.Boosts.walkingSpeed);
        while (myselfTransform.position != target)
        {
            myselfTransform.position = Vector3.MoveTowards(myselfTransform.position, target, Time.deltaTime * walkingSpeed);
            yield return null;
        }
    }

    IEnumerator Mining()
    {
        yield return StartCoroutine(Walk(exploitedPoint));
        // The dig takes the load over the mining speed, both of this level.
        Animate("Mine", mineShaft.Boosts.miningSpeed);
        // For example, a capacity of 12 at a mining speed of 2 with a boost of 3 waits 2 seconds.
        yield return new WaitForSeconds((float)(mineShaft.Property.workerCapacity / (mineShaft.Property.miningSpeed * mineShaft.Boosts.miningSpeed)));
        mineral.SetActive(true);
        animatorTransform.eulerAngles += Vector3.up * 180;
        yield return StartCoroutine(Walk(gatheringPoint));
        mineShaft.SetCash(mineShaft.Property.workerCapacity);
        mineShaft.CrateAnimation(true);
        mineral.SetActive(false);
        if (mineShaft.Profiles == null)
        {
            yield return StartCoroutine(Walk(restingPosition));
        }
        animatorTransform.eulerAngles += Vector3.up * 180;
        // Profiles is read again after the walk home, so a manager gained meanwhile sends the
        // miner out again from rest.
        if (mineShaft.Profiles == null)
        {
            isIdle = true;
            Animate("Idle", 1f);
            mineShaft.IdleMiner();
        }
        else
        {
            StartCoroutine(Mining());
        }
    }
}
