// The host: it does Unity's part for one scene. It builds the scene (the manager, and a blank
// object for each scene object the manager's fields wire), then plays one frame per input line
// and prints what was played and shown, and any scene asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Host
{
	public const float FrameTime = 0.1f;
	static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>
	{
		{ "editor", new[] { typeof(EditorManager) } },
		{ "rpg", new[] { typeof(GameManagerRPG), typeof(UIManagerRPG) } },
		{ "rogue", new[] { typeof(GameManagerROGUE), typeof(UIManagerROGUE) } },
		{ "campaign", new[] { typeof(GameManagerCAMPAIGN), typeof(UIManagerCAMPAIGN) } },
	};

	public readonly Dictionary<string, GameObject> wired = new Dictionary<string, GameObject>();
	readonly Dictionary<string, bool> wasActive = new Dictionary<string, bool>();
	public readonly List<MonoBehaviour> managers = new List<MonoBehaviour>();

	/// <summary>Builds the scene and plays its first frame; its output is in Start.</summary>
	public Host(string scene, string levelFile)
	{
		EngineLoop.Reset();
		AudioController.played.Clear();
		tk2dTextMesh.shown.Clear();
		// A new game: the game's data back to their first values.
		if (firstValues == null)
			firstValues = typeof(GlobalData).GetFields().Concat(typeof(LevelData).GetFields()).Where(f => !f.IsLiteral).ToDictionary(f => f, f => Copy(f.GetValue(null)));
		foreach (var f in firstValues) f.Key.SetValue(null, Copy(f.Value));
		GlobalData.levelFile = levelFile ?? (scene == "editor" ? "level.json" : "levels/" + scene + ".json");
		foreach (Type type in scenes[scene]) managers.Add((MonoBehaviour)new GameObject(type.Name).AddComponent(type));
		foreach (MonoBehaviour manager in managers) Wire(manager);
		if (wired.ContainsKey("camSprite")) wired["camSprite"].AddComponent<AlignedCamera>();
		foreach (var w in wired) wasActive[w.Key] = w.Value.activeSelf;
		Start = Frame();
	}

	public readonly string Start;
	static Dictionary<FieldInfo, object> firstValues;
	static object Copy(object value) { return value is Array a ? a.Clone() : value; }

	// Each scene object field left empty gets a blank object named after it, with the component
	// its type names; an array gets one for each of its slots.
	void Wire(MonoBehaviour manager)
	{
		foreach (FieldInfo f in manager.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.IsDefined(typeof(HideInInspector))) continue;
			if (f.FieldType == typeof(GameObject) && f.GetValue(manager) == null)
				f.SetValue(manager, Blank(f.Name));
			else if (f.FieldType == typeof(GameObject[]) && f.GetValue(manager) is GameObject[] slots)
				for (int i = 0; i < slots.Length; i++) slots[i] = slots[i] ?? Blank(f.Name + i);
			else if (typeof(Component).IsAssignableFrom(f.FieldType) && !typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && f.GetValue(manager) == null)
				f.SetValue(manager, Blank(f.Name).GetComponent(f.FieldType));
		}
	}

	GameObject Blank(string name)
	{
		if (wired.ContainsKey(name)) return wired[name];
		return wired[name] = new GameObject(name);
	}

	/// <summary>Plays one input line and returns what it printed.</summary>
	public string Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Input.held.Clear();
		if (words.Length == 0) return Frame();
		switch (words[0])
		{
			case "board": return Board();
			case "mouse": Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0); return Frame();
			case "wheel": Input.wheel = float.Parse(words[1]); return Frame();
			case "wait":
				StringBuilder all = new StringBuilder();
				for (float t = 0; t < float.Parse(words[1]) - FrameTime / 2; t += FrameTime) all.Append(Frame());
				return all.ToString();
			case "cast":
			case "scroll":
				managers[0].GetType().GetMethod("LaunchSpell2").Invoke(managers[0], new object[] { int.Parse(words[1]), words[0] == "scroll" });
				return Frame();
			case "call":
				foreach (MonoBehaviour m in managers) m.gameObject.SendMessage(words[1], words.Length > 2 ? (object)int.Parse(words[2]) : null);
				return Frame();
		}
		foreach (string w in words) Input.held.Add(w);
		return Frame();
	}

	string lastView;

	string Frame()
	{
		EngineLoop.Step(FrameTime);
		StringBuilder o = new StringBuilder();
		foreach (string s in AudioController.played) o.AppendLine("sound: " + s);
		foreach (string s in tk2dTextMesh.shown) o.AppendLine("text: " + s);
		foreach (var w in wired)
		{
			if (w.Value.activeSelf != wasActive[w.Key]) o.AppendLine((w.Value.activeSelf ? "shown: " : "hidden: ") + w.Key);
			wasActive[w.Key] = w.Value.activeSelf;
		}
		string view = GlobalData.BasePosX + " " + GlobalData.BasePosY + " zoom " + GlobalData.zoomState;
		if (view != lastView) o.AppendLine("view: " + view);
		lastView = view;
		foreach (string s in SceneManager.asked) o.AppendLine("scene: " + s);
		AudioController.played.Clear();
		tk2dTextMesh.shown.Clear();
		SceneManager.asked.Clear();
		return o.ToString();
	}

	/// <summary>The level as text, top row first: # solid tile, 1 2 3 wall kinds or special, P the
	/// player's start, @ the player, M a mob, I an item (lower case: marked random), ~ dark, . empty.</summary>
	public string Board()
	{
		StringBuilder o = new StringBuilder();
		for (int j = GlobalData.ROWS - 1; j >= 0; j--)
		{
			for (int i = 0; i < GlobalData.COLUMNS; i++)
			{
				string[] code = LevelData.dataObjectsLayer[i, j].Split('-');
				char c = '.';
				if (LevelData.dataTilesLayer[i, j]) c = '#';
				else if (code[0] == "MOB" || code[0] == "ITEM") c = managers[0] is EditorManager && code[3] == "1" ? char.ToLower(code[0][0]) : code[0][0];
				else if (code[0] == "PLAYER") c = 'P';
				else if (LevelData.dataSpecialTilesLayer[i, j] != 0) c = (char)('0' + LevelData.dataSpecialTilesLayer[i, j]);
				else if (code[0] == "WALL") c = code[1][0];
				if (!(managers[0] is EditorManager) && i == GlobalData.PlayerPosX && j == GlobalData.PlayerPosY) c = '@';
				if (LevelData.dataDarksLayer[i, j] && c == '.') c = '~';
				o.Append(c);
			}
			o.AppendLine();
		}
		return o.ToString();
	}
}
