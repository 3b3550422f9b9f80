/*
 * Wraps the GameSparks client calls the game makes as static methods: registration, player and
 * device sign-in, saving and loading progress, record submission, leaderboards, display name,
 * password change, purchase logging and server default settings. Each method builds a request and
 * sends it. When the response arrives, its callback packs the outcome into a GSResult, with
 * isSucessed and a message that carries the server's error JSON on failure. Results reach callers
 * either through the public static events or through a callback argument. Outgoing values are read
 * from the static SavedData and DefaultSetting classes, and several responses write back into
 * them, notably the cheating flag, the temp counters and the ad and cost settings.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Core;
using System;
using GameSparks.Api.Responses;

public class GameSparksController
{

    /// <summary>
    /// Cached copy of the last loaded player data. Each successful LoadCurrentPlayerData replaces
    /// it with a new instance, and that same instance is handed to listeners.
    /// </summary>
    private static UserData userData = new UserData();

    /// <summary>
    /// Every event starts with an empty delegate, so raising it never meets a null invocation list
    /// when nobody has subscribed. This one is raised by the two-argument AuthorizePlayer and also
    /// by AuthenticateDevice on success. On an authentication failure it carries an empty user id.
    /// </summary>
    public static event Action<GSResult, string> ActionAuthorizedPlayer = delegate { };
    public static event Action<GSResult, List<RecordEntity>> ActionLoadedGlobalLeaderboard = delegate { };
    public static event Action<GSResult, List<RecordEntity>> ActionLoadedAroundLeaderboard = delegate { };
    /// <summary>
    /// Raised on both success and failure of device authentication, unlike ActionAuthorizedPlayer,
    /// which the device path raises only on success.
    /// </summary>
    public static event Action<GSResult> ActionAuthorizedDevice = delegate { };
    /// <summary>
    /// Carries back the username and password that were passed in, on both outcomes, so a listener
    /// has them at hand without storing them itself.
    /// </summary>
    public static event Action<GSResult, string, string> ActionRegisteredUser = delegate { };
    public static event Action<GSResult> ActionSavedUserData = delegate { };
    public static event Action<GSResult, UserData> ActionLoadedUserData = delegate { };
    public static event Action<GSResult> ActionSubmitedRecord = delegate { };
    public static event Action<GSResult, string> ActionSavedCurrentUserDisplayName = delegate { };
    public static event Action<GSResult, string> ActionLoadedCurrentUserDisplayName = delegate { };
    /// <summary>
    /// Carries no result. LoadDefaultSettings raises it only when the response succeeds and
    /// contains a defaultSettings block; in every other case it stays silent.
    /// </summary>
    public static event Action OnDefaultSettingLoaded = delegate() { };

    /// <summary>
    /// The three setters fill the registration request in one chain. The outcome is reported only
    /// through ActionRegisteredUser.
    /// </summary>
    public static void RegisterPlayer(string displayName, string username, string password)
    {
        new RegistrationRequest().SetDisplayName(displayName)
                                 .SetUserName(username)
                                 .SetPassword(password)
                                 .Send((response) =>
        {
            if (!response.HasErrors)
            {
                // The success message uses the display name returned in the response, not the
                // username that was sent.
                ActionRegisteredUser(new GSResult { isSucessed = true, message = "Player registered with username: " + response.DisplayName }, username, password);
            }
            else
            {
                ActionRegisteredUser(new GSResult { isSucessed = false, message = "Error Registering Player... \n " + response.Errors.JSON.ToString() }, username, password);
            }
        });
    }

    /// <summary>
    /// The queue wait and the response wait are each capped at 6 seconds. On failure the listener
    /// gets an empty user id, so an empty string can be read as "not signed in".
    /// </summary>
    public static void AuthorizePlayer(string username, string password)
    {
        new AuthenticationRequest().SetUserName(username)
                                    .SetPassword(password)
                                    .SetMaxQueueTimeInSeconds(6)
                                    .SetMaxResponseTimeInSeconds(6)
                                    .Send((response) =>
        {
            if (!response.HasErrors)
            {
                ActionAuthorizedPlayer(new GSResult { isSucessed = true, message = "Player Authenticated with username: " + response.JSONString }, response.UserId);
            }
            else
            {
                ActionAuthorizedPlayer(new GSResult { isSucessed = false, message = "Error Authenticating Player... \n " + response.Errors.JSON.ToString() }, string.Empty);
            }
        });
    }

    /// <summary>
    /// Same request and the same 6-second limits as the two-argument overload, but the result goes
    /// only to OnFinish. The static event is not raised.
    /// </summary>
    public static void AuthorizePlayer(string username, string password, Action<GSResult, string> OnFinish)
    {
        new AuthenticationRequest().SetUserName(username)
                                    .SetPassword(password)
                                    .SetMaxQueueTimeInSeconds(6)
                                    .SetMaxResponseTimeInSeconds(6)
                                    .Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnFinish(new GSResult { isSucessed = true, message = "Player Authenticated with username: " + response.JSONString }, response.UserId);
            }
            else
            {
                OnFinish(new GSResult { isSucessed = false, message = "Error Authenticating Player... \n " + response.Errors.JSON.ToString() }, string.Empty);
            }
        });
    }

    /// <summary>
    /// This overload is told apart from the others by its parameter order, with the callback in the
    /// middle. It sets no time limits and passes back only a message string, with no user id and no
    /// GSResult.
    /// </summary>
    public static void AuthorizePlayer(string username, Action<string> onFinish, string password)
    {
        new AuthenticationRequest().SetUserName(username).SetPassword(password).Send((response) =>
        {
            if (!response.HasErrors)
            {
                onFinish("Player Authenticated with username: " + response.JSONString);
            }
            else
            {
                onFinish("Error Authenticating Player... \n " + response.Errors.JSON.ToString());
            }
        });

    }

    /// <summary>
    /// Device sign-in always uses the display name "Anonymous".
    /// </summary>
    public static void AuthenticateDevice()
    {
        new DeviceAuthenticationRequest().SetDisplayName("Anonymous").Send((response) =>
        {
            if (!response.HasErrors)
            {
                // On success both events fire, so code that listens only for player authorization
                // also reacts to a device sign-in and receives its user id.
                ActionAuthorizedDevice(new GSResult { isSucessed = true, message = "Device Authenticated" });
                ActionAuthorizedPlayer(new GSResult { isSucessed = true, message = "Device Authenticated" }, response.UserId);
            }
            else
            {
                ActionAuthorizedDevice(new GSResult { isSucessed = false, message = "Error Authenticating Device..." + response.Errors.JSON.ToString() });
            }
        });
    }

    /// <summary>
    /// clone defaults to 0 and is sent unchanged as CLONE. The optional success callback runs only
    /// when the save succeeds, right after ActionSavedUserData.
    /// </summary>
    public static void SaveCurrentUserData(byte clone = 0, Action success = null)
    {
        GSRequestData recordData = new GSRequestData();

        List<string> idRecords = SavedData.levelsPassed;
        // Builds a map from each passed level id to its time record. For example, passed levels A
        // and B become {A: timeA, B: timeB}. An empty levelsPassed gives an empty RECORDS object.
        for (int i = 0; i < idRecords.Count; i++)
        {
            float recordValue = SavedData.GetTimeRecordByLevelId(idRecords[i]);
            recordData.Add(idRecords[i], recordValue);
        }

        // Groups the tutorial flag, the chest count and the client's DefaultSetting.currentVersion
        // under one EVENT_DATA attribute.
        GSRequestData eventData = new GSRequestData();
        eventData.Add("tutorial", SavedData.tutorial);
        eventData.AddNumber("totalChest", SavedData.totalChests);
        eventData.AddNumber("version", DefaultSetting.currentVersion);


        // The attribute names here are the keys the server event SAVE_CURRENT_PLAYER_DATA
        // receives. Renaming one changes what the server sees.
        new LogEventRequest().SetEventKey("SAVE_CURRENT_PLAYER_DATA")
                              .SetEventAttribute("UNLOCKED_LEVELS", SavedData.levelsUnlocked)
                              .SetEventAttribute("UNLOCKED_WORLDS", SavedData.worldsUnlocked)
                              .SetEventAttribute("TOTAL_DEATH", SavedData.totalRespawns)
                              .SetEventAttribute("TOTAL_TIME", SavedData.totalRecordTime)
                              .SetEventAttribute("PASSED_LEVELS", SavedData.levelsPassed)
                              .SetEventAttribute("UNLOCKED_WEAPONS", SavedData.projectiles)
                              .SetEventAttribute("MAX_HEALTH", SavedData.healthPointLevel)
                              .SetEventAttribute("KEY_FINDER_LEVEL", SavedData.keyFinderLevel)
                              .SetEventAttribute("CLONE", clone)
                              .SetEventAttribute("GOLD", SavedData.totalCoin)
                              .SetEventAttribute("TOTAL_ROULLETE", SavedData.totalRoullete)
                              .SetEventAttribute("RECORDS", recordData)
                              .SetEventAttribute("EVENT_DATA", eventData)
                              .Send((response) =>
        {
            if (!response.HasErrors)
            {
                // Listeners hear about the save before the cheat flag is read and before the temp
                // counters are cleared. A handler that reads SavedData at this point still sees
                // the old temp values.
                ActionSavedUserData(new GSResult { isSucessed = true, message = "User data have been saved" });
                if (success != null)
                {
                    success();
                }

                // When the response has no "cheater" key, isCheating keeps its previous value.
                // Both load methods instead reset it to false in that case.
                GSData scriptData = response.ScriptData;
                if (scriptData.ContainsKey("cheater"))
                {
                    SavedData.isCheating = scriptData.GetBoolean("cheater").Value;
                }
                if (SavedData.isCheating)
                {
                    Debug.Log("*** Cheating detected");
                }
                // Reset temp value
                SavedData.healthPointLevelTemp = 0;
                // After a confirmed save, all four temp counters are zeroed together.
                SavedData.keyFinderLevelTemp = 0;
                SavedData.totalCoinTemp = 0;
                SavedData.totalRoulleteTemp = 0;
            }
            else
            {
                // On failure each temp counter takes the matching current total that was just
                // sent, instead of being cleared.
                ActionSavedUserData(new GSResult { isSucessed = false, message = "Error: Saving player data fail" + response.Errors.JSON.ToString() });
                // Update temp value;
                SavedData.healthPointLevelTemp = SavedData.healthPointLevel;
                SavedData.keyFinderLevelTemp = SavedData.keyFinderLevel;
                SavedData.totalCoinTemp = SavedData.totalCoin;
                SavedData.totalRoulleteTemp = SavedData.totalRoullete;
            }
        });
    }

    /// <summary>
    /// Requests LOAD_CURRENT_PLAYER_DATA and expects the player record under the GS_Player_Data key
    /// of ScriptData. Every outcome goes to onFinish; ActionLoadedUserData is not raised.
    /// </summary>
    public static void LoadCurrentPlayerData(Action<GSResult, UserData> onFinish)
    {

        new LogEventRequest().SetEventKey("LOAD_CURRENT_PLAYER_DATA").Send((response) =>
        {
            if (!response.HasErrors)
            {
                // If the server returns no GS_Player_Data, the result is a failure with null user
                // data, even though the request itself succeeded.
                GSData scriptData = response.ScriptData.GetGSData("GS_Player_Data");
                if (scriptData != null)
                {

                    // Builds a fresh UserData and overwrites the cached one. userName is always
                    // left empty here. clone goes through Convert.ToByte, so a stored value
                    // outside 0 to 255 throws instead of loading.
                    userData = new UserData()
                    {
                        playerID = scriptData.GetString("playerID"),
                        userName = string.Empty,
                        passedLevels = scriptData.GetGSData("passedLevels"),
                        unlockedLevels = scriptData.GetGSData("unlockedLevels"),
                        unlockedWorlds = scriptData.GetGSData("unlockedWorlds"),
                        totalDeath = Convert.ToInt32(scriptData.GetInt("totalDeath")),
                        totalTime = Convert.ToDouble(scriptData.GetDouble("totalTime")),
                        unlockedWeapons = scriptData.GetGSData("unlockedWeapons"),
                        healthPointLevel = Convert.ToInt32(scriptData.GetInt("healthPointLevel")),
                        keyFinderLevel = Convert.ToInt32(scriptData.GetInt("keyFinderLevel")),
                        clone = Convert.ToByte(scriptData.GetInt("clone")),
                        gold = Convert.ToInt32(scriptData.GetInt("gold")),
                        totalRoullete = Convert.ToInt32(scriptData.GetInt("totalRoullete")),
                        records = scriptData.GetGSData("records"),
                    };
                    // A missing "cheater" key clears the flag, so a record without it always
                    // counts as not cheating.
                    if (scriptData.ContainsKey("cheater"))
                    {
                        SavedData.isCheating = scriptData.GetBoolean("cheater").Value;
                    }
                    else
                    {
                        SavedData.isCheating = false;
                    }

                    if (SavedData.isCheating)
                    {
                        Debug.Log("*** Cheating detected");
                    }
                    // Builds a readable multi-line summary. string.Format joins the twelve parts
                    // with spaces, and each part after the first begins with a newline, so lines
                    // end with a trailing space. Collections that came back null show as empty
                    // text.
                    string message = string.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}",
                        "UserID: " + userData.playerID,
                        "\nWorlds Unlocked: " + (userData.unlockedWorlds != null ? userData.unlockedWorlds.JSON.ToString() : string.Empty),
                        "\nLevels Unlocked: " + (userData.unlockedLevels != null ? userData.unlockedLevels.JSON.ToString() : string.Empty),
                        "\nLevels Passed: " + (userData.passedLevels != null ? userData.passedLevels.JSON.ToString() : string.Empty),
                        "\nTotal Time: " + userData.totalTime,
                        "\nTotal Deaths: " + userData.totalDeath,
                        "\nWeapons Unlocked: " + (userData.unlockedWeapons != null ? userData.unlockedWeapons.JSON.ToString() : string.Empty),
                        "\nHP LEVEL: " + userData.healthPointLevel,
                        "\nKey Finder Level: " + userData.keyFinderLevel,
                        "\nClone: " + userData.clone,
                        "\nGold: " + userData.gold,
                        "\ntotalRoullete: " + userData.totalRoullete);

                    // The same userData instance that is now cached is passed to the callback.
                    onFinish(new GSResult { isSucessed = true, message = message }, userData);
                }
                else
                {
                    onFinish(new GSResult { isSucessed = false, message = "User is invalid: User data is null" }, null);
                }
            }
            else
            {
                onFinish(new GSResult { isSucessed = false, message = "Error: Loading player data fail" + response.Errors.JSON.ToString() }, null);
            }
        });
    }

    /// <summary>
    /// Load current user data and wait for detected cheat
    /// </summary>
    public static void LoadCurrentPlayerData()
    {
        // Parses the response the same way as the callback overload, but reports through
        // ActionLoadedUserData. On success the message is empty rather than a summary.
        new LogEventRequest().SetEventKey("LOAD_CURRENT_PLAYER_DATA").Send((response) =>
        {
            if (!response.HasErrors)
            {
                GSData scriptData = response.ScriptData.GetGSData("GS_Player_Data");
                if (scriptData != null)
                {

                    userData = new UserData()
                    {
                        playerID = scriptData.GetString("playerID"),
                        userName = string.Empty,
                        passedLevels = scriptData.GetGSData("passedLevels"),
                        unlockedLevels = scriptData.GetGSData("unlockedLevels"),
                        unlockedWorlds = scriptData.GetGSData("unlockedWorlds"),
                        totalDeath = Convert.ToInt32(scriptData.GetInt("totalDeath")),
                        totalTime = Convert.ToDouble(scriptData.GetDouble("totalTime")),
                        unlockedWeapons = scriptData.GetGSData("unlockedWeapons"),
                        healthPointLevel = Convert.ToInt32(scriptData.GetInt("healthPointLevel")),
                        keyFinderLevel = Convert.ToInt32(scriptData.GetInt("keyFinderLevel")),
                        clone = Convert.ToByte(scriptData.GetInt("clone")),
                        gold = Convert.ToInt32(scriptData.GetInt("gold")),
                        totalRoullete = Convert.ToInt32(scriptData.GetInt("totalRoullete")),
                        records = scriptData.GetGSData("records"),
                    };
                    // As in the other load method, a missing "cheater" key resets the flag to
                    // false.
                    if (scriptData.ContainsKey("cheater"))
                    {
                        SavedData.isCheating = scriptData.GetBoolean("cheater").Value;
                    }
                    else
                    {
                        SavedData.isCheating = false;
                    }

                    if (SavedData.isCheating)
                    {
                        Debug.Log("*** Cheating detected");
                    }
                    ActionLoadedUserData(new GSResult { isSucessed = true, message = string.Empty }, userData);
                }
                else
                {
                    ActionLoadedUserData(new GSResult { isSucessed = false, message = "User is invalid: User data is null" }, null);
                }
            }
            else
            {
                ActionLoadedUserData(new GSResult { isSucessed = false, message = "Error: Loading player data fail" + response.Errors.JSON.ToString() }, null);
            }
        });
    }

    /// <summary>
    /// Reports the passed-level count and the average time per level. The server event
    /// SUBMIT_RECORD stores them as the leaderboard fields.
    /// </summary>
    public static void SubmitRecord()
    {
        // Report record
        int totalPassedLevelCount = SavedData.levelsPassed.Count;
        // Integer division drops the fraction. For example, a total of 125 over 4 levels gives 31.
        // With no passed levels the average is 0, so there is no division by zero.
        long averageTime = totalPassedLevelCount > 0 ? SavedData.totalRecordTime / totalPassedLevelCount : 0;
        new LogEventRequest().SetEventKey("SUBMIT_RECORD")
                             .SetEventAttribute("TOTAL_PASSED_LEVELS", totalPassedLevelCount)
                             .SetEventAttribute("AVERAGE_TIME", averageTime)
                             .Send((response) =>
        {
            if (!response.HasErrors)
            {
                ActionSubmitedRecord(new GSResult { isSucessed = true, message = "Record posted" });
            }
            else
            {
                ActionSubmitedRecord(new GSResult { isSucessed = false, message = "Error: Posting score fail " + response.Errors.JSON.ToString() });
            }
        });
    }

    /// <summary>
    /// Load Global leaderboard. Maximum 50 entries
    /// </summary>
    public static void LoadGlobalLeaderboard(Action<bool, List<RecordEntity>> action)
    {
        List<RecordEntity> scoreList = new List<RecordEntity>();
        // Asks RECORD_LEADERBOARD for its top 50 entries. Each entry's TOTAL_PASSED_LEVELS and
        // AVERAGE_TIME are the same attributes that SubmitRecord sends.
        new LeaderboardDataRequest().SetLeaderboardShortCode("RECORD_LEADERBOARD").SetEntryCount(50)
                                   .Send((response) =>
        {
            if (!response.HasErrors)
            {
                foreach (LeaderboardDataResponse._LeaderboardData entry in response.Data)
                {
                    // Rank is narrowed to short, and the level count later goes through
                    // Convert.ToInt16, so values beyond 32767 do not fit.
                    short rank = (short)entry.Rank;
                    string userId = entry.UserId;
                    string userName = entry.UserName;
                    // Both attributes are turned into text and then parsed with Convert. This
                    // works whatever numeric type the JSON value arrives as.
                    string totalPassedLevels = entry.JSONData["TOTAL_PASSED_LEVELS"].ToString();
                    string averageTime = entry.JSONData["AVERAGE_TIME"].ToString();
                    scoreList.Add(new RecordEntity()
                    {
                        userId = userId,
                        rank = rank,
                        displayName = userName,
                        levelsPassedNumber = Convert.ToInt16(totalPassedLevels),
                        averageTime = Convert.ToDouble(averageTime)
                    });
                }
                // The list keeps the order of response.Data. This overload reports only through
                // its callback and does not raise ActionLoadedGlobalLeaderboard.
                action(true, scoreList);
            }
            else
            {
                Debug.Log("Error Retrieving Leaderboard Data..." + response.Errors.JSON.ToString());
                // On failure the callback gets null, not an empty list, so callers must check the
                // flag before using the list.
                action(false, null);
            }
        });
    }

    /// <summary>
    /// Same 50-entry query and the same parsing as the callback overload. The result goes to
    /// ActionLoadedGlobalLeaderboard with a message that counts the entries received.
    /// </summary>
    public static void LoadGlobalLeaderboard()
    {
        List<RecordEntity> scoreList = new List<RecordEntity>();
        new LeaderboardDataRequest().SetLeaderboardShortCode("RECORD_LEADERBOARD").SetEntryCount(50)
                                   .Send((response) =>
        {
            if (!response.HasErrors)
            {
                string message = string.Empty;
                Debug.Log("Received Global leaderboard data sucessfully. ");
                foreach (LeaderboardDataResponse._LeaderboardData entry in response.Data)
                {
                    short rank = (short)entry.Rank;
                    string userId = entry.UserId;
                    string userName = entry.UserName;
                    string totalPassedLevels = entry.JSONData["TOTAL_PASSED_LEVELS"].ToString();
                    string averageTime = entry.JSONData["AVERAGE_TIME"].ToString();
                    scoreList.Add(new RecordEntity()
                    {
                        userId = userId,
                        rank = rank,
                        displayName = userName,
                        levelsPassedNumber = Convert.ToInt16(totalPassedLevels),
                        averageTime = Convert.ToDouble(averageTime)
                    });
                }
                message += "\nReceived " + scoreList.Count + " results around all";
                ActionLoadedGlobalLeaderboard(new GSResult { isSucessed = true, message = message }, scoreList);
            }
            else
            {
                // The failure path passes a null list to listeners.
                ActionLoadedGlobalLeaderboard(new GSResult { isSucessed = false, message = "Error Retrieving Global Leaderboard Data..." + response.Errors.JSON.ToString() }, null);
            }
        });
    }

    /// <summary>
    /// Load Around me leaderboard. Maximum 25 entries
    /// </summary>
    public static void LoadAroundLeaderboard()
    {
        List<RecordEntity> scoreList = new List<RecordEntity>();
        // AroundMeLeaderboardRequest returns up to 25 entries positioned around the signed-in
        // player. The entries are parsed the same way as in the global leaderboard.
        new AroundMeLeaderboardRequest().SetLeaderboardShortCode("RECORD_LEADERBOARD").SetEntryCount(25)
                                   .Send((response) =>
        {
            if (!response.HasErrors)
            {
                string message = string.Empty;
                Debug.Log("Received Around leaderboard data sucessfully. ");
                foreach (AroundMeLeaderboardResponse._LeaderboardData entry in response.Data)
                {
                    short rank = (short)entry.Rank;
                    string userId = entry.UserId;
                    string userName = entry.UserName;
                    string totalPassedLevels = entry.JSONData["TOTAL_PASSED_LEVELS"].ToString();
                    string averageTime = entry.JSONData["AVERAGE_TIME"].ToString();
                    scoreList.Add(new RecordEntity()
                    {
                        userId = userId,
                        rank = rank,
                        displayName = userName,
                        levelsPassedNumber = Convert.ToInt16(totalPassedLevels),
                        averageTime = Convert.ToDouble(averageTime)
                    });
                }
                // The count in the message lets a listener tell an empty result from a failure,
                // which carries a null list instead.
                message += "\nReceived " + scoreList.Count + " results around me";
                ActionLoadedAroundLeaderboard(new GSResult { isSucessed = true, message = message }, scoreList);
            }
            else
            {
                ActionLoadedAroundLeaderboard(new GSResult { isSucessed = false, message = "Error Retrieving Around Leaderboard Data..." + response.Errors.JSON.ToString() }, null);
            }
        });
    }

    public static void SaveCurrentPlayerDisplayName(string displayName)
    {
        // The requested name is passed back to listeners on both outcomes. On failure it is the
        // rejected name, not the stored one.
        new ChangeUserDetailsRequest().SetDisplayName(displayName)
                         .Send((response) =>
        {
            if (!response.HasErrors)
            {
                ActionSavedCurrentUserDisplayName(new GSResult { isSucessed = true, message = "Saved Display name successfully!" }, displayName);
            }
            else
            {
                ActionSavedCurrentUserDisplayName(new GSResult { isSucessed = false, message = "Error Updating User information Data..." + response.Errors.JSON.ToString() }, displayName);
            }
        });
    }

    public static void LoadCurrentPlayerDisplayName()
    {
        new AccountDetailsRequest().Send((response) =>
        {
            if (!response.HasErrors)
            {
                string displayName = string.Empty;
                try
                {
                    // Any exception while reading displayName from the account details leaves the
                    // name empty, and the result still counts as a success.
                    displayName = response.JSONData["displayName"].ToString();
                }
                catch (Exception)
                {
                    displayName = string.Empty;
                }
                ActionLoadedCurrentUserDisplayName(new GSResult { isSucessed = true, message = "Loaded Display Name successfully!" }, displayName);
            }
            else
            {
                // The request failed, so listeners get an empty name along with the server's error
                // JSON.
                ActionLoadedCurrentUserDisplayName(new GSResult { isSucessed = false, message = "Error Loading Account Detail..." + response.Errors.JSON.ToString() }, string.Empty);
            }
        });
    }

    /// <summary>
    /// The callback comes first, so that oldPassword can default to an empty string. That default
    /// is sent unchanged as OLD_PASSWORD.
    /// </summary>
    public static void ChangePassword(Action<GSResult> OnFinish, string newPassword, string oldPassword = "")
    {
        new LogEventRequest()
        .SetEventKey("CHANGE_PASSWORD")
        .SetEventAttribute("NEW_PASSWORD", newPassword)
        .SetEventAttribute("OLD_PASSWORD", oldPassword)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnFinish(new GSResult { isSucessed = true, message = "Changed password" });
            }
            else
            {
                OnFinish(new GSResult { isSucessed = false, message = "Changed password fail " + response.Errors.JSON.ToString() });
            }
        });
    }

    public static void SavePurchaseHistory(string productId, Action<GSResult> OnFinish)
    {
        // The product id and SavedData.serviceDisplayName travel together inside the single
        // EVENT_DATA attribute of SAVE_PURCHASE_HISTORY.
        GSRequestData eventData = new GSRequestData();
        eventData.Add("productId", productId);
        eventData.Add("subDisplayName", SavedData.serviceDisplayName);
        new LogEventRequest()
        .SetEventKey("SAVE_PURCHASE_HISTORY")
        .SetEventAttribute("EVENT_DATA", eventData)
        .Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnFinish(new GSResult { isSucessed = true, message = "Saved purchase history" });
            }
            else
            {
                OnFinish(new GSResult { isSucessed = true, message = "Saved purchase history fail " + response.Errors.JSON.ToString() });
            }
        });
    }

    public static void Disconnect()
    {
        // Only closes the connection. Saved profile fields such as the display name are left as
        // they are.
        GS.Disconnect();

    }

    public static void Reset()
    {
        // Disconnects first, then resets the GameSparks client and clears the locally saved
        // display name.
        GS.Disconnect();
        GS.Reset();
        SavedData.displayName = string.Empty;
    }

    /// <summary>
    /// Loads server-controlled settings into DefaultSetting. A failed request, or a response
    /// without a defaultSettings block, changes nothing and raises no event.
    /// </summary>
    public static void LoadDefaultSettings()
    {
        new LogEventRequest()
      .SetEventKey("LOAD_DEFAULT_SETTING")
      .Send((response) =>
      {
          if (!response.HasErrors)
          {
              Debug.Log("Loaded default setting");

              GSData scriptData = response.ScriptData;
              if (scriptData.ContainsKey("defaultSettings"))
              {
                  GSData settingScriptData = scriptData.GetGSData("defaultSettings");
                  // Each setting is overwritten only when its key is present, so settings the
                  // server leaves out keep their current DefaultSetting values.
                  if (settingScriptData.ContainsKey("unityAdsAndroid"))
                  {
                      // These entries copy ad-network ids and signatures as plain strings, split
                      // by platform.
                      DefaultSetting.unityAdsAndroid = settingScriptData.GetString("unityAdsAndroid");
                  }
                  if (settingScriptData.ContainsKey("unityAdsIOS"))
                  {
                      DefaultSetting.unityAdsIOS = settingScriptData.GetString("unityAdsIOS");
                  }
                  if (settingScriptData.ContainsKey("androidAdsBannerId"))
                  {
                      DefaultSetting.androidAdsBannerId = settingScriptData.GetString("androidAdsBannerId");
                  }
                  if (settingScriptData.ContainsKey("androidAdsInterstialId"))
                  {
                      DefaultSetting.androidAdsInterstialId = settingScriptData.GetString("androidAdsInterstialId");
                  }
                  if (settingScriptData.ContainsKey("chartBoostAndroidId"))
                  {
                      DefaultSetting.chartBoostAndroidId = settingScriptData.GetString("chartBoostAndroidId");
                  }
                  if (settingScriptData.ContainsKey("chartBoostAndroidSignature"))
                  {
                      DefaultSetting.chartBoostAndroidSignature = settingScriptData.GetString("chartBoostAndroidSignature");
                  }
                  if (settingScriptData.ContainsKey("chartBoostIOSId"))
                  {
                      DefaultSetting.chartBoostIOSId = settingScriptData.GetString("chartBoostIOSId");
                  }
                  if (settingScriptData.ContainsKey("chartBoostIOSSignature"))
                  {
                      DefaultSetting.chartBoostIOSSignature = settingScriptData.GetString("chartBoostIOSSignature");
                  }
                  if (settingScriptData.ContainsKey("iOSAdsBannerId"))
                  {
                      DefaultSetting.iOSAdsBannerId = settingScriptData.GetString("iOSAdsBannerId");
                  }
                  if (settingScriptData.ContainsKey("iOSAdsInterstialId"))
                  {
                      DefaultSetting.iOSAdsInterstialId = settingScriptData.GetString("iOSAdsInterstialId");
                  }
                  // Boolean settings are read through .Value, which is only reached after
                  // ContainsKey has confirmed the key is present.
                  if (settingScriptData.ContainsKey("bloody"))
                  {
                      DefaultSetting.bloody = settingScriptData.GetBoolean("bloody").Value;
                  }
                  if (settingScriptData.ContainsKey("roulleteCost"))
                  {
                      // The server's number is cast to int, which drops any fraction. For example,
                      // a cost of 12.7 becomes 12.
                      DefaultSetting.roulleteCost = (int)settingScriptData.GetNumber("roulleteCost").Value;
                  }
                  if (settingScriptData.ContainsKey("x2CoinDropCost"))
                  {
                      DefaultSetting.x2CoinDropCost = (int)settingScriptData.GetNumber("x2CoinDropCost").Value;
                  }
                  if (settingScriptData.ContainsKey("activeBanner"))
                  {
                      DefaultSetting.activeBanner = settingScriptData.GetBoolean("activeBanner").Value;
                  }
                  if (settingScriptData.ContainsKey("activeUnityAd"))
                  {
                      DefaultSetting.activeUnityAd = settingScriptData.GetBoolean("activeUnityAd").Value;
                  }
                  if (settingScriptData.ContainsKey("activeInterstial"))
                  {
                      DefaultSetting.activeInterstial = settingScriptData.GetBoolean("activeInterstial").Value;
                  }
                  if (settingScriptData.ContainsKey("activeChartboost"))
                  {
                      DefaultSetting.activeChartboost = settingScriptData.GetBoolean("activeChartboost").Value;
                  }
                  // Raised once all present keys have been applied, so listeners read settings
                  // that are already updated.
                  OnDefaultSettingLoaded();
              }
          }
      });
    }
}
