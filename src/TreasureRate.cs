/*
 * A treasure object paired with a rate; serializable, so lists of it can be edited in the
 * Inspector.
 */
using UnityEngine;

[System.Serializable]
public class TreasureRate
{
    public float rate;
    public GameObject treasure;
}
