/*
 * Payload classes for EVENT's EventHandler events. Fields are public and mutable, so every handler
 * of one raise shares the same instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CharacterStateChangedEventArgs: EventArgs
{
    public CharacterState characterState;
    public Bounds currentArea;
}

public class LevelStateChangedEventArgs: EventArgs
{
    public LevelState levelState;
}

public class KeyNumberChangedEventArgs: EventArgs
{
    /// <summary>
    /// Handlers get the remaining count and the list reference together.
    /// </summary>
    public int remainNumber;
    public List<Key> keyList;
}

public class CharacterIsHitEventArgs: EventArgs
{
    public GameObject obj;
    public Vector2 force;
}

public class PlayerConnectedEventArgs: EventArgs
{
    public string name;
    public string id;
}

public class PlayerHadNewRecordEventArgs: EventArgs
{
    public float newRecord;
}
