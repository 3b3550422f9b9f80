/*
 * Runs the in-level HUD and flow for one level scene. Start finds the current level, fills the
 * labels and subscribes to the EVENT hub. The handlers then switch the playing, pausing, completed
 * and replay panels from the LevelState each change reports. Playing time, deaths and coins are
 * counted per run. On completion IESaveFinalResult stores the coins, best time and rank into
 * SavedData, and the button handlers load the next, home or intro scene through IELoadLevelAsync.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// A singleton MonoBehaviour for one level scene; it relies on Start running before any EVENT it
/// subscribes to is raised.
/// </summary>
public class GUILevelManager : NB_Singleton<GUILevelManager>
{
    #region Members

    #region Debug
    [Space(10)]
    [Header("Debug")]
    public GameObject debugPanel;
    #endregion

    #region Initialization
    [Space(10)]
    [Header("Initialization")]
    public UITweener firstCutScene;
    public GameObject cutScene;
    #endregion

    #region Playing UI
    [Space(10)]
    [Header("Playing UI")]
    public GameObject playingUI;
    public UILabel playingTimeLabel;
    public UILabel keyNumberLabel;
    public UILabel godLabel;
    public UILabel totalCoinLabel;
    /// <summary>
    /// Indexed the same way as hit points: slot i shows a heart only while i is below the maximum
    /// HP.
    /// </summary>
    public UISprite[] heartSprites;
    public string fullHearSprite;
    public string emptyHeartSprite;
    /// <summary>
    /// Stays null when the active scene name matches no levelID in LevelData.WORLDS; Start then
    /// leaves the name and rank labels unset.
    /// </summary>
    private LevelEntity _currentLevel;
    #endregion

    #region Pausing UI
    [Space(10)]
    [Header("Pausing UI")]
    public GameObject pausingUI;
    public GameObject mapPanel;
    public UILabel levelNameLabel;
    public UILabel bestRecordLabel;
    public UILabel currentTimeLabel;
    public GameObject[] hidenObjects;
    #endregion

    #region Completed Level UI
    [Space(10)] [Header("Completed Level UI")]
    public GameObject completedLevelUI;
    public UILabel levelNameLabel2;
    public UILabel currentTimeLabel2;
    public UILabel goldRankLabel;
    public UILabel silverRankLabel;
    public UILabel bronzeRankLabel;
    public UILabel levelDeathLabel;
    public UILabel levelCoinLabel;
    public GameObject bonusWidget;
    public UILabel bonusLabel;
    /// <summary>
    /// The running "+N" total shown while rank stars appear, rebuilt from zero on every
    /// IESetCurrentRankSprites call.
    /// </summary>
    private ObscuredInt _totalBonus = 0;
    private const int BONUS_COIN = 25;
    public UILabel nextLevelLabel;
    /// <summary>
    /// These three arrays and currentRankParticles are read at indices 0 to 2 by fixed three-step
    /// loops, so each needs at least three entries.
    /// </summary>
    public GameObject[] currentRankImages;
    public ParticleSystem[] currentRankParticles;
    /// <summary>
    /// Index 0 is the gold highlight, 1 silver and 2 bronze, matching the checks in
    /// IESaveFinalResult.
    /// </summary>
    public GameObject[] hightLightRanks;
    public GameObject hightLightResult;
    #endregion

    #region Effect
    [Space(10)]
    [Header("Effect")]
    public GameObject fadeImage;
    public GameObject flashBang;
    #endregion

    [Space(10)]
    [Header("Splash Screen")]
    public GameObject loadingPanel;

    #endregion

    /// <summary>
    /// Gui level variades
    /// </summary>
    private float _playingTime = 0.0f;
    /// <summary>
    /// Toggled only by Pause_Clicked and cleared by CompleteReplayingEffect; while true, Update
    /// stops adding to _playingTime.
    /// </summary>
    private bool _isPausing = false;
    /// <summary>
    /// Counts respawns in the current run; reset when a replay finishes and saved with a new record
    /// time.
    /// </summary>
    private int _deathNumber = 0;

    /// <summary>
    /// Left null when the level is the last one in its world; _isLastLevel then routes
    /// NextLevel_Clicked to the home scene.
    /// </summary>
    private string _nextLevelID;
    private bool _isLastLevel = false;

    /// <summary>
    /// Coins taken in this run, kept apart from SavedData.totalCoin until the level is completed;
    /// the HUD shows the sum of both.
    /// </summary>
    private ObscuredInt _levelCoin = 0;

    /// <summary>
    /// Set only by OnExitTheFinalDoor; makes NextLevel_Clicked fade to the intro scene instead of
    /// loading another level.
    /// </summary>
    private bool _isEnding = false;

    #region Private Methods
    private void Start()
    {
        // The state is set before anything else so the early UI setup below starts from
        // INITIALIZATION.
        LevelStates.State = LevelState.INITIALIZATION;

        loadingPanel.SetActive(true);
        System.GC.Collect();

        debugPanel.SetActive(false);
        playingUI.SetActive(false);
        pausingUI.SetActive(false);
        mapPanel.SetActive(false);
        completedLevelUI.SetActive(false);
        cutScene.SetActive(true);

        // Restores normal speed in case the previous scene was left while paused or during a flash
        // bang.
        Time.timeScale = 1f;

        // Must run before the label block below, which reads _currentLevel.
        PreLoadLevelData();

        if (_currentLevel != null)
        {
            levelNameLabel.text = _currentLevel.gameDisplayName;
            levelNameLabel2.text = _currentLevel.gameDisplayName;

            bestRecordLabel.text = FormatTime(SavedData.recordTime);

            goldRankLabel.text = FormatTime(_currentLevel.goldRank);
            silverRankLabel.text = FormatTime(_currentLevel.silverRank);
            bronzeRankLabel.text = FormatTime(_currentLevel.bronzeRank);
        }
        totalCoinLabel.text = SavedData.totalCoin.ToString();

        // Each handler added here is removed in OnDestroy; the events are reached through the type
        // name, so they outlive this scene and would otherwise keep calling a destroyed object.
        EVENT.OnKeyNumberChanged += EVENT_OnKeyNumberChanged;
        EVENT.OnCharacterStateChanged += EVENT_OnCharacterStateChanged;
        EVENT.OnEnteredNextLevelDoor += OnEnteredNextLevelDoor;
        EVENT.OnExitTheFinalDoor += OnExitTheFinalDoor;
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
        EVENT.OnTakingCoin += EVENT_OnTakingCoin;
        EVENT.OnCharacterHPChanged += EVENT_OnCharacterHPChanged;
        EVENT.OnActiveFlashBang += EVENT_OnActiveFlashBang;
        
        if (AdsService.banner != null)
        {
            AdsService.banner.Hide();
        }

        StartCoroutine(IEInitializedTileMaps());

        mapPanel.GetComponent<MapPanel>().Initialize();
    }

    /// <summary>
    /// Hides the loading panel and plays the opening cutscene, whose finish callback moves the
    /// level to PLAYING and updates the panels directly through OnLevelStateChanged.
    /// </summary>
    private IEnumerator IEInitializedTileMaps()
    {
        loadingPanel.SetActive(false);

        firstCutScene.gameObject.SetActive(true);
        firstCutScene.SetOnFinished(() =>
        {
            LevelStates.State = LevelState.PLAYING;
            OnLevelStateChanged(LevelStates.State);
        });

        // Waiting until the end of the frame lets the other scene objects finish their own Start
        // before the maps-initialized event is raised.
        yield return new WaitForEndOfFrame();
        EVENT.EventInitializedMaps();
    }

    /// <summary>
    /// Time.deltaTime is already zero while timeScale is 0, so the pause check and the PLAYING
    /// check both keep paused time out of the run time.
    /// </summary>
    private void Update()
    {
        if (_isPausing)
        {
            return;
        }
        if (LevelStates.State == LevelState.PLAYING)
        {
            _playingTime += Time.deltaTime;
        }
    }

    private void OnDestroy()
    {
        EVENT.OnKeyNumberChanged -= EVENT_OnKeyNumberChanged;
        EVENT.OnCharacterStateChanged -= EVENT_OnCharacterStateChanged;
        EVENT.OnEnteredNextLevelDoor -= OnEnteredNextLevelDoor;
        EVENT.OnExitTheFinalDoor -= OnExitTheFinalDoor;
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
        EVENT.OnTakingCoin -= EVENT_OnTakingCoin;
        EVENT.OnCharacterHPChanged -= EVENT_OnCharacterHPChanged;
        EVENT.OnActiveFlashBang -= EVENT_OnActiveFlashBang;
    }
#endregion

    #region Public Methods
    public void Pause_Clicked()
    {
        // Converts the state before it flips: when not paused, false becomes 0 and time freezes;
        // when paused, true becomes 1 and time resumes.
        Time.timeScale = Convert.ToInt16(_isPausing);

        _isPausing = !_isPausing;

        if (_isPausing)
        {
            LevelStates.State = LevelState.PAUSING;
        }
        else
        {
            LevelStates.State = LevelState.PLAYING;
        }
    }

    /// <summary>
    /// Resets time scale and the double-coin flag, closes the menus and stops the music before
    /// returning home.
    /// </summary>
    public void MainMenu_Clicked()
    {
        Time.timeScale = 1;
        SavedData.x2CoinDrop = false;
        pausingUI.SetActive(false);
        mapPanel.SetActive(false);
        completedLevelUI.SetActive(false);
        NB_Singleton<BackgroundMusic>.Instance.bgMusicSource.Stop();

        // The interstitial is offered only after more than 30 seconds of play in this level; the
        // empty callback means loading does not wait for the ad.
        if (_playingTime > 30 && !ReferenceEquals(NB_Singleton<AdsService>.Instance, null))
        {
            NB_Singleton<AdsService>.Instance.ShowCBInterstial(() =>
            {
            });
        }
        StartCoroutine(IELoadLevelAsync(SceneName.HOME));
    }

    /// <summary>
    /// Shows an interstitial only when replaying from the completed screen; the fade and reset are
    /// driven by the ST_HALF_REPLAYING branch of OnLevelStateChanged.
    /// </summary>
    public void Replay_Clicked()
    {
        if (LevelStates.State == LevelState.COMPLETED && !ReferenceEquals(NB_Singleton<AdsService>.Instance, null))
        {
            NB_Singleton<AdsService>.Instance.ShowCBInterstial(() =>
            {
            });
        }
        LevelStates.State = LevelState.ST_HALF_REPLAYING;
    }

    /// <summary>
    /// Two exits: after the final door, a white fade centred on the camera leads to the intro
    /// scene; otherwise a dot transition centred on the character leads to the next level in the
    /// world, or home after its last level.
    /// </summary>
    public void NextLevel_Clicked()
    {
        Time.timeScale = 1f;
        completedLevelUI.SetActive(false);
        if (_isEnding)
        {
            NB_Singleton<TransitionController>.Instance.FadeTransition(Color.white, Color.clear, 1.5f, new Vector3(NB_Singleton<CameraFollow>.Instance.transform.position.x,
            NB_Singleton<CameraFollow>.Instance.transform.position.y, 0), () =>
            {
                NB_Singleton<BackgroundMusic>.Instance.bgMusicSource.Stop();
                StartCoroutine(IELoadLevelAsync(SceneName.INTRO));
            }, true);
        }
        else
        {
            // Turn on the circle transition for the proper point on map
            NB_Singleton<TransitionController>.Instance.DotTransition
                (0.75f, CharacterManager.Instance.transform.position, () =>
                {
                    // Same ad rule as the main menu, with a 40 second threshold, checked once the
                    // transition has finished.
                    if (_playingTime > 40 && !ReferenceEquals(NB_Singleton<AdsService>.Instance, null))
                    {
                        NB_Singleton<AdsService>.Instance.ShowCBInterstial(() =>
                        {
                        });
                    }
                    if (!_isLastLevel)
                    {
                        StartCoroutine(IELoadLevelAsync(_nextLevelID));
                    }
                    else
                    {
                        StartCoroutine(IELoadLevelAsync(SceneName.HOME));
                    }
                }, true);
        }
    }

    public void God_Clicked()
    {
        Cheater.godMode = false;
    }

    /// <summary>
    /// Splits seconds into minutes, seconds and hundredths, each floored and padded to two digits;
    /// for 65.5 it gives 1, 5 and 50, shown as "01:05:50".
    /// </summary>
    private string FormatTime(float time)
    {
        float minutes = time / 60;
        float seconds = time % 60;
        float hundredths = (time * 100) % 100;

        return string.Format("{0:00}:{1:00}:{2:00}", Math.Floor(minutes), Math.Floor(seconds), Math.Floor(hundredths));
    }

    /// <summary>
    /// First step of the replay chain: fades the overlay from clear to opaque and hands over to
    /// ActiveSecondHalfReplayingEffect when the tween ends.
    /// </summary>
    private void ActiveFirstHalfReplayingEffect()
    {
        fadeImage.SetActive(true);
        fadeImage.GetComponent<TweenAlpha>().enabled = true;
        fadeImage.GetComponent<TweenAlpha>().ResetToBeginning();
        fadeImage.GetComponent<TweenAlpha>().from = 0f;
        fadeImage.GetComponent<TweenAlpha>().to = 1f;
        fadeImage.GetComponent<TweenAlpha>().PlayForward();
        fadeImage.GetComponent<TweenAlpha>().SetOnFinished(ActiveSecondHalfReplayingEffect);
    }

    /// <summary>
    /// Runs at full opacity, so the state change and time reset happen out of sight. It removes
    /// itself as the finish callback so the fade-out's end runs CompleteReplayingEffect and does
    /// not repeat this step.
    /// </summary>
    private void ActiveSecondHalfReplayingEffect()
    {
        LevelStates.State = LevelState.ND_HALF_REPLAYING;

        fadeImage.GetComponent<TweenAlpha>().enabled = true;
        fadeImage.GetComponent<TweenAlpha>().ResetToBeginning();
        fadeImage.GetComponent<TweenAlpha>().from = 1f;
        fadeImage.GetComponent<TweenAlpha>().to = 0f;
        fadeImage.GetComponent<TweenAlpha>().PlayForward();
        fadeImage.GetComponent<TweenAlpha>().RemoveOnFinished(new EventDelegate(ActiveSecondHalfReplayingEffect));
        fadeImage.GetComponent<TweenAlpha>().SetOnFinished(CompleteReplayingEffect);

        ResetUI();
    }


    /// <summary>
    /// Last step of the replay chain: restores normal time, clears the pause flag and death count,
    /// returns to PLAYING and turns the fade overlay off again.
    /// </summary>
    private void CompleteReplayingEffect()
    {
        Time.timeScale = 1f;
        _isPausing = false;

        _deathNumber = 0;

        LevelStates.State = LevelState.PLAYING;

        fadeImage.SetActive(false);
        fadeImage.GetComponent<TweenAlpha>().RemoveOnFinished(new EventDelegate(CompleteReplayingEffect));
        fadeImage.GetComponent<TweenAlpha>().enabled = false;
    }

    private void ResetUI()
    {
        _playingTime = 0f;
    }

    /// <summary>
    /// Runs once per completion from the COMPLETED branch. It banks the run's coins, updates the
    /// best time, writes the result labels, unlocks the next level, picks the rank and its extra
    /// coins, and raises the new-record event.
    /// </summary>
    private IEnumerator IESaveFinalResult()
    {
        hightLightRanks[0].SetActive(false);
        hightLightRanks[1].SetActive(false);
        hightLightRanks[2].SetActive(false);


        // Save coin in local device
        SavedData.totalCoin += _levelCoin;

        // The flag is read before being cleared because the coin percentage below still needs it.
        bool x2CoinDrop = SavedData.x2CoinDrop;
        SavedData.x2CoinDrop = false;

        // Wait totalCoin saved
        yield return null;

        // Check whether the user has enough money to buy item or not
        NB_Singleton<ShopManager>.Instance.ShowHintOnButton();

        bool isNewRecord = false;

        // Save level data
        float bestTime = SavedData.recordTime;

        // A stored time of zero counts as no record, so the first finish always sets one.
        if (_playingTime < bestTime || bestTime == 0)
        {
            bestTime = _playingTime;
            SavedData.recordTime = bestTime;
            SavedData.totaRespawnsInCurrentLevel = _deathNumber;

            isNewRecord = true;
        }

        // Show result
        currentTimeLabel2.text = "Time: " + FormatTime(_playingTime);
        // Reports respawns counted during this run.
        levelDeathLabel.text = "Death: " + _deathNumber;

        // Coins taken as a share of the coins available: with 10 droppable and 12 fixed coins, no
        // doubling, the base is 10 × 0.8 + 12 = 20, so 15 coins give 75%. With doubling the base
        // is 10 × 2 × 0.8 = 16. The label caps the value at 100.
        float coinPercent = (int)_levelCoin 
            / (x2CoinDrop ? NB_Singleton<ObjectGenerator>.Instance.GetDropAbleCoinNumber() * 2 * 0.8f 
                                    : NB_Singleton<ObjectGenerator>.Instance.GetDropAbleCoinNumber()       * 0.8f + 
                                      NB_Singleton<ObjectGenerator>.Instance.GetPureCoinNumber()) * 100;
        
        SavedData.x2CoinDrop = false;
        levelCoinLabel.text = "Coin: " + _levelCoin + " (" + Math.Round(coinPercent > 100 ? 100 : coinPercent, 0) + "%)";

        if (!_isLastLevel)
        {
            SavedData.AddLevelUnlocked(_nextLevelID);
        }
        SavedData.AddLevelPassed(SceneManager.GetActiveScene().name);
        // get the rank
        if (_playingTime < _currentLevel.goldRank)
        {
            // Strictly below the gold time means three stars and 75 extra coins. Silver gives two
            // stars and 50, bronze one star and BONUS_COIN; the rank is stored only when the time
            // is also a new record.
            hightLightRanks[0].SetActive(true);
            hightLightRanks[0].GetComponent<UITweenController>().PlayForwardManually(() =>
            {
                hightLightResult.SetActive(true);

                StartCoroutine(IESetCurrentRankSprites(3));
            });
            if (isNewRecord)
            {
                SavedData.rankOfCurrentLevel = 1;
            }

            // get extra coin
            SavedData.totalCoin += 75;
        }
        else if (_playingTime < _currentLevel.silverRank)
        {
            hightLightRanks[1].SetActive(true);
            hightLightRanks[1].GetComponent<UITweenController>().PlayForwardManually(() =>
            {
                hightLightResult.SetActive(true);
                StartCoroutine(IESetCurrentRankSprites(2));
            });
            if (isNewRecord)
            {
                SavedData.rankOfCurrentLevel = 2;
            }

            // get extra coin
            SavedData.totalCoin += 50;
        }
        else if (_playingTime < _currentLevel.bronzeRank)
        {
            hightLightRanks[2].SetActive(true);
            hightLightRanks[2].GetComponent<UITweenController>().PlayForwardManually(() =>
            {
                hightLightResult.SetActive(true);
                StartCoroutine(IESetCurrentRankSprites(1));
            });
            if (isNewRecord)
            {
                SavedData.rankOfCurrentLevel = 3;
            }

            // get extra coin
            SavedData.totalCoin += BONUS_COIN;
        }
        else
        {
            StartCoroutine(IESetCurrentRankSprites(0));
        }

        if (isNewRecord || !SavedData.submitedNewRecord)
        {
            PlayerHadNewRecordEventArgs eventArgs = new PlayerHadNewRecordEventArgs();
            eventArgs.newRecord = _playingTime;
            EVENT.EventPlayerHadNewRecord(this, eventArgs);
        }
        // Saving is requested after all SavedData changes above, including the rank bonus.
        GameSparksController.SaveCurrentUserData(0);
    }

    
    /// <summary>
    /// Clears all three stars, then turns on the first `rank` of them one at a time, waiting for
    /// each star's tween to finish. The bonus label rises by BONUS_COIN per star; rank 3 shows +25,
    /// +50, then +75, the same sum as the gold reward.
    /// </summary>
    private IEnumerator IESetCurrentRankSprites(int rank)
    {
        _totalBonus = 0;
        for (int i = 0; i < 3; i++)
        {
            currentRankImages[i].SetActive(false);
            currentRankParticles[i].gameObject.SetActive(false);
        }
        bonusLabel.text = string.Empty;

        for (int i = 0; i < 3; i++)
        {
            if (i < rank)
            {
                currentRankImages[i].SetActive(true);
                currentRankParticles[i].gameObject.SetActive(true);
                currentRankParticles[i].Play(false);
                bool isWaiting = true;
                
                NB_Singleton<SFXManager>.Instance.PlayRankBreakSFX();

                bonusWidget.SetActive(true);

                bonusWidget.GetComponent<UITweenController>().PlayForwardManually(() =>
                {
                    
                });

                // set bonus
                _totalBonus += BONUS_COIN;
                // The label shows the running total, not the single step.
                bonusLabel.text = "+" + _totalBonus;

                // show rank
                currentRankImages[i].GetComponent<UITweenController>().PlayForwardManually(() =>
                {
                    isWaiting = false;
                });
                yield return new WaitUntil(() => !isWaiting);
            }
            else
            {
                currentRankImages[i].SetActive(false);
                currentRankParticles[i].Clear(false);
            }
            for (int j = 0; j < currentRankParticles.Length; j++)
            {
                currentRankParticles[i].Clear(false);
            }
        }
    }

    /// <summary>
    /// Find the current level and the next level to load
    /// </summary>
    private void PreLoadLevelData()
    {
        // Get current level data
        List<WorldEntity> worlds = LevelData.WORLDS;
        // Scans the worlds in order and stops at the first level whose levelID equals the active
        // scene name; levelIndex keeps that position for the next-level lookup below.
        WorldEntity w = new WorldEntity();
        int levelIndex = -1;
        for (int i = 0; i < worlds.Count; i++)
        {
            levelIndex = worlds[i].levels.FindIndex(m => m.levelID == SceneManager.GetActiveScene().name);
            if (levelIndex != -1)
            {
                w = worlds[i];
                _currentLevel = worlds[i].levels[levelIndex];
                break;
            }
        }

        if (_currentLevel == null || w == null)
        {
            return;
        }

        // If it is the end level of each world, don't load next level
        if (levelIndex == w.levels.Count - 1)
        {
            // The last level of a world has no next level to unlock, and NextLevel_Clicked sends
            // the player home instead.
            _isLastLevel = true;
        }
        else
        {
            _nextLevelID = w.levels[levelIndex + 1].levelID;
        }
    }

    /// <summary>
    /// Even completion counts show the video ad, and other counts reach the interstitial branch.
    /// </summary>
    private void ShowingFullScreenAd()
    {
        if (SavedData.countCompletion % 2 == 0)
        {
            NB_Singleton<AdsService>.Instance.ShowUnityVideoAd();
        }
        else if (SavedData.countCompletion % 1 == 0)
        {
            NB_Singleton<AdsService>.Instance.ShowAdmobInterstial();
        }
    }

    /// <summary>
    /// HideObjectWhenPausing and DisplayObjectsWhenPlaying switch every hidenObjects entry
    /// together; PAUSING and PLAYING call them.
    /// </summary>
    private void HideObjectWhenPausing()
    {
        for (int i = 0; i < hidenObjects.Length; i++)
        {
            hidenObjects[i].SetActive(false);
        }
    }

    private void DisplayObjectsWhenPlaying()
    {
        for (int i = 0; i < hidenObjects.Length; i++)
        {
            hidenObjects[i].SetActive(true);
        }
    }

    /// <summary>
    /// Hides and refreshes the banner, waits one frame, then shows the loading panel and announces
    /// the scene name before starting the async load. It yields each frame until the load reports
    /// done.
    /// </summary>
    private IEnumerator IELoadLevelAsync(string levelName)
    {
        if (NB_Singleton<AdsService>.Instance != null && AdsService.banner != null)
        {
            AdsService.banner.Hide();
            AdsService.banner.Refresh();
        }

        yield return null;

        loadingPanel.SetActive(true);
        EVENT.EventSceneLoaded(levelName);
        // LoadSceneAsync replaces the current scene, so this object and its handlers are destroyed
        // once the new scene activates.
        AsyncOperation ao = SceneManager.LoadSceneAsync(levelName);
        ao.allowSceneActivation = true;

        while (!ao.isDone)
        {
            yield return null;
        }
    }
    #endregion

    #region Event Methods

    #region For UI
    /// <summary>
    /// Shows keys collected over total: 5 keys with 2 remaining shows "3/5".
    /// </summary>
    private void EVENT_OnKeyNumberChanged(object sender, KeyNumberChangedEventArgs e)
    {
        keyNumberLabel.text = (e.keyList.Count - e.remainNumber).ToString() + "/" + e.keyList.Count;
    }

    private void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
    {
        switch (e.characterState)
        {
            case CharacterState.ALIVE:
                break;
            case CharacterState.DEAD:
                break;
            // Only the respawn state is counted, so one death is counted once, however long the
            // character stays dead.
            case CharacterState.REPSAWN:
                _deathNumber++;
                break;
        }
    }

    private void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        OnLevelStateChanged(e.levelState);
    }

    /// <summary>
    /// Called both from the event and directly after the opening cutscene; each case sets which
    /// panels are visible for that state.
    /// </summary>
    private void OnLevelStateChanged(LevelState levelState)
    {
        switch (levelState)
        {
            case LevelState.INITIALIZATION:
                playingUI.SetActive(false);
                pausingUI.SetActive(false);
                mapPanel.SetActive(false);
                completedLevelUI.SetActive(false);
                break;
            case LevelState.PLAYING:
                playingUI.SetActive(true);
                pausingUI.SetActive(false);
                mapPanel.SetActive(false);
                completedLevelUI.SetActive(false);

                DisplayObjectsWhenPlaying();
                break;
            case LevelState.PAUSING:
                pausingUI.SetActive(true);
                mapPanel.SetActive(true);
                completedLevelUI.SetActive(false);

                currentTimeLabel.text = FormatTime(_playingTime);
                pausingUI.GetComponent<TweenPosition>().ResetToBeginning();
                pausingUI.GetComponent<TweenPosition>().PlayForward();
                HideObjectWhenPausing();
                break;
            // The coroutine runs up to its first yield at once, so the coins are banked before the
            // completed panel is switched on.
            case LevelState.COMPLETED:
                playingUI.SetActive(false);
                pausingUI.SetActive(false);
                mapPanel.SetActive(false);

                StartCoroutine(IESaveFinalResult());
                completedLevelUI.SetActive(true);
                break;
            // Starts the fade chain and clears the stars and bonus text left by the completed
            // screen.
            case LevelState.ST_HALF_REPLAYING:
                playingUI.SetActive(false);
                pausingUI.SetActive(false);
                mapPanel.SetActive(false);
                completedLevelUI.SetActive(false);

                ActiveFirstHalfReplayingEffect();
                for (int i = 0; i < 3; i++)
                {
                    currentRankImages[i].SetActive(false);
                    currentRankParticles[i].gameObject.SetActive(false);
                }
                bonusLabel.text = string.Empty;
                break;
            // Coins from the abandoned run are dropped here because they were never added to
            // SavedData.totalCoin.
            case LevelState.ND_HALF_REPLAYING:
                System.GC.Collect();

                _levelCoin = 0;
                totalCoinLabel.text = (SavedData.totalCoin + _levelCoin).ToString();

                playingUI.SetActive(true);
                mapPanel.SetActive(false);
                pausingUI.SetActive(false);
                completedLevelUI.SetActive(false);
                break;
        }
    }

    private void OnEnteredNextLevelDoor()
    {
        LevelStates.State = LevelState.COMPLETED;
        // The completion count feeds the even/odd choice in ShowingFullScreenAd.
        SavedData.countCompletion++;
    }

    private void OnExitTheFinalDoor()
    {
        LevelStates.State = LevelState.COMPLETED;
        _isEnding = true;
        nextLevelLabel.text = "Go to end";
    }

    private void EVENT_OnTakingCoin(int quantity)
    {
        _levelCoin += quantity;
        totalCoinLabel.text = (SavedData.totalCoin + _levelCoin).ToString();

        NB_Singleton<SFXManager>.Instance.PlayCoinSFXClip();
    }

    /// <summary>
    /// Slots at or past maxHeal are hidden, slots below heal are full, the rest are empty: with
    /// heal 2, maxHeal 4 and five sprites, slots 0 and 1 are full, 2 and 3 empty and 4 hidden.
    /// </summary>
    private void EVENT_OnCharacterHPChanged(int heal, int maxHeal)
    {
        for (int i = 0; i < heartSprites.Length; i++)
        {
            if (i >= maxHeal)
            {
                heartSprites[i].gameObject.SetActive(false);
            }
            else if (i < heal)
            {
                heartSprites[i].gameObject.SetActive(true);
                heartSprites[i].spriteName = fullHearSprite;
            }
            else
            {
                heartSprites[i].gameObject.SetActive(true);
                heartSprites[i].spriteName = emptyHeartSprite;
            }
        }
    }

    /// <summary>
    /// Freezes the game while the flash plays, passing the TweenAlpha duration to the tween
    /// controller, and restores normal speed from the finish callback.
    /// </summary>
    private void EVENT_OnActiveFlashBang()
    {
        Time.timeScale = 0f;
        flashBang.GetComponent<UITweenController>().PlayForwardManually(() =>
        {
            Time.timeScale = 1f;
        }, flashBang.GetComponent<TweenAlpha>().duration, false);
    }
    #endregion

    #endregion
}
