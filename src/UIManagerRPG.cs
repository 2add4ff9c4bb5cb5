/*
 * Shows the RPG mode's figures on tk2d text meshes and a sprite bar. Awake publishes the instance
 * in a static field. RefreshInfoFight finds the fought mob in GameManagerRPG.listMonsters, reads
 * its type from the board code and computes its life, attack and defense into GlobalData.
 * ShowDetectedMob then rebuilds the mob panel from those values. The player's texts and life bar
 * are read from GlobalData each time they are updated.
 */
using UnityEngine;
using System;

// The RPG mode's interface: the player's and the mob's figures.
public class UIManagerRPG : MonoBehaviour {
	public static UIManagerRPG Instance;

	public GameObject itemSelected, myDad;
	public tk2dTextMesh TxtPlayerStats, TxtLife, TxtMobDamages;
	public tk2dSprite LifeBar;
	[HideInInspector] public GameObject detectedStuff;
	public string detectedBefore;
	public bool inFight;
	public string[] indexValues;
	public int[] values = new int[6];
	public char[] chArray = {'-'};
	public int numMob;
	public float diviseur = 1f;
	public float mobi = 10f;
	public bool mobIsBoss;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Loads the stats of the mob at (x, y) when a fight begins, as the other two modes do, from the
	/// RPG mob code MOB-type-level-minizone.
	/// </summary>
	public void RefreshInfoFight(int x, int y) {
		numMob = 0;
		// Every monster is scanned and the last one at (x, y) wins; with no match numMob stays 0
		// and mobIsBoss keeps its old value.
		for (int i = 0; i < GameManagerRPG.listMonsters.Count; i++) {
			if (GameManagerRPG.listMonsters[i].locX == x & GameManagerRPG.listMonsters[i].locY == y) {
				numMob = i;
				mobIsBoss = GameManagerRPG.listMonsters[numMob].isBoss;
			}
		}
		// Indexes 1 to 3 are parsed, so a code with fewer parts or a non-numeric field throws
		// before GlobalData changes.
		indexValues = LevelData.dataObjectsLayer[x, y].Split(chArray);
		values [1] = int.Parse (indexValues [1]);
		values [2] = int.Parse (indexValues [2]);
		values [3] = int.Parse (indexValues [3]);
		// A type of 0 changes nothing and shows no panel.
		if (values[1] != 0) {
			GlobalData.MOB_LOCX = x;
			GlobalData.MOB_LOCY = y;
			GlobalData.MOB_TYPE = values[1];
			GlobalData.MOB_REALLEVEL = GameManagerRPG.listMonsters[numMob].mobLevel;
			GlobalData.MOB_LEVEL = GameManagerRPG.listMonsters[numMob].mobBaseLevel;
			GlobalData.MOB_REALRANK = GameManagerRPG.listMonsters[numMob].realRank;
			GlobalData.MOB_RANK = GameManagerRPG.listMonsters[numMob].mobRank;
			GlobalData.MOB_ATTACK_BONUS = 0;
			GlobalData.MOB_DEFENSE_BONUS = 0;
			// The stats grow with the real level. Level 3 gives 2, so a type-1 mob (mobHPBonus 3)
			// starts at ceil((18 + 6) / 1) = 24 life.
			float miiiinus = 0.5f*(GlobalData.MOB_REALLEVEL+1);
			GlobalData.MOB_LIFE = Mathf.CeilToInt((9*miiiinus+LevelData.mobHPBonus [GlobalData.MOB_TYPE]*miiiinus)/diviseur);
			// Each rank above 1 adds mobi percent, rounded up: at rank 2, 24 becomes ceil(26.4) =
			// 27.
			GlobalData.MOB_LIFE = Mathf.CeilToInt (GlobalData.MOB_LIFE+GlobalData.MOB_LIFE*(GlobalData.MOB_REALRANK-1)*mobi/100);
			GlobalData.MOB_LIFEMAX = GlobalData.MOB_LIFE;
			// A stored life replaces the current life but not the maximum.
			if (GameManagerRPG.listMonsters[numMob].mobLife != -1) {
				GlobalData.MOB_LIFE = GameManagerRPG.listMonsters[numMob].mobLife;
			}
			GlobalData.MOB_DEFENSE = Mathf.CeilToInt((2*miiiinus+LevelData.mobDEFBonus [GlobalData.MOB_TYPE]*miiiinus)/diviseur);
			GlobalData.MOB_DEFENSE = Mathf.CeilToInt (GlobalData.MOB_DEFENSE+GlobalData.MOB_DEFENSE*(GlobalData.MOB_REALRANK-1)*mobi/100);
			GlobalData.MOB_ATTACK = Mathf.CeilToInt((5*miiiinus+LevelData.mobATTBonus [GlobalData.MOB_TYPE]*miiiinus)/diviseur);
			GlobalData.MOB_ATTACK = Mathf.CeilToInt (GlobalData.MOB_ATTACK+GlobalData.MOB_ATTACK*(GlobalData.MOB_REALRANK-1)*mobi/100);
			ShowDetectedMob();
		}
	}

	// The mob panel rebuilt with its figures, once for each mob type and level.
	public void ShowDetectedMob() {
		// The old panel is destroyed first, so fights never stack panels.
		DestroyImmediate(detectedStuff);
		detectedStuff = Instantiate(Resources.Load("Prefabs/GameUI/ItemSelectedMob"), itemSelected.transform.position, transform.rotation) as GameObject;
		detectedStuff.transform.parent = myDad.transform;
		detectedBefore = "mob"+GlobalData.MOB_TYPE+"-"+GlobalData.MOB_LEVEL;
		tk2dTextMesh mobText = detectedStuff.GetComponent<tk2dTextMesh>();
		// The level shown is the base level, not the real level the stats come from.
		mobText.text = "LIFE "+GlobalData.MOB_LIFE+"/"+GlobalData.MOB_LIFEMAX+" ATTACK "+GlobalData.MOB_ATTACK+" DEFENSE "+GlobalData.MOB_DEFENSE+" LEVEL "+GlobalData.MOB_LEVEL+(mobIsBoss ? " BOSS" : "");
		mobText.Commit();
	}

	public void ShowMobDamages(int lost) {
		TxtMobDamages.text = "-"+lost;
		TxtMobDamages.Commit();
	}

	public void UpdatePlayerStats() {
		TxtPlayerStats.text = "LIFE "+GlobalData.PLAYER_LIFE+"/"+GlobalData.PLAYER_LIFEMAX+" MANA "+GlobalData.PLAYER_MANA+"/"+GlobalData.PLAYER_MANAMAX+" GOLD "+GlobalData.PLAYER_GOLD+" XP "+GlobalData.PLAYER_XP+" PIETY "+GlobalData.PLAYER_PIETY;
		TxtPlayerStats.Commit();
	}

	public void UpdateLife() {
		TxtLife.text = GlobalData.PLAYER_LIFE+"/"+GlobalData.PLAYER_LIFEMAX;
		TxtLife.Commit();
	}

	public void UpdateLifeBar() {
		// The height is the life percentage, with negative life drawn as 0: 30 of 120 gives 25. A
		// PLAYER_LIFEMAX of 0 gives a non-finite scale.
		LifeBar.scale = new Vector3(100.0f, Mathf.Max(GlobalData.PLAYER_LIFE, 0) / GlobalData.PLAYER_LIFEMAX * 100, 100.0f);
	}
}
