using System.IO;
using System.Linq;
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

	// Les tables, une entrée par zone (DUNGEON_MINIZONE - 1)
	public static int[] DamageTiles = {4, 7, 11, 15};
	public static int[,] DamageFire = {{3, 2}, {5, 3}, {8, 4}, {11, 6}};
	public static int[] DamageTraps = {6, 10, 15, 21};
	public static int[] DamageTrapsPoison = {3, 5, 8, 12};
	public static int[] DamagePoison = {1, 2, 3, 2, 3, 4, 3, 4, 6, 4, 6, 8};	// trois par zone, selon le rang
	public static int[] DamageFrozeBlast = {10, 16, 23, 31};
	public static int[,] ManaCostBooks = {{5, 8, 10}, {7, 11, 14}, {9, 14, 18}, {12, 18, 23}};
	public static int[] ChickenGive = {12, 20, 30, 42};
	public static int[] ManaGive = {10, 16, 24, 33};
	// Par type de monstre
	public static int[] mobHPBonus = {1, 3, 2, 5, 4, 2, 6, 8};
	public static int[] mobATTBonus = {2, 1, 3, 2, 4, 3, 5, 6};
	public static int[] mobDEFBonus = {1, 2, 1, 3, 2, 2, 4, 5};
	// La portée par classe
	public static int[] playerRange = {1, 1, 3, 2};
	// Le rang 1 à 3 d'un niveau : 1-6, 7-13, 14-20 dans chaque zone de 20 niveaux
	public static int[] rapportLevel = Enumerable.Range(0, 82).Select(l => (l - 1 + 20) % 20 < 6 ? 1 : (l - 1 + 20) % 20 < 13 ? 2 : 3).ToArray();

	// [0] le joueur ... [14] l'icône d'état d'un monstre ; [0] la barre de vie, puis trois par type de monstre
	public static GameObject[] playerPrefabs = Placeholders("Prefabs/Player", 15);
	public static GameObject[] mobsPrefabs = Placeholders("Prefabs/Mob", 19);

	public static GameObject[] Placeholders(string path, int count)
	{
		GameObject[] prefabs = new GameObject[count];
		for (int i = 0; i < count; i++) prefabs[i] = Resources.Load(path + i) as GameObject;
		return prefabs;
	}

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
