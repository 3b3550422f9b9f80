// Stand-in for GameSparks: the responses, read from the JSON the stand-in server answered.
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class GSTypedResponse
    {
        internal IDictionary<string, object> response;

        public IDictionary<string, object> JSONData { get { return response; } }
        public string JSONString { get { return GSJson.Write(response); } }
        public bool HasErrors { get { return response.ContainsKey("error"); } }
        public GSData Errors { get { return new GSData(response).GetGSData("error"); } }
        public GSData ScriptData { get { return new GSData(response).GetGSData("scriptData"); } }

        protected string Get(string key)
        {
            return new GSData(response).GetString(key);
        }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public string AuthToken { get { return Get("authToken"); } }
        public string DisplayName { get { return Get("displayName"); } }
        public bool? NewPlayer { get { return new GSData(response).GetBoolean("newPlayer"); } }
        public string UserId { get { return Get("userId"); } }
    }

    public class RegistrationResponse : AuthenticationResponse
    {
    }

    public class ChangeUserDetailsResponse : GSTypedResponse
    {
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public string DisplayName { get { return Get("displayName"); } }
        public string UserId { get { return Get("userId"); } }
    }

    public class LogEventResponse : GSTypedResponse
    {
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        public class _LeaderboardData
        {
            readonly GSData entry;

            internal _LeaderboardData(IDictionary<string, object> entry)
            {
                this.entry = new GSData(entry);
            }

            public IDictionary<string, object> JSONData { get { return entry.BaseData; } }
            public long? Rank { get { return (long?)entry.GetNumber("rank"); } }
            public string UserId { get { return entry.GetString("userId"); } }
            public string UserName { get { return entry.GetString("userName"); } }
        }

        public IEnumerable<_LeaderboardData> Data
        {
            get
            {
                List<_LeaderboardData> list = new List<_LeaderboardData>();
                object data;
                if (response.TryGetValue("data", out data) && data is List<object> items)
                {
                    foreach (object item in items)
                    {
                        list.Add(new _LeaderboardData((IDictionary<string, object>)item));
                    }
                }
                return list;
            }
        }
    }

    public class AroundMeLeaderboardResponse : LeaderboardDataResponse
    {
    }
}
