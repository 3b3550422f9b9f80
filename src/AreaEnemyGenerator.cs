/*
 * Supplies the enemy coroutine that AreaController starts, and it only waits one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AreaEnemyGenerator : MonoBehaviour
{
    internal IEnumerator IECreateEnemy()
    {
        yield return null;
    }
}
