/*
 * Collects the boxes of all objects tagged as area boundaries and hands their bounds to the
 * camera. The camera controller is disabled at Start and re-enabled only once Initialize has
 * filled the collider list. The camera caches the area list the first time it asks for it, so the
 * list must be filled by then.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RC2
{
    public class AreasCameraManager : NB_Singleton<AreasCameraManager>
    {
        [SerializeField]
        private List<BoxCollider2D> _boxColliders = new List<BoxCollider2D>();
        [SerializeField]
        private Color _gizmosColor;

        private void Start()
        {
            CameraController.Instance.enabled = false;
        }

        internal void Initialize()
        {
            var areaBorder = GameObject.FindGameObjectsWithTag(Tag.AREA_BOUNDAY);
            for (int i = 0; i < areaBorder.Length; i++)
            {
                // Appends without clearing, so calling Initialize twice lists each boundary twice.
                this._boxColliders.Add(areaBorder[i].GetComponent<BoxCollider2D>());
            }
            CameraController.Instance.enabled = true;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = _gizmosColor;

            for (int i = 0; i < _boxColliders.Count; i++)
            {
                Gizmos.DrawWireCube(_boxColliders[i].bounds.center, _boxColliders[i].bounds.extents * 2);
            }            
        }

        #region Get Areas

        /// <summary>
        /// Bounds is a struct, so the list holds copies taken at this moment, and later moves of
        /// the colliders are not reflected.
        /// </summary>
        internal List<Bounds> GetAreas()
        {
            var listAreas = new List<Bounds>();
            for (int i = 0; i < this._boxColliders.Count; i++)
            {
                listAreas.Add(this._boxColliders[i].bounds);
            }
            return listAreas;
        }

        #endregion
    }
}
