/*
 * Handles one level button in the selection grid. Assign stores the LevelEntity and draws it
 * locked or unlocked, using the boss door sprites when the id contains "boss". An unlocked button
 * shows the record time and up to three gold coins for the rank, and a locked one is disabled with
 * empty coins. ReSync reloads unlock state, record and rank from saved data, saves the recomputed
 * rank and redraws.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelSelection : MonoBehaviour {

    string          _levelID;
    LevelEntity     _entity;
    string          lockSpriteName          = "close_door";
    string          unlockedSpriteName      = "open_door";

    string          lockSpriteBossName      = "close_door_boss";
    string          unlockedSpriteBossName  = "open_door_boss";

    string          goldCoinSprite          = "coin_gold";
    string          emptyCoinSprite         = "coin_gold_empty";
    public  UISprite 	levelSprite;
    public  UILabel  	levelName;
    public  UILabel  	recordLabel;
    public  UISprite[]  rankSprites;

    int             _rank;

    internal void Assign (LevelEntity lv) {
        levelName.text      = lv.homeDisplayName;
        _levelID            = lv.levelID;
        _entity             = lv;

        if (lv.isUnlocked) {
            Unlock ();
        } else {
            Lock ();
        }
    }

    private void Unlock () {
        if (_entity.levelID.Contains ("boss") ) {
            levelSprite.spriteName = unlockedSpriteBossName;
        } else {
            levelSprite.spriteName = unlockedSpriteName;
        }
        recordLabel.enabled        = true;
        GetComponent<UIButton> ().enabled = true;
        recordLabel.text            = FormatTime (_entity.record);
        for (int i=0; i<3; i++) {
            rankSprites [i].spriteName = emptyCoinSprite;
        }

        // Rank 1 is best: rank 1 fills indices 2, 1 and 0 for three coins, rank 2 fills 1 and 0,
        // rank 3 fills only 0, and rank 0 leaves all three empty.
        if (_entity.rank > 0) {
            for (int i=_entity.rank; i<=3; i++) {
                rankSprites [3 - i].spriteName = goldCoinSprite;
            }    
        }
    }

    private void Lock () {
        if (_entity.levelID.Contains ("boss") ) {
            levelSprite.spriteName = lockSpriteBossName;
        } else {
            levelSprite.spriteName = lockSpriteName;
        }
        recordLabel.enabled       = false;
        GetComponent<UIButton> ().enabled = false;
        for (int i=0; i<3; i++) {
            rankSprites [i].spriteName = emptyCoinSprite;
        }
    }

    /// <summary>
    /// Turns seconds into minutes:seconds:hundredths, each floored to two digits; for example,
    /// 125.5 gives 02:05:50.
    /// </summary>
    private string FormatTime (float time) {
        float minutes  = time / 60;
        float seconds  = time % 60;
        float fraction = (time * 100) % 100;

        return String.Format ("{0:00}:{1:00}:{2:00}", Math.Floor(minutes), Math.Floor(seconds), Math.Floor(fraction));
    }

    public void LoadLevel_Clicked () {
        GUIStartScreen.Instance.LoadLevel (_levelID);
    }

    public void ReSync () {
        List<string> unlockedLevels = SavedData.levelsUnlocked;

        if (unlockedLevels.Contains (_levelID)) {
            _entity.isUnlocked = true;
            if (SavedData.levelsPassedStr.Contains (_levelID)) {
                _entity.record	= SavedData.GetTimeRecordByLevelId (_entity.levelID);
                _entity.rank	= 0;
                // The thresholds are tried best first, so a record under goldRank gets 1 even
                // though it is also under the others; a record at or above bronzeRank keeps 0.
                if (_entity.record < _entity.goldRank) {
                    _entity.rank = 1;
                } else if (_entity.record < _entity.silverRank) {
                    _entity.rank = 2;
                } else if (_entity.record < _entity.bronzeRank) {
                    _entity.rank = 3;
                }

                SavedData.SaveRank (_entity.levelID, _entity.rank);
            }
            Unlock ();
        } else {
            Lock ();
        }
    }
}
