// Stand-in for GameSparks: the request classes the game sends; each is answered on a later frame.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Api.Requests
{
    public class GSTypedRequest<TRequest, TResponse>
        where TRequest : GSTypedRequest<TRequest, TResponse>
        where TResponse : GSTypedResponse, new()
    {
        readonly Dictionary<string, object> request = new Dictionary<string, object>();

        protected GSTypedRequest()
        {
            request["@class"] = "." + GetType().Name;
        }

        protected TRequest Set(string key, object value)
        {
            request[key] = GSJson.Plain(value);
            return (TRequest)this;
        }

        // The stand-in answers within a frame, so these limits never run out.
        public TRequest SetMaxQueueTimeInSeconds(int seconds)
        {
            // The seconds are dropped here, while GameSparks keeps them on the request as its
            // longest wait in the queue while unconnected.
            return (TRequest)this;
        }

        public TRequest SetMaxResponseTimeInSeconds(int seconds)
        {
            // The seconds are dropped here, while GameSparks keeps them as the longest wait for
            // the server's answer before the request ends with a timeout error.
            return (TRequest)this;
        }

        public void Send(Action<TResponse> callback)
        {
            string json = GSJson.Write(request);
            ServiceQueue.Later(() =>
            {
                TResponse response = new TResponse();
                response.response = (IDictionary<string, object>)GSJson.Parse(GSServer.Answer(json));
                callback(response);
            });
        }
    }

    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        public DeviceAuthenticationRequest()
        {
            Set("deviceId", SystemInfo.deviceUniqueIdentifier);
        }

        public DeviceAuthenticationRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest SetUserName(string userName) { return Set("userName", userName); }
        public AuthenticationRequest SetPassword(string password) { return Set("password", password); }
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
        public RegistrationRequest SetUserName(string userName) { return Set("userName", userName); }
        public RegistrationRequest SetPassword(string password) { return Set("password", password); }
    }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest SetEventKey(string eventKey) { return Set("eventKey", eventKey); }
        public LogEventRequest SetEventAttribute(string key, object value) { return Set(key, value); }
    }

    public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode) { return Set("leaderboardShortCode", shortCode); }
        public LeaderboardDataRequest SetEntryCount(long entryCount) { return Set("entryCount", entryCount); }
    }

    public class AroundMeLeaderboardRequest : GSTypedRequest<AroundMeLeaderboardRequest, AroundMeLeaderboardResponse>
    {
        public AroundMeLeaderboardRequest SetLeaderboardShortCode(string shortCode) { return Set("leaderboardShortCode", shortCode); }
        public AroundMeLeaderboardRequest SetEntryCount(long entryCount) { return Set("entryCount", entryCount); }
    }
}
