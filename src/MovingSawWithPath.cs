/*
 * Carries the saw along the child points of paths, in hierarchy order, with LeanTween forever; at
 * the end it either runs back along the reversed list or tweens straight to the first point.
 */
using System.Collections;
using UnityEngine;

public class MovingSawWithPath : MoveableTrap
{
    public Transform paths;
    public GameObject saw;
    public float speedPerUnit;
    public bool pingpong;

    private Transform[] _points;
    private int _pointIndex;
    private bool _firstActive = true;

    private void Start()
    {
        _points = new Transform[paths.childCount];
        int i = 0;
        foreach (Transform p in paths)
        {
            _points[i] = p;
            i++;
        }

        // OnEnable runs before Start on the first enable, while _points is still unset, so the
        // first coroutine is started here and later enables start it from OnEnable.
        if (_firstActive)
        {
            StartCoroutine(Move());
        }

        _firstActive = false;

        saw.transform.position = _points[0].position;
    }

    private void OnEnable()
    {
        if (!_firstActive)
        {
            StartCoroutine(Move());
        }
    }

    IEnumerator Move()
    {
        // Resumes from the stored _pointIndex, so a re-enabled saw heads for the point it was
        // moving to; each tween lasts distance divided by speedPerUnit seconds.
        int i = _pointIndex;
        while (i < _points.Length)
        {
            _pointIndex = i;
            bool goNextPoint = false;
            LeanTween.move(saw, _points[i], Vector2.Distance(saw.transform.position, _points[i].position) / speedPerUnit).setOnComplete(() =>
            { goNextPoint = true; });
            yield return new WaitUntil(() => { return goNextPoint == true; });

            if (i == _points.Length - 1) //if last index then get out
            {
                if (pingpong)
                {
                    // After reversing, index 0 is the point just reached, so i becomes 1 and the
                    // saw heads for the old next-to-last point.
                    System.Array.Reverse(_points);
                }
                else
                {
                    _pointIndex = 0;
                    goNextPoint = false;
                    LeanTween.move(saw, _points[0], Vector2.Distance(saw.transform.position, _points[0].position) / speedPerUnit).setOnComplete(() =>
                    { goNextPoint = true; });
                    yield return new WaitUntil(() => { return goNextPoint == true; });
                }
                i = 0;
            }
            i++;
        }
    }
}
