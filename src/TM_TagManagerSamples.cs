/*
 * Two debug screens, drawn with immediate-mode GUI, that fetch values from
 * TagManagerObject.Instance by key. MyTest logs three strings to the console. TestTM shows six
 * lookups as buttons, each with a label below that keeps showing the last fetched value. TestTM
 * scales its layout from a 320-pixel-wide reference and rebuilds the column every frame from a
 * running offset.
 */
using UnityEngine; 


public class MyTest : MonoBehaviour
{
	/// <summary>
	/// Buttons use fixed pixel positions, and results go only to the log.
	/// </summary>
	void OnGUI() {
		if(GUI.Button( new Rect(5f, 5f, 200f, 50f), "Get string")) {
			Debug.Log(TagManagerObject.Instance.GetString("TestMacro"));
		}
		if(GUI.Button( new Rect(5f, 70f, 200f, 50f), "app version")) {
			Debug.Log(TagManagerObject.Instance.GetString("app version"));
		}	
		if(GUI.Button( new Rect(5f, 150f, 200f, 50f), "device id")) {
			Debug.Log(TagManagerObject.Instance.GetString("device id"));
		}						 
	}
}

public class TestTM : MonoBehaviour {
	private bool getConstantString = false;
	private string _constantString = string.Empty;
	private bool getCollectionString = false;
	private string _collectionString = string.Empty;
	private long _collectionLong;
	private bool getCollectionLong = false;
	private double _collectionDouble;
	private bool getCollectionDouble = false;
	private bool _collectionBool;
	private bool getCollectionBool = false;
	private bool getScreenResolution = false;
	private string _screenResolution = string.Empty;
	private float mulResolution;
	private int heightElement;

	void Start() {
		// Width 640 gives 2, so rows are 40 high; width 480 gives 1.5 and rows of 30 after the int
		// cast.
		mulResolution = Screen.width / 320f;
		heightElement = (int)(20f * mulResolution);
	}

	void OnGUI() {
		GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
		// New styles are built on every OnGUI call, with the font scaled the same way: 13 at 320
		// wide and 26 at 640.
		buttonStyle.fontSize = (int)(13f * mulResolution);
		GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
		labelStyle.fontSize = (int)(13f * mulResolution);
		// offset restarts at 0 on each call. It grows by row height plus 5 after every button and
		// every label slot, even a hidden one, so rows never shift. At width 640 each button sits
		// 90 below the one before.
		int offset = 0;				
		if(GUI.Button( new Rect(5f, 5 + offset, Screen.width - 10, heightElement), "Get constant string", buttonStyle)) {
			_constantString = TagManagerObject.Instance.GetString("ConstantString");
			// The flag stays true, so the label keeps drawing the stored value on later frames.
			getConstantString = true;
		}
		offset = offset + heightElement+5;
		if(getConstantString) {
			GUI.Label(new Rect(5f, 5 + offset, Screen.width - 10, heightElement), _constantString, labelStyle);
		}	
		offset = offset + heightElement+5;
		if(GUI.Button( new Rect(5f, 5 + offset, Screen.width - 10, heightElement), "Get collection string", buttonStyle)) {
			_collectionString = TagManagerObject.Instance.GetString("StringValue");

			getCollectionString = true;
		}	
		offset = offset + heightElement+5;
		if(getCollectionString) {
			GUI.Label(new Rect(5f, 5 + offset, Screen.width - 10, heightElement), _collectionString, labelStyle);
		}		
		offset = offset + heightElement+5;
		if(GUI.Button( new Rect(5f, 5 + offset, Screen.width - 10, heightElement), "Get collection long", buttonStyle)) {
			_collectionLong = TagManagerObject.Instance.GetLong("LongValue");
			getCollectionLong = true;
		}	
		offset = offset + heightElement+5;
		if(getCollectionLong) {
			GUI.Label(new Rect(5f, 5 + offset, Screen.width - 10, heightElement), _collectionLong.ToString(), labelStyle);
		}		
		offset = offset + heightElement+5;
		if(GUI.Button( new Rect(5f, 5 + offset, Screen.width - 10, heightElement), "Get collection double",  buttonStyle)) {
			_collectionDouble = TagManagerObject.Instance.GetDouble("DoubleValue");
			getCollectionDouble = true;
		}	
		offset = offset + heightElement+5;
		if(getCollectionDouble) {
			GUI.Label(new Rect(5f, 5 + offset, Screen.width - 10, heightElement), _collectionDouble.ToString(), labelStyle);
		}		
		offset = offset + heightElement+5;
		if(GUI.Button( new Rect(5f, 5 + offset, Screen.width - 10, heightElement), "Get collection boolean", buttonStyle)) {
			_collectionBool = TagManagerObject.Instance.GetBoolean("BoolValue");
			getCollectionBool = true;
		}	
		offset = offset + heightElement+5;
		if(getCollectionBool) {
			GUI.Label(new Rect(5f, 5 + offset, Screen.width - 10, heightElement), _collectionBool.ToString(), labelStyle);
		}		
		offset = offset + heightElement+5;
		if(GUI.Button( new Rect(5f, 5 + offset, Screen.width - 10, heightElement), "Get screen resolution", buttonStyle)) {
			_screenResolution = TagManagerObject.Instance.GetString("screen resolution");
			getScreenResolution = true;
		}	
		offset = offset + heightElement+5;
		if(getScreenResolution) {
			GUI.Label(new Rect(5f, 5 + offset, Screen.width - 10, heightElement), _screenResolution, labelStyle);
		}				
		
		
	}
}

public class GTAVariables
{
}
