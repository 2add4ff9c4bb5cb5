/*
 * Builds a campaign board from level data, lets the player start fights by clicking a mob, and
 * applies numbered spells and curses to the board, the player and the current mob. Start fills the
 * static mob, hidden-object and item lists, the objectsLayer grid and the world blocking grid, and
 * must run before Update or LaunchSpell2 index them. Update turns the mouse into a board cell and,
 * on a click on a mob, sets numMob, activeMob and the fight flags. LaunchSpell2 reads those flags
 * with the GlobalData spell flags to accept or refuse each spell. The Resolve, BringBack and
 * ResetPower helpers then restore the mob, player and flag state.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class GameManagerCAMPAIGN : MonoBehaviour
{
	/// <summary>
	/// Casting is allowed when clicks are not blocked and no question is open, or always for a
	/// scroll: &amp; binds tighter than ||, so isScroll overrides the other two tests. A numPower
	/// with no case falls through the switch and does nothing, with no sound.
	/// </summary>
	public void LaunchSpell2( int numPower, bool isScroll )
	{

			if (!cantClick & !GlobalData.questionAsk || isScroll)
			{
				// The attack check comes after the scroll override, so even a scroll is refused
				// while an attack is still being resolved.
				if ( attackResolved == false )
				{
					AudioController.Play( "NotGood" );
					return;
				}

				switch ( numPower )
				{
					//SPELL FORCE
					case 1:
						// Like most cases, this one is refused while a wall, ice or power spell is
						// pending, or while cantRun is set, which Update sets when a fight starts.
						// Setting PowerSpell then blocks every gated spell until ResetPower clears
						// it.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell & !cantRun)
						{
							powerActivated.SetActive( true );
							AudioController.Play( "CastSpell" );
							if( GlobalData.showCursorEffect )
								ShowParticle( 2 );
							GlobalData.PowerSpell = true;
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL ANTIPOTION
					case 2:
						// Takes effect at once rather than arming a pending power: activePower
						// goes back to 0, the selector returns over the spell button, and the
						// button is dimmed to alpha 0.2.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell & !cantRun)
						{
							GlobalData.POWER_Vaccine = true;
							AudioController.Play( "CastSpell" );
							GlobalData.activePower = 0;
							placeBackMini();
							SpellButton.GetComponent<tk2dSprite>().color = new Color( 1, 1, 1, 0.2f );
							SpellSelected.GetComponent<tk2dSprite>().spriteId = 69;
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL ANTIDOTE
					case 3:
						// Same immediate pattern as the antipotion case, with only the flag
						// changed.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell & !cantRun)
						{
							GlobalData.POWER_Antidote = true;
							AudioController.Play( "CastSpell" );
							GlobalData.activePower = 0;
							placeBackMini();
							SpellButton.GetComponent<tk2dSprite>().color = new Color( 1, 1, 1, 0.2f );
							SpellSelected.GetComponent<tk2dSprite>().spriteId = 69;
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL MALEDICTION
					case 4:
						// Same gate and effect as the force case, except that cursor effect 3 is
						// shown.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell & !cantRun)
						{
							powerActivated.SetActive( true );
							AudioController.Play( "CastSpell" );
							GlobalData.PowerSpell = true;
							if( GlobalData.showCursorEffect )
								ShowParticle( 3 );
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL REACH
					case 5:
						// Only PowerSpell and cantRun are tested, so a pending wall or ice spell
						// does not stop it. PowerSpell is not set here, so a second cast passes
						// the same test and raises the current class's range by another 1.
						if ( !GlobalData.PowerSpell & !cantRun )
						{
							GlobalData.POWER_Reach = true;
							AudioController.Play( "CastSpell" );
			        LevelData.playerRange[GlobalData.PLAYER_CLASSNUM]= LevelData.playerRange[GlobalData.PLAYER_CLASSNUM] + 1;
							powerActivated.SetActive( true );
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL SHIELD
					case 6:
						// cantRun is not tested, so this can be cast during a fight. In that case
						// it resolves at once on the fought mob's cell, and ResolveShieldRush ends
						// with ResetPower, which clears the PowerSpell flag set just above.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell )
						{
							powerActivated.SetActive( true );
							AudioController.Play( "CastSpell" );
							GlobalData.PowerSpell = true;
							if( GlobalData.showCursorEffect )
								ShowParticle( 4 );
							if(cantRun)
							ResolveShieldRush(GlobalData.MOB_LOCX,GlobalData.MOB_LOCY);
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL RUSH
					case 7:
						// Sets the z of every mob to -5 and keeps its x and y. The method name
						// passed to Invoke must match BringBackMobs exactly; after 3 seconds it
						// puts each mob back at its grid position and depth.
						if ( !GlobalData.PowerSpell & !cantRun )
						{
							AudioController.Play( "CastSpell" );
							powerActivated.SetActive( true );
							float _x = 0;
							float _y = 0;

							for ( int i = 0; i < listMonsters.Count; i++ )
							{
								_x = ( listMonsters[i].mob.transform.position.x );
								_y = ( listMonsters[i].mob.transform.position.y );
								listMonsters[i].mob.transform.position = new Vector3( _x, _y, -5 );
							}

							Invoke( "BringBackMobs", 3.0f );
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL REGEN
					case 8:
						// Both branches have the same effect: regeneration for 4 rounds. The
						// second branch lets it be cast during a fight, when cantRun is true, as
						// long as PowerSpell is still false.
						if ( !GlobalData.PowerSpell & !cantRun )
						{
							GlobalData.POWER_Regen = true;
							GlobalData.POWER_RegenRound = 4;
							AudioController.Play( "CastSpell" );
							powerActivated.SetActive( true );
						}
						else if( !GlobalData.PowerSpell & inFight)
						{
							GlobalData.POWER_Regen = true;
							GlobalData.POWER_RegenRound = 4;
							AudioController.Play( "CastSpell" );
							powerActivated.SetActive( true );
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL ELEVATE ARROW
					case 9:
						// Outside a fight this arms POWER_Shot and PowerSpellAttack for a later
						// attack. During a fight (else branch) it deals damage immediately
						// instead.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell & !cantRun)
						{
							GlobalData.POWER_Shot = true;
							powerActivated.SetActive( true );
							AudioController.Play( "CastSpell" );
							GlobalData.PowerSpellAttack = true;
							if( GlobalData.showCursorEffect )
								ShowParticle( 5 );
						}
						else if( !GlobalData.PowerSpell & inFight)
						{
							AudioController.Play( "PowerSpell" );
							// The damage is 30% of max life rounded up, then 20% of that rounded
							// up. For MOB_LIFEMAX 50: 15, then 300 / 100 = 3. For 37: 11.1 becomes
							// 12, then 2.4 becomes 3.
							int lifepointslost = Mathf.CeilToInt ((30.0f * GlobalData.MOB_LIFEMAX) / 100.0f);
							lifepointslost = Mathf.CeilToInt(  lifepointslost * 20 / 100.0f );
							GlobalData.MOB_LIFE -= lifepointslost;
							UIManagerCAMPAIGN.Instance.ShowMobDamages( lifepointslost );
							// KillTheMob works on activeMob, MOB_LOCX/MOB_LOCY and numMob, which
							// Update set when the fight started.
							if ( GlobalData.MOB_LIFE <= 0 )
							KillTheMob();
							else
							{
								ModifLifeMob(lifepointslost);
								var sprite2 = listMonsters[numMob].mobBar.transform.GetComponent<tk2dSprite>();
								// MOB_LIFE*1.0f forces float division, so the bar's y scale is the
								// remaining life as a percent. For example, 47 of 50 gives 94.
								sprite2.scale = new Vector3( 100, (GlobalData.MOB_LIFE*1.0f/GlobalData.MOB_LIFEMAX*1.0f)*100, 100 );
							}

							// Clears every power flag and hides the power and cursor visuals, even
							// though this branch set none of them.
							ResetPower();
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL SUMMON GOLEM
					case 10:
						// Like the shield case, this is castable during a fight. There it resolves
						// at once through ResolveTumble on the fought mob's cell.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell )
						{
							powerActivated.SetActive( true );
							AudioController.Play( "CastSpell" );
							GlobalData.PowerSpell = true;
							if( GlobalData.showCursorEffect )
								ShowParticle( 6 );
							if(cantRun)
							{

								ResolveTumble(GlobalData.MOB_LOCX,GlobalData.MOB_LOCY);
							}

						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL BRING BACK
					case 11:
						// Shows every hidden board object and sets its z to -5. After 3 seconds,
						// BringBackHidden returns each one to its grid depth and hides it again.
						// Entries whose object is gone (null) are skipped here and there.
						if ( !GlobalData.PowerSpell & !cantRun)
						{
							float _x = 0;
							float _y = 0;
							AudioController.Play( "CastSpell" );
							powerActivated.SetActive( true );

							for ( int i = 0; i < listHidden.Count; i++ )
							{
								if ( listHidden[i].obj != null )
								{
									listHidden[i].obj.SetActive( true );
									_x = ( listHidden[i].obj.transform.position.x );
									_y = ( listHidden[i].obj.transform.position.y );
									listHidden[i].obj.transform.position = new Vector3( _x, _y, -5 );
								}
							}

							Invoke( "BringBackHidden", 3.0f );
						}
						else
							AudioController.Play( "NotGood" );
						break;

					//SPELL POUR DEFENSE
					case 12:
						// Same gate and pending-power pattern as the force case, with cursor
						// effect 7.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell & !cantRun )
						{
							powerActivated.SetActive( true );
							AudioController.Play( "CastSpell" );
							GlobalData.PowerSpell = true;
							if( GlobalData.showCursorEffect )
								ShowParticle( 7 );
						}
						else
							AudioController.Play( "NotGood" );
						break;

					//SPELL SPELL DIVINE LIGHT
					case 13:
						// Outside a fight this applies at once, like the antipotion. During a
						// fight it only does damage against MOB_TYPE 5; any other mob type falls
						// to the NotGood branch.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell & !cantRun)
						{
							GlobalData.POWER_DivineLight = true;
							AudioController.Play( "CastSpell" );
							GlobalData.activePower = 0;
							placeBackMini();
							SpellButton.GetComponent<tk2dSprite>().color = new Color( 1, 1, 1, 0.2f );
							SpellSelected.GetComponent<tk2dSprite>().spriteId = 69;
						}	else if( !GlobalData.PowerSpell & inFight & GlobalData.MOB_TYPE ==5)
						{
							AudioController.Play( "PowerSpell" );
							// 50% then 20%, both rounded up. For MOB_LIFEMAX 40: 20, then 400 /
							// 100 = 4.
							int lifepointslost = Mathf.CeilToInt ((50.0f * GlobalData.MOB_LIFEMAX) / 100.0f);
							lifepointslost = Mathf.CeilToInt(  lifepointslost * 20 / 100.0f );
							GlobalData.MOB_LIFE -= lifepointslost;
							UIManagerCAMPAIGN.Instance.ShowMobDamages( lifepointslost );
							if ( GlobalData.MOB_LIFE <= 0 )
							KillTheMob();
							else
							{
								ModifLifeMob(lifepointslost);
								var sprite2 = listMonsters[numMob].mobBar.transform.GetComponent<tk2dSprite>();
								sprite2.scale = new Vector3( 100, (GlobalData.MOB_LIFE*1.0f/GlobalData.MOB_LIFEMAX*1.0f)*100, 100 );
							}

							ResetPower();
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL SPELL PEACE
					case 14:
						// No cantRun test, so it works during a fight. ResolvePeace leaves the
						// fight and puts every mob to sleep. PowerSpell is never set for this
						// spell.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell )
						{
							powerActivated.SetActive( true );
							AudioController.Play( "Benediction" );
							ResolvePeace();
						}
						else
							AudioController.Play( "NotGood" );
						break;

					//SPELL SPELL WIZARD EYE
					case 15:
						// Arms POWER_WizardEye and blocks other gated spells through PowerSpell
						// until ResetPower.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell & !cantRun)
						{
							powerActivated.SetActive( true );
							GlobalData.POWER_WizardEye = true;
							AudioController.Play( "CastSpell" );
							if( GlobalData.showCursorEffect )
								ShowParticle( 9 );
							GlobalData.PowerSpell = true;
						}
						else
							AudioController.Play( "NotGood" );
						break;



					//SPELL SPELL FIRE MISSILE
					case 16:
						// The in-fight branch uses 40% then 20%. For MOB_LIFEMAX 100: 40, then 800
						// / 100 = 8.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell & !cantRun )
						{
							GlobalData.POWER_FireMissile = true;
							powerActivated.SetActive( true );
							AudioController.Play( "CastSpell" );
							if( GlobalData.showCursorEffect )
								ShowParticle( 10 );
							GlobalData.PowerSpellAttack = true;
						}
						else if( !GlobalData.PowerSpell & inFight)
						{
							AudioController.Play( "PowerSpell" );
							int lifepointslost = Mathf.CeilToInt ((40.0f * GlobalData.MOB_LIFEMAX) / 100.0f);
							lifepointslost = Mathf.CeilToInt(  lifepointslost * 20 / 100.0f );
							GlobalData.MOB_LIFE -= lifepointslost;
							UIManagerCAMPAIGN.Instance.ShowMobDamages( lifepointslost );
							if ( GlobalData.MOB_LIFE <= 0 )
							KillTheMob();
							else
							{
								ModifLifeMob(lifepointslost);
								var sprite2 = listMonsters[numMob].mobBar.transform.GetComponent<tk2dSprite>();
								sprite2.scale = new Vector3( 100, (GlobalData.MOB_LIFE*1.0f/GlobalData.MOB_LIFEMAX*1.0f)*100, 100 );
							}

							ResetPower();
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL TELEPORT
					case 17:
						// Castable in or out of a fight. Only the flags and cursor effect are set
						// here; no move happens in this method.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell )
						{
							powerActivated.SetActive( true );
							GlobalData.POWER_Teleport = true;
							AudioController.Play( "CastSpell" );
							if( GlobalData.showCursorEffect )
								ShowParticle( 11 );
							GlobalData.PowerSpell = true;
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL DISPLACE
					case 18:
						// Same lift-and-restore pattern as the rush case, applied to listItems
						// through BringBackItems. These objects are already visible, so SetActive
						// is not called.
						if ( !GlobalData.PowerSpell & !cantRun )
						{
							float _x = 0;
							float _y = 0;
							AudioController.Play( "CastSpell" );
							powerActivated.SetActive( true );

							for ( int i = 0; i < listItems.Count; i++ )
							{
								if ( listItems[i].obj != null )
								{
									_x = ( listItems[i].obj.transform.position.x );
									_y = ( listItems[i].obj.transform.position.y );
									listItems[i].obj.transform.position = new Vector3( _x, _y, -5 );
								}
							}

							Invoke( "BringBackItems", 3.0f );
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL SPELL VANISH
					case 19:
						// Sets POWER_Vanish, then resolves at once. ResolveVanish ends the fight
						// if there is one and ends with ResetPower.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell )
						{
							GlobalData.POWER_Vanish = true;
							powerActivated.SetActive( true );
							AudioController.Play( "Benediction" );
							ResolveVanish();
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL SPELL BACK STAB
					case 20:
						// Same split as the fire missile case: arm for the next attack outside a
						// fight, or 40%-then-20% damage during one.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell & !cantRun )
						{
							GlobalData.POWER_BackStab = true;
							powerActivated.SetActive( true );
							AudioController.Play( "CastSpell" );
							if( GlobalData.showCursorEffect )
								ShowParticle( 12 );
							GlobalData.PowerSpellAttack = true;
						}
						else if( !GlobalData.PowerSpell & inFight)
						{
							AudioController.Play( "PowerSpell" );
							int lifepointslost = Mathf.CeilToInt ((40.0f * GlobalData.MOB_LIFEMAX) / 100.0f);
							lifepointslost = Mathf.CeilToInt(  lifepointslost * 20 / 100.0f );
							GlobalData.MOB_LIFE -= lifepointslost;
							UIManagerCAMPAIGN.Instance.ShowMobDamages( lifepointslost );
							if ( GlobalData.MOB_LIFE <= 0 )
							KillTheMob();
							else
							{
								ModifLifeMob(lifepointslost);
								var sprite2 = listMonsters[numMob].mobBar.transform.GetComponent<tk2dSprite>();
								sprite2.scale = new Vector3( 100, (GlobalData.MOB_LIFE*1.0f/GlobalData.MOB_LIFEMAX*1.0f)*100, 100 );
							}

							ResetPower();
						}
						else
							AudioController.Play( "NotGood" );
						break;
					//SPELL RAPPEL
					case 21:
						// posFound is inverted: it starts true and becomes false once a free
						// neighbour is picked. The order is (x, y-1), (x, y+1), (x+1, y), (x-1,
						// y), then the diagonals (x-1, y+1), (x+1, y+1), (x+1, y-1), (x-1, y-1),
						// and the first cell holding the empty-cell code on a non-solid tile wins.
						// & binds tighter than &&, so both layers of each cell are read together.
						bool posFound = true;
						int posx = 0;
						int posy = 0;

						if ( LevelData.dataObjectsLayer[GlobalData.PlayerPosX, GlobalData.PlayerPosY - 1] == "0-0-0-1-0-0-0-0"
						& !LevelData.dataTilesLayer[GlobalData.PlayerPosX, GlobalData.PlayerPosY - 1] )
						{
							posx = GlobalData.PlayerPosX;
							posy = GlobalData.PlayerPosY - 1;
							posFound = false;
						}
						else if ( posFound == true  && LevelData.dataObjectsLayer[GlobalData.PlayerPosX, GlobalData.PlayerPosY + 1] == "0-0-0-1-0-0-0-0"
						& !LevelData.dataTilesLayer[GlobalData.PlayerPosX, GlobalData.PlayerPosY + 1] )
						{
							posx = GlobalData.PlayerPosX;
							posy = GlobalData.PlayerPosY + 1;
							posFound = false;
						}
						else if ( posFound == true   && LevelData.dataObjectsLayer[GlobalData.PlayerPosX + 1, GlobalData.PlayerPosY] == "0-0-0-1-0-0-0-0"
						& !LevelData.dataTilesLayer[GlobalData.PlayerPosX + 1, GlobalData.PlayerPosY] )
						{
							posx = GlobalData.PlayerPosX + 1;
							posy = GlobalData.PlayerPosY;
							posFound = false;
						}
						else if ( posFound == true   && LevelData.dataObjectsLayer[GlobalData.PlayerPosX - 1, GlobalData.PlayerPosY] == "0-0-0-1-0-0-0-0"
						& !LevelData.dataTilesLayer[GlobalData.PlayerPosX - 1, GlobalData.PlayerPosY] )
						{
							posx = GlobalData.PlayerPosX - 1;
							posy = GlobalData.PlayerPosY;
							posFound = false;
						}
						else if ( posFound == true   && LevelData.dataObjectsLayer[GlobalData.PlayerPosX - 1, GlobalData.PlayerPosY + 1] == "0-0-0-1-0-0-0-0"
						& !LevelData.dataTilesLayer[GlobalData.PlayerPosX - 1, GlobalData.PlayerPosY + 1] )
						{
							posx = GlobalData.PlayerPosX - 1;
							posy = GlobalData.PlayerPosY + 1;
							posFound = false;
						}
						else if ( posFound == true    && LevelData.dataObjectsLayer[GlobalData.PlayerPosX + 1, GlobalData.PlayerPosY + 1] == "0-0-0-1-0-0-0-0"
						& !LevelData.dataTilesLayer[GlobalData.PlayerPosX + 1, GlobalData.PlayerPosY + 1] )
						{
							posx = GlobalData.PlayerPosX + 1;
							posy = GlobalData.PlayerPosY + 1;
							posFound = false;
						}
						else if ( posFound == true   && LevelData.dataObjectsLayer[GlobalData.PlayerPosX + 1, GlobalData.PlayerPosY - 1] == "0-0-0-1-0-0-0-0"
						& !LevelData.dataTilesLayer[GlobalData.PlayerPosX + 1, GlobalData.PlayerPosY - 1] )
						{
							posx = GlobalData.PlayerPosX + 1;
							posy = GlobalData.PlayerPosY - 1;
							posFound = false;
						}
						else if ( posFound == true   && LevelData.dataObjectsLayer[GlobalData.PlayerPosX - 1, GlobalData.PlayerPosY - 1] == "0-0-0-1-0-0-0-0"
						& !LevelData.dataTilesLayer[GlobalData.PlayerPosX - 1, GlobalData.PlayerPosY - 1] )
						{
							posx = GlobalData.PlayerPosX - 1;
							posy = GlobalData.PlayerPosY - 1;
							posFound = false;
						}

						// Random.Range with int arguments excludes the maximum, so type is 0 to 5
						// and mobstatus below is 1 to 4.
						int zone = GlobalData.PLAYER_LEVEL + 1;
						int type = Random.Range(0, 6);

						if ( !posFound )
						{
							AudioController.Play( "RireDemon" );
							int mobstatus = Random.Range( 1, 5 );

							// x is the level within the current mini zone. For example,
							// PLAYER_LEVEL 24 and DUNGEON_MINIZONE 2 give zone 25 and x 5. The
							// string follows the layout Start parses: field 1 is type, 2 is level,
							// 4 is the creature zone (here mobstatus), and 5 is the rank (here 3).
							int x = zone - ( GlobalData.DUNGEON_MINIZONE - 1 ) * 20;
							LevelData.dataObjectsLayer[posx, posy] = "MOB-" + type + "-" + x + "-" + GlobalData.DUNGEON_MINIZONE + "-" + mobstatus + "-3-12-0";
							int baseSP = type * 3 + 1 + ( LevelData.rapportLevel[zone - ( GlobalData.DUNGEON_ZONE - 1 ) * 20] - 1 );

							string addons = string.Empty;

							string rootRSC = "Prefabs/CreaturesZone" + mobstatus;

							if( GlobalData.VOID )
								addons = "Alt";

							// Builds the same prefab path as Start, using mobstatus as the zone.
							// For mobstatus 2 and type 0 this gives
							// Prefabs/CreaturesZone2/Zone2Type1Mob3, with Alt appended when VOID
							// is set.
							objectsLayer[posx, posy] = Instantiate( Resources.Load( rootRSC + "/Zone" + mobstatus + "Type"
							              + ( type + 1 ) + "Mob3"+addons ) as GameObject, transform.position, transform.rotation ) as GameObject;
							// Cells are 64 units apart, and GlobalData.calcZ gives the depth for
							// the cell.
							objectsLayer[posx, posy].transform.position = new Vector3( posx * 64, posy * 64, GlobalData.calcZ( posx, posy ) );
							objectsLayer[posx, posy].name = "mob_" + posx + "_" + posy;

							// TestRarity writes the mobRarity field, which the MonsterR
							// constructor below reads, so it must run first. It uses zone, the
							// player level plus 1, for the rarity odds.
							TestRarity( objectsLayer[posx, posy], zone );
							GameObject mobIndicator1 = Instantiate( LevelData.playerPrefabs[14], objectsLayer[posx, posy].transform.position, transform.rotation ) as GameObject;
							// The life bar sits 31 units left of and 29 units below the mob at z
							// -4. It is parented to the mob so it moves with it, and stays hidden
							// until a fight starts.
							mobLifeBar = Instantiate( LevelData.mobsPrefabs[0], objectsLayer[posx, posy].transform.position, transform.rotation ) as GameObject;
							mobLifeBar.transform.position = new Vector3( objectsLayer[posx, posy].transform.position.x - 31, objectsLayer[posx, posy].transform.position.y - 29, -4 );
							mobLifeBar.name = "mobLifeBar";
							mobLifeBar.transform.parent = ( objectsLayer[posx, posy].transform );
							mobLifeBar.SetActive( false );
							// The arguments are the same kind as in Start, but rank is fixed at 3
							// and the tenth argument is 3 where Start passes 1.
							listMonsters.Add( new MonsterR( objectsLayer[posx, posy], posx, posy, type, 3, 3, zone,
							                                zone - ( GlobalData.DUNGEON_MINIZONE - 1 ) * 20, mobstatus, 3, mobIndicator1, 0, false, mobRarity, false, -1, mobLifeBar ) );

							// The new mob is the last entry in the list. Its status icon plays
							// Hunt instead of Start's Sleeping and gets the same local offset (12,
							// 21, -2) under the mob.
							anim = listMonsters[listMonsters.Count - 1].mobStatus.GetComponent<tk2dSpriteAnimator>();
							anim.Play( "Hunt" );
							listMonsters[listMonsters.Count - 1].mobStatus.transform.parent = ( objectsLayer[posx, posy].transform );
							listMonsters[listMonsters.Count - 1].mobStatus.transform.localPosition = new Vector3( 12, 21, -2 );

							// Marks the cell blocked in world, as Start does for walls and mobs,
							// so the pathfinding grid sees the new mob.
							world.MarkPosition( new Point3D( posx, posy, 0 ), true );
							UpdateRedNumbers( objectsLayer[posx, posy], zone - ( GlobalData.DUNGEON_MINIZONE - 1 ) * 20, type, false );
						}
						else
							AudioController.Play( "NotGood" );

						break;
					//SPELL CURSED VISION
					case 22:
						// Cases 22 to 30 have no gate beyond the outer click and attack checks, so
						// they always take effect. Each curse index 0 to 3 pairs a cursed display
						// object with its GlobalData.Cursed flag.
						cursed[0].SetActive( true );
						GlobalData.Cursed[0] = true;
						AudioController.Play( "RireDemon" );
						UIManagerCAMPAIGN.Instance.UpdatePlayerStats(  );
						break;
					//SPELL CURSED WEAKNESS
					case 23:
						cursed[1].SetActive( true );
						GlobalData.Cursed[1] = true;
						AudioController.Play( "RireDemon" );
						UIManagerCAMPAIGN.Instance.UpdatePlayerStats(  );
						break;
					//SPELL CURSED LIFE
					case 24:
						cursed[2].SetActive( true );
						GlobalData.Cursed[2] = true;
						// Life is a float, so a max of 45 becomes 22.5, and life is halved
						// separately, keeping their ratio.
						GlobalData.PLAYER_LIFEMAX /= 2;
						GlobalData.PLAYER_LIFE /= 2;
						AudioController.Play( "RireDemon" );
						UIManagerCAMPAIGN.Instance.UpdatePlayerStats(  );
						break;
					//SPELL CURSED MANA
					case 25:
						cursed[3].SetActive( true );
						GlobalData.Cursed[3] = true;
						// Mana is halved the same way as the life curse.
						GlobalData.PLAYER_MANAMAX /= 2;
						GlobalData.PLAYER_MANA /= 2;
						AudioController.Play( "RireDemon" );
						UIManagerCAMPAIGN.Instance.UpdatePlayerStats(  );

						break;
					//SPELL DAMAGED
					case 26:
						// The damage comes from DamageTraps at index DUNGEON_MINIZONE - 1; for
						// example, mini zone 1 reads index 0. Life is reduced with no lower bound
						// here.
						GlobalData.PLAYER_LIFE -= LevelData.DamageTraps[GlobalData.DUNGEON_MINIZONE - 1];
						// The sound name is Ouch followed by the player gender. The pitch is only
						// set when Play returned an object.
						AudioObject _sound = AudioController.Play( "Ouch" + GlobalData.PLAYER_GENDER );
						if ( _sound != null )
							_sound.audio.pitch = AudioObject.TransformPitch( GlobalData.PLAYER_PITCH );
						UIManagerCAMPAIGN.Instance.UpdateLife(  );
						UIManagerCAMPAIGN.Instance.UpdateLifeBar(  );
						UIManagerCAMPAIGN.Instance.UpdatePlayerStats(  );
						AudioController.Play( "RireDemon" );
						break;
					//SPELL PIETY
					case 27:
						// Cases 27 to 29 each reset one player stat to zero and refresh the stats
						// display.
						GlobalData.PLAYER_PIETY = 0;
						AudioController.Play( "RireDemon" );
						UIManagerCAMPAIGN.Instance.UpdatePlayerStats(  );
						break;
					//SPELL GOLD
					case 28:
						GlobalData.PLAYER_GOLD = 0;
						AudioController.Play( "RireDemon" );
						UIManagerCAMPAIGN.Instance.UpdatePlayerStats(  );
						break;
					//SPELL XP
					case 29:
						GlobalData.PLAYER_XP = 0;
						AudioController.Play( "RireDemon" );
						UIManagerCAMPAIGN.Instance.UpdatePlayerStats(  );
						break;
					//SPELL TP
					case 30:
						// If a fight is on, the current mob's life is saved into its entry, its
						// status icon plays Sleeping, mobState becomes 1 and the dice are
						// destroyed before the player is moved.
						AudioController.Play( "Teleport" );
						List<int> listX = new List<int>();
						List<int> listY = new List<int>();
						if( inFight )
						{
							ColorRarity(activeMob, activeMobRarity);
							activeMob.GetComponent<tk2dSprite>().color = Color.white;
							listMonsters[numMob].mobStatus.SetActive( true );
							anim = listMonsters[numMob].mobStatus.GetComponent<tk2dSpriteAnimator>();
							anim.Play( "Sleeping" );
							listMonsters[numMob].mobState = 1;
							listMonsters[numMob].mobLife = GlobalData.MOB_LIFE;
							RemoveDice();
						}

						// Gathers every free cell away from the border row and column into two
						// parallel lists. One index into both then picks a random destination.
						for ( int i = 1; i < GlobalData.COLUMNS - 1; i++ )
						{
							for ( int j = 1; j < GlobalData.ROWS - 1; j++ )
							{
								if ( LevelData.dataObjectsLayer[i, j] == "0-0-0-1-0-0-0-0" & !LevelData.dataTilesLayer[i, j] )
								{
									listX.Add( i );
									listY.Add( j );
								}
							}
						}

						int rand = Random.Range( 0, listX.Count );
						// The player position must be updated before TracePath, which starts the
						// path from GlobalData.PlayerPosX/PlayerPosY.
						moveDirectPosition( (int)listX[rand], (int)listY[rand] );
						CenterCamera( (int)listX[rand], (int)listY[rand] );
						TracePath();
						AudioController.Play( "RireDemon" );
						break;
					//SPELL WALL
					case -2:
						// Sets WallSpell, which blocks every gated spell until ResetPower clears
						// it, and shows cursor effect 0.
						if ( !GlobalData.WallSpell & !GlobalData.IceSpell & !GlobalData.PowerSpell & !cantRun)
						{
							AudioController.Play( "CastSpell" );
							GlobalData.WallSpell = true;
							CursorParticle.SetActive( true );
							if( GlobalData.showCursorEffect )
								ShowParticle( 0 );
						}
						else
							AudioController.Play( "NotGood" );
						break;
				}
			}
	}

	/// <summary>
	/// These lists are static, so they outlive a scene reload; Start clears them before rebuilding
	/// the board. Entries in listMonsters are removed on a kill, which shifts the index of every
	/// later mob down by one.
	/// </summary>
	public static List<MonsterR> listMonsters = new List<MonsterR>();
	public static List<BoardObject> listHidden = new List<BoardObject>();
	public static List<BoardObject> listItems = new List<BoardObject>();
	/// <summary>
	/// cantClick blocks casting and fight starts. cantRun is true from a fight's start until
	/// LeaveFight or KillTheMob.
	/// </summary>
	public static bool cantClick, cantRun;
	public static bool attackResolved = true;	// no attack is under way
	/// <summary>
	/// Rarity of the mob in the current fight, copied by Update from its list entry.
	/// </summary>
	public static int activeMobRarity;

	public GameObject powerActivated, SpellButton, SpellSelected, CursorParticle;
	public GameObject[] cursed = new GameObject[4];
	public bool inFight;
	/// <summary>
	/// Index into listMonsters of the mob being fought, chosen by Update. It is only valid until
	/// the list changes.
	/// </summary>
	public int numMob;
	/// <summary>
	/// Holds the spawned GameObject for each cell, indexed [column, row]. It is null for empty
	/// cells and walls.
	/// </summary>
	public GameObject[,] objectsLayer;
	[HideInInspector] public GameObject mobLifeBar, activeMob, player, dice;
	public int mobRarity;
	[HideInInspector] public tk2dSpriteAnimator anim;
	public World world;
	/// <summary>
	/// Markers from the last TracePath call, destroyed on the next one.
	/// </summary>
	List<GameObject> pathMarkers = new List<GameObject>();

	// The level file loaded and the board built: mobs asleep with their status icon and life bar,
	// items (the traps hidden), blocked cells in world, the player on its start.
	void Start()
	{
		// Resets the statics left over from a previous load before the level is read.
		listMonsters.Clear(); listHidden.Clear(); listItems.Clear();
		cantClick = false; cantRun = false; attackResolved = true;
		// The level must be loaded before world and objectsLayer are sized from COLUMNS and ROWS
		// and the layers are read.
		LevelData.LoadLevel( GlobalData.levelFile );
		world = new World( GlobalData.COLUMNS, GlobalData.ROWS, 1 );
		objectsLayer = new GameObject[GlobalData.COLUMNS, GlobalData.ROWS];
		for (int i = 0; i < GlobalData.COLUMNS; i++)
		{
			for (int j = 0; j < GlobalData.ROWS; j++)
			{
				// Each cell code is split on '-' and field 0 names the kind. For example,
				// MOB-2-5-1-3-3-12-0 gives type 2, level 5, zone 3 and rank 3.
				string[] code = LevelData.dataObjectsLayer[i,j].Split( '-' );
				// Solid tiles and WALL cells are blocked in the pathfinding grid. Mob cells are
				// blocked further down.
				if (LevelData.dataTilesLayer[i,j] || code[0] == "WALL") {world.MarkPosition(new Point3D( i,j,0 ),true);}
				// The start cell is rewritten to the empty-cell code so that later free-cell
				// searches treat it as open.
				if (code[0] == "PLAYER") {GlobalData.PlayerPosX = i; GlobalData.PlayerPosY = j; LevelData.dataObjectsLayer[i,j] = "0-0-0-1-0-0-0-0";}
				else if (code[0] == "MOB")
				{
					int type = int.Parse( code[1] );
					int level = int.Parse( code[2] );
					int zone = int.Parse( code[4] );
					int rank = int.Parse( code[5] );
					// The prefab folder and name come from the zone and type+1, with Alt added
					// when VOID is set. The overall level is the level plus 20 per earlier mini
					// zone; for example, level 5 in mini zone 2 gives 25.
					objectsLayer[i,j] = Instantiate(Resources.Load("Prefabs/CreaturesZone"+zone+"/Zone"+zone+"Type"+(type+1)+"Mob3"+(GlobalData.VOID ? "Alt" : "")), new Vector3(i*64,j*64,GlobalData.calcZ( i,j )), transform.rotation) as GameObject;
					objectsLayer[i,j].name = "mob_"+i+"_"+j;
					TestRarity(objectsLayer[i,j],level+(GlobalData.DUNGEON_MINIZONE-1)*20);
					GameObject status = Instantiate( LevelData.playerPrefabs[14], objectsLayer[i,j].transform.position, transform.rotation ) as GameObject;
					mobLifeBar = Instantiate(LevelData.mobsPrefabs[0], new Vector3( i*64-31,j*64-29,-4.0f ), transform.rotation) as GameObject;
					mobLifeBar.name = "mobLifeBar";
					mobLifeBar.transform.parent = objectsLayer[i,j].transform;
					mobLifeBar.SetActive( false );
					listMonsters.Add(new MonsterR(objectsLayer[i,j],i,j,type,rank,rank,level+(GlobalData.DUNGEON_MINIZONE-1)*20,level,zone,1,status,0,false,mobRarity,false,-1,mobLifeBar));
					status.GetComponent<tk2dSpriteAnimator>().Play( "Sleeping" );
					status.transform.parent = objectsLayer[i,j].transform;
					status.transform.localPosition = new Vector3( 12.0f,21.0f,-2.0f );
					world.MarkPosition(new Point3D( i,j,0 ),true);
					UpdateRedNumbers( objectsLayer[i,j], level, type, false );
				}
				else if (code[0] == "ITEM")
				{
					int type = int.Parse( code[1] );
					objectsLayer[i,j] = Instantiate(Resources.Load( "Prefabs/Items/Item"+type ), new Vector3(i*64,j*64,GlobalData.calcZ( i,j )), transform.rotation) as GameObject;
					objectsLayer[i,j].name = "item_"+i+"_"+j;
					// Item types 8, 9, 10 and 33 start inactive in listHidden, where only the
					// bring-back spell shows them. All other items go to listItems.
					if (type == 8 || type == 9 || type == 10 || type == 33) {objectsLayer[i,j].SetActive( false ); listHidden.Add(new BoardObject( objectsLayer[i,j],i,j ));}
					else {listItems.Add(new BoardObject( objectsLayer[i,j],i,j ));}
				}
			}
		}
		// The player prefab is chosen by class number. moveDirectPosition then places it on the
		// start cell and clears the darkness around it.
		player = Instantiate( LevelData.playerPrefabs[GlobalData.PLAYER_CLASSNUM], transform.position, transform.rotation ) as GameObject;
		player.name = "player";
		moveDirectPosition( GlobalData.PlayerPosX, GlobalData.PlayerPosY );
		CenterCamera( GlobalData.PlayerPosX, GlobalData.PlayerPosY );
		UIManagerCAMPAIGN.Instance.UpdatePlayerStats();
	}

	// The cell under the mouse; a click on a mob starts the fight with it.
	void Update()
	{
		// Screen pixels plus the camera base offset, divided by 64 and clamped to the board. For
		// example, mouse x 100 with BasePosX 300 gives 400 / 64 = 6.25, which becomes column 6.
		GlobalData.boardX = Mathf.Clamp(Mathf.FloorToInt((Input.mousePosition.x + GlobalData.BasePosX) / 64), 0, GlobalData.COLUMNS-1);
		GlobalData.boardY = Mathf.Clamp(Mathf.FloorToInt((Input.mousePosition.y + GlobalData.BasePosY) / 64), 0, GlobalData.ROWS-1);
		UIManagerCAMPAIGN.Instance.refreshInfo(  );
		// GetButton stays true while the button is held, so the inFight test keeps a fight from
		// starting again every frame. The cell must hold a MOB- code and no attack may be pending.
		if (Input.GetButton( "Fire1" ) && !cantClick && !inFight && attackResolved && LevelData.dataObjectsLayer[GlobalData.boardX,GlobalData.boardY].StartsWith( "MOB-" ))
		{
			// Finds the mob standing on the clicked cell. If more than one entry matched, the last
			// one would win.
			for (int i = 0; i < listMonsters.Count; i++)
			{
				if (listMonsters[i].locX == GlobalData.boardX && listMonsters[i].locY == GlobalData.boardY) numMob = i;
			}
			inFight = true;
			cantRun = true;
			UIManagerCAMPAIGN.Instance.inFight = true;
			activeMob = listMonsters[numMob].mob;
			activeMobRarity = listMonsters[numMob].rarity;
			GlobalData.MOB_LOCX = GlobalData.boardX;
			GlobalData.MOB_LOCY = GlobalData.boardY;
			UIManagerCAMPAIGN.Instance.RefreshInfoFight( GlobalData.boardX, GlobalData.boardY );
			listMonsters[numMob].mobStatus.SetActive( false );
			listMonsters[numMob].mobBar.SetActive( true );
			// The bar is sized from GlobalData.MOB_LIFE after RefreshInfoFight has run for this
			// cell.
			listMonsters[numMob].mobBar.GetComponent<tk2dSprite>().scale = new Vector3(100.0f,(GlobalData.MOB_LIFE*1.0f / GlobalData.MOB_LIFEMAX*1.0f) * 100,100.0f);
			dice = Instantiate(Resources.Load( "Prefabs/Dice" ), transform.position, transform.rotation) as GameObject;
			dice.name = "dice";
			AudioController.Play( "Fight" );
		}
	}

	// The fight left: the mob keeps its life and goes back to its status.
	void LeaveFight()
	{
		// Undoes what Update set when the fight began. The mob keeps its current life in its entry
		// and its bar is hidden again.
		listMonsters[numMob].mobLife = GlobalData.MOB_LIFE;
		listMonsters[numMob].mobStatus.SetActive( true );
		listMonsters[numMob].mobBar.SetActive( false );
		activeMob.GetComponent<tk2dSprite>().color = Color.white;
		inFight = false;
		cantRun = false;
		UIManagerCAMPAIGN.Instance.inFight = false;
		RemoveDice();
	}

	/// <summary>
	/// Frees the mob's cell in all three places (the data layer, objectsLayer and world), then
	/// removes its entry, so numMob no longer points at it.
	/// </summary>
	void KillTheMob()
	{
		AudioController.Play( "MobDeath" );
		Destroy( activeMob );
		LevelData.dataObjectsLayer[GlobalData.MOB_LOCX,GlobalData.MOB_LOCY] = "0-0-0-1-0-0-0-0";
		objectsLayer[GlobalData.MOB_LOCX,GlobalData.MOB_LOCY] = null;
		world.MarkPosition(new Point3D( GlobalData.MOB_LOCX,GlobalData.MOB_LOCY,0 ),false);
		listMonsters.RemoveAt( numMob );
		inFight = false;
		cantRun = false;
		UIManagerCAMPAIGN.Instance.inFight = false;
		RemoveDice();
	}

	/// <summary>
	/// Stores GlobalData.MOB_LIFE in the entry at numMob so the damage survives the fight ending.
	/// </summary>
	void ModifLifeMob( int lost )
	{
		listMonsters[numMob].mobLife = GlobalData.MOB_LIFE;
	}

	/// <summary>
	/// Clears the power, attack and wall flags that gate LaunchSpell2, then hides the power
	/// indicator and cursor effect.
	/// </summary>
	void ResetPower()
	{
		GlobalData.PowerSpell = false; GlobalData.PowerSpellAttack = false; GlobalData.WallSpell = false;
		GlobalData.POWER_Shot = false; GlobalData.POWER_FireMissile = false; GlobalData.POWER_BackStab = false;
		GlobalData.POWER_WizardEye = false; GlobalData.POWER_Teleport = false;
		powerActivated.SetActive( false );
		CursorParticle.SetActive( false );
	}

	/// <summary>
	/// Moves the selected-spell marker back onto the spell button.
	/// </summary>
	void placeBackMini()
	{
		SpellSelected.transform.position = SpellButton.transform.position;
	}

	/// <summary>
	/// The effect number is used directly as the cursor sprite id. LaunchSpell2 passes values from
	/// 0 to 12.
	/// </summary>
	void ShowParticle( int effect )
	{
		CursorParticle.SetActive( true );
		CursorParticle.GetComponent<tk2dSprite>().spriteId = effect;
	}

	// 1 in 20 mobs rare, more with the level, and 1 in 100 epic.
	void TestRarity( GameObject mob, int level )
	{
		// A roll of 0 (1 in 100) is epic. For rare, level / 4 uses integer division: level 0 gives
		// rolls 1 to 4, level 20 gives rolls 1 to 9. The result goes to the mobRarity field for
		// the caller.
		int roll = Random.Range( 0,100 );
		if (roll < 1) mobRarity = 2; else if (roll < 5 + level / 4) mobRarity = 1; else mobRarity = 0;
		ColorRarity( mob, mobRarity );
	}

	void ColorRarity( GameObject mob, int rarity )
	{
		// Rarity 2 and rarity 1 each get a fixed tint, and any other value is drawn white.
		mob.GetComponent<tk2dSprite>().color = rarity == 2 ? new Color( 1.0f,0.8f,0.3f,1.0f ) : rarity == 1 ? new Color( 0.5f,0.7f,1.0f,1.0f ) : Color.white;
	}

	void UpdateRedNumbers( GameObject mob, int level, int type, bool isBoss )
	{
		// The level number is spawned as a child of the mob so it moves with it. BOSS is prefixed
		// when isBoss is true, and Commit pushes the new text to the mesh.
		GameObject digits = Instantiate(Resources.Load( "Prefabs/RedNumbers" ), mob.transform.position, transform.rotation) as GameObject;
		digits.name = "RedNumbers";
		digits.transform.parent = mob.transform;
		digits.GetComponent<tk2dTextMesh>().text = (isBoss ? "BOSS " : "")+level;
		digits.GetComponent<tk2dTextMesh>().Commit();
	}

	void RemoveDice()
	{
		Destroy( dice );
	}

	// The mob pushed one cell away from the player where that cell is free.
	void ResolveShieldRush( int x, int y )
	{
		// The target is one step further from the player along each axis. With the mob at (5, 5)
		// and the player at (4, 5) it is (6, 5); with the player at (4, 4) it is (6, 6).
		int nx = x + System.Math.Sign( x - GlobalData.PlayerPosX );
		int ny = y + System.Math.Sign( y - GlobalData.PlayerPosY );
		// The fight is left first so the mob's life and status are saved before it moves.
		if (inFight) LeaveFight();
		// The bounds tests come first, and && stops before an out-of-board cell is indexed.
		if (nx >= 0 && ny >= 0 && nx < GlobalData.COLUMNS && ny < GlobalData.ROWS && LevelData.dataObjectsLayer[nx,ny] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[nx,ny])
		{
			for (int i = 0; i < listMonsters.Count; i++)
			{
				if (listMonsters[i].locX == x && listMonsters[i].locY == y)
				{
					listMonsters[i].locX = nx; listMonsters[i].locY = ny;
					listMonsters[i].mob.transform.position = new Vector3(nx*64,ny*64,GlobalData.calcZ( nx,ny ));
				}
			}
			// The cell code, the grid object and the world blocking flag all move together, so the
			// three layers stay in step.
			LevelData.dataObjectsLayer[nx,ny] = LevelData.dataObjectsLayer[x,y];
			LevelData.dataObjectsLayer[x,y] = "0-0-0-1-0-0-0-0";
			objectsLayer[nx,ny] = objectsLayer[x,y];
			objectsLayer[x,y] = null;
			world.MarkPosition(new Point3D( x,y,0 ),false);
			world.MarkPosition(new Point3D( nx,ny,0 ),true);
		}
		// Runs whether or not the push happened, clearing the flag the shield cast set.
		ResetPower();
	}

	// The player jumps over the mob to the free cell behind it.
	void ResolveTumble( int x, int y )
	{
		// Uses the same target cell as the shield push. The fight only ends if the player actually
		// lands there.
		int nx = x + System.Math.Sign( x - GlobalData.PlayerPosX );
		int ny = y + System.Math.Sign( y - GlobalData.PlayerPosY );
		if (nx >= 0 && ny >= 0 && nx < GlobalData.COLUMNS && ny < GlobalData.ROWS && LevelData.dataObjectsLayer[nx,ny] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[nx,ny])
		{
			if (inFight) LeaveFight();
			moveDirectPosition( nx,ny );
		}
		ResetPower();
	}

	// Every mob asleep.
	void ResolvePeace()
	{
		// Every mob, the one fought included, is set to state 1 with the Sleeping animation.
		if (inFight) LeaveFight();
		for (int i = 0; i < listMonsters.Count; i++)
		{
			listMonsters[i].mobState = 1;
			listMonsters[i].mobStatus.GetComponent<tk2dSpriteAnimator>().Play( "Sleeping" );
		}
		ResetPower();
	}

	// The fighting mob asleep, the hunting ones lose the player.
	void ResolveVanish()
	{
		// The fought mob is put to sleep first. Mobs in state 3 then drop to state 2 with the Idle
		// animation.
		if (inFight)
		{
			LeaveFight();
			listMonsters[numMob].mobState = 1;
			listMonsters[numMob].mobStatus.GetComponent<tk2dSpriteAnimator>().Play( "Sleeping" );
		}
		for (int i = 0; i < listMonsters.Count; i++)
		{
			if (listMonsters[i].mobState == 3)
			{
				listMonsters[i].mobState = 2;
				listMonsters[i].mobStatus.GetComponent<tk2dSpriteAnimator>().Play( "Idle" );
			}
		}
		ResetPower();
	}

	/// <summary>
	/// Called by name through Invoke after the rush spell. It rebuilds each position from locX and
	/// locY, so mobs moved in the meantime land on their current cell.
	/// </summary>
	void BringBackMobs()
	{
		for (int j=0;j<listMonsters.Count;j++)
		{
			listMonsters[j].mob.transform.position = new Vector3(listMonsters[j].locX*64,listMonsters[j].locY*64,GlobalData.calcZ( listMonsters[j].locX,listMonsters[j].locY ));
		}
		powerActivated.SetActive( false );
	}

	/// <summary>
	/// Puts each hidden object back on its cell and hides it again, ending the bring-back spell.
	/// </summary>
	void BringBackHidden()
	{
		for (int j=0;j<listHidden.Count;j++)
		{
			if (listHidden[j].obj!=null)
			{
				listHidden[j].obj.transform.position = new Vector3(listHidden[j].locX*64,listHidden[j].locY*64,GlobalData.calcZ( listHidden[j].locX,listHidden[j].locY ));
				listHidden[j].obj.SetActive( false );
			}
		}
		powerActivated.SetActive( false );
	}

	/// <summary>
	/// Returns items to their cells. They stay visible, unlike the hidden objects.
	/// </summary>
	void BringBackItems()
	{
		for (int j=0;j<listItems.Count;j++)
		{
			if (listItems[j].obj!=null)
			{
				listItems[j].obj.transform.position = new Vector3(listItems[j].locX*64,listItems[j].locY*64,GlobalData.calcZ( listItems[j].locX,listItems[j].locY ));
			}
		}
		powerActivated.SetActive( false );
	}

	// The player placed on the cell, the cells around revealed.
	void moveDirectPosition( int x, int y )
	{
		GlobalData.PlayerPosX = x;
		GlobalData.PlayerPosY = y;
		player.transform.position = new Vector3(x*64,y*64,GlobalData.calcZ( x,y ));
		// Clears darkness on the 3 by 3 block around the cell, clipped to the board; at the corner
		// (0, 0) only the 2 by 2 block is cleared.
		for (int i = System.Math.Max( x-1,0 ); i <= System.Math.Min( x+1,GlobalData.COLUMNS-1 ); i++)
		{
			for (int j = System.Math.Max( y-1,0 ); j <= System.Math.Min( y+1,GlobalData.ROWS-1 ); j++) LevelData.dataDarksLayer[i,j] = false;
		}
	}

	void CenterCamera( int x, int y )
	{
		// The base offset puts the cell's centre at the screen centre. For x 10 and width 800: 640
		// + 32 - 400 = 272. Update adds this offset back, so a mouse at 400 maps to 672 / 64,
		// which is column 10.
		GlobalData.BasePosX = x*64 + 32 - Screen.width/2;
		GlobalData.BasePosY = y*64 + 32 - Screen.height/2;
	}

	// The path from the player to the cell under the cursor, shown as markers.
	void TracePath()
	{
		// Old markers are destroyed before the new path is searched. A null path leaves the board
		// with no markers.
		foreach (GameObject marker in pathMarkers) Destroy( marker );
		pathMarkers.Clear();
		List<Point3D> path = PathFinder.FindPath(world, new Point3D( GlobalData.PlayerPosX,GlobalData.PlayerPosY,0 ), new Point3D( GlobalData.boardX,GlobalData.boardY,0 ));
		if (path == null) return;
		foreach (Point3D p in path)
		{
			// Markers sit at z -3 on each path cell.
			GameObject marker = Instantiate(Resources.Load( "Prefabs/PathMarker" ), new Vector3( p.X*64,p.Y*64,-3.0f ), transform.rotation) as GameObject;
			marker.name = "path_"+p.X+"_"+p.Y;
			pathMarkers.Add( marker );
		}
	}
}
