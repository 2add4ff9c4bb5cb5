/*
 * Drives the level editor through a Host built on a fresh temporary file, feeding it input names
 * and checking what each run prints (sounds, view, texts, objects shown or hidden) along with the
 * static GlobalData and LevelData arrays. Click and Key follow every press with an empty run so
 * that the next press counts as new; a press repeated without that release prints nothing. xUnit
 * makes a new instance, and so a new Host, for each test, but the game's state is static, so the
 * tests must not overlap.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The game's state is static, as in the game: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EditorTests
{
	readonly string file = Path.GetTempFileName();
	readonly Host host;
	/// <summary>
	/// The editor manager is the first one the host keeps; the cast throws if anything else comes
	/// first.
	/// </summary>
	EditorManager editor { get { return (EditorManager)host.managers[0]; } }

	public EditorTests() { host = new Host("editor", file); }

	// The view moved so that cell x, y is in the middle of the screen, the mouse on it.
	string Click(int x, int y, string buttons = "Fire1")
	{
		// Worked example: for cell 3 the view origin is 3*64+32-512 = -288, and the mouse at x 512
		// adds back to 224, the centre of cell 3; rows use 384 the same way.
		GlobalData.BasePosX = x * 64 + 32 - 512;
		GlobalData.BasePosY = y * 64 + 32 - 384;
		host.Run("mouse 512 384");
		// buttons can be any input name, so passing a tool key such as BreakCharm chooses that
		// tool with the mouse already on the cell instead of painting it.
		string o = host.Run(buttons);
		host.Run("");
		return o;
	}

	/// <summary>
	/// The empty run releases the key; without it, a second Key of the same name would print
	/// nothing.
	/// </summary>
	string Key(string key) { string o = host.Run(key); host.Run(""); return o; }

	[Fact]
	public void ZoomGoesOutAndBackInThroughThreeStatesRecentred()
	{
		host.Run("mouse 512 384");
		// The mouse stays at the screen middle, so each zoom step prints a view recentred on it.
		Assert.Contains("view: 629.3333 480 zoom 1", host.Run("ZoomMinus"));
		Assert.Contains("view: 288 224 zoom 2", host.Run("wheel -1"));
		Assert.Equal(0.5f, editor.TCAM.GetComponent<tk2dCamera>().ZoomFactor);
		// Already at state 2, a further wheel-out leaves it there, so the states run from 0 to 2.
		host.Run("wheel -1");
		Assert.Equal(2, GlobalData.zoomState);
		Assert.Contains("zoom 1", host.Run("ZoomPlus"));
		// Back at state 0 the view is 800, 608, the same view CenterCamera prints.
		Assert.Contains("view: 800 608 zoom 0", host.Run("wheel 1"));
	}

	[Fact]
	public void CentreAndPanStayWithinTheBounds()
	{
		// One step right and one step up from the start view give 736, 544, which is 64 below the
		// centred 800, 608 on each axis.
		Key("PanRight");
		Key("PanUp");
		Assert.Equal(736, GlobalData.BasePosX);
		Assert.Equal(544, GlobalData.BasePosY);
		Assert.Contains("view: 800 608", Key("CenterCamera"));
		// At this bound a Fire3 drag leaves the value that was set, which the next assertion gives
		// as -896, while a pan input still moves it by 64.
		GlobalData.BasePosX = -(Screen.width - 128);
		host.Run("Fire3 Right");
		Assert.Equal(-896, GlobalData.BasePosX);
		host.Run("PanCamera Left");
		Assert.Equal(-832, GlobalData.BasePosX);
		// The asserted 2368 makes COLUMNS*64 equal to 2560; again the drag holds the value and the
		// pan key moves it by 64.
		GlobalData.BasePosX = GlobalData.COLUMNS * 64 - 192;
		host.Run("Fire3 Left");
		Assert.Equal(2368, GlobalData.BasePosX);
		host.Run("PanLeft");
		Assert.Equal(2432, GlobalData.BasePosX);
	}

	[Fact]
	public void SaveAndLoadBringTheLevelBack()
	{
		// Paints 3, 4 with the default pencil and saves, then picks the eraser with the mouse on
		// the cell and erases it, so LoadPoint has something to restore.
		Click(3, 4);
		Key("SavePoint");
		Click(3, 4, "BreakCharm");
		Click(3, 4);
		Assert.False(LevelData.dataTilesLayer[3, 4]);
		Assert.Contains("sound: Load", Key("LoadPoint"));
		Assert.True(LevelData.dataTilesLayer[3, 4]);
		// Loading rebuilds the scene objects as well as the arrays, and the player start comes
		// back at 20, 15.
		Assert.NotNull(GameObject.Find("Tile_3_4"));
		Assert.Equal("PLAYER-0-1-0", LevelData.dataObjectsLayer[20, 15]);
	}

	[Fact]
	public void LoadWithNoFileIsRefused()
	{
		// With the file gone, LoadPoint answers with NotGood.
		File.Delete(file);
		Assert.Contains("sound: NotGood", Key("LoadPoint"));
	}

	[Fact]
	public void LevelFileHoldsOnlyTheCellsThatAreNotEmpty()
	{
		Click(3, 4);
		Key("SavePoint");
		string text = File.ReadAllText(file);
		// Empty cells are written as one shared empty code, not once per cell.
		Assert.Contains("\"empty\":\"0-0-0-1\"", text);
		// Two x keys: one for the painted cell and one for the player start at 20, 15.
		Assert.Equal(2, text.Split("\"x\"").Length - 1);
	}

	[Fact]
	public void HelpShowsAndHides()
	{
		// Help toggles the fondNoir overlay: the first press shows it and the second hides it.
		Assert.Contains("shown: fondNoir", Key("Help"));
		Assert.Contains("hidden: fondNoir", Key("Help"));
	}

	[Fact]
	public void EachToolIsChosenWithItsHighlightAndCursor()
	{
		// The 2x2 pencil (button 5) takes its cursor sprite from numiLocator[1], and the single
		// eraser takes it from numiLocator[0].
		Assert.Contains("shown: FondPencil4", Key("Book2"));
		Assert.Equal(5, editor.activeButton);
		Assert.Equal(editor.numiLocator[1], editor.cursor.GetComponent<tk2dSprite>().spriteId);
		Assert.Contains("shown: FondEraser1", Key("BreakCharm"));
		Assert.Equal(editor.numiLocator[0], editor.cursor.GetComponent<tk2dSprite>().spriteId);
		// Switching from one eraser to the other hides the previous highlight; button 6 is the 2x2
		// eraser.
		string o = Key("InstaPotion");
		Assert.Contains("shown: FondEraser4", o);
		Assert.Contains("hidden: FondEraser1", o);
		Assert.Equal(6, editor.activeButton);
		Assert.Contains("shown: FondMob", Key("Book3"));
		Assert.Contains("shown: FondItem", Key("EatChicken"));
		// Book1 goes back to the single pencil, hides the item highlight left by EatChicken and
		// resets tileToDraw to 1.
		o = Key("Book1");
		Assert.Contains("shown: FondPencil1", o);
		Assert.Contains("hidden: FondItem", o);
		Assert.Equal(1, editor.tileToDraw);
	}

	[Fact]
	public void MobAndItemBrushesChange()
	{
		// After Book3 the mob type starts at 0, so two Rights give type 2; the repeated Down and
		// Left show that levels stop at 1 and item numbers stop at 0.
		Key("Book3");
		Key("Right");
		Assert.Contains("text: cursor: MOB 2 LEVEL 1", Key("Right"));
		Assert.Contains("MOB 2 LEVEL 2", Key("Up"));
		Assert.Contains("MOB 2 LEVEL 1", Key("Down"));
		Assert.Contains("MOB 2 LEVEL 1", Key("Down"));
		Assert.Contains("MOB 1 LEVEL 1", Key("Left"));
		Click(5, 5);
		// The placed code carries the brush's type and level, with a last field of 0.
		Assert.Equal("MOB-1-1-0", LevelData.dataObjectsLayer[5, 5]);
		Key("EatChicken");
		Assert.Contains("text: cursor: ITEM 1", Key("Right"));
		Assert.Contains("ITEM 0", Key("Left"));
		Assert.Contains("ITEM 0", Key("Left"));
	}

	[Fact]
	public void KeyHeldFromTheLastFrameIsNotTakenTwice()
	{
		Key("Book3");
		// The same key again in the next run, with no empty run between, prints nothing; after the
		// empty run the next press counts again.
		Assert.Contains("MOB 1 LEVEL 1", host.Run("Right"));
		Assert.Equal("", host.Run("Right"));
		host.Run("");
		Assert.Contains("MOB 2 LEVEL 1", Key("Right"));
	}

	[Fact]
	public void RandomizeMarksEveryMobAndItem()
	{
		Key("Book3");
		Click(5, 5);
		Key("EatChicken");
		Click(6, 5);
		Key("Randomize");
		// Randomize sets the last field of every mob and item code to 1 and leaves the player's
		// code as it was.
		Assert.Equal("MOB-0-1-1", LevelData.dataObjectsLayer[5, 5]);
		Assert.Equal("ITEM-0-0-1", LevelData.dataObjectsLayer[6, 5]);
		Assert.Equal("PLAYER-0-1-0", LevelData.dataObjectsLayer[20, 15]);
	}

	[Fact]
	public void EachBrushPaintsItsKindAndRedrawsTheNeighbours()
	{
		Assert.Contains("sound: Draw", Click(3, 3));
		Click(4, 3);
		// The sprite id is a sum over painted neighbours; the values here and in
		// TwoByTwoPencilPaintsABlock give 1 for y+1, 2 for x+1, 4 for y-1 and 8 for x-1, so 3, 3
		// beside 4, 3 is 2 and 4, 3 is 8.
		Assert.Equal(2, GameObject.Find("Tile_3_3").GetComponent<tk2dSprite>().spriteId);
		Assert.Equal(8, GameObject.Find("Tile_4_3").GetComponent<tk2dSprite>().spriteId);
		// DrawTile1 with 2 or 3 lays a wall code in the objects layer and special 1 or 2; with 4
		// it lays special 3 and leaves the object empty.
		host.Run("call DrawTile1 2");
		Click(3, 6);
		host.Run("call DrawTile1 3");
		Click(4, 6);
		host.Run("call DrawTile1 4");
		Click(5, 6);
		Assert.Equal("WALL-1-0-0", LevelData.dataObjectsLayer[3, 6]);
		Assert.Equal(1, LevelData.dataSpecialTilesLayer[3, 6]);
		Assert.Equal("WALL-2-0-0", LevelData.dataObjectsLayer[4, 6]);
		Assert.Equal(2, LevelData.dataSpecialTilesLayer[4, 6]);
		Assert.Equal(3, LevelData.dataSpecialTilesLayer[5, 6]);
		Assert.Equal("0-0-0-1", LevelData.dataObjectsLayer[5, 6]);
		// A wall kind is refused where the cell is taken; the special is laid under an object.
		host.Run("call DrawTile1 2");
		Assert.DoesNotContain("Draw", Click(5, 6));
		Assert.DoesNotContain("Draw", Click(3, 3));
		host.Run("call DrawTile1 4");
		Click(20, 15);
		Assert.Equal(3, LevelData.dataSpecialTilesLayer[20, 15]);
	}

	[Fact]
	public void TwoByTwoPencilPaintsABlock()
	{
		Key("Book2");
		Click(8, 8);
		Assert.True(LevelData.dataTilesLayer[8, 8] && LevelData.dataTilesLayer[9, 8] && LevelData.dataTilesLayer[8, 9] && LevelData.dataTilesLayer[9, 9]);
		// 8, 8 sees 9, 8 (2) and 8, 9 (1); 9, 9 sees 8, 9 (8) and 9, 8 (4).
		Assert.Equal(1 + 2, GameObject.Find("Tile_8_8").GetComponent<tk2dSprite>().spriteId);
		Assert.Equal(4 + 8, GameObject.Find("Tile_9_9").GetComponent<tk2dSprite>().spriteId);
		host.Run("call DrawTile4 3");
		// A 2x2 block at 19, 14 reaches 20, 15, but the player's cell is skipped: its special
		// stays 0 and its code is kept.
		Click(19, 14);
		Assert.Equal(2, LevelData.dataSpecialTilesLayer[19, 14]);
		Assert.Equal("PLAYER-0-1-0", LevelData.dataObjectsLayer[20, 15]);
		Assert.Equal(0, LevelData.dataSpecialTilesLayer[20, 15]);
	}

	[Fact]
	public void ObjectsArePlacedToggledAndMoved()
	{
		Key("Book3");
		Click(5, 5);
		Key("EatChicken");
		Key("Right");
		Click(6, 5);
		Assert.Equal("ITEM-1-0-0", LevelData.dataObjectsLayer[6, 5]);
		Assert.Equal("MOB-0-1-0", LevelData.dataObjectsLayer[5, 5]);
		// A second click with the same item brush on the same object flips its last field to 1
		// instead of placing it again.
		Click(6, 5);
		Assert.Equal("ITEM-1-0-1", LevelData.dataObjectsLayer[6, 5]);
		LevelData.dataObjectsLayer[7, 5] = "ITEM-11-0-0";
		// A cell holding a different item code refuses the brush with NotGood.
		Assert.Contains("sound: NotGood", Click(7, 5));
		// In move mode the first click picks up the object and half-fades it; the second drops it
		// on the target, empties the source cell and removes its scene object.
		host.Run("call ToggleMoveMode");
		Click(5, 5);
		Assert.True(GlobalData.moveState);
		Assert.Equal(0.5f, GameObject.Find("Obj_5_5").GetComponent<tk2dSprite>().color.a);
		Click(5, 9);
		Assert.False(GlobalData.moveState);
		Assert.Equal("0-0-0-1", LevelData.dataObjectsLayer[5, 5]);
		Assert.Equal("MOB-0-1-0", LevelData.dataObjectsLayer[5, 9]);
		Assert.Null(GameObject.Find("Obj_5_5"));
		Assert.Equal(Color.white, editor.cursor.GetComponent<tk2dSprite>().color);
		// Cancelled by a click on its own cell.
		Click(6, 5);
		Click(6, 5);
		Assert.False(GlobalData.moveState);
		// Cancelling clears toMove, restores full alpha and leaves the last field as it was, so
		// the pick-up click does not toggle.
		Assert.True(editor.toMove == null);
		Assert.Equal("ITEM-1-0-1", LevelData.dataObjectsLayer[6, 5]);
		Assert.Equal(1f, GameObject.Find("Obj_6_5").GetComponent<tk2dSprite>().color.a);
	}

	[Fact]
	public void EraserRemovesObjectTileAndWallButNotThePlayer()
	{
		Click(3, 3);
		host.Run("call DrawTile1 3");
		Click(4, 4);
		Key("Book3");
		Click(5, 5);
		Key("BreakCharm");
		// Erasing an object sounds Trash, and erasing a tile sounds Erase.
		Assert.Contains("sound: Trash", Click(5, 5));
		Assert.Contains("sound: Erase", Click(3, 3));
		Assert.Null(GameObject.Find("Tile_3_3"));
		Click(4, 4);
		Assert.Equal("0-0-0-1", LevelData.dataObjectsLayer[4, 4]);
		// A wall is cleared from both the objects layer and the specials layer, and its Wall2
		// object is removed.
		Assert.Equal(0, LevelData.dataSpecialTilesLayer[4, 4]);
		Assert.Null(GameObject.Find("Wall2_4_4"));
		Click(20, 15);
		Assert.Equal("PLAYER-0-1-0", LevelData.dataObjectsLayer[20, 15]);
	}

	[Fact]
	public void ErasingASpecialTileUnderThePlayerKeepsTheStart()
	{
		// Special 3 is laid under the player and then erased: the special goes, but the player
		// code stays.
		host.Run("call DrawTile1 4");
		Click(20, 15);
		Key("BreakCharm");
		Click(20, 15);
		Assert.Equal(0, LevelData.dataSpecialTilesLayer[20, 15]);
		Assert.Equal("PLAYER-0-1-0", LevelData.dataObjectsLayer[20, 15]);
	}

	[Fact]
	public void TwoByTwoEraserClearsABlock()
	{
		Key("Book2");
		Click(8, 8);
		Key("Book3");
		Click(19, 15);
		Key("InstaPotion");
		Click(8, 8);
		Assert.False(LevelData.dataTilesLayer[8, 8] || LevelData.dataTilesLayer[9, 8] || LevelData.dataTilesLayer[8, 9] || LevelData.dataTilesLayer[9, 9]);
		// The block at 19, 14 covers 19..20 by 14..15, so it removes the mob at 19, 15 but not the
		// player at 20, 15.
		Click(19, 14);
		Assert.Equal("0-0-0-1", LevelData.dataObjectsLayer[19, 15]);
		Assert.Equal("PLAYER-0-1-0", LevelData.dataObjectsLayer[20, 15]);
	}

	[Fact]
	public void CursorStaysOnTheBoard()
	{
		// With the view pushed far off the board, the cursor is clamped to column 0 and the last
		// row.
		host.Run("mouse 0 0");
		GlobalData.BasePosX = -500;
		GlobalData.BasePosY = 5000;
		host.Run("");
		Assert.Equal(0, editor.boardX);
		Assert.Equal(GlobalData.ROWS - 1, editor.boardY);
		// The 2x2 pencil also covers y+1, so the clamp drops to ROWS-2 to keep the block on the
		// board.
		Key("Book2");
		host.Run("");
		Assert.Equal(GlobalData.ROWS - 2, editor.boardY);
	}

	[Fact]
	public void ClicksOnTheToolPanelsAreIgnored()
	{
		// A click 100 pixels from the right edge lands on the tool panel, and the board printout
		// holds no '#' afterwards.
		host.Run("mouse " + (Screen.width - 100) + " 300");
		host.Run("Fire1");
		host.Run("");
		Assert.DoesNotContain("#", host.Board());
	}

	[Fact]
	public void CancelGoesBackToTheIntro()
	{
		// Cancel leaves the editor for the Intro scene.
		Assert.Contains("scene: Intro", host.Run("Cancel"));
	}
}
