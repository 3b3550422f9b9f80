/*
 * Sends every child of rootMovingObjects along the child points of rootOfPaths, each object
 * running its own endless chain of LeanTween moves. Start fills the point list and parallel
 * per-object arrays of target index and direction. OnEnable starts the chains, staggered by
 * delayOnStart the first time. OnDisable cancels them and can send everything back to the first
 * point.
 */
using System.Collections;
using UnityEngine;

public class MovingWithPath : MonoBehaviour
{
    public Transform rootMovingObjects;
    public Transform rootOfPaths;
    public float delayOnStart;
    public float speedPerUnit;
    public bool pingPong;
    public bool autoResetPositions;

    private Transform[] _pointsOnPath;
    private Transform[] _movingObjects;
    /// <summary>
    /// Index of each object's next target in _pointsOnPath, kept in step with _movingObjects.
    /// </summary>
    private int[] _currentPoints;
    private bool[] _reversePoints;

    private bool _firstActive = true;
    private Color _gizmosColor = Color.red;

    private void Start()
    {
        _pointsOnPath = new Transform[rootOfPaths.childCount];
        int i = 0;
        foreach (Transform p in rootOfPaths)
        {
            _pointsOnPath[i] = p;
            i++;
        }

        _movingObjects = new Transform[rootMovingObjects.childCount];
        _currentPoints = new int[rootMovingObjects.childCount];
        _reversePoints = new bool[rootMovingObjects.childCount];
        i = 0;
        foreach (Transform m in rootMovingObjects)
        {
            m.position = _pointsOnPath[0].position;
            _movingObjects[i] = m;
            _currentPoints[i] = 0;
            _reversePoints[i] = false;
            i++;
        }
    }

    private void OnEnable()
    {
        if (_firstActive)
        {
            StartCoroutine(IEFirstMove());
        }
        else
        {
            for (int i = 0; i < _movingObjects.Length; i++)
            {
                MoveObject(i);
            }
        }
    }

    private IEnumerator IEFirstMove()
    {
        if (_firstActive)
        {
            // On the first enable OnEnable runs before Start, and this short wait lets Start fill
            // the arrays before MoveObject reads them.
            yield return new WaitForSeconds(0.1f);
            _firstActive = false;
        }

        for (int i = 0; i < _movingObjects.Length; i++)
        {
            MoveObject(i);

            yield return new WaitForSeconds(delayOnStart);
        }
    }

    private void MoveObject(int index)
    {
        var obj = _movingObjects[index];
        var cPoint = _currentPoints[index];

        // Tween time is distance divided by speedPerUnit; the completion callback advances the
        // target and calls MoveObject again, which keeps the object moving until LeanTween.cancel
        // breaks the chain.
        LeanTween.move(obj.gameObject, _pointsOnPath[cPoint], Vector2.Distance(obj.position, _pointsOnPath[cPoint].position) / speedPerUnit).setOnComplete(() =>
        {
            if (pingPong)
            {
                if (!_reversePoints[index])
                {
                    _currentPoints[index]++;
                }
                else
                {
                    _currentPoints[index]--;
                }

                // With 4 points, reaching point 3 pushes the index to 4, so the object turns
                // around and targets 3 again, a zero-length tween, before heading on to 2; the
                // same happens at point 0 via -1.
                if (_currentPoints[index] == _pointsOnPath.Length)
                {
                    _reversePoints[index] = true;
                    _currentPoints[index]--;
                }
                else if (_currentPoints[index] == -1)
                {
                    _reversePoints[index] = false;
                    _currentPoints[index]++;
                }
            }
            else
            {
                _currentPoints[index]++;
                if (_currentPoints[index] == _pointsOnPath.Length)
                {
                    _currentPoints[index] = 0;
                }
            }

            MoveObject(index);
        });
    }

    void OnDrawGizmos()
    {
        if (!enabled)
        {
            return;
        }
        Gizmos.color = _gizmosColor;
        if (_pointsOnPath == null)
        {
            return;
        }
        for (int i = 0; i < _pointsOnPath.Length - 1; i++)
        {
            Gizmos.DrawLine(_pointsOnPath[i].position, _pointsOnPath[i + 1].position);
        }

        // A looping path also travels from the last point back to the first, so that segment is
        // drawn too.
        if (!pingPong)
        {
            Gizmos.DrawLine(_pointsOnPath[0].position, _pointsOnPath[_pointsOnPath.Length - 1].position);
        }
    }

    /// <summary>
    /// Snaps every path point's local position to whole units with System.Math.Round, which rounds
    /// halves to the even neighbour, e.g. 2.5 to 2, then rebuilds the point list.
    /// </summary>
    public void ResetPoints()
    {
        _pointsOnPath = new Transform[rootOfPaths.childCount];
        int i = 0;
        foreach (Transform p in rootOfPaths)
        {
            var obj = p.transform;
            obj.localPosition = new Vector3((float)System.Math.Round(obj.localPosition.x, 0), (float)System.Math.Round(obj.localPosition.y, 0), (float)System.Math.Round(obj.localPosition.z, 0));
            _pointsOnPath[i] = p;
            i++;
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < _movingObjects.Length; i++)
        {
            LeanTween.cancel(_movingObjects[i].gameObject);
            if (autoResetPositions)
            {
                _movingObjects[i].position = _pointsOnPath[0].position;
                _currentPoints[i] = 0;
                _reversePoints[i] = false;
                // Makes the next enable stagger the objects again, as on the first one.
                _firstActive = true;
            }
        }
    }
}
