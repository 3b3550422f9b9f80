/*
 * Moves an orthographic camera to follow the character and keeps it inside whichever rectangular
 * camera area contains the target. It also shakes the camera when the character dies or when a
 * shake event arrives. Awake letterboxes or pillarboxes the viewport to 16:9, and Start captures
 * the offsets and the camera's half-size and subscribes to events. Update then looks up the area,
 * eases the offset and clamps the position each frame. The area limits MinX/MaxX/MinY/MaxY are
 * shared state: Update, MoveToCheckpoint and ControlCamera write them, and every placement path
 * reads them. After a death the camera stops following until an ALIVE state arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : NB_Singleton<CameraFollow>
{
    public enum FollowAxes
    {
        X,
        XY
    }

    /// <summary>
    /// -1 means no area has matched yet, and GetCurrenCameraIndex returns it unchanged until one
    /// does.
    /// </summary>
    private int _currentAreaIndex = -1;

    private bool _following = true;
    public Vector2 offset;
    public FollowAxes Axes = FollowAxes.XY;
    public float MinXPosition;
    public float MaxXPosition;
    public float MinYPosition;
    public float MaxYPosition;
    internal bool enableDuckingCamera;
    /// <summary>
    /// Direction the camera moved over the previous frame, either unit length or zero; each
    /// unpaused Update rewrites it.
    /// </summary>
    internal Vector2 velocity;
    private Vector2 _duckingOffset;
    private Vector2 _defaultOffset;
    private Vector2 _smoothVelocity;
    private List<Bounds> _listAeasBound;
    private Vector3 _deadPosition;
    private Quaternion _deadRotation;
    private float _shakeIntensity;
    /// <summary>
    /// The death shake starts at 0.05 and loses SHAKINE_DECAY (0.002) per frame, so it lasts 25
    /// frames.
    /// </summary>
    private const float SHAKING_INTENSITY = 0.05f;
    private const float SHAKINE_DECAY = 0.002f;
    /// <summary>
    /// Only its extents are used, as the camera's half-size for pulling area limits inward.
    /// </summary>
    private Bounds _cameraBound;

    /// <summary>
    /// Position taken at the start of the previous Update; it is compared with _lastPosition to
    /// derive velocity.
    /// </summary>
    private Vector2 _firstPostion;
    private Vector2 _lastPosition;

    internal int currentAreaIndex
    {
        get
        {
            return _currentAreaIndex;
        }

        set
        {
            // The area-changed event fires only on a real change and receives the new area's
            // bounds, so the list must already be loaded and the value must be a valid index.
            if (_currentAreaIndex != value)
            {
                _currentAreaIndex = value;
                EVENT.EventCurrentCameraAreaChanged(_listAeasBound[value]);
            }
        }
    }

    Vector3 _characterPosition
    {
        get
        {
            return CharacterManager.Instance.transform.position;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Example: a 4:3 screen gives windowaspect 1.333 and scaleheight 0.75, so the view gets
        // height 0.75 with bars of 0.125 above and below.
        var targetaspect = 16.0f / 9.0f;
        var windowaspect = (float)Screen.width / (float)Screen.height;
        var scaleheight = windowaspect / targetaspect;
        var camera = GetComponent<Camera>();

        if (scaleheight < 1.0f)
        {
            Rect rect = camera.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;

            camera.rect = rect;
        }
        else // add pillarbox
        {
            // Example: a 2:1 screen gives scaleheight 1.125, so the view gets width 0.889 and
            // starts at x 0.056.
            float scalewidth = 1.0f / scaleheight;

            Rect rect = camera.rect;

            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            camera.rect = rect;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Captured once; the ducking offset sits 2.5 units lower, and Update eases offset between
        // the two.
        _defaultOffset = offset;
        _duckingOffset = new Vector2(_defaultOffset.x, _defaultOffset.y - 2.5f);
        _cameraBound = GetComponent<Camera>().OrthographicBounds();
        var viewportHeight = GetComponent<Camera>().rect.height;
        // Divides the x half-size by the viewport height, so a height of 0.75 scales it by 1.333;
        // y is kept and z becomes zero.
        _cameraBound.extents = new Vector3(_cameraBound.extents.x * (1 / viewportHeight), _cameraBound.extents.y);

        EVENT.OnCharacterStateChanged += EVENT_OnCharacterStateChanged;
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
        EVENT.OnActiveShakingCamera += EVENT_OnActiveShakingCamera;

        // Seeding both fields with the start position makes the first velocity zero.
        _firstPostion = transform.position;
        _lastPosition = transform.position;
    }

    void OnDestroy()
    {
        EVENT.OnCharacterStateChanged -= EVENT_OnCharacterStateChanged;
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
        EVENT.OnActiveShakingCamera -= EVENT_OnActiveShakingCamera;
    }
    // Update is called once per frame
    void Update()
    {
        // While the game is paused nothing moves and velocity keeps its last value.
        if (Time.timeScale == 0) return;
        _lastPosition = transform.position;
        // The vector is normalized, so a tiny or zero movement gives a zero vector.
        velocity = (_lastPosition - _firstPostion).normalized;
        _firstPostion = _lastPosition;
        if (_following)
        {
            var XCharPos = CharacterManager.Instance.transform.position.x;
            var YCharPos = CharacterManager.Instance.transform.position.y;
            if (NB_Singleton<CameraAreas>.Instance != null)
            {
                // The area list is fetched on the first frame that CameraAreas exists, and that
                // frame skips placement.
                if (_listAeasBound == null) { _listAeasBound = NB_Singleton<CameraAreas>.Instance.GetAreas(); return; }

                for (int i = 0; i < _listAeasBound.Count; i++)
                {
                    var pos = _listAeasBound[i].center;
                    var size = _listAeasBound[i].extents;
                    // The bounds are strict, so a character exactly on an area edge matches
                    // nothing and the previous limits stay; the first containing area wins.
                    if (XCharPos > pos.x - size.x && XCharPos < pos.x + size.x && YCharPos > pos.y - size.y && YCharPos < pos.y + size.y)
                    {
                        // The limits are the area shrunk by the camera half-size, so the view
                        // stays inside the area. Example: centre x 10, extent 20 and camera
                        // half-width 8 give MinX -2 and MaxX 22.
                        MinXPosition = pos.x - size.x + _cameraBound.extents.x;
                        MaxXPosition = pos.x + size.x - _cameraBound.extents.x;
                        MinYPosition = pos.y - size.y + _cameraBound.extents.y;
                        MaxYPosition = pos.y + size.y - _cameraBound.extents.y;
                        currentAreaIndex = i;
                        break;
                    }
                }
            }

            if (enableDuckingCamera)
            {
                // Eases down by 10% of the gap per frame, but only while the camera is above the
                // lowest allowed y. Example: offset y 1 heading for -1.5 becomes 0.75 after one
                // frame.
                if (transform.position.y > MinYPosition)
                {
                    offset = Vector2.Lerp(offset, _duckingOffset, 0.1f);
                }
                // Snaps once within 0.02 of the target so the lerp does not creep on forever.
                if (offset.y < _duckingOffset.y + 0.02f)
                {
                    offset = _duckingOffset;
                }
            }
            else
            {
                // After ducking ends, the offset eases back up at 10% per frame and snaps to the
                // default once within 0.02.
                if (offset.y < _defaultOffset.y - 0.02f)
                {
                    offset = Vector2.Lerp(offset, _defaultOffset, 0.1f);
                }
                else
                {
                    offset = _defaultOffset;
                }
            }

            if (Axes == FollowAxes.X)
            {
                // In X mode the camera moves only while the target x lies within the limits;
                // otherwise it stays put. Its y is set to offset.y itself, not relative to the
                // character.
                if (XCharPos + offset.x >= MinXPosition && XCharPos + offset.x <= MaxXPosition)
                {
                    SetCameraPosition(new Vector3(XCharPos + offset.x, offset.y, transform.position.z));
                }
            }
            else if (Axes == FollowAxes.XY)
            {
                // Each axis is clamped on its own: below Min gives Min, above Max gives Max,
                // otherwise character plus offset. Example: MaxX 22, character x 25 and offset x 1
                // give 22.
                var xCamPos = 0f;
                var yCamPos = 0f;

                if (XCharPos + offset.x < MinXPosition)
                {
                    xCamPos = MinXPosition;
                }
                if (XCharPos + offset.x > MaxXPosition)
                {
                    xCamPos = MaxXPosition;
                }
                if (XCharPos + offset.x >= MinXPosition && XCharPos + offset.x <= MaxXPosition)
                {
                    if (XCharPos + offset.x > MaxXPosition || XCharPos + offset.x < MinXPosition)
                    {
                        xCamPos = XCharPos;
                    }
                    else
                    {
                        xCamPos = XCharPos + offset.x;
                    }
                }
                if (YCharPos + offset.y < MinYPosition)
                {
                    yCamPos = MinYPosition;
                }
                if (YCharPos + offset.y > MaxYPosition)
                {
                    yCamPos = MaxYPosition;
                }
                else if (YCharPos + offset.y >= MinYPosition && YCharPos + offset.y <= MaxYPosition)
                {
                    if (YCharPos + offset.y > MaxYPosition || YCharPos + offset.y < MinYPosition)
                    {
                        yCamPos = YCharPos;
                    }
                    else
                    {
                        yCamPos = YCharPos + offset.y;
                    }
                }

                SetCameraPosition(new Vector3(xCamPos, yCamPos, transform.position.z));
            }


        }
        else
        {
            // After a death the shake jitters around the pose saved at death, so the offsets do
            // not build up.
            if (_shakeIntensity > 0)
            {
                transform.position = _deadPosition + Random.insideUnitSphere * _shakeIntensity;
                // The quaternion is built from the saved rotation's z and w plus jitter, with x
                // and y set to zero.
                transform.rotation = new Quaternion(
                        0,
                        0,
                        _deadRotation.z + Random.Range(-_shakeIntensity, _shakeIntensity) * .25f,
                        _deadRotation.w + Random.Range(-_shakeIntensity, _shakeIntensity) * .2f);
                _shakeIntensity -= SHAKINE_DECAY;
            }
            else
            {
                // Once the shake ends only the rotation resets; the position stays where the last
                // jitter left it.
                transform.rotation = Quaternion.identity;
            }
        }
    }

    void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
    {
        switch (e.characterState)
        {
            case CharacterState.ALIVE:
                // Only an ALIVE state resumes following.
                _following = true;
                break;
            case CharacterState.DEAD:
                _following = false;
                // The pose is stored so that Update's death shake can jitter around it.
                _deadPosition = transform.position;
                _deadRotation = transform.rotation;
                _shakeIntensity = SHAKING_INTENSITY;
                Vibration.Vibrate(100);
                break;
            case CharacterState.REPSAWN:
                // Invoke looks the method up by name after 0.2 s, so renaming MoveToCheckpoint
                // breaks this without any error.
                Invoke("MoveToCheckpoint", 0.2f);
                break;
        }
    }

    void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        if (e.levelState == LevelState.ND_HALF_REPLAYING)
        {
            // MoveToCheckpoint first updates the area limits that the clamps below then use.
            MoveToCheckpoint();
            var checkPointPosition = SavedData.checkPoint;
            checkPointPosition.z = transform.position.z;
            if (checkPointPosition.x < MinXPosition)
            {
                checkPointPosition.x = MinXPosition;
            }
            if (checkPointPosition.x > MaxXPosition)
            {
                checkPointPosition.x = MaxXPosition;
            }
            if (checkPointPosition.y < MinYPosition)
            {
                checkPointPosition.y = MinYPosition;
            }
            if (checkPointPosition.y > MaxYPosition)
            {
                checkPointPosition.y = MaxYPosition;
            }
            transform.position = checkPointPosition;
        }
    }

    void EVENT_OnActiveShakingCamera(float time, float intensity)
    {
        StartCoroutine(IEShakeCamera(time, intensity));
    }

    IEnumerator IEShakeCamera(float time, float intensity)
    {
        // Overwrites the shared intensity that the death shake also reads and decays.
        _shakeIntensity = intensity;
        // The loop runs once per frame for time seconds; a zero or negative time only resets the
        // rotation.
        while (time > 0)
        {
            // The offsets add to the current position rather than to a saved centre.
            transform.position += Random.insideUnitSphere * _shakeIntensity;
            transform.rotation = new Quaternion(
                    0,
                    0,
                    0,
                    transform.rotation.w + Random.Range(-_shakeIntensity, _shakeIntensity) * .2f);
            yield return null;
            time -= Time.deltaTime;
        }
        transform.rotation = Quaternion.identity;
    }

    void MoveToCheckpoint()
    {
        // _listAeasBound must already be loaded, which Update does.
        var checkPointPosition = SavedData.checkPoint;
        checkPointPosition.z = transform.position.z;
        // Same containment test as Update, but against the saved checkpoint; if nothing matches,
        // the old limits and index stay.
        for (int i = 0; i < _listAeasBound.Count; i++)
        {
            var pos = _listAeasBound[i].center;
            var size = _listAeasBound[i].extents;
            if (checkPointPosition.x > pos.x - size.x && checkPointPosition.x < pos.x + size.x && checkPointPosition.y > pos.y - size.y && checkPointPosition.y < pos.y + size.y)
            {
                MinXPosition = pos.x - size.x + _cameraBound.extents.x;
                MaxXPosition = pos.x + size.x - _cameraBound.extents.x;
                MinYPosition = pos.y - size.y + _cameraBound.extents.y;
                MaxYPosition = pos.y + size.y - _cameraBound.extents.y;
                currentAreaIndex = i;
                break;
            }
        }
        // Example: MinX -2 and checkpoint x -5 put the camera at x -2.
        if (checkPointPosition.x < MinXPosition)
        {
            checkPointPosition.x = MinXPosition;
        }
        if (checkPointPosition.x > MaxXPosition)
        {
            checkPointPosition.x = MaxXPosition;
        }
        if (checkPointPosition.y < MinYPosition)
        {
            checkPointPosition.y = MinYPosition;
        }
        if (checkPointPosition.y > MaxYPosition)
        {
            checkPointPosition.y = MaxYPosition;
        }
        transform.position = checkPointPosition;
    }

    void SetCameraPosition(Vector3 newPosition)
    {
        transform.position = newPosition;
    }

    /// <summary>
    /// Returns -1 until some area has matched.
    /// </summary>
    internal int GetCurrenCameraIndex()
    {
        return currentAreaIndex;
    }

    /// <summary>
    /// Runs the follow placement for any point instead of the character. It skips ducking and does
    /// not update currentAreaIndex, so no area-changed event fires.
    /// </summary>
    internal void ControlCamera(Vector3 position)
    {
        var XPos = position.x;
        var YPos = position.y;

        if (NB_Singleton<CameraAreas>.Instance != null)
        {
            // As in Update, the call that first loads the list returns without moving the camera.
            if (_listAeasBound == null) { _listAeasBound = NB_Singleton<CameraAreas>.Instance.GetAreas(); return; }

            for (int i = 0; i < _listAeasBound.Count; i++)
            {
                var pos = _listAeasBound[i].center;
                var size = _listAeasBound[i].extents;
                if (XPos > pos.x - size.x && XPos < pos.x + size.x && YPos > pos.y - size.y && YPos < pos.y + size.y)
                {
                    MinXPosition = pos.x - size.x + _cameraBound.extents.x;
                    MaxXPosition = pos.x + size.x - _cameraBound.extents.x;
                    MinYPosition = pos.y - size.y + _cameraBound.extents.y;
                    MaxYPosition = pos.y + size.y - _cameraBound.extents.y;
                    break;
                }
            }
        }
        if (Axes == FollowAxes.X)
        {
            if (XPos + offset.x >= MinXPosition && XPos + offset.x <= MaxXPosition)
            {
                SetCameraPosition(new Vector3(XPos + offset.x, offset.y, transform.position.z));
            }
        }
        else if (Axes == FollowAxes.XY)
        {
            var xCamPos = 0f;
            var yCamPos = 0f;

            if (XPos + offset.x < MinXPosition)
            {
                xCamPos = MinXPosition;
            }
            if (XPos + offset.x > MaxXPosition)
            {
                xCamPos = MaxXPosition;
            }
            if (XPos + offset.x >= MinXPosition && XPos + offset.x <= MaxXPosition)
            {
                if (XPos + offset.x > MaxXPosition || XPos + offset.x < MinXPosition)
                {
                    xCamPos = XPos;
                }
                else
                {
                    xCamPos = XPos + offset.x;
                }
            }
            if (YPos + offset.y < MinYPosition)
            {
                yCamPos = MinYPosition;
            }
            if (YPos + offset.y > MaxYPosition)
            {
                yCamPos = MaxYPosition;
            }
            else if (YPos + offset.y >= MinYPosition && YPos + offset.y <= MaxYPosition)
            {
                if (YPos + offset.y > MaxYPosition || YPos + offset.y < MinYPosition)
                {
                    yCamPos = YPos;
                }
                else
                {
                    yCamPos = YPos + offset.y;
                }
            }

            SetCameraPosition(new Vector3(xCamPos, yCamPos, transform.position.z));
        }
    }
}
