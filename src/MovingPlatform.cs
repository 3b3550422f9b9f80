/*
 * Moves a platform through the child transforms of paths at speedPerUnit units per second using
 * LeanTween. At the end it either returns to the first point or, with pingpong, retraces the
 * route. Update keeps a velocity toward the current target in an internal field. The platform
 * hides itself when its start position leaves the current camera area, and movement resumes when
 * it is re-enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class MovingPlatform : MonoBehaviour {
    public Transform paths;
    public float speedPerUnit;
    public bool pingpong;

    Transform[] _points;
    int _pointIndex;
    Vector2 _startPosition;
    internal Vector2 velocity;

    bool _firstActive = true;
    
    /// <summary>
    /// Start
    /// </summary>
    public void Start () {
        // The position is recorded before the snap to the first point, so camera-area checks use
        // the placed position.
        _startPosition = transform.position;
        _points = new Transform[paths.childCount];
        int i = 0;
        foreach (Transform item in paths)
        {
            _points[i] = item;
            i++;
        }
        transform.position = _points[0].position;

        // OnEnable runs before Start, when _points is not built yet, so the first run starts here
        // and later enables restart Move from OnEnable.
        if (_firstActive) {
            StartCoroutine (Move ());
        }
        _firstActive = false;

        EVENT.OnCurrentCameraAreaChanged += EVENT_OnCurrentCameraAreaChanged;
    }

    void OnEnable () {
        if (!_firstActive) {
            StartCoroutine (Move ());
        }        
    }

    void OnDestroy()
    {
        EVENT.OnCurrentCameraAreaChanged -= EVENT_OnCurrentCameraAreaChanged;
    }
    
    void Update () {
        // For example, a target 3 units to the right at speed 2 gives a velocity of (2, 0).
        velocity = (_points[_pointIndex].position - transform.position).normalized * speedPerUnit;
    }

    IEnumerator Move () {

        // Starting from _pointIndex lets a restarted coroutine continue toward the same point.
        for (int i = _pointIndex; i < _points.Length; i++)
        {
            _pointIndex = i;
            var goNextPoint = false;
            // The duration is distance over speed; for example, 6 units at 2 units per second
            // takes 3 seconds.
            LeanTween.move (gameObject, _points[i], Vector2.Distance (transform.position, _points[i].position) / speedPerUnit).setOnComplete (() => {
                goNextPoint = true;
            });
            yield return new WaitUntil (() => goNextPoint == true);

            if (i == _points.Length - 1) {
                if (pingpong) {
                    // Reversing the array makes the last point index 0, so the route is retraced
                    // backward.
                    Array.Reverse (_points);
                }else {
                    _pointIndex = 0;
                    goNextPoint = false;
                    LeanTween.move (gameObject, _points[0], Vector2.Distance (transform.position, _points[0].position) / speedPerUnit).setOnComplete (() => {
                        goNextPoint = true;
                    });

                    yield return new WaitUntil (() => goNextPoint == true);
                }

                // The platform now sits at index 0, so the loop's increment continues at index 1.
                i = 0;
            }
        }
    }

    protected virtual void EVENT_OnCurrentCameraAreaChanged(Bounds bound) {
        var x = _startPosition.x;
        var y = _startPosition.y;
        var center = (Vector2) bound.center;
        var extent = (Vector2)bound.extents;
        // The inequalities are strict, so a start position exactly on the edge counts as outside.
        if (x > center.x - extent.x && x < center.x + extent.x && y > center.y - extent.y && y < center.y + extent.y)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
