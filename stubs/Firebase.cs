// Stand-in for the Firebase Unity SDK (Remote Config, Messaging, Analytics): a local server with no
// overrides (defaults hold), a token issued per subscriber, host-delivered push messages, logged events.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Error, Throttled }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; set; }
        public FetchFailureReason LastFetchFailureReason { get; set; }
        public DateTime ThrottledEndTime { get; set; }
    }

    public class ConfigValue
    {
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, object> defaults = new Dictionary<string, object>();
        public static ConfigInfo Info { get; } = new ConfigInfo();

        public static void SetDefaults(IDictionary<string, object> values)
        {
            defaults.Clear();
            foreach (var kv in values) defaults[kv.Key] = kv.Value;
            UnityEngine.Debug.Log("Remote Config: " + defaults.Count + " defaults set");
        }

        /// <summary>
        /// Every fetch succeeds at once and brings no values, unlike the SDK, whose fetch goes to
        /// the Firebase server and can fail or be throttled.
        /// </summary>
        public static Task FetchAsync()
        {
            Info.LastFetchStatus = LastFetchStatus.Success;
            UnityEngine.Debug.Log("Remote Config: fetch succeeded, no server overrides");
            return Task.CompletedTask;
        }

        public static void ActivateFetched()
        {
            UnityEngine.Debug.Log("Remote Config: fetched values activated");
        }

        /// <summary>
        /// The returned value is empty, so callers never read the default back, unlike the SDK,
        /// whose ConfigValue holds the active value; here that value is only logged.
        /// </summary>
        public static ConfigValue GetValue(string key, string ns)
        {
            defaults.TryGetValue(key, out object v);
            UnityEngine.Debug.Log("Remote Config: " + key + " = " + v);
            return new ConfigValue();
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public FirebaseMessage(IDictionary<string, string> data) { Data = data; }
        public IDictionary<string, string> Data { get; }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }
        public string Token { get; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
        public FirebaseMessage Message { get; }
    }

    public static class FirebaseMessaging
    {
        static string token;

        // A subscriber is handed this app instance's token at once.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                if (token == null)
                {
                    token = Guid.NewGuid().ToString("N");
                    UnityEngine.Debug.Log("Messaging: token issued " + token);
                }
                value?.Invoke(null, new TokenReceivedEventArgs(token));
            }
            // Removing a handler does nothing in this stub, unlike the SDK event, which detaches
            // it.
            remove { }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        // The host delivers a push message.
        public static void Deliver(IDictionary<string, string> data)
        {
            var copy = new Dictionary<string, string>(data);
            var parts = new List<string>();
            foreach (var kv in copy) parts.Add(kv.Key + "=" + kv.Value);
            UnityEngine.Debug.Log("Messaging: message received " + string.Join(" ", parts));
            MessageReceived?.Invoke(null, new MessageReceivedEventArgs(new FirebaseMessage(copy)));
        }

        public static void Reset()
        {
            MessageReceived = null;
            token = null;
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string name, string value) { Name = name; Value = value; }
        public string Name { get; }
        public string Value { get; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string line = "Analytics: " + name;
            if (parameters != null)
                foreach (var p in parameters) line += " " + p.Name + "=" + p.Value;
            UnityEngine.Debug.Log(line);
        }
    }
}
