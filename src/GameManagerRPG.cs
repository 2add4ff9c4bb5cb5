/*
 * Runs a grid dungeon board in Unity: it builds the board from LevelData, starts fights when a mob
 * is clicked, and applies spell, scroll, curse and trap effects chosen by number in LaunchSpell2.
 * The board state lives in four stores that must change together: the string codes in
 * LevelData.dataObjectsLayer, the GameObjects in objectsLayer, the blocked cells in world, and the
 * static lists of mobs, hidden objects and items. Fight and spell state is shared through
 * GlobalData flags and the fields inFight, cantRun and numMob. Spells either arm a GlobalData flag
 * or act at once, and the Resolve methods and ResetPower clear what was armed. Start must run
 * first, since every other method reads the arrays, lists and player it creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SocialPlatforms;

public partial class GameManagerRPG : MonoBehaviour {
	/// <summary>
	/// Dispatches one effect by numPower. Cases 1 to 21 and -2 are player spells that check the
	/// spell flags first, while cases 22 to 30 are curses and traps that apply with no further
	/// check. Numbers with no case do nothing.
	/// </summary>
	public void LaunchSpell2(int numPower, bool isScroll) {
		// The operator && binds tighter than ||, so a scroll (isScroll true) gets past even when
		// clicks are blocked or a question is showing.
		if ((cantClick == false) && (GlobalData.questionAsk == false) || (isScroll == true)) {
			// While an attack is unresolved, every number, curses included, only plays the
			// "NotGood" sound.
			if ((attackResolved == false)){
				AudioController.Play("NotGood");
				return;
			} else {
				
				switch (numPower) {
				case 1:			// ICEBERG SPELL
					// Shared gate: no wall, ice or armed power spell, and not held in place by a
					// fight, since Update sets cantRun when a fight starts. Setting PowerSpell
					// makes later casts fail this gate until ResetPower clears it.
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false) && (!cantRun)) {
						// Iceberg only arms here: it sets PowerSpell and cursor sprite 2, and this
						// method applies no damage for it.
						powerActivated.SetActive(true);
						AudioController.Play("CastSpell");
						if (GlobalData.showCursorEffect) {ShowParticle(2); }
						GlobalData.PowerSpell = true;
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 2:	//VACCINE SPELL
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false) && (!cantRun)) {
						// Vaccine takes effect at once. It does not set PowerSpell, so it blocks
						// no other spell.
						GlobalData.POWER_Vaccine = true;
						AudioController.Play("CastSpell");
						// The active power is cleared and the selection marker goes back onto the
						// dimmed button (alpha 0.2), with sprite 69 on the marker.
						GlobalData.activePower = 0;
						placeBackMini();
						SpellButton.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
						SpellSelected.GetComponent<tk2dSprite>().spriteId = 69;
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 3:	//ANTIDOTE SPELL
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false) && (!cantRun)) {
						// Same pattern as the vaccine case, with POWER_Antidote as its flag.
						GlobalData.POWER_Antidote = true;
						AudioController.Play("CastSpell");
						GlobalData.activePower = 0;
						placeBackMini();
						SpellButton.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
						SpellSelected.GetComponent<tk2dSprite>().spriteId = 69;
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 4:		// HEAL SPELL
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false) && (!cantRun)) {
						// Heal arms like the iceberg case, but with cursor sprite 3.
						powerActivated.SetActive(true);
						AudioController.Play("CastSpell");
						GlobalData.PowerSpell = true;
						if (GlobalData.showCursorEffect) {ShowParticle(3); }
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 5:		// REACH SPELL
					// This gate skips the wall and ice flags, so reach can be cast while those are
					// armed.
					if ((GlobalData.PowerSpell == false) && (!cantRun)) {
						GlobalData.POWER_Reach = true;
						AudioController.Play("CastSpell");

						// Each cast adds one to the range of the current class. ResetPower touches
						// neither this range nor POWER_Reach, so casts stack: a range of 2 becomes
						// 3, then 4.
						LevelData.playerRange[GlobalData.PLAYER_CLASSNUM] = LevelData.playerRange[GlobalData.PLAYER_CLASSNUM]+1;
						powerActivated.SetActive(true);
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 6:		// SHIELD RUSH
					// This gate has no cantRun test, so it also passes during a fight.
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false)) {
						powerActivated.SetActive(true);
						AudioController.Play("CastSpell");
						GlobalData.PowerSpell = true;
						if (GlobalData.showCursorEffect) {ShowParticle(4); }
						// In a fight the push resolves at once against the fought cell that Update
						// stored in MOB_LOCX/MOB_LOCY. Out of a fight the spell stays armed.
						if (cantRun) {
							ResolveShieldRush(GlobalData.MOB_LOCX,GlobalData.MOB_LOCY);
						}
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 7:		// TELEPORT IN MOBS
					if ((GlobalData.PowerSpell == false) && (!cantRun)) {
						float dx = 0;
						float dy = 0;
						AudioController.Play("CastSpell");
						powerActivated.SetActive(true);
						// Only z changes, to -5, and x and y are kept. BringBackMobs restores z
						// from calcZ after 3 seconds.
						for (int j=0;j<listMonsters.Count;j++) {
								dx = listMonsters[j].mob.transform.position.x;
								dy = listMonsters[j].mob.transform.position.y;
								listMonsters[j].mob.transform.position = new Vector3(dx,dy,-5.0f);
						}
						// Invoke finds the method by its name string, so renaming BringBackMobs
						// means changing this string too.
						Invoke("BringBackMobs", 3f);
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 8:	// REGENERATION SPELL
					// The two branches do the same thing. Together they allow regeneration
					// whenever no power is armed and the player is either free to move or
					// fighting.
					if ((GlobalData.PowerSpell == false) && (!cantRun)) {
						GlobalData.POWER_Regen = true;
						// Regeneration is given 4 rounds. It sets no PowerSpell lock, and
						// ResetPower leaves POWER_Regen as it is.
						GlobalData.POWER_RegenRound = 4;
						AudioController.Play("CastSpell");
						powerActivated.SetActive(true);
					} else if ((GlobalData.PowerSpell == false) && (inFight == true)){
						GlobalData.POWER_Regen = true;
						GlobalData.POWER_RegenRound = 4;
						AudioController.Play("CastSpell");
						powerActivated.SetActive(true);
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 9:	// SHOT SPELL
					// Out of a fight, shot arms POWER_Shot and PowerSpellAttack but not
					// PowerSpell.
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false) && (!cantRun)) {
						GlobalData.POWER_Shot = true;
						powerActivated.SetActive(true);
						AudioController.Play("CastSpell");
						GlobalData.PowerSpellAttack = true;
						if (GlobalData.showCursorEffect) {ShowParticle(5); }
					} else if ((GlobalData.PowerSpell == false) && (inFight == true)){
						AudioController.Play("PowerSpell");
						// Damage is 30% of max life rounded up, then 20% of that rounded up. For a
						// max of 47: 14.1 becomes 15, then 3.0 gives 3. For a max of 10: 3, then
						// 0.6 gives 1.
						int power = Mathf.CeilToInt(30 * GlobalData.MOB_LIFEMAX / 100.0f);
						power = Mathf.CeilToInt(power * 20 / 100.0f);
						GlobalData.MOB_LIFE = GlobalData.MOB_LIFE - power;
						UIManagerRPG.Instance.ShowMobDamages(power);
						
						if (GlobalData.MOB_LIFE<=0) {
							// KillTheMob removes the mob from all four board stores and from
							// listMonsters.
							KillTheMob();
						} else {
							// The surviving mob keeps its new life in its list entry, and its
							// bar's y scale is set to life as a percent of max: 12 of 47 gives
							// about 25.5.
							ModifLifeMob(power);
							tk2dSprite mobs = listMonsters[numMob].mobBar.transform.GetComponent<tk2dSprite>();
							mobs.scale = new Vector3(100.0f,(GlobalData.MOB_LIFE*1.0f / GlobalData.MOB_LIFEMAX*1.0f) * 100,100.0f);   
						}
						// Clears the armed attack flags after the instant hit.
						ResetPower();
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 10:	// BLINK SPELL
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false)) {
						powerActivated.SetActive(true);
						AudioController.Play("CastSpell");
						GlobalData.PowerSpell = true;
						if (GlobalData.showCursorEffect) {ShowParticle(6); }
						// As with shield rush, blink resolves at once in a fight, and
						// ResolveTumble calls ResetPower even when the jump fails.
						if (cantRun) {
							ResolveTumble(GlobalData.MOB_LOCX,GlobalData.MOB_LOCY);
						}
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 11:	// TELEPORT IN HIDDEN
					if ((GlobalData.PowerSpell == false) && (!cantRun)) {
						float dx = 0;
						float dy = 0;
						AudioController.Play("CastSpell");
						powerActivated.SetActive(true);
						// Hidden objects start inactive (see Start), so each one is shown and
						// brought to z -5 for 3 seconds. BringBackHidden hides them again.
						for (int j=0;j<listHidden.Count;j++) {
							// A destroyed Unity object compares equal to null, so removed objects
							// are skipped here.
							if (listHidden[j].obj!=null) {
								listHidden[j].obj.SetActive(true);
								dx = listHidden[j].obj.transform.position.x;
								dy = listHidden[j].obj.transform.position.y;
								listHidden[j].obj.transform.position = new Vector3(dx,dy,-5.0f);
							}
						}
						Invoke("BringBackHidden", 3f);
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 12:		// NAPALM SPELL
					// Napalm only arms here, with cursor sprite 7.
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false) && (!cantRun)) {
						powerActivated.SetActive(true);
						AudioController.Play("CastSpell");
						GlobalData.PowerSpell = true;
						if (GlobalData.showCursorEffect) {ShowParticle(7); }
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 13:	//DIVINE LIGHT SPELL
					// The first branch marks divine light for later use, like vaccine, and frees
					// the selection.
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false) && (!cantRun)) {
						GlobalData.POWER_DivineLight = true;
						AudioController.Play("CastSpell");
						GlobalData.activePower = 0;
						placeBackMini();
						SpellButton.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
						SpellSelected.GetComponent<tk2dSprite>().spriteId = 69;
					} else if ((GlobalData.PowerSpell == false) && (inFight == true) && (GlobalData.MOB_TYPE == 5)){
						AudioController.Play("PowerSpell");
						int power = Mathf.CeilToInt(50 * GlobalData.MOB_LIFEMAX / 100.0f);
						power = Mathf.CeilToInt(power * 20 / 100.0f);
						GlobalData.MOB_LIFE = GlobalData.MOB_LIFE - power;
						UIManagerRPG.Instance.ShowMobDamages(power);
						
						if (GlobalData.MOB_LIFE<=0) {
							KillTheMob();
						} else {
							ModifLifeMob(power);
							tk2dSprite mob = listMonsters[numMob].mobBar.transform.GetComponent<tk2dSprite>();
							mob.scale = new Vector3(100.0f,(GlobalData.MOB_LIFE*1.0f / GlobalData.MOB_LIFEMAX*1.0f) * 100,100.0f);   
						}
						ResetPower();
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 14:	//BENEDICTION
					// No cantRun test, so benediction works mid-fight, and ResolvePeace leaves the
					// fight first.
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false)) {
						powerActivated.SetActive(true);
						AudioController.Play("Benediction");
						ResolvePeace();
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 15: // WIZARD EYE
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false) && (!cantRun)) {
						// Wizard eye arms both its own flag and PowerSpell, with cursor sprite 9.
						powerActivated.SetActive(true);
						GlobalData.POWER_WizardEye = true;
						AudioController.Play("CastSpell");
						if (GlobalData.showCursorEffect) {ShowParticle(9); }
						GlobalData.PowerSpell = true;
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 16:		// FIRE MISSILE SPELL
					// Fire missile: out of a fight it arms like shot, with cursor sprite 10. In a
					// fight it deals 40%, then 20%, so a max of 47 gives 19, then 4.
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false) && (!cantRun)) {
						GlobalData.POWER_FireMissile = true;
						powerActivated.SetActive(true);
						AudioController.Play("CastSpell");
						if (GlobalData.showCursorEffect) {ShowParticle(10); }
						GlobalData.PowerSpellAttack = true;
					} else if ((GlobalData.PowerSpell == false) && (inFight == true)){
						AudioController.Play("PowerSpell");
						int power = Mathf.CeilToInt(40 * GlobalData.MOB_LIFEMAX / 100.0f);
						power = Mathf.CeilToInt(power * 20 / 100.0f);
						GlobalData.MOB_LIFE = GlobalData.MOB_LIFE - power;
						UIManagerRPG.Instance.ShowMobDamages(power);
						
						if (GlobalData.MOB_LIFE<=0) {
							KillTheMob();
						} else {
							ModifLifeMob(power);
							tk2dSprite mob = listMonsters[numMob].mobBar.transform.GetComponent<tk2dSprite>();
							mob.scale = new Vector3(100.0f,(GlobalData.MOB_LIFE*1.0f / GlobalData.MOB_LIFEMAX*1.0f) * 100,100.0f);   
						}
						ResetPower();
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 17:		// DEMATERIALIZE SPELL
					// No cantRun test. Dematerialize arms POWER_Teleport and PowerSpell, and
					// ResetPower clears both.
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false)) {
						powerActivated.SetActive(true);
						GlobalData.POWER_Teleport = true;
						AudioController.Play("CastSpell");
						if (GlobalData.showCursorEffect) {ShowParticle(11); }
						GlobalData.PowerSpell = true;
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 18:	// TELEPORT IN ITEMS
					if ((GlobalData.PowerSpell == false) && (!cantRun)) {
						float dx = 0;
						float dy = 0;
						AudioController.Play("CastSpell");
						powerActivated.SetActive(true);
						// Items stay active and are only brought to z -5. BringBackItems restores
						// z after 3 seconds.
						for (int j=0;j<listItems.Count;j++) {
							if (listItems[j].obj!=null) {
								dx = listItems[j].obj.transform.position.x;
								dy = listItems[j].obj.transform.position.y;
								listItems[j].obj.transform.position = new Vector3(dx,dy,-5.0f);
							}
						}
						Invoke("BringBackItems", 3f);
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 19:	//VANISH SPELL
					// No cantRun test, so vanish can end a fight. ResolveVanish calls LeaveFight
					// itself.
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false)) {
						GlobalData.POWER_Vanish = true;
						powerActivated.SetActive(true);
						AudioController.Play("Benediction");
						ResolveVanish();
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 20:		// BACKSTAB SPELL
					// Backstab works like fire missile, with cursor sprite 12 and the same 40%
					// then 20% instant hit.
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false) && (!cantRun)) {
						GlobalData.POWER_BackStab = true;
						powerActivated.SetActive(true);
						AudioController.Play("CastSpell");
						if (GlobalData.showCursorEffect) {ShowParticle(12); }
						GlobalData.PowerSpellAttack = true;
					} else if ((GlobalData.PowerSpell == false) && (inFight == true)){
						AudioController.Play("PowerSpell");
						int power = Mathf.CeilToInt(40 * GlobalData.MOB_LIFEMAX / 100.0f);
						power = Mathf.CeilToInt(power * 20 / 100.0f);
						GlobalData.MOB_LIFE = GlobalData.MOB_LIFE - power;
						UIManagerRPG.Instance.ShowMobDamages(power);
						
						if (GlobalData.MOB_LIFE<=0) {
							KillTheMob();
						} else {
							ModifLifeMob(power);
							tk2dSprite mobs = listMonsters[numMob].mobBar.transform.GetComponent<tk2dSprite>();
							mobs.scale = new Vector3(100.0f,(GlobalData.MOB_LIFE*1.0f / GlobalData.MOB_LIFEMAX*1.0f) * 100,100.0f);   
						}
						ResetPower();
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 21:	// SUMMON SPELL
					// inFloor stays true until a free neighbour is found. The chain stops at the
					// first match, so the inFloor tests in the else-ifs are always true when
					// reached.
					bool inFloor = true;
					int NnumMob = 0;
					int NnumMob2 = 0;
					// Neighbours are tried in a fixed order: below, above, right, left, then the
					// diagonals up-left, up-right, down-right and down-left. A cell counts as free
					// when it holds the empty code "0-0-0-1" (what KillTheMob writes) and has no
					// tile.
					if (LevelData.dataObjectsLayer[GlobalData.PlayerPosX,GlobalData.PlayerPosY-1]=="0-0-0-1" && (!LevelData.dataTilesLayer[GlobalData.PlayerPosX,GlobalData.PlayerPosY-1])) {
						NnumMob = GlobalData.PlayerPosX;
						NnumMob2 = GlobalData.PlayerPosY-1;
						inFloor = false;
					} else if (inFloor && LevelData.dataObjectsLayer[GlobalData.PlayerPosX,GlobalData.PlayerPosY+1]=="0-0-0-1" && (!LevelData.dataTilesLayer[GlobalData.PlayerPosX,GlobalData.PlayerPosY+1])) {
						NnumMob = GlobalData.PlayerPosX;
						NnumMob2 = GlobalData.PlayerPosY+1;
						inFloor = false;
					} else if (inFloor && LevelData.dataObjectsLayer[GlobalData.PlayerPosX+1,GlobalData.PlayerPosY] == "0-0-0-1" && (!LevelData.dataTilesLayer[GlobalData.PlayerPosX+1,GlobalData.PlayerPosY])) {
						NnumMob = GlobalData.PlayerPosX+1;
						NnumMob2 = GlobalData.PlayerPosY;
						inFloor = false;
					} else if (inFloor && LevelData.dataObjectsLayer[GlobalData.PlayerPosX-1,GlobalData.PlayerPosY] == "0-0-0-1" && (!LevelData.dataTilesLayer[GlobalData.PlayerPosX-1,GlobalData.PlayerPosY])) {
						NnumMob = GlobalData.PlayerPosX-1;
						NnumMob2 = GlobalData.PlayerPosY;
						inFloor = false;
					} else if (inFloor && LevelData.dataObjectsLayer[GlobalData.PlayerPosX-1,GlobalData.PlayerPosY+1] == "0-0-0-1" && (!LevelData.dataTilesLayer[GlobalData.PlayerPosX-1,GlobalData.PlayerPosY+1])) {
						NnumMob = GlobalData.PlayerPosX-1;
						NnumMob2 = GlobalData.PlayerPosY+1;
						inFloor = false;
					} else if (inFloor && LevelData.dataObjectsLayer[GlobalData.PlayerPosX+1,GlobalData.PlayerPosY+1] == "0-0-0-1" && (!LevelData.dataTilesLayer[GlobalData.PlayerPosX+1,GlobalData.PlayerPosY+1])) {
						NnumMob = GlobalData.PlayerPosX+1;
						NnumMob2 = GlobalData.PlayerPosY+1;
						inFloor = false;
					} else if (inFloor && LevelData.dataObjectsLayer[GlobalData.PlayerPosX+1,GlobalData.PlayerPosY-1] == "0-0-0-1" && (!LevelData.dataTilesLayer[GlobalData.PlayerPosX+1,GlobalData.PlayerPosY-1])) {
						NnumMob = GlobalData.PlayerPosX+1;
						NnumMob2 = GlobalData.PlayerPosY-1;
						inFloor = false;
					} else if (inFloor && LevelData.dataObjectsLayer[GlobalData.PlayerPosX-1,GlobalData.PlayerPosY-1] == "0-0-0-1" && (!LevelData.dataTilesLayer[GlobalData.PlayerPosX-1,GlobalData.PlayerPosY-1])) {
						NnumMob = GlobalData.PlayerPosX-1;
						NnumMob2 = GlobalData.PlayerPosY-1;
						inFloor = false;
					}
					// rapport is the player level plus one. Subtracting (zone - 1) * 20 gives the
					// level used inside the current zone: player level 24 in zone 2 gives 25 - 20
					// = 5.
					int rapport = GlobalData.PLAYER_LEVEL+1;
					
					// Random.Range on ints excludes the top value, so the type is 0 to 5.
					int typepower = UnityEngine.Random.Range(0,6);
					if (inFloor == false) { 
						AudioController.Play("RireDemon");
						int rappdungeon = rapport - ((GlobalData.DUNGEON_ZONE-1) * 20);
						// Writes the mob code in the same "MOB-type-level-minizone" form that
						// Start parses.
						LevelData.dataObjectsLayer[NnumMob,NnumMob2] = "MOB-"+typepower+"-"+rappdungeon+"-"+GlobalData.DUNGEON_MINIZONE;
						// Same index formula as Start. Slot 0 of mobsPrefabs is the life bar, so
						// type t begins at t*3+1, and rapportLevel minus one picks within that
						// block. For example, type 2 with rapportLevel 2 gives 6 + 1 + 1 = 8.
						int prefabnumberlvl = LevelData.rapportLevel[rapport - ((GlobalData.DUNGEON_ZONE-1) * 20)]-1;
						int prefabnumbermob = typepower*3;
						int prefabnumber = prefabnumbermob+1+prefabnumberlvl;
						objectsLayer[NnumMob,NnumMob2] = Instantiate(LevelData.mobsPrefabs[prefabnumber], transform.position, transform.rotation) as GameObject; 
						objectsLayer[NnumMob,NnumMob2].transform.position = new Vector3(NnumMob*64,NnumMob2*64,GlobalData.calcZ(NnumMob,NnumMob2));
						objectsLayer[NnumMob,NnumMob2].name = "mob_"+NnumMob+"_"+NnumMob2; 
						// TestRarity sets the mobRarity field that the Monster constructor below
						// reads, so it must come first. It rolls with the unreduced rapport, so
						// the player's full level raises the rare chance.
						TestRarity(objectsLayer[NnumMob,NnumMob2],rapport);
						GameObject charmob1 = Instantiate(LevelData.playerPrefabs[14], objectsLayer[NnumMob,NnumMob2].transform.position, transform.rotation) as GameObject; 
						// The shared mobLifeBar field is reused as a scratch slot for the newest
						// bar. The bar sits below-left of the mob and stays hidden until a fight.
						mobLifeBar = Instantiate(LevelData.mobsPrefabs[0], objectsLayer[NnumMob,NnumMob2].transform.position, transform.rotation) as GameObject; 
						mobLifeBar.transform.position = new Vector3(objectsLayer[NnumMob,NnumMob2].transform.position.x-31,objectsLayer[NnumMob,NnumMob2].transform.position.y-29,-4.0f);
						mobLifeBar.name = "mobLifeBar";
						mobLifeBar.transform.parent = objectsLayer[NnumMob,NnumMob2].transform;
						mobLifeBar.SetActive(false);
						// A summoned mob starts in state 3, the state that ResolveVanish treats as
						// hunting, while Start gives state 1 (asleep).
						listMonsters.Add(new Monster(objectsLayer[NnumMob,NnumMob2],NnumMob,NnumMob2,typepower,LevelData.rapportLevel[rapport - ((GlobalData.DUNGEON_ZONE-1) * 20)],(rapport-((GlobalData.DUNGEON_ZONE-1) * 20)),GlobalData.DUNGEON_MINIZONE,3,charmob1,0,false,mobRarity,false,-1,mobLifeBar));
						anim = listMonsters[listMonsters.Count-1].mobStatus.GetComponent<tk2dSpriteAnimator>();
						anim.Play("Hunt"); 
						listMonsters[listMonsters.Count-1].mobStatus.transform.parent = objectsLayer[NnumMob,NnumMob2].transform;
						listMonsters[listMonsters.Count-1].mobStatus.transform.localPosition = new Vector3(12.0f,21.0f,-2.0f);
						
						// Blocks the new cell for path finding, matching the mob code written
						// above.
						world.MarkPosition(new Point3D(NnumMob,NnumMob2,0),true);
						// The red label shows the zone-relative level, not rapport.
						UpdateRedNumbers(objectsLayer[NnumMob,NnumMob2], (rapport-((GlobalData.DUNGEON_ZONE-1) * 20)), typepower); 
						
					} else {
						AudioController.Play("NotGood");
					}
					break;
				case 22:	// CURSE 1
					// Each curse turns on its own icon and GlobalData.Cursed flag, whatever the
					// current fight or spell state.
					cursed[0].SetActive(true);
					GlobalData.Cursed[0] = true;
					AudioController.Play("RireDemon");
					UIManagerRPG.Instance.UpdatePlayerStats();
					break;
				case 23:	// CURSE 2
					cursed[1].SetActive(true);
					GlobalData.Cursed[1] = true;
					AudioController.Play("RireDemon");
					UIManagerRPG.Instance.UpdatePlayerStats();
					break;
				case 24:	// CURSE 3
					cursed[2].SetActive(true);
					GlobalData.Cursed[2] = true;
					// Life is a float, so an odd max of 51 becomes 25.5; current life is halved on its
					// own, which keeps it within the new max.
					GlobalData.PLAYER_LIFEMAX = GlobalData.PLAYER_LIFEMAX/2;
					GlobalData.PLAYER_LIFE = GlobalData.PLAYER_LIFE/2;
					AudioController.Play("RireDemon");
					UIManagerRPG.Instance.UpdatePlayerStats();
					break;
				case 25:	// CURSE 4
					cursed[3].SetActive(true);
					GlobalData.Cursed[3] = true;
					// Halves again on every repeat: a max of 40 becomes 20, then 10.
					GlobalData.PLAYER_MANAMAX = GlobalData.PLAYER_MANAMAX/2;
					GlobalData.PLAYER_MANA = GlobalData.PLAYER_MANA/2;
					AudioController.Play("RireDemon");
					UIManagerRPG.Instance.UpdatePlayerStats();
					break;
				case 26:	// INSTANT DAMAGES
					// Trap damage is read by zone, so zone 1 uses index 0.
					GlobalData.PLAYER_LIFE -= LevelData.DamageTraps[(GlobalData.DUNGEON_ZONE-1)];
					// The sound name ends with the player's gender value, and the null check
					// covers a play call that returns nothing. The pitch follows the player's
					// voice setting.
					var ev = AudioController.Play("Ouch"+GlobalData.PLAYER_GENDER);
					if (ev != null) { ev.audio.pitch = AudioObject.TransformPitch(GlobalData.PLAYER_PITCH); }
					UIManagerRPG.Instance.UpdateLife();
					UIManagerRPG.Instance.UpdateLifeBar();
					UIManagerRPG.Instance.UpdatePlayerStats();
					AudioController.Play("RireDemon");
					break;
				case 27:	//DEEP ENPIETY
					GlobalData.PLAYER_PIETY = 0;
					AudioController.Play("RireDemon");
					UIManagerRPG.Instance.UpdatePlayerStats();
					break;
				case 28:	//GOLD STEAL
					GlobalData.PLAYER_GOLD = 0;
					AudioController.Play("RireDemon");
					UIManagerRPG.Instance.UpdatePlayerStats();
					break;
				case 29:	//LOSE XP
					GlobalData.PLAYER_XP = 0;
					AudioController.Play("RireDemon");
					UIManagerRPG.Instance.UpdatePlayerStats();
					break;
				case 30:	//RANDOM TRAP
					AudioController.Play("Teleport");
					List<int> colonnes = new List<int>();
					List<int> rangees = new List<int>();
					// If fighting, the fought mob is put back to sleep (state 1) with its current
					// life saved, and the dice is removed.
					if (inFight) {
						ColorRarity(activeMob, activeMobRarity);
						activeMob.GetComponent<tk2dSprite>().color = Color.white;
						listMonsters[numMob].mobStatus.SetActive(true);
						anim = listMonsters[numMob].mobStatus.GetComponent<tk2dSpriteAnimator>();
						anim.Play("Sleeping");
						listMonsters[numMob].mobState = 1;
						listMonsters[numMob].mobLife = GlobalData.MOB_LIFE;
						RemoveDice();
					}
					// Collects free cells with the border ring left out. The two lists run in
					// parallel, so index k in both gives one cell.
					for (int i = 1; i < GlobalData.COLUMNS-1; i++) {
						for (int j = 1; j < GlobalData.ROWS-1; j++) {
							if(LevelData.dataObjectsLayer[i,j]=="0-0-0-1" && (!LevelData.dataTilesLayer[i,j])) {
								colonnes.Add(i);
								rangees.Add(j);
							}
						}
					}
					int number = UnityEngine.Random.Range(0,colonnes.Count); 
					// The player lands on a random free cell, the camera centres on it, and
					// TracePath redraws the path to the cell under the cursor.
					moveDirectPosition(colonnes[number],rangees[number]);
					CenterCamera(colonnes[number],rangees[number]);
					TracePath ();
					AudioController.Play("RireDemon");
					break;
				case -2:	// WALL SPELL
					// The wall spell turns on the cursor particle even when the effect display is
					// off, and ResetPower clears WallSpell.
					if ((GlobalData.WallSpell == false) && (GlobalData.IceSpell == false) && (GlobalData.PowerSpell == false) && (!cantRun)) {
						AudioController.Play("CastSpell");
						GlobalData.WallSpell = true;
						CursorParticle.SetActive(true);
						if (GlobalData.showCursorEffect) {ShowParticle(0); }
					} else {
						AudioController.Play("NotGood");
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// These statics outlive a scene load, which is why Start clears them. numMob is an index into
	/// listMonsters, and KillTheMob's RemoveAt shifts every later entry down by one.
	/// </summary>
	public static List<Monster> listMonsters = new List<Monster>();
	public static List<BoardObject> listHidden = new List<BoardObject>();
	public static List<BoardObject> listItems = new List<BoardObject>();
	public static bool cantClick, cantRun;
	public static bool attackResolved = true;	// no attack is under way
	public static int activeMobRarity;

	public GameObject powerActivated, SpellButton, SpellSelected, CursorParticle;
	public GameObject[] cursed = new GameObject[4];
	public bool inFight;
	public int numMob;
	/// <summary>
	/// Holds the GameObjects in step with LevelData.dataObjectsLayer: the same indexes, with null
	/// where nothing was created.
	/// </summary>
	public GameObject[,] objectsLayer;
	[HideInInspector] public GameObject mobLifeBar, activeMob, player, dice;
	public int mobRarity;
	[HideInInspector] public tk2dSpriteAnimator anim;
	public World world;
	/// <summary>
	/// Owned by TracePath, which destroys and rebuilds these markers on each call.
	/// </summary>
	List<GameObject> pathMarkers = new List<GameObject>();

	// The level file loaded and the board built: mobs asleep with their status icon and life bar,
	// items (the traps hidden), blocked cells in world, the player on its start.
	void Start() {
		// Cleared here because static lists keep entries from the previous board.
		listMonsters.Clear(); listHidden.Clear(); listItems.Clear();
		cantClick = false; cantRun = false; attackResolved = true;
		LevelData.LoadLevel(GlobalData.levelFile);
		world = new World(GlobalData.COLUMNS, GlobalData.ROWS, 1);
		objectsLayer = new GameObject[GlobalData.COLUMNS, GlobalData.ROWS];
		for (int i = 0; i < GlobalData.COLUMNS; i++) {
			for (int j = 0; j < GlobalData.ROWS; j++) {
				// The first dash-separated part names the kind of cell content. The rest are
				// numbers parsed per kind.
				string[] code = LevelData.dataObjectsLayer[i,j].Split('-');
				if (LevelData.dataTilesLayer[i,j] || code[0] == "WALL") {world.MarkPosition(new Point3D(i,j,0),true);}
				// The start cell gets the empty code, so the board treats it as free. The player
				// is never marked in world.
				if (code[0] == "PLAYER") {GlobalData.PlayerPosX = i; GlobalData.PlayerPosY = j; LevelData.dataObjectsLayer[i,j] = "0-0-0-1";}
				else if (code[0] == "MOB") {
					int type = int.Parse(code[1]);
					int level = int.Parse(code[2]);
					// Slot 0 of mobsPrefabs is the life bar, and each type's prefabs start at
					// type*3+1.
					objectsLayer[i,j] = Instantiate(LevelData.mobsPrefabs[type*3+1+LevelData.rapportLevel[level]-1], new Vector3(i*64,j*64,GlobalData.calcZ(i,j)), transform.rotation) as GameObject;
					objectsLayer[i,j].name = "mob_"+i+"_"+j;
					TestRarity(objectsLayer[i,j],level);
					GameObject status = Instantiate(LevelData.playerPrefabs[14], objectsLayer[i,j].transform.position, transform.rotation) as GameObject;
					mobLifeBar = Instantiate(LevelData.mobsPrefabs[0], new Vector3(i*64-31,j*64-29,-4.0f), transform.rotation) as GameObject;
					mobLifeBar.name = "mobLifeBar";
					mobLifeBar.transform.parent = objectsLayer[i,j].transform;
					mobLifeBar.SetActive(false);
					listMonsters.Add(new Monster(objectsLayer[i,j],i,j,type,LevelData.rapportLevel[level],level,GlobalData.DUNGEON_MINIZONE,1,status,0,false,mobRarity,false,-1,mobLifeBar));
					status.GetComponent<tk2dSpriteAnimator>().Play("Sleeping");
					status.transform.parent = objectsLayer[i,j].transform;
					status.transform.localPosition = new Vector3(12.0f,21.0f,-2.0f);
					world.MarkPosition(new Point3D(i,j,0),true);
					UpdateRedNumbers(objectsLayer[i,j], level, type);
				} else if (code[0] == "ITEM") {
					int type = int.Parse(code[1]);
					objectsLayer[i,j] = Instantiate(Resources.Load("Prefabs/Items/Item"+type), new Vector3(i*64,j*64,GlobalData.calcZ(i,j)), transform.rotation) as GameObject;
					objectsLayer[i,j].name = "item_"+i+"_"+j;
					// Item types 8, 9, 10 and 33 start inactive in listHidden, and case 11 of
					// LaunchSpell2 shows them for a while. Every other item type goes to
					// listItems.
					if (type == 8 || type == 9 || type == 10 || type == 33) {objectsLayer[i,j].SetActive(false); listHidden.Add(new BoardObject(objectsLayer[i,j],i,j));}
					else {listItems.Add(new BoardObject(objectsLayer[i,j],i,j));}
				}
			}
		}
		// playerPrefabs is indexed by class number. Slot 14 holds the status icon used for every
		// mob.
		player = Instantiate(LevelData.playerPrefabs[GlobalData.PLAYER_CLASSNUM], transform.position, transform.rotation) as GameObject;
		player.name = "player";
		moveDirectPosition(GlobalData.PlayerPosX, GlobalData.PlayerPosY);
		CenterCamera(GlobalData.PlayerPosX, GlobalData.PlayerPosY);
		UIManagerRPG.Instance.UpdatePlayerStats();
	}

	// The cell under the mouse; a click on a mob starts the fight with it.
	void Update() {
		// Screen pixels plus the camera offset, floored to 64-pixel cells and clamped to the
		// board. With the mouse at x 300 and BasePosX 100, 400 / 64 = 6.25 gives cell 6.
		GlobalData.boardX = Mathf.Clamp(Mathf.FloorToInt((Input.mousePosition.x + GlobalData.BasePosX) / 64), 0, GlobalData.COLUMNS-1);
		GlobalData.boardY = Mathf.Clamp(Mathf.FloorToInt((Input.mousePosition.y + GlobalData.BasePosY) / 64), 0, GlobalData.ROWS-1);
		// Fire1 reports true every frame it is held, but inFight is set at once, so a held click
		// starts only one fight.
		if (Input.GetButton("Fire1") && !cantClick && !inFight && attackResolved && LevelData.dataObjectsLayer[GlobalData.boardX,GlobalData.boardY].StartsWith("MOB-")) {
			for (int i = 0; i < listMonsters.Count; i++) {
				// Picks the list entry standing on the clicked cell. If several match, the last
				// one wins.
				if (listMonsters[i].locX == GlobalData.boardX && listMonsters[i].locY == GlobalData.boardY) numMob = i;
			}
			inFight = true;
			cantRun = true;
			UIManagerRPG.Instance.inFight = true;
			activeMob = listMonsters[numMob].mob;
			activeMobRarity = listMonsters[numMob].rarity;
			GlobalData.MOB_LOCX = GlobalData.boardX;
			GlobalData.MOB_LOCY = GlobalData.boardY;
			UIManagerRPG.Instance.RefreshInfoFight(GlobalData.boardX, GlobalData.boardY);
			listMonsters[numMob].mobStatus.SetActive(false);
			listMonsters[numMob].mobBar.SetActive(true);
			// The bar uses GlobalData.MOB_LIFE and MOB_LIFEMAX as they stand after
			// RefreshInfoFight.
			listMonsters[numMob].mobBar.GetComponent<tk2dSprite>().scale = new Vector3(100.0f,(GlobalData.MOB_LIFE*1.0f / GlobalData.MOB_LIFEMAX*1.0f) * 100,100.0f);
			dice = Instantiate(Resources.Load("Prefabs/Dice"), transform.position, transform.rotation) as GameObject;
			dice.name = "dice";
			AudioController.Play("Fight");
		}
	}

	// The fight left: the mob keeps its life and goes back to its status.
	void LeaveFight() {
		// The mob's state is left unchanged, so a hunting mob stays hunting after the fight ends.
		listMonsters[numMob].mobLife = GlobalData.MOB_LIFE;
		listMonsters[numMob].mobStatus.SetActive(true);
		listMonsters[numMob].mobBar.SetActive(false);
		activeMob.GetComponent<tk2dSprite>().color = Color.white;
		inFight = false;
		cantRun = false;
		UIManagerRPG.Instance.inFight = false;
		RemoveDice();
	}

	/// <summary>
	/// Clears the dead mob from every store in step: its object, its data code, objectsLayer, its
	/// world block and its list entry. Unity's Destroy takes effect at the end of the frame.
	/// </summary>
	void KillTheMob() {
		AudioController.Play("MobDeath");
		Destroy(activeMob);
		LevelData.dataObjectsLayer[GlobalData.MOB_LOCX,GlobalData.MOB_LOCY] = "0-0-0-1";
		objectsLayer[GlobalData.MOB_LOCX,GlobalData.MOB_LOCY] = null;
		world.MarkPosition(new Point3D(GlobalData.MOB_LOCX,GlobalData.MOB_LOCY,0),false);
		listMonsters.RemoveAt(numMob);
		inFight = false;
		cantRun = false;
		UIManagerRPG.Instance.inFight = false;
		RemoveDice();
	}

	void ModifLifeMob(int lost) {
		// Copies the current fight life into the list entry, so the mob keeps it after leaving the
		// fight.
		listMonsters[numMob].mobLife = GlobalData.MOB_LIFE;
	}

	void ResetPower() {
		// Flags set by cases 2, 3, 5, 8, 13 and 19 are left as they are, and so is IceSpell.
		GlobalData.PowerSpell = false; GlobalData.PowerSpellAttack = false; GlobalData.WallSpell = false;
		GlobalData.POWER_Shot = false; GlobalData.POWER_FireMissile = false; GlobalData.POWER_BackStab = false;
		GlobalData.POWER_WizardEye = false; GlobalData.POWER_Teleport = false;
		powerActivated.SetActive(false);
		CursorParticle.SetActive(false);
	}

	void placeBackMini() {
		// Moves the selection marker back onto the spell button.
		SpellSelected.transform.position = SpellButton.transform.position;
	}

	void ShowParticle(int effect) {
		CursorParticle.SetActive(true);
		// The sprite id picks the cursor effect. The callers pass 0, 2 to 7, and 9 to 12.
		CursorParticle.GetComponent<tk2dSprite>().spriteId = effect;
	}

	// 1 in 20 mobs rare, more with the level, and 1 in 100 epic.
	void TestRarity(GameObject mob, int level) {
		int roll = UnityEngine.Random.Range(0,100);
		// Uses integer division. At level 8 a roll of 0 is epic, rolls 1 to 6 are rare (6 in 100),
		// and the rest are normal. At level 3, rolls 1 to 4 are rare.
		if (roll < 1) mobRarity = 2; else if (roll < 5 + level / 4) mobRarity = 1; else mobRarity = 0;
		ColorRarity(mob, mobRarity);
	}

	void ColorRarity(GameObject mob, int rarity) {
		// Rarity 2 gets a warm tint and rarity 1 a blue tint. Anything else is drawn white.
		mob.GetComponent<tk2dSprite>().color = rarity == 2 ? new Color(1.0f,0.8f,0.3f,1.0f) : rarity == 1 ? new Color(0.5f,0.7f,1.0f,1.0f) : Color.white;
	}

	void UpdateRedNumbers(GameObject mob, int level, int type) {
		GameObject digits = Instantiate(Resources.Load("Prefabs/RedNumbers"), mob.transform.position, transform.rotation) as GameObject;
		digits.name = "RedNumbers";
		digits.transform.parent = mob.transform;
		// tk2dTextMesh rebuilds its mesh only on Commit, so the new text shows only after that
		// call.
		digits.GetComponent<tk2dTextMesh>().text = level.ToString();
		digits.GetComponent<tk2dTextMesh>().Commit();
	}

	void RemoveDice() {
		Destroy(dice);
	}

	// The mob pushed one cell away from the player where that cell is free.
	void ResolveShieldRush(int x, int y) {
		// Steps one cell further along the player-to-mob direction on each axis. With the player
		// at (3,3) and the mob at (4,4), the target is (5,5). With the player at (3,4) and the mob
		// at (4,4), it is (5,4).
		int nx = x + Math.Sign(x - GlobalData.PlayerPosX);
		int ny = y + Math.Sign(y - GlobalData.PlayerPosY);
		// The fight ends even when the push fails below.
		if (inFight) LeaveFight();
		if (nx >= 0 && ny >= 0 && nx < GlobalData.COLUMNS && ny < GlobalData.ROWS && LevelData.dataObjectsLayer[nx,ny] == "0-0-0-1" && !LevelData.dataTilesLayer[nx,ny]) {
			for (int i = 0; i < listMonsters.Count; i++) {
				if (listMonsters[i].locX == x && listMonsters[i].locY == y) {
					listMonsters[i].locX = nx; listMonsters[i].locY = ny;
					listMonsters[i].mob.transform.position = new Vector3(nx*64,ny*64,GlobalData.calcZ(nx,ny));
				}
			}
			// All four stores move to the new cell together, so the code, the object, the world
			// block and the list coordinates stay in step.
			LevelData.dataObjectsLayer[nx,ny] = LevelData.dataObjectsLayer[x,y];
			LevelData.dataObjectsLayer[x,y] = "0-0-0-1";
			objectsLayer[nx,ny] = objectsLayer[x,y];
			objectsLayer[x,y] = null;
			world.MarkPosition(new Point3D(x,y,0),false);
			world.MarkPosition(new Point3D(nx,ny,0),true);
		}
		ResetPower();
	}

	// The player jumps over the mob to the free cell behind it.
	void ResolveTumble(int x, int y) {
		int nx = x + Math.Sign(x - GlobalData.PlayerPosX);
		int ny = y + Math.Sign(y - GlobalData.PlayerPosY);
		// Here the fight ends only when the jump happens. ResetPower runs in both cases.
		if (nx >= 0 && ny >= 0 && nx < GlobalData.COLUMNS && ny < GlobalData.ROWS && LevelData.dataObjectsLayer[nx,ny] == "0-0-0-1" && !LevelData.dataTilesLayer[nx,ny]) {
			if (inFight) LeaveFight();
			moveDirectPosition(nx,ny);
		}
		ResetPower();
	}

	// Every mob asleep.
	void ResolvePeace() {
		if (inFight) LeaveFight();
		for (int i = 0; i < listMonsters.Count; i++) {
			// State 1 is the same sleeping state Start gives to every mob.
			listMonsters[i].mobState = 1;
			listMonsters[i].mobStatus.GetComponent<tk2dSpriteAnimator>().Play("Sleeping");
		}
		ResetPower();
	}

	// The fighting mob asleep, the hunting ones lose the player.
	void ResolveVanish() {
		if (inFight) {
			LeaveFight();
			listMonsters[numMob].mobState = 1;
			listMonsters[numMob].mobStatus.GetComponent<tk2dSpriteAnimator>().Play("Sleeping");
		}
		for (int i = 0; i < listMonsters.Count; i++) {
			// Only state 3 mobs drop to state 2 and play "Idle". Mobs in other states are left
			// alone.
			if (listMonsters[i].mobState == 3) {
				listMonsters[i].mobState = 2;
				listMonsters[i].mobStatus.GetComponent<tk2dSpriteAnimator>().Play("Idle");
			}
		}
		ResetPower();
	}

	void BringBackMobs() {
		for (int j=0;j<listMonsters.Count;j++) {
			// Moves each mob back to the cell in its list entry, with z recomputed by calcZ,
			// undoing case 7 of LaunchSpell2.
			listMonsters[j].mob.transform.position = new Vector3(listMonsters[j].locX*64,listMonsters[j].locY*64,GlobalData.calcZ(listMonsters[j].locX,listMonsters[j].locY));
		}
		powerActivated.SetActive(false);
	}

	void BringBackHidden() {
		for (int j=0;j<listHidden.Count;j++) {
			if (listHidden[j].obj!=null) {
				listHidden[j].obj.transform.position = new Vector3(listHidden[j].locX*64,listHidden[j].locY*64,GlobalData.calcZ(listHidden[j].locX,listHidden[j].locY));
				// Hides each object again, as Start left it.
				listHidden[j].obj.SetActive(false);
			}
		}
		powerActivated.SetActive(false);
	}

	void BringBackItems() {
		for (int j=0;j<listItems.Count;j++) {
			if (listItems[j].obj!=null) {
				listItems[j].obj.transform.position = new Vector3(listItems[j].locX*64,listItems[j].locY*64,GlobalData.calcZ(listItems[j].locX,listItems[j].locY));
			}
		}
		powerActivated.SetActive(false);
	}

	// The player placed on the cell, the cells around revealed.
	void moveDirectPosition(int x, int y) {
		GlobalData.PlayerPosX = x;
		GlobalData.PlayerPosY = y;
		player.transform.position = new Vector3(x*64,y*64,GlobalData.calcZ(x,y));
		// Reveals the 3x3 block around the cell, clamped to the board: at x = 0, only columns 0
		// and 1 are revealed.
		for (int i = Math.Max(x-1,0); i <= Math.Min(x+1,GlobalData.COLUMNS-1); i++) {
			for (int j = Math.Max(y-1,0); j <= Math.Min(y+1,GlobalData.ROWS-1); j++) LevelData.dataDarksLayer[i,j] = false;
		}
	}

	void CenterCamera(int x, int y) {
		// Offsets the view so the centre of cell x lands at mid-screen. For cell 10 on a
		// 1024-pixel-wide screen, 672 - 512 = 160, and Update then maps the mouse at 512 back to
		// 672 / 64, which is cell 10.
		GlobalData.BasePosX = x*64 + 32 - Screen.width/2;
		GlobalData.BasePosY = y*64 + 32 - Screen.height/2;
	}

	// The path from the player to the cell under the cursor, shown as markers.
	void TracePath() {
		// Old markers are destroyed first, so only one path shows at a time.
		foreach (GameObject marker in pathMarkers) Destroy(marker);
		pathMarkers.Clear();
		List<Point3D> path = PathFinder.FindPath(world, new Point3D(GlobalData.PlayerPosX,GlobalData.PlayerPosY,0), new Point3D(GlobalData.boardX,GlobalData.boardY,0));
		// When FindPath returns null, no markers are shown.
		if (path == null) return;
		foreach (Point3D p in path) {
			// Markers sit at z -3, between the board and the life bars at -4.
			GameObject marker = Instantiate(Resources.Load("Prefabs/PathMarker"), new Vector3(p.X*64,p.Y*64,-3.0f), transform.rotation) as GameObject;
			marker.name = "path_"+p.X+"_"+p.Y;
			pathMarkers.Add(marker);
		}
	}
}
