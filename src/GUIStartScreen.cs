/*
 * Drives the home screen's menus. Start subscribes to the GameSparks leaderboard, status and sync
 * events, adds the default unlocks, fills the statistics board and world buttons, and leaves only
 * the main menu showing. Button handlers open and close panels through EnablePanel and
 * DisablePanel, which share _openingPanelsList, so opening one panel tweens out every panel still
 * recorded as open. Leaderboard rows come either from lists cached on GameSparksService or from
 * lists passed to the load callbacks; one row is built per frame and the grid is repositioned at
 * the end. The around-me list also records the player's own row and rank so the view can be
 * centred on it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GUIStartScreen : NB_Singleton<GUIStartScreen>
{
    #region INSPECTOR
    public GameObject root;

    [Header("MAIN")]
    public GameObject mainMenuPanel;

    [Space(10)]
    [Header("SETTING")]
    public GameObject settingPanel;
    public UIToggle sfxToggle;
    public UIToggle musicToggle;
    public UIToggle bloodyToggle;

    [Space(10)]
    [Header("SELECTION WORLD")]
    public GameObject worldSelectionPanel;
    public WorldBehaviour[] worldSelections;

    [Space(10)]
    [Header("STATISTICS")]
    public GameObject statisticsPanel;
    public UILabel unlockedLevelsNumberLabel;
    public UILabel passedLevelsNumberLabel;
    public UILabel deathNumberLabel;
    public UILabel averageTimeLabel;
    public UILabel usernameLabel;

    [Space(10)]
    [Header("LEADERBOARD")]
    public GameObject leaderboardPanel;
    public GameObject playerRecordPrefab;

    public GameObject globalLeaderboard;
    public Transform globalRecordGird;
    public UILabel responseGlobalMessage;
    public UIButton globalButton;

    public GameObject aroundLeaderboard;
    public Transform aroundRecordGrid;
    public UILabel responseAroundMessage;
    public UIButton aroundMeButton;

    [Space(10)]
    [Header("LOADING")]
    public GameObject checkingConnectionPanel;
    public GameObject inputDisplayNamePopup;
    public UIInput displayNameField;
    public GameObject loadingLevelPanel;

    [Space(10)]
    [Header("DEBUG")]
    public UILabel connectionLabel;
    public GameObject debugWidget;
    #endregion

    #region PRIVATE MEMBERS
    /// <summary>
    /// The level grid now shown inside the world selection panel; OpenLevelGrid_Clicked replaces it
    /// and Start_Pressed tweens it out when the world panel closes.
    /// </summary>
    GameObject _openingWorldPanel;
    /// <summary>
    /// Row and rank of the current player in the around-me list, set only when a record's userId
    /// equals SavedData.userID; until then they stay null and 0, and EnableUICenterOfPlayerRecord
    /// does nothing.
    /// </summary>
    GameObject _recordOfPlayer;
    int _rankOfPlayer;
    /// <summary>
    /// Panels treated as open; EnablePanel closes all of them and then replaces the list, and
    /// DisablePanel removes one entry.
    /// </summary>
    List<GameObject> _openingPanelsList = new List<GameObject>();
    #endregion

    #region MONOBEHAVIOUR METHODS
    void Start()
    {
        GC.Collect();

        // These are static events, so the same handlers are removed in OnDestroy; otherwise a
        // destroyed screen would still be called.
        GameSparksController.ActionLoadedGlobalLeaderboard += OnLoadedGlobalLeaderboard;
        GameSparksController.ActionLoadedAroundLeaderboard += OnLoadedAroundLeaderboard;
        GameSparksService.OnUpdatedGSStatus += OnUpdatedGSStatus;
        GameSparksService.OnSyncData += OnSyncData;

        if (GameSparks.Core.GS.Available)
        {
            // When not yet authorized, the checking panel stays up until CheckingDataDone hides
            // it.
            if (GameSparksService.isAuthorized)
            {
                connectionLabel.text = "Connected";
                checkingConnectionPanel.SetActive(false);
            }
            else
            {
                checkingConnectionPanel.SetActive(true);
            }

            inputDisplayNamePopup.SetActive(false);

            responseGlobalMessage.gameObject.SetActive(true);
            responseGlobalMessage.text = "Global Leaderboard is loading...";

            responseAroundMessage.gameObject.SetActive(true);
            responseAroundMessage.text = "Around You Leaderboard is loading...";
            
            // With no new record submitted, the rows are rebuilt from the lists GameSparksService
            // already holds; otherwise fresh lists are requested and built by the OnLoaded
            // callbacks, and the flag is cleared so the next visit uses the cache again.
            if (!SavedData.submitedNewRecord)
            {
                StartCoroutine(IEReloadGlobalLeaderboard());
                StartCoroutine(IEReloadAroundLeaderboard());
            }
            else
            {
                GameSparksController.LoadGlobalLeaderboard();
                GameSparksController.LoadAroundLeaderboard();
                SavedData.submitedNewRecord = false;
            }
        }
        else
        {
            // Offline: the connection panel is hidden and both leaderboard messages change from
            // loading to failure.
            connectionLabel.text = "Disconnected";
            checkingConnectionPanel.SetActive(false);

            StopConnectingToLeaderboard();
        }
            
        mainMenuPanel.SetActive(true);

        settingPanel.SetActive(false);
		leaderboardPanel.SetActive(false);
		worldSelectionPanel.SetActive(false);
		statisticsPanel.SetActive(false);
        loadingLevelPanel.SetActive(false);

        BackgroundMusic sound = (BackgroundMusic)FindObjectOfType(typeof(BackgroundMusic));
        // ReferenceEquals checks for a real null reference rather than using Unity's overloaded
        // equality.
        if (!ReferenceEquals(sound, null))
        {
            Destroy(sound.gameObject);
        }

        // The toggles store mute states, so a checked toggle means muted.
        sfxToggle.value = SavedData.muteSFX;
        musicToggle.value = SavedData.muteMusic;

        // Default unlocks are added first, so the statistics counts and the world availability
        // checks include them.
        CheckDefaultLevels();
        InitStatisticsBoard();
        InitLevelSelectionGrid();

        if (AdsService.banner != null)
            AdsService.banner.Hide();

        debugWidget.SetActive(false);
    }

    void OnDestroy()
    {
        GameSparksController.ActionLoadedGlobalLeaderboard -= OnLoadedGlobalLeaderboard;
        GameSparksController.ActionLoadedAroundLeaderboard -= OnLoadedAroundLeaderboard;
        GameSparksService.OnUpdatedGSStatus -= OnUpdatedGSStatus;
        GameSparksService.OnSyncData -= OnSyncData;
    }
    #endregion

    #region PRIVATE METHODS
    /// <summary>
    /// Adds World_1, its first level and World_2 on every call; Level2_01_build is added only once
    /// at least five levels are passed, e.g. 4 passed adds nothing more and 5 adds it.
    /// </summary>
    void CheckDefaultLevels()
    {
        SavedData.AddWorldUnlocked ("World_1");
        SavedData.AddLevelUnlocked ("Level1_01_build");
        SavedData.AddWorldUnlocked ("World_2");
        
        if (SavedData.levelsPassed.Count >= 5)
        {
			SavedData.AddLevelUnlocked ("Level2_01_build");
        }
    }

    /// <summary>
    /// When closing, the open level grid is tweened out and deactivated at the end of its tween,
    /// and dropped from the open list before the world panel itself closes.
    /// </summary>
    public void Start_Pressed()
    {
        if (!worldSelectionPanel.activeSelf)
        {
            EnablePanel(worldSelectionPanel);
        }
        else
        {
            if ( _openingWorldPanel != null && _openingWorldPanel.activeSelf)
            {
                _openingWorldPanel.GetComponent<UITweenController>().DisableManually(() =>
                    {
                            
                    }, () =>
                    {
                        _openingWorldPanel.SetActive(false);
                    }, 0f);

                _openingPanelsList.Remove(_openingWorldPanel);
            }

            DisablePanel(worldSelectionPanel);
        }
    }

    public void Setting_Pressed()
    {
        // The blood toggle is read again from saved data every time settings open.
        if (!settingPanel.activeSelf)
        {
            bloodyToggle.value = SavedData.bloody;
            EnablePanel(settingPanel);
        }
        else
        {
            DisablePanel(settingPanel);
        }
    }

    public void Leaderboard_Pressed()
    {
        if (!leaderboardPanel.activeSelf)
        {
            EnablePanel(leaderboardPanel);
        }
        else
        {
            DisablePanel(leaderboardPanel);
        }

        // Runs after opening and after closing, so the around-me tab is always the one selected.
        AroundLeaderboard_Pressed();
    }

    public void Statistics_Pressed()
    {
        if (!statisticsPanel.activeSelf)
        {
            EnablePanel(statisticsPanel);
        }
        else
        {
            DisablePanel(statisticsPanel);
        }
    }

    public void SFXToggle_Changed()
    {
        SavedData.muteSFX = sfxToggle.value;
    }
    /// <summary>
    /// Music applies at once through HomeManager.ConfigAudio; the SFX setting is only stored.
    /// </summary>
    public void MusicToggle_Changed()
    {
        SavedData.muteMusic = musicToggle.value;
        HomeManager.Instance.ConfigAudio();
    }
    public void BloodToggle_Changed()
    {
        SavedData.bloody = bloodyToggle.value;
    }

    /// <summary>
    /// Closes the previous grid through DisablePanel, which also removes it from the open list,
    /// then tweens in the new grid and records it both in the list and in the field, so a later
    /// EnablePanel closes it too.
    /// </summary>
    public void OpenLevelGrid_Clicked(GameObject worldPanel)
    {
        if ( _openingWorldPanel != null && _openingWorldPanel.activeSelf)
        {
            DisablePanel(_openingWorldPanel);
            _openingWorldPanel = null;
        }
            
        worldPanel.GetComponent<UITweenController>().EnableManually(() =>
            {

            }, () =>
            {

            }, 0f);

        _openingPanelsList.Add(worldPanel);
        _openingWorldPanel = worldPanel;
    }

    public void Add1000Coin()
    {
        SavedData.totalCoin += 1000;
    }

	public void ShowCB_Pressed()
	{
		AdsService.Instance.ShowCBInterstial (null);
    }

	public void QuitApplication_Pressed()
	{
		Application.Quit ();
	}

    public void SumitDisplayName_Pressed()
    {
        // Blank or whitespace-only input such as "  " is ignored; any other input is submitted
        // untrimmed.
        if (string.IsNullOrEmpty(displayNameField.value.Trim()))
            return;

        GameSparksService.Instance.SubmitCurrentPlayerDisplayName(displayNameField.value);
    }

    /// <summary>
    /// The selected tab's button is disabled and given its disabled color as the default; the other
    /// button is enabled and white.
    /// </summary>
    public void WorldWideLeaderboard_pressed()
    {
        globalLeaderboard.SetActive(true);
        aroundLeaderboard.SetActive(false);

        globalButton.enabled = false;
        aroundMeButton.enabled = true;

        globalButton.defaultColor = globalButton.disabledColor;
        aroundMeButton.defaultColor = Color.white;
    }

    public void AroundLeaderboard_Pressed()
    {
        globalLeaderboard.SetActive(false);
        aroundLeaderboard.SetActive(true);

        globalButton.enabled = true;
        aroundMeButton.enabled = false;

        globalButton.defaultColor = Color.white;
        aroundMeButton.defaultColor = aroundMeButton.disabledColor;

        // Switching to this tab also scrolls to the player's own row when one is known.
        EnableUICenterOfPlayerRecord();
    }

    /// <summary>
    /// Unlocks every world whose ID does not contain "Tutorial", together with all of its levels.
    /// </summary>
    public void UnlockAllLevel_Pressed()
    {
        for (int i=0; i<LevelData.WORLDS.Count; ++i)
        {
            if (LevelData.WORLDS[i].worldID.Contains("Tutorial"))
                continue;

            SavedData.AddWorldUnlocked(LevelData.WORLDS[i].worldID);

            for (int j=0; j<LevelData.WORLDS[i].levels.Count; ++j)
            {
                SavedData.AddLevelUnlocked(LevelData.WORLDS[i].levels[j].levelID);
            }
        }
    }
    #endregion

    #region WORLD PANE
    void InitLevelSelectionGrid()
    {
        for (int i = 0; i < worldSelections.Length; ++i)
        {
            worldSelections[i].CheckAvailable();
        }
    }
    #endregion

    #region STATISTICS PANE
    /// <summary>
    /// Average time is totalRecordTime divided by levels passed, or 0 when none are passed, which
    /// avoids dividing by zero; e.g. 250 s over 2 levels gives 125 s, shown as "02:05:00".
    /// </summary>
    void InitStatisticsBoard()
    {
        int totalDeath = SavedData.totalRespawns;
        float totalTime = SavedData.totalRecordTime;
        int totalLevelUnlocked = SavedData.levelsUnlocked.Count;
        int totalLevelPassed = SavedData.levelsPassed.Count;

        unlockedLevelsNumberLabel.text = "Levels Unlocked: " + totalLevelUnlocked.ToString();
        passedLevelsNumberLabel.text = "Levels Passed: " + totalLevelPassed.ToString();
        deathNumberLabel.text = "Total Deaths: " + totalDeath.ToString();
        averageTimeLabel.text = "Avr Time: " + FormatTime(totalLevelPassed != 0 ? totalTime / totalLevelPassed : 0f);

        if (!string.IsNullOrEmpty(SavedData.displayName))
        {
            usernameLabel.text = SavedData.displayName;
        }
        else
        {
            usernameLabel.text = "Noname";
        }
    }

    /// <summary>
    /// Formats seconds as minutes:seconds:hundredths, each floored; e.g. 75.5 gives 1.258 min, 15.5
    /// s and 7550 % 100 = 50, so "01:15:50". Minutes above 99 show more than two digits.
    /// </summary>
    string FormatTime(float time)
    {
        float f_min = time / 60f;
        float f_sec = time % 60f;
        float f_hundredths = (time * 100f) % 100f;

        return string.Format("{0:00}:{1:00}:{2:00}", Math.Floor(f_min), Math.Floor(f_sec), Math.Floor(f_hundredths));
    }
    #endregion

    #region PRIVATE METHODS
    /// <summary>
    /// Does nothing if the panel is already active.
    /// </summary>
    void EnablePanel(GameObject panel)
    {
        if (panel.activeSelf)
        {
            return;
        }

        for (int i=0; i<_openingPanelsList.Count; ++i)
        {
            // A local copy is captured so each tween callback deactivates its own panel; the loop
            // index is shared, and the list is replaced before the callbacks run.
            GameObject openPanel = _openingPanelsList[i];

            _openingPanelsList[i].GetComponent<UITweenController>().DisableManually(() => 
            {
            
            }, () =>
            {
                openPanel.SetActive(false);
            }, 0f);
        }

        // A new list is made, so after this call only the newly opened panel is recorded as open.
        _openingPanelsList = new List<GameObject>();

        panel.GetComponent<UITweenController>().EnableManually(() =>
            {

            }, () =>
            {
                
            }, 0f);

        _openingPanelsList.Add(panel);
    }

    /// <summary>
    /// The panel is removed from the list at once but is deactivated only when its tween finishes.
    /// </summary>
    void DisablePanel(GameObject panel)
    {
        if (!panel.activeSelf)
        {
            return;
        }

        panel.GetComponent<UITweenController>().DisableManually(() =>
            {

            }, () =>
            {
                panel.SetActive(false);
            }, 0f);

        _openingPanelsList.Remove(panel);
    }

    #region LEADERBOARD

    /// <summary>
    /// Builds global rows from the cached service list. If that list is empty, the loading message
    /// stays visible.
    /// </summary>
    IEnumerator IEReloadGlobalLeaderboard()
    {
        if (GameSparksService.Instance.globalRecordList.Count > 0)
        {
            responseGlobalMessage.gameObject.SetActive(false);

            List<RecordEntity> scoreList = GameSparksService.Instance.globalRecordList;

            for (int i = 0; i < scoreList.Count; ++i)
            {
                // One row is added each frame, and the grid is repositioned once after the last
                // row.
                GameObject playerRecord = Instantiate(playerRecordPrefab);

                // Setting parent keeps the world transform, so local scale and position are reset
                // afterwards to fit the grid.
                playerRecord.transform.parent = globalRecordGird;
                playerRecord.transform.localScale = Vector3.one;
                playerRecord.transform.localPosition = Vector3.zero;

                // The last Assign argument marks the current player's row.
                if (scoreList[i].userId == SavedData.userID)
                {
                    playerRecord.GetComponent<PlayerRecord>().Assign(scoreList[i].rank, scoreList[i].displayName, FormatTime((float)scoreList[i].averageTime)
                        , scoreList[i].levelsPassedNumber, true);
                }
                else
                {
                    playerRecord.GetComponent<PlayerRecord>().Assign(scoreList[i].rank, scoreList[i].displayName, FormatTime((float)scoreList[i].averageTime)
                        , scoreList[i].levelsPassedNumber, false);
                }

                yield return new WaitForEndOfFrame();
            }

            globalRecordGird.GetComponent<UIGrid>().Reposition();
        }
    }

    /// <summary>
    /// Same as the global rebuild, but it also records the player's row and rank for centring.
    /// </summary>
    IEnumerator IEReloadAroundLeaderboard()
    {
        if (GameSparksService.Instance.aroundRecordList.Count > 0)
        {
            responseAroundMessage.gameObject.SetActive(false);

            List<RecordEntity> scoreList = GameSparksService.Instance.aroundRecordList;

            for (int i = 0; i < scoreList.Count; ++i)
            {
                GameObject playerRecord = Instantiate(playerRecordPrefab);

                playerRecord.transform.parent = aroundRecordGrid;
                playerRecord.transform.localScale = Vector3.one;
                playerRecord.transform.localPosition = Vector3.zero;

                if (scoreList[i].userId == SavedData.userID)
                {
                    playerRecord.GetComponent<PlayerRecord>().Assign(scoreList[i].rank, scoreList[i].displayName, FormatTime((float)scoreList[i].averageTime)
                        , scoreList[i].levelsPassedNumber, true);

                    // The matching entry is also stored on the service as the current user's
                    // record.
                    GameSparksService.Instance.currentUserRecord = scoreList[i];
                    _recordOfPlayer = playerRecord;
                    _rankOfPlayer = scoreList[i].rank;
                }
                else
                {
                    playerRecord.GetComponent<PlayerRecord>().Assign(scoreList[i].rank, scoreList[i].displayName, FormatTime((float)scoreList[i].averageTime)
                        , scoreList[i].levelsPassedNumber, false);
                }

                yield return new WaitForEndOfFrame();
            }

            aroundRecordGrid.GetComponent<UIGrid>().Reposition();
        }
    }

    /// <summary>
    /// Centres only when the player's row exists and the rank is above 10; e.g. rank 8 is left
    /// alone and rank 25 is centred. The first call adds UICenterOnChild, later calls re-enable it
    /// and recenter, and onFinished disables it again after each centring.
    /// </summary>
    void EnableUICenterOfPlayerRecord()
    {
        if (_recordOfPlayer != null && _rankOfPlayer > 10)
        {
            if (_recordOfPlayer.GetComponent<UICenterOnChild>() == null)
            {
                _recordOfPlayer.AddComponent<UICenterOnChild>();

                _recordOfPlayer.GetComponent<UICenterOnChild>().onFinished = () =>
                {
                	_recordOfPlayer.GetComponent<UICenterOnChild>().enabled = false;
                };
            }
            else
            {
                _recordOfPlayer.GetComponent<UICenterOnChild>().enabled = true;
                _recordOfPlayer.GetComponent<UICenterOnChild>().Recenter();
                _recordOfPlayer.GetComponent<UICenterOnChild>().onFinished = () =>
                {
                	_recordOfPlayer.GetComponent<UICenterOnChild>().enabled = false;
                };
            }
        }
    }
    #endregion
    #endregion

    #region PUBLIC METHODS
    internal void LoadLevel (string levelName)
    {
        StartCoroutine(IELoadLevelAsync(levelName));
    }

	/// <summary>
	/// Waits one frame before showing the loading panel and starting the load.
	/// </summary>
	IEnumerator IELoadLevelAsync (string levelName) {
        yield return null;
        loadingLevelPanel.SetActive(true);

		// When you load the level using an AsyncOperation, the scene doesn't get loaded until
		// you set allowSceneActivation back to true after loading is complete or in this case right away:
		AsyncOperation ao = SceneManager.LoadSceneAsync(levelName);
		ao.allowSceneActivation = true;
		
		// While the scene loads in the background you can do other things in your game, e.g:
		while(!ao.isDone)
		{
			// Unity's load progress stops at 0.9 until activation, so dividing by 0.9 maps it to
			// 0–1; e.g. 0.45 becomes 0.5 and music volume is set to 0.5, so music fades out as
			// loading nears its end.
			float progress = Mathf.Clamp01(ao.progress / 0.9f);
            HomeManager.Instance.SetVolumeMusic (1-progress);
			yield return null;
		}
	}

    /// <summary>
    /// After a data sync, default unlocks are added again and the statistics and world buttons are
    /// refreshed from the synced data.
    /// </summary>
    void OnSyncData()
    {
        CheckDefaultLevels();
        InitStatisticsBoard();

        for (int i = 0; i < worldSelections.Length; ++i)
        {
            worldSelections[i].ReSync();
        }
    }

    void OnLoadedGlobalLeaderboard(GSResult result, List<RecordEntity> scoreList)
    {
        // On failure the loading message stays visible but its text shows the failure.
        if (result.isSucessed)
        {
            StartCoroutine(IELoadGlobalLeaderboard(scoreList));
        }
        else
        {
            responseGlobalMessage.text = "Could not load leaderboard";
        }
    }

    /// <summary>
    /// Builds rows from a freshly loaded list, yielding one frame per row; an empty list leaves the
    /// message visible with "There is no record".
    /// </summary>
    IEnumerator IELoadGlobalLeaderboard(List<RecordEntity> scoreList)
    {
        if (scoreList.Count > 0)
        {
            responseGlobalMessage.gameObject.SetActive(false);

            for (int i = 0; i < scoreList.Count; ++i)
            {
                GameObject playerRecord = Instantiate(playerRecordPrefab);

                playerRecord.transform.parent = globalRecordGird;
                playerRecord.transform.localScale = Vector3.one;
                playerRecord.transform.localPosition = Vector3.zero;

                if (scoreList[i].userId == SavedData.userID)
                {
                    playerRecord.GetComponent<PlayerRecord>().Assign(scoreList[i].rank, scoreList[i].displayName, FormatTime((float)scoreList[i].averageTime)
                        , scoreList[i].levelsPassedNumber, true);
                }
                else
                {
                    playerRecord.GetComponent<PlayerRecord>().Assign(scoreList[i].rank, scoreList[i].displayName, FormatTime((float)scoreList[i].averageTime)
                        , scoreList[i].levelsPassedNumber, false);
                }

                yield return null;
            }

            globalRecordGird.GetComponent<UIGrid>().Reposition();
        }
        else
        {	
            responseGlobalMessage.text = "There is no record";
        }
    }

    void OnLoadedAroundLeaderboard(GSResult result, List<RecordEntity> scoreList)
    {
        if (result.isSucessed)
        {
            StartCoroutine(IELoadAroundLeaderboard(scoreList));
        }
        else
        {
			// A failure message containing NO_ENTRY is shown as the player having no record
			// instead of a load failure.
			if (result.message.Contains("NO_ENTRY"))
			{
				responseAroundMessage.text = "You don't have any record!";
			}
			else
			{
            	responseAroundMessage.text = "Could not load leaderboard";
			}
        }
    }

    IEnumerator IELoadAroundLeaderboard(List<RecordEntity> scoreList)
    {
        if (scoreList.Count > 0)
        {
            responseAroundMessage.gameObject.SetActive(false);

            for (int i = 0; i < scoreList.Count; ++i)
            {
                GameObject playerRecord = Instantiate(playerRecordPrefab);

                playerRecord.transform.parent = aroundRecordGrid;
                playerRecord.transform.localScale = Vector3.one;
                playerRecord.transform.localPosition = Vector3.zero;

                if (scoreList[i].userId == SavedData.userID)
                {
                    playerRecord.GetComponent<PlayerRecord>().Assign(scoreList[i].rank, scoreList[i].displayName, FormatTime((float)scoreList[i].averageTime)
                        , scoreList[i].levelsPassedNumber, true);

                    GameSparksService.Instance.currentUserRecord = scoreList[i];
                    _recordOfPlayer = playerRecord;
                    _rankOfPlayer = scoreList[i].rank;
                }
                else
                {
                    playerRecord.GetComponent<PlayerRecord>().Assign(scoreList[i].rank, scoreList[i].displayName, FormatTime((float)scoreList[i].averageTime)
                        , scoreList[i].levelsPassedNumber, false);
                }

                yield return null;
            }

            aroundRecordGrid.GetComponent<UIGrid>().Reposition();
        }
        else
        {	
            responseAroundMessage.text = "There is no record";
        }
    }

    void OnUpdatedGSStatus(string str)
    {
        connectionLabel.text = str;
    }

    internal void CheckingDataDone()
    {
        // Acts only while the home scene is active: it hides the checking panel and refreshes the
        // username, with "Noname" when none is saved.
        if (SceneManager.GetActiveScene().name == SceneName.HOME)
        {
            checkingConnectionPanel.SetActive(false);

            if (!string.IsNullOrEmpty(SavedData.displayName))
            {
                usernameLabel.text = SavedData.displayName;
            }
            else
            {
                usernameLabel.text = "Noname";
            }
        }

    }

    internal void ShowDisplayNamePopup()
    {
        inputDisplayNamePopup.SetActive(true);
    }

    /// <summary>
    /// Shows the same failure text on both leaderboard tabs.
    /// </summary>
    internal void StopConnectingToLeaderboard()
    {
        responseGlobalMessage.text = "Could not load leaderboard";
        responseAroundMessage.text = "Could not load leaderboard";
    }
    #endregion
}
