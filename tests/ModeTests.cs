/*
 * Checks the jobs of a game mode on its shipped level: building the board, starting a fight by
 * clicking a mob, and casting numbered spells and scrolls through the host. Each subclass names a
 * scene and two mob cells, and the constructor loads levels/<scene>.json, found by walking up from
 * the test binary's folder. Managers 0 and 1 are reached as dynamic objects, and static fields
 * such as listMonsters and cantRun are read and set by reflection on the first manager's type.
 * Results are judged by printed sounds and texts, GlobalData, LevelData and scene objects.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

// The jobs of a game mode, through its scene as the host builds it on the mode's shipped level.
public abstract class ModeTests
{
	protected abstract string Scene { get; }
	// A mob of type 1 and one of type 5 on the shipped level; the player starts on 20, 15.
	protected abstract int[] Mob1 { get; }
	protected abstract int[] Mob5 { get; }
	protected readonly Host host;
	protected dynamic game { get { return host.managers[0]; } }
	protected dynamic ui { get { return host.managers[1]; } }
	/// <summary>
	/// An empty cell code has four fields in the rpg scene and eight in the others.
	/// </summary>
	protected string Empty { get { return Scene == "rpg" ? "0-0-0-1" : "0-0-0-1-0-0-0-0"; } }
	protected IList Monsters { get { return (IList)Static("listMonsters"); } }

	protected ModeTests() { host = new Host(Scene, Path.Combine(Levels(), Scene + ".json")); }

	static string Levels()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "levels"))) dir = Path.GetDirectoryName(dir);
		return Path.Combine(dir, "levels");
	}

	/// <summary>
	/// GetField finds only public fields here, on the first manager's runtime type; a wrong name
	/// returns null and the next call throws.
	/// </summary>
	protected object Static(string name) { return host.managers[0].GetType().GetField(name).GetValue(null); }
	protected void SetStatic(string name, object value) { host.managers[0].GetType().GetField(name).SetValue(null, value); }
	protected string Cast(int n) { return host.Run("cast " + n); }
	/// <summary>
	/// The offsets put the player start at the screen middle: 20*64-800+32 = 512 and 15*64-608+32 =
	/// 384.
	/// </summary>
	protected string Mouse(int x, int y) { return host.Run("mouse " + (x * 64 - 800 + 32) + " " + (y * 64 - 608 + 32)); }
	protected string Fight(int[] cell) { Mouse(cell[0], cell[1]); string o = host.Run("Fire1"); host.Run(""); return o; }
	/// <summary>
	/// numMob indexes listMonsters, so this only means something once a fight has set it.
	/// </summary>
	protected dynamic FightingMob { get { return Monsters[game.numMob]; } }

	void Disarm()
	{
		// Clears every armed flag and hides both markers, so each spell in the loop below starts
		// unarmed.
		GlobalData.PowerSpell = GlobalData.PowerSpellAttack = GlobalData.WallSpell = false;
		((GameObject)game.powerActivated).SetActive(false);
		((GameObject)game.CursorParticle).SetActive(false);
	}

	[Fact]
	public void LevelIsBuiltAndAClickOnAMobStartsTheFight()
	{
		Assert.True(Monsters.Count >= 3);
		Assert.Equal(20, GlobalData.PlayerPosX);
		// The player's start cell is stored as empty, because the player is not written into the
		// objects layer.
		Assert.Equal(Empty, LevelData.dataObjectsLayer[20, 15]);
		Assert.NotNull(GameObject.Find("mob_" + Mob1[0] + "_" + Mob1[1]));
		IList hidden = (IList)Static("listHidden");
		Assert.True(hidden.Count >= 2);
		foreach (dynamic h in hidden) Assert.False(((GameObject)h.obj).activeSelf);
		Assert.True(((IList)Static("listItems")).Count >= 3);
		// The mob's cell is also marked taken in the world, not only in the level arrays.
		Assert.False(((World)game.world).PositionIsFree(new Point3D(Mob1[0], Mob1[1], 0)));
		Assert.Contains("sound: Fight", Fight(Mob1));
		Assert.True(game.inFight);
		Assert.True(ui.inFight);
		Assert.True((bool)Static("cantRun"));
		Assert.Equal(Mob1[0], FightingMob.locX);
		Assert.True((GameObject)game.activeMob == (GameObject)FightingMob.mob);
		// Starting a fight copies the mob's column, type and full life into the MOB_ globals.
		Assert.Equal(Mob1[0], GlobalData.MOB_LOCX);
		Assert.Equal(1, GlobalData.MOB_TYPE);
		Assert.True(GlobalData.MOB_LIFE > 0 && GlobalData.MOB_LIFE == GlobalData.MOB_LIFEMAX);
		Assert.True(((GameObject)FightingMob.mobBar).activeSelf);
		Assert.NotNull(GameObject.Find("dice"));
	}

	[Fact]
	public void TargetedSpellsAreArmedWithTheirMarkerAndEffect()
	{
		// Each pair is a spell number and the cursor sprite id it arms; -2 lights CursorParticle
		// instead of powerActivated.
		int[][] spells = { new[] {1, 2}, new[] {4, 3}, new[] {6, 4}, new[] {9, 5}, new[] {10, 6}, new[] {12, 7}, new[] {15, 9}, new[] {16, 10}, new[] {17, 11}, new[] {20, 12}, new[] {-2, 0} };
		foreach (int[] s in spells)
		{
			Disarm();
			Assert.Contains("sound: CastSpell", Cast(s[0]));
			Assert.True(GlobalData.PowerSpell || GlobalData.PowerSpellAttack || GlobalData.WallSpell);
			Assert.True(((GameObject)(s[0] == -2 ? game.CursorParticle : game.powerActivated)).activeSelf);
			Assert.Equal(s[1], ((GameObject)game.CursorParticle).GetComponent<tk2dSprite>().spriteId);
		}
		// The loop ends on -2, which arms the wall spell; while a spell is armed, another targeted
		// cast is refused, as shown for 1 here and for 4 and -2 after 12.
		Assert.True(GlobalData.WallSpell);
		Assert.Contains("sound: NotGood", Cast(1));
		Disarm();
		Cast(12);
		Assert.Contains("sound: NotGood", Cast(4));
		Assert.Contains("sound: NotGood", Cast(-2));
	}

	[Fact]
	public void SpellsThatCheckCantRunAreRefusedInAFight()
	{
		Fight(Mob1);
		// Inside a fight each of these is refused, while 17 still casts.
		foreach (int n in new[] {1, 2, 4, 5, 7, 11, 12, 15, 18, -2}) Assert.Contains("sound: NotGood", Cast(n));
		Assert.Contains("sound: CastSpell", Cast(17));
	}

	[Fact]
	public void InstantSpellsTakeEffect()
	{
		Assert.Contains("sound: CastSpell", Cast(2));
		Assert.True(GlobalData.POWER_Vaccine);
		// An instant spell dims SpellButton to alpha 0.2 and sets SpellSelected to sprite 69.
		Assert.Equal(0.2f, ((GameObject)game.SpellButton).GetComponent<tk2dSprite>().color.a);
		Assert.Equal(69, ((GameObject)game.SpellSelected).GetComponent<tk2dSprite>().spriteId);
		Cast(3);
		Assert.True(GlobalData.POWER_Antidote);
		Cast(13);
		Assert.True(GlobalData.POWER_DivineLight);
		int range = LevelData.playerRange[GlobalData.PLAYER_CLASSNUM];
		Cast(5);
		Assert.Equal(range + 1, LevelData.playerRange[GlobalData.PLAYER_CLASSNUM]);
		Fight(Mob1);
		// Spell 8 is cast inside a fight and sets regen for 4 rounds.
		Assert.Contains("sound: CastSpell", Cast(8));
		Assert.True(GlobalData.POWER_Regen);
		Assert.Equal(4, GlobalData.POWER_RegenRound);
	}

	[Fact]
	public void RevealSpellsBringThingsForwardAndBackAfterThreeSeconds()
	{
		dynamic mob = Monsters[0];
		dynamic trap = ((IList)Static("listHidden"))[0];
		dynamic item = ((IList)Static("listItems"))[0];
		// Spells 7, 11 and 18 pull mobs, traps and items forward to z -5 and show the hidden trap.
		Cast(7);
		Cast(11);
		Cast(18);
		Assert.Equal(-5f, ((GameObject)mob.mob).transform.position.z);
		Assert.True(((GameObject)trap.obj).activeSelf);
		Assert.Equal(-5f, ((GameObject)trap.obj).transform.position.z);
		Assert.Equal(-5f, ((GameObject)item.obj).transform.position.z);
		// At 2.5 seconds the reveal still holds; after 3.5 in all, each thing is back at its calcZ
		// depth, the trap is hidden again and the marker is off.
		host.Run("wait 2.5");
		Assert.Equal(-5f, ((GameObject)mob.mob).transform.position.z);
		host.Run("wait 1");
		Assert.Equal(GlobalData.calcZ(mob.locX, mob.locY), ((GameObject)mob.mob).transform.position.z);
		Assert.False(((GameObject)trap.obj).activeSelf);
		Assert.Equal(GlobalData.calcZ(item.locX, item.locY), ((GameObject)item.obj).transform.position.z);
		Assert.False(((GameObject)game.powerActivated).activeSelf);
	}

	[Fact]
	public void PeacePutsEveryMobAsleepAndEndsTheFight()
	{
		// The summon first adds a mob that is not fought, so Peace is seen to calm that one too.
		Cast(21);
		Fight(Mob1);
		Assert.Contains("sound: Benediction", Cast(14));
		Assert.False(game.inFight);
		Assert.False((bool)Static("cantRun"));
		Assert.Null(GameObject.Find("dice"));
		foreach (dynamic m in Monsters)
		{
			Assert.Equal(1, m.mobState);
			Assert.Equal("Sleeping", ((GameObject)m.mobStatus).GetComponent<tk2dSpriteAnimator>().CurrentClip);
		}
	}

	[Fact]
	public void VanishEndsTheFightAndHuntingMobsLoseThePlayer()
	{
		Cast(21);
		dynamic summoned = Monsters[Monsters.Count - 1];
		// A summoned mob starts in state 3; Vanish drops the fought mob to state 1 and the
		// summoned one to state 2.
		Assert.Equal(3, summoned.mobState);
		Fight(Mob1);
		dynamic fought = FightingMob;
		Cast(19);
		Assert.True(GlobalData.POWER_Vanish);
		Assert.False(game.inFight);
		Assert.Equal(1, fought.mobState);
		Assert.Equal(2, summoned.mobState);
	}

	[Fact]
	public void FightSpellsDamageTheMobUntilItDies()
	{
		Fight(Mob1);
		dynamic mob = FightingMob;
		int count = Monsters.Count;
		int max = GlobalData.MOB_LIFEMAX;
		// The damage is a percent of a percent, rounded up twice; with MOB_LIFEMAX 40, 30% is 12
		// and 20% of that is 2.4, so 3.
		int shot = Mathf.CeilToInt(Mathf.CeilToInt(30 * max / 100.0f) * 20 / 100.0f);
		Assert.Contains("text: TxtMobDamages: -" + shot, Cast(9));
		Assert.Equal(max - shot, GlobalData.MOB_LIFE);
		Assert.Equal(max - shot, mob.mobLife);
		// The life bar's y scale is the remaining life as a percent of the maximum.
		Assert.Equal((max - shot) * 100f / max, ((GameObject)mob.mobBar).GetComponent<tk2dSprite>().scale.y, 3);
		Cast(16);
		Cast(20);
		Assert.Contains("sound: NotGood", Cast(13));
		while (game.inFight) Cast(9);
		// When the mob dies it leaves listMonsters, and its code, world cell and object go too;
		// cantRun is cleared.
		Assert.Equal(count - 1, Monsters.Count);
		Assert.Equal(Empty, LevelData.dataObjectsLayer[Mob1[0], Mob1[1]]);
		Assert.True(((World)game.world).PositionIsFree(new Point3D(Mob1[0], Mob1[1], 0)));
		Assert.Null(GameObject.Find("mob_" + Mob1[0] + "_" + Mob1[1]));
		Assert.False((bool)Static("cantRun"));
	}

	[Fact]
	public void DivineLightHurtsOnlyAMobOfTypeFive()
	{
		Fight(Mob5);
		int max = GlobalData.MOB_LIFEMAX;
		Assert.Contains("sound: PowerSpell", Cast(13));
		// The same rule as spell 9 but starting from 50%: with MOB_LIFEMAX 40 that gives 20, then
		// 4 damage.
		Assert.Equal(max - Mathf.CeilToInt(Mathf.CeilToInt(50 * max / 100.0f) * 20 / 100.0f), GlobalData.MOB_LIFE);
	}

	[Fact]
	public void ShieldRushPushesTheMobAwayInAFight()
	{
		Fight(Mob1);
		dynamic mob = FightingMob;
		string code = LevelData.dataObjectsLayer[Mob1[0], Mob1[1]];
		Cast(6);
		Assert.False(game.inFight);
		Assert.False(GlobalData.PowerSpell);
		Assert.Equal(Mob1[0] + 1, mob.locX);
		// The mob moves one column right and one row away from row 15: a mob on row 15 keeps its
		// row, and one on row 14 goes to 13.
		Assert.Equal(code, LevelData.dataObjectsLayer[Mob1[0] + 1, Mob1[1] + Math.Sign(Mob1[1] - 15)]);
		Assert.Equal(Empty, LevelData.dataObjectsLayer[Mob1[0], Mob1[1]]);
	}

	[Fact]
	public void BlinkJumpsThePlayerOverTheMob()
	{
		Fight(Mob1);
		Cast(10);
		Assert.Equal(Mob1[0] + 1, GlobalData.PlayerPosX);
		// The player lands one column past the mob and one row further from row 15, the same cell
		// that spell 6 pushes the mob to.
		Assert.Equal(Mob1[1] + Math.Sign(Mob1[1] - 15), GlobalData.PlayerPosY);
		Assert.False(game.inFight);
	}

	[Fact]
	public void SummonPutsAHuntingMobOnAFreeNeighbour()
	{
		int count = Monsters.Count;
		Assert.Contains("sound: RireDemon", Cast(21));
		Assert.Equal(count + 1, Monsters.Count);
		// The summon takes 20, 14, the cell just above the player at 20, 15.
		Assert.StartsWith("MOB-", LevelData.dataObjectsLayer[20, 14]);
		Assert.Equal("Hunt", ((GameObject)Monsters[count].GetType().GetField("mobStatus").GetValue(Monsters[count])).GetComponent<tk2dSpriteAnimator>().CurrentClip);
		Assert.False(((World)game.world).PositionIsFree(new Point3D(20, 14, 0)));
		// Setting the tile layer on the eight neighbours leaves no free cell, so the second summon
		// is refused and the list does not grow.
		for (int i = 19; i <= 21; i++) for (int j = 14; j <= 16; j++) if (i != 20 || j != 15) LevelData.dataTilesLayer[i, j] = true;
		Assert.Contains("sound: NotGood", Cast(21));
		Assert.Equal(count + 1, Monsters.Count);
	}

	[Fact]
	public void CursesAndTrapsHitThePlayer()
	{
		Assert.Contains("sound: RireDemon", Cast(22));
		// Spells 22 to 24 set Cursed 0 to 2, 25 sets the mana maximum to 25, and 26 takes trap
		// damage 0 from a life of 50.
		Assert.True(((GameObject[])game.cursed)[0].activeSelf && GlobalData.Cursed[0]);
		Cast(23);
		Assert.True(GlobalData.Cursed[1]);
		Assert.Contains("text: TxtPlayerStats: LIFE 50/50", Cast(24));
		Assert.True(GlobalData.Cursed[2]);
		Cast(25);
		Assert.Equal(25f, GlobalData.PLAYER_MANAMAX);
		Assert.Contains("text: TxtLife: " + (50 - LevelData.DamageTraps[0]) + "/50", Cast(26));
		// Spells 27 to 29 bring the total of piety, gold and XP from 21 down to 0.
		GlobalData.PLAYER_PIETY = GlobalData.PLAYER_GOLD = GlobalData.PLAYER_XP = 7;
		Cast(27);
		Cast(28);
		Cast(29);
		Assert.Equal(0, GlobalData.PLAYER_PIETY + GlobalData.PLAYER_GOLD + GlobalData.PLAYER_XP);
	}

	[Fact]
	public void RandomTeleportLeavesTheFightForAFreeCell()
	{
		Fight(Mob1);
		dynamic mob = FightingMob;
		// Teleport ends the fight with the mob back in state 1, puts the player on an empty cell
		// and centres the view on the player's column by the same sum Click uses.
		Assert.Contains("sound: Teleport", Cast(30));
		Assert.Equal(1, mob.mobState);
		Assert.True(((GameObject)mob.mobStatus).activeSelf);
		Assert.Null(GameObject.Find("dice"));
		Assert.Equal(Empty, LevelData.dataObjectsLayer[GlobalData.PlayerPosX, GlobalData.PlayerPosY]);
		Assert.Equal(GlobalData.PlayerPosX * 64 + 32 - 512, GlobalData.BasePosX);
		Assert.NotNull(GameObject.Find("path_" + GlobalData.PlayerPosX + "_" + GlobalData.PlayerPosY));
	}

	[Fact]
	public void ScrollsPassTheClickLockButNotAnUnresolvedAttack()
	{
		// cantClick blocks a cast but not the scroll command, and questionAsk does the same for
		// spell 22.
		SetStatic("cantClick", true);
		Assert.DoesNotContain("CastSpell", Cast(1));
		Assert.Contains("sound: CastSpell", host.Run("scroll 1"));
		SetStatic("cantClick", false);
		GlobalData.questionAsk = true;
		Assert.DoesNotContain("RireDemon", Cast(22));
		Assert.Contains("sound: RireDemon", host.Run("scroll 22"));
		GlobalData.questionAsk = false;
		// With attackResolved false even the scroll is refused, and the curse is not laid.
		SetStatic("attackResolved", false);
		Assert.Contains("sound: NotGood", host.Run("scroll 22"));
		Assert.False(GlobalData.Cursed[1]);
	}
}

public class RpgTests : ModeTests
{
	protected override string Scene { get { return "rpg"; } }
	/// <summary>
	/// In rpg the type 1 mob is on row 15, so ShieldRush and Blink keep it in that row.
	/// </summary>
	protected override int[] Mob1 { get { return new[] {23, 15}; } }
	protected override int[] Mob5 { get { return new[] {18, 18}; } }
}
