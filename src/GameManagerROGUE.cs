/*
 * Runs the roguelike board. Start parses the loaded level's cell codes into mob, item and player
 * objects. Update turns the mouse into a board cell and opens a fight when a mob is clicked.
 * LaunchSpell2 applies a numbered power, summon or curse. Board state lives in three parallel
 * places, and the code here that adds, moves or removes a mob updates all three:
 * LevelData.dataObjectsLayer holds the cell codes, objectsLayer holds the GameObjects, and world
 * marks blocked cells for PathFinder. A fight is tracked by inFight, numMob and activeMob;
 * LeaveFight, KillTheMob and the Resolve methods close it, and ResetPower clears the armed spell
 * flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// The main game manager.
/// </summary>
public partial class GameManagerROGUE : MonoBehaviour
{
	/// <summary>
	/// Launches the spell 2.
	/// </summary>
	/// <param name="numPower">The number power.</param>
	/// <param name="isScroll">If true, is a scroll spell</param>
	public void LaunchSpell2(int numPower, bool isScroll)
	{
		// A scroll passes this gate, so it can be used while clicks are blocked or a question is
		// open; the attackResolved check below still applies to scrolls.
		if ((cantClick || GlobalData.questionAsk) && !isScroll)
		{
			return;
		}
		// While an attack is still being resolved, every spell, scroll or not, is refused with the
		// NotGood sound and nothing changes.
		if (!attackResolved)
		{
			AudioController.Play("NotGood");
			return;
		}
		// Cases 1 to 20 are powers whose guards differ case by case. Case 21 summons a mob and 22
		// to 30 are hostile effects with no guard beyond the two above. Default handles -2; any
		// other value does nothing and plays no sound.
		switch (numPower)
		{
			case 1:
				// This is the common guard: no wall, ice or power spell may be armed and cantRun
				// must be clear. Update raises cantRun when a fight opens, so this case cannot be
				// cast during a fight.
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell && !cantRun)
				{
					this.powerActivated.SetActive(true);
					AudioController.Play("CastSpell");
					if (GlobalData.showCursorEffect)
					{
						this.ShowParticle(2);
					}
					// This only arms the power; PowerSpell stays set until ResetPower clears it,
					// and while it is set every case that checks it refuses.
					GlobalData.PowerSpell = true;
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 2:
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell && !cantRun)
				{
					// The vaccine has no target, so the spell is spent at once: activePower drops
					// to 0, the selection marker returns to the button, and the button is dimmed
					// to alpha 0.2.
					GlobalData.POWER_Vaccine = true;
					AudioController.Play("CastSpell");
					GlobalData.activePower = 0;
					this.placeBackMini();
					this.SpellButton.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.2f);
					this.SpellSelected.GetComponent<tk2dSprite>().spriteId = 69;
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 3:
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell && !cantRun)
				{
					// Same spent-at-once pattern as case 2, with the antidote flag.
					GlobalData.POWER_Antidote = true;
					AudioController.Play("CastSpell");
					GlobalData.activePower = 0;
					this.placeBackMini();
					this.SpellButton.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.2f);
					this.SpellSelected.GetComponent<tk2dSprite>().spriteId = 69;
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 4:
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell && !cantRun)
				{
					this.powerActivated.SetActive(true);
					AudioController.Play("CastSpell");
					GlobalData.PowerSpell = true;
					if (GlobalData.showCursorEffect)
					{
						this.ShowParticle(3);
					}
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 5:
				// Reach checks only PowerSpell and cantRun, so it can still be cast while a wall
				// or ice spell is armed.
				if (!GlobalData.PowerSpell && !cantRun)
				{
					GlobalData.POWER_Reach = true;
					AudioController.Play("CastSpell");
					// playerRange refers to LevelData's own array, so the increment changes the
					// stored range for the player's class: a range of 2 becomes 3, and a second
					// cast makes it 4.
					int[] playerRange = LevelData.playerRange;
					int playerClassnum = GlobalData.PLAYER_CLASSNUM;
					playerRange[playerClassnum] = playerRange[playerClassnum] + 1;
					this.powerActivated.SetActive(true);
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 6:
				// There is no cantRun check here. In a fight the shield rush resolves at once
				// against the fought mob; outside a fight it only arms PowerSpell.
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell)
				{
					this.powerActivated.SetActive(true);
					AudioController.Play("CastSpell");
					GlobalData.PowerSpell = true;
					if (GlobalData.showCursorEffect)
					{
						this.ShowParticle(4);
					}
					if (cantRun)
					{
						// Update sets MOB_LOCX and MOB_LOCY when the fight opens, so they hold the
						// fought mob's cell.
						this.ResolveShieldRush(GlobalData.MOB_LOCX, GlobalData.MOB_LOCY);
					}
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 7:
				// Every mob is lifted to z -5 for three seconds. BringBackMobs then rebuilds each
				// position from locX and locY, so no old position has to be saved.
				if (!GlobalData.PowerSpell && !cantRun)
				{
					AudioController.Play("CastSpell");
					this.powerActivated.SetActive(true);
					for (int i = 0; i < listMonsters.Count; i++)
					{
						float x = listMonsters[i].mob.transform.position.x;
						float y = listMonsters[i].mob.transform.position.y;
						listMonsters[i].mob.transform.position = new Vector3(x, y, -5f);
					}
					// Invoke finds the method by its name string, so renaming BringBackMobs
					// without changing this string stops the restore.
					base.Invoke("BringBackMobs", 3f);
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 8:
				// Both branches do the same thing. The second lets regen be cast during a fight,
				// where cantRun is raised and the first branch fails.
				if (!GlobalData.PowerSpell && !cantRun)
				{
					GlobalData.POWER_Regen = true;
					GlobalData.POWER_RegenRound = 4;
					AudioController.Play("CastSpell");
					this.powerActivated.SetActive(true);
				}
				else if (!GlobalData.PowerSpell && this.inFight)
				{
					GlobalData.POWER_Regen = true;
					GlobalData.POWER_RegenRound = 4;
					AudioController.Play("CastSpell");
					this.powerActivated.SetActive(true);
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 9:
				// During a fight cantRun is set, so this branch is skipped and the else-if deals
				// direct damage instead; outside a fight the shot is only armed through
				// PowerSpellAttack.
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell && !cantRun)
				{
					GlobalData.POWER_Shot = true;
					this.powerActivated.SetActive(true);
					AudioController.Play("CastSpell");
					GlobalData.PowerSpellAttack = true;
					if (GlobalData.showCursorEffect)
					{
						this.ShowParticle(5);
					}
				}
				else if (!GlobalData.PowerSpell && this.inFight)
				{
					AudioController.Play("PowerSpell");
					// Damage is 30% of the mob's maximum life, then 20% of that, rounded up at
					// both steps. MOB_LIFEMAX 200 gives 60, then 12; MOB_LIFEMAX 37 gives 11.1
					// rounded to 12, then 2.4 rounded to 3.
					int num = Mathf.CeilToInt(30f * GlobalData.MOB_LIFEMAX / 100f);
					num = Mathf.CeilToInt(num * 20f / 100f);
					GlobalData.MOB_LIFE -= num;
					UIManagerROGUE.Instance.ShowMobDamages(num);
					// At 0 or below the mob is killed and removed; otherwise its stored life is
					// updated and its bar shrinks.
					if (GlobalData.MOB_LIFE <= 0)
					{
						this.KillTheMob();
					}
					else
					{
						this.ModifLifeMob(num);
						tk2dSprite component = listMonsters[this.numMob].mobBar.transform.GetComponent<tk2dSprite>();
						// The bar's y scale is the life percentage: 150 of 200 life gives 75.
						component.scale = new Vector3(100f, GlobalData.MOB_LIFE * 1f / GlobalData.MOB_LIFEMAX * 1f * 100f, 100f);
					}
					// This runs after either outcome, so the power flags and cursor particle are
					// cleared whether or not the mob died.
					this.ResetPower();
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 10:
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell)
				{
					this.powerActivated.SetActive(true);
					AudioController.Play("CastSpell");
					GlobalData.PowerSpell = true;
					if (GlobalData.showCursorEffect)
					{
						this.ShowParticle(6);
					}
					if (cantRun)
					{
						this.ResolveTumble(GlobalData.MOB_LOCX, GlobalData.MOB_LOCY);
					}
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 11:
				if (!GlobalData.PowerSpell && !cantRun)
				{
					AudioController.Play("CastSpell");
					this.powerActivated.SetActive(true);
					// Hidden objects start inactive (see Start), so each one is activated and
					// lifted for three seconds; BringBackHidden puts it back on its cell and
					// deactivates it again.
					for (int j = 0; j < listHidden.Count; j++)
					{
						if (listHidden[j].obj != null)
						{
							listHidden[j].obj.SetActive(true);
							float x2 = listHidden[j].obj.transform.position.x;
							float y2 = listHidden[j].obj.transform.position.y;
							listHidden[j].obj.transform.position = new Vector3(x2, y2, -5f);
						}
					}
					base.Invoke("BringBackHidden", 3f);
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 12:
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell && !cantRun)
				{
					this.powerActivated.SetActive(true);
					AudioController.Play("CastSpell");
					GlobalData.PowerSpell = true;
					if (GlobalData.showCursorEffect)
					{
						this.ShowParticle(7);
					}
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 13:
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell && !cantRun)
				{
					// Outside a fight, Divine Light is spent at once like the vaccine.
					GlobalData.POWER_DivineLight = true;
					AudioController.Play("CastSpell");
					GlobalData.activePower = 0;
					this.placeBackMini();
					this.SpellButton.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.2f);
					this.SpellSelected.GetComponent<tk2dSprite>().spriteId = 69;
				}
				else if (!GlobalData.PowerSpell && this.inFight && GlobalData.MOB_TYPE == 5)
				{
					// In a fight, this branch hits only a mob whose MOB_TYPE is 5; any other type
					// falls through to NotGood. It deals 50% then 20% of maximum life, so
					// MOB_LIFEMAX 200 gives 100, then 20.
					AudioController.Play("PowerSpell");
					int num2 = Mathf.CeilToInt(50f * GlobalData.MOB_LIFEMAX / 100f);
					num2 = Mathf.CeilToInt(num2 * 20f / 100f);
					GlobalData.MOB_LIFE -= num2;
					UIManagerROGUE.Instance.ShowMobDamages(num2);
					if (GlobalData.MOB_LIFE <= 0)
					{
						this.KillTheMob();
					}
					else
					{
						this.ModifLifeMob(num2);
						tk2dSprite component2 = listMonsters[this.numMob].mobBar.transform.GetComponent<tk2dSprite>();
						component2.scale = new Vector3(100f, GlobalData.MOB_LIFE * 1f / GlobalData.MOB_LIFEMAX * 1f * 100f, 100f);
					}
					this.ResetPower();
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 14:
				// Peace has no cantRun check, so it can end a fight; ResolvePeace leaves the fight
				// first.
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell)
				{
					this.powerActivated.SetActive(true);
					AudioController.Play("Benediction");
					this.ResolvePeace();
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 15:
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell && !cantRun)
				{
					this.powerActivated.SetActive(true);
					GlobalData.POWER_WizardEye = true;
					AudioController.Play("CastSpell");
					if (GlobalData.showCursorEffect)
					{
						this.ShowParticle(9);
					}
					GlobalData.PowerSpell = true;
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 16:
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell && !cantRun)
				{
					GlobalData.POWER_FireMissile = true;
					this.powerActivated.SetActive(true);
					AudioController.Play("CastSpell");
					if (GlobalData.showCursorEffect)
					{
						this.ShowParticle(10);
					}
					GlobalData.PowerSpellAttack = true;
				}
				else if (!GlobalData.PowerSpell && this.inFight)
				{
					AudioController.Play("PowerSpell");
					// Fire missile, like back stab in case 20, deals 40% then 20% of maximum life
					// in a fight: MOB_LIFEMAX 200 gives 80, then 16.
					int num3 = Mathf.CeilToInt(40f * GlobalData.MOB_LIFEMAX / 100f);
					num3 = Mathf.CeilToInt(num3 * 20f / 100f);
					GlobalData.MOB_LIFE -= num3;
					UIManagerROGUE.Instance.ShowMobDamages(num3);
					if (GlobalData.MOB_LIFE <= 0)
					{
						this.KillTheMob();
					}
					else
					{
						this.ModifLifeMob(num3);
						tk2dSprite component3 = listMonsters[this.numMob].mobBar.transform.GetComponent<tk2dSprite>();
						component3.scale = new Vector3(100f, GlobalData.MOB_LIFE * 1f / GlobalData.MOB_LIFEMAX * 1f * 100f, 100f);
					}
					this.ResetPower();
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 17:
				// Teleport has no cantRun check, so it can be armed mid-fight; here only the flags
				// are set.
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell)
				{
					this.powerActivated.SetActive(true);
					GlobalData.POWER_Teleport = true;
					AudioController.Play("CastSpell");
					if (GlobalData.showCursorEffect)
					{
						this.ShowParticle(11);
					}
					GlobalData.PowerSpell = true;
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 18:
				if (!GlobalData.PowerSpell && !cantRun)
				{
					AudioController.Play("CastSpell");
					this.powerActivated.SetActive(true);
					// Items are lifted like the mobs in case 7. Entries whose object is null are
					// skipped both here and in BringBackItems.
					for (int k = 0; k < listItems.Count; k++)
					{
						if (listItems[k].obj != null)
						{
							float x3 = listItems[k].obj.transform.position.x;
							float y3 = listItems[k].obj.transform.position.y;
							listItems[k].obj.transform.position = new Vector3(x3, y3, -5f);
						}
					}
					base.Invoke("BringBackItems", 3f);
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 19:
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell)
				{
					// Vanish resolves at once. It sets POWER_Vanish, which ResetPower does not
					// clear.
					GlobalData.POWER_Vanish = true;
					this.powerActivated.SetActive(true);
					AudioController.Play("Benediction");
					this.ResolveVanish();
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 20:
				if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell && !cantRun)
				{
					GlobalData.POWER_BackStab = true;
					this.powerActivated.SetActive(true);
					AudioController.Play("CastSpell");
					if (GlobalData.showCursorEffect)
					{
						this.ShowParticle(12);
					}
					GlobalData.PowerSpellAttack = true;
				}
				else if (!GlobalData.PowerSpell && this.inFight)
				{
					AudioController.Play("PowerSpell");
					// Same 40%-then-20% damage as case 16.
					int num4 = Mathf.CeilToInt(40f * GlobalData.MOB_LIFEMAX / 100f);
					num4 = Mathf.CeilToInt(num4 * 20f / 100f);
					GlobalData.MOB_LIFE -= num4;
					UIManagerROGUE.Instance.ShowMobDamages(num4);
					if (GlobalData.MOB_LIFE <= 0)
					{
						this.KillTheMob();
					}
					else
					{
						this.ModifLifeMob(num4);
						tk2dSprite component4 = listMonsters[this.numMob].mobBar.transform.GetComponent<tk2dSprite>();
						component4.scale = new Vector3(100f, GlobalData.MOB_LIFE * 1f / GlobalData.MOB_LIFEMAX * 1f * 100f, 100f);
					}
					this.ResetPower();
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			case 21:
			{
				// flag stays true until a free neighbour is found. A free cell holds the code
				// KillTheMob writes into emptied cells and has no tile. The neighbours are tried
				// in fixed order (y-1, y+1, x+1, x-1, then the four diagonals), and the first free
				// one wins.
				bool flag = true;
				int mobPosX = 0;
				int mobPosY = 0;
				if (LevelData.dataObjectsLayer[GlobalData.PlayerPosX, GlobalData.PlayerPosY - 1] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[GlobalData.PlayerPosX, GlobalData.PlayerPosY - 1])
				{
					mobPosX = GlobalData.PlayerPosX;
					mobPosY = GlobalData.PlayerPosY - 1;
					flag = false;
				}
				else if (flag && LevelData.dataObjectsLayer[GlobalData.PlayerPosX, GlobalData.PlayerPosY + 1] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[GlobalData.PlayerPosX, GlobalData.PlayerPosY + 1])
				{
					mobPosX = GlobalData.PlayerPosX;
					mobPosY = GlobalData.PlayerPosY + 1;
					flag = false;
				}
				else if (flag && LevelData.dataObjectsLayer[GlobalData.PlayerPosX + 1, GlobalData.PlayerPosY] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[GlobalData.PlayerPosX + 1, GlobalData.PlayerPosY])
				{
					mobPosX = GlobalData.PlayerPosX + 1;
					mobPosY = GlobalData.PlayerPosY;
					flag = false;
				}
				else if (flag && LevelData.dataObjectsLayer[GlobalData.PlayerPosX - 1, GlobalData.PlayerPosY] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[GlobalData.PlayerPosX - 1, GlobalData.PlayerPosY])
				{
					mobPosX = GlobalData.PlayerPosX - 1;
					mobPosY = GlobalData.PlayerPosY;
					flag = false;
				}
				else if (flag && LevelData.dataObjectsLayer[GlobalData.PlayerPosX - 1, GlobalData.PlayerPosY + 1] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[GlobalData.PlayerPosX - 1, GlobalData.PlayerPosY + 1])
				{
					mobPosX = GlobalData.PlayerPosX - 1;
					mobPosY = GlobalData.PlayerPosY + 1;
					flag = false;
				}
				else if (flag && LevelData.dataObjectsLayer[GlobalData.PlayerPosX + 1, GlobalData.PlayerPosY + 1] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[GlobalData.PlayerPosX + 1, GlobalData.PlayerPosY + 1])
				{
					mobPosX = GlobalData.PlayerPosX + 1;
					mobPosY = GlobalData.PlayerPosY + 1;
					flag = false;
				}
				else if (flag && LevelData.dataObjectsLayer[GlobalData.PlayerPosX + 1, GlobalData.PlayerPosY - 1] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[GlobalData.PlayerPosX + 1, GlobalData.PlayerPosY - 1])
				{
					mobPosX = GlobalData.PlayerPosX + 1;
					mobPosY = GlobalData.PlayerPosY - 1;
					flag = false;
				}
				else if (flag && LevelData.dataObjectsLayer[GlobalData.PlayerPosX - 1, GlobalData.PlayerPosY - 1] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[GlobalData.PlayerPosX - 1, GlobalData.PlayerPosY - 1])
				{
					mobPosX = GlobalData.PlayerPosX - 1;
					mobPosY = GlobalData.PlayerPosY - 1;
					flag = false;
				}
				// num5 is one above the player's level and drives rarity. The level written into
				// the cell code subtracts 20 per minizone: player level 24 in minizone 2 gives
				// num5 25 and level 5.
				int num5 = GlobalData.PLAYER_LEVEL + 1;
				// Random.Range with int bounds excludes the maximum, so type is 0 to 5 and num6
				// below is 1 to 4.
				int type = Random.Range(0, 6);
				if (!flag)
				{
					AudioController.Play("RireDemon");
					int num6 = Random.Range(1, 5);
					int level = num5 - (GlobalData.DUNGEON_MINIZONE - 1) * 20;
					// The code is laid out the way Start parses a MOB cell: field 1 is the type,
					// field 2 the level, field 4 the zone (num6) and field 5 the rank (3).
					LevelData.dataObjectsLayer[mobPosX, mobPosY] = string.Concat(new[]
					{
						"MOB-",
						type.ToString(),
						"-",
						level.ToString(),
						"-",
						GlobalData.DUNGEON_MINIZONE.ToString(),
						"-",
						num6.ToString(),
						"-3-12-0"
					});
					int num7 = type * 3 + 1 + (LevelData.rapportLevel[num5 - (GlobalData.DUNGEON_ZONE - 1) * 20] - 1);
					string text = string.Empty;
					string arg = "Prefabs/CreaturesZone" + num6;
					if (GlobalData.VOID)
					{
						text = "Alt";
					}
					// The prefab path matches the one Start builds,
					// Prefabs/CreaturesZone{zone}/Zone{zone}Type{type+1}Mob3, with Alt appended in
					// VOID mode.
					this.objectsLayer[mobPosX, mobPosY] = Object.Instantiate(Resources.Load(string.Concat(new[]
					{
						arg,
						"/Zone",
						num6.ToString(),
						"Type",
						(type + 1).ToString(),
						"Mob3",
						text
					})) as GameObject, base.transform.position, base.transform.rotation) as GameObject;
					this.objectsLayer[mobPosX, mobPosY].transform.position = new Vector3(mobPosX * 64, mobPosY * 64, GlobalData.calcZ(mobPosX, mobPosY));
					this.objectsLayer[mobPosX, mobPosY].name = "mob_" + mobPosX + "_" + mobPosY;
					// TestRarity must run before the MonsterR is built, because the constructor
					// below reads the this.mobRarity value it sets.
					this.TestRarity(this.objectsLayer[mobPosX, mobPosY], num5);
					GameObject mobStatus = Object.Instantiate(LevelData.playerPrefabs[14], this.objectsLayer[mobPosX, mobPosY].transform.position, base.transform.rotation) as GameObject;
					// The bar is parented to the mob, so it moves and is destroyed with it; the
					// mobLifeBar field only keeps the latest one.
					this.mobLifeBar = (Object.Instantiate(LevelData.mobsPrefabs[0], this.objectsLayer[mobPosX, mobPosY].transform.position, base.transform.rotation) as GameObject);
					this.mobLifeBar.transform.position = new Vector3(this.objectsLayer[mobPosX, mobPosY].transform.position.x - 31f, this.objectsLayer[mobPosX, mobPosY].transform.position.y - 29f, -4f);
					this.mobLifeBar.name = "mobLifeBar";
					this.mobLifeBar.transform.parent = this.objectsLayer[mobPosX, mobPosY].transform;
					this.mobLifeBar.SetActive(false);
					listMonsters.Add(new MonsterR(this.objectsLayer[mobPosX, mobPosY], mobPosX, mobPosY, type, 3, 3, num5, num5 - (GlobalData.DUNGEON_MINIZONE - 1) * 20, num6, 3, mobStatus, 0, false, this.mobRarity, false, -1, this.mobLifeBar));
					this.anim = listMonsters[listMonsters.Count - 1].mobStatus.GetComponent<tk2dSpriteAnimator>();
					// The summoned mob plays Hunt, the animation ResolveVanish pairs with mobState
					// 3, while Start's mobs play Sleeping.
					this.anim.Play("Hunt");
					listMonsters[listMonsters.Count - 1].mobStatus.transform.parent = this.objectsLayer[mobPosX, mobPosY].transform;
					listMonsters[listMonsters.Count - 1].mobStatus.transform.localPosition = new Vector3(12f, 21f, -2f);
					// The cell is marked blocked in world so that PathFinder routes around the new
					// mob.
					this.world.MarkPosition(new Point3D(mobPosX, mobPosY, 0), true);
					// The red number shows the minizone-relative level, for example 5 rather than
					// 25.
					this.UpdateRedNumbers(this.objectsLayer[mobPosX, mobPosY], num5 - (GlobalData.DUNGEON_MINIZONE - 1) * 20, type, false);
				}
				else
				{
					AudioController.Play("NotGood");
				}
				break;
			}
			case 22:
				// Curses 22 to 25 show one of the four cursed icons and set the matching
				// GlobalData.Cursed slot.
				this.cursed[0].SetActive(true);
				GlobalData.Cursed[0] = true;
				AudioController.Play("RireDemon");
				UIManagerROGUE.Instance.UpdatePlayerStats();
				break;
			case 23:
				this.cursed[1].SetActive(true);
				GlobalData.Cursed[1] = true;
				AudioController.Play("RireDemon");
				UIManagerROGUE.Instance.UpdatePlayerStats();
				break;
			case 24:
				this.cursed[2].SetActive(true);
				GlobalData.Cursed[2] = true;
				// Halving both values keeps the life ratio: max 120 with life 80 becomes 60 and
				// 40, and a second cast halves them again to 30 and 20.
				GlobalData.PLAYER_LIFEMAX /= 2f;
				GlobalData.PLAYER_LIFE /= 2f;
				AudioController.Play("RireDemon");
				UIManagerROGUE.Instance.UpdatePlayerStats();
				break;
			case 25:
				this.cursed[3].SetActive(true);
				GlobalData.Cursed[3] = true;
				GlobalData.PLAYER_MANAMAX /= 2f;
				GlobalData.PLAYER_MANA /= 2f;
				AudioController.Play("RireDemon");
				UIManagerROGUE.Instance.UpdatePlayerStats();
				break;
			case 26:
				// Trap damage is indexed by minizone minus one, so minizone 1 reads
				// DamageTraps[0].
				GlobalData.PLAYER_LIFE -= LevelData.DamageTraps[GlobalData.DUNGEON_MINIZONE - 1];
				AudioObject ao = AudioController.Play("Ouch" + GlobalData.PLAYER_GENDER);
				if (ao != null)
				{
					// The pitch is set only when Play returned an AudioObject.
					ao.audio.pitch = AudioObject.TransformPitch(GlobalData.PLAYER_PITCH);
				}
				UIManagerROGUE.Instance.UpdateLife();
				UIManagerROGUE.Instance.UpdateLifeBar();
				UIManagerROGUE.Instance.UpdatePlayerStats();
				AudioController.Play("RireDemon");
				break;
			case 27:
				// Cases 27 to 29 zero piety, gold and experience with no guard.
				GlobalData.PLAYER_PIETY = 0;
				AudioController.Play("RireDemon");
				UIManagerROGUE.Instance.UpdatePlayerStats();
				break;
			case 28:
				GlobalData.PLAYER_GOLD = 0;
				AudioController.Play("RireDemon");
				UIManagerROGUE.Instance.UpdatePlayerStats();
				break;
			case 29:
				GlobalData.PLAYER_XP = 0;
				AudioController.Play("RireDemon");
				UIManagerROGUE.Instance.UpdatePlayerStats();
				break;
			case 30:
			{
				AudioController.Play("Teleport");
				List<int> list = new List<int>();
				List<int> list2 = new List<int>();
				// If a fight is open, the mob gets its rarity colour back, goes back to sleep with
				// its current life saved, and the dice are removed before the player moves.
				if (this.inFight)
				{
					this.ColorRarity(this.activeMob, activeMobRarity);
					this.activeMob.GetComponent<tk2dSprite>().color = Color.white;
					listMonsters[this.numMob].mobStatus.SetActive(true);
					this.anim = listMonsters[this.numMob].mobStatus.GetComponent<tk2dSpriteAnimator>();
					this.anim.Play("Sleeping");
					listMonsters[this.numMob].mobState = 1;
					listMonsters[this.numMob].mobLife = GlobalData.MOB_LIFE;
					this.RemoveDice();
				}
				// The scan skips the border rows and columns and collects every free cell into two
				// parallel lists of x and y.
				for (int l = 1; l < GlobalData.COLUMNS - 1; l++)
				{
					for (int m = 1; m < GlobalData.ROWS - 1; m++)
					{
						if (LevelData.dataObjectsLayer[l, m] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[l, m])
						{
							list.Add(l);
							list2.Add(m);
						}
					}
				}
				// One index picks the same entry from both lists. The player is then placed, the
				// view is recentred, and the path is redrawn from the new cell.
				int num8 = Random.Range(0, list.Count);
				this.moveDirectPosition(list[num8], list2[num8]);
				this.CenterCamera(list[num8], list2[num8]);
				this.TracePath();
				AudioController.Play("RireDemon");
				break;
			}
			default:
				// -2 arms the wall spell under the common guard and turns on the cursor particle.
				if (numPower == -2)
				{
					if (!GlobalData.WallSpell && !GlobalData.IceSpell && !GlobalData.PowerSpell && !cantRun)
					{
						AudioController.Play("CastSpell");
						GlobalData.WallSpell = true;
						this.CursorParticle.SetActive(true);
						if (GlobalData.showCursorEffect)
						{
							this.ShowParticle(0);
						}
					}
					else
					{
						AudioController.Play("NotGood");
					}
				}
				break;
		}
	}

	/// <summary>
	/// These fields are static, so they outlive this object and can be read by other classes; Start
	/// clears them before it builds a board.
	/// </summary>
	public static List<MonsterR> listMonsters = new List<MonsterR>();
	public static List<BoardObject> listHidden = new List<BoardObject>();
	public static List<BoardObject> listItems = new List<BoardObject>();
	/// <summary>
	/// cantClick blocks board clicks and non-scroll spells; cantRun is raised when a fight opens
	/// and gates most powers.
	/// </summary>
	public static bool cantClick, cantRun;
	public static bool attackResolved = true;	// no attack is under way
	/// <summary>
	/// This holds the rarity of the fought mob, so that case 30 can restore its tint.
	/// </summary>
	public static int activeMobRarity;

	public GameObject powerActivated, SpellButton, SpellSelected, CursorParticle;
	public GameObject[] cursed = new GameObject[4];
	public bool inFight;
	public int numMob;
	/// <summary>
	/// GameObjects indexed by cell, parallel to LevelData.dataObjectsLayer; a slot is null where
	/// the cell has no object.
	/// </summary>
	public GameObject[,] objectsLayer;
	[HideInInspector] public GameObject mobLifeBar, activeMob, player, dice;
	public int mobRarity;
	[HideInInspector] public tk2dSpriteAnimator anim;
	/// <summary>
	/// Blocked cells for PathFinder: tiles, walls and mobs.
	/// </summary>
	public World world;
	/// <summary>
	/// Markers drawn by TracePath, which destroys the previous set before drawing a new one.
	/// </summary>
	List<GameObject> pathMarkers = new List<GameObject>();

	// The level file loaded and the board built: mobs asleep with their status icon and life bar,
	// items (the traps hidden), blocked cells in world, the player on its start.
	void Start()
	{
		// Static state from an earlier board is cleared first; otherwise old mobs and items would
		// stay in the lists.
		listMonsters.Clear(); listHidden.Clear(); listItems.Clear();
		cantClick = false; cantRun = false; attackResolved = true;
		LevelData.LoadLevel(GlobalData.levelFile);
		this.world = new World(GlobalData.COLUMNS, GlobalData.ROWS, 1);
		this.objectsLayer = new GameObject[GlobalData.COLUMNS, GlobalData.ROWS];
		for (int i = 0; i < GlobalData.COLUMNS; i++)
		{
			for (int j = 0; j < GlobalData.ROWS; j++)
			{
				// Cell codes are dash-separated. Field 0 is compared with PLAYER, MOB, ITEM and
				// WALL, and any other kind creates no object.
				string[] code = LevelData.dataObjectsLayer[i,j].Split('-');
				if (LevelData.dataTilesLayer[i,j] || code[0] == "WALL") {this.world.MarkPosition(new Point3D(i,j,0),true);}
				// The start cell is rewritten to the free-cell code after its position is
				// recorded, so later checks treat it as open floor.
				if (code[0] == "PLAYER") {GlobalData.PlayerPosX = i; GlobalData.PlayerPosY = j; LevelData.dataObjectsLayer[i,j] = "0-0-0-1-0-0-0-0";}
				else if (code[0] == "MOB")
				{
					int type = int.Parse(code[1]);
					int level = int.Parse(code[2]);
					int zone = int.Parse(code[4]);
					int rank = int.Parse(code[5]);
					this.objectsLayer[i,j] = Object.Instantiate(Resources.Load("Prefabs/CreaturesZone"+zone+"/Zone"+zone+"Type"+(type+1)+"Mob3"+(GlobalData.VOID ? "Alt" : "")), new Vector3(i*64,j*64,GlobalData.calcZ(i,j)), transform.rotation) as GameObject;
					this.objectsLayer[i,j].name = "mob_"+i+"_"+j;
					// Rarity uses the absolute level, the parsed level plus 20 per minizone after
					// the first: level 5 in minizone 2 gives 25.
					TestRarity(this.objectsLayer[i,j],level+(GlobalData.DUNGEON_MINIZONE-1)*20);
					GameObject status = Object.Instantiate(LevelData.playerPrefabs[14], this.objectsLayer[i,j].transform.position, transform.rotation) as GameObject;
					// The bar sits 31 and 29 pixels left of and below the cell origin and stays
					// hidden until a fight opens.
					this.mobLifeBar = Object.Instantiate(LevelData.mobsPrefabs[0], new Vector3(i*64-31,j*64-29,-4.0f), transform.rotation) as GameObject;
					this.mobLifeBar.name = "mobLifeBar";
					this.mobLifeBar.transform.parent = this.objectsLayer[i,j].transform;
					this.mobLifeBar.SetActive(false);
					listMonsters.Add(new MonsterR(this.objectsLayer[i,j],i,j,type,rank,rank,level+(GlobalData.DUNGEON_MINIZONE-1)*20,level,zone,1,status,0,false,this.mobRarity,false,-1,this.mobLifeBar));
					status.GetComponent<tk2dSpriteAnimator>().Play("Sleeping");
					status.transform.parent = this.objectsLayer[i,j].transform;
					status.transform.localPosition = new Vector3(12.0f,21.0f,-2.0f);
					this.world.MarkPosition(new Point3D(i,j,0),true);
					UpdateRedNumbers(this.objectsLayer[i,j], level, type, false);
				}
				else if (code[0] == "ITEM")
				{
					int type = int.Parse(code[1]);
					this.objectsLayer[i,j] = Object.Instantiate(Resources.Load("Prefabs/Items/Item"+type), new Vector3(i*64,j*64,GlobalData.calcZ(i,j)), transform.rotation) as GameObject;
					this.objectsLayer[i,j].name = "item_"+i+"_"+j;
					// Item types 8, 9, 10 and 33 start inactive in listHidden; the rest go to
					// listItems.
					if (type == 8 || type == 9 || type == 10 || type == 33) {this.objectsLayer[i,j].SetActive(false); listHidden.Add(new BoardObject(this.objectsLayer[i,j],i,j));}
					else {listItems.Add(new BoardObject(this.objectsLayer[i,j],i,j));}
				}
			}
		}
		// The player is created after the loop, so PlayerPosX and PlayerPosY already hold the
		// start cell when moveDirectPosition places it.
		this.player = Object.Instantiate(LevelData.playerPrefabs[GlobalData.PLAYER_CLASSNUM], transform.position, transform.rotation) as GameObject;
		this.player.name = "player";
		moveDirectPosition(GlobalData.PlayerPosX, GlobalData.PlayerPosY);
		CenterCamera(GlobalData.PlayerPosX, GlobalData.PlayerPosY);
		UIManagerROGUE.Instance.UpdatePlayerStats();
	}

	// The cell under the mouse; a click on a mob starts the fight with it.
	void Update()
	{
		// Mouse pixels plus the board offset from CenterCamera, divided by the 64-pixel cell size
		// and clamped: mouse x 100 with BasePosX 300 gives 400/64 = 6.25, cell 6.
		GlobalData.boardX = Mathf.Clamp(Mathf.FloorToInt((Input.mousePosition.x + GlobalData.BasePosX) / 64), 0, GlobalData.COLUMNS-1);
		GlobalData.boardY = Mathf.Clamp(Mathf.FloorToInt((Input.mousePosition.y + GlobalData.BasePosY) / 64), 0, GlobalData.ROWS-1);
		UIManagerROGUE.Instance.refreshInfo();
		// GetButton is true on every frame the button is held, but inFight is set below, so the
		// fight opens only once.
		if (Input.GetButton("Fire1") && !cantClick && !this.inFight && attackResolved && LevelData.dataObjectsLayer[GlobalData.boardX,GlobalData.boardY].StartsWith("MOB-"))
		{
			// The last mob matching the clicked cell sets numMob; if none matches, numMob keeps
			// its old value.
			for (int i = 0; i < listMonsters.Count; i++)
			{
				if (listMonsters[i].locX == GlobalData.boardX && listMonsters[i].locY == GlobalData.boardY) this.numMob = i;
			}
			this.inFight = true;
			cantRun = true;
			UIManagerROGUE.Instance.inFight = true;
			this.activeMob = listMonsters[numMob].mob;
			activeMobRarity = listMonsters[numMob].rarity;
			GlobalData.MOB_LOCX = GlobalData.boardX;
			GlobalData.MOB_LOCY = GlobalData.boardY;
			UIManagerROGUE.Instance.RefreshInfoFight(GlobalData.boardX, GlobalData.boardY);
			listMonsters[numMob].mobStatus.SetActive(false);
			listMonsters[numMob].mobBar.SetActive(true);
			// The bar's y scale is the life percentage from GlobalData.MOB_LIFE: 50 of 200 gives
			// 25.
			listMonsters[numMob].mobBar.GetComponent<tk2dSprite>().scale = new Vector3(100.0f,(GlobalData.MOB_LIFE*1.0f / GlobalData.MOB_LIFEMAX*1.0f) * 100,100.0f);
			// The dice object exists only during a fight; RemoveDice destroys it.
			this.dice = Object.Instantiate(Resources.Load("Prefabs/Dice"), transform.position, transform.rotation) as GameObject;
			this.dice.name = "dice";
			AudioController.Play("Fight");
		}
	}

	// The fight left: the mob keeps its life and goes back to its status.
	void LeaveFight()
	{
		// Life is written back before the flags drop, so the mob keeps its damage for the next
		// fight.
		listMonsters[numMob].mobLife = GlobalData.MOB_LIFE;
		listMonsters[numMob].mobStatus.SetActive(true);
		listMonsters[numMob].mobBar.SetActive(false);
		this.activeMob.GetComponent<tk2dSprite>().color = Color.white;
		this.inFight = false;
		cantRun = false;
		UIManagerROGUE.Instance.inFight = false;
		RemoveDice();
	}

	void KillTheMob()
	{
		AudioController.Play("MobDeath");
		// The mob object is destroyed, and its cell code, objectsLayer slot and world block are
		// cleared, so the cell reads as free.
		Destroy(this.activeMob);
		LevelData.dataObjectsLayer[GlobalData.MOB_LOCX,GlobalData.MOB_LOCY] = "0-0-0-1-0-0-0-0";
		this.objectsLayer[GlobalData.MOB_LOCX,GlobalData.MOB_LOCY] = null;
		this.world.MarkPosition(new Point3D(GlobalData.MOB_LOCX,GlobalData.MOB_LOCY,0),false);
		// RemoveAt shifts later entries down by one, so any stored index above numMob now names
		// the following mob.
		listMonsters.RemoveAt(this.numMob);
		this.inFight = false;
		cantRun = false;
		UIManagerROGUE.Instance.inFight = false;
		RemoveDice();
	}

	void ModifLifeMob(int lost)
	{
		// The fought mob's entry takes the already reduced GlobalData.MOB_LIFE.
		listMonsters[numMob].mobLife = GlobalData.MOB_LIFE;
	}

	void ResetPower()
	{
		// POWER_Vaccine, POWER_Antidote, POWER_Reach, POWER_Regen, POWER_DivineLight and
		// POWER_Vanish are not among the flags cleared here.
		GlobalData.PowerSpell = false; GlobalData.PowerSpellAttack = false; GlobalData.WallSpell = false;
		GlobalData.POWER_Shot = false; GlobalData.POWER_FireMissile = false; GlobalData.POWER_BackStab = false;
		GlobalData.POWER_WizardEye = false; GlobalData.POWER_Teleport = false;
		this.powerActivated.SetActive(false);
		this.CursorParticle.SetActive(false);
	}

	void placeBackMini()
	{
		this.SpellSelected.transform.position = this.SpellButton.transform.position;
	}

	void ShowParticle(int effect)
	{
		this.CursorParticle.SetActive(true);
		// The effect number is used directly as the sprite id of the cursor particle.
		this.CursorParticle.GetComponent<tk2dSprite>().spriteId = effect;
	}

	// 1 in 20 mobs rare, more with the level, and 1 in 100 epic.
	void TestRarity(GameObject mob, int level)
	{
		int roll = Random.Range(0,100);
		// roll runs from 0 to 99, and 0 makes the mob epic before the rare test runs. The rare
		// threshold grows by one every 4 levels: level 25 gives 5 + 6 = 11, so rolls 1 to 10 are
		// rare.
		if (roll < 1) this.mobRarity = 2; else if (roll < 5 + level / 4) this.mobRarity = 1; else this.mobRarity = 0;
		ColorRarity(mob, this.mobRarity);
	}

	void ColorRarity(GameObject mob, int rarity)
	{
		// Epic mobs are tinted warm yellow, rare ones light blue, and the rest stay white.
		mob.GetComponent<tk2dSprite>().color = rarity == 2 ? new Color(1.0f,0.8f,0.3f,1.0f) : rarity == 1 ? new Color(0.5f,0.7f,1.0f,1.0f) : Color.white;
	}

	void UpdateRedNumbers(GameObject mob, int level, int type, bool isBoss)
	{
		GameObject digits = Object.Instantiate(Resources.Load("Prefabs/RedNumbers"), mob.transform.position, transform.rotation) as GameObject;
		digits.name = "RedNumbers";
		// The level text is parented to the mob, so it moves with it.
		digits.transform.parent = mob.transform;
		digits.GetComponent<tk2dTextMesh>().text = (isBoss ? "BOSS " : "")+level;
		// Commit makes tk2d rebuild the text mesh so the new text shows.
		digits.GetComponent<tk2dTextMesh>().Commit();
	}

	void RemoveDice()
	{
		Destroy(this.dice);
	}

	// The mob pushed one cell away from the player where that cell is free.
	void ResolveShieldRush(int x, int y)
	{
		// The push direction is the sign of the offset from the player on each axis: player (4,5)
		// with the mob at (5,5) gives (6,5), and a diagonal mob at (5,6) goes to (6,7).
		int nx = x + Math.Sign(x - GlobalData.PlayerPosX);
		int ny = y + Math.Sign(y - GlobalData.PlayerPosY);
		// The fight is left even when the push fails, and the mob's life is saved first.
		if (this.inFight) LeaveFight();
		if (nx >= 0 && ny >= 0 && nx < GlobalData.COLUMNS && ny < GlobalData.ROWS && LevelData.dataObjectsLayer[nx,ny] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[nx,ny])
		{
			for (int i = 0; i < listMonsters.Count; i++)
			{
				if (listMonsters[i].locX == x && listMonsters[i].locY == y)
				{
					// locX and locY must move too, because BringBackMobs and the click lookup in
					// Update read them.
					listMonsters[i].locX = nx; listMonsters[i].locY = ny;
					listMonsters[i].mob.transform.position = new Vector3(nx*64,ny*64,GlobalData.calcZ(nx,ny));
				}
			}
			// The cell code and object move together, and world blocking is swapped so pathfinding
			// sees the mob on its new cell.
			LevelData.dataObjectsLayer[nx,ny] = LevelData.dataObjectsLayer[x,y];
			LevelData.dataObjectsLayer[x,y] = "0-0-0-1-0-0-0-0";
			this.objectsLayer[nx,ny] = this.objectsLayer[x,y];
			this.objectsLayer[x,y] = null;
			this.world.MarkPosition(new Point3D(x,y,0),false);
			this.world.MarkPosition(new Point3D(nx,ny,0),true);
		}
		ResetPower();
	}

	// The player jumps over the mob to the free cell behind it.
	void ResolveTumble(int x, int y)
	{
		int nx = x + Math.Sign(x - GlobalData.PlayerPosX);
		int ny = y + Math.Sign(y - GlobalData.PlayerPosY);
		// Unlike the shield rush, the fight is left only when the landing cell is free; either way
		// the power is reset.
		if (nx >= 0 && ny >= 0 && nx < GlobalData.COLUMNS && ny < GlobalData.ROWS && LevelData.dataObjectsLayer[nx,ny] == "0-0-0-1-0-0-0-0" && !LevelData.dataTilesLayer[nx,ny])
		{
			if (this.inFight) LeaveFight();
			moveDirectPosition(nx,ny);
		}
		ResetPower();
	}

	// Every mob asleep.
	void ResolvePeace()
	{
		if (this.inFight) LeaveFight();
		for (int i = 0; i < listMonsters.Count; i++)
		{
			// State 1 with the Sleeping animation, as in Start.
			listMonsters[i].mobState = 1;
			listMonsters[i].mobStatus.GetComponent<tk2dSpriteAnimator>().Play("Sleeping");
		}
		ResetPower();
	}

	// The fighting mob asleep, the hunting ones lose the player.
	void ResolveVanish()
	{
		if (this.inFight)
		{
			LeaveFight();
			// numMob is read after LeaveFight, which does not change it.
			listMonsters[numMob].mobState = 1;
			listMonsters[numMob].mobStatus.GetComponent<tk2dSpriteAnimator>().Play("Sleeping");
		}
		for (int i = 0; i < listMonsters.Count; i++)
		{
			// Mobs in state 3, which plays Hunt, drop to 2 with Idle; sleeping ones stay as they
			// are.
			if (listMonsters[i].mobState == 3)
			{
				listMonsters[i].mobState = 2;
				listMonsters[i].mobStatus.GetComponent<tk2dSpriteAnimator>().Play("Idle");
			}
		}
		ResetPower();
	}

	void BringBackMobs()
	{
		for (int j=0;j<listMonsters.Count;j++)
		{
			// The position is rebuilt from the stored cell with calcZ, which undoes the z of -5
			// set by case 7.
			listMonsters[j].mob.transform.position = new Vector3(listMonsters[j].locX*64,listMonsters[j].locY*64,GlobalData.calcZ(listMonsters[j].locX,listMonsters[j].locY));
		}
		this.powerActivated.SetActive(false);
	}

	void BringBackHidden()
	{
		for (int j=0;j<listHidden.Count;j++)
		{
			if (listHidden[j].obj!=null)
			{
				listHidden[j].obj.transform.position = new Vector3(listHidden[j].locX*64,listHidden[j].locY*64,GlobalData.calcZ(listHidden[j].locX,listHidden[j].locY));
				// Hidden objects are deactivated again, because they are inactive on the board.
				listHidden[j].obj.SetActive(false);
			}
		}
		this.powerActivated.SetActive(false);
	}

	void BringBackItems()
	{
		for (int j=0;j<listItems.Count;j++)
		{
			if (listItems[j].obj!=null)
			{
				listItems[j].obj.transform.position = new Vector3(listItems[j].locX*64,listItems[j].locY*64,GlobalData.calcZ(listItems[j].locX,listItems[j].locY));
			}
		}
		this.powerActivated.SetActive(false);
	}

	// The player placed on the cell, the cells around revealed.
	void moveDirectPosition(int x, int y)
	{
		GlobalData.PlayerPosX = x;
		GlobalData.PlayerPosY = y;
		// This only moves the player object; the player's cell keeps the free-cell code, so
		// dataObjectsLayer and world are not changed.
		this.player.transform.position = new Vector3(x*64,y*64,GlobalData.calcZ(x,y));
		// Darkness is cleared on the 3 by 3 block around the cell, clamped to the board: at (0,0)
		// only the four cells with x and y of 0 or 1 are revealed.
		for (int i = Math.Max(x-1,0); i <= Math.Min(x+1,GlobalData.COLUMNS-1); i++)
		{
			for (int j = Math.Max(y-1,0); j <= Math.Min(y+1,GlobalData.ROWS-1); j++) LevelData.dataDarksLayer[i,j] = false;
		}
	}

	void CenterCamera(int x, int y)
	{
		// This offset puts the cell's centre at the screen centre: x 10 on a 1280-pixel-wide
		// screen gives 640 + 32 - 640 = 32, and Update then maps mouse x 640 back to (640 + 32)/64
		// = 10.5, cell 10.
		GlobalData.BasePosX = x*64 + 32 - Screen.width/2;
		GlobalData.BasePosY = y*64 + 32 - Screen.height/2;
	}

	// The path from the player to the cell under the cursor, shown as markers.
	void TracePath()
	{
		foreach (GameObject marker in this.pathMarkers) Object.Destroy(marker);
		this.pathMarkers.Clear();
		// The path runs to the cell under the cursor as Update last computed it; a null path
		// leaves no markers.
		List<Point3D> path = PathFinder.FindPath(this.world, new Point3D(GlobalData.PlayerPosX,GlobalData.PlayerPosY,0), new Point3D(GlobalData.boardX,GlobalData.boardY,0));
		if (path == null) return;
		foreach (Point3D p in path)
		{
			GameObject marker = Object.Instantiate(Resources.Load("Prefabs/PathMarker"), new Vector3(p.X*64,p.Y*64,-3.0f), transform.rotation) as GameObject;
			marker.name = "path_"+p.X+"_"+p.Y;
			this.pathMarkers.Add(marker);
		}
	}
}
