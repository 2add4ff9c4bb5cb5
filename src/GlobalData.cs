using UnityEngine;

// Les données de la partie en cours, partagées par l'éditeur et les trois modes de jeu.
// Les valeurs d'une nouvelle partie sont les initialisations des champs.
public static class GlobalData
{
	// Le plateau : 40 colonnes (voir KeysTest) sur 30 rangées, une case fait 64 unités.
	public const int COLUMNS = 40;
	public const int ROWS = 30;
	public static string levelFile = "level.json";

	public static float BasePosX, BasePosY;
	public static int zoomState;
	public static int boardX, boardY;
	public static bool questionAsk, moveState;
	public static int PlayerPosX, PlayerPosY;

	// Le z qui range l'objet d'une case selon sa rangée : une rangée plus basse passe devant.
	public static float calcZ(int x, int y) { return -1f + y * 0.01f; }
}
