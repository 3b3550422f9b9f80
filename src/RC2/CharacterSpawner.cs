/*
 * Spawns the character prefab at the object tagged as the enter door, after storing that door's
 * position as the saved checkpoint. Without a door it logs a message and spawns nothing.
 */
using UnityEngine;

namespace RC2
{
    public class CharacterSpawner : NB_Singleton<CharacterSpawner>
    {
        [SerializeField]
        private GameObject character;
        [SerializeField]
        private Transform _startPoint;

        internal void Initialize()
        {
            var enterDoor = GameObject.FindGameObjectWithTag(Tag.ENTER_DOOR);
            if(enterDoor == null)
            {
                Debug.Log("Could not find enter door");
                return;
            }

            this._startPoint = enterDoor.transform;
            // Set before spawning, so the camera's checkpoint moves use the door position until
            // the checkpoint is changed.
            SavedData.checkPoint = this._startPoint.position;
            this.SpawnCharacter();
        }

        private void SpawnCharacter()
        {
            Instantiate(this.character, this._startPoint.position, Quaternion.identity);
        }
    }
}
