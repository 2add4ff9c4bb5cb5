/*
 * Runs a grid-based level editor one frame at a time. Update first reads the keyboard through
 * KeysTest, which handles zoom, camera panning, centering, save and load, help, brush stepping and
 * tool switching. It then hands the mouse to the tool chosen by activeButton: 1 and 5 draw one
 * cell or a 2x2 block, 2 and 6 erase them, and 3 and 4 place mobs and items. Edits are written
 * into the three LevelData grids: the tile flags, the special values and the dash-separated object
 * codes, where "0-0-0-1" marks an empty cell. Sprites are then rebuilt around the edited cell and
 * found again by their names. detectLocation must run before any grid access because it sets and
 * clamps boardX and boardY, and the cantHitKey and cantClick coroutine flags make a held key or
 * button act once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using SimpleJSON;
// Gestion du clavier, de la souris, du quadrillage, du level editor ...

public partial class EditorManager : MonoBehaviour
{
	/// <summary>
	/// Reads input as a single else-if chain, so at most one of zoom, centering, save or load,
	/// help, panning, brush stepping or tool switching runs per frame, while Cancel is tested apart
	/// from the chain. Zoom steps between state 0 (factor 1, 64 pixels per cell), state 1 (0.75,
	/// 48) and state 2 (0.5, 32), and ChangeRatio keeps detectLocation's cell size in step with it.
	/// Most keys start WaitForKeyUp so a held key fires once, but zoom and panning start none and
	/// repeat every frame while held.
	/// </summary>
	void KeysTest()
	{
		AlignedCamera localcam = camSprite.GetComponentInChildren(typeof(AlignedCamera)) as AlignedCamera;
		// Local copies of the view's corner; each pan step changes the copy and writes it back to
		// GlobalData in the same statement, so both stay equal.
		float safeCamPosX = GlobalData.BasePosX;
		float safeCamPosY = GlobalData.BasePosY;
		// One cell is 64 world units, so each pan step moves the view by exactly one cell.
		xFactor = 64.0f;

		// xMod becomes 256 once the corner lies more than half a screen left of the origin; with a
		// 1024 pixel wide screen, BasePosX -600 gives 600 > 512, so 256.
		if (-safeCamPosX > Screen.width / 2) xMod = 256 ; else xMod = 0;
		if (-safeCamPosY > Screen.height / 2) yMod = 256 ; else yMod = 0;

	    // Board extent in world units, used as the upper pan limit minus 192; with 100 columns
	    // this is 6400, so leftward panning stops once BasePosX reaches 6208.
	    float maxSizeX = GlobalData.COLUMNS * 64;
	    float maxSizeY = GlobalData.ROWS * 64;

        //ZOOM
	    if ((Input.GetAxis ("Mouse ScrollWheel") < 0 || Input.GetButton ("ZoomMinus")) && GlobalData.zoomState == 1) {TCAM.GetComponent<tk2dCamera>().ZoomFactor = 0.5f;GlobalData.zoomState = 2;CenterCamera(boardX,boardY);ChangeRatio(32);}
        else if ((Input.GetAxis ("Mouse ScrollWheel") < 0 || Input.GetButton ("ZoomMinus")) && GlobalData.zoomState == 0) {TCAM.GetComponent<tk2dCamera>().ZoomFactor = 0.75f;GlobalData.zoomState = 1;CenterCamera(boardX,boardY);ChangeRatio(48);}
        else if ((Input.GetAxis ("Mouse ScrollWheel") > 0 || Input.GetButton ("ZoomPlus")) && GlobalData.zoomState == 2) {TCAM.GetComponent<tk2dCamera>().ZoomFactor = 0.75f;GlobalData.zoomState = 1;CenterCamera(boardX,boardY);ChangeRatio(48);}
        else if ((Input.GetAxis ("Mouse ScrollWheel") > 0 || Input.GetButton ("ZoomPlus")) && GlobalData.zoomState == 1) {TCAM.GetComponent<tk2dCamera>().ZoomFactor = 1.0f ;GlobalData.zoomState = 0;CenterCamera(boardX,boardY);ChangeRatio(64);}

	    //CAMERA - CENTRAGE + MOUVEMENTS - FLECHES DIRECTIONNELLES
		else if (Input.GetButton ("CenterCamera")) { CenterCamera(GlobalData.COLUMNS / 2,GlobalData.ROWS / 2); StartCoroutine(WaitForKeyUp ("CenterCamera"));}
		else if (Input.GetButton ("SavePoint") && !cantHitKey) {SaveMenu(21);StartCoroutine(WaitForKeyUp ("SavePoint"));}
		else if (Input.GetButton ("LoadPoint") && !cantHitKey) {SaveMenu(22);StartCoroutine(WaitForKeyUp ("LoadPoint"));}
		else if (Input.GetButton ("Help") && !cantHitKey) {Help();StartCoroutine(WaitForKeyUp ("Help"));}

	    else if ((Input.GetButton ("Fire3") || Input.GetButton ("PanCamera")) & !cantHitKey )
	    {
		    // A positive Horizontal axis lowers BasePosX, while -BasePosX stays below Screen.width
		    // * xscale - 128; with width 1024 and xscale 1, steps of 64 from 0 stop at -896.
		    if (Input.GetAxis ("Horizontal") > 0 && -safeCamPosX < (Screen.width * xscale) - 128)
		    {
			    GlobalData.BasePosX = safeCamPosX -= xFactor;
			    // Every camera target keeps z at -10, the same depth CenterCamera uses.
			    newCamPosition = new Vector3(GlobalData.BasePosX, GlobalData.BasePosY, -10);
			    // Each step starts its own tween from the camera's current position toward the new
			    // corner.
			    StartCoroutine (MoveToPosition(newCamPosition, smoothMove));
		    }
		    // A negative Horizontal axis raises BasePosX, bounded by the board width less 192.
		    if (Input.GetAxis ("Horizontal") < 0 && safeCamPosX < (maxSizeX - 192))
		    {
			    GlobalData.BasePosX = safeCamPosX += xFactor;
			    newCamPosition = new Vector3(GlobalData.BasePosX, GlobalData.BasePosY, -10);
			    StartCoroutine (MoveToPosition(newCamPosition, smoothMove));
		    }

		    // The vertical axis mirrors the horizontal rules, using Screen.height for the lower
		    // bound.
		    if (Input.GetAxis ("Vertical") > 0 && -safeCamPosY < (Screen.height * xscale) - 128)
		    {
			    GlobalData.BasePosY = safeCamPosY -= xFactor;
			    newCamPosition = new Vector3(GlobalData.BasePosX, GlobalData.BasePosY, -10);
			    StartCoroutine (MoveToPosition(newCamPosition, smoothMove));
		    }
		    // Downward on the axis raises BasePosY up to the board height less 192.
		    if (Input.GetAxis ("Vertical") < 0 && safeCamPosY < (maxSizeY - 192))
		    {
			    GlobalData.BasePosY = safeCamPosY += xFactor;
			    newCamPosition = new Vector3(GlobalData.BasePosX, GlobalData.BasePosY, -10);
			    StartCoroutine (MoveToPosition(newCamPosition, smoothMove));
		    }
	    }

	    else if (Input.GetButton ("PanRight") & !cantHitKey)
	    {
		    // The single-key pans move one cell per frame while held, using the same shared corner
		    // and tween as the Fire3 panning.
		    GlobalData.BasePosX = safeCamPosX -= xFactor;
		    newCamPosition = new Vector3(GlobalData.BasePosX, GlobalData.BasePosY, -10);
		    StartCoroutine (MoveToPosition(newCamPosition, smoothMove));
	    }
	    else if (Input.GetButton ("PanLeft") & !cantHitKey)
	    {
		    GlobalData.BasePosX = safeCamPosX += xFactor;
		    newCamPosition = new Vector3(GlobalData.BasePosX, GlobalData.BasePosY, -10);
		    StartCoroutine (MoveToPosition(newCamPosition, smoothMove));
	    }
	    else if (Input.GetButton ("PanUp") & !cantHitKey)
	    {
		    GlobalData.BasePosY = safeCamPosY -= xFactor;
		    newCamPosition = new Vector3(GlobalData.BasePosX, GlobalData.BasePosY, -10);
		    StartCoroutine (MoveToPosition(newCamPosition, smoothMove));
	    }
	    else if (Input.GetButton ("PanDown") & !cantHitKey)
	    {
		    GlobalData.BasePosY = safeCamPosY += xFactor;
		    newCamPosition = new Vector3(GlobalData.BasePosX, GlobalData.BasePosY, -10);
		    StartCoroutine (MoveToPosition(newCamPosition, smoothMove));
	    }

	    //MOBS ET OBJETS - HAUT / BAS / GAUCHE / DROITE
		else if (Input.GetButton ("Right") && activeButton == 3 && !cantHitKey) {MobUp();StartCoroutine(WaitForKeyUp ("Right"));}
	    else if (Input.GetButton ("Left") && activeButton == 3 && !cantHitKey) {MobDown();StartCoroutine(WaitForKeyUp ("Left"));}
	    else if (Input.GetButton ("Up") && activeButton == 3 && !cantHitKey) {LevelUp();StartCoroutine(WaitForKeyUp ("Up"));}
	    else if (Input.GetButton ("Down") && activeButton == 3 && !cantHitKey) {LevelDown();StartCoroutine(WaitForKeyUp ("Down"));}
	    else if (Input.GetButton ("Right") && activeButton == 4 && !cantHitKey) {ObjUp();StartCoroutine(WaitForKeyUp ("Right"));}
	    else if (Input.GetButton ("Left") && activeButton == 4 && !cantHitKey) {ObjDown();StartCoroutine(WaitForKeyUp ("Left"));}

	    //OUTILS
	    else if (Input.GetButton ("Book1") && activeButton!=1 && !cantHitKey)
	    {
			// SelectPencil hides every tool panel first, so that only the one shown below stays
			// visible.
			SelectPencil();
			int choice = 0;
			// Finds the 1-based menu slot holding tool 1; with the default menuPencil {1,2,3,4}
			// this gives 1, and if no slot holds it, choice stays 0 and InitSetPencil shows
			// nothing.
			for(int i=0;i<4;i++) {if (menuPencil[i]==1) choice=i+1;}
			InitSetPencil(choice);
		    activeButton=1;
		    // Cursor sprite numiLocator[0] is used by one-cell tools and numiLocator[1] by the 2x2
		    // tools.
		    cursor.GetComponent<tk2dSprite>().spriteId = numiLocator[0];
		    FondPencil1.SetActive(true);
		    // Choosing the tool always resets the brush to 1, the tile brush.
		    DrawTile1(1);tileToDraw=1;
		    // Runs after activeButton is set, because the cursor text it writes depends on the
		    // active tool.
		    InitFondDraw();
		    // Picking any tool closes the help shown on fondNoir.
		    fondNoir.SetActive(false);
		    StartCoroutine(WaitForKeyUp ("Book1"));
	    }
	    else if (Input.GetButton ("Book2") && activeButton!=5 && !cantHitKey)
	    {
			// The 2x2 pencil uses the same steps, looking for the slot that holds tool 2.
			SelectPencil();
			int choice = 0;
			for(int i=0;i<4;i++) {if (menuPencil[i]==2) choice=i+1;}
			InitSetPencil(choice);
		    activeButton=5;
		    cursor.GetComponent<tk2dSprite>().spriteId = numiLocator[1];
		    FondPencil4.SetActive(true);
		    // DrawTile4 stores the brush and sets the 2x2 panel's sprite to the same id.
		    DrawTile4(1);tileToDraw=1;
		    InitFondDraw();
		    fondNoir.SetActive(false);
		    StartCoroutine(WaitForKeyUp ("Book2"));
	    }

		else if (Input.GetButton ("BreakCharm") && activeButton!=2 && !cantHitKey)
	    {
			// The eraser search runs over the two menuEraser slots instead of the four pencil
			// slots.
			SelectEraser();
			int choice = 0;
			for(int i=0;i<2;i++) {if (menuEraser[i]==1) choice=i+1;}
			InitSetEraser(choice);
		    activeButton=2;
		    cursor.GetComponent<tk2dSprite>().spriteId = numiLocator[0];
		    FondEraser1.SetActive(true);
		    fondNoir.SetActive(false);
		    StartCoroutine(WaitForKeyUp ("BreakCharm"));
	    }
	    else if (Input.GetButton ("InstaPotion") && activeButton!=6 && !cantHitKey)
	    {
			// The 2x2 eraser selects the slot holding eraser tool 2 and shows the cursor sprite
			// for two cells.
			SelectEraser();
			int choice = 0;
			for(int i=0;i<2;i++) {if (menuEraser[i]==2) choice=i+1;}
			InitSetEraser(choice);
		    activeButton=6;
		    cursor.GetComponent<tk2dSprite>().spriteId = numiLocator[1];
		    FondEraser4.SetActive(true);
		    fondNoir.SetActive(false);
		    StartCoroutine(WaitForKeyUp ("InstaPotion"));
	    }

	    else if (Input.GetButton ("Book3") && activeButton!=3 && !cantHitKey)
	    {
			// The mob tool keeps tileToDraw unchanged; its brush is mobType and mobLevel, which
			// are stepped with the arrow keys while activeButton is 3.
			SelectPencil();
			int choice = 0;
			for(int i=0;i<4;i++) {if (menuPencil[i]==3) choice=i+1;}
			InitSetPencil(choice);
		    activeButton=3;
		    cursor.GetComponent<tk2dSprite>().spriteId = numiLocator[0];
		    FondMob.SetActive(true);
		    // Now that activeButton is 3, the cursor text shows the mob brush.
		    InitFondDraw();
		    fondNoir.SetActive(false);
		    StartCoroutine(WaitForKeyUp ("Book3"));
	    }
	    else if (Input.GetButton ("EatChicken") && activeButton!=4 && !cantHitKey)
	    {
			// The item tool's brush is itemType, stepped with Right and Left while activeButton is
			// 4.
			SelectPencil();
			int choice = 0;
			for(int i=0;i<4;i++) {if (menuPencil[i]==4) choice=i+1;}
			InitSetPencil(choice);
		    activeButton=4;
		    cursor.GetComponent<tk2dSprite>().spriteId = numiLocator[0];
		    FondItem.SetActive(true);
		    InitFondDraw();
		    fondNoir.SetActive(false);
		    StartCoroutine(WaitForKeyUp ("EatChicken"));
	    }
	    else if (Input.GetButton ("Randomize") && activeButton!=5 && !cantHitKey)
	    {
		    // Marks every mob and item on the board as random in a single press.
		    Randomize();
		    StartCoroutine(WaitForKeyUp ("Randomize"));
	    }

	    //RETOUR A L'ECRAN DE DEPART
	    if (Input.GetButton ("Cancel")) {ChangeRatio(64);SceneManager.LoadScene("Intro");}
	}

	/// <summary>
	/// Handles a Fire1 press inside the board area, tried in order: draw the brush on a cell with
	/// no tile and no object; lay special 3 under an occupied cell; pick up an object (move mode)
	/// or flip its random flag; drop a carried object on an empty cell; or cancel a move by
	/// clicking its origin. It also serves as the fallback for the mob and item tools.
	/// </summary>
	void DrawTiles() //Verifie si le tile est dessiné, si il n'y a pas de tile déjà , etc...
    {
		// Sets boardX and boardY before any grid index below is read.
		detectLocation();

		// The mouse must be left of dontGoX and between dontGoY2 and dontGoY in pixels; Start sets
		// these so that on a 1024x768 screen only x < 864 and 64 < y < 704 count.
		if (Input.GetButton("Fire1") & Input.mousePosition.x < dontGoX & Input.mousePosition.y < dontGoY & Input.mousePosition.y > dontGoY2) {

            // Drawing is blocked while GlobalData.questionAsk is set or a move is under way, and
            // this branch ignores cantClick, so dragging with the button held keeps drawing cell
            // after cell.
            if (!LevelData.dataTilesLayer [boardX,boardY] & LevelData.dataObjectsLayer [boardX,boardY] == "0-0-0-1" & !GlobalData.questionAsk && !GlobalData.moveState)
			{
				// After the tile flag is set, the 3x3 block is erased and redrawn so each
				// neighbour picks a new sprite that joins this cell.
				if (tileToDraw == 1) {LevelData.dataTilesLayer [boardX, boardY] = true; AudioController.Play("Draw"); EraseQuadTiles (boardX, boardY); DrawQuadTiles (boardX, boardY); StartCoroutine ("WaitForButtonUp");}
				else if (tileToDraw == 2 & LevelData.dataSpecialTilesLayer [boardX, boardY] != 3) {LevelData.dataObjectsLayer [boardX, boardY] = "WALL-1-0-0"; LevelData.dataSpecialTilesLayer [boardX, boardY] = 1; AudioController.Play("Draw"); EraseQuadWalls (boardX, boardY, 1); DrawQuadWalls (boardX, boardY, 1); StartCoroutine ("WaitForButtonUp");}
				else if (tileToDraw == 3 & LevelData.dataSpecialTilesLayer [boardX, boardY] != 3) {LevelData.dataObjectsLayer [boardX, boardY] = "WALL-2-0-0"; LevelData.dataSpecialTilesLayer [boardX, boardY] = 2; AudioController.Play("Draw"); EraseQuadWalls (boardX, boardY, 2); DrawQuadWalls (boardX, boardY, 2); StartCoroutine ("WaitForButtonUp");}
				else if (tileToDraw == 4) {LevelData.dataSpecialTilesLayer [boardX, boardY] = 3; AudioController.Play("Draw"); EraseQuadWalls (boardX, boardY, 3); DrawQuadWalls (boardX, boardY, 3); StartCoroutine ("WaitForButtonUp");}
			}
			else if (LevelData.dataSpecialTilesLayer [boardX, boardY] == 0 & !GlobalData.questionAsk && !GlobalData.moveState && tileToDraw == 4)
			{
				// Brush 4 can still lay special 3 under an occupied cell (for example the player's
				// start) when that cell has no special value yet.
				LevelData.dataSpecialTilesLayer [boardX, boardY] = 3; AudioController.Play("Draw"); EraseQuadWalls (boardX, boardY, 3); DrawQuadWalls (boardX, boardY, 3); StartCoroutine ("WaitForButtonUp");
			}
            else if (!LevelData.dataTilesLayer [boardX, boardY] & (LevelData.dataSpecialTilesLayer [boardX, boardY] == 0 || LevelData.dataSpecialTilesLayer [boardX, boardY] == 3) & LevelData.dataObjectsLayer [boardX, boardY] != "0-0-0-1" & !GlobalData.moveState & !cantClick & !GlobalData.questionAsk & deplaceMode)
			{
				// Move mode, first click: DetectItem records the code and cell, and StartMoveItem
				// spawns a copy that follows the cursor. The cantClick test keeps the press that
				// placed or dropped an object from also picking it up.
				DetectItem (boardX, boardY);GlobalData.moveState = true;StartMoveItem(); StartCoroutine ("WaitForButtonUp");
			}
			else if (!LevelData.dataTilesLayer [boardX, boardY] & (LevelData.dataSpecialTilesLayer [boardX, boardY] == 0 || LevelData.dataSpecialTilesLayer [boardX, boardY] == 3) & LevelData.dataObjectsLayer [boardX, boardY] != "0-0-0-1" & !GlobalData.moveState & !cantClick & !GlobalData.questionAsk & !deplaceMode)
			{
				// Outside move mode, items with a type above 10 are refused with the NotGood
				// sound; any other object flips its random flag.
				DetectItem (boardX, boardY);
				if (detectedCat=="ITEM" && detectedType>10) AudioController.Play("NotGood"); else ToggleRandom();
			}
			else if (!LevelData.dataTilesLayer [boardX, boardY] & (LevelData.dataSpecialTilesLayer [boardX, boardY] == 0 || LevelData.dataSpecialTilesLayer [boardX, boardY] == 3 || LevelData.dataSpecialTilesLayer [boardX, boardY] == 3)& LevelData.dataObjectsLayer [boardX, boardY] == "0-0-0-1" && GlobalData.moveState && !cantClick && !GlobalData.questionAsk)
			{
				// Drop: the target must be empty; DeplaceItem moves the code and redraws the icon,
				// then the move state and cursor colour are reset.
				DeplaceItem();GlobalData.moveState=false;cursor.GetComponent<tk2dSprite>().color = activeColor;StartCoroutine ("WaitForButtonUp");
			}
			else if (!LevelData.dataTilesLayer [boardX, boardY] & (LevelData.dataSpecialTilesLayer [boardX, boardY] == 0 || LevelData.dataSpecialTilesLayer [boardX, boardY] == 3) & boardX==detectedBoardX & boardY==detectedBoardY && GlobalData.moveState && !cantClick && !GlobalData.questionAsk)
			{
				// Clicking the origin cell, which is not empty and so fails the drop test, cancels
				// the move: the icon is redrawn at full alpha and the carried copy destroyed.
				RestoreIconState();Destroy (toMove);GlobalData.moveState = false;StartCoroutine ("WaitForButtonUp");
			}
		}
	}

	/// <summary>
	/// Applies the first two DrawTiles rules to the cell and to its neighbours to the right, above
	/// and diagonally; it has no move or random handling. detectLocation clamps boardX to COLUMNS -
	/// 2 for this tool, so boardX + 1 always indexes inside the grid. The +2 tests then skip the
	/// outer column and row at that last position: with 50 columns, boardX 48 skips x 49.
	/// </summary>
	void DrawTiles4() //DrawTiles mais en 2X2
	{
        // Uses the 2x2 margin, so boardX and boardY are clamped one cell further in than for
        // single-cell tools.
        detectLocation();

        if (Input.GetButton("Fire1") & Input.mousePosition.x < dontGoX & Input.mousePosition.y < dontGoY & Input.mousePosition.y > dontGoY2)
	    {
		    //BROUILLON POUR DESSIN EN 2X2
		    if (!LevelData.dataTilesLayer [boardX,boardY] && LevelData.dataObjectsLayer [boardX,boardY] == "0-0-0-1" && !GlobalData.questionAsk && !GlobalData.moveState)
		    {
			    if (tileToDraw==1) {LevelData.dataTilesLayer [boardX,boardY] = true; AudioController.Play("Draw"); EraseQuadTiles(boardX,boardY); DrawQuadTiles(boardX,boardY); StartCoroutine ("WaitForButtonUp");}
			    else if (tileToDraw==2 & LevelData.dataSpecialTilesLayer[boardX,boardY]!=3) {LevelData.dataObjectsLayer [boardX,boardY] = "WALL-1-0-0"; LevelData.dataSpecialTilesLayer[boardX,boardY] = 1; AudioController.Play("Draw"); EraseQuadWalls(boardX,boardY,1); DrawQuadWalls(boardX,boardY,1); StartCoroutine ("WaitForButtonUp");}
			    else if (tileToDraw==3 & LevelData.dataSpecialTilesLayer[boardX,boardY]!=3) {LevelData.dataObjectsLayer [boardX,boardY] = "WALL-2-0-0"; LevelData.dataSpecialTilesLayer[boardX,boardY] = 2; AudioController.Play("Draw"); EraseQuadWalls(boardX,boardY,2); DrawQuadWalls(boardX,boardY,2); StartCoroutine ("WaitForButtonUp");}
			    else if (tileToDraw==4) {LevelData.dataSpecialTilesLayer[boardX,boardY] = 3; AudioController.Play("Draw"); EraseQuadWalls(boardX,boardY,3); DrawQuadWalls(boardX,boardY,3); StartCoroutine ("WaitForButtonUp");}
		    }
		    else if (LevelData.dataSpecialTilesLayer[boardX,boardY]==0 & !GlobalData.questionAsk && !GlobalData.moveState && tileToDraw==4)
		    {
			    LevelData.dataSpecialTilesLayer[boardX,boardY] = 3; AudioController.Play("Draw"); EraseQuadWalls(boardX,boardY,3); DrawQuadWalls(boardX,boardY,3); StartCoroutine ("WaitForButtonUp");
		    }

            // The grid is read before the bound test, which is only in range because of the clamp
            // in detectLocation.
            if (!LevelData.dataTilesLayer[boardX+1, boardY] && LevelData.dataObjectsLayer[boardX+1, boardY] == "0-0-0-1" && !GlobalData.questionAsk && !GlobalData.moveState && boardX+2 < GlobalData.COLUMNS)
            {
                // Neighbour tile draws start no WaitForButtonUp of their own; the call after the
                // block covers them.
                if (tileToDraw == 1) { LevelData.dataTilesLayer[boardX+1, boardY] = true; AudioController.Play("Draw"); EraseQuadTiles(boardX+1, boardY); DrawQuadTiles(boardX+1, boardY);}
                else if (tileToDraw == 2 & LevelData.dataSpecialTilesLayer[boardX+1, boardY] != 3) { LevelData.dataObjectsLayer[boardX+1, boardY] = "WALL-1-0-0"; LevelData.dataSpecialTilesLayer[boardX+1, boardY] = 1; AudioController.Play("Draw"); EraseQuadWalls(boardX+1, boardY, 1); DrawQuadWalls(boardX+1, boardY, 1); StartCoroutine ("WaitForButtonUp");}
                else if (tileToDraw == 3 & LevelData.dataSpecialTilesLayer[boardX+1, boardY] != 3) { LevelData.dataObjectsLayer[boardX+1, boardY] = "WALL-2-0-0"; LevelData.dataSpecialTilesLayer[boardX+1, boardY] = 2; AudioController.Play("Draw"); EraseQuadWalls(boardX+1, boardY, 2); DrawQuadWalls(boardX+1, boardY, 2); StartCoroutine ("WaitForButtonUp");}
                else if (tileToDraw == 4) { LevelData.dataSpecialTilesLayer[boardX+1, boardY] = 3; AudioController.Play("Draw"); EraseQuadWalls(boardX+1, boardY, 3); DrawQuadWalls(boardX+1, boardY, 3); StartCoroutine ("WaitForButtonUp");}
            }
            else if (LevelData.dataSpecialTilesLayer[boardX+1, boardY]==0 & !GlobalData.questionAsk && !GlobalData.moveState && tileToDraw==4 && boardX+2 < GlobalData.COLUMNS)
            {
                LevelData.dataSpecialTilesLayer[boardX+1, boardY] = 3; AudioController.Play("Draw"); EraseQuadWalls(boardX+1, boardY, 3); DrawQuadWalls(boardX+1, boardY, 3); StartCoroutine ("WaitForButtonUp");
            }

            if (!LevelData.dataTilesLayer[boardX, boardY+1] && LevelData.dataObjectsLayer[boardX, boardY+1] == "0-0-0-1" && !GlobalData.questionAsk && !GlobalData.moveState && boardY+2 < GlobalData.ROWS)
            {
                if (tileToDraw == 1) { LevelData.dataTilesLayer[boardX, boardY+1] = true; AudioController.Play("Draw"); EraseQuadTiles(boardX, boardY+1); DrawQuadTiles(boardX, boardY+1);}
                else if (tileToDraw == 2 & LevelData.dataSpecialTilesLayer[boardX, boardY+1] != 3) { LevelData.dataObjectsLayer[boardX, boardY+1] = "WALL-1-0-0"; LevelData.dataSpecialTilesLayer[boardX, boardY+1] = 1; AudioController.Play("Draw"); EraseQuadWalls(boardX, boardY+1, 1); DrawQuadWalls(boardX, boardY+1, 1); StartCoroutine ("WaitForButtonUp");}
                else if (tileToDraw == 3 & LevelData.dataSpecialTilesLayer[boardX, boardY+1] != 3) { LevelData.dataObjectsLayer[boardX, boardY+1] = "WALL-2-0-0"; LevelData.dataSpecialTilesLayer[boardX, boardY+1] = 2; AudioController.Play("Draw"); EraseQuadWalls(boardX, boardY+1, 2); DrawQuadWalls(boardX, boardY+1, 2); StartCoroutine ("WaitForButtonUp");}
                else if (tileToDraw == 4) { LevelData.dataSpecialTilesLayer[boardX, boardY+1] = 3; AudioController.Play("Draw"); EraseQuadWalls(boardX, boardY+1, 3); DrawQuadWalls(boardX, boardY+1, 3); StartCoroutine ("WaitForButtonUp");}
            }
            else if (LevelData.dataSpecialTilesLayer[boardX, boardY+1]==0 & !GlobalData.questionAsk && !GlobalData.moveState && tileToDraw==4 && boardY+2 < GlobalData.ROWS)
            {
                LevelData.dataSpecialTilesLayer[boardX, boardY+1] = 3; AudioController.Play("Draw"); EraseQuadWalls(boardX, boardY+1, 3); DrawQuadWalls(boardX, boardY+1, 3); StartCoroutine ("WaitForButtonUp");
            }

            if (!LevelData.dataTilesLayer[boardX+1, boardY+1] && LevelData.dataObjectsLayer[boardX+1, boardY+1] == "0-0-0-1" && !GlobalData.questionAsk && !GlobalData.moveState && boardY+2 < GlobalData.ROWS && boardX+2 < GlobalData.COLUMNS)
            {
                if (tileToDraw == 1) { LevelData.dataTilesLayer[boardX+1, boardY+1] = true; AudioController.Play("Draw"); EraseQuadTiles(boardX+1, boardY+1); DrawQuadTiles(boardX+1, boardY+1);}
                else if (tileToDraw == 2 & LevelData.dataSpecialTilesLayer[boardX+1, boardY+1] != 3) { LevelData.dataObjectsLayer[boardX+1, boardY+1] = "WALL-1-0-0"; LevelData.dataSpecialTilesLayer[boardX+1, boardY+1] = 1; AudioController.Play("Draw"); EraseQuadWalls(boardX+1, boardY+1, 1); DrawQuadWalls(boardX+1, boardY+1, 1); StartCoroutine ("WaitForButtonUp");}
                else if (tileToDraw == 3 & LevelData.dataSpecialTilesLayer[boardX+1, boardY+1] != 3) { LevelData.dataObjectsLayer[boardX+1, boardY+1] = "WALL-2-0-0"; LevelData.dataSpecialTilesLayer[boardX+1, boardY+1] = 2; AudioController.Play("Draw"); EraseQuadWalls(boardX+1, boardY+1, 2); DrawQuadWalls(boardX+1, boardY+1, 2); StartCoroutine ("WaitForButtonUp");}
                else if (tileToDraw == 4) { LevelData.dataSpecialTilesLayer[boardX+1, boardY+1] = 3; AudioController.Play("Draw"); EraseQuadWalls(boardX+1, boardY+1, 3); DrawQuadWalls(boardX+1, boardY+1, 3); StartCoroutine ("WaitForButtonUp");}
            }
            else if (LevelData.dataSpecialTilesLayer[boardX+1, boardY+1]==0 & !GlobalData.questionAsk && !GlobalData.moveState && tileToDraw==4 && boardY+2 < GlobalData.ROWS && boardX+2 < GlobalData.COLUMNS)
            {
                LevelData.dataSpecialTilesLayer[boardX+1, boardY+1] = 3; AudioController.Play("Draw"); EraseQuadWalls(boardX+1, boardY+1, 3); DrawQuadWalls(boardX+1, boardY+1, 3); StartCoroutine ("WaitForButtonUp");
            }
        }
        // Started every frame this tool runs, click or not; with Fire1 up, the loop ends before
        // its first yield, so cantClick is set and cleared at once.
        StartCoroutine ("WaitForButtonUp");
    }

	/// <summary>
	/// Eraser rules, tried in order. First, an object on a cell with no tile and no wall is
	/// removed, unless it is the player's start. Next, a tile is cleared together with anything on
	/// it. Last, a wall or special value is cleared.
	/// </summary>
	void DestroyTiles() //Si il y a un Tile , si il y a un obj, etc...
	{
		detectLocation();
		// Wall cells carry WALL codes with special 1 or 2, so the special test here leaves them to
		// the last branch.
		if (Input.GetButton ("Fire1") && !LevelData.dataTilesLayer [boardX, boardY] && (LevelData.dataSpecialTilesLayer[boardX, boardY] == 0 || LevelData.dataSpecialTilesLayer[boardX, boardY] == 3) && LevelData.dataObjectsLayer [boardX, boardY] != "0-0-0-1" && LevelData.dataObjectsLayer [boardX, boardY] != "PLAYER-0-1-0" && !GlobalData.questionAsk && Input.mousePosition.x < dontGoX & Input.mousePosition.y < dontGoY & Input.mousePosition.y > dontGoY2) 
		{
			AudioController.Play("Trash");
			// DetectItem records the cell's category and type before DestroyItem empties the code
			// and removes the icon.
			DetectItem (boardX, boardY); DestroyItem (boardX, boardY);
		} 
		else if (Input.GetButton ("Fire1") && LevelData.dataTilesLayer [boardX, boardY] && Input.mousePosition.x < dontGoX & Input.mousePosition.y < dontGoY & Input.mousePosition.y > dontGoY2) {
			// The tile flag is cleared first, so that the redraw gives the neighbours sprites
			// without this cell.
			LevelData.dataTilesLayer [boardX, boardY] = false; AudioController.Play ("Erase"); EraseQuadTiles (boardX, boardY); DrawQuadTiles (boardX, boardY);
			if (LevelData.dataObjectsLayer [boardX, boardY] != "0-0-0-1") {DetectItem (boardX, boardY); DestroyItem (boardX, boardY);}
		}
        else if (Input.GetButton ("Fire1") && LevelData.dataSpecialTilesLayer[boardX, boardY] != 0 && Input.mousePosition.x < dontGoX & Input.mousePosition.y < dontGoY & Input.mousePosition.y > dontGoY2)
        {
            // The old special value is kept before it is reset, because the quad redraw needs the
            // wall kind that was removed. Only the wall kinds 1 and 2 wrote an object; what stands on a
            // special tile (the player's start) stays.
            int extract = LevelData.dataSpecialTilesLayer[boardX, boardY];
            LevelData.dataSpecialTilesLayer [boardX, boardY] = 0; if (extract != 3) LevelData.dataObjectsLayer [boardX, boardY] = "0-0-0-1";
            // Erases and redraws using the removed kind, so the neighbouring walls of that kind
            // lose their joins to this cell.
            AudioController.Play ("Erase"); EraseQuadWalls (boardX, boardY, extract); DrawQuadWalls (boardX, boardY, extract);
        }
	}

	// Les objets de la scène
	public GameObject camSprite, TCAM, cursor, FondPencil1, FondPencil4, FondEraser1, FondEraser4, FondMob, FondItem, fondNoir;

	/// <summary>
	/// Pan step in world units; KeysTest sets it to 64 every frame.
	/// </summary>
	public float xFactor;
	/// <summary>
	/// Each is 0 or 256, set by KeysTest from how far the view's corner lies below zero.
	/// </summary>
	public int xMod, yMod;
	/// <summary>
	/// Multiplies the screen size in the lower pan limits.
	/// </summary>
	public float xscale = 1;
	/// <summary>
	/// Duration in seconds of each camera tween.
	/// </summary>
	public float smoothMove = 0.2f;
	public Vector3 newCamPosition;
	/// <summary>
	/// The cell under the mouse, written only by detectLocation and always clamped inside the grid.
	/// </summary>
	public int boardX, boardY;
	/// <summary>
	/// Tool selector read by Update: 1 and 5 are pencils, 2 and 6 erasers, 3 mobs and 4 items.
	/// </summary>
	public int activeButton;
	/// <summary>
	/// Brush: 1 sets the tile flag, 2 and 3 lay walls of that kind, and 4 lays special 3.
	/// </summary>
	public int tileToDraw = 1;
	/// <summary>
	/// Slot i holds tool menuPencil[i]; tools 1 to 4 show FondPencil1, FondPencil4, FondMob and
	/// FondItem.
	/// </summary>
	public int[] menuPencil = {1,2,3,4};
	/// <summary>
	/// Slot i holds eraser menuEraser[i]; 1 shows FondEraser1 and 2 shows FondEraser4.
	/// </summary>
	public int[] menuEraser = {1,2};
	/// <summary>
	/// Cursor sprite ids: index 0 for one-cell tools, index 1 for the 2x2 tools.
	/// </summary>
	public int[] numiLocator = {0,1};
	// La zone du plateau à l'écran ; les panneaux d'outils sont au-delà.
	public float dontGoX, dontGoY, dontGoY2;
	/// <summary>
	/// cantHitKey and cantClick are held true by the wait coroutines while a key or Fire1 is down;
	/// deplaceMode, flipped by ToggleMoveMode, makes an object click start a move instead of
	/// flipping its random flag.
	/// </summary>
	public bool cantHitKey, cantClick, deplaceMode;
	/// <summary>
	/// Cursor colour restored after a move ends.
	/// </summary>
	public Color activeColor = Color.white;
	/// <summary>
	/// Filled by DetectItem and kept across frames between the pick-up and the drop of a move.
	/// </summary>
	public string detectedCat;
	public int detectedType, detectedBoardX, detectedBoardY;
	/// <summary>
	/// Copy of the moved icon; detectLocation keeps it under the cursor.
	/// </summary>
	[HideInInspector] public GameObject toMove;
	// La taille d'une case à l'écran, et les pinceaux des outils monstre et objet.
	float ratio = 64;
	/// <summary>
	/// Brushes kept in ranges by the step methods: mobType 0 to 5, mobLevel 1 to 20, itemType 0 to
	/// 33.
	/// </summary>
	int mobType = 0, mobLevel = 1, itemType = 0;

	void Start () {
		// Un nouveau niveau : cases vides, le départ du joueur au milieu, la caméra centrée, le crayon choisi.
		LevelData.NewLevel("0-0-0-1");
		// The player's start goes in the middle cell; with 40x30 cells that is 20,15.
		LevelData.dataObjectsLayer[GlobalData.COLUMNS / 2, GlobalData.ROWS / 2] = "PLAYER-0-1-0";
		DrawObject(GlobalData.COLUMNS / 2, GlobalData.ROWS / 2);
		// Keeps 160 pixels on the right and 64 pixels at the top and bottom for the tool panels.
		dontGoX = Screen.width - 160; dontGoY = Screen.height - 64; dontGoY2 = 64;
		GlobalData.zoomState = 0; ChangeRatio(64);
		CenterCamera(GlobalData.COLUMNS / 2, GlobalData.ROWS / 2);
		// Shows the panel of menu slot 1.
		SelectPencil(); InitSetPencil(1);
		activeButton = 1;
		cursor.GetComponent<tk2dSprite>().spriteId = numiLocator[0];
		FondPencil1.SetActive(true);
		DrawTile1(1);
		fondNoir.SetActive(false);
	}

	/// <summary>
	/// KeysTest runs first, so a tool switched this frame already gets this frame's mouse; an
	/// activeButton matching no branch does nothing.
	/// </summary>
	void Update () {
		KeysTest();
		if (activeButton == 1) DrawTiles();
		else if (activeButton == 5) DrawTiles4();
		else if (activeButton == 2) DestroyTiles();
		else if (activeButton == 6) DestroyTiles4();
		else if (activeButton == 3 || activeButton == 4) PlaceObject();
	}

	// Un clic sur une case vide et ouverte pose le monstre ou l'objet du pinceau ; ailleurs, DrawTiles (déplacer, aléatoire).
	void PlaceObject() {
		// Must come first, since every test below indexes the grid with boardX and boardY.
		detectLocation();
		// The test is on the cell under the mouse; anything that is not an empty open cell falls
		// through to DrawTiles.
		if (!LevelData.dataTilesLayer[boardX, boardY] & (LevelData.dataSpecialTilesLayer[boardX, boardY] == 0 || LevelData.dataSpecialTilesLayer[boardX, boardY] == 3) & LevelData.dataObjectsLayer[boardX, boardY] == "0-0-0-1" & !GlobalData.moveState) {
			if (Input.GetButton("Fire1") & Input.mousePosition.x < dontGoX & Input.mousePosition.y < dontGoY & Input.mousePosition.y > dontGoY2 & !cantClick & !GlobalData.questionAsk) {
				// For example mobType 2 and mobLevel 5 give "MOB-2-5-0", and itemType 7 gives
				// "ITEM-7-0-0"; the last field starts at 0, not random.
				LevelData.dataObjectsLayer[boardX, boardY] = activeButton == 3 ? "MOB-"+mobType+"-"+mobLevel+"-0" : "ITEM-"+itemType+"-0-0";
				// WaitForButtonUp sets cantClick, so on the next frames the now occupied cell,
				// handed to DrawTiles, does not also flip its random flag while the button is
				// held.
				AudioController.Play("Draw"); DrawObject(boardX, boardY); StartCoroutine("WaitForButtonUp");
			}
		}
		else DrawTiles();
	}

	// La gomme 2x2 : les règles de DestroyTiles sur la case et ses voisines de droite, du haut et en diagonale.
	void DestroyTiles4() {
		// Clamped with margin 2, so i and j stay inside the grid.
		detectLocation();
		// No cantClick test here, so holding the button keeps erasing under the cursor.
		if (Input.GetButton("Fire1") & Input.mousePosition.x < dontGoX & Input.mousePosition.y < dontGoY & Input.mousePosition.y > dontGoY2) {
			// Covers columns boardX and boardX + 1 and, below, rows boardY and boardY + 1: four
			// cells per press.
			for (int i = boardX; i < boardX + 2; i++) {
				for (int j = boardY; j < boardY + 2; j++) {
					// Each cell follows the same three rules, in the same order, as DestroyTiles.
					if (!LevelData.dataTilesLayer[i, j] && (LevelData.dataSpecialTilesLayer[i, j] == 0 || LevelData.dataSpecialTilesLayer[i, j] == 3) && LevelData.dataObjectsLayer[i, j] != "0-0-0-1" && LevelData.dataObjectsLayer[i, j] != "PLAYER-0-1-0" && !GlobalData.questionAsk) {
						AudioController.Play("Trash"); DetectItem(i, j); DestroyItem(i, j);
					} else if (LevelData.dataTilesLayer[i, j]) {
						LevelData.dataTilesLayer[i, j] = false; AudioController.Play("Erase"); EraseQuadTiles(i, j); DrawQuadTiles(i, j);
						if (LevelData.dataObjectsLayer[i, j] != "0-0-0-1") {DetectItem(i, j); DestroyItem(i, j);}
					} else if (LevelData.dataSpecialTilesLayer[i, j] != 0) {
						// The old special value is kept before it is reset, because the redraw
						// needs the kind that was removed.
						int extract = LevelData.dataSpecialTilesLayer[i, j];
						LevelData.dataSpecialTilesLayer[i, j] = 0; if (extract != 3) LevelData.dataObjectsLayer[i, j] = "0-0-0-1";
						AudioController.Play("Erase"); EraseQuadWalls(i, j, extract); DrawQuadWalls(i, j, extract);
					}
				}
			}
		}
	}

	// La case sous la souris, gardée sur le plateau (une de moins pour les outils 2x2), et le curseur dessus.
	void detectLocation() {
		// The 2x2 tools need one more free cell; with 50 columns, boardX tops out at 48 instead of
		// 49.
		int margin = (activeButton == 5 || activeButton == 6) ? 2 : 1;
		// Mouse pixels divided by ratio give cells across the screen, and BasePosX / 64 gives the
		// view's cell offset; for example ratio 64, BasePosX -128 and mouse x 300 give floor(4.69
		// - 2) = 2.
		boardX = Mathf.Clamp(Mathf.FloorToInt(Input.mousePosition.x / ratio + GlobalData.BasePosX / 64), 0, GlobalData.COLUMNS - margin);
		boardY = Mathf.Clamp(Mathf.FloorToInt(Input.mousePosition.y / ratio + GlobalData.BasePosY / 64), 0, GlobalData.ROWS - margin);
		// The cursor snaps to the cell's world position, 64 units per cell, at z -8.
		cursor.transform.position = new Vector3(boardX * 64, boardY * 64, -8);
		// Keeps a carried copy under the cursor while a move is under way.
		if (toMove != null) toMove.transform.position = cursor.transform.position;
	}

	// BasePosX/Y : le coin bas gauche de la vue, pour que la case x,y soit au milieu.
	void CenterCamera(int x, int y) {
		// Screen.width / 2 is integer division before dividing by zoom; for cell 25, width 1024
		// and zoom 1 this gives 25 * 64 + 32 - 512 = 1120, and at zoom 0.5 it gives 1632 - 1024 =
		// 608.
		float zoom = TCAM.GetComponent<tk2dCamera>().ZoomFactor;
		GlobalData.BasePosX = x * 64 + 32 - Screen.width / 2 / zoom;
		GlobalData.BasePosY = y * 64 + 32 - Screen.height / 2 / zoom;
		newCamPosition = new Vector3(GlobalData.BasePosX, GlobalData.BasePosY, -10);
		// Tweens the camera to the new corner over smoothMove seconds.
		StartCoroutine(MoveToPosition(newCamPosition, smoothMove));
	}

	void ChangeRatio(int pixels) { ratio = pixels; }

	/// <summary>
	/// Moves the camera in a straight line over time seconds, then snaps it to the target; a time
	/// of 0 skips the loop and jumps at once.
	/// </summary>
	IEnumerator MoveToPosition(Vector3 target, float time) {
		Vector3 start = camSprite.transform.position;
		for (float t = 0; t < time; t += Time.deltaTime) {
			camSprite.transform.position = Vector3.Lerp(start, target, t / time);
			yield return null;
		}
		camSprite.transform.position = target;
	}

	/// <summary>
	/// Holds cantHitKey while the named button stays down; if it is already up, the flag clears
	/// before the first yield, in the same frame.
	/// </summary>
	IEnumerator WaitForKeyUp(string button) {
		cantHitKey = true;
		while (Input.GetButton(button)) yield return null;
		cantHitKey = false;
	}

	/// <summary>
	/// Same as WaitForKeyUp, for Fire1 and cantClick.
	/// </summary>
	IEnumerator WaitForButtonUp() {
		cantClick = true;
		while (Input.GetButton("Fire1")) yield return null;
		cantClick = false;
	}

	// 21 sauve le niveau, 22 le recharge et redessine le plateau.
	void SaveMenu(int choice) {
		// Passes the same empty-cell code that NewLevel uses.
		if (choice == 21) {LevelData.SaveLevel(GlobalData.levelFile, "0-0-0-1"); AudioController.Play("Save");}
		else if (choice == 22 && LevelData.LoadLevel(GlobalData.levelFile)) {
			// Every tile, wall and icon sprite is a child of this object, so clearing the children
			// empties the scene before the redraw.
			foreach (Transform sprite in transform) Destroy(sprite.gameObject);
			// DrawQuad covers the 3x3 block around its centre, so centres 1, 4, 7 and so on cover
			// every cell; with 10 columns, centres 1, 4, 7 and 10 reach cells 0 to 11, and
			// SameKind skips those outside the grid.
			for (int i = 1; i < GlobalData.COLUMNS + 1; i += 3) {
				for (int j = 1; j < GlobalData.ROWS + 1; j += 3) {
					DrawQuadTiles(i, j); DrawQuadWalls(i, j, 1); DrawQuadWalls(i, j, 2); DrawQuadWalls(i, j, 3);
				}
			}
			// DrawObject draws nothing for empty cells or walls, so every cell can be passed.
			for (int i = 0; i < GlobalData.COLUMNS; i++) for (int j = 0; j < GlobalData.ROWS; j++) DrawObject(i, j);
			AudioController.Play("Load");
		}
		else if (choice == 22) AudioController.Play("NotGood");
	}

	// L'aide s'affiche sur le fond noir ; choisir un outil la referme.
	void Help() { fondNoir.SetActive(!fondNoir.activeSelf); }

	/// <summary>
	/// Each step clamps at its bound and refreshes the cursor text.
	/// </summary>
	void MobUp() {if (mobType < 5) mobType++; InitFondDraw();}
	void MobDown() {if (mobType > 0) mobType--; InitFondDraw();}
	void LevelUp() {if (mobLevel < 20) mobLevel++; InitFondDraw();}
	void LevelDown() {if (mobLevel > 1) mobLevel--; InitFondDraw();}
	void ObjUp() {if (itemType < 33) itemType++; InitFondDraw();}
	void ObjDown() {if (itemType > 0) itemType--; InitFondDraw();}

	/// <summary>
	/// Hides all six tool panels; the caller then shows one.
	/// </summary>
	void SelectPencil() {FondPencil1.SetActive(false); FondPencil4.SetActive(false); FondMob.SetActive(false); FondItem.SetActive(false); FondEraser1.SetActive(false); FondEraser4.SetActive(false);}
	void SelectEraser() {SelectPencil();}
	// menuPencil et menuEraser disent quel outil tient chaque case du menu.
	void InitSetPencil(int slot) {if (slot > 0) new[] {FondPencil1, FondPencil4, FondMob, FondItem}[menuPencil[slot - 1] - 1].SetActive(true);}
	/// <summary>
	/// The slot is 1-based; its menuEraser value picks the panel, so with menuEraser {2,1}, slot 1
	/// shows FondEraser4, and slot 0 shows nothing.
	/// </summary>
	void InitSetEraser(int slot) {if (slot > 0) new[] {FondEraser1, FondEraser4}[menuEraser[slot - 1] - 1].SetActive(true);}
	/// <summary>
	/// The brush id doubles as the pencil panel's sprite id.
	/// </summary>
	public void DrawTile1(int brush) {tileToDraw = brush; FondPencil1.GetComponent<tk2dSprite>().spriteId = brush; InitFondDraw();}
	public void DrawTile4(int brush) {tileToDraw = brush; FondPencil4.GetComponent<tk2dSprite>().spriteId = brush; InitFondDraw();}
	public void ToggleMoveMode() {deplaceMode = !deplaceMode;}
	// Le pinceau de l'outil actif, montré sur le curseur.
	void InitFondDraw() {
		// The text depends on activeButton, so callers set the tool before calling this.
		tk2dTextMesh brush = cursor.GetComponent<tk2dTextMesh>();
		// For example "MOB 2 LEVEL 5", "ITEM 7" or "BRUSH 3".
		brush.text = activeButton == 3 ? "MOB "+mobType+" LEVEL "+mobLevel : activeButton == 4 ? "ITEM "+itemType : "BRUSH "+tileToDraw;
		// tk2d text meshes show new text only after Commit.
		brush.Commit();
	}

	void EraseQuadTiles(int x, int y) {EraseQuad(x, y, "Tile");}
	void DrawQuadTiles(int x, int y) {DrawQuad(x, y, 0, "Tile");}
	/// <summary>
	/// Walls of kind k use the sprite name and prefab "Wallk"; tiles use kind 0 and "Tile".
	/// </summary>
	void EraseQuadWalls(int x, int y, int kind) {EraseQuad(x, y, "Wall"+kind);}
	void DrawQuadWalls(int x, int y, int kind) {DrawQuad(x, y, kind, "Wall"+kind);}

	void EraseQuad(int x, int y, string sprite) {
		// Removes this sort's sprites in the 3x3 block by their names, so that DrawQuad can
		// rebuild them with updated ids.
		for (int i = x - 1; i <= x + 1; i++) for (int j = y - 1; j <= y + 1; j++) Destroy(GameObject.Find(sprite+"_"+i+"_"+j));
	}

	// Le sprite de chaque case de même sorte est choisi par ses voisines de même sorte : haut 1, droite 2, bas 4, gauche 8.
	void DrawQuad(int x, int y, int kind, string sprite) {
		for (int i = x - 1; i <= x + 1; i++) {
			for (int j = y - 1; j <= y + 1; j++) {
				// Only cells of the same sort get a sprite; the others in the 3x3 block are left
				// as they are.
				if (SameKind(i, j, kind)) {
					// Tiles sit at z 0 and walls at -1.
					GameObject piece = Instantiate(Resources.Load("Prefabs/Editor/"+sprite), new Vector3(i * 64, j * 64, kind == 0 ? 0 : -1), Quaternion.identity) as GameObject;
					// The name lets EraseQuad find this sprite again.
					piece.name = sprite+"_"+i+"_"+j;
					piece.transform.parent = transform;
					// Builds a 4-bit mask of neighbours of the same sort: cells above and to the
					// left give 1 + 8 = 9, an isolated cell gives 0, and a fully surrounded one
					// gives 15.
					piece.GetComponent<tk2dSprite>().spriteId = (SameKind(i, j + 1, kind) ? 1 : 0) + (SameKind(i + 1, j, kind) ? 2 : 0) + (SameKind(i, j - 1, kind) ? 4 : 0) + (SameKind(i - 1, j, kind) ? 8 : 0);
				}
			}
		}
	}

	bool SameKind(int x, int y, int kind) {
		// Cells outside the grid count as a different sort, so edge cells show open sides.
		if (x < 0 || y < 0 || x >= GlobalData.COLUMNS || y >= GlobalData.ROWS) return false;
		// Kind 0 tests the tile flag and any other kind tests the special value, so walls of kinds
		// 1 and 2 never join each other.
		return kind == 0 ? LevelData.dataTilesLayer[x, y] : LevelData.dataSpecialTilesLayer[x, y] == kind;
	}

	// L'icône du monstre, de l'objet ou du départ ; teintée quand le champ 3 du code la marque aléatoire.
	void DrawObject(int x, int y) {
		// Code fields are category, type, a third field and the random flag; "MOB-2-5-1" is mob
		// type 2 at level 5, marked random.
		string[] code = LevelData.dataObjectsLayer[x, y].Split('-');
		if (code[0] == "MOB" || code[0] == "ITEM" || code[0] == "PLAYER") {
			// Only MOB, ITEM and PLAYER get an icon, so wall codes and the empty code draw
			// nothing.
			GameObject icon = Instantiate(Resources.Load("Prefabs/Editor/"+code[0]), new Vector3(x * 64, y * 64, GlobalData.calcZ(x, y)), Quaternion.identity) as GameObject;
			icon.name = "Obj_"+x+"_"+y;
			icon.transform.parent = transform;
			// Field 1 is the sprite id, so "ITEM-7-0-0" shows sprite 7.
			icon.GetComponent<tk2dSprite>().spriteId = int.Parse(code[1]);
			// A flag of "1" in field 3 tints the icon red; every other value leaves it white.
			icon.GetComponent<tk2dSprite>().color = code[3] == "1" ? new Color(1f, 0.5f, 0.5f, 1f) : Color.white;
		}
	}

	void DetectItem(int x, int y) {
		string[] code = LevelData.dataObjectsLayer[x, y].Split('-');
		// For a wall code such as "WALL-1-0-0", the type read is 1.
		detectedCat = code[0]; detectedType = int.Parse(code[1]);
		detectedBoardX = x; detectedBoardY = y;
	}

	// Une copie suit le curseur ; l'original et le curseur sont atténués.
	void StartMoveItem() {
		// Finds the icon by the name DrawObject gave it.
		GameObject icon = GameObject.Find("Obj_"+detectedBoardX+"_"+detectedBoardY);
		// The copy starts at the cursor; detectLocation moves it on every later frame.
		toMove = Instantiate(icon, cursor.transform.position, Quaternion.identity) as GameObject;
		// The original and the cursor are drawn at half alpha while the move lasts.
		icon.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
		cursor.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
	}

	void DeplaceItem() {
		// The code is copied before the source is cleared; the drop branch only allows an empty
		// target, so the two cells differ.
		LevelData.dataObjectsLayer[boardX, boardY] = LevelData.dataObjectsLayer[detectedBoardX, detectedBoardY];
		LevelData.dataObjectsLayer[detectedBoardX, detectedBoardY] = "0-0-0-1";
		// Removes the old icon and the carried copy, then draws a fresh icon at the new cell.
		Destroy(GameObject.Find("Obj_"+detectedBoardX+"_"+detectedBoardY)); Destroy(toMove);
		DrawObject(boardX, boardY);
		AudioController.Play("Draw");
	}

	void RestoreIconState() {
		// Redrawing from the stored code drops the half alpha and applies the current random tint.
		Destroy(GameObject.Find("Obj_"+detectedBoardX+"_"+detectedBoardY));
		DrawObject(detectedBoardX, detectedBoardY);
		cursor.GetComponent<tk2dSprite>().color = activeColor;
	}

	void ToggleRandom() {
		string[] code = LevelData.dataObjectsLayer[detectedBoardX, detectedBoardY].Split('-');
		// Flips the flag, so "MOB-2-5-0" becomes "MOB-2-5-1".
		code[3] = code[3] == "1" ? "0" : "1";
		LevelData.dataObjectsLayer[detectedBoardX, detectedBoardY] = string.Join("-", code);
		RestoreIconState();
		// Sets cantClick so the held press cannot flip the flag back on the next frame.
		StartCoroutine("WaitForButtonUp");
	}

	void DestroyItem(int x, int y) {
		// Writes the empty code and removes the cell's icon.
		LevelData.dataObjectsLayer[x, y] = "0-0-0-1";
		Destroy(GameObject.Find("Obj_"+x+"_"+y));
	}

	// Chaque monstre et chaque objet du plateau marqué aléatoire.
	void Randomize() {
		// Walks every cell; only MOB and ITEM codes get field 3 set to "1", so the player's start
		// and walls keep their codes.
		for (int i = 0; i < GlobalData.COLUMNS; i++) {
			for (int j = 0; j < GlobalData.ROWS; j++) {
				string[] code = LevelData.dataObjectsLayer[i, j].Split('-');
				if (code[0] == "MOB" || code[0] == "ITEM") {
					code[3] = "1";
					LevelData.dataObjectsLayer[i, j] = string.Join("-", code);
					// Each changed icon is redrawn so the red tint shows.
					Destroy(GameObject.Find("Obj_"+i+"_"+j)); DrawObject(i, j);
				}
			}
		}
	}
}
