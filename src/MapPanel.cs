/*
 * Builds a minimap from the camera areas and keeps the current area centred. Initialize creates
 * one locked MapRoomUI per area, scaled by multiplier. CheckRoom runs on enable, on camera-area
 * changes and on ND_HALF_REPLAYING. It shifts every room so the current one sits at the origin,
 * parents the player marker to it, and unlocks and highlights it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapPanel : MonoBehaviour
{
	public GameObject room, playerTracker;
	public Transform roomBox;

	/// <summary>
	/// This scales world units to map UI units for room positions, room sizes and the player marker
	/// offset.
	/// </summary>
	public int multiplier;

	bool _initialized;

	List<MapRoomUI> _rooms = new List<MapRoomUI>();

	void Start()
	{
		Initialize();
	}

	private void OnDestroy()
	{
		EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
		EVENT.OnCurrentCameraAreaChanged -= EVENT_OnCurrentCameraAreaChanged;
	}

	public void Initialize()
	{
		if (!_initialized)
		{
			_rooms = new List<MapRoomUI>();

			EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
			EVENT.OnCurrentCameraAreaChanged += EVENT_OnCurrentCameraAreaChanged;

			//Duplication position
			var areas = CameraAreas.Instance.GetAreas();

			for (int i = 0; i < areas.Count; i++)
			{
				var roomObject = Instantiate(room);

				roomObject.transform.parent = roomBox;
				roomObject.transform.localPosition = areas[i].center * multiplier;
				roomObject.transform.localScale = Vector3.one;
				roomObject.SetActive(true);
				roomObject.GetComponent<MapRoomUI>().Lock();

				var sprite = roomObject.GetComponent<UISprite>();
				// For example, extents.x 5 with multiplier 10 gives 5*2*10-4 = 96, which is 4
				// units less than the area's full scaled width.
				sprite.width = (int)(areas[i].extents.x * 2 * multiplier) - 4;
				sprite.height = (int)(areas[i].extents.y * 2 * multiplier) - 4;
				_rooms.Add(roomObject.GetComponent<MapRoomUI>());
			}

			_initialized = true;

			Debug.Log(_rooms.Count);
		}
	}

	void CheckRoom()
	{
		if (_rooms.Count == 0) return;
		int currentRoom = CameraFollow.Instance.currentAreaIndex;

		try
		{
			// The offset is the room's current position, already shifted by earlier calls, so
			// subtracting it from every room keeps their relative layout and moves the current
			// room to the origin.
			Vector3 offset = _rooms[currentRoom].transform.localPosition;

			// Dich chuyen tat ca cac phong sao cho hien tai nam o trung tam
			for (int i = 0; i < _rooms.Count; i++)
			{
				_rooms[i].Deactive();
				_rooms[i].transform.localPosition -= offset;
			}

			playerTracker.transform.parent = _rooms[currentRoom].transform;
			// The marker sits at the character's offset from the area centre, in map units.
			playerTracker.transform.localPosition = (CharacterManager.Instance.transform.position - CameraAreas.Instance.GetArea(currentRoom).center) * multiplier;
			// Sau do hien thi phong o giua

			_rooms[currentRoom].Unlock();
			_rooms[currentRoom].Active();
		}
		catch
		{
			// Any failure, such as an index outside _rooms, unsubscribes both events, and the map
			// then stops following later area changes.
			EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
			EVENT.OnCurrentCameraAreaChanged -= EVENT_OnCurrentCameraAreaChanged;
			Debug.Log("error: currentRoom " + currentRoom);
		}
	}

	private void OnEnable()
	{
		if (!_initialized)
			return;
		CheckRoom();
	}

	void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
	{
		if (!_initialized)
			return;
		try
		{
			if (e.levelState == LevelState.ND_HALF_REPLAYING)
			{
				// On replay every room is locked again, so only rooms reached after this point are
				// revealed.
				for (int i = 0; i < _rooms.Count; i++)
				{
					if (_rooms[i] != null)
					{
						_rooms[i].Lock();
					}
				}

				CheckRoom();
			}
		}
		catch
		{
			Debug.Log("Error here");
		}
	}

	private void EVENT_OnCurrentCameraAreaChanged(Bounds obj)
	{
		if (!_initialized)
			return;
		CheckRoom();
	}
}
