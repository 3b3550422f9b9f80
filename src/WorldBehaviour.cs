/*
 * Handles one world entry on the start screen. Start shows the world name and the passed and total
 * level counts. CheckAvailable draws the world locked or unlocked from saved data, and unlocking
 * builds its level buttons from the prefab once. ReSync re-checks the world first and then every
 * created LevelSelection, so a world that has just become unlocked gets its buttons built before
 * they are resynced.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBehaviour : MonoBehaviour {

    /// <summary>
    /// Set in the inspector and used to look the world up in LevelData and to match saved unlocks.
    /// </summary>
    [SerializeField]
    private string        		_worldID;
    [SerializeField]
    List<LevelSelection>  		_listLevel = new List<LevelSelection> ();

    public UILabel				worldNameLabel;
    public UILabel				totalLevelsLabel;
    public Transform      		worldPanel;
    public GameObject     		levelSelectionPrefab;
    public Transform      		levelGrid;
    public	string				unlockedSpriteName;
    public	string				lockSpriteName;

    bool _isCreated;

    void Start()
    {
        WorldEntity curWorld   = LevelData.GetWorld (_worldID);
        worldNameLabel.text    = curWorld.displayName;

        int numPass            = GetNumberOfLevelPass (_worldID);
        // With 3 levels passed out of 10, the label shows 3/10.
        totalLevelsLabel.text  = numPass + "/" + curWorld.levels.Count.ToString ();
    }

    /// <summary>
    /// Unlocks the world when the saved data lists it as unlocked, otherwise locks it
    /// </summary>
    internal void CheckAvailable () {
        List<string> unlockedWorlds = SavedData.worldsUnlocked;

        if (unlockedWorlds.Contains (_worldID)) {
            WorldEntity curWorld = LevelData.GetWorld (_worldID);
            Unlock (curWorld);
        } else {
            Lock ();
        }
    }

    private void Lock () {
        GetComponent<UISprite>().spriteName = lockSpriteName;
        GetComponent<UIButton> ().enabled = false;
    }

    private void Unlock (WorldEntity world) {
        GetComponent<UISprite>().spriteName = unlockedSpriteName;
        GetComponent<UIButton> ().enabled = true;

        // _isCreated stops repeated unlocks or resyncs from building a second set of buttons.
        if (!_isCreated) {
            CreateLevelsOfWorld (world);
        }

    }

    private void CreateLevelsOfWorld (WorldEntity world) {
        // The list is replaced here, so any entries set in the inspector are dropped once the
        // buttons are built.
        _listLevel = new List<LevelSelection> ();
        List<string> unlockedLevels = SavedData.levelsUnlocked;

        for (int i=0;i < world.levels.Count;i ++) {
            // Shortcuts
            LevelEntity curLevel   = world.levels [i];

            GameObject levelObject = Instantiate (levelSelectionPrefab);
            // After parenting to the grid, scale and local position are reset so the prefab fits
            // the grid's space before Reposition lays it out.
            levelObject.transform.parent        = levelGrid;
            levelObject.transform.localScale    = new Vector3(1,1, 1);
            levelObject.transform.localPosition = Vector3.zero;

            // Saved rank and record are copied into the LevelEntity before Assign reads them; a
            // locked level's rank and record are left as they were.
            if (unlockedLevels.Contains (curLevel.levelID)) {
                curLevel.isUnlocked     = true;
                curLevel.rank           = SavedData.GetRankByLevelId (curLevel.levelID);
                curLevel.record         = SavedData.GetTimeRecordByLevelId (curLevel.levelID);
            } else {
                curLevel.isUnlocked     = false;
            }

            levelObject.GetComponent<LevelSelection> ().Assign (curLevel);

            _listLevel.Add (levelObject.GetComponent<LevelSelection>());

            // Reposition runs on every pass, so the layout from the last call is the one that
            // remains.
            levelGrid.GetComponent<UIGrid> ().Reposition ();
        }

        _isCreated = true;
    }

    private static int GetNumberOfLevelPass (string worldID) {

        // Counts the world's levels whose ids appear in the saved passed list.
        WorldEntity world = LevelData.WORLDS.Find (m => m.worldID == worldID);
        List<LevelEntity> levels = world.levels;
        List<string> levelsPassed = SavedData.levelsPassed;

        int num = 0;
        for (int i=0; i<levels.Count; i++) {
            if (levelsPassed.Contains (levels[i].levelID)) {
                num++;
            }
        }

        return num;
    }

    internal void ReSync() {
        CheckAvailable ();
        for (int i=0; i<_listLevel.Count; i++) {
            _listLevel [i].ReSync ();
        }
    }
}
