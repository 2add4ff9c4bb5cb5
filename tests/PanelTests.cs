/*
 * Checks the panel shown for whatever is under the mouse in the rogue and campaign scenes, and the
 * prefab a summon loads there. Panel reads the name of ui.detectedStuff, and Digit reads the
 * sprite id of a named digit object. Several tests write an item code into LevelData or set a
 * GlobalData flag, then move the mouse away and back, because hovering the same cell twice prints
 * nothing.
 */
using UnityEngine;
using Xunit;

// ROGUE and CAMPAIGN: the panel for the cell under the mouse, and the summon's prefab.
public abstract class PanelTests : ModeTests
{
	protected override int[] Mob1 { get { return new[] {22, 14}; } }
	/// <summary>
	/// Mob1 sits on row 14, so ShieldRush and Blink in the base tests move one row up, to 13.
	/// </summary>
	protected override int[] Mob5 { get { return new[] {23, 16}; } }
	string Panel { get { GameObject panel = ui.detectedStuff; return panel == null ? null : panel.name; } }
	int Digit(string name) { return GameObject.Find(name).GetComponent<tk2dSprite>().spriteId; }

	[Fact]
	public void WallsShowTheirNameAndDamage()
	{
		// An item code written onto a wall cell does not hide the wall, whose name and damage are
		// still shown.
		LevelData.dataObjectsLayer[14, 12] = "ITEM-1-0-0-0-0-0-0";
		Assert.Contains("text: TxtWallName: Wall of Force 1", Mouse(14, 12));
		Assert.Equal("", host.Run(""));
		Assert.Equal("Prefabs/GameUI/Panel22(Clone)", Panel);
		// Three digit objects spell out the damage: 125 would be 1, 2 and 5.
		Assert.Equal(LevelData.DamageTiles[0], Digit("wallnumber1") * 100 + Digit("wallnumber2") * 10 + Digit("wallnumber3"));
		Mouse(14, 20);
		Assert.Equal("Prefabs/GameUI/Panel76(Clone)", Panel);
		Assert.Contains("text: TxtWallName: Wall of Fire 1", Mouse(15, 20));
		// Fire walls show two figures, taken from DamageFire[0, 0] and DamageFire[0, 1].
		Assert.Equal(LevelData.DamageFire[0, 0], Digit("wallnumber3"));
		Assert.Equal(LevelData.DamageFire[0, 1], Digit("wallnumberR3"));
		Mouse(16, 20);
		Assert.Equal("Prefabs/GameUI/Panel78(Clone)", Panel);
	}

	[Fact]
	public void TomeChickenAndManaCharmShowTheirEffects()
	{
		string o = Mouse(13, 17);
		Assert.Contains("text: TxtItemName: Tome of Magic 1", o);
		Assert.Contains("text: TxtStatEffect: CURE ALL 1", o);
		Assert.Contains("text: TxtStatEffect2: Mana Cost: " + LevelData.ManaCostBooks[0, 1], o);
		// spellTaken changes what the tome offers; moving to 14, 17 and back makes the panel
		// rebuild.
		GlobalData.spellTaken = 2;
		Mouse(14, 17);
		o = Mouse(13, 17);
		Assert.Contains("text: TxtStatEffect: FROST BLAST 1", o);
		Assert.Contains("text: TxtStatEffect2: Cost: " + LevelData.ManaCostBooks[0, 2] + " Hit: " + LevelData.DamageFrozeBlast[0], o);
		GlobalData.spellTaken = 0;
		Mouse(14, 17);
		o = Mouse(13, 17);
		Assert.Contains("text: TxtStatEffect: DISPEL MAGIC 1", o);
		GlobalData.spellTaken = 3;
		Mouse(14, 17);
		Mouse(13, 17);
		Assert.Equal("Prefabs/GameUI/Panel58(Clone)", Panel);
		o = Mouse(14, 17);
		Assert.Contains("text: TxtStatEffect: Heal 12 Life points", o);
		Assert.Contains("text: TxtStatEffect2: Only 3 in fight", o);
		Assert.Contains("text: TxtItemName: Mana Charm 1", Mouse(15, 17));
		Mouse(16, 17);
		Assert.Equal("Prefabs/GameUI/Panel28(Clone)", Panel);
		Mouse(17, 17);
		Assert.Equal("Prefabs/GameUI/Panel40(Clone)", Panel);
	}

	[Fact]
	public void TrapsShowOnlyForTheirClassOrWithSeeTraps()
	{
		Assert.Contains("text: TxtItemName: Natural Trap 1", Mouse(17, 19));
		Mouse(15, 19);
		Assert.Null(Panel);
		Mouse(16, 19);
		Assert.Null(Panel);
		Mouse(18, 19);
		Assert.Null(Panel);
		GlobalData.seeTRAPS = true;
		Mouse(15, 19);
		Assert.Equal("Prefabs/GameUI/Panel31(Clone)", Panel);
		Assert.Contains("text: TxtStatEffect2: Damages " + LevelData.DamageTraps[0], Mouse(16, 19));
		Mouse(18, 19);
		Assert.Equal("Prefabs/GameUI/Panel86(Clone)", Panel);
	}

