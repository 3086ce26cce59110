/*
 * Wraps a Java-side TagManagerObject for typed value lookups by key. Start builds it from the
 * current Android activity and the container id that Awake copies from TagManagerSettings. The
 * object survives scene loads, and GetString substitutes the settings' string default when Java
 * returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class FunctionArgs {
	public string funcName { get; set;}
	public Dictionary<string, object> args { get; set;}
}


public class TagManagerObject : GTM_Singleton<TagManagerObject> {
	AndroidJavaObject javaTagManagerObject;


	private string _containerId = string.Empty;
	public string containerId {
		get {
			return _containerId;
		}
	}
	void Awake() {
		_containerId = TagManagerSettings.Instance.ContainerId;
		DontDestroyOnLoad(this.gameObject);
	}

	// Use this for initialization
	void Start () {
		
		AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Every getter calls through this object, so lookups need Start to have run first.
		javaTagManagerObject = new AndroidJavaObject("com.branovan.tagmanagerplugin.TagManagerObject", activity, containerId);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public string GetString(string key){
		string value = javaTagManagerObject.Call<string>("getString", new object[]{key});
		// Only the string getter has this fallback; the other getters return value types.
		if (value == null) {
			value = TagManagerSettings.Instance.stringDefaultValue;

		}
		return value;
	}

	public double GetDouble(string key){
		double value = TagManagerSettings.Instance.floatDefaultValue;
		value = javaTagManagerObject.Call<double>("getDouble", new object[]{key});
		return value;
	}		

	public long GetLong(string key){
		long value = TagManagerSettings.Instance.intDefaultValue;
		value = javaTagManagerObject.Call<long>("getLong", new object[]{key});
		return value;
	}	

	public bool GetBoolean(string key){
		bool value = TagManagerSettings.Instance.boolDefaultValue;
		value = javaTagManagerObject.Call<bool>("getBoolean", new object[]{key});
		return value;
	}	
}
