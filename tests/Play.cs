using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes through the host, as a player would. Engine and script state is
/// static, so each launch restores the scripts' statics, as a new process would have them.
/// </summary>
public abstract class Play : IDisposable {
	static readonly List<KeyValuePair<FieldInfo, object>> s_statics = typeof(Game).Assembly.GetTypes()
		.Where(t => !t.ContainsGenericParameters).Append(typeof(GTM_Singleton<TagManagerObject>))
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

	readonly TextWriter m_console = Console.Out;
	readonly StringWriter m_out = new StringWriter();
	protected string m_data;

	protected Play() {
		Console.SetOut(m_out);
		NewDevice();
	}

	public void Dispose() {
		Console.SetOut(m_console);
		if (Directory.Exists(Path.GetDirectoryName(m_data))) {
			Directory.Delete(Path.GetDirectoryName(m_data), true);
		}
	}

	protected void NewDevice() {
		m_data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	/// <summary>
	/// A new run of the app on the same device.
	/// </summary>
	protected void Launch(string scene = "menu") {
		foreach (KeyValuePair<FieldInfo, object> field in s_statics) {
			field.Key.SetValue(null, field.Value);
		}
		Host.Boot(m_data, scene);
	}

	protected static void Do(params string[] commands) {
		foreach (string command in commands) {
			Host.Execute(command);
		}
	}

	protected string Output { get { return m_out.ToString(); } }

	protected int Count(string line) {
		return Output.Split('\n').Count(l => l.Trim() == line);
	}

	protected static bool Shown(string name) {
		return GameObject.Find(name) != null;
	}

	protected static T Get<T>(string name) where T : Component {
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static string Text(string name) {
		return Get<Text>(name).text;
	}

	protected static object Field(object target, string name) {
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	protected void WriteData(string file, string text) {
		File.WriteAllText(Path.Combine(m_data, file), text);
	}

	protected string ReadData(string file) {
		string path = Path.Combine(m_data, file);
		return File.Exists(path) ? File.ReadAllText(path) : "";
	}

	/// <summary>
	/// Starts the app, picks a mode on the menu and taps to start: the first tile is on its way.
	/// </summary>
	protected void StartRound(string modeButton) {
		Launch();
		Do("wait 0.5", "click " + modeButton);
		WaitFor(() => Application.loadedLevelName == "game");
		Do("tap", "wait 1.1");
	}

	protected static void WaitFor(Func<bool> condition) {
		for (int i = 0; !condition(); i++) {
			Assert.True(i < 1000, "waited too long");
			Engine.Frame();
		}
	}

	protected static bool TimerRuns() {
		return Shown("Cage") && Get<Transform>("Cage").localScale.y < 1f;
	}

	/// <summary>
	/// The tile in place: black 0, white 1, pattern n.
	/// </summary>
	protected static int Tile() {
		string tile = Get<RectTransform>("answer_1").anchoredPosition.x == 0f ? "answer_1" : "answer_2";
		string sprite = Get<Image>(tile).overrideSprite.name;
		return sprite == "black" ? 0 : sprite == "white" ? 1 : sprite[sprite.Length - 1] - '0';
	}

	/// <summary>
	/// Waits for the timer to run on the tile in place, then answers it, right or wrong, with
	/// the buttons, two taps for a pattern.
	/// </summary>
	protected static void Answer(bool right) {
		WaitFor(TimerRuns);
		int tile = Tile();
		string score = Text("txtScore");
		if (Menu.m_gameMode == 2) {
			int taps = right ? tile : (tile + 1) % 4;
			Do("click " + (taps / 2 == 0 ? "btnZero" : "btnOne"), "click " + (taps % 2 == 0 ? "btnZero" : "btnOne"));
		}
		else {
			Do("click " + ((tile == 0) == right ? "btnZero" : "btnOne"));
		}
		WaitFor(() => Shown("txtGameOver") || Text("txtScore") != score);
	}
}
