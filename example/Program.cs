// The host's part: starts a scene and plays it on typed commands, one a line.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
	static void Main(string[] args) {
		// With no argument the menu scene is started; the data folder is always the relative path
		// data.
		Boot("data", args.Length > 0 ? args[0] : "menu");
		string line;
		// Reading stops at end of input or as soon as a script has asked to quit, so no command
		// after a quit is run.
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			Execute(line);
		}
	}

	/// <summary>
	/// Starts the device with its data folder and loads a scene, then runs its first frame.
	/// </summary>
	public static void Boot(string dataPath, string scene) {
		// Builders must be registered before LoadScene looks the name up, and Reset runs before
		// the load so nothing from an earlier run survives.
		Scenes.Register();
		Engine.Reset(dataPath);
		Engine.LoadScene(scene);
		// This first frame is the one that calls Start on the new scene's scripts.
		Engine.Frame();
	}

	/// <summary>
	/// Runs one command, then at least one frame.
	/// </summary>
	public static void Execute(string line) {
		// Splits at the first space only, so the argument keeps inner spaces: "click btn Menu"
		// gives command click and argument "btn Menu". An empty line gives an empty command and
		// falls to default.
		string[] parts = line.Trim().Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0]) {
			case "wait":
				// Seconds become whole frames: "wait 0.5" is 0.5 / (1/60) = 30 frames, and the
				// loop runs 29 because the frame after the switch makes the 30th. "wait 0" still
				// runs that one frame. A missing or non-numeric argument makes float.Parse throw.
				int frames = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Engine.FrameTime);
				for (int i = 1; i < frames && !Engine.quitRequested; i++) {
					Engine.Frame();
				}
				break;
			case "tap":
				// Began is seen for one whole frame, since Frame clears the touch at its end;
				// Ended is seen by the frame after the switch.
				Engine.SetTouch(TouchPhase.Began);
				Engine.Frame();
				Engine.SetTouch(TouchPhase.Ended);
				break;
			case "back":
				Engine.PressBack();
				break;
			case "click":
				Click(arg);
				// Click runs its own frame, so returning here keeps the command from getting a
				// second one.
				return;
			case "pause":
				Engine.ApplicationPause(true);
				break;
			case "resume":
				Engine.ApplicationPause(false);
				break;
			case "show":
				Console.Write(Show());
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
		// No frame runs once a script has asked to quit.
		if (!Engine.quitRequested) {
			Engine.Frame();
		}
	}

	/// <summary>
	/// Clicks the active button object of that name when it takes clicks, else the OnGUI button
	/// of that caption.
	/// </summary>
	static void Click(string name) {
		GameObject go = GameObject.Find(name);
		Button button = go != null ? go.GetComponent<Button>() : null;
		// With no Button of that name the caption goes to OnGUI, and an OnGUI button of that
		// caption is expected to clear guiClick during the frame below.
		if (button == null) {
			Engine.guiClick = name;
		}
		else if (button.interactable && RaycasterOn(go.transform)) {
			button.onClick.Invoke();
		}
		else {
			Console.WriteLine(name + " takes no clicks now");
		}
		if (!Engine.quitRequested) {
			Engine.Frame();
		}
		// If guiClick is still set after the frame, no OnGUI button had that caption; clearing it
		// keeps it from firing in a later frame.
		if (Engine.guiClick != null) {
			Console.WriteLine("no button " + name);
			Engine.guiClick = null;
		}
	}

	/// <summary>
	/// Walks up to the nearest ancestor holding a Canvas and lets that canvas's GraphicRaycaster
	/// decide. A canvas without one, or no canvas at all, counts as taking clicks.
	/// </summary>
	static bool RaycasterOn(Transform t) {
		for (; t != null; t = t.parent) {
			if (t.GetComponent<Canvas>() != null) {
				GraphicRaycaster raycaster = t.GetComponent<GraphicRaycaster>();
				return raycaster == null || raycaster.enabled;
			}
		}
		return true;
	}

	/// <summary>
	/// The screen: each active object under its parent with what shows of it, then what OnGUI
	/// drew.
	/// </summary>
	public static string Show() {
		var screen = new StringBuilder();
		foreach (GameObject go in Engine.Roots) {
			Describe(go, "", screen);
		}
		// gui holds what OnGUI drew in the last frame run, so show reflects the frame before the
		// command.
		foreach (string item in Engine.gui) {
			screen.AppendLine(item);
		}
		return screen.ToString();
	}

	static void Describe(GameObject go, string indent, StringBuilder screen) {
		// An inactive object is skipped with its whole subtree, even children that are active in
		// themselves.
		if (!go.activeSelf) {
			return;
		}
		var line = new StringBuilder(indent + go.name);
		RectTransform rect = go.GetComponent<RectTransform>();
		Text text = go.GetComponent<Text>();
		Image image = go.GetComponent<Image>();
		Graphic graphic = go.GetComponent<Graphic>();
		Button button = go.GetComponent<Button>();
		AudioSource audio = go.GetComponent<AudioSource>();
		RawImage raw = go.GetComponent<RawImage>();
		Animator animator = go.GetComponent<Animator>();
		if (text != null) {
			line.Append(" \"" + text.text + "\"");
		}
		if (image != null && (image.overrideSprite != null || image.sprite != null)) {
			line.Append(" sprite=" + (image.overrideSprite != null ? image.overrideSprite : image.sprite).name);
		}
		// Values at their defaults (zero position and size, unit scale, speed 1, white colour) are
		// left out, so a line lists only what differs.
		if (!rect.anchoredPosition.Equals(new Vector2())) {
			line.Append(" pos=" + rect.anchoredPosition);
		}
		if (!rect.localScale.Equals(Vector3.one)) {
			line.Append(" scale=" + rect.localScale);
		}
		if (!rect.sizeDelta.Equals(new Vector2())) {
			line.Append(" size=" + rect.sizeDelta);
		}
		if (raw != null && (raw.uvRect.x != 0f || raw.uvRect.y != 0f)) {
			line.Append(" scroll=" + new Vector2(raw.uvRect.x, raw.uvRect.y));
		}
		if (animator != null && animator.speed != 1f) {
			line.Append(" speed=" + animator.speed);
		}
		if (graphic != null && !graphic.color.Equals(Color.white)) {
			line.Append(" color=" + graphic.color);
		}
		if (button != null && !button.interactable) {
			line.Append(" not-interactable");
		}
		if (audio != null) {
			line.Append(" volume=" + audio.volume + (audio.isPlaying ? " playing" : " silent"));
		}
		screen.AppendLine(line.ToString());
		// Children are listed in child order, two spaces deeper than their parent.
		for (int i = 0; i < go.transform.childCount; i++) {
			Describe(go.transform.GetChild(i).gameObject, indent + "  ", screen);
		}
	}
}
