// Stand-in for GameSparks: GS (connection and session), GSData / GSRequestData and the JSON they travel in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace GameSparks.Core
{
    public static class GS
    {
        static bool disconnected;
        static Action<bool> availableHandlers;

        // GAMESPARKS_OFFLINE=1 switches the server off.
        public static bool Available
        {
            // Available is true here from the start unless the variable is set or Disconnect was
            // called, while GameSparks reports true only once its connection to the service is
            // open, which comes some time after start-up.
            get { return Environment.GetEnvironmentVariable("GAMESPARKS_OFFLINE") != "1" && !disconnected; }
        }

        public static bool Authenticated
        {
            get { return GSServer.SessionPlayer() != null; }
        }

        // A new listener hears on a later frame that the connection is up.
        public static event Action<bool> GameSparksAvailable
        {
            add
            {
                availableHandlers += value;
                if (Available)
                {
                    ServiceQueue.Later(() => value(Available));
                }
            }
            remove { availableHandlers -= value; }
        }

        public static void Disconnect()
        {
            bool was = Available;
            disconnected = true;
            if (was)
            {
                ServiceQueue.Later(() => availableHandlers?.Invoke(false));
            }
        }

        internal static void Restart()
        {
            disconnected = false;
            availableHandlers = null;
        }

        // Forgets the signed-in player and connects again.
        public static void Reset()
        {
            GSServer.EndSession();
            disconnected = false;
            if (Available)
            {
                ServiceQueue.Later(() => availableHandlers?.Invoke(true));
            }
        }
    }

    public class GSData
    {
        protected readonly IDictionary<string, object> data;

        public GSData() : this(new Dictionary<string, object>())
        {
        }

        public GSData(IDictionary<string, object> data)
        {
            this.data = data;
        }

        public IDictionary<string, object> BaseData { get { return data; } }

        public string JSON { get { return GSJson.Write(data); } }

        public bool ContainsKey(string key)
        {
            return data.ContainsKey(key);
        }

        public string GetString(string key)
        {
            return Get(key) as string;
        }

        public int? GetInt(string key)
        {
            double? v = GetNumber(key);
            return v.HasValue ? (int)v.Value : (int?)null;
        }

        public double? GetDouble(string key)
        {
            return GetNumber(key);
        }

        public double? GetNumber(string key)
        {
            object v = Get(key);
            return v is long || v is double ? Convert.ToDouble(v) : (double?)null;
        }

        public bool? GetBoolean(string key)
        {
            return Get(key) as bool?;
        }

        public GSData GetGSData(string key)
        {
            IDictionary<string, object> d = Get(key) as IDictionary<string, object>;
            return d == null ? null : new GSData(d);
        }

        public List<string> GetStringList(string key)
        {
            IList list = Get(key) as IList;
            if (list == null)
            {
                return null;
            }
            List<string> result = new List<string>();
            foreach (object item in list)
            {
                result.Add(item as string);
            }
            return result;
        }

        object Get(string key)
        {
            object v;
            data.TryGetValue(key, out v);
            return v;
        }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData Add(string key, object value)
        {
            data[key] = GSJson.Plain(value);
            return this;
        }

        public GSRequestData AddNumber(string key, double value)
        {
            return Add(key, value);
        }
    }

    // Plain JSON values: IDictionary<string, object>, List<object>, string, long, double, bool, null.
    internal static class GSJson
    {
        static readonly JsonSerializerOptions Indented = new JsonSerializerOptions { WriteIndented = true };

        internal static object Plain(object value)
        {
            if (value is GSData g)
            {
                return g.BaseData;
            }
            if (value is float f)
            {
                return (double)(decimal)f;
            }
            if (value is IEnumerable list && !(value is string) && !(value is IDictionary))
            {
                List<object> items = new List<object>();
                foreach (object item in list)
                {
                    items.Add(Plain(item));
                }
                return items;
            }
            return value;
        }

        internal static string Write(object value, bool indented = false)
        {
            return JsonSerializer.Serialize(value, indented ? Indented : null);
        }

        internal static object Parse(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return Read(doc.RootElement);
            }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        d[p.Name] = Read(p.Value);
                    }
                    return d;
                case JsonValueKind.Array:
                    List<object> l = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        l.Add(Read(item));
                    }
                    return l;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long n;
                    return e.TryGetInt64(out n) ? n : (object)e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
