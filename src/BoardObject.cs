using UnityEngine;

// Un objet posé sur le plateau (listItems, listHidden).
public class BoardObject
{
	public GameObject obj;
	public int locX, locY;

	public BoardObject(GameObject obj, int locX, int locY)
	{
		this.obj = obj;
		this.locX = locX;
		this.locY = locY;
	}
}
