// Stand-in for GameSparks: the in-process server; its state lives in gamesparks.json in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace GameSparks.Core
{
    internal static class GSServer
    {
        const string Leaderboard = "RECORD_LEADERBOARD";

        // SAVE_CURRENT_PLAYER_DATA attribute : key in the stored player data [: key of the list inside it].
        static readonly string[] PlayerData =
        {
            "UNLOCKED_LEVELS:unlockedLevels:maps", "UNLOCKED_WORLDS:unlockedWorlds:worlds",
            "PASSED_LEVELS:passedLevels:maps", "UNLOCKED_WEAPONS:unlockedWeapons:weapons",
            "TOTAL_DEATH:totalDeath", "TOTAL_TIME:totalTime", "MAX_HEALTH:healthPointLevel",
            "KEY_FINDER_LEVEL:keyFinderLevel", "CLONE:clone", "GOLD:gold", "TOTAL_ROULLETE:totalRoullete",
            "RECORDS:records", "EVENT_DATA:eventData",
        };

        // The events the server knows, with their required attributes.
        static readonly Dictionary<string, string[]> Events = new Dictionary<string, string[]>
        {
            { "SAVE_CURRENT_PLAYER_DATA", Array.ConvertAll(PlayerData, p => p.Split(':')[0]) },
            { "LOAD_CURRENT_PLAYER_DATA", new string[0] },
            { "SUBMIT_RECORD", new[] { "TOTAL_PASSED_LEVELS", "AVERAGE_TIME" } },
            { "CHANGE_PASSWORD", new[] { "NEW_PASSWORD", "OLD_PASSWORD" } },
            { "SAVE_PURCHASE_HISTORY", new[] { "EVENT_DATA" } },
            { "LOAD_DEFAULT_SETTING", new string[0] },
        };

        static string StatePath { get { return Path.Combine(Application.persistentDataPath, "gamesparks.json"); } }

        internal static string SettingsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "GameSparks", "default_settings.json"); }
        }

        internal static string SessionPlayer()
        {
            Dictionary<string, object> state = Load();
            string id = state["session"] as string;
            return id != null && Players(state).ContainsKey(id) ? id : null;
        }

        internal static void EndSession()
        {
            Dictionary<string, object> state = Load();
            state["session"] = null;
            Save(state);
        }

        internal static string Answer(string requestJson)
        {
            Dictionary<string, object> req = (Dictionary<string, object>)GSJson.Parse(requestJson);
            string type = (string)req["@class"];
            Dictionary<string, object> res = new Dictionary<string, object>();
            res["@class"] = type == ".DeviceAuthenticationRequest" ? ".AuthenticationResponse" : type.Replace("Request", "Response");
            // An offline request fails with a timeout error on the next frame here, while
            // GameSparks holds it in its queue until the connection returns or the request's queue
            // time runs out.
            if (!GS.Available)
            {
                return Fail(res, "connection", "timeout");
            }
            Dictionary<string, object> state = Load();
            string id = SessionPlayer();
            bool login = type == ".DeviceAuthenticationRequest" || type == ".AuthenticationRequest" || type == ".RegistrationRequest";
            if (!login && id == null)
            {
                return Fail(res, "authentication", "NOTAUTHORIZED");
            }
            string error = Handle(type, req, res, state, id);
            if (error != null)
            {
                string[] e = error.Split(':');
                return Fail(res, e[0], e[1]);
            }
            Save(state);
            return GSJson.Write(res);
        }

        // Fills the response; returns "KEY:REASON" on an error.
        static string Handle(string type, Dictionary<string, object> req, Dictionary<string, object> res,
            Dictionary<string, object> state, string id)
        {
            Dictionary<string, Dictionary<string, object>> players = Players(state);
            Dictionary<string, object> player = id != null ? players[id] : null;
            string userName = req.GetValueOrDefault("userName") as string;
            string password = Hash(req.GetValueOrDefault("password") as string);
            switch (type)
            {
                case ".DeviceAuthenticationRequest":
                    string deviceId = (string)req["deviceId"];
                    foreach (var p in players)
                    {
                        if ((string)p.Value["deviceId"] == deviceId)
                        {
                            return Login(state, res, p.Key, p.Value, false);
                        }
                    }
                    return Login(state, res, null, NewPlayer(deviceId, req), true);
                case ".AuthenticationRequest":
                    foreach (var p in players)
                    {
                        if (userName != null && (string)p.Value["userName"] == userName && (string)p.Value["password"] == password)
                        {
                            return Login(state, res, p.Key, p.Value, false);
                        }
                    }
                    return "DETAILS:UNRECOGNISED";
                case ".RegistrationRequest":
                    if (string.IsNullOrEmpty(userName) || password == null)
                    {
                        return "USERNAME:REQUIRED";
                    }
                    foreach (var p in players)
                    {
                        if ((string)p.Value["userName"] == userName)
                        {
                            return "USERNAME:TAKEN";
                        }
                    }
                    // A device player without a user name keeps its progress and gets the name.
                    bool fresh = player == null || player["userName"] != null;
                    if (fresh)
                    {
                        player = NewPlayer(null, req);
                        id = null;
                    }
                    player["userName"] = userName;
                    player["password"] = password;
                    player["displayName"] = req.GetValueOrDefault("displayName");
                    return Login(state, res, id, player, fresh);
                case ".ChangeUserDetailsRequest":
                    if (req.ContainsKey("displayName"))
                    {
                        player["displayName"] = req["displayName"];
                    }
                    return null;
                case ".AccountDetailsRequest":
                    res["displayName"] = player["displayName"];
                    res["userId"] = id;
                    return null;
                case ".LogEventRequest":
                    return LogEvent(req, res, state, id, player);
                case ".LeaderboardDataRequest":
                case ".AroundMeLeaderboardRequest":
                    if (req.GetValueOrDefault("leaderboardShortCode") as string != Leaderboard)
                    {
                        return "leaderboardShortCode:INVALID";
                    }
                    List<Dictionary<string, object>> ranked = Ranked(state);
                    int count = Convert.ToInt32(req.GetValueOrDefault("entryCount") ?? 50L);
                    int start = 0;
                    if (type == ".AroundMeLeaderboardRequest")
                    {
                        int me = ranked.FindIndex(e => (string)e["userId"] == id);
                        start = me < 0 ? ranked.Count : Math.Max(0, Math.Min(me - count / 2, ranked.Count - count));
                    }
                    res["leaderboardShortCode"] = Leaderboard;
                    res["data"] = ranked.GetRange(start, Math.Min(count, ranked.Count - start));
                    return null;
            }
            return "@class:UNKNOWN";
        }

        static string LogEvent(Dictionary<string, object> req, Dictionary<string, object> res,
            Dictionary<string, object> state, string id, Dictionary<string, object> player)
        {
            string key = req.GetValueOrDefault("eventKey") as string;
            if (key == null || !Events.ContainsKey(key))
            {
                return "eventKey:INVALID";
            }
            foreach (string attribute in Events[key])
            {
                if (!req.ContainsKey(attribute))
                {
                    return attribute + ":REQUIRED";
                }
            }
            Dictionary<string, object> scriptData = new Dictionary<string, object>();
            res["scriptData"] = scriptData;
            switch (key)
            {
                case "SAVE_CURRENT_PLAYER_DATA":
                    Dictionary<string, object> data = new Dictionary<string, object> { { "playerID", id } };
                    foreach (string entry in PlayerData)
                    {
                        string[] p = entry.Split(':');
                        data[p[1]] = p.Length > 2 ? new Dictionary<string, object> { { p[2], req[p[0]] } } : req[p[0]];
                    }
                    player["data"] = data;
                    break;
                case "LOAD_CURRENT_PLAYER_DATA":
                    if (player["data"] != null)
                    {
                        scriptData["GS_Player_Data"] = player["data"];
                    }
                    break;
                case "SUBMIT_RECORD":
                    Dictionary<string, object> board = Dict(state, Leaderboard);
                    Dictionary<string, object> record = new Dictionary<string, object>
                    {
                        { "TOTAL_PASSED_LEVELS", req["TOTAL_PASSED_LEVELS"] }, { "AVERAGE_TIME", req["AVERAGE_TIME"] },
                    };
                    // The leaderboard keeps each player's best record.
                    object old;
                    if (!board.TryGetValue(id, out old) || Compare(record, (Dictionary<string, object>)old) < 0)
                    {
                        board[id] = record;
                    }
                    break;
                case "CHANGE_PASSWORD":
                    string oldPassword = (string)req["OLD_PASSWORD"];
                    if (oldPassword != "" && player["password"] != null && Hash(oldPassword) != (string)player["password"])
                    {
                        return "OLD_PASSWORD:INVALID";
                    }
                    player["password"] = Hash((string)req["NEW_PASSWORD"]);
                    break;
                case "SAVE_PURCHASE_HISTORY":
                    Dictionary<string, object> purchase = new Dictionary<string, object>((IDictionary<string, object>)req["EVENT_DATA"]);
                    purchase["when"] = DateTime.UtcNow.ToString("o");
                    ((List<object>)player["purchases"]).Add(purchase);
                    break;
                case "LOAD_DEFAULT_SETTING":
                    scriptData["defaultSettings"] = GSJson.Parse(File.ReadAllText(SettingsPath));
                    break;
            }
            return null;
        }

        static string Login(Dictionary<string, object> state, Dictionary<string, object> res, string id,
            Dictionary<string, object> player, bool newPlayer)
        {
            if (id == null)
            {
                id = Guid.NewGuid().ToString("N").Substring(0, 24);
                Dict(state, "players")[id] = player;
            }
            state["session"] = id;
            res["authToken"] = Guid.NewGuid().ToString();
            res["displayName"] = player["displayName"];
            res["newPlayer"] = newPlayer;
            res["userId"] = id;
            return null;
        }

        static Dictionary<string, object> NewPlayer(string deviceId, Dictionary<string, object> req)
        {
            return new Dictionary<string, object>
            {
                { "deviceId", deviceId }, { "userName", null }, { "password", null },
                { "displayName", req.GetValueOrDefault("displayName") }, { "data", null }, { "purchases", new List<object>() },
            };
        }

        // More levels passed ranks higher; then the shorter average time.
        static int Compare(Dictionary<string, object> a, Dictionary<string, object> b)
        {
            int levels = Convert.ToDouble(b["TOTAL_PASSED_LEVELS"]).CompareTo(Convert.ToDouble(a["TOTAL_PASSED_LEVELS"]));
            return levels != 0 ? levels : Convert.ToDouble(a["AVERAGE_TIME"]).CompareTo(Convert.ToDouble(b["AVERAGE_TIME"]));
        }

        static List<Dictionary<string, object>> Ranked(Dictionary<string, object> state)
        {
            Dictionary<string, Dictionary<string, object>> players = Players(state);
            List<Dictionary<string, object>> entries = new List<Dictionary<string, object>>();
            foreach (var r in Dict(state, Leaderboard))
            {
                Dictionary<string, object> entry = new Dictionary<string, object>((IDictionary<string, object>)r.Value);
                entry["userId"] = r.Key;
                entry["userName"] = players.ContainsKey(r.Key) ? players[r.Key]["displayName"] : null;
                entries.Add(entry);
            }
            entries.Sort(Compare);
            for (int i = 0; i < entries.Count; i++)
            {
                entries[i]["rank"] = (long)(i + 1);
            }
            return entries;
        }

        static string Fail(Dictionary<string, object> res, string key, string reason)
        {
            res["error"] = new Dictionary<string, object> { { key, reason } };
            return GSJson.Write(res);
        }

        static string Hash(string password)
        {
            return password == null ? null : Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
        }

        static Dictionary<string, Dictionary<string, object>> Players(Dictionary<string, object> state)
        {
            Dictionary<string, Dictionary<string, object>> players = new Dictionary<string, Dictionary<string, object>>();
            foreach (var p in Dict(state, "players"))
            {
                players[p.Key] = (Dictionary<string, object>)p.Value;
            }
            return players;
        }

        static Dictionary<string, object> Dict(Dictionary<string, object> state, string key)
        {
            return (Dictionary<string, object>)state[key];
        }

        static Dictionary<string, object> Load()
        {
            if (File.Exists(StatePath))
            {
                return (Dictionary<string, object>)GSJson.Parse(File.ReadAllText(StatePath));
            }
            return new Dictionary<string, object>
            {
                { "session", null }, { "players", new Dictionary<string, object>() },
                { Leaderboard, new Dictionary<string, object>() },
            };
        }

        static void Save(Dictionary<string, object> state)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(StatePath, GSJson.Write(state, true));
        }
    }
}
