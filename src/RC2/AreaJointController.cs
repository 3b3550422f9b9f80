/*
 * Switches one doorway between passable and blocked by toggling two child objects, with opened
 * tracking which is shown; direction is the side it faces.
 */
using UnityEngine;

namespace RC2
{
    public class AreaJointController : MonoBehaviour
    {
        [SerializeField]
        private GameObject _open;
        [SerializeField]
        private GameObject _block;
        public JointDirection direction;

        internal bool opened;

        #region publics
        internal void Open()
        {
            _open.SetActive(true);
            _block.SetActive(false);
            opened = true;
        }

        internal void Close()
        {
            _open.SetActive(false);
            _block.SetActive(true);
            opened = false;
        }

        /// <summary>
        /// Opens only if the given direction equals this doorway's own; otherwise blocks it.
        /// </summary>
        internal void OpenToDirection(JointDirection direction)
        {
            _open.SetActive(this.direction == direction);
            _block.SetActive(this.direction != direction);
            opened = this.direction == direction;
        }

        #endregion
    }
}
