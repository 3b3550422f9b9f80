/*
 * Connects to Google Play Games once GameSparks authorizes the player, then unlocks Play
 * achievements from game-side keys. OnAuthorizedPlayer handles a single authorization and then
 * subscribes the connection, achievement-update and unlock-request handlers, connecting if not
 * already connected. Successful unlocks are recorded in SavedData, and UnlockAchievedment checks
 * that record so an achievement already saved is not sent again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

 
public class GameServices : NB_Singleton<GameServices>
{
	#region properties

	/// <summary>
	/// Maps game keys to Google Play achievement IDs. The property below fills it lazily and
	/// refills it whenever it is empty.
	/// </summary>
	Dictionary<string, string> _achivementDict = new Dictionary<string, string>();
    
	Dictionary<string, string> achivementDict
	{
		get
		{
			if (_achivementDict == null || _achivementDict.Count == 0)
			{
				_achivementDict = new Dictionary<string, string>();
				_achivementDict.Add("LIVE_DIE_REPEAT", "YOUR_ACHIEVEMENT_ID_1");
				_achivementDict.Add("NOW_I_AM_RICK", "YOUR_ACHIEVEMENT_ID_2");
				_achivementDict.Add("WEAPON_ON_SALE", "YOUR_ACHIEVEMENT_ID_3");
				_achivementDict.Add("PERKED_UP", "YOUR_ACHIEVEMENT_ID_4");
				_achivementDict.Add("ALL_IN_MY_SIGHT", "YOUR_ACHIEVEMENT_ID_5");
				_achivementDict.Add("I_AM_SUPERIOR", "YOUR_ACHIEVEMENT_ID_6");
				_achivementDict.Add("BREAK_THE_FIRST_CASTLE", "YOUR_ACHIEVEMENT_ID_7");
				_achivementDict.Add("BREAKTHROUGH_BOURGH_CASTLE", "YOUR_ACHIEVEMENT_ID_8");
				_achivementDict.Add("GO_TO_CASTLE", "YOUR_ACHIEVEMENT_ID_9");
			}
			return _achivementDict;
		}
	}
	#endregion

	#region Start & Destroy

	void Start()
	{

		GameSparksController.ActionAuthorizedPlayer += OnAuthorizedPlayer;
		
	}

	void OnDestroy()
	{
		// Only these two subscriptions are removed here; the connection handlers unsubscribe
		// themselves when they fire.
		EVENT.OnUnlockAchievment -= UnlockAchievedment;
		
		GooglePlayManager.ActionAchievementUpdated -= GG_OnAchievementUpdated;
		
	}
	#endregion

        
    void OnAuthorizedPlayer (GSResult result, string userid)
	{
		// Removing this handler first keeps a repeated authorization from registering the Play
		// handlers a second time.
		GameSparksController.ActionAuthorizedPlayer -= OnAuthorizedPlayer;		

		GooglePlayConnection.ActionPlayerConnected += GG_OnPlayerConnected;
			
		GooglePlayConnection.ActionPlayerDisconnected += GG_OnPlayerDisconnected;
				
		GooglePlayManager.ActionAchievementUpdated  += GG_OnAchievementUpdated;

		EVENT.OnUnlockAchievment += UnlockAchievedment;
		
		if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
		{	
			GooglePlayConnection.Instance.Connect();
		}
		
	}

	void GG_OnPlayerDisconnected()
	{
		GooglePlayConnection.ActionPlayerDisconnected -= GG_OnPlayerDisconnected;
	}

	void GG_OnPlayerConnected()
	{
		GooglePlayConnection.ActionPlayerConnected -= GG_OnPlayerConnected;
		SavedData.serviceDisplayName = GooglePlayManager.Instance.player.name;

        // A player who has done the tutorial gets GO_TO_CASTLE as soon as the connection is made.
        if (SavedData.tutorial)
        {
            UnlockAchievedment("GO_TO_CASTLE");
        }
	}

	void GG_OnAchievementUpdated(GP_AchievementResult ach)
	{
        // Only successful updates are saved. The stored value is the Play ID, which is what
        // UnlockAchievedment looks up.
        if (ach.IsSucceeded)
        {
            SavedData.AddAchievementUnlocked(ach.achievementId);
            
			Debug.Log("Unlock Achievement: " + ach.achievementId + " / " + ach.Message);
        }
	}

    void IOS_OnAuthFinished(ISN_Result result)
    {
		SavedData.serviceDisplayName = GameCenterManager.Player.DisplayName;
        GameCenterManager.OnAuthFinished -= IOS_OnAuthFinished;
    }
	
	void IOS_OnAchievementsProgress(GK_AchievementProgressResult result)
	{
	
	}

    internal void UnlockAchievedment(string key)
	{
		// Keys missing from the map are logged and ignored.
		if (!achivementDict.ContainsKey(key))
		{
			Debug.Log("***** KEY: " + key + " is in valid");
			return;
		}

		if (!SavedData.achievements.Contains(achivementDict[key]))
		{
            GooglePlayManager.Instance.UnlockAchievementById(achivementDict[key]);
        }
	}

	internal void ShowAchivement()
	{
		GooglePlayManager.Instance.ShowAchievementsUI();
	}
}
