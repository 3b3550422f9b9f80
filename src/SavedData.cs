/*
 * Static front for persistent values stored through Saver, mostly one key per property, with a
 * fallback value when a key is missing. Per-level values build their key from a level name plus a
 * suffix such as _time_record. The name is either the active scene's name or one passed in. Lists
 * of worlds, levels, projectiles and achievements are each kept as one comma-joined string. Add
 * methods append ",id" when the id is absent, and list getters split the string back apart. Whole
 * numbers are stored as floats and cast back to int when read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

public class SavedData
{
	private const string IS_REGISTED = "is_registed";

	/// <summary>
	/// player name
	/// </summary>
	private const string DISPLAY_NAME = "player_name";

	private const string IS_AUTHORIZED = "is_authorized";

	private const string SUBMIT_RECORD_SUCCESS = "submit_record_success";

	/// <summary>
	/// user id get from GameSparks
	/// </summary>
	private const string USER_ID = "user_id";

	/// <summary>
	/// user name get from GameSparks
	/// </summary>
	private const string USER_NAME = "user_name";

	private const string PASSWORD = "password";

	private const string WORLDS_UNLOCKED = "worlds_unlocked";

	private const string LEVELS_UNLOCKED = "levels_unlocked";

	private const string LEVELS_PASSED = "level_passed";

	private const string MUSIC_MUTE = "music_mute";

	private const string SFX_MUTE = "sfx_mute";

	private const string TOTAL_LEVEL = "total_level";

	private const string SYNC_DATA = "sync_data";

	private const string COUNT_COMPLETION = "count_completion";

	private const string COIN_NUMBER = "coin_number";

	private const string TUTORIAL = "tutorial";

	private const string X2_COIN_DROP = "x2_coin_drop";

	private const string ACHIEVEMENTS = "achievements";

	private const string TOTAL_RESPAWN = "total_respawn";

	private const string TOTAL_CHEST = "total_chest";

	private const string RATED = "rated";

	/// <summary>
	/// _CHECK_POINT in game
	/// </summary>
	private const string _CHECK_POINT = "_check_point";

	/// <summary>
	/// _TIME_RECORD of level
	/// </summary>
	private const string _TIME_RECORD = "_time_record";

	/// <summary>
	/// _RESPAWN_NUMBER player respawn per level
	/// </summary>
	private const string _RESPAWN_NUMBER = "_respawn_number";

	/// <summary>
	/// _LEVEL_RANK
	/// </summary>
	private const string _LEVEL_RANK = "_level_rank";

	private const string CURRENT_PROJECTILE = "current_projectile";

	/// <summary>
	/// List weapon that player owned in a string
	/// </summary>
	private const string PROJECTILE_UNLOCKED = "list_projecttile";

	private const string HEALTH_POINT_UPGRADE = "heal_upgrade";

	private const string VISIBLE_RANGE_UPGRADE = "visible_range_upgrade";

	/// <summary>
	/// default player weapon
	/// </summary>
	private const string DEFAUL_PROJECTILE = "weapon_1";

	/// <summary>
	/// V3 of start point of level
	/// </summary>
	public static Vector3 checkPoint
	{
		get
		{
			// The key is the active scene's name plus _check_point, so scene "Level3" reads
			// "Level3_check_point" and each scene keeps its own checkpoint.
			return Saver.LoadVector3 (SceneManager.GetActiveScene ().name + _CHECK_POINT);
		}

		set
		{
			Saver.Save (SceneManager.GetActiveScene ().name + _CHECK_POINT, value);
		}
	}

	/// <summary>
	/// record time of a level
	/// </summary>
	public static float recordTime
	{
		get
		{
			// Uses the same scene-prefixed key pattern as checkPoint, so the value always belongs
			// to whichever scene is active when it is called.
			return Saver.LoadNumber (SceneManager.GetActiveScene ().name + _TIME_RECORD);
		}
		set
		{
			Saver.Save (SceneManager.GetActiveScene ().name + _TIME_RECORD, value);
		}
	}

	public static void SaveRecordTime (string levelName, double value)
	{
		// Writes the same key that recordTime uses, but for any level by name, narrowing the
		// double to float.
		Saver.Save (levelName + _TIME_RECORD, (float)value);
	}

	public static long totalRecordTime {
		get {
			// Sums the saved time of every passed level, truncating each one before adding, so 1.9
			// and 2.9 give 3.
			long value = 0;
			foreach (var levelName in SavedData.levelsPassed) {
				value += (long)Saver.LoadNumber (levelName + _TIME_RECORD);
			}
			return value;
		}
	}

	public static int totaRespawnsInCurrentLevel{
		get{
			// Per-scene counter under the _respawn_number suffix; totalRespawns reads the same
			// keys by level name.
			return (int)Saver.LoadNumber( SceneManager.GetActiveScene().name + _RESPAWN_NUMBER);
		}
		set{
			Saver.Save( SceneManager.GetActiveScene().name + _RESPAWN_NUMBER, (float)value);
		}
	}

	/// <summary>
	/// Amount of Respawns For All Passed Levels
	/// </summary>
	public static int totalRespawns {
		get {
			// Adds up the per-level respawn counters of every passed level, each truncated to int.
			int value = 0;
			foreach (var levelName in SavedData.levelsPassed) {
				value += (int)Saver.LoadNumber (levelName + _RESPAWN_NUMBER);
			}
			return value;
		}
	}

	/// <summary>
	/// List represent for level unlocked
	/// </summary>
	public static List<string> worldsUnlocked
	{
		get {
			// Add methods leave the string as ",a,b", which splits into "", "a" and "b". Remove
			// drops the first empty entry. If none exists, Find returns null and Remove changes
			// nothing. An empty stored string gives an empty list.
			var listStr = Saver.LoadString ( WORLDS_UNLOCKED, string.Empty);
			var arraySplited = listStr.Split ( new char[]{ ',' });
			var list = new List<string> ( arraySplited);
			list.Remove( list.Find(m => m.Length == 0 ));

			return list;
		}
	}

	public static string worldsUnlockedStr{
		get{
			// The raw comma-joined string; setting it replaces the whole list at once.
			return Saver.LoadString ( WORLDS_UNLOCKED, string.Empty);
		}
		set{
			Saver.Save ( WORLDS_UNLOCKED, value);
		}
	}

	public static List<string> levelsUnlocked
	{
		get {
			// Parsed the same way as worldsUnlocked.
			var listStr = Saver.LoadString ( LEVELS_UNLOCKED, string.Empty);
			var arraySplited = listStr.Split ( new char[]{ ',' });
			var list = new List<string> ( arraySplited);
			list.Remove( list.Find(m => m.Length == 0 ));

			return list;
		}
	}

	public static string levelsUnlockedStr{
		get{
			return Saver.LoadString ( LEVELS_UNLOCKED, string.Empty);
		}
		set{
			Saver.Save ( LEVELS_UNLOCKED, value);
		}
	}

	public static List<string> levelsPassed
	{
		get {
			// Parsed the same way as worldsUnlocked; totalRecordTime and totalRespawns iterate
			// this list.
			var listStr = Saver.LoadString ( LEVELS_PASSED, string.Empty);
			var arraySplited = listStr.Split ( new char[]{ ',' });
			var list = new List<string> ( arraySplited);
			list.Remove( list.Find(m => m.Length == 0 ));
			return list;
		}
	}

	public static string levelsPassedStr{
		get{
			return Saver.LoadString ( LEVELS_PASSED, string.Empty);
		}
		set{
			Saver.Save (LEVELS_PASSED, value);
		}
	}

	public static string displayName
	{
		get {
			return Saver.LoadString ( DISPLAY_NAME, string.Empty);
		}
		set {
			Saver.Save (DISPLAY_NAME, value);
		}
	}

	public static string userID
	{
		get {
			return Saver.LoadString ( USER_ID, string.Empty);
		}
		set {
			Saver.Save (USER_ID, value);
		}
	}

	public static string userName
	{
		get {
			return Saver.LoadString ( USER_NAME, string.Empty);
		}
		set {
			Saver.Save (USER_NAME, value);
		}
	}

	public static bool submitedNewRecord
	{
		get {
			// Defaults to false when nothing has been saved.
			return Saver.LoadBoolean ( SUBMIT_RECORD_SUCCESS, false);
		}
		set {
			Saver.Save ( SUBMIT_RECORD_SUCCESS, value);
		}
	}

	public static bool muteMusic
	{
		get {
			return Saver.LoadBoolean ( MUSIC_MUTE, false);
		}
		set {
			Saver.Save ( MUSIC_MUTE, value);
		}
	}

	public static bool muteSFX
	{
		get {
			return Saver.LoadBoolean ( SFX_MUTE, false);
		}
		set {
			Saver.Save ( SFX_MUTE, value);
		}
	}

	public static bool bloody
	{
		get {
			// When the key was never saved, the value comes from DefaultSetting.bloody.
			return Saver.LoadBoolean ( "bloody", DefaultSetting.bloody);
		}
		set {
			Saver.Save ( "bloody", value);
		}
	}

	public static bool syncedPurchase
	{
		get {
			// Unlike most flags here, this one defaults to true.
			return Saver.LoadBoolean ( "syncedPurchase", true);
		}
		set {
			Saver.Save ( "syncedPurchase", value);
		}
	}

	public static bool tutorial
	{
		get {
			return Saver.LoadBoolean ( TUTORIAL, false);
		}
		set {
			Saver.Save (TUTORIAL, value);
		}
	}

	public static bool firstSync
	{
		get {
			// Also defaults to true until something saves false.
			return Saver.LoadBoolean ( "firstSync", true);
		}
		set {
			Saver.Save ("firstSync", value);
		}
	}

	public static bool isCheating
	{
		get {
			// Once set, this flag makes isCheater true until it is written false again.
			return Saver.LoadBoolean ( "isCheating", false);
		}
		set {
			Saver.Save ("isCheating", value);
		}
	}

	public static bool rated
	{
		get {
			return Saver.LoadBoolean ( RATED, false);
		}
		set {
			Saver.Save ( RATED, value);
		}
	}

	/// <summary>
	/// After finish game
	/// Coin numbers for ND HALF replay level will depend on total level no additional
	/// </summary>
	public static int totalLevel
	{
		get {
			return (int)Saver.LoadNumber ( TOTAL_LEVEL);
		}
		set {
			Saver.Save ( TOTAL_LEVEL, (float)value);
		}
	}

	/// <summary>
	/// dieing times the player's respawn in round that will influence the number of coin drop after finish game
	/// </summary>
	public static int realTotalRespawn {
		get {
			return (int)Saver.LoadNumber ( TOTAL_RESPAWN);
		}
		set {
			Saver.Save ( TOTAL_RESPAWN, (float)value);
		}
	}

	/// <summary>
	/// Chest opened in round that will influence the number of coin drop after finish game
	/// </summary>
	public static int totalChests {
		get {
			return (int)Saver.LoadNumber ( TOTAL_CHEST);
		}
		set {
			// Saving more than 40 chests also asks GameServices, if its instance exists, to unlock
			// an achievement. The count is saved either way.
			if (value > 40) {
				if (NB_Singleton<GameServices>.Instance != null)
					NB_Singleton<GameServices>.Instance.UnlockAchievedment ("NOW_I_AM_RICK");
			}
			
			Saver.Save ( TOTAL_CHEST, (float)value);
		}
	}

	public static int rankOfCurrentLevel {
		get {
			// Same key as SaveRank and GetRankByLevelId use, taken here from the active scene.
			return (int)Saver.LoadNumber ( SceneManager.GetActiveScene ().name + (_LEVEL_RANK));
		}
		set {
			Saver.Save ( SceneManager.GetActiveScene ().name + (_LEVEL_RANK), (float)value);
		}
	}

	public static void SaveRank (string levelId, int value)
	{
		// Lets a rank be saved for a level other than the one that is loaded.
		Saver.Save ( levelId + (_LEVEL_RANK), (float)value);
	}

	/// <summary>
	/// get count username, password completion
	/// </summary>
	public static int countCompletion
	{
		get {
			return (int)Saver.LoadNumber ( COUNT_COMPLETION);
		}
		set {
			Saver.Save ( COUNT_COMPLETION, (float)value);
		}
	}

	public static string currentProjectile
	{
		get {
			return Saver.LoadString ( CURRENT_PROJECTILE, string.Empty);
		}
		set {
			Saver.Save ( CURRENT_PROJECTILE, value);
		}
	}

	public static string projectilesStr{
		get{
			return Saver.LoadString ( PROJECTILE_UNLOCKED, string.Empty);
		}
		set{
			Saver.Save ( PROJECTILE_UNLOCKED, value);
		}
	}

	public static List<string> projectiles {
		get {
			// Parsed the same way as worldsUnlocked.
			var listStr = Saver.LoadString ( PROJECTILE_UNLOCKED, string.Empty);
			var arraySplited = listStr.Split ( new char[]{ ','});
			var list = new List<string> ( arraySplited);
			list.Remove( list.Find(m => m.Length == 0 ));

			return list;
		}
	}

	/// <summary>
	/// spendable coin number of user
	/// </summary>
	public static int totalCoin
	{
		get {
			return (int)Saver.LoadNumber ( COIN_NUMBER);
		}
		set {
			
			// This reads the count saved before this write. Saving 25000 and then 100 sets the
			// flag on the second save, not the first.
			if (Saver.LoadNumber(COIN_NUMBER) > 20000) {
				isCheating = true;
			}

			Saver.Save ( COIN_NUMBER, (float)value);
		}
	}

	/// <summary>
	/// save time this machine spin 
	/// </summary>
	public static int totalRoullete
	{
		get {
			return (int)Saver.LoadNumber ( "total_roullete");
		}
		set {
			Saver.Save ( "total_roullete", (float)value);
		}
	}

	public static int healthPointLevel
	{
		get {
			return (int)Saver.LoadNumber ( HEALTH_POINT_UPGRADE);
		}
		set {
			Saver.Save ( HEALTH_POINT_UPGRADE, (float)value);
		}
	}

	public static int keyFinderLevel
	{
		get {
			return (int)Saver.LoadNumber ( VISIBLE_RANGE_UPGRADE);
		}
		set {
			Saver.Save ( VISIBLE_RANGE_UPGRADE, (float)value);
		}
	}

	public static bool x2CoinDrop
	{
		get {
			return Saver.LoadBoolean ( X2_COIN_DROP, false);
		}
		set {
			Saver.Save ( X2_COIN_DROP, value);
		}
	}

	public static string serviceDisplayName {
		get {
			return Saver.LoadString ( "service_display_name", string.Empty);
		}
		set {
			Saver.Save ( "service_display_name", value);
		}
	}

	public static string achievememtsStr{
		get{
			// Read-only raw form; change the list through AddAchievementUnlocked.
			return Saver.LoadString ( ACHIEVEMENTS, string.Empty);
		}

	}

	/// <summary>
	/// List achivements that has been unlocked
	/// </summary>
	public static List<string> achievements {
		get {
			var listStr = Saver.LoadString ( ACHIEVEMENTS, string.Empty);
			var arraySplited = listStr.Split ( new char[]{ ',' });
			var list = new List<string> ( arraySplited);
			list.Remove ( list.Find ( m => m.Length == 0));

			return list;
		}
	}

	public static string iapConsumableProducts
	{
		get {
			return Saver.LoadString ( "iap_own_products", string.Empty);
		}
		// Only AddConsumableProduct writes this, through the private setter.
		private set {
			Saver.Save ("iap_own_products", value);
		}
	}

	public static void AddConsumableProduct (string sku)
	{
		// Appends ",sku" with no duplicate check, so the same sku added twice appears twice.
		iapConsumableProducts = string.Concat (iapConsumableProducts, ",", sku);
	}

	/// <summary>
	/// coin will assign to totalCoin if user successfully complete the level
	/// </summary>
	public static int totalCoinTemp
	{
		get {
			// Stored separately from totalCoin under its own key.
			return (int)Saver.LoadNumber ( "totalCoinTemp");
		}
		set {
			Saver.Save ( "totalCoinTemp", (float)value);
		}
	}

	/// <summary>
	/// will assign to HealthPointLevel if user successfully
	/// </summary>
	public static int healthPointLevelTemp
	{
		get {
			return (int)Saver.LoadNumber ( "healthPointLevelTemp");
		}
		set {
			Saver.Save ( "healthPointLevelTemp", (float)value);
		}
	}

	/// <summary>
	/// will assign to KeyFinderLevel if user successfully
	/// </summary>
	public static int keyFinderLevelTemp
	{
		get {
			// Stored under "keyFinderLevel", which is a different key from the one keyFinderLevel
			// reads.
			return (int)Saver.LoadNumber ( "keyFinderLevel"); 
		}
		set {
			Saver.Save ( "keyFinderLevel", (float)value);
		}
	}	

	public static int totalRoulleteTemp
	{
		get {
			return (int)Saver.LoadNumber ( "totalRoulleteTemp"); 
		}
		set {
			Saver.Save ( "totalRoulleteTemp", (float)value);
		}
	}

	public static int GetRankByLevelId (string levelID)
	{
		// Reads the same key that SaveRank writes for that id.
		return (int)Saver.LoadNumber ( levelID + (_LEVEL_RANK));
	}

	public static void DeleteCheckPointInCurrentLevel()
	{
		// Deletes through PlayerPrefs directly, using the same scene-prefixed key that checkPoint
		// uses.
		PlayerPrefs.DeleteKey( SceneManager.GetActiveScene().name + (_CHECK_POINT));
	}

	public static float GetTimeRecordByLevelId (string levelID)
	{
		return Saver.LoadNumber ( levelID + (_TIME_RECORD));
	}

	public static void AddWorldUnlocked (string worldID)
	{
		// Checks the parsed list, so the match is on whole ids and not substrings.
		if (worldsUnlocked.Contains (worldID))
			return;

		var current = Saver.LoadString ( WORLDS_UNLOCKED, string.Empty);
		current += ("," + worldID);

		Saver.Save (WORLDS_UNLOCKED, current);
	}

	public static void RenewWorldsUnlocked (string[] worldIDs)
	{
		// Starts from the key after deleting it, so the result is built from worldIDs alone and
		// earlier entries are dropped.
		Saver.DeleteData (WORLDS_UNLOCKED);

		var tempString = Saver.LoadString (WORLDS_UNLOCKED, string.Empty);

		for (int i = 0; i < worldIDs.Length; i++) {
			// Padding both sides with commas makes the test match whole ids. With ",w10" stored,
			// "w1" is not a match because ",w1," is not in ",w10,". This test also drops repeats
			// within worldIDs.
			if ((tempString + ",").Contains ("," + worldIDs [i] + ","))
				continue;
			
			tempString += "," + worldIDs [i];
		}

		Saver.Save (WORLDS_UNLOCKED, tempString);
	}

	public static void AddLevelUnlocked (string levelID)
	{
		if (levelsUnlocked.Contains (levelID))
			return;
		
		var current = Saver.LoadString ( LEVELS_UNLOCKED, string.Empty);
		current += ("," + levelID);

		Saver.Save (LEVELS_UNLOCKED, current);
	}

	public static void RenewLevelsUnlocked (string[] levelIDs)
	{
		// Same rebuild as RenewWorldsUnlocked, applied to the unlocked-levels key.
		Saver.DeleteData (LEVELS_UNLOCKED);

		var tempString = Saver.LoadString (LEVELS_UNLOCKED, string.Empty);

		for (int i = 0; i < levelIDs.Length; i++) {
			if ((tempString + ",").Contains ("," + levelIDs [i] + ","))
				continue;

			tempString += "," + levelIDs [i];
		}

		Saver.Save (LEVELS_UNLOCKED, tempString);
	}

	public static void AddLevelPassed (string levelID)
	{
		// Skips levels already passed, so the totals over passed levels count each level once.
		if (levelsPassed.Contains (levelID))
			return;

		var current = Saver.LoadString ( LEVELS_PASSED, string.Empty);
		current += ("," + levelID);

		Saver.Save (LEVELS_PASSED, current);
	}

	public static void AddNewProjectile (string projectileID)
	{
		// Skips ids already owned; otherwise appends ",id" to the owned-weapons string.
		if (projectiles.Contains (projectileID))
			return;

		var current = Saver.LoadString ( PROJECTILE_UNLOCKED, string.Empty);
		current += ("," + projectileID);

		Saver.Save (PROJECTILE_UNLOCKED, current);
	}

	public static GameObject GetCurrentProjectile()
	{
		// Loads the prefab from the Resources path "Projectiles/" plus the saved id.
		var projectile = Resources.Load<GameObject> ("Projectiles/" + currentProjectile);
		if (projectile == null)
		{
			// When nothing loads, the selection is reset to the default weapon, that weapon is
			// made owned, and it is loaded instead.
			currentProjectile = SavedData.DEFAUL_PROJECTILE;
			SavedData.AddNewProjectile (SavedData.DEFAUL_PROJECTILE);
			projectile = Resources.Load<GameObject> ("Projectiles/" + DEFAUL_PROJECTILE);
		}
		
		return projectile;
	}

	public static void AddAchievementUnlocked (string key)
	{
		// Skips keys already in the parsed list before appending.
		if (achievements.Contains (key))
			return;

		var current = Saver.LoadString ( ACHIEVEMENTS, string.Empty);
		current += ("," + key);

		Saver.Save (ACHIEVEMENTS, current);
	}

	public static bool isCheater
	{
		get{ 
		
			// True when any of these stored values passes its cap (coins 20000, spins 10000,
			// either upgrade level 5) or isCheating is set.
			if (totalCoin > 20000 
				|| totalRoullete > 10000 
				|| healthPointLevel > 5 
				|| keyFinderLevel > 5
				|| isCheating )
				return true;

			return false;
		}
	}
}
