/*
 * Sets up Firebase messaging and Remote Config when the game starts. Awake keeps this object alive
 * across scene loads and stores it in the static Instance. Start subscribes the two messaging
 * handlers, registers a default for one config key and starts an asynchronous fetch. The fetch
 * continuation checks the last fetch status and, on success, activates the fetched values before
 * calling LateStart. Incoming message data is logged, and the final key and value are sent as an
 * analytics event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.RemoteConfig;
using Firebase.Messaging;
using System.Threading.Tasks;
using UnityEngine.Events;
using Firebase.Analytics;

public class FirebaseHandler : MonoBehaviour
{
    public static FirebaseHandler Instance;
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }
    public void Start()
    {
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;

        Dictionary<string, object> defaults = new Dictionary<string, object>();
        // Registered before the fetch so that reading this key returns 0 until fetched values are
        // activated.
        defaults.Add("installedwithlink", 0);

        FirebaseRemoteConfig.SetDefaults(defaults);
        FirebaseRemoteConfig.FetchAsync().ContinueWith(FetchComplete);
    }
    void LateStart()
    {
        ConfigValue installedWithLink = FirebaseRemoteConfig.GetValue("installedwithlink", null);   
    }
    void FetchComplete(Task fetchTask)
    {
        if (fetchTask.IsCanceled)
        {
            Debug.LogError("Remote Config: Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.LogError("Remote Config: Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {

        }

        // The status switch runs whatever the task outcome was, because Info describes the most
        // recent fetch.
        ConfigInfo info = FirebaseRemoteConfig.Info;

        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // Activation has to come before LateStart, otherwise GetValue there would still
                // return the default values.
                FirebaseRemoteConfig.ActivateFetched();
                LateStart();
                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        Debug.Log("Remote Config: Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        Debug.Log("Remote Config: Fetch throttled until " + info.ThrottledEndTime);
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                Debug.Log("Remote Config: Latest Fetch call still pending.");
                break;
        }
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("WWWReceived Registration Token: " + token.Token);
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        string _key = string.Empty;
        string _value = string.Empty;

        // The key and value are overwritten on each pass, so after the loop they hold the last
        // pair. With no data they stay empty and the event records a single space.
        foreach (KeyValuePair<string, string> pair in e.Message.Data)
        {
            Debug.Log("Data: " + pair.Key + pair.Value);
            _key = pair.Key;
            _value = pair.Value;
            switch (_key)
            {
                case "pushnot_freegold":
                    break;
            }
        }

        // One analytics event is logged per message, not one per data pair.
        FirebaseAnalytics.LogEvent("notification_gifts",
            new Parameter[]
            {
            new Parameter("key_value", _key+" "+_value),
            }
            );
    }
}
