/*
 * Pairs a mineral with the sprite that Miner shows on its load.
 */
using UnityEngine;

[System.Serializable]
public struct MineralSprite
{
    public Mineral  mineral;
    public Sprite   sprite;
}
