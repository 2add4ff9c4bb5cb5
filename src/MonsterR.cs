using UnityEngine;

// Un monstre des modes ROGUE et CAMPAIGN, tel que LaunchSpell2 (case 21) le construit : mobLevel est son
// niveau réel, mobBaseLevel celui de sa zone.
public class MonsterR
{
	public GameObject mob, mobStatus, mobBar;
	public int locX, locY, mobRank, realRank, mobLevel, mobBaseLevel, mobState, rarity, mobLife;
	public bool isBoss;

	public MonsterR(GameObject mob, int locX, int locY, int mobType, int mobRank, int realRank, int mobLevel, int mobBaseLevel, int mobZone, int mobState, GameObject mobStatus, int effectRounds, bool isBoss, int rarity, bool marked, int mobLife, GameObject mobBar)
	{
		this.mob = mob; this.locX = locX; this.locY = locY;
		this.mobRank = mobRank; this.realRank = realRank; this.mobLevel = mobLevel; this.mobBaseLevel = mobBaseLevel;
		this.mobState = mobState; this.mobStatus = mobStatus; this.isBoss = isBoss; this.rarity = rarity; this.mobLife = mobLife; this.mobBar = mobBar;
	}
}
