using System;
using System.Collections.Generic;
using GameSparks.Core;

/// <summary>
/// The online profile. Whenever GameSparks becomes available it logs the device in, loads the
/// default settings, the display name and the cloud data (merged into SavedData and saved back),
/// then the leaderboards (unless the start screen loads them itself), and tells GUIStartScreen
/// how it went. It outlives scene loads; a second copy (its scene loaded again) removes itself.
/// </summary>
public class GameSparksService : NB_Singleton<GameSparksService>
{
    const string DEVICE_DISPLAY_NAME = "Anonymous";

    public static event Action<string> OnUpdatedGSStatus = delegate { };
    public static event Action OnSyncData = delegate { };

    public static bool isAuthorized;

    public List<RecordEntity> globalRecordList = new List<RecordEntity>();
    public List<RecordEntity> aroundRecordList = new List<RecordEntity>();
    public RecordEntity currentUserRecord;

    // After a record posted in an earlier run, the first start screen loads the leaderboards itself.
    bool _leaderboardsLoadedByStartScreen;

    protected override void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        base.Awake();
        DontDestroyOnLoad(gameObject);
        _leaderboardsLoadedByStartScreen = SavedData.submitedNewRecord && GS.Available;

        GameSparksController.ActionAuthorizedDevice += OnAuthorizedDevice;
        GameSparksController.ActionLoadedCurrentUserDisplayName += OnLoadedDisplayName;
        GameSparksController.ActionLoadedUserData += OnLoadedUserData;
        GameSparksController.ActionSavedCurrentUserDisplayName += OnSavedDisplayName;
        GameSparksController.ActionLoadedGlobalLeaderboard += OnLoadedGlobalLeaderboard;
        GameSparksController.ActionLoadedAroundLeaderboard += OnLoadedAroundLeaderboard;
        GameSparksController.ActionSubmitedRecord += OnSubmitedRecord;
        EVENT.OnPlayerHadNewRecord += EVENT_OnPlayerHadNewRecord;
        GS.GameSparksAvailable += OnGameSparksAvailable;
    }

    void OnDestroy()
    {
        GameSparksController.ActionAuthorizedDevice -= OnAuthorizedDevice;
        GameSparksController.ActionLoadedCurrentUserDisplayName -= OnLoadedDisplayName;
        GameSparksController.ActionLoadedUserData -= OnLoadedUserData;
        GameSparksController.ActionSavedCurrentUserDisplayName -= OnSavedDisplayName;
        GameSparksController.ActionLoadedGlobalLeaderboard -= OnLoadedGlobalLeaderboard;
        GameSparksController.ActionLoadedAroundLeaderboard -= OnLoadedAroundLeaderboard;
        GameSparksController.ActionSubmitedRecord -= OnSubmitedRecord;
        EVENT.OnPlayerHadNewRecord -= EVENT_OnPlayerHadNewRecord;
        GS.GameSparksAvailable -= OnGameSparksAvailable;
    }

    void OnGameSparksAvailable(bool available)
    {
        if (!available)
        {
            isAuthorized = false;
            OnUpdatedGSStatus("Disconnected");
        }
        else if (!isAuthorized)
        {
            GameSparksController.AuthenticateDevice();
        }
    }

    void OnAuthorizedDevice(GSResult result)
    {
        if (!result.isSucessed)
        {
            OnUpdatedGSStatus(result.message);
            if (GUIStartScreen.Instance != null)
            {
                GUIStartScreen.Instance.CheckingDataDone();
                GUIStartScreen.Instance.StopConnectingToLeaderboard();
            }
            return;
        }

        isAuthorized = true;
        OnUpdatedGSStatus("Connected");
        GameSparksController.LoadDefaultSettings();
        GameSparksController.LoadCurrentPlayerDisplayName();
    }

    void OnLoadedDisplayName(GSResult result, string displayName)
    {
        // The device login names every new player "Anonymous": that is no name of the player's own.
        if (result.isSucessed && displayName != DEVICE_DISPLAY_NAME)
        {
            SavedData.displayName = displayName;
        }
        GameSparksController.LoadCurrentPlayerData();
    }

    void OnLoadedUserData(GSResult result, UserData userData)
    {
        if (result.isSucessed)
        {
            userData.displayName = SavedData.displayName;
            userData.SyncData();
            OnSyncData();
        }
        // The merged progress (or, for a new player, the local one) goes back to the server.
        GameSparksController.SaveCurrentUserData();

        if (GUIStartScreen.Instance != null)
        {
            GUIStartScreen.Instance.CheckingDataDone();
            if (string.IsNullOrEmpty(SavedData.displayName))
            {
                GUIStartScreen.Instance.ShowDisplayNamePopup();
            }
        }

        if (!_leaderboardsLoadedByStartScreen)
        {
            GameSparksController.LoadGlobalLeaderboard();
            GameSparksController.LoadAroundLeaderboard();
        }
        _leaderboardsLoadedByStartScreen = false;
    }

    internal void SubmitCurrentPlayerDisplayName(string displayName)
    {
        GameSparksController.SaveCurrentPlayerDisplayName(displayName);
    }

    void OnSavedDisplayName(GSResult result, string displayName)
    {
        OnUpdatedGSStatus(result.message);
        if (!result.isSucessed)
            return;

        SavedData.displayName = displayName;
        if (GUIStartScreen.Instance != null)
        {
            GUIStartScreen.Instance.inputDisplayNamePopup.SetActive(false);
            GUIStartScreen.Instance.CheckingDataDone();
        }
    }

    void OnLoadedGlobalLeaderboard(GSResult result, List<RecordEntity> scoreList)
    {
        if (result.isSucessed)
        {
            globalRecordList = scoreList;
        }
    }

    void OnLoadedAroundLeaderboard(GSResult result, List<RecordEntity> scoreList)
    {
        if (result.isSucessed)
        {
            aroundRecordList = scoreList;
        }
    }

    void EVENT_OnPlayerHadNewRecord(object sender, PlayerHadNewRecordEventArgs e)
    {
        if (isAuthorized)
        {
            GameSparksController.SubmitRecord();
        }
    }

    void OnSubmitedRecord(GSResult result)
    {
        // The start screen reloads the leaderboards instead of showing the kept lists.
        if (result.isSucessed)
        {
            SavedData.submitedNewRecord = true;
        }
    }
}
