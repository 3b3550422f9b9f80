/*
 * Serializable copy of a player's server profile; SyncData pushes it into SavedData. Upgrade
 * levels, coins and roulette count prefer positive local "Temp" values over the server values, and
 * those temps are then cleared. Records are copied entry by entry, and the unlocked and passed
 * lists are read from GSData string lists, with each entry added to SavedData.
 */
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Requests;

[System.Serializable]
public class UserData
{
    //  Player Info
    public string playerID = string.Empty;
	public string userName = string.Empty;
	public string displayName = string.Empty;

	//  Player Current Data
	public GSData unlockedWorlds;
	public GSData unlockedLevels;
	public GSData passedLevels;
    
	public GSData records;

    public int totalDeath;
    public double totalTime;

	public GSData unlockedWeapons;

	public int healthPointLevel;
	public int keyFinderLevel;
	/// <summary>
	/// Stored as a byte, so only 0 to 255 fits.
	/// </summary>
	public byte clone;
	public int gold;
	public int totalRoullete;


    public UserData()
    {

    }
    
	/// <summary>
	/// GSData fields are reference types, so the copy shares them with the source object instead of
	/// duplicating them.
	/// </summary>
	public UserData(UserData data)
    {
        this.playerID = data.playerID;
        
        this.userName = data.userName;

       
		this.displayName = data.displayName;

        

		this.unlockedWorlds = data.unlockedWorlds;
		this.unlockedLevels = data.unlockedLevels;
        this.passedLevels = data.passedLevels;
        this.totalDeath = data.totalDeath;
        this.totalTime = data.totalTime;
        this.unlockedWeapons = data.unlockedWeapons;
        this.healthPointLevel = data.healthPointLevel;
        this.keyFinderLevel = data.keyFinderLevel;        
        this.clone = data.clone;
        this.gold = data.gold;
        this.totalRoullete = data.totalRoullete;

        this.records = data.records;
    }

    public void SyncData()
    {
        // A first sync flagged as cheating resets the server gold to 100. totalCoin still prefers
        // totalCoinTemp: with a temp of 250 it becomes 250, and with a temp of 0 it becomes 100.
        if (SavedData.firstSync && SavedData.isCheating)
        {
            gold = 100;
            SavedData.firstSync = false;
            SavedData.isCheating = false;
        }

        // firstSync is cleared on every sync, not only in the cheating case.
        SavedData.firstSync = false;
        SavedData.userID = playerID;
        SavedData.userName = userName;
        SavedData.displayName = displayName;
        // A temp value wins only when it is greater than 0: temp 3 with server 5 gives 3, and temp
        // 0 gives 5.
        SavedData.healthPointLevel = (SavedData.healthPointLevelTemp > 0) ? SavedData.healthPointLevelTemp : healthPointLevel;

        SavedData.keyFinderLevel = (SavedData.keyFinderLevelTemp > 0) ? SavedData.keyFinderLevelTemp : keyFinderLevel;

        SavedData.totalCoin = (SavedData.totalCoinTemp > 0) ? SavedData.totalCoinTemp : gold;
        SavedData.totalRoullete = (SavedData.totalRoulleteTemp > 0) ? SavedData.totalRoulleteTemp : totalRoullete;
                        
        // The temps are zeroed so the next sync takes the server values unless new local values
        // are set.
        SavedData.healthPointLevelTemp = 0;
        SavedData.keyFinderLevelTemp = 0;
        SavedData.totalCoinTemp = 0;
        SavedData.totalRoulleteTemp = 0;

        if (records != null)
        {
		  foreach (var item in records.BaseData)
		  {
			  // Each record value is converted through its string form to a double and saved under
			  // its record key.
			  SavedData.SaveRecordTime(item.Key, System.Convert.ToDouble(item.Value.ToString()));
		  }
        }

        if (unlockedLevels != null)
        {
			// Both level lists read the "maps" entry, while weapons and worlds read "weapons" and
			// "worlds".
			List<string> levels = unlockedLevels.GetStringList("maps");
			for (int i = 0; i < levels.Count; i++)
			{
				SavedData.AddLevelUnlocked(levels[i]);
			}
        }

        if (passedLevels != null)
        {
			List<string> levels = passedLevels.GetStringList("maps");
			for (int i = 0; i < levels.Count; i++)
			{
				SavedData.AddLevelPassed(levels[i]);
			}
        }

        if (unlockedWeapons != null)
        {
			List<string> listWeapon = unlockedWeapons.GetStringList("weapons");
			for (int i = 0; i < listWeapon.Count; i++)
			{
				SavedData.AddNewProjectile(listWeapon[i]);
			}
        }

		if (unlockedWorlds != null)
		{
			List<string> worlds = unlockedWorlds.GetStringList("worlds");
			for (int i = 0; i < worlds.Count; i++)
			{
				SavedData.AddWorldUnlocked(worlds[i]);
			}
		}

    }

}
