/*
 * Builds the interface's panel prefabs once, the first time the class is used. Panels loads 87
 * placeholders by indexed path through LevelData.Placeholders, then Children hangs named child
 * objects under a few chosen panels. nameNPC turns the NPC keys found in the npc records into
 * display names.
 */
using System.Collections.Generic;
using UnityEngine;

// Les prefabs de l'interface (les panneaux que refreshInfo remplit portent les enfants qu'il y cherche) et les noms des PNJ.
public static class GameData
{
	public static GameObject[] gamePrefabs = Panels();
	public static Dictionary<string, string> nameNPC = new Dictionary<string, string> {
		{"npcSmith", "Bjorn the Smith"}, {"npcPriest", "Sister Alba"}, {"npcSage", "Old Ezra"}, {"npcThief", "Nim"}, {"npcWitch", "Morga"}
	};

	static GameObject[] Panels()
	{
		GameObject[] prefabs = LevelData.Placeholders("Prefabs/GameUI/Panel", 87);
		foreach (int i in new[] {22, 77}) Children(prefabs[i], "TxtWallName", "wallnumber1", "wallnumber2", "wallnumber3", "wallnumberR1", "wallnumberR2", "wallnumberR3");
		foreach (int i in new[] {23, 24, 25, 32, 33, 56, 57}) Children(prefabs[i], "TxtItemName", "TxtStatEffect", "TxtStatEffect2");
		for (int i = 81; i <= 85; i++) Children(prefabs[i], "QuadNPC", "TxtItemNPC");
		return prefabs;
	}

	static void Children(GameObject panel, params string[] names)
	{
		// Each name is also its Resources path, and the loaded object becomes a child of the
		// panel; a load that gives no GameObject throws here, inside the static initializer.
		foreach (string name in names) (Resources.Load(name) as GameObject).transform.parent = panel.transform;
	}
}
