/*
 * Holds one RPG-mode monster's board position, objects and stats. The constructor starts realRank
 * and mobBaseLevel equal to the given rank and level, and does not store mobType, mobZone,
 * effectRounds or marked.
 */
using UnityEngine;

// Un monstre du mode RPG, tel que LaunchSpell2 (case 21) le construit.
public class Monster
{
	public GameObject mob, mobStatus, mobBar;
	/// <summary>
	/// A mobLife of -1 makes RefreshInfoFight keep the life it computes.
	/// </summary>
	public int locX, locY, mobRank, realRank, mobLevel, mobBaseLevel, mobState, rarity, mobLife;
	public bool isBoss;

	public Monster(GameObject mob, int locX, int locY, int mobType, int mobRank, int mobLevel, int mobZone, int mobState, GameObject mobStatus, int effectRounds, bool isBoss, int rarity, bool marked, int mobLife, GameObject mobBar)
	{
		this.mob = mob; this.locX = locX; this.locY = locY;
		this.mobRank = mobRank; realRank = mobRank; this.mobLevel = mobLevel; mobBaseLevel = mobLevel;
		this.mobState = mobState; this.mobStatus = mobStatus; this.isBoss = isBoss; this.rarity = rarity; this.mobLife = mobLife; this.mobBar = mobBar;
	}
}
