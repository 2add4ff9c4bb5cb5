/*
 * Drives the info panel of a Unity roguelike UI. refreshInfo reads the board cell under the cursor
 * from the shared level layers and works out what sits there: a force tile, a wall, an item, a
 * trap, an NPC, a mob or nothing. It then replaces a single panel object, detectedStuff, with a
 * matching prefab placed at itemSelected and parented under myDad. The string detectedBefore
 * records what the panel currently shows, so repeated refreshes over the same cell do not rebuild
 * it. Mob stats come from level, rank and per-type bonus tables and are written to the static
 * GlobalData mob fields; RefreshInfoFight fills the same fields for a given cell, and both hand
 * off to ShowDetectedMob.
 */
using UnityEngine;
using System;

public partial class UIManagerROGUE : MonoBehaviour {

/// <summary>
/// Rebuilds the panel for the cell at GlobalData.boardX/boardY. Nothing changes while inFight is
/// set or while the cell is dark. The if-else chain is ordered: a tile cell (unless its object
/// starts with MOB-7) is claimed first, then walls, items and mobs, and finally a cell with none of
/// these clears the panel.
/// </summary>
public	void  refreshInfo()  {
		
		
		xBoardPos = GlobalData.boardX;
		yBoardPos = GlobalData.boardY;
		indexValues = LevelData.dataObjectsLayer[xBoardPos, yBoardPos].Split(chArray);

    // Fields 1 to 3 are parsed before any branch, so every objects-layer cell must split on '-'
    // into at least four fields with integers in those positions. Field 0 is the kind and field 1
    // the subtype: for example "ITEM-25-3-0" gives values[1]=25 and values[2]=3.
    values [1] = int.Parse (indexValues [1]);
    values [2] = int.Parse (indexValues [2]);
    values [3] = int.Parse (indexValues [3]);

    if (!inFight & !LevelData.dataDarksLayer [GlobalData.boardX, GlobalData.boardY]) {
			// When the tile is already shown, this nested check does nothing and the rest of the
			// chain is skipped too, so a tile cell never falls through to the wall or item
			// branches.
			if (LevelData.dataTilesLayer[xBoardPos, yBoardPos] && !LevelData.dataObjectsLayer[xBoardPos, yBoardPos].StartsWith("MOB-7")) { if (detectedBefore != "tile") {
			
				// Each branch destroys the previous panel before instantiating its own, which
				// keeps at most one detectedStuff under myDad.
				DestroyImmediate(detectedStuff);
	      detectedStuff = Instantiate (GameData.gamePrefabs [22], itemSelected.transform.position, transform.rotation)as GameObject;
        detectedStuff.transform.parent = myDad.transform;
				detectedBefore = "tile";
				// Tables are indexed with DUNGEON_MINIZONE-1, so minizones count from 1. The
				// damage is rounded up before it is split into three digit sprites.
				int uneValeur = Mathf.CeilToInt((float)LevelData.DamageTiles[GlobalData.DUNGEON_MINIZONE-1]);
				modifBasicRed("wallnumber1","wallnumber2","wallnumber3", uneValeur);
				tk2dTextMesh whoCares = GameObject.Find("TxtWallName").GetComponent<tk2dTextMesh>();
				whoCares.text = "Wall of Force "+GlobalData.DUNGEON_MINIZONE;
				whoCares.Commit();
			}}else if (indexValues[0] == "WALL" && indexValues[1] == "1" && detectedBefore != "wall1") {
				DestroyImmediate(detectedStuff);
	      detectedStuff = Instantiate (GameData.gamePrefabs [76], itemSelected.transform.position, transform.rotation)as GameObject;
        detectedStuff.transform.parent = myDad.transform;
				detectedBefore = "wall1";
			}else if (indexValues[0] == "WALL" && indexValues[1] == "2" && detectedBefore != "wall2") {
				DestroyImmediate(detectedStuff);
	      detectedStuff = Instantiate (GameData.gamePrefabs [77], itemSelected.transform.position, transform.rotation)as GameObject;
        detectedStuff.transform.parent = myDad.transform;
				detectedBefore = "wall2";
				// DamageFire has two columns per minizone: column 0 feeds the wallnumber digits
				// and column 1 the wallnumberR digits.
				int uneValeur = Mathf.CeilToInt((float)LevelData.DamageFire[GlobalData.DUNGEON_MINIZONE-1,0]);
				modifBasicRed("wallnumber1","wallnumber2","wallnumber3", uneValeur);
				uneValeur = Mathf.CeilToInt((float)LevelData.DamageFire[GlobalData.DUNGEON_MINIZONE-1,1]);
				modifBasicRed("wallnumberR1","wallnumberR2","wallnumberR3", uneValeur);
				tk2dTextMesh whoCares = GameObject.Find("TxtWallName").GetComponent<tk2dTextMesh>();
        whoCares.text = "Wall of Fire "+GlobalData.DUNGEON_MINIZONE;
				whoCares.Commit();
			}else if (indexValues[0] == "WALL" && indexValues[1] == "3" && detectedBefore != "wall3") {
				DestroyImmediate(detectedStuff);
	      detectedStuff = Instantiate (GameData.gamePrefabs [78], itemSelected.transform.position, transform.rotation)as GameObject;
        detectedStuff.transform.parent = myDad.transform;
				detectedBefore = "wall3";
      }else if (indexValues[0] == "ITEM" && detectedBefore != "item"+indexValues[1]+"-"+indexValues[2]) {
				DestroyImmediate(detectedStuff);
				// Subtype 0 is resolved by GlobalData.spellTaken. Values 1, 2, and 3 or more get
				// their own prefabs here, while 0 or less falls to the final else, which builds
				// prefab 23 with the dispel text.
				if (values [1] == 0 & GlobalData.spellTaken == 1) {
					detectedStuff = Instantiate (GameData.gamePrefabs[56], itemSelected.transform.position, transform.rotation)as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					tk2dTextMesh whoCares = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
					whoCares.text = "Tome of Magic "+GlobalData.DUNGEON_MINIZONE;
					whoCares.Commit();
					tk2dTextMesh whoDood = GameObject.Find("TxtStatEffect").GetComponent<tk2dTextMesh>();
					whoDood.text = "CURE ALL "+GlobalData.DUNGEON_MINIZONE;
					whoDood.Commit();
					whoDood = GameObject.Find("TxtStatEffect2").GetComponent<tk2dTextMesh>();
					whoDood.text = "Mana Cost: "+LevelData.ManaCostBooks[GlobalData.DUNGEON_MINIZONE-1,1];
					whoDood.Commit();
				}else if (values [1] == 0 & GlobalData.spellTaken == 2) {
					detectedStuff = Instantiate (GameData.gamePrefabs[57], itemSelected.transform.position, transform.rotation)as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					tk2dTextMesh whoCares = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
					whoCares.text = "Tome of Magic "+GlobalData.DUNGEON_MINIZONE;
					whoCares.Commit();
					tk2dTextMesh whoDood = GameObject.Find("TxtStatEffect").GetComponent<tk2dTextMesh>();
					whoDood.text = "FROST BLAST "+GlobalData.DUNGEON_MINIZONE;
					whoDood.Commit();
					GameObject coolDood = GameObject.Find("TxtStatEffect2");
					int dudes = GlobalData.DUNGEON_MINIZONE-1;
					// In this branch spellTaken is 2, so the added term is zero and the hit shown
					// is the minizone's DamageFrozeBlast unchanged.
					int damageDood = LevelData.DamageFrozeBlast[dudes]+(GlobalData.spellTaken-2);
					string wowString = "Cost: "+LevelData.ManaCostBooks[dudes,2]+" Hit: "+damageDood;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					coolDood.GetComponent<tk2dTextMesh>().text = wowString;
					coolDood.GetComponent<tk2dTextMesh>().Commit();
				}else if (values [1] == 0 & GlobalData.spellTaken >= 3) {
					detectedStuff = Instantiate (GameData.gamePrefabs[58], itemSelected.transform.position, transform.rotation)as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else if (values [1] == 17) {
					detectedStuff = Instantiate (GameData.gamePrefabs[40], itemSelected.transform.position, transform.rotation)as GameObject;
          detectedStuff.transform.parent = myDad.transform;
				  detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else if (values [1] == 19) {
					detectedStuff = Instantiate (GameData.gamePrefabs[41], itemSelected.transform.position, transform.rotation)as GameObject;
          detectedStuff.transform.parent = myDad.transform;
				  detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else if (values [1] == 21) {
					detectedStuff = Instantiate (GameData.gamePrefabs[42], itemSelected.transform.position, transform.rotation)as GameObject;
          detectedStuff.transform.parent = myDad.transform;
				  detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else if (values [1] == 18) {
					detectedStuff = Instantiate (GameData.gamePrefabs[62], itemSelected.transform.position, transform.rotation)as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else if (values [1] == 20) {
					detectedStuff = Instantiate (GameData.gamePrefabs[63], itemSelected.transform.position, transform.rotation)as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else if (values [1] == 22) {
					detectedStuff = Instantiate (GameData.gamePrefabs[64], itemSelected.transform.position, transform.rotation)as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else if (values [1] == 23) {
					detectedStuff = Instantiate (GameData.gamePrefabs[43], itemSelected.transform.position, transform.rotation)as GameObject;
          detectedStuff.transform.parent = myDad.transform;
				  detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else if (values [1] == 8) {
					// Traps 8, 9 and 10 are shown only to class 2, 3 and 1 respectively, or to
					// anyone when seeTRAPS is set. When a trap is hidden, the old panel has
					// already been destroyed and detectedBefore stays as it was, so this branch
					// runs again on every refresh.
					if (GlobalData.PLAYER_CLASSNUM == 2 || GlobalData.seeTRAPS) {
						detectedStuff = Instantiate (GameData.gamePrefabs[31], itemSelected.transform.position, transform.rotation)as GameObject;
						detectedStuff.transform.parent = myDad.transform;
						detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					}
				}else if (values [1] == 9) {
					if (GlobalData.PLAYER_CLASSNUM == 3 || GlobalData.seeTRAPS) {
						detectedStuff = Instantiate (GameData.gamePrefabs[32], itemSelected.transform.position, transform.rotation)as GameObject;
						detectedStuff.transform.parent = myDad.transform;
						tk2dTextMesh whoCares = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
						whoCares.text = "Magical Ward "+GlobalData.DUNGEON_MINIZONE;
						whoCares.Commit();
						tk2dTextMesh whoDood = GameObject.Find("TxtStatEffect2").GetComponent<tk2dTextMesh>();
						whoDood.text = "Damages "+LevelData.DamageTraps[GlobalData.DUNGEON_MINIZONE-1];
						whoDood.Commit();
						detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					}
				}else if (values [1] == 10) {
					if (GlobalData.PLAYER_CLASSNUM == 1 || GlobalData.seeTRAPS) {
						detectedStuff = Instantiate (GameData.gamePrefabs[33], itemSelected.transform.position, transform.rotation)as GameObject;
						detectedStuff.transform.parent = myDad.transform;
						tk2dTextMesh whoCares = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
						whoCares.text = "Natural Trap "+GlobalData.DUNGEON_MINIZONE;
						whoCares.Commit();
						GameObject unObjet = GameObject.Find("TxtStatEffect2");
						// This is the only text lookup in the method that tolerates a missing
						// object. The poison part indexes DamagePoison by the player's
						// rapportLevel, plus three per earlier minizone, minus one: with
						// rapportLevel giving 2 in minizone 2, the index is 2+3-1=4.
						if (unObjet != null) {
							tk2dTextMesh whoDood = unObjet.GetComponent<tk2dTextMesh>();
							whoDood.text = "Damages "+LevelData.DamageTrapsPoison[GlobalData.DUNGEON_MINIZONE-1]+"+"+LevelData.DamagePoison[LevelData.rapportLevel[GlobalData.PLAYER_LEVEL]+3*(GlobalData.DUNGEON_MINIZONE-1)-1]+"/R";
							whoDood.Commit();
						}
						detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					}
				}else if (values [1] == 24) {
					// The equipment prefab name is built from the type, rarity and id of
					// InventoryROGUE.equip at index values[2]. For example, type 1, rarity 2 and
					// id 3 load ItemSelected123 from Prefabs/GameUI/Unknown.
					detectedStuff = Instantiate (Resources.Load("Prefabs/GameUI/Unknown/ItemSelected"+InventoryROGUE.equip[values[2]].type+InventoryROGUE.equip[values[2]].rarity+InventoryROGUE.equip[values[2]].id) as GameObject, itemSelected.transform.position, transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else if (values [1] == 25) {
					// Known-potion flags are indexed by values[2]-1, so variants count from 1. An
					// unknown potion shows the generic ItemSelectedLootPotion0 prefab instead of
					// its own.
					if (!GlobalData.KnownPotionsRogue[values[2]-1]) {
						detectedStuff = Instantiate (Resources.Load("Prefabs/GameUI/ItemSelectedLootPotion0") as GameObject, itemSelected.transform.position, transform.rotation) as GameObject;
					}else{
						detectedStuff = Instantiate (Resources.Load("Prefabs/GameUI/ItemSelectedLootPotion"+values[2]) as GameObject, itemSelected.transform.position, transform.rotation) as GameObject;
					}
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else if (values [1] == 26) {
					// Scrolls follow the same rule as potions, using the KnownScrollsRogue flags
					// and the Scroll0 fallback.
					if (!GlobalData.KnownScrollsRogue[values[2]-1]) {
						detectedStuff = Instantiate (Resources.Load("Prefabs/GameUI/ItemSelectedLootScroll0") as GameObject, itemSelected.transform.position, transform.rotation) as GameObject;
					}else{
						detectedStuff = Instantiate (Resources.Load("Prefabs/GameUI/ItemSelectedLootScroll"+values[2]) as GameObject, itemSelected.transform.position, transform.rotation) as GameObject;
					}
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else if (values [1] == 27) {
					detectedStuff = Instantiate (Resources.Load("Prefabs/GameUI/ItemSelectedTeleport4") as GameObject, itemSelected.transform.position, transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else if (values [1] == 28) {
					detectedStuff = Instantiate (GameData.gamePrefabs[81], itemSelected.transform.position, transform.rotation)as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					// Each NPC entry is a '#'-separated record taken at values[2]-1. Field 5 names
					// both the material for QuadNPC and the key into GameData.nameNPC for its
					// caption.
					string[] sep = GlobalData.npc1Content[values[2]-1].Split("#"[0]);
					GameObject unNPC = GameObject.Find("QuadNPC");
					GameObject unTexte = GameObject.Find("TxtItemNPC");
					unNPC.GetComponent<MeshRenderer>().material = Resources.Load("Materials/"+sep[5]) as Material;
					unTexte.GetComponent<tk2dTextMesh>().text = GameData.nameNPC[sep[5]];
					unTexte.GetComponent<tk2dTextMesh>().Commit();
				}else if (values [1] == 29) {
					detectedStuff = Instantiate (GameData.gamePrefabs[82], itemSelected.transform.position, transform.rotation)as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					string[] sep = GlobalData.npc2Content[values[2]-1].Split("#"[0]);
					GameObject unNPC = GameObject.Find("QuadNPC");
					GameObject unTexte = GameObject.Find("TxtItemNPC");
					unNPC.GetComponent<MeshRenderer>().material = Resources.Load("Materials/"+sep[5]) as Material;
					unTexte.GetComponent<tk2dTextMesh>().text = GameData.nameNPC[sep[5]];
					unTexte.GetComponent<tk2dTextMesh>().Commit();
				}else if (values [1] == 30) {
					detectedStuff = Instantiate (GameData.gamePrefabs[83], itemSelected.transform.position, transform.rotation)as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					// The npc3, npc4 and npc5 records hold the portrait name in field 7 rather
					// than field 5.
					string[] sep = GlobalData.npc3Content[values[2]-1].Split("#"[0]);
					GameObject unNPC = GameObject.Find("QuadNPC");
					GameObject unTexte = GameObject.Find("TxtItemNPC");
					unNPC.GetComponent<MeshRenderer>().material = Resources.Load("Materials/"+sep[7]) as Material;
					unTexte.GetComponent<tk2dTextMesh>().text = GameData.nameNPC[sep[7]];
					unTexte.GetComponent<tk2dTextMesh>().Commit();
				}else if (values [1] == 31) {
					detectedStuff = Instantiate (GameData.gamePrefabs[84], itemSelected.transform.position, transform.rotation)as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					string[] sep = GlobalData.npc4Content[values[2]-1].Split("#"[0]);
					GameObject unNPC = GameObject.Find("QuadNPC");
					GameObject unTexte = GameObject.Find("TxtItemNPC");
					unNPC.GetComponent<MeshRenderer>().material = Resources.Load("Materials/"+sep[7]) as Material;
					unTexte.GetComponent<tk2dTextMesh>().text = GameData.nameNPC[sep[7]];
					unTexte.GetComponent<tk2dTextMesh>().Commit();
				}else if (values [1] == 32) {
					detectedStuff = Instantiate (GameData.gamePrefabs[85], itemSelected.transform.position, transform.rotation)as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					string[] sep = GlobalData.npc5Content[values[2]-1].Split("#"[0]);
					GameObject unNPC = GameObject.Find("QuadNPC");
					GameObject unTexte = GameObject.Find("TxtItemNPC");
					unNPC.GetComponent<MeshRenderer>().material = Resources.Load("Materials/"+sep[7]) as Material;
					unTexte.GetComponent<tk2dTextMesh>().text = GameData.nameNPC[sep[7]];
					unTexte.GetComponent<tk2dTextMesh>().Commit();
				}else if (values [1] == 33) {
					// Subtype 33 records detectedBefore even when hidden, so unlike traps 8 to 10
					// it is not retried until detectedBefore changes.
					if (GlobalData.seeTRAPS) {
						detectedStuff = Instantiate (GameData.gamePrefabs[86], itemSelected.transform.position, transform.rotation)as GameObject;
						detectedStuff.transform.parent = myDad.transform;
					}
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}else{
					// Remaining subtypes use prefab 23 plus the subtype, so subtype 1 builds
					// prefab 24. Subtypes 0, 1 and 2 also fill in their text.
					detectedStuff = Instantiate (GameData.gamePrefabs[23+values[1]], itemSelected.transform.position, transform.rotation)as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					if (values[1] == 1){
						tk2dTextMesh whoCares = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
						whoCares.text = "Chicken Leg "+GlobalData.DUNGEON_MINIZONE;
						whoCares.Commit();
						tk2dTextMesh whoDood = GameObject.Find("TxtStatEffect").GetComponent<tk2dTextMesh>();
						whoDood.text = "Heal "+LevelData.ChickenGive[GlobalData.DUNGEON_MINIZONE-1]+" Life points";
						whoDood.Commit();
						// The in-fight amount is a fifth of the full amount, rounded up: a heal of
						// 12 shows 3.
						int cool = Mathf.CeilToInt(LevelData.ChickenGive[GlobalData.DUNGEON_MINIZONE-1]*0.2f);
						whoDood = GameObject.Find("TxtStatEffect2").GetComponent<tk2dTextMesh>();
						whoDood.text = "Only "+cool+" in fight";
						whoDood.Commit();
					}else if (values[1] == 0){
						tk2dTextMesh whoCares = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
						whoCares.text = "Tome of Magic "+GlobalData.DUNGEON_MINIZONE;
						whoCares.Commit();
						tk2dTextMesh whoDood = GameObject.Find("TxtStatEffect").GetComponent<tk2dTextMesh>();
						whoDood.text = "DISPEL MAGIC "+GlobalData.DUNGEON_MINIZONE;
						whoDood.Commit();
						whoDood = GameObject.Find("TxtStatEffect2").GetComponent<tk2dTextMesh>();
						whoDood.text = "Mana Cost: "+LevelData.ManaCostBooks[GlobalData.DUNGEON_MINIZONE-1,0];
						whoDood.Commit();
					}else if (values[1] == 2){
						tk2dTextMesh whoCares = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
						whoCares.text = "Mana Charm "+GlobalData.DUNGEON_MINIZONE;
						whoCares.Commit();
						tk2dTextMesh whoDood = GameObject.Find("TxtStatEffect").GetComponent<tk2dTextMesh>();
						whoDood.text = "Restore "+LevelData.ManaGive[GlobalData.DUNGEON_MINIZONE-1]+" Mana";
						whoDood.Commit();
						int cool = Mathf.CeilToInt(LevelData.ManaGive[GlobalData.DUNGEON_MINIZONE-1]*0.2f);
						whoDood = GameObject.Find("TxtStatEffect2").GetComponent<tk2dTextMesh>();
						whoDood.text = "Only "+cool+" in fight";
						whoDood.Commit();
					}
				}
		  }else if (indexValues[0] == "MOB" & detectedBefore != "mob"+indexValues[1]+"-"+indexValues[2]) {
			  numMob = 0;
        // The monster record is found by board position and the last match wins. With no match,
        // numMob stays 0 and the first monster's record is used.
        for (int i = 0; i < GameManagerROGUE.listMonsters.Count; i++) {
					if (GameManagerROGUE.listMonsters[i].locX == xBoardPos & GameManagerROGUE.listMonsters[i].locY == yBoardPos) {
					  numMob = i;
				  }
			  }
		    // Mob cells must carry six fields, since fields 4 and 5 are parsed here.
		    values [4] = int.Parse (indexValues [4]);
		    values [5] = int.Parse (indexValues [5]);
		    GlobalData.MOB_LOCX = GlobalData.boardX;
		    GlobalData.MOB_LOCY = GlobalData.boardY;
		    GlobalData.MOB_TYPE = values[1];
		    GlobalData.MOB_REALLEVEL = GameManagerROGUE.listMonsters[numMob].mobLevel;
		    GlobalData.MOB_LEVEL = GameManagerROGUE.listMonsters[numMob].mobBaseLevel;
		    GlobalData.MOB_REALRANK = GameManagerROGUE.listMonsters[numMob].realRank;
		    GlobalData.MOB_RANK = GameManagerROGUE.listMonsters[numMob].mobRank;
		    GlobalData.MOB_ATTACK_BONUS = 0;
		    GlobalData.MOB_DEFENSE_BONUS = 0;
		    // Stats scale with half of (real level + 1), are divided by diviseur and rounded up,
		    // then raised by mobi percent per rank above 1. With real level 3 the factor is 2;
		    // with an HP bonus of 1 and diviseur 1, life is ceil((9*2+1*2)/1)=20, and at real rank
		    // 3 with mobi 10 it becomes 20+20*2*10/100=24.
		    float miiiinus = 0.5f*(GlobalData.MOB_REALLEVEL+1);
		    GlobalData.MOB_LIFE = Mathf.CeilToInt((9*miiiinus+LevelData.mobHPBonus [GlobalData.MOB_TYPE]*miiiinus)/diviseur);
		    GlobalData.MOB_LIFE = Mathf.CeilToInt (GlobalData.MOB_LIFE+GlobalData.MOB_LIFE*(GlobalData.MOB_REALRANK-1)*mobi/100);
		    // LIFEMAX keeps the computed full value. A stored mobLife other than -1 replaces only
		    // the current life, so a wounded mob shows, for example, 15/24.
		    GlobalData.MOB_LIFEMAX = GlobalData.MOB_LIFE;
		    if (GameManagerROGUE.listMonsters[numMob].mobLife != -1) {
			    GlobalData.MOB_LIFE = GameManagerROGUE.listMonsters[numMob].mobLife;
		    }
		    // Defense and attack use the same formula, with base factors 2 and 5 instead of 9.
		    GlobalData.MOB_DEFENSE = Mathf.CeilToInt((2*miiiinus+LevelData.mobDEFBonus [GlobalData.MOB_TYPE]*miiiinus)/diviseur);
		    GlobalData.MOB_DEFENSE = Mathf.CeilToInt (GlobalData.MOB_DEFENSE+GlobalData.MOB_DEFENSE*(GlobalData.MOB_REALRANK-1)*mobi/100);
		    GlobalData.MOB_ATTACK = Mathf.CeilToInt((5*miiiinus+LevelData.mobATTBonus [GlobalData.MOB_TYPE]*miiiinus)/diviseur);
		    GlobalData.MOB_ATTACK = Mathf.CeilToInt (GlobalData.MOB_ATTACK+GlobalData.MOB_ATTACK*(GlobalData.MOB_REALRANK-1)*mobi/100);
		    // ShowDetectedMob reads the GlobalData fields set just above, so it must run after
		    // them.
		    ShowDetectedMob();
      }else if (indexValues[0] != "MOB" & indexValues[0] != "ITEM" & indexValues[0] != "WALL" & !LevelData.dataTilesLayer[xBoardPos,yBoardPos] & detectedBefore != "empty") {
			  DestroyImmediate(detectedStuff);
        detectedBefore = "empty";
      }
	  }
  }

/// <summary>
/// Loads the mob at board cell (x, y) into GlobalData and shows its panel, without the dark, fight
/// or cache checks of refreshInfo. It also sets mobIsBoss from the matched monster; refreshInfo
/// never updates that flag, so the BOSS tag on its panels keeps the value from the last call here.
/// </summary>
public void RefreshInfoFight( int x , int y) {
  numMob = 0;

  for (int i = 0; i < GameManagerROGUE.listMonsters.Count; i++) {
    if (GameManagerROGUE.listMonsters[i].locX == x & GameManagerROGUE.listMonsters[i].locY == y) {
      numMob = i;
			if (GameManagerROGUE.listMonsters[numMob].isBoss) {
				mobIsBoss = true;
			} else {
				mobIsBoss = false;
			}
    }
  }
  // All five numeric fields are parsed without checking the kind, so the cell must hold six
  // fields. A subtype of 0 leaves GlobalData and the panel untouched.
  indexValues = LevelData.dataObjectsLayer[x, y].Split(chArray);
  values [1] = int.Parse (indexValues [1]);
  values [2] = int.Parse (indexValues [2]);
  values [3] = int.Parse (indexValues [3]);
  values [4] = int.Parse (indexValues [4]);
  values [5] = int.Parse (indexValues [5]);
  if (values[1] != 0) {
    GlobalData.MOB_LOCX = x;
    GlobalData.MOB_LOCY = y;
    GlobalData.MOB_TYPE = values[1];
    GlobalData.MOB_REALLEVEL = GameManagerROGUE.listMonsters[numMob].mobLevel;
    GlobalData.MOB_LEVEL = GameManagerROGUE.listMonsters[numMob].mobBaseLevel;
    GlobalData.MOB_REALRANK = GameManagerROGUE.listMonsters[numMob].realRank;
    GlobalData.MOB_RANK = GameManagerROGUE.listMonsters[numMob].mobRank;
    GlobalData.MOB_ATTACK_BONUS = 0;
    GlobalData.MOB_DEFENSE_BONUS = 0;
		// This is the same stat formula as in refreshInfo; a change to one must be mirrored in the
		// other for the two panels to agree.
		float miiiinus = 0.5f*(GlobalData.MOB_REALLEVEL+1);
    GlobalData.MOB_LIFE = Mathf.CeilToInt((9*miiiinus+LevelData.mobHPBonus [GlobalData.MOB_TYPE]*miiiinus)/diviseur);
		GlobalData.MOB_LIFE = Mathf.CeilToInt (GlobalData.MOB_LIFE+GlobalData.MOB_LIFE*(GlobalData.MOB_REALRANK-1)*mobi/100);
		GlobalData.MOB_LIFEMAX = GlobalData.MOB_LIFE;
    if (GameManagerROGUE.listMonsters[numMob].mobLife != -1) {
			GlobalData.MOB_LIFE = GameManagerROGUE.listMonsters[numMob].mobLife;
    }
    GlobalData.MOB_DEFENSE = Mathf.CeilToInt((2*miiiinus+LevelData.mobDEFBonus [GlobalData.MOB_TYPE]*miiiinus)/diviseur);
		GlobalData.MOB_DEFENSE = Mathf.CeilToInt (GlobalData.MOB_DEFENSE+GlobalData.MOB_DEFENSE*(GlobalData.MOB_REALRANK-1)*mobi/100);
		GlobalData.MOB_ATTACK = Mathf.CeilToInt((5*miiiinus+LevelData.mobATTBonus [GlobalData.MOB_TYPE]*miiiinus)/diviseur);
    GlobalData.MOB_ATTACK = Mathf.CeilToInt (GlobalData.MOB_ATTACK+GlobalData.MOB_ATTACK*(GlobalData.MOB_REALRANK-1)*mobi/100);

    ShowDetectedMob();
  }
}

	/// <summary>
	/// Set in Awake to the last instance that woke, giving other code a static route to this
	/// component.
	/// </summary>
	public static UIManagerROGUE Instance;

	public GameObject itemSelected, myDad;
	public tk2dTextMesh TxtPlayerStats, TxtLife, TxtMobDamages;
	public tk2dSprite LifeBar;
	/// <summary>
	/// The one panel object currently shown; each branch destroys it before creating the next.
	/// </summary>
	[HideInInspector] public GameObject detectedStuff;
	/// <summary>
	/// Key of what the panel shows: "tile", "wall1" to "wall3",
	/// "item&lt;subtype&gt;-&lt;variant&gt;", "mob&lt;type&gt;-&lt;level&gt;" or "empty".
	/// </summary>
	public string detectedBefore;
	public bool inFight;
	public int xBoardPos, yBoardPos;
	public string[] indexValues;
	/// <summary>
	/// Parsed integer fields of the current cell, at the same indices as indexValues; slots 1 to 5
	/// are filled.
	/// </summary>
	public int[] values = new int[6];
	public char[] chArray = {'-'};
	public int numMob;
	/// <summary>
	/// Divides the base mob stats before rounding; a value of 1 leaves them as computed.
	/// </summary>
	public float diviseur = 1f;
	/// <summary>
	/// Percent added to each mob stat per rank above 1.
	/// </summary>
	public float mobi = 10f;
	public bool mobIsBoss;

	void Awake() {
		Instance = this;
	}

	// The three digit sprites named a, b and c show the value's hundreds, tens and units.
	void modifBasicRed(string a, string b, string c, int value) {
		// Only three digits fit: 1234 shows 2, 3, 4, and 47 shows 0, 4, 7.
		GameObject.Find(a).GetComponent<tk2dSprite>().spriteId = value / 100 % 10;
		GameObject.Find(b).GetComponent<tk2dSprite>().spriteId = value / 10 % 10;
		GameObject.Find(c).GetComponent<tk2dSprite>().spriteId = value % 10;
	}

	// The mob panel rebuilt with its figures, once for each mob type and level.
	public void ShowDetectedMob() {
		// Replaces the panel with the generic mob prefab and writes a single line, for example
		// "LIFE 15/24 ATTACK 10 DEFENSE 5 LEVEL 2 BOSS" when mobIsBoss is set.
		DestroyImmediate(detectedStuff);
		detectedStuff = Instantiate(Resources.Load("Prefabs/GameUI/ItemSelectedMob"), itemSelected.transform.position, transform.rotation) as GameObject;
		detectedStuff.transform.parent = myDad.transform;
		detectedBefore = "mob"+GlobalData.MOB_TYPE+"-"+GlobalData.MOB_LEVEL;
		tk2dTextMesh mobText = detectedStuff.GetComponent<tk2dTextMesh>();
		mobText.text = "LIFE "+GlobalData.MOB_LIFE+"/"+GlobalData.MOB_LIFEMAX+" ATTACK "+GlobalData.MOB_ATTACK+" DEFENSE "+GlobalData.MOB_DEFENSE+" LEVEL "+GlobalData.MOB_LEVEL+(mobIsBoss ? " BOSS" : "");
		mobText.Commit();
	}

	/// <summary>
	/// Shows the loss as a negative figure, so 7 becomes "-7".
	/// </summary>
	public void ShowMobDamages(int lost) {
		TxtMobDamages.text = "-"+lost;
		TxtMobDamages.Commit();
	}

	/// <summary>
	/// Rewrites the stats line from GlobalData on each call; the method holds no state of its own.
	/// </summary>
	public void UpdatePlayerStats() {
		TxtPlayerStats.text = "LIFE "+GlobalData.PLAYER_LIFE+"/"+GlobalData.PLAYER_LIFEMAX+" MANA "+GlobalData.PLAYER_MANA+"/"+GlobalData.PLAYER_MANAMAX+" GOLD "+GlobalData.PLAYER_GOLD+" XP "+GlobalData.PLAYER_XP+" PIETY "+GlobalData.PLAYER_PIETY;
		TxtPlayerStats.Commit();
	}

	public void UpdateLife() {
		TxtLife.text = GlobalData.PLAYER_LIFE+"/"+GlobalData.PLAYER_LIFEMAX;
		TxtLife.Commit();
	}

	public void UpdateLifeBar() {
		// The bar's y scale follows life against its maximum, with negative life counted as zero;
		// x and z stay at 100.
		LifeBar.scale = new Vector3(100.0f, Mathf.Max(GlobalData.PLAYER_LIFE, 0) / GlobalData.PLAYER_LIFEMAX * 100, 100.0f);
	}
}