	[Fact]
	public void EquipmentPotionsScrollsAndTeleportShowTheirPrefab()
	{
		Mouse(18, 17);
		Assert.StartsWith("Prefabs/GameUI/Unknown/ItemSelected", Panel);
		// Item 24 gets its own numbered unknown-item prefab.
		LevelData.dataObjectsLayer[19, 17] = "ITEM-24-0-0-0-0-0-0";
		Mouse(19, 17);
		Assert.Equal("Prefabs/GameUI/Unknown/ItemSelected101(Clone)", Panel);
		Mouse(13, 18);
		Assert.Equal("Prefabs/GameUI/ItemSelectedLootPotion0(Clone)", Panel);
		Mouse(14, 18);
		Assert.Equal("Prefabs/GameUI/ItemSelectedLootScroll0(Clone)", Panel);
		((bool[])(Scene == "rogue" ? GlobalData.KnownPotionsRogue : GlobalData.KnownPotionsCampaign))[0] = true;
		((bool[])(Scene == "rogue" ? GlobalData.KnownScrollsRogue : GlobalData.KnownScrollsCampaign))[0] = true;
		// Once index 0 of the known lists is set, the potion and scroll prefabs switch from 0 to
		// 1.
		Mouse(13, 18);
		Assert.Equal("Prefabs/GameUI/ItemSelectedLootPotion1(Clone)", Panel);
		Mouse(14, 18);
		Assert.Equal("Prefabs/GameUI/ItemSelectedLootScroll1(Clone)", Panel);
		Mouse(15, 18);
		Assert.Equal("Prefabs/GameUI/ItemSelectedTeleport4(Clone)", Panel);
	}

	[Fact]
	public void NpcsShowTheirPortraitAndName()
	{
		string[] names = {"Bjorn the Smith", "Sister Alba", "Old Ezra", "Nim", "Morga"};
		int[][] cells = { new[] {16, 18}, new[] {17, 18}, new[] {18, 18}, new[] {13, 19}, new[] {14, 19} };
		// Cells and names go in step; each NPC gets panel 81 plus its index and an npc material on
		// QuadNPC.
		for (int k = 0; k < 5; k++)
		{
			Assert.Contains("text: TxtItemNPC: " + names[k], Mouse(cells[k][0], cells[k][1]));
			Assert.Equal("Prefabs/GameUI/Panel" + (81 + k) + "(Clone)", Panel);
			Assert.StartsWith("Materials/npc", GameObject.Find("QuadNPC").GetComponent<MeshRenderer>().material.name);
		}
	}

	[Fact]
	public void AMobShowsItsFiguresAndAnEmptyCellClearsThePanel()
	{
		string o = Mouse(Mob1[0], Mob1[1]);
		Assert.Contains("LIFE " + GlobalData.MOB_LIFEMAX + "/" + GlobalData.MOB_LIFEMAX + " ATTACK " + GlobalData.MOB_ATTACK, o);
		// detectedBefore keeps the last thing hovered, so the same mob a second time prints
		// nothing.
		Assert.Equal("mob1-3", ui.detectedBefore);
		Assert.Equal("", Mouse(Mob1[0], Mob1[1]));
		// An empty cell clears the panel and records empty.
		Mouse(20, 16);
		Assert.Null(Panel);
		Assert.Equal("empty", ui.detectedBefore);
	}

	[Fact]
	public void ADarkCellAndAFightLeaveThePanelAsItWas()
	{
		Mouse(14, 17);
		// Hovering the dark cell at 27, 11, or any cell during a fight, prints nothing and leaves
		// detectedBefore as it was.
		Assert.Equal("", Mouse(27, 11));
		Assert.Equal("item1-0", ui.detectedBefore);
		Fight(Mob1);
		Assert.Equal("", Mouse(15, 17));
		Assert.StartsWith("mob", ui.detectedBefore);
	}

	[Fact]
	public void SummonTakesItsPrefabByZoneAndType()
	{
		Cast(21);
		dynamic mob = Monsters[Monsters.Count - 1];
		string[] code = LevelData.dataObjectsLayer[20, 14].Split('-');
		// The path takes its zone from field 4 and its type from field 1 plus one: for MOB-2-1-0-3
		// it is Zone3Type3Mob3.
		Assert.Equal("Prefabs/CreaturesZone" + code[4] + "/Zone" + code[4] + "Type" + (int.Parse(code[1]) + 1) + "Mob3", Resources.asked.FindLast(p => p.StartsWith("Prefabs/CreaturesZone")));
		Assert.Equal(GlobalData.PLAYER_LEVEL + 1, mob.mobLevel);
		// With VOID set, the summon asks for the Alt prefab.
		GlobalData.VOID = true;
		Cast(21);
		Assert.EndsWith("Mob3Alt", Resources.asked.FindLast(p => p.StartsWith("Prefabs/CreaturesZone")));
	}
}

public class RogueTests : PanelTests
{
	protected override string Scene { get { return "rogue"; } }
}

public class CampaignTests : PanelTests
{
	protected override string Scene { get { return "campaign"; } }
}
