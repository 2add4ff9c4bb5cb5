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

	// Le joueur
	public static int PLAYER_LEVEL = 1, PLAYER_CLASSNUM = 1, PLAYER_GENDER = 1;
	public static float PLAYER_LIFE = 100f, PLAYER_LIFEMAX = 100f, PLAYER_MANA = 50f, PLAYER_MANAMAX = 50f;
	public static float PLAYER_PITCH = 0f;
	public static int PLAYER_XP, PLAYER_GOLD, PLAYER_PIETY;
	public static int DUNGEON_ZONE = 1, DUNGEON_MINIZONE = 1;
	public static bool VOID, seeTRAPS;
	public static bool[] Cursed = new bool[4];

	// Les pouvoirs
	public static bool PowerSpell, WallSpell, IceSpell, PowerSpellAttack, showCursorEffect = true;
	public static int activePower, spellTaken = 1;
	public static bool POWER_Vaccine, POWER_Antidote, POWER_Reach, POWER_Regen, POWER_Shot, POWER_DivineLight;
	public static bool POWER_WizardEye, POWER_FireMissile, POWER_Teleport, POWER_Vanish, POWER_BackStab;
	public static int POWER_RegenRound;

	// Le monstre détecté ou combattu
	public static int MOB_LOCX, MOB_LOCY, MOB_TYPE, MOB_LEVEL, MOB_REALLEVEL, MOB_RANK, MOB_REALRANK;
	public static int MOB_LIFE, MOB_LIFEMAX, MOB_ATTACK, MOB_DEFENSE, MOB_ATTACK_BONUS, MOB_DEFENSE_BONUS;

	// Les potions et parchemins identifiés, par id - 1
	public static bool[] KnownPotionsRogue = new bool[8], KnownScrollsRogue = new bool[8];
	public static bool[] KnownPotionsCampaign = new bool[8], KnownScrollsCampaign = new bool[8];

	// Les PNJ, un enregistrement séparé par '#' par PNJ ; les champs 5 et 7 sont des clés de GameData.nameNPC.
	public static string[] npc1Content = {"1#0#0#0#0#npcSmith#0#npcSmith"};
	public static string[] npc2Content = {"1#0#0#0#0#npcPriest#0#npcPriest"};
	public static string[] npc3Content = {"1#0#0#0#0#npcSage#0#npcSage"};
	public static string[] npc4Content = {"1#0#0#0#0#npcThief#0#npcThief"};
	public static string[] npc5Content = {"1#0#0#0#0#npcWitch#0#npcWitch"};

	// Le z qui range l'objet d'une case selon sa rangée : une rangée plus basse passe devant.
	public static float calcZ(int x, int y) { return -1f + y * 0.01f; }
}
