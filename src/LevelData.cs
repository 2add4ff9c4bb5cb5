using System.IO;
using UnityEngine;
using SimpleJSON;

// Le niveau : ses couches de cases et ses tables, et le fichier de niveau (JSON) que l'éditeur
// sauve et charge et que chaque mode de jeu charge au départ.
public static class LevelData
{
	public static bool[,] dataTilesLayer;			// une case pleine, le "Wall of Force"
	public static string[,] dataObjectsLayer;		// les codes séparés par '-'
	public static int[,] dataSpecialTilesLayer;		// 0 rien, 1 et 2 les murs, 3 spécial
	public static bool[,] dataDarksLayer;			// pas encore explorée

	// Un niveau vide : chaque case porte le code vide du mode.
	public static void NewLevel(string empty)
	{
		dataTilesLayer = new bool[GlobalData.COLUMNS, GlobalData.ROWS];
		dataObjectsLayer = new string[GlobalData.COLUMNS, GlobalData.ROWS];
		dataSpecialTilesLayer = new int[GlobalData.COLUMNS, GlobalData.ROWS];
		dataDarksLayer = new bool[GlobalData.COLUMNS, GlobalData.ROWS];
		for (int i = 0; i < GlobalData.COLUMNS; i++)
			for (int j = 0; j < GlobalData.ROWS; j++) dataObjectsLayer[i, j] = empty;
	}

	// Seules les cases qui ne sont pas vides sont écrites.
	public static void SaveLevel(string path, string empty)
	{
		JSONNode level = new JSONObject();
		JSONNode cells = new JSONArray();
		level["empty"] = empty;
		for (int i = 0; i < GlobalData.COLUMNS; i++) {
			for (int j = 0; j < GlobalData.ROWS; j++) {
				if (dataTilesLayer[i, j] || dataObjectsLayer[i, j] != empty || dataSpecialTilesLayer[i, j] != 0 || dataDarksLayer[i, j]) {
					JSONNode cell = new JSONObject();
					cell["x"] = i; cell["y"] = j;
					cell["tile"] = dataTilesLayer[i, j];
					cell["object"] = dataObjectsLayer[i, j];
					cell["special"] = dataSpecialTilesLayer[i, j];
					cell["dark"] = dataDarksLayer[i, j];
					cells.Add(cell);
				}
			}
		}
		level["cells"] = cells;
		File.WriteAllText(path, level.ToString());
	}

	// false quand le fichier n'existe pas.
	public static bool LoadLevel(string path)
	{
		if (!File.Exists(path)) return false;
		JSONNode level = JSON.Parse(File.ReadAllText(path));
		NewLevel(level["empty"].Value);
		JSONNode cells = level["cells"];
		for (int k = 0; k < cells.Count; k++) {
			int i = cells[k]["x"].AsInt, j = cells[k]["y"].AsInt;
			dataTilesLayer[i, j] = cells[k]["tile"].AsBool;
			dataObjectsLayer[i, j] = cells[k]["object"].Value;
			dataSpecialTilesLayer[i, j] = cells[k]["special"].AsInt;
			dataDarksLayer[i, j] = cells[k]["dark"].AsBool;
		}
		return true;
	}
}
