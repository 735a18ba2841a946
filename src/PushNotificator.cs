/*
 * Registers the app with Pushwoosh at Start and logs the registration result. It parses each
 * received push payload as JSON. When a push started the app, its analyticInfo is kept in
 * startNotification and passed to Entrypoint.
 */
using UnityEngine;
using LitJson;

public class PushNotificator : SSingleton<PushNotificator> {
	
	public string startNotification;

	/// <summary>
	/// Holds the three payload fields that are read. They default to false, false and an empty
	/// string when absent.
	/// </summary>
	public class PushWooshData
	{
        public string analyticInfo;
        public bool onStart;
        public bool foreground;
		public PushWooshData()
		{
			analyticInfo = string.Empty;
		}

		public override string ToString()
		{
			return string.Format("onStart: '{0}', foreground: '{1}', analyticInfo: '{2}'", this.onStart, this.foreground, this.analyticInfo);
		}
	}

	public void Init() {

	}

	void Start() {
		// for Pushwoosh. Should be called every time you run app.
		Pushwoosh.ApplicationCode = "YOUR-APP-CODE";
		Pushwoosh.GcmProjectNumber = "YOUR-GCM-PROJECT-NUMBER";

		
		// Handlers are attached before registering so the first callbacks reach them.
		Pushwoosh.Instance.OnRegisteredForPushNotifications += OnRegisteredForPushNotifications;
		Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += OnFailedToRegisteredForPushNotifications;
		Pushwoosh.Instance.OnPushNotificationsReceived += OnPushNotificationsReceived;
		
		Pushwoosh.Instance.RegisterForPushNotifications();
	}

	public void OnSubscribe() {
		Pushwoosh.Instance.RegisterForPushNotifications();
	}

	public void OnUnsubscribe() {
		Pushwoosh.Instance.UnregisterForPushNotifications();
	}

	void OnRegisteredForPushNotifications (string token)
	{
		Debug.Log ("Pushwoosh token: " + token);
		Debug.Log ("Pushwoosh HWID: " + Pushwoosh.Instance.HWID);
		Debug.Log ("Pushwoosh pushToken: " + Pushwoosh.Instance.PushToken);
	}

	void OnFailedToRegisteredForPushNotifications (string error)
	{
		Debug.Log("Error ocurred while registering to push notifications: \n" + error);
	}

	void OnPushNotificationsReceived (string payload)
	{
        ParsePush(payload);
    }

    void ParsePush(string push)
    {
		PushWooshData data = new PushWooshData();
		var reader = new JsonReader(push);
		// Walks the token stream, so a matching property name at any depth counts, and the token
		// after the name is taken as its value. A value of another type makes the cast throw.
		while ( reader.Read() ) {
			if ( reader.Token == JsonToken.PropertyName ) {
				if( (reader.Value).ToString() == "onStart"){
					reader.Read();
					data.onStart = (bool)reader.Value;
				}else if(reader.Value.ToString() == "foreground"){
					reader.Read();
					data.foreground = (bool)reader.Value;
				}else if(reader.Value.ToString() == "analyticInfo"){
					reader.Read();
					data.analyticInfo = (string)reader.Value;
				}

			}
		}
        // Only a push that launched the app records its analyticInfo.
        if (data.onStart)
        {
			startNotification = data.analyticInfo;
			Entrypoint.PushNotificationLoadedBy = startNotification;
		}
    }
}
