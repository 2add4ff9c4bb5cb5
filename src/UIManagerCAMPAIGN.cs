/*
 * Builds the campaign screen's info panel for the board cell that is selected or being fought, and
 * redraws the player's stat texts. refreshInfo reads the cell at GlobalData.boardX/boardY and
 * splits its object-layer string on '-'. From the parts it picks one prefab, places it at
 * itemSelected's position under myDad, and fills names and numbers from LevelData tables. For
 * mobs, refreshInfo and RefreshInfoFight find the entry in GameManagerCAMPAIGN.listMonsters, write
 * its life, attack and defense into GlobalData's MOB_ fields, and pass on to ShowDetectedMob.
 * detectedStuff holds the one panel on show and detectedBefore a key for it, so a repeat call for
 * the same thing builds nothing.
 */
using UnityEngine;
using DG.Tweening;

public partial class UIManagerCAMPAIGN : MonoBehaviour {
	
	/// <summary>
	/// Rebuilds the panel only when the cell's content key differs from detectedBefore. It does
	/// nothing while inFight is set or the cell is dark, so it can run on every cursor move.
	/// </summary>
	public void refreshInfo(){
		xBoardPos = GlobalData.boardX;
		yBoardPos = GlobalData.boardY;
		
		// The parts are the kind text at index 0 ("WALL", "ITEM", "MOB" or other), then numbers.
		// values[0] is never filled; values[i] mirrors indexValues[i].
		indexValues = LevelData.dataObjectsLayer[xBoardPos,yBoardPos].Split (chArray);
		// This parsing runs before any branch, so every cell string, empty ones included, needs at
		// least four '-'-separated parts with numbers at positions 1 to 3, or int.Parse or the
		// indexing throws.
		values [1] = int.Parse (indexValues [1]);
		values [2] = int.Parse (indexValues [2]);
		values [3] = int.Parse (indexValues [3]);

		
		if(!inFight && !LevelData.dataDarksLayer[GlobalData.boardX,GlobalData.boardY]){
			
			// The second test is nested, so a tile that is already shown ("tile") ends the whole
			// chain here without reaching the else-if branches. A tile whose object string starts
			// with "MOB-7" skips the wall panel and falls through to the MOB branch.
			if(LevelData.dataTilesLayer[xBoardPos,yBoardPos] && !LevelData.dataObjectsLayer[xBoardPos,yBoardPos].StartsWith("MOB-7")){ if(detectedBefore != "tile"){
				// DestroyImmediate removes the old panel at once, so the GameObject.Find calls
				// below cannot land on the old panel's text objects. A deferred Destroy would
				// leave it findable until the end of the frame.
				DestroyImmediate(detectedStuff);
				detectedStuff = Instantiate(GameData.gamePrefabs[22],itemSelected.transform.position,transform.rotation) as GameObject;
				detectedStuff.transform.parent = myDad.transform;
				detectedBefore = "tile";

				// Damage tables are indexed by minizone minus one, so minizone 1 reads entry 0.
				// CeilToInt rounds up, e.g. 12.2 shows as 13.
				int damWall = Mathf.CeilToInt(LevelData.DamageTiles[GlobalData.DUNGEON_MINIZONE-1]);
				modifBasicRed("wallnumber1","wallnumber2","wallnumber3",damWall);
				tk2dTextMesh theNameWall = GameObject.Find("TxtWallName").GetComponent<tk2dTextMesh>();
				theNameWall.text = "Wall of Force "+GlobalData.DUNGEON_MINIZONE;
				theNameWall.Commit();
			}}
			else if(indexValues[0] == "WALL" && indexValues[1] == "1" && detectedBefore != "wall1"){
				DestroyImmediate(detectedStuff);
				detectedStuff = Instantiate(GameData.gamePrefabs[76],itemSelected.transform.position,transform.rotation) as GameObject;
				detectedStuff.transform.parent = myDad.transform;
				detectedBefore = "wall1";
			}
			else if(indexValues[0] == "WALL" && indexValues[1] == "2" && detectedBefore != "wall2"){
				DestroyImmediate(detectedStuff);
				detectedStuff = Instantiate(GameData.gamePrefabs[77],itemSelected.transform.position,transform.rotation) as GameObject;
				detectedStuff.transform.parent = myDad.transform;
				detectedBefore = "wall2";

				// The fire wall shows two figures: column 0 goes to the wallnumber sprites and
				// column 1 to the wallnumberR sprites.
				int damWall = Mathf.CeilToInt(LevelData.DamageFire[GlobalData.DUNGEON_MINIZONE-1,0]);
				modifBasicRed("wallnumber1","wallnumber2","wallnumber3",damWall);
				damWall = Mathf.CeilToInt(LevelData.DamageFire[GlobalData.DUNGEON_MINIZONE-1,1]);
				modifBasicRed("wallnumberR1","wallnumberR2","wallnumberR3",damWall);

				tk2dTextMesh theNameWall = GameObject.Find("TxtWallName").GetComponent<tk2dTextMesh>();
				theNameWall.text = "Wall of Fire "+GlobalData.DUNGEON_MINIZONE;
				theNameWall.Commit();
			}
			else if(indexValues[0] == "WALL" && indexValues[1] == "3" && detectedBefore != "wall3"){
				DestroyImmediate(detectedStuff);
				detectedStuff = Instantiate(GameData.gamePrefabs[78],itemSelected.transform.position,transform.rotation) as GameObject;
				detectedStuff.transform.parent = myDad.transform;
				detectedBefore = "wall3";
			}
			else if(indexValues[0] == "ITEM" && detectedBefore != "item"+indexValues[1]+"-"+indexValues[2]){
				DestroyImmediate(detectedStuff);
				// For type 0, GlobalData.spellTaken picks the tome shown: 1, 2, or 3 and up. A
				// spellTaken below 1 matches none of these and reaches the final else, which shows
				// DISPEL MAGIC with prefab 23.
				if(values[1] == 0 && GlobalData.spellTaken == 1){
					detectedStuff = Instantiate(GameData.gamePrefabs[56],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];

					tk2dTextMesh theName = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
					theName.text = "Tome of Magic " + GlobalData.DUNGEON_MINIZONE;
					theName.Commit();

					tk2dTextMesh theStat = GameObject.Find("TxtStatEffect").GetComponent<tk2dTextMesh>();
					theStat.text = "CURE ALL "+GlobalData.DUNGEON_MINIZONE;
					theStat.Commit();

					tk2dTextMesh theStat3 = GameObject.Find("TxtStatEffect2").GetComponent<tk2dTextMesh>();
					theStat3.text = "Mana Cost: "+LevelData.ManaCostBooks[GlobalData.DUNGEON_MINIZONE-1, 1];
					theStat3.Commit();
				}
				else if(values[1] == 0 && GlobalData.spellTaken == 2){
					detectedStuff = Instantiate(GameData.gamePrefabs[57],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];

					tk2dTextMesh theName = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
					theName.text = "Tome of Magic " + GlobalData.DUNGEON_MINIZONE;
					theName.Commit();

					tk2dTextMesh theStat = GameObject.Find("TxtStatEffect").GetComponent<tk2dTextMesh>();
					theStat.text = "FROST BLAST "+GlobalData.DUNGEON_MINIZONE;
					theStat.Commit();

					//Damage calculation:
					GameObject theDamage = GameObject.Find("TxtStatEffect2");
					int Dungeon = GlobalData.DUNGEON_MINIZONE - 1;
					// This branch only runs with spellTaken equal to 2, so the "+ spellTaken - 2"
					// adds 0 and finalDam equals the table entry.
					int finalDam = LevelData.DamageFrozeBlast[Dungeon] + GlobalData.spellTaken - 2;
					string setup = "Cost: "+LevelData.ManaCostBooks[Dungeon,2]+ " Hit: "+finalDam;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					theDamage.GetComponent<tk2dTextMesh>().text = setup;
					theDamage.GetComponent<tk2dTextMesh>().Commit();
				}
				else if(values[1] == 0 && GlobalData.spellTaken >= 3){
					detectedStuff = Instantiate(GameData.gamePrefabs[58],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else if(values[1] == 17){
					
					detectedStuff = Instantiate(GameData.gamePrefabs[40],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else if(values[1] == 19){
					
					detectedStuff = Instantiate(GameData.gamePrefabs[41],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else if(values[1] == 21){
					
					detectedStuff = Instantiate(GameData.gamePrefabs[42],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else if(values[1] == 18){
					
					detectedStuff = Instantiate(GameData.gamePrefabs[62],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else if(values[1] == 20){
					
					detectedStuff = Instantiate(GameData.gamePrefabs[63],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else if(values[1] == 22){
					
					detectedStuff = Instantiate(GameData.gamePrefabs[64],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else if(values[1] == 23){
					
					detectedStuff = Instantiate(GameData.gamePrefabs[43],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else if(values[1] == 8){
					
					// Traps 8, 9 and 10 appear only for one player class each, or for anyone when
					// seeTRAPS is set. When hidden, the old panel is already destroyed and
					// detectedBefore keeps its old key, so every later call redoes this check and
					// leaves no panel.
					if(GlobalData.PLAYER_CLASSNUM == 2 || GlobalData.seeTRAPS){
						detectedStuff = Instantiate(GameData.gamePrefabs[31],itemSelected.transform.position,transform.rotation) as GameObject;
						detectedStuff.transform.parent = myDad.transform;
						detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					}
				}
				else if(values[1] == 9){
					
					if(GlobalData.PLAYER_CLASSNUM == 3 || GlobalData.seeTRAPS){
						detectedStuff = Instantiate(GameData.gamePrefabs[32],itemSelected.transform.position,transform.rotation) as GameObject;
						detectedStuff.transform.parent = myDad.transform;
						tk2dTextMesh theName = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
						theName.text = "Magical Ward "+GlobalData.DUNGEON_MINIZONE;
						theName.Commit();
						
						tk2dTextMesh theStat = GameObject.Find("TxtStatEffect2").GetComponent<tk2dTextMesh>();
						theStat.text = "Damages "+LevelData.DamageTraps[GlobalData.DUNGEON_MINIZONE-1];
						theStat.Commit();
						detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					}
				}
				else if(values[1] == 10){
					if(GlobalData.PLAYER_CLASSNUM == 1 || GlobalData.seeTRAPS){
						detectedStuff = Instantiate(GameData.gamePrefabs[33],itemSelected.transform.position,transform.rotation) as GameObject;
						detectedStuff.transform.parent = myDad.transform;
						tk2dTextMesh theName = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
						theName.text = "Natural Trap "+GlobalData.DUNGEON_MINIZONE;
						theName.Commit();
						GameObject theDamage = GameObject.Find("TxtStatEffect2");
						if(theDamage != null){
							tk2dTextMesh theStat = theDamage.GetComponent<tk2dTextMesh>();
							// Poison damage is indexed with three entries per minizone. For
							// example, rapportLevel giving 2 in minizone 2 reads 2 + 3 - 1 = entry
							// 4. The text shows the trap hit, then the poison per round after "+".
							theStat.text = "Damages "+LevelData.DamageTrapsPoison[GlobalData.DUNGEON_MINIZONE-1]+"+"+LevelData.DamagePoison[LevelData.rapportLevel[GlobalData.PLAYER_LEVEL]+(3*(GlobalData.DUNGEON_MINIZONE-1))-1]+"/R";
							theStat.Commit();
						}
						detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					}
				}
				else if(values[1] == 24){
					// The prefab path joins the equip entry's type, rarity and id. Here values[2]
					// indexes InventoryCAMPAIGN.equip directly.
					detectedStuff = Instantiate(Resources.Load("Prefabs/GameUI/Unknown/ItemSelected"+InventoryCAMPAIGN.equip[values[2]].type+InventoryCAMPAIGN.equip[values[2]].rarity+InventoryCAMPAIGN.equip[values[2]].id),itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else if(values[1] == 25){
					// values[2] is 1-based for potions and scrolls. Any kind not yet known shows
					// the generic "0" prefab instead of its own.
					if(!GlobalData.KnownPotionsCampaign[values[2]-1]){
						detectedStuff = Instantiate(Resources.Load("Prefabs/GameUI/ItemSelectedLootPotion0"),itemSelected.transform.position,transform.rotation) as GameObject;
					}else{
						detectedStuff = Instantiate(Resources.Load("Prefabs/GameUI/ItemSelectedLootPotion"+values[2]),itemSelected.transform.position,transform.rotation) as GameObject;
					}
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else if(values[1] == 26){
					if(!GlobalData.KnownScrollsCampaign[values[2]-1]){
						detectedStuff = Instantiate(Resources.Load("Prefabs/GameUI/ItemSelectedLootScroll0"),itemSelected.transform.position,transform.rotation) as GameObject;
					}else{
						detectedStuff = Instantiate(Resources.Load("Prefabs/GameUI/ItemSelectedLootScroll"+values[2]),itemSelected.transform.position,transform.rotation) as GameObject;
					}
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else if(values[1] == 27){
					detectedStuff = Instantiate(Resources.Load("Prefabs/GameUI/ItemSelectedTeleport4"),itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else if(values[1] == 28){
					detectedStuff = Instantiate(GameData.gamePrefabs[81],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					// Each NPC record is '#'-separated. For NPC types 28 and 29, field 5 names
					// both the portrait material and the nameNPC key; types 30 to 32 use field 7.
					string[] newdata = GlobalData.npc1Content[values[2]-1].Split("#"[0]);

					GameObject QuadPortrait = GameObject.Find("QuadNPC");
					GameObject TxtPortrait = GameObject.Find("TxtItemNPC");
					QuadPortrait.GetComponent<MeshRenderer>().material = Resources.Load("Materials/"+newdata[5]) as Material;
					TxtPortrait.GetComponent<tk2dTextMesh>().text = GameData.nameNPC[newdata[5]];
					TxtPortrait.GetComponent<tk2dTextMesh>().Commit();
				}
				else if(values[1] == 29){
					detectedStuff = Instantiate(GameData.gamePrefabs[82],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					string[] newdata = GlobalData.npc2Content[values[2]-1].Split("#"[0]);
					
					GameObject QuadPortrait = GameObject.Find("QuadNPC");
					GameObject TxtPortrait = GameObject.Find("TxtItemNPC");
					QuadPortrait.GetComponent<MeshRenderer>().material = Resources.Load("Materials/"+newdata[5]) as Material;
					TxtPortrait.GetComponent<tk2dTextMesh>().text = GameData.nameNPC[newdata[5]];
					TxtPortrait.GetComponent<tk2dTextMesh>().Commit();
				}
				else if(values[1] == 30){
					detectedStuff = Instantiate(GameData.gamePrefabs[83],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					string[] newdata = GlobalData.npc3Content[values[2]-1].Split("#"[0]);
					
					GameObject QuadPortrait = GameObject.Find("QuadNPC");
					GameObject TxtPortrait = GameObject.Find("TxtItemNPC");
					QuadPortrait.GetComponent<MeshRenderer>().material = Resources.Load("Materials/"+newdata[7]) as Material;
					TxtPortrait.GetComponent<tk2dTextMesh>().text = GameData.nameNPC[newdata[7]];
					TxtPortrait.GetComponent<tk2dTextMesh>().Commit();
				}
				else if(values[1] == 31){
					detectedStuff = Instantiate(GameData.gamePrefabs[84],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					string[] newdata = GlobalData.npc4Content[values[2]-1].Split("#"[0]);
					
					GameObject QuadPortrait = GameObject.Find("QuadNPC");
					GameObject TxtPortrait = GameObject.Find("TxtItemNPC");
					QuadPortrait.GetComponent<MeshRenderer>().material = Resources.Load("Materials/"+newdata[7]) as Material;
					TxtPortrait.GetComponent<tk2dTextMesh>().text = GameData.nameNPC[newdata[7]];
					TxtPortrait.GetComponent<tk2dTextMesh>().Commit();
				}
				else if(values[1] == 32){
					detectedStuff = Instantiate(GameData.gamePrefabs[85],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
					string[] newdata = GlobalData.npc5Content[values[2]-1].Split("#"[0]);
					
					GameObject QuadPortrait = GameObject.Find("QuadNPC");
					GameObject TxtPortrait = GameObject.Find("TxtItemNPC");
					QuadPortrait.GetComponent<MeshRenderer>().material = Resources.Load("Materials/"+newdata[7]) as Material;
					TxtPortrait.GetComponent<tk2dTextMesh>().text = GameData.nameNPC[newdata[7]];
					TxtPortrait.GetComponent<tk2dTextMesh>().Commit();
				}
				else if(values[1] == 33){
					// The key is stored even when the prefab is hidden, so without seeTRAPS this
					// cell stays blank and is not rechecked until the key changes.
					if(GlobalData.seeTRAPS){
						detectedStuff = Instantiate(GameData.gamePrefabs[86],itemSelected.transform.position,transform.rotation) as GameObject;
						detectedStuff.transform.parent = myDad.transform;
					}
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];
				}
				else{
					// All other item types map straight onto the prefab list, e.g. type 1 uses
					// prefab 24 and type 2 prefab 25.
					detectedStuff = Instantiate(GameData.gamePrefabs[23+values[1]],itemSelected.transform.position,transform.rotation) as GameObject;
					detectedStuff.transform.parent = myDad.transform;
					detectedBefore = "item"+indexValues[1]+"-"+indexValues[2];

					if(values[1] == 1){
						tk2dTextMesh theName = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
						theName.text = "Chicken Leg " + GlobalData.DUNGEON_MINIZONE;
						theName.Commit();
						
						tk2dTextMesh theStat = GameObject.Find("TxtStatEffect").GetComponent<tk2dTextMesh>();
						theStat.text = "Heal "+LevelData.ChickenGive[GlobalData.DUNGEON_MINIZONE-1]+" Life points";
						theStat.Commit();

						// The fight value is 20% rounded up, e.g. a heal of 12 gives ceil(2.4) =
						// 3.
						int tempValue = Mathf.CeilToInt(LevelData.ChickenGive[GlobalData.DUNGEON_MINIZONE-1]*0.2f);
						tk2dTextMesh theStat2 = GameObject.Find("TxtStatEffect2").GetComponent<tk2dTextMesh>();
						theStat2.text = "Only "+tempValue+" in fight";
						theStat2.Commit();
					}else if(values[1] == 0){
						tk2dTextMesh theName = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
						theName.text = "Tome of Magic " + GlobalData.DUNGEON_MINIZONE;
						theName.Commit();
						
						tk2dTextMesh theStat = GameObject.Find("TxtStatEffect").GetComponent<tk2dTextMesh>();
						theStat.text = "DISPEL MAGIC "+GlobalData.DUNGEON_MINIZONE;
						theStat.Commit();

						tk2dTextMesh theStat3 = GameObject.Find("TxtStatEffect2").GetComponent<tk2dTextMesh>();
						theStat3.text = "Mana Cost: "+LevelData.ManaCostBooks[GlobalData.DUNGEON_MINIZONE-1, 0];
						theStat3.Commit();
					}else if(values[1] == 2){
						tk2dTextMesh theName = GameObject.Find("TxtItemName").GetComponent<tk2dTextMesh>();
						theName.text = "Mana Charm " + GlobalData.DUNGEON_MINIZONE;
						theName.Commit();
						
						tk2dTextMesh theStat = GameObject.Find("TxtStatEffect").GetComponent<tk2dTextMesh>();
						theStat.text = "Restore "+LevelData.ManaGive[GlobalData.DUNGEON_MINIZONE-1]+" Mana";
						theStat.Commit();

						int tempValue = Mathf.CeilToInt(LevelData.ManaGive[GlobalData.DUNGEON_MINIZONE-1]*0.2f);
						tk2dTextMesh theStat2 = GameObject.Find("TxtStatEffect2").GetComponent<tk2dTextMesh>();
						theStat2.text = "Only "+tempValue+" in fight";
						theStat2.Commit();
					}
				}
			}else if(indexValues[0] == "MOB" & detectedBefore != "mob"+indexValues[1]+"-"+indexValues[2]){
				// The loop keeps the last listed monster at this cell. If none is found, numMob
				// stays 0 and the stats come from the first monster in the list.
				numMob = 0;
				for(int i = 0; i<GameManagerCAMPAIGN.listMonsters.Count;i++){
					if(GameManagerCAMPAIGN.listMonsters[i].locX == xBoardPos & GameManagerCAMPAIGN.listMonsters[i].locY == yBoardPos){
						numMob = i;
					}
				}
				
				// Mob strings need six parts, since fields 4 and 5 are parsed too.
				values [4] = int.Parse (indexValues [4]);
				values [5] = int.Parse (indexValues [5]);

				GlobalData.MOB_LOCX = GlobalData.boardX;
				GlobalData.MOB_LOCY = GlobalData.boardY;
				GlobalData.MOB_TYPE = values[1];
				GlobalData.MOB_REALLEVEL = GameManagerCAMPAIGN.listMonsters[numMob].mobLevel;
				GlobalData.MOB_LEVEL = GameManagerCAMPAIGN.listMonsters[numMob].mobBaseLevel;
				GlobalData.MOB_REALRANK= GameManagerCAMPAIGN.listMonsters[numMob].realRank;
				GlobalData.MOB_RANK = GameManagerCAMPAIGN.listMonsters[numMob].mobRank;
				
				GlobalData.MOB_ATTACK_BONUS = 0;
				GlobalData.MOB_DEFENSE_BONUS = 0;
				
				// This is a level factor. For example, real level 3 gives 0.5 × 4 = 2, and with an
				// HP bonus of 1 and diviseur 1, base life is ceil((18 + 2) / 1) = 20.
				float PercentleveldivDiv = 0.5f * (GlobalData.MOB_REALLEVEL+1);
				
				GlobalData.MOB_LIFE = Mathf.CeilToInt((9 * PercentleveldivDiv+ LevelData.mobHPBonus[GlobalData.MOB_TYPE] * PercentleveldivDiv)/diviseur);
				// Each rank above 1 adds mobi percent. Continuing the example, rank 3 with mobi 10
				// gives 20 + 20 × 2 × 10 / 100 = 24; rank 1 adds nothing.
				GlobalData.MOB_LIFE = Mathf.CeilToInt(GlobalData.MOB_LIFE + GlobalData.MOB_LIFE*(GlobalData.MOB_REALRANK-1)*mobi/100f);
				GlobalData.MOB_LIFEMAX = GlobalData.MOB_LIFE;
				
				// LIFEMAX keeps the computed full life. A stored mobLife other than -1 is the
				// mob's current life and replaces only MOB_LIFE.
				if(GameManagerCAMPAIGN.listMonsters[numMob].mobLife != -1){
					GlobalData.MOB_LIFE = GameManagerCAMPAIGN.listMonsters[numMob].mobLife;
				}
				
				// Defense and attack follow the same two steps as life, with base multipliers 2
				// and 5 instead of 9.
				GlobalData.MOB_DEFENSE = Mathf.CeilToInt((2 * PercentleveldivDiv+ LevelData.mobDEFBonus[GlobalData.MOB_TYPE] * PercentleveldivDiv)/diviseur);
				GlobalData.MOB_DEFENSE = Mathf.CeilToInt(GlobalData.MOB_DEFENSE + GlobalData.MOB_DEFENSE*(GlobalData.MOB_REALRANK-1)*mobi/100f);
				
				GlobalData.MOB_ATTACK = Mathf.CeilToInt((5 * PercentleveldivDiv + LevelData.mobATTBonus[GlobalData.MOB_TYPE] * PercentleveldivDiv)/diviseur);
				GlobalData.MOB_ATTACK = Mathf.CeilToInt(GlobalData.MOB_ATTACK + GlobalData.MOB_ATTACK*(GlobalData.MOB_REALRANK-1)*mobi/100f);
				// mobIsBoss is not set in this method, so the panel's BOSS tag shows whatever
				// value RefreshInfoFight last left.
				ShowDetectedMob();
			}else if(indexValues[0] != "MOB" & indexValues[0] != "ITEM" & indexValues[0] != "WALL" & !LevelData.dataTilesLayer[xBoardPos,yBoardPos] & detectedBefore != "empty"){
				DestroyImmediate(detectedStuff);
				detectedBefore = "empty";
			}
		}
	}
	
	
	/// <summary>
	/// This is the fight-time counterpart of refreshInfo's MOB branch for an explicit cell. It
	/// ignores inFight, darkness and detectedBefore, so it always rebuilds the panel when the
	/// cell's type field is non-zero.
	/// </summary>
	public void RefreshInfoFight(int x, int y){
		numMob = 0;
		for(int i = 0; i<GameManagerCAMPAIGN.listMonsters.Count;i++){
			if(GameManagerCAMPAIGN.listMonsters[i].locX == x & GameManagerCAMPAIGN.listMonsters[i].locY == y){
				numMob = i;
				
				// mobIsBoss is set on each match, so the last monster at the cell decides it. With
				// no match it keeps its previous value.
				if(GameManagerCAMPAIGN.listMonsters[numMob].isBoss){
					mobIsBoss = true;
				}else{
					mobIsBoss = false;
				}
			}
		}

		indexValues = LevelData.dataObjectsLayer[x, y].Split (chArray);
		values [1] = int.Parse (indexValues [1]);
		values [2] = int.Parse (indexValues [2]);
		values [3] = int.Parse (indexValues [3]);
		values [4] = int.Parse (indexValues [4]);
		values [5] = int.Parse (indexValues [5]);

		// A type field of 0 leaves the GlobalData MOB_ fields and the panel untouched.
		if(values[1] != 0){
			GlobalData.MOB_LOCX = x;
			GlobalData.MOB_LOCY = y;
			GlobalData.MOB_TYPE = values[1];
			GlobalData.MOB_REALLEVEL = GameManagerCAMPAIGN.listMonsters[numMob].mobLevel;
			GlobalData.MOB_LEVEL = GameManagerCAMPAIGN.listMonsters[numMob].mobBaseLevel;
			GlobalData.MOB_REALRANK= GameManagerCAMPAIGN.listMonsters[numMob].realRank;
			GlobalData.MOB_RANK = GameManagerCAMPAIGN.listMonsters[numMob].mobRank;
			
			GlobalData.MOB_ATTACK_BONUS = 0;
			GlobalData.MOB_DEFENSE_BONUS = 0;
			
			float PercentleveldivDiv = 0.5f * (GlobalData.MOB_REALLEVEL+1);
			
			GlobalData.MOB_LIFE = Mathf.CeilToInt((9 * PercentleveldivDiv+ LevelData.mobHPBonus[GlobalData.MOB_TYPE] * PercentleveldivDiv)/diviseur);
			GlobalData.MOB_LIFE = Mathf.CeilToInt(GlobalData.MOB_LIFE + GlobalData.MOB_LIFE*(GlobalData.MOB_REALRANK-1)*mobi/100f);
			GlobalData.MOB_LIFEMAX = GlobalData.MOB_LIFE;
			
			if(GameManagerCAMPAIGN.listMonsters[numMob].mobLife != -1){
				GlobalData.MOB_LIFE = GameManagerCAMPAIGN.listMonsters[numMob].mobLife;
			}
			
			GlobalData.MOB_DEFENSE = Mathf.CeilToInt((2 * PercentleveldivDiv+ LevelData.mobDEFBonus[GlobalData.MOB_TYPE] * PercentleveldivDiv)/diviseur);
			GlobalData.MOB_DEFENSE = Mathf.CeilToInt(GlobalData.MOB_DEFENSE + GlobalData.MOB_DEFENSE*(GlobalData.MOB_REALRANK-1)*mobi/100f);
			
			GlobalData.MOB_ATTACK = Mathf.CeilToInt((5 * PercentleveldivDiv + LevelData.mobATTBonus[GlobalData.MOB_TYPE] * PercentleveldivDiv)/diviseur);
			GlobalData.MOB_ATTACK = Mathf.CeilToInt(GlobalData.MOB_ATTACK + GlobalData.MOB_ATTACK*(GlobalData.MOB_REALRANK-1)*mobi/100f);
			ShowDetectedMob();
		}
	}

	/// <summary>
	/// This is set in Awake, so it refers to whichever instance woke last.
	/// </summary>
	public static UIManagerCAMPAIGN Instance;

	public GameObject itemSelected, myDad;
	public tk2dTextMesh TxtPlayerStats, TxtLife, TxtMobDamages;
	public tk2dSprite LifeBar;
	/// <summary>
	/// This is the one panel currently under myDad. Every branch destroys it before placing a new
	/// one.
	/// </summary>
	[HideInInspector] public GameObject detectedStuff;
	/// <summary>
	/// This is the key of what the panel shows, e.g. "tile", "wall2", "item24-3", "mob5-2" or
	/// "empty". Repeat calls with the same key build nothing.
	/// </summary>
	public string detectedBefore;
	public bool inFight;
	public int xBoardPos, yBoardPos;
	public string[] indexValues;
	/// <summary>
	/// Six slots, so mob strings can fill indices 1 to 5.
	/// </summary>
	public int[] values = new int[6];
	public char[] chArray = {'-'};
	public int numMob;
	/// <summary>
	/// All three base mob stats are divided by this before rank scaling.
	/// </summary>
	public float diviseur = 1f;
	/// <summary>
	/// This is the percent of base stat added per rank above 1.
	/// </summary>
	public float mobi = 10f;
	public bool mobIsBoss;

	void Awake() {
		Instance = this;
	}

	// The three digit sprites named a, b and c show the value's hundreds, tens and units.
	void modifBasicRed(string a, string b, string c, int value) {
		// For example, 254 shows 2, 5, 4. Values of 1000 or more wrap, so 1234 shows 2, 3, 4.
		GameObject.Find(a).GetComponent<tk2dSprite>().spriteId = value / 100 % 10;
		GameObject.Find(b).GetComponent<tk2dSprite>().spriteId = value / 10 % 10;
		GameObject.Find(c).GetComponent<tk2dSprite>().spriteId = value % 10;
	}

	// The mob panel rebuilt with its figures, once for each mob type and level.
	public void ShowDetectedMob() {
		// Both mob paths end here, so the panel always reflects the GlobalData MOB_ fields written
		// just before.
		DestroyImmediate(detectedStuff);
		detectedStuff = Instantiate(Resources.Load("Prefabs/GameUI/ItemSelectedMob"), itemSelected.transform.position, transform.rotation) as GameObject;
		detectedStuff.transform.parent = myDad.transform;
		// This key uses MOB_LEVEL, the base level, while refreshInfo compares against field 2 of
		// the cell string.
		detectedBefore = "mob"+GlobalData.MOB_TYPE+"-"+GlobalData.MOB_LEVEL;
		tk2dTextMesh mobText = detectedStuff.GetComponent<tk2dTextMesh>();
		// Shows current over full life, e.g. "LIFE 18/24", with " BOSS" added only while mobIsBoss
		// is true.
		mobText.text = "LIFE "+GlobalData.MOB_LIFE+"/"+GlobalData.MOB_LIFEMAX+" ATTACK "+GlobalData.MOB_ATTACK+" DEFENSE "+GlobalData.MOB_DEFENSE+" LEVEL "+GlobalData.MOB_LEVEL+(mobIsBoss ? " BOSS" : "");
		mobText.Commit();
	}

	/// <summary>
	/// Shows the amount with a leading minus, e.g. 7 as "-7".
	/// </summary>
	public void ShowMobDamages(int lost) {
		TxtMobDamages.text = "-"+lost;
		TxtMobDamages.Commit();
	}

	public void UpdatePlayerStats() {
		// Reads everything from GlobalData, so it must be called again after any of those values
		// change.
		TxtPlayerStats.text = "LIFE "+GlobalData.PLAYER_LIFE+"/"+GlobalData.PLAYER_LIFEMAX+" MANA "+GlobalData.PLAYER_MANA+"/"+GlobalData.PLAYER_MANAMAX+" GOLD "+GlobalData.PLAYER_GOLD+" XP "+GlobalData.PLAYER_XP+" PIETY "+GlobalData.PLAYER_PIETY;
		TxtPlayerStats.Commit();
	}

	public void UpdateLife() {
		TxtLife.text = GlobalData.PLAYER_LIFE+"/"+GlobalData.PLAYER_LIFEMAX;
		TxtLife.Commit();
	}

	public void UpdateLifeBar() {
		// Negative life is clamped to 0 so the bar does not flip. Only the y axis follows life; x
		// and z stay at 100.
		LifeBar.scale = new Vector3(100.0f, Mathf.Max(GlobalData.PLAYER_LIFE, 0) / GlobalData.PLAYER_LIFEMAX * 100, 100.0f);
	}
}
