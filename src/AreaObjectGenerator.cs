/*
 * Collects the direct children of objectRoot into a list at Start. The object coroutine, which
 * AreaController starts, only waits one frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AreaObjectGenerator : MonoBehaviour
{
    public Transform objectRoot;
    private List<Transform> _listObject = new List<Transform>();

	void Start ()
    {
	    foreach(Transform trans in objectRoot)
        {
            _listObject.Add(trans);
        }
	}

    internal IEnumerator IECreateObject()
    {
        yield return null;
    }
}
