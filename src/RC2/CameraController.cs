/*
 * Moves the camera to follow the character while keeping the view inside whichever area box
 * contains the character. Area boxes come from AreasCameraManager and are cached on the first
 * following frame, which returns without moving. On each later frame, the containing area sets the
 * Min/Max limits, inset by the camera's half-size, and the character position plus offset is
 * clamped to them. Character state events switch between following and a decaying shake at the
 * death spot, and a respawn moves the camera to the saved checkpoint after a short delay. Event
 * subscriptions made in Start are removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RC2
{
    public class CameraController : NB_Singleton<CameraController>
    {
        public enum FollowAxes : int
        {
            X,
            XY
        }

        /// <summary>
        /// Starting shake strength on death. It drops by SHAKINE_DECAY each frame, so the death
        /// shake lasts about 0.05 / 0.002 = 25 frames.
        /// </summary>
        private const float SHAKING_INTENSITY = 0.05f;
        private const float SHAKINE_DECAY = 0.002f;

        /// <summary>
        /// Added to the character position to get the camera target. Update blends it toward the
        /// ducking or the default offset.
        /// </summary>
        public Vector2 offset = new Vector2(0.0f, 0f);
        public FollowAxes Axes = FollowAxes.XY;

        /// Move boundaries. It`s vital for platform games
        public float MinXPosition, MaxXPosition;
        /// <summary>
        /// All four limits are overwritten whenever the tracked point lies inside an area, so
        /// values set in the Inspector only hold until the first match.
        /// </summary>
        public float MinYPosition, MaxYPosition;

        internal bool enableDuckingCamera;
        /// <summary>
        /// Normalized direction the camera moved since the previous unpaused Update, or zero when
        /// it did not move.
        /// </summary>
        internal Vector2 velocity;

        private Vector2 _duckingOffset;
        private Vector2 _defaultOffset;

        private Vector2 _smoothVelocity;
        private List<Bounds> _listAeasBound;
        private Vector3 _deadPosition;
        private Quaternion _deadRotation;
        /// <summary>
        /// False while the character is dead, and Update then shakes the camera instead of
        /// following.
        /// </summary>
        private bool _following = true;
        private float _shakeIntensity;
        private Bounds _cameraBound;
        /// <summary>
        /// Stays -1 until the camera first finds an area containing the tracked point.
        /// </summary>
        private int _currentAreaIndex = -1;
        private int _CurrentAreaIndex
        {
            get
            {
                return _currentAreaIndex;
            }
            set
            {
                // The area-changed event fires only when the index actually changes, and it
                // carries the bounds of the new area.
                if (_currentAreaIndex != value)
                {
                    _currentAreaIndex = value;
                    EVENT.EventCurrentCameraAreaChanged(this._listAeasBound[value]);
                }
            }
        }

        private Vector2 _firstPostion;
        private Vector2 _lastPosition;

        private Vector3 _characterPosition
        {
            get
            {
                return CharacterManager.Instance.transform.position;
            }
        }

        private void Start()
        {
            this._defaultOffset = offset;
            // The ducking offset sits 2.5 units below the default. Example: a default y of 1 gives
            // a ducking y of -1.5.
            this._duckingOffset = new Vector2(this._defaultOffset.x, this._defaultOffset.y - 2.5f);

            // Its extents are used as the view's half-size, which insets each area's limits so the
            // view stays within the area.
            this._cameraBound = GetComponent<Camera>().OrthographicBounds();

            EVENT.OnCharacterStateChanged += this.EVENT_OnCharacterStateChanged;
            EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;

            EVENT.OnActiveShakingCamera += EVENT_OnActiveShakingCamera;
            this._firstPostion = transform.position;
            this._lastPosition = transform.position;
        }

        private void OnDestroy()
        {
            EVENT.OnCharacterStateChanged -= this.EVENT_OnCharacterStateChanged;
            EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
            EVENT.OnActiveShakingCamera -= EVENT_OnActiveShakingCamera;
        }

        private void Update()
        {
            // While paused nothing runs, including velocity tracking, so the first frame after a
            // pause measures movement across the whole pause.
            if (Time.timeScale == 0) return;

            this._lastPosition = transform.position;
            this.velocity = (this._lastPosition - this._firstPostion).normalized;
            this._firstPostion = this._lastPosition;

            // Only update camera`s position if following flag is true
            if (this._following)
            {
                var posX = CharacterManager.Instance.transform.position.x;
                var posY = CharacterManager.Instance.transform.position.y;

                // The first following frame only caches the area list and returns, so the camera
                // does not move on that frame.
                if (_listAeasBound == null)
                {
                    this._listAeasBound = AreasCameraManager.Instance.GetAreas();
                    return;
                }

                for (int i = 0; i < this._listAeasBound.Count; i++)
                {
                    var center = this._listAeasBound[i].center;
                    var exsten = this._listAeasBound[i].extents;

                    // The comparisons are strict, so a character exactly on an edge matches no
                    // area. The first area containing the character wins, and when nothing matches
                    // the previous limits are kept.
                    if (posX > center.x - exsten.x && posX < center.x + exsten.x && posY > center.y - exsten.y && posY < center.y + exsten.y)
                    {
                        // Example: an area centered at x 20 with extent 10 and a camera half-width
                        // of 8 gives MinX 18 and MaxX 22. The view then spans at most 10 to 30,
                        // which are the area's edges.
                        MinXPosition = center.x - exsten.x + _cameraBound.extents.x;
                        MaxXPosition = center.x + exsten.x - _cameraBound.extents.x;

                        MinYPosition = center.y - exsten.y + _cameraBound.extents.y;
                        MaxYPosition = center.y + exsten.y - _cameraBound.extents.y;

                        _CurrentAreaIndex = i;
                        break;
                    }
                }

                // Reduce offset if character is sneaking
                if (this.enableDuckingCamera)
                {
                    // Reduce gradually offset if camera y position is greater than its minimum y position
                    if (transform.position.y > MinYPosition)
                    {
                        // Ducking
                        this.offset = Vector2.Lerp(this.offset, this._duckingOffset, 0.1f);
                    }

                    // Each Lerp covers a tenth of the remaining gap, so the offset only approaches
                    // the ducking value; once it is within 0.02 above it, it snaps there. Example:
                    // y goes 1, then 0.75, then 0.525, toward -1.5. The blend runs only while the
                    // camera is above MinYPosition.
                    if (this.offset.y < this._duckingOffset.y + 0.02f)
                    {
                        this.offset = this._duckingOffset;
                    }
                }
                else
                {
                    // Returning from ducking uses the same tenth-per-frame blend and snaps to the
                    // default once it is within 0.02 below it.
                    if (this.offset.y < this._defaultOffset.y - 0.02f)
                    {
                        this.offset = Vector2.Lerp(this.offset, this._defaultOffset, 0.1f);
                    }
                    else
                    {
                        this.offset = this._defaultOffset;
                    }
                }

                if (this.Axes == FollowAxes.X)
                {
                    // Follow only on x axis
                    if ((posX + this.offset.x >= this.MinXPosition && posX + offset.x <= this.MaxXPosition))
                    {
                        // The camera moves only while the target x is within the limits, so it
                        // stops at the area edge. Its height is set to offset.y itself, not to the
                        // character's height plus the offset.
                        this.SetCameraPosition(new Vector3(posX + this.offset.x, this.offset.y, transform.position.z));
                    }
                }
                else if (this.Axes == FollowAxes.XY)
                {
                    // Follow both on x and y axes
                    float xValue = 0.0f, yValue = 0.0f;

                    // Clamps the target x to the limits. Example: MinX 18, MaxX 22, character x 25
                    // and offset x 0 give 22.
                    if (posX + this.offset.x < this.MinXPosition)
                        xValue = this.MinXPosition;

                    if (posX + this.offset.x > this.MaxXPosition)
                        xValue = this.MaxXPosition;

                    if (posX + this.offset.x >= this.MinXPosition && posX + this.offset.x <= this.MaxXPosition)
                    {
                        if (posX + this.offset.x > this.MaxXPosition || posX + this.offset.x < this.MinXPosition)
                        {
                            xValue = posX;
                        }
                        else
                        {
                            xValue = posX + this.offset.x;
                        }
                    }

                    // y is clamped the same way: below MinY gives MinY, above MaxY gives MaxY, and
                    // otherwise the result is character y plus offset y.
                    if (posY + this.offset.y < this.MinYPosition)
                        yValue = this.MinYPosition;

                    if (posY + this.offset.y > this.MaxYPosition)
                        yValue = this.MaxYPosition;
                    else if (posY + this.offset.y >= this.MinYPosition && posY + this.offset.y <= this.MaxYPosition)
                    {
                        if (posY + this.offset.y > this.MaxYPosition || posY + this.offset.y < this.MinYPosition)
                        {
                            yValue = posY;
                        }
                        else
                        {
                            yValue = posY + this.offset.y;
                        }
                    }

                    this.SetCameraPosition(new Vector3(xValue, yValue, transform.position.z));
                }
            }
            else // Not following character
            {
                if (this._shakeIntensity > 0)
                {
                    // The shake centres on the position captured at death rather than the current
                    // one, so the jitter does not accumulate.
                    transform.position = this._deadPosition + UnityEngine.Random.insideUnitSphere * this._shakeIntensity;
                    transform.rotation = new Quaternion(0, 0, this._deadRotation.z + UnityEngine.Random.Range(-this._shakeIntensity, this._shakeIntensity) * .25f, this._deadRotation.w + UnityEngine.Random.Range(-this._shakeIntensity, this._shakeIntensity) * .2f);

                    // Once intensity reaches zero or below, the else branch resets the rotation
                    // and leaves the camera at its last shaken position.
                    this._shakeIntensity -= SHAKINE_DECAY;
                }
                else
                {
                    transform.rotation = Quaternion.identity;

                }
            }
        }

        /// <summary>
        /// When character`s state change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
        {
            // If character respawn, begin following again.
            switch (e.characterState)
            {
                case CharacterState.ALIVE:
                    // Only ALIVE resumes following. REPSAWN moves the camera but leaves following
                    // off.
                    this._following = true;
                    break;
                case CharacterState.DEAD:
                    this._following = false;
                    this._deadPosition = transform.position;
                    this._deadRotation = transform.rotation;
                    // Death resets the intensity to SHAKING_INTENSITY, so a value left over from
                    // IEShakeCamera does not carry into the death shake.
                    this._shakeIntensity = SHAKING_INTENSITY;

                    Vibration.Vibrate(100);
                    break;
                case CharacterState.REPSAWN:
                    // Invoke looks the method up by name, so renaming MoveToCheckpoint silently
                    // breaks this call. The 0.2 second delay runs in scaled time.
                    Invoke("MoveToCheckpoint", 0.2f);
                    break;
                default:
                    break;
            }
        }

        private void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
        {
            if (e.levelState == LevelState.ND_HALF_REPLAYING)
            {
                // Moving to the checkpoint also updates the limits, and the checkpoint is then
                // clamped again against those limits while keeping the camera's z.
                this.MoveToCheckpoint();

                var checkPoint = SavedData.checkPoint;
                checkPoint.z = transform.position.z;

                if (checkPoint.x < MinXPosition) checkPoint.x = MinXPosition;
                if (checkPoint.x > MaxXPosition) checkPoint.x = MaxXPosition;

                if (checkPoint.y < MinYPosition) checkPoint.y = MinYPosition;
                if (checkPoint.y > MaxYPosition) checkPoint.y = MaxYPosition;

                transform.position = checkPoint;
            }
        }

        private void EVENT_OnActiveShakingCamera(float time, float intensity)
        {
            StartCoroutine(this.IEShakeCamera(time, intensity));
        }

        private IEnumerator IEShakeCamera(float time, float intensity)
        {
            this._shakeIntensity = intensity;
            while (time > 0)
            {
                // Jitter is added to the current position each frame, so it accumulates rather
                // than centring on a fixed point; in XY mode, Update overwrites the position every
                // following frame. Intensity stays constant for the whole duration. Example: 0.5
                // seconds at 60 frames per second is about 30 frames.
                transform.position += UnityEngine.Random.insideUnitSphere * this._shakeIntensity;
                transform.rotation = new Quaternion(0, 0, 0, transform.rotation.w + UnityEngine.Random.Range(-this._shakeIntensity, this._shakeIntensity) * .2f);
                yield return null;
                // Time is reduced after the yield, so the first frame's jitter always happens. A
                // time of zero or less skips the loop and only resets the rotation.
                time -= Time.deltaTime;
            }
            transform.rotation = Quaternion.identity;
        }

        /// <summary>
        /// Expects the area list to be cached already, by Update or ControlCamera. Finds the area
        /// containing the saved checkpoint and updates the limits and current index from it. It
        /// then places the camera at the checkpoint clamped to those limits, keeping the camera's
        /// own z.
        /// </summary>
        private void MoveToCheckpoint()
        {
            var checkPoint = SavedData.checkPoint;
            checkPoint.z = transform.position.z;

            for (int i = 0; i < this._listAeasBound.Count; i++)
            {
                var center = this._listAeasBound[i].center;
                var exsten = this._listAeasBound[i].extents;

                if (checkPoint.x > center.x - exsten.x && checkPoint.x < center.x + exsten.x && checkPoint.y > center.y - exsten.y && checkPoint.y < center.y + exsten.y)
                {
                    MinXPosition = center.x - exsten.x + _cameraBound.extents.x;
                    MaxXPosition = center.x + exsten.x - _cameraBound.extents.x;

                    MinYPosition = center.y - exsten.y + _cameraBound.extents.y;
                    MaxYPosition = center.y + exsten.y - _cameraBound.extents.y;

                    _CurrentAreaIndex = i;
                    break;
                }
            }

            // Example: a checkpoint x of 5 with MinX 18 becomes 18.
            if (checkPoint.x < MinXPosition) checkPoint.x = MinXPosition;
            if (checkPoint.x > MaxXPosition) checkPoint.x = MaxXPosition;

            if (checkPoint.y < MinYPosition) checkPoint.y = MinYPosition;
            if (checkPoint.y > MaxYPosition) checkPoint.y = MaxYPosition;

            transform.position = checkPoint;
        }

        private void SetCameraPosition(Vector3 newPosition)
        {
            transform.position = newPosition;
        }

        /// <summary>
        /// Returns -1 before any area has matched.
        /// </summary>
        internal int GetCurrenCameraIndex()
        {
            return this._CurrentAreaIndex;
        }

        /// <summary>
        /// Positions the camera for an arbitrary point, using the same area and clamping rules as
        /// following and the current offset. Unlike Update, it does not change the current area
        /// index, so no area-changed event fires. A first call only caches the areas and does not
        /// move the camera.
        /// </summary>
        internal void ControlCamera(Vector3 position)
        {
            var posX = position.x;
            var posY = position.y;

            if (_listAeasBound == null)
            {
                this._listAeasBound = AreasCameraManager.Instance.GetAreas();
                return;
            }

            for (int i = 0; i < this._listAeasBound.Count; i++)
            {
                var center = this._listAeasBound[i].center;
                var exsten = this._listAeasBound[i].extents;

                if (posX > center.x - exsten.x && posX < center.x + exsten.x && posY > center.y - exsten.y && posY < center.y + exsten.y)
                {
                    MinXPosition = center.x - exsten.x + _cameraBound.extents.x;
                    MaxXPosition = center.x + exsten.x - _cameraBound.extents.x;

                    MinYPosition = center.y - exsten.y + _cameraBound.extents.y;
                    MaxYPosition = center.y + exsten.y - _cameraBound.extents.y;

                    break;
                }
            }

            if (this.Axes == FollowAxes.X)
            {
                // Follow only on x axis
                if ((posX + this.offset.x >= this.MinXPosition && posX + offset.x <= this.MaxXPosition))
                {
                    this.SetCameraPosition(new Vector3(posX + this.offset.x, this.offset.y, transform.position.z));
                }
            }
            else if (this.Axes == FollowAxes.XY)
            {
                // Follow both on x and y axes
                float xValue = 0.0f, yValue = 0.0f;

                if (posX + this.offset.x < this.MinXPosition)
                    xValue = this.MinXPosition;

                if (posX + this.offset.x > this.MaxXPosition)
                    xValue = this.MaxXPosition;

                if (posX + this.offset.x >= this.MinXPosition && posX + this.offset.x <= this.MaxXPosition)
                {
                    if (posX + this.offset.x > this.MaxXPosition || posX + this.offset.x < this.MinXPosition)
                    {
                        xValue = posX;
                    }
                    else
                    {
                        xValue = posX + this.offset.x;
                    }
                }

                if (posY + this.offset.y < this.MinYPosition)
                    yValue = this.MinYPosition;

                if (posY + this.offset.y > this.MaxYPosition)
                    yValue = this.MaxYPosition;
                else if (posY + this.offset.y >= this.MinYPosition && posY + this.offset.y <= this.MaxYPosition)
                {
                    if (posY + this.offset.y > this.MaxYPosition || posY + this.offset.y < this.MinYPosition)
                    {
                        yValue = posY;
                    }
                    else
                    {
                        yValue = posY + this.offset.y;
                    }
                }

                this.SetCameraPosition(new Vector3(xValue, yValue, transform.position.z));
            }
        }
    }
}
