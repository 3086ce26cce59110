/*
 * Supplies one settings object for TagManagerObject. It loads the asset named TagManagerSettings
 * from a Resources folder, or creates a new in-memory instance with the field defaults below when
 * none exists, and caches it after first access.
 */
using UnityEngine;

public class TagManagerSettings : ScriptableObject {
	public const string VERSION_NUMBER = "1.0";
	private static TagManagerSettings instance = null;

	/// <summary>
	/// Read once, in TagManagerObject.Awake.
	/// </summary>
	public string ContainerId = "GTM-XXXXX";
	public int intDefaultValue = 0;
	public float floatDefaultValue = 0f;
	public bool boolDefaultValue = false;
	public string stringDefaultValue = string.Empty;
	public bool IsVariablesListOpen = true;
	private const string ISNSettingsAssetName 		= "TagManagerSettings";
	private const string ISNSettingsPath			= "Extensions/TagManager/Resources";
	private const string ISNSettingsAssetExtension 	= ".asset";
	public static TagManagerSettings Instance {
		get {
			if (instance == null) {
				instance = Resources.Load(ISNSettingsAssetName) as TagManagerSettings;

				if (instance == null) {
					instance = ScriptableObject.CreateInstance<TagManagerSettings>();
				}
			}

			return instance;
		}
	}
}
