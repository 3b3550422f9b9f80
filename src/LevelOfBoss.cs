/*
 * Inspector-set tuning for one boss stage. listMob is internal, so Unity does not serialize it and
 * it holds runtime objects only.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class LevelOfBoss {

	public float                   healthPoint;

	public float                   speed;

	public float                   spawnDelay;

	public GameObject              mob;

	public int                     numberOfMob;

	internal List< GameObject>     listMob = new List< GameObject>();
}
